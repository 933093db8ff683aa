// Stands in for the game's server: HTTP on 127.0.0.1, one POST path per request (the request's name), form fields in,
// JSON out ({"code":0,...}). Accounts and their state live in memory. It decides only what a server must (account key
// and unique id, new unique ids, random outcomes, other players, server time, mail and sign-in rewards) and stores
// what the requests report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public partial class Server
    {
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const int SignInRewardDays = 28;

        // The bundle version the server expects (setting BUNDLE_VERSION).
        public string bundleVersion = Environment.GetEnvironmentVariable("BUNDLE_VERSION") ?? "1.0.0";
        // The server's clock; tests may replace it.
        public Func<DateTime> clock = () => DateTime.Now;
        public Random random = new Random();
        // The announcement's text (setting ANNOUNCEMENT).
        public string announcement = Environment.GetEnvironmentVariable("ANNOUNCEMENT") ?? "";
        public readonly List<Account> accounts = new List<Account>();

        private readonly object _lock = new object();
        private readonly Dictionary<string, Func<Form, Dictionary<string, object>>> _handlers;
        private HttpListener _listener;
        private int _nextUserKey = 100001;
        private int _nextUniqueId = 1;
        private int _nextRuneUniqueId = 1;
        private int _nextMailUniqueId = 1;
        private int _nextBattleId = 1;

        public int port { get; private set; }

        public Server()
        {
            _handlers = new Dictionary<string, Func<Form, Dictionary<string, object>>>
            {
                ["CheckVersion"] = CheckVersion,
                ["CheckSignUp"] = CheckSignUp,
                ["SignUp"] = SignUp,
                ["InsertGold"] = InsertGold,
                ["InsertItem"] = InsertItem,
                ["InsertRune"] = InsertRune,
            };
            foreach (var entry in new Dictionary<string, Func<Account, Form, Dictionary<string, object>>>
            {
                ["GetUserInfo"] = GetUserInfo,
                ["SetNickname"] = SetNickname,
                ["SetClientOption"] = (a, f) => { a.clientOption = f.Str("option"); return Ok(); },
                ["DeleteAccount"] = (a, f) => { accounts.Remove(a); return Ok(); },
                ["GetServerTime"] = (a, f) => Ok("server_time", Time(clock())),
                ["GetMentList"] = (a, f) => Ok("ments", new List<object>()),
                ["GetAnnouncement"] = (a, f) => Ok("announcement", announcement),
                ["SaveLog"] = (a, f) => { a.logs.Add(f.Int("log_type") + " " + f.Str("message")); return Ok(); },
                ["StageStart"] = StageStart,
                ["StageEnd"] = StageEnd,
                ["StartSweep"] = StartSweep,
                ["PurchaseSweepTicket"] = PurchaseSweepTicket,
                ["InitEliteStagePlayCount"] = InitEliteStagePlayCount,
                ["PurchaseMeat"] = PurchaseMeat,
                ["HireHero"] = HireHero,
                ["EvolutionHero"] = EvolutionHero,
                ["HeroSkillLevelUp"] = HeroSkillLevelUp,
                ["UseExpPotion"] = UseExpPotion,
                ["UseMeatItem"] = UseMeatItem,
                ["RuneEnhance"] = RuneEnhance,
                ["RuneEquip"] = RuneEquip,
                ["RuneChange"] = RuneChange,
                ["RuneCombine"] = RuneCombine,
                ["RuneSell"] = RuneSell,
                ["MultiRuneSell"] = MultiRuneSell,
                ["ItemSell"] = ItemSell,
                ["HeroTreasureOpen"] = HeroTreasureOpen,
                ["HeroStarterPackageTreasureOpen"] = HeroStarterPackageTreasureOpen,
                ["PurchaseGold"] = PurchaseGold,
                ["PurchaseDiamond"] = PurchaseInApp,
                ["PurchaseFirstBuyDiamond"] = PurchaseFirstBuyDiamond,
                ["PurchaseMonthly108Mon"] = PurchaseMonthly108Mon,
                ["ShowAdStart"] = ShowAdStart,
                ["ShowAdEnd"] = ShowAdEnd,
                ["CheckSignInReward"] = CheckSignInReward,
                ["GetMailList"] = GetMailList,
                ["ReceiveMail"] = ReceiveMail,
                ["SetQuestComplete"] = SetQuestComplete,
                ["SetDailyMissionComplete"] = SetDailyMissionComplete,
                ["SetDailyMissionProgress"] = SetDailyMissionProgress,
                ["GetDailyMissionInfo"] = GetDailyMissionInfo,
                ["GetMonthly108Mon"] = GetMonthly108Mon,
                ["GetArenaUserInfo"] = GetArenaUserInfo,
                ["GetArenaOpponentsInfo"] = GetArenaOpponentsInfo,
                ["GetArenaTopRankList"] = GetArenaTopRankList,
                ["GetArenaRankerInfo"] = GetArenaRankerInfo,
                ["GetArenaRecordList"] = GetArenaRecordList,
                ["SetArenaUserDefenceHero"] = SetArenaUserDefenceHero,
                ["InitArenaTime"] = InitArenaTime,
                ["InitArenaCount"] = InitArenaCount,
                ["ArenaStart"] = ArenaStart,
                ["ArenaEnd"] = ArenaEnd,
            })
            {
                var handler = entry.Value;
                _handlers[entry.Key] = f =>
                {
                    Account account = accounts.FirstOrDefault(a => a.userKey == f.Int("user_key") && a.userUniqueId == f.Int("user_unique_id"));
                    return account == null ? Error("unknown account") : handler(account, f);
                };
            }
        }

        public void Start(int port_)
        {
            port = port_;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Task.Run(Listen);
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // the client went away: the next one is still answered
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            Form form = new Form(context.Request.Url.Query.TrimStart('?') + "&" + body);
            string name = context.Request.Url.AbsolutePath.Trim('/');
            Dictionary<string, object> reply;
            lock (_lock)
            {
                Func<Form, Dictionary<string, object>> handler;
                reply = _handlers.TryGetValue(name, out handler) ? handler(form) : null;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply == null ? "not found" : JsonSerializer.Serialize(reply));
            context.Response.StatusCode = reply == null ? 404 : 200;
            context.Response.ContentType = reply == null ? "text/plain" : "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public static string Time(DateTime time)
        {
            return time == DateTime.MinValue ? "" : time.ToString(TimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, object> Ok(params object[] pairs)
        {
            Dictionary<string, object> reply = new Dictionary<string, object> { ["code"] = 0 };
            for (int i = 0; i < pairs.Length; i += 2)
                reply[(string)pairs[i]] = pairs[i + 1];
            return reply;
        }

        private static Dictionary<string, object> Error(string message)
        {
            return new Dictionary<string, object> { ["code"] = 1, ["message"] = message };
        }

        private Account Find(int user_unique_id)
        {
            return accounts.FirstOrDefault(a => a.userUniqueId == user_unique_id);
        }

        // ---------------- account ----------------

        private Dictionary<string, object> CheckVersion(Form form)
        {
            return Ok("version", bundleVersion, "message", "A new version is available. Please update the game.");
        }

        private Dictionary<string, object> CheckSignUp(Form form)
        {
            Account account = accounts.FirstOrDefault(a => a.signInType == form.Int("sign_in_type") && a.userId == form.Str("user_id"))
                ?? accounts.FirstOrDefault(a => a.signInType == 0 && a.userId == form.Str("device_id"));
            return account == null ? Ok("user_key", 0, "user_unique_id", 0) : Ok("user_key", account.userKey, "user_unique_id", account.userUniqueId);
        }

        private Dictionary<string, object> SignUp(Form form)
        {
            Account account = accounts.FirstOrDefault(a => a.signInType == form.Int("sign_in_type") && a.userId == form.Str("user_id"));
            if (account == null)
            {
                account = new Account
                {
                    userKey = _nextUserKey++,
                    userUniqueId = _nextUniqueId++,
                    signInType = form.Int("sign_in_type"),
                    userId = form.Str("user_id"),
                    meatChargeTime = clock(),
                    arenaRewardTime = clock().Date.AddDays(1),
                };
                Hire(account.Hero(10000));
                accounts.Add(account);
                StartMissions(account);
            }
            return Ok("user_key", account.userKey, "user_unique_id", account.userUniqueId);
        }

        private Dictionary<string, object> GetUserInfo(Account a, Form form)
        {
            return Ok(
                "server_time", Time(clock()),
                "user_key", a.userKey,
                "user_unique_id", a.userUniqueId,
                "nickname", a.nickname,
                "photo_url", a.photoUrl,
                "gold", a.gold,
                "diamond", a.diamond,
                "meat", a.meat,
                "normal_hero_ticket", a.normalHeroTicket,
                "premium_hero_ticket", a.premiumHeroTicket,
                "client_option", a.clientOption,
                "heroes", a.heroes.Select(h => h.ToJson()).ToList(),
                "runes", a.runes.Select(r => r.ToJson()).ToList(),
                "items", a.items.Select(i => new Dictionary<string, object> { ["id"] = i.Key, ["count"] = i.Value }).ToList(),
                "stages", a.stages.Values.Select(s => s.ToJson()).ToList(),
                "progress_normal", a.progressNormal,
                "progress_elite", a.progressElite,
                "quests", a.quests.Select(q => new Dictionary<string, object> { ["type"] = q.Key, ["id"] = q.Value }).ToList(),
                "daily_missions", RenewMissions(a).Select(m => m.ToJson()).ToList(),
                "arena", ArenaJson(a),
                "sign_in_days", a.signInDays,
                "last_sign_in_time", Time(a.lastSignInTime),
                "monthly_end_time", Time(a.monthlyEndTime),
                "monthly_get_time", Time(a.monthlyGetTime),
                "meat_purchase_count", a.PurchaseCount("meat", clock()),
                "meat_purchase_time", Time(a.PurchaseTime("meat")),
                "sweep_ticket_purchase_count", a.PurchaseCount("sweep_ticket", clock()),
                "sweep_ticket_purchase_time", Time(a.PurchaseTime("sweep_ticket")),
                "normal_hero_purchase_count", a.PurchaseCount("normal_hero", clock()),
                "normal_hero_purchase_time", Time(a.PurchaseTime("normal_hero")),
                "premium_hero_purchase_count", a.PurchaseCount("premium_hero", clock()),
                "premium_hero_purchase_time", Time(a.PurchaseTime("premium_hero")),
                "normal_hero_free_time", Time(a.normalHeroFreeTime),
                "premium_hero_free_time", Time(a.premiumHeroFreeTime),
                "meat_charge_time", Time(a.meatChargeTime),
                "arena_reward_time", Time(a.arenaRewardTime),
                "first_buy_flag", a.firstBuyFlag,
                "tutorial_normal_treasure_flag", a.tutorialNormalTreasureFlag,
                "tutorial_premium_treasure_flag", a.tutorialPremiumTreasureFlag,
                "hero_starter_package_purchase_count", a.heroStarterPackagePurchaseCount);
        }

        private Dictionary<string, object> SetNickname(Account a, Form form)
        {
            string nickname = form.Str("nickname");
            if (accounts.Any(o => o != a && o.nickname == nickname))
                return Error("This nickname is already in use.");
            a.nickname = nickname;
            return Ok("nickname", nickname);
        }

        // ---------------- stage ----------------

        private Dictionary<string, object> StageStart(Account a, Form form)
        {
            int battleId = _nextBattleId++;
            a.battles[battleId] = form.Int("stage_id");
            StoreTeam(a, form);
            List<int> randoms = Enumerable.Range(0, 21).Select(i => random.Next(100)).ToList();
            _battleRewards[battleId] = RollReward(form, randoms);
            return Ok("battle_id", battleId, "stage_id", form.Int("stage_id"), "randoms", randoms);
        }

        private Dictionary<string, object> StageEnd(Account a, Form form)
        {
            // the developer console names the stage where a battle would be
            int stageId;
            if (!a.battles.TryGetValue(form.Int("battle_id"), out stageId))
                stageId = form.Int("battle_id");
            a.battles.Remove(form.Int("battle_id"));
            a.gold += form.Int("gold");
            a.diamond += form.Int("diamond");
            a.AddItem(800000, form.Int("gain_potion") - form.Int("use_potion"));
            StageRecord stage = a.Stage(stageId);
            if (form.Int("clear") == 1)
            {
                stage.playCount++;
                stage.star = Math.Max(stage.star, form.Int("star"));
            }
            if (form.Int("clear") == 1 && _battleRewards.ContainsKey(form.Int("battle_id")))
                GiveReward(a, _battleRewards[form.Int("battle_id")]);
            _battleRewards.Remove(form.Int("battle_id"));
            StoreTeam(a, form);
            a.progressNormal = Math.Max(a.progressNormal, form.Int("progress_normal"));
            a.progressElite = Math.Max(a.progressElite, form.Int("progress_elite"));
            return Ok("stage_id", stageId);
        }

        private Dictionary<string, object> StartSweep(Account a, Form form)
        {
            a.Stage(form.Int("stage_id")).playCount += form.Int("count");
            a.AddItem(830000, -form.Int("count"));
            List<int> randoms = Enumerable.Range(0, 21).Select(i => random.Next(100)).ToList();
            GiveReward(a, RollReward(form, randoms));
            StoreTeam(a, form);
            return Ok("stage_id", form.Int("stage_id"), "count", form.Int("count"), "randoms", randoms);
        }

        private Dictionary<string, object> Purchase(Account a, string kind)
        {
            DateTime now = clock();
            a.purchases[kind] = new KeyValuePair<int, DateTime>(a.PurchaseCount(kind, now) + 1, now);
            return Ok("purchase_count", a.purchases[kind].Key, "purchase_time", Time(now));
        }

        // An ad watched to its end: the reward of its type (gold, diamond, meat, exp potion) and a 10 minutes' wait.
        private Dictionary<string, object> ShowAdEnd(Account a, Form form)
        {
            int type = form.Int("ad_reward_type");
            int[][] rewards = { new[] { 850000, 1000 }, new[] { 860000, 5 }, new[] { 870006, 10 }, new[] { 820000, 1 } };
            if (type < 1 || type > rewards.Length)
                return Error("unknown ad reward");
            int[] reward = rewards[type - 1];
            a.Give(reward[0], reward[1]);
            a.adActiveTimes[type] = clock().AddMinutes(10);
            return Ok("ad_reward_type", type, "item_id", reward[0], "item_count", reward[1], "active_time", Time(clock().AddMinutes(10)));
        }

        // ---------------- sign-in reward, mail, missions ----------------

        public static int[] SignInRewardItem(int day)
        {
            switch ((day - 1) % 4)
            {
                case 0: return new[] { 850000, 1000 * ((day + 3) / 4) };    // gold
                case 1: return new[] { 800000, 1 };                          // potion
                case 2: return new[] { 870006, 10 };                         // meat
                default: return new[] { 860000, 10 * ((day + 3) / 4) };    // diamond
            }
        }

        private Dictionary<string, object> CheckSignInReward(Account a, Form form)
        {
            DateTime now = clock();
            if (a.lastSignInTime.Date != now.Date)
            {
                a.signInDays = a.signInDays % SignInRewardDays + 1;
                a.lastSignInTime = now;
                int[] reward = SignInRewardItem(a.signInDays);
                a.mails.Add(new Mail { uniqueId = _nextMailUniqueId++, title = "Sign-in reward", description = "Day " + a.signInDays, itemId = reward[0], itemCount = reward[1], deleteTime = now.AddDays(7) });
            }
            List<object> rewards = new List<object>();
            for (int day = 1; day <= SignInRewardDays; day++)
                rewards.Add(new Dictionary<string, object> { ["day"] = day, ["item_id"] = SignInRewardItem(day)[0], ["count"] = SignInRewardItem(day)[1] });
            return Ok("rewards", rewards, "sign_in_days", a.signInDays, "last_sign_in_time", Time(a.lastSignInTime));
        }

        private Dictionary<string, object> GetMailList(Account a, Form form)
        {
            a.mails.RemoveAll(m => m.deleteTime < clock());
            Dictionary<string, object> reply = Ok("mail_count", a.mails.Count);
            if (form.Int("flag") == 1)
                reply["mails"] = a.mails.Select(m => m.ToJson(a.userUniqueId)).ToList();
            return reply;
        }

        private Dictionary<string, object> ReceiveMail(Account a, Form form)
        {
            Mail mail = a.mails.FirstOrDefault(m => m.uniqueId == form.Int("mail_unique_id"));
            if (mail == null)
                return Error("This mail no longer exists.");
            a.mails.Remove(mail);
            a.Give(mail.itemId, mail.itemCount);
            return Ok("mail_unique_id", mail.uniqueId, "item_id", mail.itemId, "item_count", mail.itemCount, "unique_id", _nextRuneUniqueId++, "mail_count", a.mails.Count);
        }

        // ---------------- developer console ----------------

        private Dictionary<string, object> InsertGold(Form form)
        {
            Account a = Find(form.Int("user_unique_id"));
            if (a == null) return Error("unknown account");
            a.gold += form.Int("gold");
            a.diamond += form.Int("diamond");
            return Ok("gold", a.gold, "diamond", a.diamond);
        }

        private Dictionary<string, object> InsertItem(Form form)
        {
            Account a = Find(form.Int("user_unique_id"));
            if (a == null) return Error("unknown account");
            a.AddItem(form.Int("item_id"), form.Int("item_count"));
            return Ok("item_id", form.Int("item_id"), "item_count", a.items[form.Int("item_id")]);
        }

        private Dictionary<string, object> InsertRune(Form form)
        {
            Account a = Find(form.Int("user_unique_id"));
            if (a == null) return Error("unknown account");
            RuneRecord rune = new RuneRecord { uniqueId = _nextRuneUniqueId++, runeId = form.Int("rune_id") };
            a.runes.Add(rune);
            return Ok("rune", rune.ToJson());
        }
    }

    // The form fields of a request (application/x-www-form-urlencoded).
    public class Form
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public Form(string encoded)
        {
            foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equal = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(equal < 0 ? pair : pair.Substring(0, equal));
                _fields[key] = equal < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equal + 1));
            }
        }

        public string Str(string name)
        {
            string value;
            return _fields.TryGetValue(name, out value) ? value : "";
        }

        public int Int(string name)
        {
            int value;
            return int.TryParse(Str(name), out value) ? value : 0;
        }

        public int[] Ints(string name)
        {
            return Str(name).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }
    }
}
