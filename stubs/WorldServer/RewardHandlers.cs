// Part of the game server's plain stand-in: the Reward calls.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST reward/ (id) -> GameReward; an unknown id gets a reward with RewardID 0.
        [Route("reward")]
        static Reply Reward(Call call)
        {
            XElement r = world.Data.Element("Rewards").Elements("Reward").FirstOrDefault(e => (int)e.Attribute("RewardID") == call.Int("id"));
            return Reply.Xml(new XElement("GameReward",
                new[] { "RewardID", "GameID", "RewardType", "RewardValue", "CoolDownTime" }.Select(n => new XElement(n, (int?)r?.Attribute(n) ?? 0)),
                new[] { "RewardName", "RewardIcon", "RewardDescription" }.Select(n => new XElement(n, (string)r?.Attribute(n) ?? ""))));
        }
    }
}
