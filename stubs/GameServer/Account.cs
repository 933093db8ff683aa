// The game's server stand-in: one account's state as the server keeps it in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class Account
    {
        public int userKey;
        public int userUniqueId;
        public int signInType;
        public string userId = "";
        public string nickname = "";
        public string photoUrl = "";
        public string clientOption = "";
        public int gold;
        public int diamond;
        public int meat = 30;
        public int normalHeroTicket;
        public int premiumHeroTicket;
        public List<HeroRecord> heroes = new List<HeroRecord>();
        public List<RuneRecord> runes = new List<RuneRecord>();
        public Dictionary<int, int> items = new Dictionary<int, int>();
        public Dictionary<int, StageRecord> stages = new Dictionary<int, StageRecord>();
        public int progressNormal;
        public int progressElite;
        public Dictionary<int, int> quests = new Dictionary<int, int>();
        public List<DailyMission> dailyMissions = new List<DailyMission>();
        public int arenaRank;
        public int arenaHighRank;
        public int arenaWinCount;
        public int arenaPlayCount;
        public DateTime arenaEnablePlayTime = DateTime.MinValue;
        public int[] defenceHeroIds = { 10000, 0, 0, 0, 0 };   // a new account defends with its leader
        public int defenceAttack;
        public int defenceHp;
        public int signInDays;
        public DateTime lastSignInTime = DateTime.MinValue;
        public DateTime monthlyEndTime = DateTime.MinValue;
        public DateTime monthlyGetTime = DateTime.MinValue;
        public Dictionary<string, KeyValuePair<int, DateTime>> purchases = new Dictionary<string, KeyValuePair<int, DateTime>>();
        public DateTime normalHeroFreeTime = DateTime.MinValue;
        public DateTime premiumHeroFreeTime = DateTime.MinValue;
        public DateTime meatChargeTime = DateTime.MinValue;
        public DateTime arenaRewardTime = DateTime.MinValue;
        public int firstBuyFlag;
        public int tutorialNormalTreasureFlag;
        public int tutorialPremiumTreasureFlag;
        public int heroStarterPackagePurchaseCount;
        public List<Mail> mails = new List<Mail>();
        public Dictionary<int, DateTime> adActiveTimes = new Dictionary<int, DateTime>();
        public Dictionary<int, int> battles = new Dictionary<int, int>();
        public List<string> logs = new List<string>();

        public HeroRecord Hero(int id)
        {
            HeroRecord hero = heroes.FirstOrDefault(h => h.id == id);
            if (hero == null)
            {
                hero = new HeroRecord { id = id };
                heroes.Add(hero);
            }
            return hero;
        }

        public StageRecord Stage(int id)
        {
            StageRecord stage;
            if (!stages.TryGetValue(id, out stage))
            {
                stage = new StageRecord { id = id };
                stages[id] = stage;
            }
            return stage;
        }

        public DailyMission DailyMission(int id, DateTime now)
        {
            DailyMission mission = dailyMissions.FirstOrDefault(m => m.id == id);
            if (mission == null)
            {
                mission = new DailyMission { id = id, endTime = now.Date.AddDays(1) };
                dailyMissions.Add(mission);
            }
            return mission;
        }

        public void AddItem(int id, int count)
        {
            int old;
            items.TryGetValue(id, out old);
            items[id] = Math.Max(0, old + count);
        }

        // A reward by item id: 850000 gold, 860000 diamond, 870006 meat, anything else an item.
        public void Give(int itemId, int count)
        {
            if (itemId == 850000) gold += count;
            else if (itemId == 860000) diamond += count;
            else if (itemId == 870006) meat += count;
            else AddItem(itemId, count);
        }

        public int PurchaseCount(string kind, DateTime now)
        {
            KeyValuePair<int, DateTime> purchase;
            return purchases.TryGetValue(kind, out purchase) && purchase.Value.Date == now.Date ? purchase.Key : 0;
        }

        public DateTime PurchaseTime(string kind)
        {
            KeyValuePair<int, DateTime> purchase;
            return purchases.TryGetValue(kind, out purchase) ? purchase.Value : DateTime.MinValue;
        }

        public Dictionary<string, object> ArenaJson(int rank)
        {
            return new Dictionary<string, object>
            {
                ["rank"] = rank,
                ["high_rank"] = arenaHighRank,
                ["win_count"] = arenaWinCount,
                ["play_count"] = arenaPlayCount,
                ["enable_play_time"] = Server.Time(arenaEnablePlayTime),
                ["defence"] = defenceHeroIds,
                ["defence_attack"] = defenceAttack,
                ["defence_hp"] = defenceHp,
            };
        }

        // What another player sees of this account.
        public Dictionary<string, object> PlayerJson(int rank)
        {
            return new Dictionary<string, object>
            {
                ["unique_id"] = userUniqueId,
                ["nickname"] = nickname,
                ["photo_url"] = photoUrl,
                ["rank"] = rank,
                ["win_count"] = arenaWinCount,
                ["defence_attack"] = defenceAttack,
                ["defence_hp"] = defenceHp,
                ["heroes"] = defenceHeroIds.Where(id => id != 0).Select(id => Hero(id).ToJson()).ToList(),
            };
        }
    }

    public class HeroRecord
    {
        public int id;
        public int uniqueId;
        public int hire;
        public int star;      // 0: the hero table's start star
        public int level = 1;
        public int exp;
        public int skillLevel = 1;
        public int[] runes = new int[7];

        public Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object>
            {
                ["id"] = id, ["unique_id"] = uniqueId, ["hire"] = hire, ["star"] = star, ["level"] = level,
                ["exp"] = exp, ["skill_level"] = skillLevel, ["runes"] = runes,
            };
        }
    }

    public class RuneRecord
    {
        public int uniqueId;
        public int runeId;
        public int enhanceLevel;
        public int heroId;

        public Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object> { ["unique_id"] = uniqueId, ["rune_id"] = runeId, ["enhance_level"] = enhanceLevel };
        }
    }

    public class StageRecord
    {
        public int id;
        public int star;
        public int playCount;
        public int initCount;

        public Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object> { ["id"] = id, ["star"] = star, ["play_count"] = playCount, ["init_count"] = initCount };
        }
    }

    public class DailyMission
    {
        public int id;
        public int value;
        public int acceptFlag;
        public DateTime updateTime = DateTime.MinValue;
        public DateTime endTime = DateTime.MinValue;

        public Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object>
            {
                ["id"] = id, ["value"] = value, ["accept_flag"] = acceptFlag,
                ["update_time"] = Server.Time(updateTime), ["end_time"] = Server.Time(endTime),
            };
        }
    }

    public class Mail
    {
        public int uniqueId;
        public int fromUniqueId;
        public string fromNickname = "";
        public string title = "";
        public string description = "";
        public int itemId;
        public int itemCount;
        public DateTime deleteTime = DateTime.MaxValue;

        public Dictionary<string, object> ToJson(int to_unique_id)
        {
            return new Dictionary<string, object>
            {
                ["unique_id"] = uniqueId, ["from_unique_id"] = fromUniqueId, ["to_unique_id"] = to_unique_id,
                ["from_nickname"] = fromNickname, ["title"] = title, ["description"] = description,
                ["item_id"] = itemId, ["item_count"] = itemCount, ["delete_time"] = Server.Time(deleteTime),
            };
        }
    }
}
