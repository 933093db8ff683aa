// The game's server stand-in: what a stage clear and a sweep give. The treasure box is rolled with the randoms the
// server answers against the stage table's values the request brings (the server has no stage table); a battle's box
// is kept until its StageEnd credits it on a clear. The heroes' level and exp and the meat are stored as the client
// reports them (it levels heroes from its own tables).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // Battle id: gold, diamonds, then the items (one each).
        private readonly Dictionary<int, int[]> _battleRewards = new Dictionary<int, int[]>();

        private static int[] RollReward(Form form, List<int> randoms)
        {
            int[] ids = form.Ints("reward_ids"), rates = form.Ints("reward_rates");
            List<int> reward = new List<int> { form.Int("stage_gold"), randoms[0] < form.Int("diamond_rate") ? form.Int("stage_diamond") : 0 };
            for (int i = 0; i < ids.Length; i++)
                if (ids[i] != 0 && randoms[i + 1] < rates[i])
                    reward.Add(ids[i]);
            return reward.ToArray();
        }

        private static void GiveReward(Account a, int[] reward)
        {
            a.gold += reward[0];
            a.diamond += reward[1];
            for (int i = 2; i < reward.Length; i++)
                a.AddItem(reward[i], 1);
        }

        private static void StoreTeam(Account a, Form form)
        {
            int[] ids = form.Ints("team_ids"), levels = form.Ints("team_levels"), exps = form.Ints("team_exps");
            for (int i = 0; i < ids.Length; i++)
            {
                a.Hero(ids[i]).level = levels[i];
                a.Hero(ids[i]).exp = exps[i];
            }
            a.meat = form.Int("meat");
            a.meatChargeTime = DateTime.ParseExact(form.Str("meat_charge_time"), TimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
