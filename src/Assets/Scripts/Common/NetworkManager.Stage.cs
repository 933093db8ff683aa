/*
 * Builds the stage start, stage end and sweep requests, and applies their replies to the shared
 * Main.I state. Each request starts from UserForm and is sent with Send. StageStart and StartSweep
 * also attach the stage's reward table through AddRewardFields. They attach the team's meat and
 * hero level and exp after the action through AddTeamFields, which computes them on the live
 * UserInfo and then rolls them back. The reply carries a 'randoms' array: element 0 decides the
 * diamond, and element i + 1 decides reward slot i. The handlers compare those values with the
 * table rates to pick the rewards.
 */
using UnityEngine;
using System.Text.Json;

public partial class NetworkManager
{
    public void StageStart(int user_key, int user_unique_id, int stage_id, int[] hero_ids)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        form.AddField("hero_ids", Join(hero_ids));
        // Passing true also leaves potion slots out of the reward fields; the sweep passes false
        // and keeps them.
        AddRewardFields(form, stage_id, true);
        // This uses an empty team, no exp and one meat, so the form carries the meat that would
        // remain after paying one, with empty team fields.
        AddTeamFields(form, new int[0], 0, 1);
        Send("StageStart", form, OnStageStart);
    }

    // 보물 상자는 서버의 난수로 정한다
    private void OnStageStart(JsonElement reply_)
    {
        // The stage is looked up from the id echoed in the reply, not from the request's argument.
        StageTable.StageData stageData = Main.I.stageTable.dic[GetInt(reply_, "stage_id")];
        JsonElement randoms = reply_.GetProperty("randoms");

        Main.I.playStageId = stageData.id;
        StageManager.battleId = GetInt(reply_, "battle_id");
        StageManager.stageGold = stageData.gold;
        // For example, with diamondRate 30 and randoms[0] 12, 12 < 30, so the stage's diamond is
        // granted; a roll of 30 or more gives 0.
        StageManager.stageDiamond = randoms[0].GetInt32() < stageData.diamondRate ? stageData.diamond : 0;
        StageManager.stageExp = stageData.exp;
        StageManager.consumeMeat = 1;
        // The list is cleared so rewards from an earlier stage don't carry over. Slot i reads
        // randoms[i + 1], so the reply needs at least reward.Length + 1 values.
        StageManager.stageItemList.Clear();
        for (int i = 0; i < stageData.reward.Length; i++)
        {
            if (stageData.reward[i] != null && stageData.reward[i].id != 0 && randoms[i + 1].GetInt32() < stageData.reward[i].rate)
                StageManager.stageItemList.Add(stageData.reward[i].id);
        }

        Main.I.userInfo.userStageInfo.SaveSelectHero();
        Main.I.LoadLevelBridge("Stage");
    }

    // 클리어는 이미 반영됨
    public void StageEnd(int user_key, int user_unique_id, int battle_id, int clear, int gold, int diamond, int gain_potion, int use_potion, int star)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("battle_id", battle_id);
        form.AddField("clear", clear);
        form.AddField("gold", gold);
        form.AddField("diamond", diamond);
        form.AddField("gain_potion", gain_potion);
        form.AddField("use_potion", use_potion);
        form.AddField("star", star);
        // The progress ids and the team's current state are sent as they are, because the clear is
        // already applied locally. No reply handler is passed.
        form.AddField("progress_normal", Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL]);
        form.AddField("progress_elite", Main.I.userInfo.userStageInfo.progressStageId[ChapterType.ELITE]);
        // Zero exp and zero meat make AddTeamFields report the team's current levels, exps and
        // meat unchanged.
        AddTeamFields(form, Main.I.userInfo.userStageInfo.selectHeroId.ToArray(), 0, 0);
        Send("StageEnd", form, null);
    }

    public void StartSweep(int user_key, int user_unique_id, int stage_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        form.AddField("count", count);
        AddRewardFields(form, stage_id, false);
        // Meat is charged per sweep and exp once per hero. For example, meat 6 with count 3 sends
        // the meat left after paying 18.
        AddTeamFields(form, Main.I.userInfo.userStageInfo.selectHeroId.ToArray(), Main.I.stageTable.dic[stage_id].exp, Main.I.stageTable.dic[stage_id].meat * count);
        Send("StartSweep", form, OnStartSweep);
    }

    // 소탕 = 클리어 보상 (티켓, 고기 소모)
    private void OnStartSweep(JsonElement reply_)
    {
        UserInfo userInfo = Main.I.userInfo;
        StageTable.StageData stageData = Main.I.stageTable.dic[GetInt(reply_, "stage_id")];
        JsonElement randoms = reply_.GetProperty("randoms");
        // count scales only the ticket and meat costs and the elite play count below. Gold,
        // diamond, exp and items are each applied once per reply.
        int count = GetInt(reply_, "count");

        UserInfo.UserHeroData leader = userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
        // The leader's level and exp are captured before AddExp so the result dialog can show the
        // change.
        int oldLevel = leader.level.value;
        int oldExp = leader.exp.value;

        int diamond = randoms[0].GetInt32() < stageData.diamondRate ? stageData.diamond : 0;
        // Hits that share an item id merge into one entry whose count grows, so two slots of the
        // same item that both hit give count 2.
        ListEx<int, GameManager.ItemData> itemList = new ListEx<int, GameManager.ItemData>();
        for (int i = 0; i < stageData.reward.Length; i++)
        {
            if (stageData.reward[i] == null || stageData.reward[i].id == 0 || randoms[i + 1].GetInt32() >= stageData.reward[i].rate)
                continue;
            int itemId = stageData.reward[i].id;
            if (itemList.dic.ContainsKey(itemId))
                itemList.dic[itemId].count++;
            else
                itemList.Add(itemId, new GameManager.ItemData(Main.I.GetItemType(itemId), itemId, 1));
        }

        userInfo.gold.value += stageData.gold;
        userInfo.diamond.value += diamond;
        for (int i = 0; i < itemList.list.Count; i++)
        {
            // Runes appear in the result list but are not added to the inventory here.
            if (itemList.list[i].itemType != ItemType.RUNE)
                userInfo.AddItem(itemList.list[i].id, itemList.list[i].count);
        }
        // One of item 830000 is removed per sweep.
        userInfo.AddItem(830000, -count);
        userInfo.AddMeat(-stageData.meat * count, false);
        // Play count is only raised for stages in an elite chapter.
        if (Main.I.chapterTable.dic[stageData.chapterId].type == ChapterType.ELITE)
            userInfo.userStageDataList.dic[stageData.id].playCount += count;

        for (int i = 0; i < userInfo.userStageInfo.selectHeroId.Count; i++)
            userInfo.userHeroDataList.dic[userInfo.userStageInfo.selectHeroId[i]].AddExp(stageData.exp);

        MainUIManager.I.sweepResultDlg.Enable(true, oldLevel, oldExp, stageData.exp, stageData.gold, diamond, itemList);
        MainUIManager.I.stageInfoDlg.UpdateValue();
    }

    // 보물 상자 (룬은 0)
    private static void AddRewardFields(WWWForm form_, int stage_id, bool battle_)
    {
        // The id and rate arrays run parallel to stageData.reward. A skipped slot (empty, of type
        // NONE, a rune, or a potion in a battle) stays 0, so index i still lines up with reward
        // slot i and with randoms[i + 1].
        StageTable.StageData stageData = Main.I.stageTable.dic[stage_id];
        int[] ids = new int[stageData.reward.Length], rates = new int[stageData.reward.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ItemType itemType = stageData.reward[i] == null ? ItemType.NONE : Main.I.GetItemType(stageData.reward[i].id);
            if (itemType == ItemType.NONE || itemType == ItemType.RUNE || (battle_ && itemType == ItemType.POTION))
                continue;
            ids[i] = stageData.reward[i].id;
            // Table rates are fractional and are rounded up for the form; for example, 12.3
            // becomes 13.
            rates[i] = (int)System.Math.Ceiling(stageData.reward[i].rate);
        }
        form_.AddField("stage_gold", stageData.gold);
        form_.AddField("stage_diamond", stageData.diamond);
        form_.AddField("diamond_rate", (int)System.Math.Ceiling(stageData.diamondRate));
        form_.AddField("reward_ids", Join(ids));
        form_.AddField("reward_rates", Join(rates));
    }

    // 서버에 저장할 영웅 레벨, 경험치와 고기
    private static void AddTeamFields(WWWForm form_, int[] ids, int exp_, int meat_)
    {
        // This is a dry run. It snapshots levels, exps, meat, max meat and charge time, applies
        // the meat cost and the exp on the live UserInfo, writes the results into the form, then
        // restores the snapshots. Local state therefore changes only in the reply handlers.
        UserInfo userInfo = Main.I.userInfo;
        int[] levels = new int[ids.Length], exps = new int[ids.Length];
        int meat = userInfo.meat.value, maxMeat = userInfo.maxMeat.value;
        System.DateTime meatChargeTime = userInfo.meatChargeTime;
        for (int i = 0; i < ids.Length; i++)
        {
            levels[i] = userInfo.userHeroDataList.dic[ids[i]].level.value;
            exps[i] = userInfo.userHeroDataList.dic[ids[i]].exp.value;
        }
        userInfo.AddMeat(-meat_, false);
        // The loop is skipped entirely when exp_ is 0, as it is for StageStart and StageEnd.
        for (int i = 0; exp_ > 0 && i < ids.Length; i++)
            userInfo.userHeroDataList.dic[ids[i]].AddExp(exp_);
        form_.AddField("meat", userInfo.meat.value);
        // The invariant culture keeps the date text independent of the device's locale.
        form_.AddField("meat_charge_time", userInfo.meatChargeTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        form_.AddField("team_ids", Join(ids));
        // Levels and exps are read after AddExp has run, so they reflect its result rather than
        // the snapshot.
        form_.AddField("team_levels", string.Join(",", System.Array.ConvertAll(ids, id => userInfo.userHeroDataList.dic[id].level.value)));
        form_.AddField("team_exps", string.Join(",", System.Array.ConvertAll(ids, id => userInfo.userHeroDataList.dic[id].exp.value)));
        for (int i = 0; i < ids.Length; i++)
        {
            userInfo.userHeroDataList.dic[ids[i]].level.value = levels[i];
            userInfo.userHeroDataList.dic[ids[i]].exp.value = exps[i];
        }
        userInfo.meat.value = meat;
        userInfo.maxMeat.value = maxMeat;
        userInfo.meatChargeTime = meatChargeTime;
    }
}
