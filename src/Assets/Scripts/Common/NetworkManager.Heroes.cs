/*
 * Sends hero and rune requests. Each public method reads prices and counts from local tables and
 * sends them with the request. The matching handler applies the same captured values to gold,
 * items, heroes and runes, then refreshes whichever dialogs are active. Costs are computed before
 * Send and passed to the handler through lambdas, so the local deduction equals what was sent.
 * Rune equip, change, sell and combine keep userRuneDataList and each hero's equipRuneDataArray
 * consistent. UpdateRuneSlots redraws the views that show them. Skill level-ups and rune
 * enhancement also advance daily missions through AddDailyMissionProgress.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

public partial class NetworkManager
{
    public void HireHero(int user_key, int user_unique_id, int hero_id)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[hero_id];
        // The hire cost is indexed by star - 1, so a 1-star hero reads entry 0. A star of 0 would
        // give index -1 and throw.
        int gold = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_PRICE].value[heroData.star.value - 1].value;
        int contractCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_CONTRACT].value[heroData.star.value - 1].value;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("gold", gold);
        form.AddField("contract_id", Main.I.heroTable.dic[hero_id].contractId);
        form.AddField("contract_count", contractCount);
        // gold and contractCount are captured, so OnHireHero subtracts exactly what was sent.
        Send("HireHero", form, (JsonElement reply_) => OnHireHero(reply_, gold, contractCount));
    }

    private void OnHireHero(JsonElement reply_, int gold, int contract_count)
    {
        // The hero is found by the hero_id in the reply, not the one in the request.
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[GetInt(reply_, "hero_id")];
        Main.I.userInfo.gold.value -= gold;
        // Contracts are consumed by passing a negative count to AddItem.
        Main.I.userInfo.AddItem(Main.I.heroTable.dic[heroData.id].contractId, -contract_count);
        heroData.hire = true;
        // The hero's unique id comes from the server when it is hired.
        heroData.SetUniqueId(GetInt(reply_, "unique_id"));
        if (MainUIManager.I.heroListDlg.IsActive())
            MainUIManager.I.heroListDlg.UpdateHeroInfo();
        MainUIManager.I.newHeroDlg.Enable(true, heroData.id, 0);
    }

    public void EvolutionHero(int user_key, int user_unique_id, int hero_id)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[hero_id];
        // Evolution uses the current star directly as the index, unlike hire's star - 1. For
        // example, a 3-star hero reads entry 3 of both tables.
        int gold = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.EVOLUTION_PRICE].value[heroData.star.value].value;
        int contractCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.EVOLUTION_CONTRACT].value[heroData.star.value].value;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("star", heroData.star.value);
        form.AddField("gold", gold);
        form.AddField("contract_id", Main.I.heroTable.dic[hero_id].contractId);
        form.AddField("contract_count", contractCount);
        Send("EvolutionHero", form, (JsonElement reply_) => OnEvolutionHero(reply_, gold, contractCount));
    }

    private void OnEvolutionHero(JsonElement reply_, int gold, int contract_count)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[GetInt(reply_, "hero_id")];
        Main.I.userInfo.gold.value -= gold;
        Main.I.userInfo.AddItem(Main.I.heroTable.dic[heroData.id].contractId, -contract_count);
        // Star rises by exactly one locally, and its value is also what was sent as star in the
        // request.
        heroData.star.value++;
        MainUIManager.I.heroStateInfoDlg.heroEvolutionDlg.Enable(true, heroData.id);
    }

    public void HeroSkillLevelUp(int user_key, int user_unique_id, int hero_id)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[hero_id];
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        // The price is keyed by the level of the first skill only. Entry 0 of skillLevelArray is
        // also the one the handler increments.
        int gold = Main.I.skillPriceTable.dic[heroData.skillLevelArray[0].value].price.value;
        form.AddField("gold", gold);
        Send("HeroSkillLevelUp", form, (JsonElement reply_) => OnHeroSkillLevelUp(reply_, gold));
    }

    private void OnHeroSkillLevelUp(JsonElement reply_, int gold)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[GetInt(reply_, "hero_id")];
        Main.I.userInfo.gold.value -= gold;
        heroData.skillLevelArray[0].value++;
        // The level-up counts toward the SKILL_UPGRADE daily mission, if that mission exists and
        // is incomplete.
        AddDailyMissionProgress(DailyMissionType.SKILL_UPGRADE);
        MainUIManager.I.heroStateInfoDlg.SkillLevelUp();
    }

    // 일일 미션 진행 +1
    private void AddDailyMissionProgress(DailyMissionType mission_type)
    {
        UserInfo.UserDailyMissionData missionData;
        // A missing or already complete mission is skipped. Otherwise the local value and a
        // progress request of 1 move together.
        if (Main.I.userInfo.userDailyMissionDataList.dic.TryGetValue(mission_type, out missionData) && missionData.IsComplete() == false)
        {
            missionData.value++;
            // The stored user key and id are used because the callers are reply handlers with no
            // user parameters.
            SetDailyMissionProgress(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, missionData.id, 1);
        }
    }

    // 성공 여부는 서버가 정한다
    public void RuneEnhance(int user_key, int user_unique_id, int rune_unique_id)
    {
        UserInfo.UserRuneData runeData = Main.I.userInfo.userRuneDataList.dic[rune_unique_id];
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        // enhanceRate is cast to int before sending, and the enhance gold is sent as well.
        form.AddField("enhance_rate", (int)runeData.enhanceRate);
        form.AddField("gold", runeData.enhanceGold);
        Send("RuneEnhance", form, OnRuneEnhance);
    }

    private void OnRuneEnhance(JsonElement reply_)
    {
        AddDailyMissionProgress(DailyMissionType.RUNE_ENHANCE);
        // This handler changes no gold or rune data. Only a success value of exactly 1 counts as
        // success, and it is passed to StartEnhance.
        MainUIManager.I.runeEnhanceDlg.StartEnhance(GetInt(reply_, "success") == 1);
    }

    // slot 0 = 해제
    public void RuneEquip(int user_key, int user_unique_id, int rune_unique_id, int hero_id, int slot)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("slot", slot);
        // Only unequipping costs gold, and equipping sends 0.
        form.AddField("gold", slot == 0 ? Main.I.userInfo.userRuneDataList.dic[rune_unique_id].unequipPrice : 0);
        // The handler ignores the reply body and uses the ids and slot captured here.
        Send("RuneEquip", form, (JsonElement reply_) => OnRuneEquip(rune_unique_id, hero_id, slot));
    }

    private void OnRuneEquip(int rune_unique_id, int hero_id, int slot)
    {
        UserInfo userInfo = Main.I.userInfo;
        UserInfo.UserRuneData runeData = userInfo.userRuneDataList.dic[rune_unique_id];
        UserInfo.UserHeroData heroData = userInfo.userHeroDataList.dic[hero_id];

        if (slot == 0)
        {
            userInfo.gold.value -= runeData.unequipPrice;
            // The slot to clear is taken from the rune's own equipSlotIndex, and it is read before
            // Equip(0, 0) is applied to the rune.
            heroData.equipRuneDataArray[runeData.equipSlotIndex].uniqueId = 0;
            runeData.Equip(0, 0);
            if (MainUIManager.I.runeInfoDlg.IsActive())
                MainUIManager.I.runeInfoDlg.Enable(false);
        }
        else
        {
            // Request slots start at 1 and array indices at 0. For example, slot 2 writes
            // equipRuneDataArray[1].
            heroData.equipRuneDataArray[slot - 1].uniqueId = rune_unique_id;
            runeData.Equip(hero_id, slot - 1);
        }

        UpdateRuneSlots(hero_id);
    }

    public void RuneChange(int user_key, int user_unique_id, int old_rune_unique_id, int new_rune_unique_id, int hero_id, int slot)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("old_rune_unique_id", old_rune_unique_id);
        form.AddField("new_rune_unique_id", new_rune_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("slot", slot);
        // Swapping costs the old rune's unequipPrice, the same charge as unequipping it.
        form.AddField("gold", Main.I.userInfo.userRuneDataList.dic[old_rune_unique_id].unequipPrice);
        Send("RuneChange", form, (JsonElement reply_) => OnRuneChange(old_rune_unique_id, new_rune_unique_id, hero_id, slot));
    }

    private void OnRuneChange(int old_rune_unique_id, int new_rune_unique_id, int hero_id, int slot)
    {
        UserInfo userInfo = Main.I.userInfo;
        UserInfo.UserRuneData oldRuneData = userInfo.userRuneDataList.dic[old_rune_unique_id];

        userInfo.gold.value -= oldRuneData.unequipPrice;
        // The old rune is detached. The hero slot is not cleared separately because the next line
        // overwrites it with the new rune id.
        oldRuneData.Equip(0, 0);
        userInfo.userHeroDataList.dic[hero_id].equipRuneDataArray[slot - 1].uniqueId = new_rune_unique_id;
        userInfo.userRuneDataList.dic[new_rune_unique_id].Equip(hero_id, slot - 1);

        UpdateRuneSlots(hero_id);
    }

    /// <summary>
    /// Refreshes only the dialogs that are active. hero_id chooses which hero the state dialog
    /// shows.
    /// </summary>
    private void UpdateRuneSlots(int hero_id)
    {
        if (MainUIManager.I.runeEquipDlg.IsActive())
        {
            MainUIManager.I.runeEquipDlg.UpdateEquipRuneInfo();
            MainUIManager.I.runeEquipDlg.UpdateEquipItemWindow();
            MainUIManager.I.runeEquipDlg.SetItemIcon();
        }
        if (MainUIManager.I.heroStateInfoDlg.IsActive())
            MainUIManager.I.heroStateInfoDlg.SetHeroInfo(hero_id);
        if (MainUIManager.I.heroListDlg.IsActive())
            MainUIManager.I.heroListDlg.UpdateHeroInfo();
    }

    // 조각의 타입, 등급의 룬 (서버가 고른다)
    public void RuneCombine(int user_key, int user_unique_id, int rune_piece_id)
    {
        ItemTable.ItemData pieceData = Main.I.itemTable.dic[rune_piece_id];
        List<int> runeIds = new List<int>();
        foreach (RuneTable.RuneData runeData in Main.I.runeTable.list)
        {
            // A piece's rune type is its itemValue divided by 1000, and its grade is itemClass.
            // For example, itemValue 3005 with itemClass 2 matches runes of type 3 and grade 2.
            if ((int)runeData.runeType == (int)pieceData.itemValue / 1000 && (int)runeData.gradeType == pieceData.itemClass)
                runeIds.Add(runeData.id);
        }

        // Piece count and price are indexed by itemClass - 1, so grade 1 reads entry 0.
        int pieceCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PIECE].value[pieceData.itemClass - 1].value;
        int gold = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PRICE].value[pieceData.itemClass - 1].value;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_piece_id", rune_piece_id);
        form.AddField("piece_count", pieceCount);
        form.AddField("gold", gold);
        // Every matching rune id is sent as a candidate list.
        form.AddField("rune_ids", Join(runeIds.ToArray()));
        Send("RuneCombine", form, (JsonElement reply_) => OnRuneCombine(reply_, pieceCount, gold));
    }

    private void OnRuneCombine(JsonElement reply_, int piece_count, int gold)
    {
        UserInfo userInfo = Main.I.userInfo;

        userInfo.AddItem(GetInt(reply_, "rune_piece_id"), -piece_count);
        userInfo.gold.value -= gold;
        // The id that CreateRune returns is the one the result dialog opens with.
        int uniqueId = userInfo.CreateRune(GetInt(reply_, "unique_id"), GetInt(reply_, "rune_id"), 0);

        MainUIManager.I.runeCombineDlg.Enable(false);
        if (MainUIManager.I.inventoryDlg.IsActive())
            MainUIManager.I.inventoryDlg.SetItemIcon();
        if (MainUIManager.I.runeEquipDlg.IsActive())
            MainUIManager.I.runeEquipDlg.SetItemIcon();
        MainUIManager.I.runeCombineResultDlg.Enable(true, uniqueId);
    }

    public void RuneSell(int user_key, int user_unique_id, int rune_unique_id)
    {
        // A single sale reuses OnRuneSell with a one-element array.
        int gold = Main.I.userInfo.userRuneDataList.dic[rune_unique_id].price;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        form.AddField("gold", gold);
        Send("RuneSell", form, (JsonElement reply_) => OnRuneSell(new int[] { rune_unique_id }, gold));
    }

    public void MultiRuneSell(int user_key, int user_unique_id, int[] unique_ids)
    {
        // The total is the sum of each rune's price. For example, prices 100 and 250 send 350. An
        // id missing from userRuneDataList throws before anything is sent.
        int gold = 0;
        for (int i = 0; i < unique_ids.Length; i++)
            gold += Main.I.userInfo.userRuneDataList.dic[unique_ids[i]].price;

        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("unique_ids", Join(unique_ids));
        form.AddField("gold", gold);
        Send("MultiRuneSell", form, (JsonElement reply_) => OnRuneSell(unique_ids, gold));
    }

    private void OnRuneSell(int[] unique_ids, int gold)
    {
        // Gold is added once for the whole batch, and then each rune is removed.
        Main.I.userInfo.gold.value += gold;
        for (int i = 0; i < unique_ids.Length; i++)
            Main.I.userInfo.RemoveRune(unique_ids[i]);

        MainUIManager.I.itemSellDlg.Enable(false);
        if (MainUIManager.I.inventoryDlg.IsActive())
            MainUIManager.I.inventoryDlg.DeleteItemIcon(unique_ids);
        if (MainUIManager.I.runeEquipDlg.IsActive())
        {
            // For one rune, only the selected icon is removed. For several, all icons are rebuilt.
            if (unique_ids.Length == 1)
                MainUIManager.I.runeEquipDlg.DeleteItemIcon(MainUIManager.I.runeEquipDlg.selectItemIndex);
            else
                MainUIManager.I.runeEquipDlg.SetItemIcon();
        }
    }

    public void ItemSell(int user_key, int user_unique_id, int item_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("item_id", item_id);
        form.AddField("count", count);
        // The total is the unit sellPrice times count. For example, 30 × 4 sends 120.
        int gold = Main.I.itemTable.dic[item_id].sellPrice * count;
        form.AddField("gold", gold);
        Send("ItemSell", form, (JsonElement reply_) => OnItemSell(item_id, count, gold));
    }

    private void OnItemSell(int item_id, int count, int gold)
    {
        Main.I.userInfo.gold.value += gold;
        Main.I.userInfo.AddItem(item_id, -count);
        MainUIManager.I.itemSellDlg.Enable(false);
        if (MainUIManager.I.inventoryDlg.IsActive())
            MainUIManager.I.inventoryDlg.UpdateSelectItemIcon();
        if (MainUIManager.I.runeEquipDlg.IsActive())
            MainUIManager.I.runeEquipDlg.UpdateSelectItemIcon();
    }

    // 영웅별 사용한 경험치 포션
    public void UseExpPotion(int user_key, int user_unique_id, int item_id, int[] hero_ids, int[] counts)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("item_id", item_id);
        // counts is joined next to the hero ids that AddTeamFields adds. No handler is given, so
        // nothing on the client reacts to the reply.
        form.AddField("counts", Join(counts));
        AddTeamFields(form, hero_ids, 0, 0);
        Send("UseExpPotion", form, null);
    }

    // 사용한 고기 아이템
    public void UseMeatItem(int user_key, int user_unique_id, int item_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("item_id", item_id);
        // AddTeamFields is still called, with an empty hero array and zero values.
        AddTeamFields(form, new int[0], 0, 0);
        Send("UseMeatItem", form, null);
    }
}
