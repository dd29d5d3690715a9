// Stand-in for the game's servers: the game gateway (WWWEX.URL, and DataFromServer's gateway), one JSON post per call with a "cmd" and often a "_cmd".
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace StandIn.Server
{
    // Every reply carries "code": 1 is success, anything else is a refusal, which is what the game's callers check.
    public static class Codes
    {
        public const int Ok = 1;
        public const int Maintenance = 2;
        public const int BadToken = -1;
        public const int BadRequest = -2;
        public const int NotEnoughCoffee = -3;
        public const int NotEnoughDiamonds = -4;
        public const int AlreadyDone = -5;
        public const int NotAvailable = -6;
        public const int PurchaseRefused = -7;
        public const int UnknownCmd = -99;
    }

    public class GameGateway
    {
        readonly StubServer server;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> byFacebook = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> byInviteCode = new Dictionary<string, Player>();
        readonly HashSet<string> usedOrders = new HashSet<string>();
        readonly Random random = new Random();
        int nextUid = 10001;

        public GameGateway(StubServer server)
        {
            this.server = server;
        }

        public Player GetPlayer(string uid)
        {
            Player p;
            return uid != null && players.TryGetValue(uid, out p) ? p : null;
        }

        public IEnumerable<Player> Players { get { return players.Values; } }

        GameData Data { get { return server.Data; } }
        DateTime Now { get { return server.Now; } }
        DateTime Today { get { return server.Now.Date; } }

        public string Handle(Dictionary<string, string> req)
        {
            JsonData reply;
            string cmd = Get(req, "cmd");
            string sub = Get(req, "_cmd");
            try
            {
                reply = Dispatch(cmd, sub, req);
            }
            catch (Exception e)
            {
                reply = Fail(Codes.BadRequest, e.Message);
            }
            if (!reply.Keys.Contains("cmd") && cmd != null)
                reply["cmd"] = cmd;
            if (!reply.Keys.Contains("_cmd") && sub != null)
                reply["_cmd"] = sub;
            return reply.ToJson();
        }

        JsonData Dispatch(string cmd, string sub, Dictionary<string, string> req)
        {
            switch (cmd)
            {
                case "start": return Start(req);
                case "login": return Login(req);
            }
            if (cmd != "getInfos" && cmd != "attribute" && cmd != "game" && cmd != "expand" && cmd != "rmb" && cmd != "giveToken")
                return Fail(Codes.UnknownCmd, "unknown cmd: " + cmd);

            Player p = GetPlayer(Get(req, "uid"));
            if (p == null || p.Tok != Get(req, "tok"))
                return Fail(Codes.BadToken, "unknown uid or token");
            Settle(p);

            switch (cmd)
            {
                case "getInfos": return GetInfos(p);
                case "giveToken": return GiveToken(p, sub, req);
                case "attribute":
                    switch (sub)
                    {
                        case "search": return Search(req);
                        case "bind": return Bind(p, req);
                        case "update": return Ok(p);
                    }
                    break;
                case "game":
                    switch (sub)
                    {
                        case "unlock": return Unlock(p, req, false);
                        case "gm_unlock": return Unlock(p, req, true);
                        case "completion": return Completion(p, req);
                        case "reset_chapter": return ResetChapter(p, req);
                        case "reset_story": return ResetStory(p, req);
                        case "var": return Var(p, req);
                        case "diamond": return Diamond(p, req);
                        case "card_list": return CardList(p, req);
                        case "card_collection": return CardCollection(p, req);
                    }
                    break;
                case "expand":
                    switch (sub)
                    {
                        case "video": return Video(p);
                        case "collect_mcard": return CollectMonthCard(p);
                        case "invite_code": return InviteCode(p);
                        case "to_be_invit_to": return EnterInviteCode(p, req);
                        case "invite_reward": return InviteReward(p, req);
                    }
                    break;
                case "rmb":
                    if (sub == "gp_pay")
                        return GpPay(p, req);
                    break;
            }
            return Fail(Codes.UnknownCmd, "unknown _cmd: " + sub);
        }

        #region start, login, getInfos

        JsonData Start(Dictionary<string, string> req)
        {
            JsonData r = new JsonData();
            r["code"] = server.Maintenance ? Codes.Maintenance : Codes.Ok;
            if (server.Maintenance)
                r["msg"] = "maintenance";
            r["time_sec"] = UnixSeconds();
            return r;
        }

        JsonData Login(Dictionary<string, string> req)
        {
            string pid = Get(req, "pid");
            Player p = null;
            if (!string.IsNullOrEmpty(pid))
                byFacebook.TryGetValue(pid, out p);
            if (p == null)
            {
                p = new Player
                {
                    Uid = (nextUid++).ToString(),
                    Energy = server.StartCoffee,
                    RegenFrom = Now,
                    Cash = server.StartDiamonds,
                    CashFree = server.StartDiamonds,
                    Udid = Get(req, "udid"),
                };
                players[p.Uid] = p;
                if (!string.IsNullOrEmpty(pid))
                {
                    p.FacebookId = pid;
                    byFacebook[pid] = p;
                }
            }
            p.Ttp = string.IsNullOrEmpty(pid) ? "guest" : "facebook";
            p.Tok = NewToken(32);
            Settle(p);
            // Flat, and with "cmd": the game saves this reply as IDInfo and reads tok, ttp, uid and cmd back from it.
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["cmd"] = "login";
            r["uid"] = p.Uid;
            r["tok"] = p.Tok;
            r["ttp"] = p.Ttp;
            return r;
        }

        JsonData GetInfos(Player p)
        {
            JsonData udata = Attr(p);
            udata["uid"] = p.Uid;
            udata["time_sec"] = UnixSeconds();
            udata["time"] = Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            JsonData lv = EmptyObject();
            JsonData expd = EmptyObject();
            foreach (var kv in p.Stories)
            {
                StoryState s = kv.Value;
                if (s.Touched)
                {
                    // Strings: the game reads these through JSONObject.ToDictionary, then int.Parse and Convert.ToBoolean.
                    JsonData e = new JsonData();
                    e["id"] = s.Id.ToString();
                    e["unlock"] = s.Unlock ? "true" : "false";
                    e["com"] = s.Com ? "true" : "false";
                    lv[kv.Key] = e;
                }
                JsonData x = EmptyObject();
                if (s.Vars.Count > 0)
                    x["var"] = VarsJson(s.Vars);            // a JSON text inside the JSON, as the game posts it
                if (s.PaidChoices.Count > 0)
                {
                    JsonData list = EmptyArray();
                    foreach (string id in s.PaidChoices)
                        list.Add(id);
                    x["diamond_consume"] = list;
                }
                if (x.Count > 0)
                    expd[kv.Key] = x;
            }
            JsonData lvData = new JsonData();
            lvData["lv"] = lv;
            lvData["expd"] = expd;

            JsonData invite = new JsonData();
            invite["max"] = p.InvitedCount;
            invite["rw_list"] = TierList(p);
            invite["get_rw"] = p.InvitedBy != null;
            JsonData exData = new JsonData();
            exData["month_card"] = MonthCard(p);
            exData["times"] = AdTimesLeft(p);
            exData["invite"] = invite;

            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["udata"] = udata;
            r["lvData"] = lvData;
            r["exData"] = exData;
            return r;
        }

        JsonData GiveToken(Player p, string platform, Dictionary<string, string> req)
        {
            string token = Get(req, "token");
            if (string.IsNullOrEmpty(token))
                return Fail(Codes.BadRequest, "no token");
            p.PushTokens[platform ?? "unknown"] = token;
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["platform"] = platform ?? "unknown";
            return r;
        }

        #endregion

        #region attribute

        JsonData Search(Dictionary<string, string> req)
        {
            string pid = Get(req, "pid");
            if (string.IsNullOrEmpty(pid))
                return Fail(Codes.BadRequest, "no pid");
            Player owner;
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["bind_uid"] = byFacebook.TryGetValue(pid, out owner) ? owner.Uid : "-1";
            return r;
        }

        JsonData Bind(Player p, Dictionary<string, string> req)
        {
            string pid = Get(req, "pid");
            if (string.IsNullOrEmpty(pid))
                return Fail(Codes.BadRequest, "no pid");
            if (!string.IsNullOrEmpty(p.FacebookId))
                return Fail(Codes.AlreadyDone, "this player is already bound");
            if (byFacebook.ContainsKey(pid))
                return Fail(Codes.AlreadyDone, "this facebook account is bound to another player");
            p.FacebookId = pid;
            byFacebook[pid] = p;
            p.AddCash(server.BindRewardDiamonds, true);
            JsonData r = Ok(p);
            r["reward"] = server.BindRewardDiamonds;
            return r;
        }

        #endregion

        #region game

        StoryState StoryOf(Player p, Dictionary<string, string> req, out string story)
        {
            story = Get(req, "story");
            if (string.IsNullOrEmpty(story))
                return null;
            // Stories of Story_table, and the prelude's cards' story (100) of Card_collection.
            if (Data.ChapterTotals.Count > 0 && !Data.ChapterTotals.ContainsKey(story) && !Data.CardStories.ContainsValue(story))
                return null;
            return p.Story(story);
        }

        int Chapter(Dictionary<string, string> req)
        {
            int n;
            return int.TryParse(Get(req, "chapter"), out n) ? n : 0;
        }

        JsonData Unlock(Player p, Dictionary<string, string> req, bool gm)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            int chapter = Chapter(req);
            int total = Data.ChapterTotal(story);
            if (s == null || chapter < 1 || (total > 0 && chapter > total))
                return Fail(Codes.BadRequest, "unknown story or chapter");
            int cost = 0;
            if (!gm)
            {
                if (chapter > s.MaxUnlocked + 1)
                    return Fail(Codes.BadRequest, "chapter " + (s.MaxUnlocked + 1) + " comes first", p);
                // Chapters already paid for open again for nothing.
                cost = chapter > s.MaxUnlocked ? Data.ChapterCost(story, chapter) : 0;
                if (p.Energy < cost)
                    return Fail(Codes.NotEnoughCoffee, "not enough coffee", p);
                p.Energy -= cost;
            }
            s.MaxUnlocked = Math.Max(s.MaxUnlocked, chapter);
            s.Id = chapter;
            s.Unlock = true;
            s.Com = false;
            JsonData r = Ok(p);
            r["story"] = story;
            r["chapter"] = chapter;
            r["cost"] = cost;
            return r;
        }

        JsonData Completion(Player p, Dictionary<string, string> req)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            int chapter = Chapter(req);
            if (s == null || chapter < 1 || chapter > s.MaxUnlocked)
                return Fail(Codes.BadRequest, "chapter not unlocked", p);
            if (chapter == s.Id)
                s.Com = true;
            bool first = s.Completed.Add(chapter);
            if (first)
                p.AddCash(server.FirstClearDiamonds, true);
            JsonData r = Ok(p);
            r["story"] = story;
            r["chapter"] = chapter;
            r["status"] = first ? "first" : "repeat";
            r["reward"] = first ? server.FirstClearDiamonds : 0;
            return r;
        }

        JsonData ResetChapter(Player p, Dictionary<string, string> req)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            int chapter = Chapter(req);
            if (s == null || chapter < 1 || chapter > s.MaxUnlocked)
                return Fail(Codes.BadRequest, "chapter not unlocked", p);
            if (p.Energy < server.ResetCost)
                return Fail(Codes.NotEnoughCoffee, "not enough coffee", p);
            p.Energy -= server.ResetCost;
            s.Id = chapter;
            s.Com = false;
            JsonData r = Ok(p);
            r["story"] = story;
            r["chapter"] = chapter;
            r["cost"] = server.ResetCost;
            return r;
        }

        JsonData ResetStory(Player p, Dictionary<string, string> req)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            if (s == null)
                return Fail(Codes.BadRequest, "unknown story", p);
            if (p.Energy < server.ResetCost)
                return Fail(Codes.NotEnoughCoffee, "not enough coffee", p);
            p.Energy -= server.ResetCost;
            // Chapters stay paid for and first-clear rewards stay given; the reading starts over.
            s.Id = 1;
            s.Unlock = false;
            s.Com = false;
            s.Vars.Clear();
            JsonData r = Ok(p);
            r["story"] = story;
            r["cost"] = server.ResetCost;
            return r;
        }

        JsonData Var(Player p, Dictionary<string, string> req)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            if (s == null)
                return Fail(Codes.BadRequest, "unknown story");
            string text = Get(req, "var");
            var vars = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(text))
            {
                JsonData obj;
                try { obj = JsonMapper.ToObject(text); }
                catch (Exception) { return Fail(Codes.BadRequest, "var is not a JSON object"); }
                if (!obj.IsObject)
                    return Fail(Codes.BadRequest, "var is not a JSON object");
                foreach (string key in obj.Keys)
                    vars[key] = Text(obj[key]);
            }
            s.Vars = vars;
            JsonData r = Ok(p);
            r["story"] = story;
            r["var"] = VarsJson(s.Vars);
            return r;
        }

        JsonData Diamond(Player p, Dictionary<string, string> req)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            string id = Get(req, "consume_id");
            if (s == null || string.IsNullOrEmpty(id))
                return Fail(Codes.BadRequest, "unknown story or consume_id", p);
            int cost = 0;
            if (!s.PaidChoices.Contains(id))
            {
                if (!server.ChoiceCosts.TryGetValue(id, out cost))
                    cost = server.DefaultChoiceCost;
                if (p.Cash < cost)
                    return Fail(Codes.NotEnoughDiamonds, "not enough diamonds", p);
                p.SpendCash(cost);
                s.PaidChoices.Add(id);
            }
            JsonData r = Ok(p);
            r["story"] = story;
            r["consume_id"] = id;
            r["cost"] = cost;
            return r;
        }

        JsonData CardList(Player p, Dictionary<string, string> req)
        {
            string story;
            StoryState s = StoryOf(p, req, out story);
            if (s == null)
                return Fail(Codes.BadRequest, "unknown story");
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["story"] = story;
            r["list"] = CardsJson(s);
            return r;
        }

        JsonData CardCollection(Player p, Dictionary<string, string> req)
        {
            string card = Get(req, "card_id");
            string story;
            if (string.IsNullOrEmpty(card) || !Data.CardStories.TryGetValue(card, out story))
                return Fail(Codes.BadRequest, "unknown card_id");
            StoryState s = p.Story(story);
            bool isNew = !s.Cards.Contains(card);
            if (isNew)
                s.Cards.Add(card);
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["card_id"] = card;
            r["story"] = story;
            r["new"] = isNew;
            r["list"] = CardsJson(s);
            return r;
        }

        #endregion

        #region expand

        JsonData Video(Player p)
        {
            int left = AdTimesLeft(p);
            if (left <= 0)
            {
                JsonData f = Fail(Codes.NotAvailable, "no more videos today", p);
                f["times"] = 0;
                return f;
            }
            p.AdViews++;
            p.AddCash(server.AdRewardDiamonds, true);
            JsonData r = Ok(p);
            r["times"] = AdTimesLeft(p);
            r["reward"] = server.AdRewardDiamonds;
            return r;
        }

        JsonData CollectMonthCard(Player p)
        {
            if (MonthCardDays(p) <= 0)
                return Fail(Codes.NotAvailable, "no month card", p);
            if (p.MonthCardLastClaim == Today)
                return Fail(Codes.AlreadyDone, "already claimed today", p);
            MonthCardData card = MonthCardFor(p);
            p.MonthCardLastClaim = Today;
            int dia = card != null ? card.DailyDiamonds : 0;
            int cof = card != null ? card.DailyCoffee : 0;
            p.AddCash(dia, false);
            p.Energy += cof;
            Settle(p);
            JsonData r = Ok(p);
            r["diamonds"] = dia;
            r["coffee"] = cof;
            r["month_card"] = MonthCard(p);
            return r;
        }

        JsonData InviteCode(Player p)
        {
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["invite_code"] = EnsureInviteCode(p);
            return r;
        }

        JsonData EnterInviteCode(Player p, Dictionary<string, string> req)
        {
            string code = (Get(req, "code") ?? "").Trim().ToUpperInvariant();
            if (p.InvitedBy != null)
                return Fail(Codes.AlreadyDone, "an invite code was already entered", p);
            Player inviter;
            if (code.Length == 0 || !byInviteCode.TryGetValue(code, out inviter))
                return Fail(Codes.BadRequest, "unknown invite code", p);
            if (inviter == p)
                return Fail(Codes.BadRequest, "own invite code", p);
            p.InvitedBy = inviter.Uid;
            inviter.InvitedCount++;
            p.AddCash(server.InviteeRewardDiamonds, true);
            JsonData r = Ok(p);
            r["reward"] = server.InviteeRewardDiamonds;
            return r;
        }

        JsonData InviteReward(Player p, Dictionary<string, string> req)
        {
            int step, reward;
            if (!int.TryParse(Get(req, "step"), out step) || !Data.InviteTiers.TryGetValue(step, out reward))
                return Fail(Codes.BadRequest, "unknown step", p);
            if (p.ClaimedTiers.Contains(step))
                return Fail(Codes.AlreadyDone, "already claimed", p);
            if (p.InvitedCount < step)
                return Fail(Codes.NotAvailable, "not enough friends yet", p);
            p.ClaimedTiers.Add(step);
            p.AddCash(reward, true);
            JsonData r = Ok(p);
            r["step"] = step;
            r["reward"] = reward;
            r["max"] = p.InvitedCount;
            r["rw_list"] = TierList(p);
            return r;
        }

        #endregion

        #region rmb

        JsonData GpPay(Player p, Dictionary<string, string> req)
        {
            string receipt = Get(req, "receipt");
            if (!server.AcceptPurchases)
                return Fail(Codes.PurchaseRefused, "receipt refused", p);
            string productId = null, orderId = null;
            try
            {
                JsonData rc = JsonMapper.ToObject(receipt ?? "");
                if (rc.IsObject)
                {
                    if (rc.Keys.Contains("productId")) productId = Text(rc["productId"]);
                    if (rc.Keys.Contains("orderId")) orderId = Text(rc["orderId"]);
                }
            }
            catch (Exception) { }
            // The store id is "com.dranonex.lovestory.gp." + the shop's id.
            string gplayId = productId != null ? productId.Substring(productId.LastIndexOf('.') + 1) : null;
            ShopProduct product = gplayId != null ? Data.FindProduct(gplayId) : null;
            if (product == null && receipt != null)
                product = Data.Products.Find(x => !string.IsNullOrEmpty(x.GplayId) && receipt.Contains(x.GplayId));
            if (product == null)
                return Fail(Codes.BadRequest, "unknown product in receipt", p);
            string order = orderId ?? receipt;
            if (!usedOrders.Add(order))
                return Fail(Codes.AlreadyDone, "receipt already used", p);

            p.AddCash(product.Diamonds, false);
            p.Energy += product.Coffee;
            if (product.Kind == 2)
            {
                MonthCardData card = Data.MonthCards.Find(c => c.Id == product.ActId) ?? (Data.MonthCards.Count > 0 ? Data.MonthCards[0] : null);
                int days = card != null && card.Days > 0 ? card.Days : 30;
                DateTime from = p.MonthCardEnd > Today ? p.MonthCardEnd : Today;
                p.MonthCardEnd = from.AddDays(days);
                p.MonthCardId = card != null ? card.Id : null;
            }
            Settle(p);
            JsonData r = Ok(p);
            r["product"] = product.GplayId;
            r["month_card"] = MonthCard(p);
            return r;
        }

        #endregion

        #region helpers

        // Coffee recovers one every CoffeeRecoverSeconds up to CoffeeMax; bought or given coffee may go above it.
        void Settle(Player p)
        {
            DateTime now = Now;
            if (p.Energy >= server.CoffeeMax || now < p.RegenFrom)
            {
                p.RegenFrom = now;
                return;
            }
            long period = Math.Max(1, server.CoffeeRecoverSeconds);
            long n = (long)(now - p.RegenFrom).TotalSeconds / period;
            if (n <= 0)
                return;
            p.Energy = (int)Math.Min(server.CoffeeMax, p.Energy + n);
            p.RegenFrom = p.Energy >= server.CoffeeMax ? now : p.RegenFrom.AddSeconds(n * period);
        }

        long RecoverTime(Player p)
        {
            if (p.Energy >= server.CoffeeMax)
                return 0;
            long left = server.CoffeeRecoverSeconds - (long)(Now - p.RegenFrom).TotalSeconds;
            return Math.Max(1, left);
        }

        JsonData Attr(Player p)
        {
            JsonData a = new JsonData();
            a["energy"] = p.Energy;
            a["maxEnergy"] = server.CoffeeMax;
            a["cash"] = p.Cash;
            a["cash_free"] = p.CashFree;
            a["recover_time"] = RecoverTime(p);
            return a;
        }

        JsonData Ok(Player p)
        {
            JsonData r = new JsonData();
            r["code"] = Codes.Ok;
            r["attr"] = Attr(p);
            return r;
        }

        JsonData Fail(int code, string msg, Player p = null)
        {
            JsonData r = new JsonData();
            r["code"] = code;
            r["msg"] = msg;
            if (p != null)
                r["attr"] = Attr(p);
            return r;
        }

        int MonthCardDays(Player p)
        {
            return Math.Max(0, (int)(p.MonthCardEnd - Today).TotalDays);
        }

        MonthCardData MonthCardFor(Player p)
        {
            MonthCardData card = Data.MonthCards.Find(c => c.Id == p.MonthCardId);
            return card ?? (Data.MonthCards.Count > 0 ? Data.MonthCards[0] : null);
        }

        // day: days left; state: today's reward can still be claimed.
        JsonData MonthCard(Player p)
        {
            int days = MonthCardDays(p);
            JsonData m = new JsonData();
            m["day"] = days;
            m["state"] = days > 0 && p.MonthCardLastClaim != Today;
            return m;
        }

        int AdTimesLeft(Player p)
        {
            if (p.AdDay != Today)
            {
                p.AdDay = Today;
                p.AdViews = 0;
            }
            return Math.Max(0, server.AdDailyCap - p.AdViews);
        }

        JsonData TierList(Player p)
        {
            JsonData list = EmptyArray();
            foreach (int t in p.ClaimedTiers)
                list.Add(t);
            return list;
        }

        JsonData CardsJson(StoryState s)
        {
            JsonData list = EmptyArray();
            foreach (string c in s.Cards)
                list.Add(c);
            return list;
        }

        string EnsureInviteCode(Player p)
        {
            if (p.InviteCode == null)
            {
                const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
                string code;
                do
                {
                    char[] c = new char[6];
                    for (int i = 0; i < c.Length; i++)
                        c[i] = letters[random.Next(letters.Length)];
                    code = new string(c);
                } while (byInviteCode.ContainsKey(code));
                p.InviteCode = code;
                byInviteCode[code] = p;
            }
            return p.InviteCode;
        }

        string NewToken(int length)
        {
            const string hex = "0123456789abcdef";
            char[] c = new char[length];
            for (int i = 0; i < length; i++)
                c[i] = hex[random.Next(16)];
            return new string(c);
        }

        // Written by hand so that names in Chinese stay as they are (the game splits each value on '"').
        static string VarsJson(Dictionary<string, string> vars)
        {
            var sb = new System.Text.StringBuilder("{");
            foreach (var kv in vars)
            {
                if (sb.Length > 1)
                    sb.Append(',');
                sb.Append(Quote(kv.Key)).Append(':').Append(Quote(kv.Value));
            }
            return sb.Append('}').ToString();
        }

        public static string Quote(string s)
        {
            var sb = new System.Text.StringBuilder("\"");
            foreach (char c in s ?? "")
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.Append('"').ToString();
        }

        long UnixSeconds()
        {
            return (long)(Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        static string Get(Dictionary<string, string> req, string key)
        {
            string v;
            return req.TryGetValue(key, out v) ? v : null;
        }

        public static JsonData EmptyObject()
        {
            JsonData o = new JsonData();
            o.SetJsonType(JsonType.Object);
            return o;
        }

        public static JsonData EmptyArray()
        {
            JsonData a = new JsonData();
            a.SetJsonType(JsonType.Array);
            return a;
        }

        // A JSON value as the plain text a caller posted: strings as they are, other values as JSON.
        public static string Text(JsonData v)
        {
            if (v == null)
                return null;
            if (v.IsString)
                return (string)v;
            if (v.IsBoolean)
                return (bool)v ? "true" : "false";
            if (v.IsObject || v.IsArray)
                return v.ToJson();
            return v.ToString();
        }

        #endregion
    }
}
