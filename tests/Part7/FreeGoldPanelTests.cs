/*
 * Open logs in, builds the payment window with amount and payment item templates, gives every
 * transform a RectTransform, and shows the window. One test checks the offer wall's load, its
 * listing, the URL open and the alternatives list. The other fails the load through an unanswered
 * URL and checks that the next click asks again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Free gold: the panel asks the payment window for the SuperRewards offer wall (from the server), lists its offers but
// the offending ones, and an offer only opens its page; the alternatives panel lists the direct-pay providers from the same answer.
[Collection("PlayMode")]
public class FreeGoldPanelTests
{
	/// <summary>
	/// The `true` passed to GetComponentsInChildren includes inactive children, so every transform
	/// in the prefab gets a RectTransform.
	/// </summary>
	static PaymentWinBaseInternal Open()
	{
		Host.Login();
		UIBlank.Window<PaymentWinBaseInternal>("PaymentWinPrefab", ("OriginalAmountItemObj", typeof(GoldAmountItemBaseInternal)), ("OriginalPaymentItemObj", typeof(PaymentItemBaseInternal)));
		foreach (var t in UIManager.Instance.PaymentWinPrefab.GetComponentsInChildren<Transform>(true)) t.gameObject.AddComponent<RectTransform>();
		UIManager.PaymentWin.Show();
		return UIManager.PaymentWin;
	}

	static PaymentItemBaseInternal[] Offers() => Object.FindObjectsOfType<PaymentItemBaseInternal>();

	[Fact]
	public void OffersLoadFromTheServerAndAClickOnlyOpensTheOffer()
	{
		PaymentWinBaseInternal win = Open();
		win.FreeGoldBtnOnClick();
		Assert.True(LoadingWinBaseInternal.Instance.LoadingWinObj.activeSelf);
		PlayMode.RunUntil(() => Offers().Length > 0, 300);
		var offers = Offers();
		// Each description is the offer's title in bold, a newline, then its text. Only these two
		// offers are listed.
		Assert.Equal(new[] { "<b>Watch a trailer</b>\nWatch a short film trailer.", "<b>Magazine trial</b>\nA month of a magazine." }, offers.Select(o => o.DescriptionTxt.text));
		Assert.Equal("See site for full details of offer", offers[1].TipsTxt.text);
		Assert.False(LoadingWinBaseInternal.Instance.LoadingWinObj.activeSelf);

		var log = new List<string>();
		// A log hook catches the "Opening URL" line, which is how the test sees that the offer's
		// page was opened.
		Application.LogCallback onLog = (text, stack, type) => log.Add(text);
		Application.logMessageReceived += onLog;
		offers[0].ButtonOnClick();
		PlayMode.Run(30);
		Application.logMessageReceived -= onLog;
		Assert.Contains("Opening URL: https://offers.example/trailer", log);

		win.AlternativesBtnOnClick();
		Assert.Equal("Pay by phone", win.AlternativesPanel.GetComponentsInChildren<PaymentItemBaseInternal>().Single().DescriptionTxt.text);
	}

	[Fact]
	public void AnUnansweredOfferWallClosesTheLoadingWindowAndTheNextClickAsksAgain()
	{
		PaymentWinBaseInternal win = Open();
		// The test waits until the window's gold amounts have arrived before the base URL is
		// switched to a path that gets no answer.
		PlayMode.RunUntil(() => Object.FindObjectsOfType<GoldAmountItemBaseInternal>().Length > 0, 300);
		App.AppBootstrap.BaseUrl = Host.Server + "/nowhere";
		win.FreeGoldBtnOnClick();
		PlayMode.RunUntil(() => !LoadingWinBaseInternal.Instance.LoadingWinObj.activeSelf, 300);
		Assert.False(LoadingWinBaseInternal.Instance.LoadingWinObj.activeSelf);
		Assert.Empty(Offers());
		// With the URL restored, the next free-gold click must load the two offers, which shows
		// the failed attempt was not kept.
		App.AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		win.BuyDirectlyBtnOnClick();
		win.FreeGoldBtnOnClick();
		Assert.True(PlayMode.RunUntil(() => Offers().Length == 2, 300));
	}
}
