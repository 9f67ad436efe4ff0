// Quests: <Quests><Quest QuestID="" Name="" RewardID="" TurnInItem="" BackgroundID=""><Step ID="" BackgroundID="" Hint=""/></Quest></Quests> in data.xml; each user's progress (Status as the client's
// QuestStatus: 1 activated, 10 accepted, 40 completed; CurrentStep) is kept in memory. Rewards are <Rewards><Reward/> paid as prizes are.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static readonly Dictionary<(uint, int), (int status, int step)> questStates = new Dictionary<(uint, int), (int, int)>();

        static XElement QuestDef(Call call) => world.Data.Element("Quests")?.Elements("Quest").FirstOrDefault(q => (int)q.Attribute("QuestID") == call.Int("quest"));

        static XElement QuestXml(XElement q, uint user)
        {
            var s = questStates.TryGetValue((user, (int)q.Attribute("QuestID")), out var st) ? st : (1, 0);
            return new XElement("Quest", new XElement("QuestID", (int)q.Attribute("QuestID")), new XElement("Name", (string)q.Attribute("Name") ?? ""),
                new XElement("RewardID", (int?)q.Attribute("RewardID") ?? 0), new XElement("Status", s.Item1), new XElement("CurrentStep", s.Item2),
                new XElement("Description", (string)q.Attribute("Description") ?? ""), new XElement("BackgroundName", (string)q.Attribute("BackgroundName") ?? ""), new XElement("Type", (int?)q.Attribute("Type") ?? 0),
                new XElement("BackgroundID", (int?)q.Attribute("BackgroundID") ?? 0), q.Element("Step") == null ? null : new XElement("Steps", q.Elements("Step").Select(t => new XElement("Step", t.Attributes().Select(a => new XElement(a.Name, a.Value))))));
        }

        // The quest's reward paid to the user (gold: Credits, silver: Mios); RewardID 0 when there is none.
        static Reply PayQuestReward(User user, XElement q)
        {
            XElement r = world.Data.Element("Rewards")?.Elements("Reward").FirstOrDefault(e => (int)e.Attribute("RewardID") == ((int?)q.Attribute("RewardID") ?? 0));
            if (r == null) return Reply.Xml(new XElement("GameReward", new XElement("RewardID", 0)));
            int type = (int)r.Attribute("RewardType"), value = (int)r.Attribute("RewardValue");
            if (type == 9) user.Credits += value;
            else if (type == 7) user.Mios += value;
            return Reply.Xml(new XElement("GameReward",
                new[] { "RewardID", "GameID", "RewardType", "RewardValue", "CoolDownTime" }.Select(n => new XElement(n, (int?)r.Attribute(n) ?? 0)),
                new[] { "RewardName", "RewardIcon", "RewardDescription" }.Select(n => new XElement(n, (string)r.Attribute(n) ?? ""))));
        }

        // POST quest/accept/ (quest, step: the next step, -1 = the one after the first) -> Response
        [Route("quest/accept")]
        static Reply AcceptQuest(Call call)
        {
            User user = SessionUser(call);
            XElement q = QuestDef(call);
            if (user == null || q == null) return Generic(0, "No such quest.");
            questStates[(user.PlayerID, call.Int("quest"))] = (10, call.Int("step") < 0 ? 1 : call.Int("step"));
            return Generic(1, "Quest accepted");
        }

        // POST quest/progress/ (quest, step, additional) -> Response; only an accepted quest progresses.
        [Route("quest/progress")]
        static Reply QuestProgress(Call call)
        {
            User user = SessionUser(call);
            if (user == null || !questStates.TryGetValue((user.PlayerID, call.Int("quest")), out var s) || s.status != 10) return Generic(0, "The quest is not accepted.");
            questStates[(user.PlayerID, call.Int("quest"))] = (10, call.Int("step"));
            return Generic(1, "Quest progressed");
        }

        // POST quest/reward/ (quest) -> GameReward; the accepted quest is completed and its reward paid once.
        [Route("quest/reward")]
        static Reply QuestReward(Call call)
        {
            User user = SessionUser(call);
            XElement q = QuestDef(call);
            if (user == null || q == null || !questStates.TryGetValue((user.PlayerID, call.Int("quest")), out var s) || s.status != 10)
                return Reply.Xml(new XElement("GameReward", new XElement("RewardID", 0)));
            questStates[(user.PlayerID, call.Int("quest"))] = (40, -1);
            return PayQuestReward(user, q);
        }

        // POST quest/turnin/ (quest, item: ItemID) -> GameReward; the user's item of that ItemID is handed in (it leaves the inventory).
        [Route("quest/turnin")]
        static Reply QuestTurnIn(Call call)
        {
            User user = SessionUser(call);
            XElement q = QuestDef(call);
            XElement item = user == null ? null : Inventory(user).FirstOrDefault(i => (int)i.Attribute("ItemID") == call.Int("item"));
            if (q == null || item == null || !questStates.TryGetValue((user.PlayerID, call.Int("quest")), out var s) || s.status != 10)
                return Reply.Xml(new XElement("GameReward", new XElement("RewardID", 0)));
            Inventory(user).Remove(item);
            return PayQuestReward(user, q);
        }

        // POST quest/all/ -> Quests: the quests the user has started.
        [Route("quest/all")]
        static Reply AllQuests(Call call)
        {
            User user = SessionUser(call);
            var mine = user == null ? Enumerable.Empty<XElement>() : (world.Data.Element("Quests")?.Elements("Quest") ?? Enumerable.Empty<XElement>())
                .Where(q => questStates.ContainsKey((user.PlayerID, (int)q.Attribute("QuestID"))));
            return Reply.Xml(new XElement("Quests", mine.Select(q => QuestXml(q, user.PlayerID))));
        }

        // POST quest/get/ (quest) -> Quest, with the user's status (1 when not started).
        [Route("quest/get")]
        static Reply GetQuest(Call call)
        {
            User user = SessionUser(call);
            XElement q = QuestDef(call);
            return q == null ? Reply.NotFound("quest " + call["quest"]) : Reply.Xml(QuestXml(q, user?.PlayerID ?? 0));
        }

        // POST quest/abandon/ (quest) -> Response; the quest starts over.
        [Route("quest/abandon")]
        static Reply AbandonQuest(Call call)
        {
            User user = SessionUser(call);
            if (user == null || !questStates.Remove((user.PlayerID, call.Int("quest")))) return Generic(0, "The quest is not started.");
            return Generic(1, "Quest abandoned");
        }
    }
}
