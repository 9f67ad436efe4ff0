using System.Linq;
using UnityEngine.StandIn;
using Xunit;

// UIBaseInternal.RefreshBalance as a purchase calls it: while the shop window is open (the main UI hidden) the shop's own
// balance is refreshed from the server.
[Collection("PlayMode")]
public class UIBaseStaticsTests
{
	[Fact]
	public void BuyingInTheOpenShopRefreshesTheShopsBalance()
	{
		var shop = ShopWinTests.Open();
		int mios = Session.Silver;
		Assert.Equal(mios.ToString("#,0"), shop.MiosText.text);
		ShopWinTests.Rows(shop).First(r => r.ItemInfo.Name == "Paper Lantern").BuyBtnOnClick();
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		Assert.True(PlayMode.RunUntil(() => shop.MiosText.text != mios.ToString("#,0"), 600));
		Assert.Equal(((mios - 1).ToString("#,0"), Session.Credits.ToString("#,0")), (shop.MiosText.text, shop.GoldText.text));
	}
}
