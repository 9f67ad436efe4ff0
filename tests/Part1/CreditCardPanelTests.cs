/*
 * Builds the card panel from bare input fields, then presses Next three times: with a bad card
 * number, with a bad month, and with a valid form. After each press it checks the error text and
 * which panel is shown.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The card form of the payment window: its Next button checks the card before the address panel opens.
[Collection("PlayMode")]
public class CreditCardPanelTests
{
	static InputField Input(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go.AddComponent<InputField>();
	}

	[Fact]
	public void NextChecksTheCardAndOpensTheAddressPanel()
	{
		PlayMode.Reset();
		var win = new GameObject("CreditCardPanel");
		var p = win.AddComponent<CreditCardPanelBaseInternal>();
		p.CardNumberInput = Input(win, "Card");
		p.CvvInput = Input(win, "Cvv");
		p.ExpiryMonthInput = Input(win, "Month");
		p.ExpiryYearInput = Input(win, "Year");
		p.FirstNameInput = Input(win, "First");
		p.LastNameInput = Input(win, "Last");
		p.ErrorInfo = new GameObject("Error").AddComponent<Text>();
		p.AddressPanelObj = new GameObject("Address");
		p.AddressPanelObj.SetActive(false);
		// This number differs from the one accepted later only in its last digit and its
		// separators.
		p.CardNumberInput.text = "4111 1111 1111 1112";
		p.CvvInput.text = "012";
		p.ExpiryMonthInput.text = "7";
		p.ExpiryYearInput.text = "2030";
		p.FirstNameInput.text = "Ann";
		p.LastNameInput.text = "Lee";
		p.NextBtnOnClick();
		Assert.Equal("Please enter a valid credit or debit card number.", p.ErrorInfo.text);
		// Dashes are accepted, so the next error comes from the month, 13 being out of range.
		p.CardNumberInput.text = "4111-1111-1111-1111";
		p.ExpiryMonthInput.text = "13";
		p.NextBtnOnClick();
		Assert.Equal("Invalid Month", p.ErrorInfo.text);
		p.ExpiryMonthInput.text = "12";
		p.NextBtnOnClick();
		// A passing form clears the error, hides the card panel's own object and shows the address
		// panel.
		Assert.Equal("", p.ErrorInfo.text);
		Assert.False(win.activeSelf);
		Assert.True(p.AddressPanelObj.activeSelf);
	}
}
