/*
 * The payment window is built blank and shown. The test waits for two price items, then watches
 * the Unity log while PayPal is clicked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Buying gold: the window lists the price points of channel 101, a pick selects one, and PayPal opens no page while billing answers unpaid.
[Collection("PlayMode")]
public class PaymentWinTests
{
	[Fact]
	public void PricePointsListAndAnUnpaidPaypalOpensNothing()
	{
		Host.Login();
		UIBlank.Window<PaymentWinBaseInternal>("PaymentWinPrefab", ("OriginalAmountItemObj", typeof(GoldAmountItemBaseInternal)));
		UIManager.PaymentWin.Show();
		PlayMode.RunUntil(() => Object.FindObjectsOfType<GoldAmountItemBaseInternal>().Length == 2, 300);
		var items = Object.FindObjectsOfType<GoldAmountItemBaseInternal>();
		// The first item starts selected, and the selected item's button is not interactable.
		Assert.False(items[0].AmountButton.interactable);
		// Picking the second item swaps which one is disabled.
		items[1].ButtOnClick();
		Assert.True(items[0].AmountButton.interactable);
		Assert.False(items[1].AmountButton.interactable);

		var log = new List<string>();
		Application.LogCallback onLog = (text, stack, type) => log.Add(text);
		Application.logMessageReceived += onLog;
		UIManager.PaymentWin.PaypalBtnOnClick();
		// The handler is removed only after the refusal line arrives, so both assertions see every
		// line logged up to then.
		PlayMode.RunUntil(() => log.Any(l => l.StartsWith("PayPal payment refused")), 300);
		Application.logMessageReceived -= onLog;
		Assert.Contains("PayPal payment refused: unpaid", log);
		Assert.DoesNotContain(log, l => l.StartsWith("Opening URL"));
	}
}
