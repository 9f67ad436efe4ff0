// The curator web service's stand-in (the editor tools' creator login, items, quest IDs, uploads and region URLs): served
// beside the game server under "/api/" in the JSON the tools read, from curator.xml, keeping what a call changes in memory.
// The editor tools reach it through EditorPrefs "CuratorAddress" (http://127.0.0.1:port/). A wrong password or an unknown
// API key is refused.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        static XElement curator;

        static Reply Json(object o, int status = 200) => new Reply { Status = status, ContentType = "application/json", Body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(o)) };

        // api/login; api/1/<key>/status|items|quests/reserve|set/eula; api/items/create|submit and api/regions/allocate (key in the form).
        static Reply Curator(Call call, string api)
        {
            curator = curator ?? XElement.Load(Path.Combine(AppContext.BaseDirectory, "curator.xml"));
            var creators = curator.Elements("Creator");
            if (api == "login")
            {
                XElement c = creators.FirstOrDefault(e => call["username"] != "" && ((string)e.Attribute("Name") == call["username"] || (string)e.Attribute("Email") == call["username"]));
                if (c == null || (string)c.Attribute("Password") != call["password"]) return Json(new { message = "Invalid username or password.", key = "" });
                return Json(new { key = (string)c.Attribute("Key"), eula = (string)c.Attribute("Eula") == "1", id = (int)c.Attribute("ID") });
            }
            string[] parts = api.Split('/', 3);
            bool inPath = parts[0] == "1" && parts.Length == 3;
            string key = inPath ? parts[1] : call["key"];
            XElement creator = creators.FirstOrDefault(e => key != "" && (string)e.Attribute("Key") == key);
            if (creator == null) return inPath ? Json(new { message = new[] { "Unknown API key." } }, 403) : Json(new { message = "Unknown API key.", errors = new[] { "Unknown API key." } });
            string id = (string)creator.Attribute("ID");
            var items = curator.Elements("Item").Where(i => (string)i.Attribute("Creator") == id);
            XElement item = items.FirstOrDefault(i => (string)i.Attribute("ID") == (call["id"] != "" ? call["id"] : call["item"]));
            switch (inPath ? parts[2] : api)
            {
                case "status":
                    return Json(new { message = new string[0], user_id = int.Parse(id), created_at = "" });
                case "items":
                    return Json(new { items = items.Select(i => new { id = (int)i.Attribute("ID"), product_name = (string)i.Attribute("Name"), developer = (string)i.Attribute("Developer"),
                        gold = (long?)i.Attribute("Gold") ?? 0, silver = (long?)i.Attribute("Silver") ?? 0, released = (string)i.Attribute("Released") == "1", status = (string)i.Attribute("Status") }) });
                case "quests/reserve":
                    int quest = (int)curator.Attribute("NextQuest");
                    curator.SetAttributeValue("NextQuest", quest + 1);
                    return Json(new { id = quest });
                case "set/eula":
                    creator.SetAttributeValue("Eula", "1");
                    creator.SetAttributeValue("RealName", call["real_name"]);
                    creator.SetAttributeValue("Address", call["biz_address"]);
                    return Json(new { message = new string[0] });
                case "items/create":
                    int next = curator.Elements("Item").Max(i => (int)i.Attribute("ID")) + 1;
                    curator.Add(new XElement("Item", new XAttribute("ID", next), new XAttribute("Creator", id), new XAttribute("Name", call["name"]),
                        new XAttribute("Developer", (string)creator.Attribute("Name")), new XAttribute("Type", call["type"]), new XAttribute("Status", "Draft")));
                    return Json(new { id = next });
                case "items/submit":
                    if (item == null || call["file"] == "") return Json(new { message = "No such item of yours, or no file." });
                    item.SetAttributeValue("Status", "Pending");
                    item.SetAttributeValue("Task", "T" + item.Attribute("ID").Value + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
                    return Json(new { id = (int)item.Attribute("ID"), task = (string)item.Attribute("Task") });
                case "regions/allocate":
                    XElement region = curator.Elements("Region").FirstOrDefault(r => (string)r.Attribute("URL") == call["url"]);
                    if (item == null || region != null && (string)region.Attribute("Item") != call["item"])
                        return Json(new { id = 0, errors = new[] { item == null ? "No such item of yours." : "URL already taken" } });
                    if (region == null)
                        curator.Add(region = new XElement("Region", new XAttribute("URL", call["url"]), new XAttribute("Item", call["item"]),
                            new XAttribute("ID", curator.Elements("Region").Max(r => (int)r.Attribute("ID")) + 1)));
                    return Json(new { id = (int)region.Attribute("ID"), errors = new string[0] });
            }
            return Reply.NotFound("api/" + api);
        }
    }
}
