// Part of the game server's plain stand-in: the Prize calls.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST activity/reward/issue/ (session, game, reward) -> GameReward; the reward's value is added to the user's
        // balance (gold: Credits, silver: Mios). An unknown reward or no session gets a GameReward with RewardID 0.
        [Route("activity/reward/issue")]
        static Reply IssuePrize(Call call)
        {
            User user = SessionUser(call);
            XElement r = world.Data.Element("Rewards")?.Elements("Reward")
                .FirstOrDefault(e => (int)e.Attribute("GameID") == call.Int("game") && (int)e.Attribute("RewardID") == call.Int("reward"));
            if (user == null || r == null) return Reply.Xml(new XElement("GameReward", new XElement("RewardID", 0)));
            int type = (int)r.Attribute("RewardType"), value = (int)r.Attribute("RewardValue");
            if (type == 9) user.Credits += value;
            else if (type == 7) user.Mios += value;
            return Reply.Xml(new XElement("GameReward",
                new[] { "RewardID", "RewardName", "GameID", "RewardType", "RewardValue", "CoolDownTime" }
                    .Select(a => new XElement(a, (string)r.Attribute(a) ?? "0"))));
        }
    }
}
