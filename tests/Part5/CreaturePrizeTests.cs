/*
 * Logs in and checks prize eligibility for the logged-in avatar and another avatar. It then issues
 * one pet reward, waits for its callback and checks the reward. Finally it checks which later ID
 * combinations are still eligible after that reward.
 */
using App;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CreaturePrizeTests
{
	[Fact]
	public void PetMeetingIssuesThePrizeOncePerPlayerAndPet()
	{
		Host.Login();

		Assert.False(CreaturePrizeManager.Eligible(Session.AvatarID, 50, 60));
		Assert.True(CreaturePrizeManager.Eligible(2001, 51, 61));
		GameReward reward = null;
		CreaturePrizeManager.IssuePetReward(2001, 51, 61, r => reward = r);
		PlayMode.RunUntil(() => reward != null, 300);

		Assert.Equal(165, reward.RewardID);
		Assert.Equal(10, reward.RewardValue);
		Assert.False(CreaturePrizeManager.Eligible(2001, 52, 62));
		Assert.False(CreaturePrizeManager.Eligible(2002, 51, 62));
		Assert.False(CreaturePrizeManager.Eligible(2003, 61, 63));
		Assert.True(CreaturePrizeManager.Eligible(2004, 54, 64));
	}
}
