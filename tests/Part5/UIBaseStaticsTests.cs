using System.Linq;
using UnityEngine.StandIn;
using UnityEngine;
using Xunit;

// UIBaseInternal's static calls as their callers make them: RefreshBalance after a purchase (while the shop window is open,
// the main UI hidden, the shop's own balance is refreshed) and QueueChatMessage for the page's XMPP bridge.
[Collection("PlayMode")]
public class UIBaseStaticsTests
{
	[Fact]
	public void BuyingInTheOpenShopRefreshesTheShopsBalance()
	{
		var shop = ShopWinTests.Open();
		int mios = Session.Silver;
		// Balances are shown with group separators, for example 12345 as "12,345".
		Assert.Equal(mios.ToString("#,0"), shop.MiosText.text);
		ShopWinTests.Rows(shop).First(r => r.ItemInfo.Name == "Paper Lantern").BuyBtnOnClick();
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		// The shop's balance updates only after the purchase completes, so this waits up to 600
		// frames.
		Assert.True(PlayMode.RunUntil(() => shop.MiosText.text != mios.ToString("#,0"), 600));
		// The lantern costs one Mios; the gold text matches the session's Credits.
		Assert.Equal(((mios - 1).ToString("#,0"), Session.Credits.ToString("#,0")), (shop.MiosText.text, shop.GoldText.text));
	}

	[Fact]
	public void APrivateMessageFromAnIgnoredUserIsDropped()
	{
		UIHost.LogIn();
		var xmpp = new GameObject("scene").AddComponent<FabricReciever>();   // the web page sends to INTERNAL_XMPP
		// The ignore list is shared, so it is undone in finally to keep other tests unaffected.
		App.FriendIdRegistry.AddIgnoredUser(4242);
		try
		{
			xmpp.OnRecieveMessageCompound("{\"Target\":\"4242@chat\",\"Nick\":\"Pest\",\"Message\":\"buy gold\"}");
			xmpp.OnRecieveMessageCompound("{\"Target\":\"4243@chat\",\"Nick\":\"Pal\",\"Message\":\"hello\"}");
		}
		finally { App.FriendIdRegistry.RemoveIgnoredUser(4242); }
		// Only Pal's message is shown, as "Nick: Message"; the sender ID before "@" in Target is
		// what gets 4242 dropped.
		Assert.Equal(new[] { "Pal: hello" }, UIManager.MainUI.ChatWin.Messages.Where(m => m.Contains("Pest") || m.Contains("Pal")));
	}
}
