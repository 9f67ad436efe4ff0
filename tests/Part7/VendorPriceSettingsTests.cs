/*
 * Checks how VendorPriceSettings.Load turns a price into the Text field and the container's active
 * state: a positive price is shown as its number, zero follows DisplayFreeAs, and -1 counts as
 * unavailable.
 */
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Commerce;
using Xunit;

public class VendorPriceSettingsTests
{
	static VendorPriceSettings Settings(out GameObject container)
	{
		container = new GameObject("Price", typeof(RectTransform));
		return new VendorPriceSettings { TextField = container.AddComponent<Text>(), ContainerGameObject = container.GetComponent<RectTransform>() };
	}

	[Fact]
	public void PricesShowAsNumberFreeOrUnavailable()
	{
		var s = Settings(out _);
		s.Load(250);
		Assert.Equal("250", s.TextField.text);
		s.DisplayFreeAs = VendorDisplayFreeMode.UseWordFree;
		s.Load(0);
		Assert.Equal("Free", s.TextField.text);
		s.DisplayFreeAs = VendorDisplayFreeMode.UseNumeralZero;
		s.Load(0);
		Assert.Equal("0", s.TextField.text);
		s.Load(-1);
		Assert.Equal("-", s.TextField.text);
	}

	[Fact]
	public void UnavailableOrHiddenPriceHidesTheContainer()
	{
		var s = Settings(out GameObject container);
		s.DisplayUnavailibleAs = VendorDisplayUnavailibleMode.HideContainerObject;
		s.Load(-1);
		Assert.False(container.activeSelf);
		// The container is switched back on so that the hidden state after Load(10) comes from
		// Display being false alone.
		container.SetActive(true);
		s.Display = false;
		s.Load(10);
		Assert.False(container.activeSelf);
		Assert.Equal("", s.TextField.text);
	}
}
