/*
 * Covers daily missions, quests, mail, rewarded ads, announcements, account deletion and direct
 * grants of gold, items and runes. Requests are built as in the other NetworkManager parts.
 * Handlers update Main.I.userInfo, show rewards through rewardDlg and adjust the quest dialog's
 * boxes. TableRewards turns table fields into an ordered RewardInfo list, which mission and quest
 * completion share. The ad flow uses two requests: the reply to ShowAdStart plays an ad, and only
 * a finished ad sends ShowAdEnd, whose reply grants the item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.Advertisements;

public partial class NetworkManager
{
    public void SetDailyMissionComplete(int user_key, int user_unique_id, int mission_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("mission_id", mission_id);
        // The main hero index is sent, together with the mission's exp from dailyMissionTable.
        AddTeamFields(form, new int[] { (int)CharacterIndex.HERO }, Main.I.dailyMissionTable.dic[mission_id].exp, 0);
        Send("SetDailyMissionComplete", form, OnSetDailyMissionComplete);
    }

    private void OnSetDailyMissionComplete(JsonElement reply_)
    {
        // SetDailyMissionData stores the returned mission and returns the entry used for the
        // reward lookup.
        UserInfo.UserDailyMissionData missionData = SetDailyMissionData(reply_.GetProperty("mission"));
        DailyMissionTable.DailyMissionData tableData = Main.I.dailyMissionTable.dic[missionData.id];
        // Daily missions pass their meat amount, while quest completion passes 0.
        List<RewardInfo> rewardList = TableRewards(tableData.exp, tableData.gold, tableData.diamond, tableData.meat, tableData.itemId, tableData.itemValue);

        MainUIManager.I.rewardDlg.Enable(true, rewardList.ToArray(), null);
        UpdateDailyMissionBox(missionData);
    }

    // 보상 순서: 경험치, 골드, 다이아, 고기, 아이템
    private List<RewardInfo> TableRewards(int exp, int gold, int diamond, int meat, int[] item_ids, int[] item_values)
    {
        List<RewardInfo> rewardList = new List<RewardInfo>();
        // Zero or negative amounts add no entry. For example, exp 0 with gold 500 makes gold the
        // first reward.
        if (exp > 0)
            rewardList.Add(new RewardInfo(ItemType.EXP, 0, 870005, exp));
        if (gold > 0)
            rewardList.Add(new RewardInfo(ItemType.GOLD, 0, 850000, gold));
        if (diamond > 0)
            rewardList.Add(new RewardInfo(ItemType.DIAMOND, 0, 860000, diamond));
        if (meat > 0)
            rewardList.Add(new RewardInfo(ItemType.MEAT, 0, 870006, meat));
        // item_ids and item_values are paired by index, so item_values must be at least as long.
        // Ids not in itemTable are skipped.
        for (int i = 0; i < item_ids.Length; i++)
        {
            if (Main.I.itemTable.dic.ContainsKey(item_ids[i]))
                rewardList.Add(new RewardInfo(Main.I.GetItemType(item_ids[i]), 0, item_ids[i], item_values[i]));
        }
        return rewardList;
    }

    public void SetDailyMissionProgress(int user_key, int user_unique_id, int mission_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("mission_id", mission_id);
        form.AddField("count", count);
        // No handler is given. AddDailyMissionProgress has already raised the local count itself.
        Send("SetDailyMissionProgress", form, null);
    }

    public void GetDailyMissionInfo(int user_key, int user_unique_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        Send("GetDailyMissionInfo", form, OnGetDailyMissionInfo);
    }

    // 일일 미션 갱신
    private void OnGetDailyMissionInfo(JsonElement reply_)
    {
        // The list is cleared and rebuilt, so missions absent from the reply are dropped.
        Main.I.userInfo.userDailyMissionDataList.Clear();
        foreach (JsonElement mission in reply_.GetProperty("daily_missions").EnumerateArray())
        {
            SetDailyMissionData(mission);
        }
        // renewalFlag is static on UserDailyMissionData and is reset after each refresh.
        UserInfo.UserDailyMissionData.renewalFlag = 0;

        // The dialog is rebuilt only while the Main level is loaded and the quest dialog is
        // active.
        if (Application.loadedLevelName == "Main" && MainUIManager.I.questDlg.IsActive())
            MainUIManager.I.questDlg.RenewalDailyMissionBoxList();
    }

    public void GetMonthly108Mon(int user_key, int user_unique_id)
    {
        Send("GetMonthly108Mon", UserForm(user_key, user_unique_id), OnGetMonthly108Mon);
    }

    private void OnGetMonthly108Mon(JsonElement reply_)
    {
        // Only the receive time comes from the reply. The diamond amount shown is read from the
        // MONTHLY_108MON table row.
        Main.I.userInfo.monthly108MonData.getTime = GetTime(reply_, "monthly_get_time");

        DailyMissionTable.DailyMissionData tableData = Main.I.dailyMissionTable.dic[(int)DailyMissionType.MONTHLY_108MON];
        RewardInfo rewardInfo = new RewardInfo(ItemType.DIAMOND, 0, 860000, tableData.diamond);
        MainUIManager.I.rewardDlg.Enable(true, new RewardInfo[] { rewardInfo }, null);
        // The dictionary indexer needs a MONTHLY_108MON entry in userDailyMissionDataList.
        UpdateDailyMissionBox(Main.I.userInfo.userDailyMissionDataList.dic[DailyMissionType.MONTHLY_108MON]);
    }

    // 완료한 미션은 목록에서 빠진다
    private void UpdateDailyMissionBox(UserInfo.UserDailyMissionData mission_data)
    {
        UIQuestDlg questDlg = MainUIManager.I.questDlg;
        UIDailyMissionBox missionBox;
        // With no box for this mission type, nothing changes, and the sort is skipped too.
        if (!questDlg.dailyMission.dailyMissionBoxList.dic.TryGetValue(mission_data.type, out missionBox))
            return;

        // FREE_MEAT and MONTHLY_108MON boxes stay and are redrawn. The box of every other type is
        // destroyed and removed from the list.
        if (mission_data.type == DailyMissionType.FREE_MEAT || mission_data.type == DailyMissionType.MONTHLY_108MON)
        {
            missionBox.SetDailyMission(mission_data);
        }
        else
        {
            Destroy(missionBox.gameObject);
            questDlg.dailyMission.dailyMissionBoxList.Remove(mission_data.type);
        }
        questDlg.SortDailyMissionBoxList();
    }

    public void SetQuestComplete(int user_key, int user_unique_id, int quest_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("quest_id", quest_id);
        // The main hero index is sent, together with the quest's exp from questTable.
        AddTeamFields(form, new int[] { (int)CharacterIndex.HERO }, Main.I.questTable.dic[quest_id].exp, 0);
        Send("SetQuestComplete", form, OnSetQuestComplete);
    }

    // 퀘스트 보상, 다음 퀘스트
    private void OnSetQuestComplete(JsonElement reply_)
    {
        QuestTable.QuestData tableData = Main.I.questTable.dic[GetInt(reply_, "quest_id")];
        List<RewardInfo> rewardList = TableRewards(tableData.exp, tableData.gold, tableData.diamond, 0, tableData.itemId, tableData.itemValue);
        // A rune reward is added only when runeId is in runeTable. Its unique id comes from the
        // reply.
        if (Main.I.runeTable.dic.ContainsKey(tableData.runeId))
            rewardList.Add(new RewardInfo(ItemType.RUNE, GetInt(reply_, "rune_unique_id"), tableData.runeId, 1));

        MainUIManager.I.rewardDlg.Enable(true, rewardList.ToArray(), null);

        UserInfo.UserQuestData questData = Main.I.userInfo.userQuestDataList.dic[tableData.questType];
        UIQuestDlg questDlg = MainUIManager.I.questDlg;
        UIQuestBox questBox;
        // TryGetValue leaves questBox null when the dialog has no box for this quest type, so both
        // branches check it.
        questDlg.quest.questBoxList.dic.TryGetValue(tableData.questType, out questBox);
        int nextQuestId = GetInt(reply_, "next_quest_id");

        // next_quest_id 0 ends the quest line, and the quest data and its box are removed. Any
        // other value moves the same entry on to that quest.
        if (nextQuestId != 0)
        {
            questData.SetQuestId(nextQuestId);
            if (questBox != null)
                questBox.SetQuest(questData);
        }
        else
        {
            Main.I.userInfo.userQuestDataList.Remove(tableData.questType);
            if (questBox != null)
            {
                Destroy(questBox.gameObject);
                questDlg.quest.questBoxList.Remove(tableData.questType);
            }
        }
        questDlg.SortQuestBoxList();
    }

    public void GetMailList(int user_key, int user_unique_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        Send("GetMailList", form, OnGetMailList);
    }

    private void OnGetMailList(JsonElement reply_)
    {
        // The mail count is updated even when the reply carries no mail list.
        Main.I.userInfo.mailCount = GetInt(reply_, "mail_count");

        JsonElement mails;
        // When mails is absent, only the count changes and the dialog keeps its list.
        if (!reply_.TryGetProperty("mails", out mails))
            return;

        UIMailDlg mailDlg = MainUIManager.I.mailDlg;
        mailDlg.mail.mailInfoList.Clear();
        foreach (JsonElement mail in mails.EnumerateArray())
        {
            MailInfo mailInfo = new MailInfo();
            mailInfo.uniqueId = GetInt(mail, "unique_id");
            mailInfo.fromUniqueId = GetInt(mail, "from_unique_id");
            mailInfo.toUniqueId = GetInt(mail, "to_unique_id");
            mailInfo.fromNickname = GetString(mail, "from_nickname");
            mailInfo.title = GetString(mail, "title");
            mailInfo.description = GetString(mail, "description");
            mailInfo.itemId = GetInt(mail, "item_id");
            mailInfo.itemCount = GetInt(mail, "item_count");
            mailInfo.deleteTime = GetTime(mail, "delete_time");
            mailDlg.mail.mailInfoList.Add(mailInfo.uniqueId, mailInfo);
        }
        mailDlg.CreateMailBoxList();
    }

    public void ReceiveMail(int user_key, int user_unique_id, int mail_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("mail_unique_id", mail_unique_id);
        Send("ReceiveMail", form, OnReceiveMail);
    }

    private void OnReceiveMail(JsonElement reply_)
    {
        int mailUniqueId = GetInt(reply_, "mail_unique_id");
        int itemId = GetInt(reply_, "item_id");
        UIMailDlg mailDlg = MainUIManager.I.mailDlg;

        Main.I.userInfo.mailCount = GetInt(reply_, "mail_count");
        // The box and the mail info are removed only when a box exists for that mail.
        if (mailDlg.mail.mailBoxList.dic.ContainsKey(mailUniqueId))
        {
            Destroy(mailDlg.mail.mailBoxList.dic[mailUniqueId].gameObject);
            mailDlg.mail.mailBoxList.Remove(mailUniqueId);
            mailDlg.mail.mailInfoList.Remove(mailUniqueId);
        }

        // item_id 0 means no attachment, so no reward is shown.
        if (itemId != 0)
        {
            RewardInfo rewardInfo = new RewardInfo(Main.I.GetItemType(itemId), GetInt(reply_, "unique_id"), itemId, GetInt(reply_, "item_count"));
            MainUIManager.I.rewardDlg.Enable(true, new RewardInfo[] { rewardInfo }, null);
        }
    }

    public void ShowAdStart(int user_key, int user_unique_id, AdRewardType ad_reward_type)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("ad_reward_type", (int)ad_reward_type);
        Send("ShowAdStart", form, OnShowAdStart);
    }

    private void OnShowAdStart(JsonElement reply_)
    {
        AdRewardType adRewardType = (AdRewardType)GetInt(reply_, "ad_reward_type");
        // User key and id are captured now because the ad callback runs later.
        int userKey = Main.I.userInfo.userKey;
        int userUniqueId = Main.I.userInfo.userUniqueId;

        VungleAdsHelper.PlayAd((ShowResult result) =>
        {
            // Any result other than Finished grants nothing and sends no ShowAdEnd.
            if (result == ShowResult.Finished)
                ShowAdEnd(userKey, userUniqueId, adRewardType);
        });
    }

    private void ShowAdEnd(int user_key, int user_unique_id, AdRewardType ad_reward_type)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("ad_reward_type", (int)ad_reward_type);
        Send("ShowAdEnd", form, OnShowAdEnd);
    }

    private void OnShowAdEnd(JsonElement reply_)
    {
        AdRewardType adRewardType = (AdRewardType)GetInt(reply_, "ad_reward_type");
        int itemId = GetInt(reply_, "item_id");

        // The dictionary indexer needs an advertisingDataList entry for this ad type.
        Main.I.userInfo.advertisingDataList.dic[adRewardType].activeTime = GetTime(reply_, "active_time");

        RewardInfo rewardInfo = new RewardInfo(Main.I.GetItemType(itemId), 0, itemId, GetInt(reply_, "item_count"));
        MainUIManager.I.rewardDlg.Enable(true, new RewardInfo[] { rewardInfo }, null);
    }

    public void DeleteAccount(int user_key, int user_unique_id, string reason)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("reason", reason);
        Send("DeleteAccount", form, OnDeleteAccount);
    }

    // 타이틀로 (다시 가입)
    private void OnDeleteAccount(JsonElement reply_)
    {
        // The Title level is loaded regardless of the reply's contents.
        Main.I.LoadLevel("Title");
    }

    public void GetAnnouncement(int user_key, int user_unique_id)
    {
        Send("GetAnnouncement", UserForm(user_key, user_unique_id), OnGetAnnouncement);
    }

    private void OnGetAnnouncement(JsonElement reply_)
    {
        // An empty announcement shows nothing. The box title is stringTable entry 39.
        if (GetString(reply_, "announcement").Length > 0)
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, GetString(reply_, "announcement"), null);
    }

    public void InsertGold(int user_unique_id, int gold, int diamond)
    {
        // This form is built directly with only user_unique_id, with no UserForm fields. The
        // handler adds the same captured amounts locally.
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("gold", gold);
        form.AddField("diamond", diamond);
        Send("InsertGold", form, (JsonElement reply_) =>
        {
            Main.I.userInfo.gold.value += gold;
            Main.I.userInfo.diamond.value += diamond;
        });
    }

    public void InsertItem(int user_unique_id, int item_id, int item_count)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("item_id", item_id);
        form.AddField("item_count", item_count);
        // The handler adds the captured item and count through AddItem.
        Send("InsertItem", form, (JsonElement reply_) => Main.I.userInfo.AddItem(item_id, item_count));
    }

    public void InsertRune(int user_unique_id, int rune_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("rune_id", rune_id);
        // The rune's unique id is read from the nested rune object in the reply.
        Send("InsertRune", form, (JsonElement reply_) => Main.I.userInfo.CreateRune(GetInt(reply_.GetProperty("rune"), "unique_id"), rune_id, 0));
    }
}
