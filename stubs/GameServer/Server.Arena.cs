// The game's server stand-in, arena: the other players are the other accounts that have a defence team (a new account
// defends with its leader). The server keeps the ranking (a win against a better-ranked player swaps the two places),
// the 5 battles a day and the cooldown after each battle, the battles and their records, and pays the resets and the
// diamonds for a new best rank.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const int ArenaPlaysPerDay = 5;
        public const int ArenaCoolTimeResetPrice = 20;
        public const int ArenaPlayCountResetPrice = 50;
        public static readonly TimeSpan ArenaCoolTime = TimeSpan.FromMinutes(10);
        // Diamonds per place climbed to a new best rank: ranks 1, 2, 3, 4-10, 11-50, 51-100, beyond.
        private static readonly int[][] HighRankDiamonds = { new[] { 1, 50 }, new[] { 2, 40 }, new[] { 3, 30 }, new[] { 10, 20 }, new[] { 50, 10 }, new[] { 100, 5 } };

        public class ArenaBattle
        {
            public int uniqueId;
            public Account attacker;
            public Account defender;
            public Dictionary<string, object> attackerJson;
            public Dictionary<string, object> defenderJson;
            public int win;
            public bool ended;
            public bool read;
            public DateTime startTime;
            public DateTime endTime;
        }

        public readonly List<ArenaBattle> arenaBattles = new List<ArenaBattle>();
        private readonly Dictionary<Account, DateTime> _arenaPlayDay = new Dictionary<Account, DateTime>();

        private List<Account> Ranking()
        {
            // A player who has no place yet gets the last one.
            foreach (Account o in accounts.Where(o => o.arenaRank == 0 && o.defenceHeroIds.Any(id => id != 0)))
                o.arenaRank = accounts.Max(x => x.arenaRank == int.MaxValue ? 0 : x.arenaRank) + 1;
            return accounts.Where(o => o.defenceHeroIds.Any(id => id != 0)).OrderBy(o => o.arenaRank).ThenBy(o => o.userUniqueId).ToList();
        }

        private int RankOf(Account a)
        {
            int index = Ranking().IndexOf(a);
            return index < 0 ? 0 : index + 1;
        }

        // The account's arena state, its battle count reset on a new day and its best rank set on its first visit.
        private Dictionary<string, object> ArenaJson(Account a)
        {
            DateTime day;
            if (!_arenaPlayDay.TryGetValue(a, out day) || day != clock().Date)
            {
                a.arenaPlayCount = 0;
                _arenaPlayDay[a] = clock().Date;
            }
            int rank = RankOf(a);
            if (a.arenaHighRank == 0)
                a.arenaHighRank = rank;
            return a.ArenaJson(rank);
        }

        // What another player sees: name, rank, power, the leader's level, the defence heroes and their runes.
        private Dictionary<string, object> PlayerJson(Account o)
        {
            Dictionary<string, object> json = o.PlayerJson(RankOf(o));
            List<HeroRecord> heroes = o.defenceHeroIds.Where(id => id != 0).Select(id => o.Hero(id)).ToList();
            json["level"] = o.Hero(10000).level;
            json["runes"] = o.runes.Where(r => heroes.Any(h => h.runes.Contains(r.uniqueId))).Select(r => r.ToJson()).ToList();
            return json;
        }

        private Dictionary<string, object> GetArenaUserInfo(Account a, Form form)
        {
            return Ok("arena", ArenaJson(a), "server_time", Time(clock()), "arena_reward_time", Time(a.arenaRewardTime),
                      "new_record_count", arenaBattles.Count(b => b.ended && b.defender == a && !b.read));
        }

        private Dictionary<string, object> GetArenaOpponentsInfo(Account a, Form form)
        {
            // The three players ranked just above; below when there are fewer above.
            List<Account> ranking = Ranking();
            int place = ranking.IndexOf(a) < 0 ? ranking.Count : ranking.IndexOf(a);
            List<Account> above = ranking.Take(place).Reverse().Take(3).ToList();
            List<Account> others = above.Concat(ranking.Skip(place + 1).Take(3 - above.Count)).OrderBy(o => o.arenaRank).ToList();
            return Ok("opponents", others.Select(o => PlayerJson(o)).ToList());
        }

        private Dictionary<string, object> GetArenaTopRankList(Account a, Form form)
        {
            return Ok("rankers", Ranking().Take(form.Int("flag") == 1 ? 3 : 100).Select(o => PlayerJson(o)).ToList());
        }

        private Dictionary<string, object> GetArenaRankerInfo(Account a, Form form)
        {
            Account o = Find(form.Int("ranker_unique_id"));
            return o == null ? Error("unknown player") : Ok("ranker", PlayerJson(o));
        }

        private Dictionary<string, object> SetArenaUserDefenceHero(Account a, Form form)
        {
            int[] heroIds = form.Ints("hero_ids");
            if (!heroIds.Any(id => id != 0) || heroIds.Count(id => id != 0) > 5)
                return Error("Choose one to five heroes.");
            a.defenceHeroIds = heroIds;
            a.defenceAttack = form.Int("defence_attack");
            a.defenceHp = form.Int("defence_hp");
            return Ok("arena", ArenaJson(a));
        }

        private Dictionary<string, object> InitArenaTime(Account a, Form form)
        {
            if (a.diamond < ArenaCoolTimeResetPrice)
                return Error("Not enough diamonds.");
            a.diamond -= ArenaCoolTimeResetPrice;
            a.arenaEnablePlayTime = DateTime.MinValue;
            return Ok("arena", ArenaJson(a));
        }

        private Dictionary<string, object> InitArenaCount(Account a, Form form)
        {
            if (a.diamond < ArenaPlayCountResetPrice)
                return Error("Not enough diamonds.");
            ArenaJson(a);
            a.diamond -= ArenaPlayCountResetPrice;
            a.arenaPlayCount = 0;
            return Ok("arena", ArenaJson(a));
        }

        private Dictionary<string, object> ArenaStart(Account a, Form form)
        {
            Account opponent = Find(form.Int("opponent_unique_id"));
            if (opponent == null || opponent == a)
                return Error("unknown player");
            ArenaJson(a);
            if (a.arenaPlayCount >= ArenaPlaysPerDay)
                return Error("No arena battles left today.");
            if (a.arenaEnablePlayTime > clock())
                return Error("The next arena battle is not ready yet.");
            int[] heroIds = form.Ints("hero_ids").Where(id => id != 0).ToArray();
            if (heroIds.Length == 0 || heroIds.Length > 5)
                return Error("Choose one to five heroes.");

            ArenaBattle battle = new ArenaBattle { uniqueId = _nextBattleId++, attacker = a, defender = opponent, startTime = clock() };
            battle.attackerJson = BattlerJson(a, heroIds);
            battle.defenderJson = BattlerJson(opponent, opponent.defenceHeroIds.Where(id => id != 0).ToArray());
            arenaBattles.Add(battle);
            a.arenaPlayCount++;
            a.arenaEnablePlayTime = clock().Add(ArenaCoolTime);
            return Ok("battle_id", battle.uniqueId, "opponent", PlayerJson(opponent), "play_count", a.arenaPlayCount,
                      "enable_play_time", Time(a.arenaEnablePlayTime));
        }

        private Dictionary<string, object> BattlerJson(Account a, int[] hero_ids)
        {
            return new Dictionary<string, object>
            {
                ["unique_id"] = a.userUniqueId, ["rank"] = RankOf(a), ["level"] = a.Hero(10000).level, ["nickname"] = a.nickname,
                ["photo_url"] = a.photoUrl, ["hp"] = 0, ["max_hp"] = 0,
                ["heroes"] = hero_ids.Select(id => new Dictionary<string, object>
                {
                    ["id"] = id, ["level"] = a.Hero(id).level, ["star"] = a.Hero(id).star, ["atk_point"] = 0,
                }).ToList(),
            };
        }

        private Dictionary<string, object> ArenaEnd(Account a, Form form)
        {
            ArenaBattle battle = arenaBattles.FirstOrDefault(b => b.uniqueId == form.Int("battle_id") && b.attacker == a && !b.ended);
            if (battle == null)
                return Error("unknown battle");
            Account opponent = battle.defender;
            bool win = form.Int("win") == 1;
            battle.ended = true;
            battle.win = win ? 1 : 0;
            battle.endTime = clock();
            SetBattleResult(battle.attackerJson, form.Int("user_hp"), form.Int("user_max_hp"), form.Ints("user_atk_points"));
            SetBattleResult(battle.defenderJson, form.Int("opponent_hp"), form.Int("opponent_max_hp"), form.Ints("opponent_atk_points"));

            int oldRank = RankOf(a);
            int oldHighRank = a.arenaHighRank;
            if (win)
            {
                a.arenaWinCount++;
                int opponentRank = RankOf(opponent);
                if (opponentRank != 0 && (oldRank == 0 || opponentRank < oldRank))
                {
                    int rank = opponent.arenaRank;
                    opponent.arenaRank = a.arenaRank;
                    a.arenaRank = rank;
                }
            }
            int newRank = RankOf(a);
            int rewardDiamond = 0;
            if (newRank != 0 && (oldHighRank == 0 || newRank < oldHighRank))
            {
                for (int r = newRank; oldHighRank != 0 && r < oldHighRank; r++)
                    rewardDiamond += HighRankDiamonds.Where(d => r <= d[0]).Select(d => d[1]).DefaultIfEmpty(1).First();
                a.arenaHighRank = newRank;
                a.diamond += rewardDiamond;
            }
            return Ok("rank", newRank, "old_rank", oldRank, "high_rank", a.arenaHighRank, "win_count", a.arenaWinCount, "reward_diamond", rewardDiamond);
        }

        private static void SetBattleResult(Dictionary<string, object> battler, int hp, int max_hp, int[] atk_points)
        {
            battler["hp"] = hp;
            battler["max_hp"] = max_hp;
            var heroes = (List<Dictionary<string, object>>)battler["heroes"];
            for (int i = 0; i < heroes.Count && i < atk_points.Length; i++)
                heroes[i]["atk_point"] = atk_points[i];
        }

        // flag 0: only the count of new defence records; 1: the records too. read_flag 1 marks them read.
        private Dictionary<string, object> GetArenaRecordList(Account a, Form form)
        {
            List<ArenaBattle> records = arenaBattles.Where(b => b.ended && (b.attacker == a || b.defender == a)).OrderByDescending(b => b.uniqueId).ToList();
            Dictionary<string, object> reply = Ok("new_record_count", records.Count(b => b.defender == a && !b.read));
            if (form.Int("read_flag") == 1)
                records.Where(b => b.defender == a).ToList().ForEach(b => b.read = true);
            if (form.Int("flag") == 1)
                reply["records"] = records.Select(b => new Dictionary<string, object>
                {
                    ["unique_id"] = b.uniqueId, ["win"] = b.win, ["battle_flag"] = b.attacker == a ? 1 : 0, ["view_flag"] = b.read ? 1 : 0,
                    ["start_time"] = Time(b.startTime), ["end_time"] = Time(b.endTime), ["attacker"] = b.attackerJson, ["defender"] = b.defenderJson,
                }).ToList();
            return reply;
        }
    }
}
