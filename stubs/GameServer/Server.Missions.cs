// The game's server stand-in: daily missions, quests and the ads' wait. The server keeps its own copy of the
// missions' and quests' rewards (the game's tables Xml/DailyEvent and Xml/Quest), so a claim is granted once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // Daily mission id (= its type): the value to reach, gold, diamond, meat, item id, item count.
        public static readonly Dictionary<int, int[]> DailyMissionTable = new Dictionary<int, int[]>
        {
            [1] = new[] { 1, 500, 0, 0, 0, 0 },        // STAGE_CLEAR
            [2] = new[] { 3, 1000, 10, 0, 0, 0 },      // ELITE_STAGE_CLEAR
            [3] = new[] { 5, 500, 10, 0, 0, 0 },       // ARENA_BATTLE
            [4] = new[] { 1, 300, 0, 0, 0, 0 },        // SKILL_UPGRADE
            [5] = new[] { 1, 300, 0, 0, 0, 0 },        // RUNE_ENHANCE
            [6] = new[] { 0, 0, 0, 30, 0, 0 },         // FREE_MEAT
            [7] = new[] { 1, 0, 0, 0, 830000, 5 },     // FREE_SWEEP_TICKET
            [8] = new[] { 0, 0, 100, 0, 0, 0 },        // MONTHLY_108MON
        };
        public const int FreeMeatHours = 6;

        // Quest id: its type, gold, diamond, item id, item count, rune id, stage id; each type's quests in this order.
        public static readonly Dictionary<int, int[]> QuestTable = new Dictionary<int, int[]>
        {
            [1] = new[] { 1, 1000, 0, 820000, 1, 0, 0 },
            [2] = new[] { 2, 500, 10, 0, 0, 0, 0 },
            [3] = new[] { 3, 300, 0, 820000, 1, 101001, 700000 },
            [4] = new[] { 3, 1000, 10, 0, 0, 101001, 700040 },
            [5] = new[] { 4, 2000, 20, 820000, 1, 0, 700011 },
            [6] = new[] { 5, 1000, 20, 0, 0, 0, 0 },
            [7] = new[] { 1, 3000, 20, 820000, 1, 0, 0 },
        };

        // A new account's missions (the free meat every few hours, the free sweep tickets ready each day) and the
        // first quest of each type.
        private void StartMissions(Account a)
        {
            DateTime now = clock();
            foreach (int id in DailyMissionTable.Keys)
                a.dailyMissions.Add(new DailyMission { id = id, value = id == 7 ? 1 : 0, endTime = id == 6 ? now.AddHours(FreeMeatHours) : now.Date.AddDays(1) });
            foreach (KeyValuePair<int, int[]> quest in QuestTable)
                if (!a.quests.ContainsKey(quest.Value[0]))
                    a.quests[quest.Value[0]] = quest.Key;
        }

        // A new server day: the day's missions start again (the free meat keeps its own time).
        private List<DailyMission> RenewMissions(Account a)
        {
            DateTime now = clock();
            foreach (DailyMission mission in a.dailyMissions)
            {
                if (mission.id != 6 && mission.endTime <= now)
                {
                    mission.value = mission.id == 7 ? 1 : 0;
                    mission.acceptFlag = 0;
                    mission.endTime = now.Date.AddDays(1);
                }
            }
            return a.dailyMissions;
        }

        private Dictionary<string, object> SetDailyMissionComplete(Account a, Form form)
        {
            DateTime now = clock();
            RenewMissions(a);
            DailyMission mission = a.dailyMissions.FirstOrDefault(m => m.id == form.Int("mission_id"));
            if (mission == null || mission.id == 8)
                return Error("unknown mission");
            int[] row = DailyMissionTable[mission.id];
            if (mission.acceptFlag == 1)
                return Error("This reward has already been received.");
            if (mission.id == 6 ? mission.endTime > now : mission.value < row[0])
                return Error("This mission is not complete yet.");

            if (mission.id == 6)
                mission.endTime = now.AddHours(FreeMeatHours);
            else
                mission.acceptFlag = 1;
            mission.updateTime = now;
            StoreTeam(a, form);
            a.gold += row[1];
            a.diamond += row[2];
            a.meat += row[3];
            if (row[4] != 0)
                a.Give(row[4], row[5]);
            return Ok("mission", mission.ToJson());
        }

        private Dictionary<string, object> SetDailyMissionProgress(Account a, Form form)
        {
            RenewMissions(a);
            DailyMission mission = a.DailyMission(form.Int("mission_id"), clock());
            mission.value += form.Int("count");
            mission.updateTime = clock();
            return Ok("mission", mission.ToJson());
        }

        private Dictionary<string, object> GetDailyMissionInfo(Account a, Form form)
        {
            return Ok("daily_missions", RenewMissions(a).Select(m => m.ToJson()).ToList());
        }

        // The monthly pass's diamonds, once a server day while the pass lasts.
        private Dictionary<string, object> GetMonthly108Mon(Account a, Form form)
        {
            DateTime now = clock();
            if (a.monthlyEndTime < now)
                return Error("The monthly pass is not active.");
            if (a.monthlyGetTime.Date == now.Date)
                return Error("This reward has already been received.");
            a.monthlyGetTime = now;
            a.diamond += DailyMissionTable[8][2];
            return Ok("monthly_get_time", Time(a.monthlyGetTime));
        }

        // Only the account's current quest of its type; a stage quest needs its stage cleared.
        private Dictionary<string, object> SetQuestComplete(Account a, Form form)
        {
            int questId = form.Int("quest_id");
            int[] row;
            int current;
            if (!QuestTable.TryGetValue(questId, out row) || !a.quests.TryGetValue(row[0], out current) || current != questId)
                return Error("This quest cannot be completed.");
            if (row[6] != 0 && a.Stage(row[6]).star == 0)
                return Error("This quest is not complete yet.");

            StoreTeam(a, form);
            a.gold += row[1];
            a.diamond += row[2];
            if (row[3] != 0)
                a.Give(row[3], row[4]);
            int runeUniqueId = 0;
            if (row[5] != 0)
            {
                runeUniqueId = _nextRuneUniqueId++;
                a.runes.Add(new RuneRecord { uniqueId = runeUniqueId, runeId = row[5] });
            }

            int nextQuestId = QuestTable.Keys.Where(id => id > questId && QuestTable[id][0] == row[0]).DefaultIfEmpty(0).Min();
            if (nextQuestId == 0)
                a.quests.Remove(row[0]);
            else
                a.quests[row[0]] = nextQuestId;
            return Ok("quest_id", questId, "next_quest_id", nextQuestId, "rune_unique_id", runeUniqueId);
        }

        // An ad of a type may be watched again once its wait is over.
        private Dictionary<string, object> ShowAdStart(Account a, Form form)
        {
            DateTime activeTime;
            if (a.adActiveTimes.TryGetValue(form.Int("ad_reward_type"), out activeTime) && activeTime > clock())
                return Error("The next ad is not ready yet.");
            return Ok("ad_reward_type", form.Int("ad_reward_type"));
        }
    }
}
