// Stand-in for the game's servers: one HTTP listener on 127.0.0.1 for the game gateway, the asset server and the publisher's services.
// The engine stand-in's WWW sends scheme://HOST[:port]/PATH?Q to http://127.0.0.1:PORT/HOST/PATH?Q, so the first path segment is the original host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace StandIn.Server
{
    public class StubServer
    {
        public const int DefaultPort = 8765;

        // Rules of the game server (what the replies are computed with).
        public int CoffeeMax = 3;
        public int CoffeeRecoverSeconds = 2 * 60 * 60;
        public int StartCoffee = 3;
        public int StartDiamonds = 20;
        public int ResetCost = 1;
        public int FirstClearDiamonds = 1;
        public int BindRewardDiamonds = 50;
        public int InviteeRewardDiamonds = 30;
        public int AdDailyCap = 5;
        public int AdRewardDiamonds = 5;            // "watch a video, get {0} diamonds" is shown with 5
        public int DefaultChoiceCost = 150;
        public Dictionary<string, int> ChoiceCosts = new Dictionary<string, int> { { "101_ch2_dia_3", 150 } };

        // Stand-in-only switches, for tests.
        public bool AcceptPurchases;            // receipt checks (gp_pay, payval) refuse unless set
        public bool Maintenance;                // "start" answers code 2
        public string GameVersionOverride;      // served instead of Game_Version.txt when set
        public string SqliteVersionOverride;    // served instead of Sqlite_Version.txt when set
        public TimeSpan ClockOffset;            // moves the server's clock (coffee recovery, days)
        public Action<string> Log;              // one line per request

        public string Url { get; private set; }
        public int Port { get; private set; }
        public string DataDir { get; private set; }
        public DateTime Now { get { return DateTime.Now + ClockOffset; } }
        public GameData Data { get; private set; }
        public GameGateway Gateway { get; private set; }

        readonly object sync = new object();
        readonly List<string> requests = new List<string>();
        readonly List<string> tracked = new List<string>();
        readonly List<string> deviceTokens = new List<string>();
        readonly Dictionary<string, string> accountTokens = new Dictionary<string, string>();   // access token -> account uid
        readonly Dictionary<string, string> deviceAccounts = new Dictionary<string, string>();  // device id -> guest access token
        readonly HashSet<string> registeredAccounts = new HashSet<string>();                    // account uids bound on the account page
        ulong nextAccount = 900000001;
        HttpListener listener;
        Thread thread;

        public static StubServer Start(int port = 0, string dataDir = null)
        {
            var s = new StubServer();
            s.DataDir = dataDir ?? FindDataDir();
            s.Data = new GameData(s.DataDir != null ? Path.Combine(s.DataDir, "stories_sqlite.db") : null);
            s.Gateway = new GameGateway(s);
            s.Port = port > 0 ? port : FreePort();
            s.Url = "http://127.0.0.1:" + s.Port;
            s.listener = new HttpListener();
            // Only the loopback prefix is registered, so unlike the game's public servers this
            // listener answers only clients on the same machine.
            s.listener.Prefixes.Add(s.Url + "/");
            s.listener.Start();
            s.thread = new Thread(s.Loop) { IsBackground = true, Name = "StubServer" };
            s.thread.Start();
            return s;
        }

        public void Stop()
        {
            if (listener == null)
                return;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            listener = null;
        }

        public void AdvanceClock(TimeSpan t)
        {
            lock (sync) ClockOffset += t;
        }

        public Player GetPlayer(string uid)
        {
            lock (sync) return Gateway.GetPlayer(uid);
        }

        // "HOST/PATH" (and "cmd/_cmd" for the gateway) of each request so far.
        public string[] Requests()
        {
            lock (sync) return requests.ToArray();
        }

        // The query strings of tracking events received (event=access, heartbeat, purchase...).
        public string[] TrackedEvents()
        {
            lock (sync) return tracked.ToArray();
        }

        // The account page's bind, which the user fills in on the device: a test's own call. The account is registered, and
        // the token that the page's redirect hands the kit is returned.
        public string BindAccount(string uid)
        {
            lock (sync)
            {
                string token = "verified" + uid + Guid.NewGuid().ToString("N").Substring(0, 12);
                accountTokens[token] = uid;
                registeredAccounts.Add(uid);
                return token;
            }
        }

        // The query strings of push-token registrations received.
        public string[] DeviceTokens()
        {
            lock (sync) return deviceTokens.ToArray();
        }

        // STUB_DATA_DIR, or the StreamingAssets folder of the repository this program sits in.
        static string FindDataDir()
        {
            string env = Environment.GetEnvironmentVariable("STUB_DATA_DIR");
            if (!string.IsNullOrEmpty(env))
                return Path.GetFullPath(env);
            foreach (string start in new[] { AppDomain.CurrentDomain.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string sa = Path.Combine(dir.FullName, "StreamingAssets");
                    if (Directory.Exists(sa) && Directory.Exists(Path.Combine(dir.FullName, "src")))
                        return sa;
                }
            }
            return null;
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        void Loop()
        {
            while (true)
            {
                HttpListener l = listener;
                if (l == null)
                    return;
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try { ServeOne(ctx); }
            catch (Exception e) { if (Log != null) Log("error: " + e.Message); }
        }

        void ServeOne(HttpListenerContext ctx)
        {
            int status = 200;
            byte[] body;
            string type = "application/json; charset=utf-8";
            string note = "";
            try
            {
                string rawPath = ctx.Request.Url.AbsolutePath.TrimStart('/');
                int slash = rawPath.IndexOf('/');
                string host = (slash < 0 ? rawPath : rawPath.Substring(0, slash)).ToLowerInvariant();
                if (host.Contains(":"))
                    host = host.Substring(0, host.IndexOf(':'));
                string path = Uri.UnescapeDataString(slash < 0 ? "/" : rawPath.Substring(slash));
                var query = ParseQuery(ctx.Request.Url.Query);
                byte[] input = ReadAll(ctx.Request.InputStream);

                lock (sync)
                {
                    Data.Refresh();
                    Response r = Route(host, path, query, input, ctx.Request.ContentType, ref note);
                    status = r.Status;
                    body = r.Body;
                    if (r.Type != null)
                        type = r.Type;
                    requests.Add(host + path + (note.Length > 0 ? " " + note : ""));
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes("{\"code\":-2,\"msg\":" + GameGateway.Quote(e.Message) + "}");
            }
            if (Log != null)
                Log(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + status + (note.Length > 0 ? " " + note : ""));
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
        }

        class Response
        {
            public int Status = 200;
            public byte[] Body;
            public string Type;
        }

        static Response Json(string json, int status = 200)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(json) };
        }

        static Response Text(string text, int status = 200)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(text), Type = "text/plain; charset=utf-8" };
        }

        static Response NotFound(string what)
        {
            return Json("{\"error\":\"not found\",\"path\":" + GameGateway.Quote(what) + "}", 404);
        }

        Response Route(string host, string path, Dictionary<string, string> query, byte[] input, string contentType, ref string note)
        {
            // The game gateway, and DataFromServer's older gateway address, which speaks the same protocol.
            if (host == "game-server.example" || (host == "203.0.113.232" && path.EndsWith("gateway.php")))
            {
                var req = ParseBody(input, contentType);
                string cmd, sub;
                req.TryGetValue("cmd", out cmd);
                req.TryGetValue("_cmd", out sub);
                note = (cmd ?? "?") + (sub != null ? "/" + sub : "");
                if (input.Length == 0)
                    return Json("{\"code\":-2,\"msg\":\"post a JSON body with a cmd\"}");
                return Json(Gateway.Handle(req));
            }

            switch (host)
            {
                case "api-rest.tracking.example": return Tracking(path, query, ref note);
                case "notification.example": return Notification(path, query);
                case "payval.example": return PaymentValidation(path, ParseBody(input, contentType));
                case "mobile-xsell.example": return CrossSell(path, query);
                case "promotext.example": return PromoText(query);
                case "account-api.cylefen.com": return Account(path, query, ref note);
            }

            // The asset server (LoadAsset.rootPath, CardLoadAsset, CollectionDetailItem and the scene bundles), whatever its host.
            if (path.EndsWith("/Sqlite/Game_Version.txt"))
                return Version(GameVersionOverride, "Game_Version.txt", true);
            if (path.EndsWith("/Sqlite/Sqlite_Version.txt"))
                return Version(SqliteVersionOverride, "Sqlite_Version.txt", false);
            if (path.EndsWith("/Sqlite/stories_sqlite.db"))
            {
                if (!Data.Exists)
                    return NotFound(path);
                return new Response { Body = File.ReadAllBytes(Data.DbPath), Type = "application/octet-stream" };
            }
            if (path.EndsWith(".asset") || host == "203.0.113.10")
                return Bundle(Path.GetFileName(path));
            return NotFound(host + path);
        }

        #region asset server

        Response Version(string over, string file, bool game)
        {
            if (over != null)
                return Text(over);
            var candidates = new List<string>();
            if (DataDir != null)
            {
                candidates.Add(Path.Combine(DataDir, file));
                if (game)
                {
                    // The bundled Resources/Game_Version is what the game compares against; it is the same number.
                    string repo = Path.GetDirectoryName(DataDir.TrimEnd('/', '\\'));
                    candidates.Add(Path.Combine(repo, "Resources", "Game_Version.txt"));
                    candidates.Add(Path.Combine(repo, "Resources", "Game_Version.bytes"));
                    candidates.Add(Path.Combine(repo, "Resources", "Game_Version"));
                }
            }
            foreach (string c in candidates)
                if (File.Exists(c))
                    return Text(File.ReadAllText(c).Trim());
            return NotFound(file);
        }

        // Any bundle name answers with a small body naming the bundle.
        static Response Bundle(string name)
        {
            string n = name.EndsWith(".asset") ? name.Substring(0, name.Length - ".asset".Length) : name;
            // This plain-text body is not a real Unity asset bundle, which starts with a binary
            // UnityFS header and holds serialized assets, so the engine's bundle loader could not
            // load it.
            return new Response { Body = Encoding.UTF8.GetBytes("UnityFS stand-in bundle\nname=" + n + "\n"), Type = "application/octet-stream" };
        }

        #endregion

        #region publisher services

        // rest.php?v=..&appid=..&event=access|ftue|tutorial|lvl|purchase|vi|fbconnect|heartbeat&...
        Response Tracking(string path, Dictionary<string, string> q, ref string note)
        {
            if (!path.EndsWith("/rest.php"))
                return NotFound(path);
            string ev;
            q.TryGetValue("event", out ev);
            note = "event=" + ev;
            if (string.IsNullOrEmpty(ev) || !q.ContainsKey("appid"))
                return Json("{\"status\":0,\"error\":\"missing event or appid\"}");
            tracked.Add(QueryString(q));
            return Json("{\"status\":1,\"event\":" + GameGateway.Quote(ev) + ",\"count\":" + tracked.Count + "}");
        }

        // android_device_token.php?appid&gudid&udid&vid&token, reset_badge.php?appid&gudid&udid&vid
        Response Notification(string path, Dictionary<string, string> q)
        {
            string token;
            q.TryGetValue("token", out token);
            if (path.EndsWith("/android_device_token.php"))
            {
                if (string.IsNullOrEmpty(token))
                    return Json("{\"status\":0,\"error\":\"missing token\"}");
                deviceTokens.Add(QueryString(q));
                return Json("{\"status\":1}");
            }
            if (path.EndsWith("/reset_badge.php"))
                return Json("{\"status\":1,\"badge\":0}");
            return NotFound(path);
        }

        // gp_verify.php, a form with receipt, appid and signature. Refuses unless a test set AcceptPurchases.
        Response PaymentValidation(string path, Dictionary<string, string> form)
        {
            if (!path.EndsWith("/gp_verify.php"))
                return NotFound(path);
            string receipt;
            form.TryGetValue("receipt", out receipt);
            if (string.IsNullOrEmpty(receipt))
                return Json("{\"status\":0,\"error\":\"missing receipt\"}");
            if (!AcceptPurchases)
                return Json("{\"status\":0,\"error\":\"receipt refused\"}");
            return Json("{\"status\":1}");
        }

        // prompt.php?client=..&appid=..: the app to promote to this client.
        Response CrossSell(string path, Dictionary<string, string> q)
        {
            string client, appid;
            q.TryGetValue("client", out client);
            q.TryGetValue("appid", out appid);
            if (string.IsNullOrEmpty(appid))
                return Json("{\"status\":0}");
            var r = new JsonData();
            r["status"] = 1;
            r["name"] = "Stories";
            r["message"] = "More stories for " + (client ?? "your device");
            r["url"] = "https://mobile-xsell.example/store/" + appid;
            r["deeplink"] = "stories://xsell/" + appid;
            return Json(r.ToJson());
        }

        // /?appkey=..&type=line: the body is the address the game opens.
        Response PromoText(Dictionary<string, string> q)
        {
            string key, type;
            q.TryGetValue("appkey", out key);
            q.TryGetValue("type", out type);
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(type))
                return Text("");
            return Text("https://promotext.example/share/" + Uri.EscapeDataString(type) + "?appkey=" + Uri.EscapeDataString(key));
        }

        // /v1/{appKey}/entrance and /v1/{appKey}/loginguest ?lang&access_token&u(device)&d&o&pf&v&m=guest
        Response Account(string path, Dictionary<string, string> q, ref string note)
        {
            string[] parts = path.Trim('/').Split('/');
            string action = parts[parts.Length - 1];
            string appKey = parts.Length >= 2 ? parts[parts.Length - 2] : "";
            string token, device, mode;
            q.TryGetValue("access_token", out token);
            q.TryGetValue("u", out device);
            q.TryGetValue("m", out mode);
            note = action;
            if (action != "entrance" && action != "loginguest")
                return NotFound(path);

            string uid;
            bool known = !string.IsNullOrEmpty(token) && accountTokens.TryGetValue(token, out uid);
            if (!known)
            {
                if (action == "entrance" && mode != "guest")
                {
                    var empty = new JsonData();
                    empty["result"] = "empty";
                    empty["action"] = "redirect";
                    empty["target"] = "https://account-api.cylefen.com/v1/" + appKey + "/login?lang=" + (q.ContainsKey("lang") ? q["lang"] : "");
                    return Json(empty.ToJson());
                }
                // A guest account for this device, made on first sight.
                string key = string.IsNullOrEmpty(device) ? "" : device;
                if (!deviceAccounts.TryGetValue(key, out token) || key.Length == 0)
                {
                    token = "at" + (nextAccount) + Guid.NewGuid().ToString("N").Substring(0, 12);
                    accountTokens[token] = (nextAccount++).ToString();
                    if (key.Length > 0)
                        deviceAccounts[key] = token;
                }
            }
            uid = accountTokens[token];
            // A bound account is verified: by its token, or, to a pre-registration guest login, by the device whose guest it was.
            bool verified = (known || action == "loginguest") && registeredAccounts.Contains(uid);
            var r = new JsonData();
            r["result"] = verified ? "verified" : "guest";
            // A returning guest's entrance is sent on to the account page (to bind it); the game follows it only when binding.
            bool redirect = known && !verified && action == "entrance";
            r["action"] = redirect ? "redirect" : "none";
            if (redirect)
                r["target"] = "https://account-api.cylefen.com/v1/" + appKey + "/bind?uid=" + uid;
            r["uid"] = uid;
            r["access_token"] = token;
            r["ingameurl"] = "https://account-api.cylefen.com/v1/" + appKey + "/ingame?uid=" + uid;
            return Json(r.ToJson());
        }

        #endregion

        #region parsing

        static byte[] ReadAll(Stream s)
        {
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        // A JSON object's top-level fields as text, or a urlencoded form.
        static Dictionary<string, string> ParseBody(byte[] input, string contentType)
        {
            var d = new Dictionary<string, string>();
            string text = Encoding.UTF8.GetString(input).Trim();
            if (text.StartsWith("{"))
            {
                try
                {
                    JsonData o = JsonMapper.ToObject(text);
                    foreach (string k in o.Keys)
                        d[k] = GameGateway.Text(o[k]);
                    return d;
                }
                catch (Exception) { }
            }
            if (contentType != null && contentType.StartsWith("multipart/form-data"))
                return ParseMultipart(input, contentType);
            return ParseQuery(text);
        }

        static Dictionary<string, string> ParseMultipart(byte[] input, string contentType)
        {
            var d = new Dictionary<string, string>();
            int b = contentType.IndexOf("boundary=");
            if (b < 0)
                return d;
            string boundary = "--" + contentType.Substring(b + 9).Trim('"');
            string text = Encoding.UTF8.GetString(input);
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.RemoveEmptyEntries))
            {
                int head = part.IndexOf("\r\n\r\n");
                if (head < 0)
                    continue;
                string headers = part.Substring(0, head);
                int n = headers.IndexOf("name=\"");
                if (n < 0)
                    continue;
                string name = headers.Substring(n + 6, headers.IndexOf('"', n + 6) - n - 6);
                string value = part.Substring(head + 4);
                if (value.EndsWith("\r\n"))
                    value = value.Substring(0, value.Length - 2);
                d[name] = value;
            }
            return d;
        }

        static Dictionary<string, string> ParseQuery(string q)
        {
            var d = new Dictionary<string, string>();
            foreach (string pair in (q ?? "").TrimStart('?').Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string k = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string v = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                d[k] = v;
            }
            return d;
        }

        static string QueryString(Dictionary<string, string> q)
        {
            var sb = new StringBuilder();
            foreach (var kv in q)
                sb.Append(sb.Length > 0 ? "&" : "").Append(kv.Key).Append('=').Append(kv.Value);
            return sb.ToString();
        }

        #endregion
    }
}
