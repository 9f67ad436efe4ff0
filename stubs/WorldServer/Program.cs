// The game server's plain stand-in: it serves, on 127.0.0.1, the web API calls the client makes (AppBootstrap.BaseUrl,
// "/worldapi/...") and its assets ("/assets/..."), in the XML that the client's response classes read, from a small data
// file. What a call changes is kept in memory for the calls after it. Add a call: one handler method marked [Route("path")]
// in a partial of Program (one file per topic); tests and the player start it in-process with Program.Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace WorldServer
{
    public class Call
    {
        public string Path;
        public Dictionary<string, string> Args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string this[string name] => Args.TryGetValue(name, out var v) ? v : "";
        public int Int(string name, int fallback = 0) => int.TryParse(this[name], out var v) ? v : fallback;
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "text/xml; charset=utf-8";
        public byte[] Body = Array.Empty<byte>();

        public static Reply Xml(XElement root) => new Reply { Body = Encoding.UTF8.GetBytes(root.ToString(SaveOptions.DisableFormatting)) };
        public static Reply NotFound(string what) => new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("404 Not Found: " + what) };
    }

    public class User
    {
        public string Name, Password, Title;
        public uint PlayerID;
        public int IsGuest, Admin, Credits, Mios, LastVisited, Home;
        public string HotBar;
    }

    public class World
    {
        public XElement Grid;
        public XElement Data;
        public readonly List<User> Users = new List<User>();
        public readonly Dictionary<int, XElement> Regions = new Dictionary<int, XElement>();
        public readonly Dictionary<string, User> Sessions = new Dictionary<string, User>();

        public static World Load(string file)
        {
            XElement doc = XElement.Load(file);
            var w = new World { Grid = doc.Element("Grid"), Data = doc };
            foreach (XElement u in doc.Element("Users").Elements("User"))
                w.Users.Add(new User
                {
                    Name = (string)u.Attribute("Name"), Password = (string)u.Attribute("Password"), Title = (string)u.Attribute("Title") ?? "",
                    PlayerID = (uint)u.Attribute("PlayerID"), IsGuest = (int?)u.Attribute("IsGuest") ?? 0, Admin = (int?)u.Attribute("Admin") ?? 0,
                    Credits = (int?)u.Attribute("Credits") ?? 0, Mios = (int?)u.Attribute("Mios") ?? 0,
                    LastVisited = (int?)u.Attribute("LastVisited") ?? 0, Home = (int?)u.Attribute("Home") ?? 0
                });
            foreach (XElement r in doc.Element("Regions").Elements("Region"))
                w.Regions[(int)r.Attribute("ID")] = r;
            return w;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RouteAttribute : Attribute
    {
        public readonly string Path;
        public RouteAttribute(string path) { Path = path; }
    }

    public static partial class Program
    {
        static World world;
        static int port;

        // Each call of the web API and its handler. Paths are matched without the "/worldapi/" prefix and trailing '/'.
        static readonly Dictionary<string, Func<Call, Reply>> Routes = new Dictionary<string, Func<Call, Reply>>
        {
            { "login", Login },
            { "login/check", LoginCheck },
            { "logout", Logout },
            { "grid", Grid },
            { "region/load", LoadRegion },
            { "balance", Balance },
        };

        public static int Main(string[] args)
        {
            int at = 6006;
            string data = Path.Combine(AppContext.BaseDirectory, "data.xml");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") at = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            Start(at, data);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }

        // Starts serving on 127.0.0.1:port from the data file, on a background thread; Stop() ends it.
        public static HttpListener Start(int at, string data = null)
        {
            port = at;
            data = data ?? Path.Combine(AppContext.BaseDirectory, "data.xml");
            world = World.Load(data);
            foreach (var m in typeof(Program).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                foreach (RouteAttribute r in m.GetCustomAttributes(typeof(RouteAttribute), false))
                    Routes[r.Path] = c => (Reply)m.Invoke(null, new object[] { c });
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("WorldServer stand-in listening on http://127.0.0.1:" + port + "/worldapi (assets: /assets), data " + data);
            new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    try { Serve(ctx); }
                    catch (Exception e) { Console.WriteLine("error: " + e); try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { } }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(HttpListenerContext ctx)
        {
            Call call = ReadCall(ctx.Request);
            Reply reply;
            string path = call.Path.Trim('/');
            lock (world)
            {
                if (path.StartsWith("worldapi/") || path == "worldapi")
                {
                    string api = path.Length > 9 ? path.Substring(9) : "";
                    if (Routes.TryGetValue(api, out var handler)) reply = handler(call);
                    else if (api.StartsWith("billing/")) reply = Billing(call);
                    else reply = Reply.NotFound(path);
                }
                else if (path.StartsWith("assets/")) reply = Asset(path.Substring(7));
                else if (path.StartsWith("api/")) reply = Curator(call, path.Substring(4));
                else reply = Reply.NotFound(path);
            }
            Console.WriteLine(ctx.Request.HttpMethod + " /" + path + " -> " + reply.Status);
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.ContentType;
            ctx.Response.ContentLength64 = reply.Body.Length;
            ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            ctx.Response.Close();
        }

        static Call ReadCall(HttpListenerRequest req)
        {
            var call = new Call { Path = req.Url.AbsolutePath };
            foreach (string key in req.QueryString.AllKeys.Where(k => k != null)) call.Args[key] = req.QueryString[key];
            if (!req.HasEntityBody) return call;
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string type = req.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
            {
                string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
                foreach (string part in body.Split(boundary))
                {
                    int name = part.IndexOf("name=\"");
                    int split = part.IndexOf("\r\n\r\n");
                    if (name < 0 || split < 0) continue;
                    string key = part.Substring(name + 6, part.IndexOf('"', name + 6) - name - 6);
                    string value = part.Substring(split + 4);
                    call.Args[key] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
            }
            else
            {
                foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    call.Args[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            }
            return call;
        }

        static User SessionUser(Call call) => world.Sessions.TryGetValue(call["session"], out var u) ? u : null;

        // POST login/ (username, password, landing) -> LoginResponse; a wrong password or unknown user gets <Error>.
        static Reply Login(Call call)
        {
            User user = world.Users.FirstOrDefault(u => string.Equals(u.Name, call["username"], StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(call["username"]) || user == null || user.Password != call["password"])
                return Reply.Xml(new XElement("LoginResponse", new XElement("Error", "Invalid username or password.")));
            string session = Guid.NewGuid().ToString("N");
            world.Sessions[session] = user;
            return Reply.Xml(new XElement("LoginResponse",
                new XElement("PlayerID", user.PlayerID),
                new XElement("SessionID", session),
                new XElement("UserName", user.Name),
                new XElement("Title", user.Title),
                new XElement("ProfileImageURL", ""),
                new XElement("LoginTimestamp", (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
                new XElement("IsGuest", user.IsGuest),
                new XElement("Admin", user.Admin),
                new XElement("AssetURL", "http://127.0.0.1:" + port + "/assets"),
                new XElement("IPAddress", "127.0.0.1"),
                new XElement("EmailValidated", 1),
                new XElement("HotBar", user.HotBar ?? ""),
                new XElement("Mios", user.Mios),
                new XElement("Credits", user.Credits),
                new XElement("IsPremium", 0),
                SocialCounts(user),
                new XElement("SiteName", (string)world.Grid.Attribute("Name"))));
        }

        // GET login/check/?session= -> LoginCheck
        static Reply LoginCheck(Call call)
        {
            User user = SessionUser(call);
            return Reply.Xml(new XElement("LoginCheck",
                new XElement("IsLogin", user != null ? "true" : "false"),
                new XElement("PlayerID", user != null ? (int)user.PlayerID : 0)));
        }

        static Reply Logout(Call call)
        {
            bool known = world.Sessions.Remove(call["session"]);
            return Generic(known ? 1 : 0, known ? "Logged out" : "Not logged in");
        }

        // GET grid/ -> GridInfo
        static Reply Grid(Call call)
        {
            XElement g = world.Grid;
            return Reply.Xml(new XElement("GridInfo",
                new[] { "ID", "Name", "Admins", "Lock", "LoginSceneUrl", "BackgroundUrl", "SiteUrl", "Defaultbgid" }
                    .Select(a => new XElement(a, (string)g.Attribute(a) ?? "")),
                new XElement("Customization")));
        }

        // GET region/load/?id=&session= -> LoadRegionResponse (Region); the user's last visited region becomes this one.
        static Reply LoadRegion(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Reply.Xml(new XElement("LoadRegionResponse", new XElement("BackgroundID", -1)));
            int id = call.Int("id");
            if (id <= 0) id = user.LastVisited;
            if (!world.Regions.TryGetValue(id, out XElement r)) return Reply.Xml(new XElement("LoadRegionResponse", new XElement("BackgroundID", -1)));
            user.LastVisited = id;
            r.SetAttributeValue("Visits", ((int?)r.Attribute("Visits") ?? 0) + 1);
            r.SetAttributeValue("CurrentAvatars", world.Sessions.Values.Distinct().Count(u => u.LastVisited == id));
            return Reply.Xml(new XElement("LoadRegionResponse",
                new XElement("BackgroundID", id),
                new XElement("RequestID", call.Int("request")),
                new XElement("BackgroundUrl", "regions/" + id + "/scene.xml"),
                new XElement("Landmark", (string)r.Attribute("Landmark") ?? ""),
                new XElement("RegionIP", "127.0.0.1"),
                new XElement("RegionPort", 0),
                new[] { "RegionID", "ThemeID", "Name", "OwnerID", "Likes", "Visits", "CurrentAvatars", "Description", "Voip", "MaxAvatars" }
                    .Where(a => r.Attribute(a) != null).Select(a => new XElement(a, (string)r.Attribute(a)))));
        }

        // POST balance/ (session) -> the user's balances, in the currency fields of a LoginResponse.
        static Reply Balance(Call call)
        {
            User user = SessionUser(call);
            if (user == null) return Reply.Xml(new XElement("LoginResponse", new XElement("Error", "Not logged in.")));
            return Reply.Xml(new XElement("LoginResponse",
                new XElement("PlayerID", user.PlayerID), new XElement("Mios", user.Mios), new XElement("Credits", user.Credits), new XElement("IsPremium", 0),
                SocialCounts(user)));
        }

        // billing/... -> every payment call answers unpaid.
        static Reply Billing(Call call) => Generic(0, "unpaid");

        static Reply Generic(int code, string message) =>
            Reply.Xml(new XElement("Response", new XElement("message", message), new XElement("code", code)));

        // assets/regions/<id>/scene.xml -> the region's scene description: no level, no objects, one spawn landmark.
        // The region's art is a blank placeholder, so every other asset is missing (404).
        static Reply Asset(string path)
        {
            string[] parts = path.Split('/');
            if (parts.Length == 3 && parts[0] == "regions" && parts[2] == "scene.xml" && int.TryParse(parts[1], out int id) && world.Regions.TryGetValue(id, out XElement r))
                return Reply.Xml(new XElement("SceneDescription",
                    new XElement("LevelURL", ""),
                    new XElement("SkyboxURL", ""),
                    new XElement("LightmapURL", ""),
                    new XElement("UsesLightProbes", "false"),
                    new XElement("Version", 0),
                    new XElement("Features"),
                    new XElement("Objects"),
                    new XElement("Landmarks", new XElement("Landmark",
                        new XElement("Name", (string)r.Attribute("Landmark") ?? "Spawn"),
                        new XElement("SpawnPoint", "true"),
                        new XElement("SpawnRadius", 1)))));
            return Reply.NotFound("assets/" + path);
        }
    }
}
