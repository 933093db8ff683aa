/*
 * Runs the startup chain and the account-level requests. CheckVersion's reply either prompts an
 * app update or calls Main.I.SignIn. CheckSignUp's reply either opens the sign-up dialog or is
 * handled as a SignUp reply, which stores the user key and unique id and then requests
 * GetUserInfo. OnGetUserInfo overwrites the shared Main.I.userInfo from the reply, and only in the
 * Title scene does it call TitleManager.ReadyGame. The other methods follow the same pattern of a
 * form plus a reply handler, for the nickname, client option, server time, leader ments, logs and
 * sign-in rewards.
 */
using UnityEngine;
using System;
using System.Text.Json;

public partial class NetworkManager
{
    public void CheckVersion(int os_type)
    {
        WWWForm form = new WWWForm();
        form.AddField("os_type", os_type);
        form.AddField("version", Main.I.version);
        Send("CheckVersion", form, OnCheckVersion);
    }

    private void OnCheckVersion(JsonElement reply_)
    {
        // Any server version that differs from Main.I.version, whether older or newer, counts as a
        // mismatch.
        if (GetString(reply_, "version") != Main.I.version)
        {
            // The prompt shows string 39 and the server's message with Main.I.UpdateApp as its
            // callback; sign-in does not proceed on this path.
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, GetString(reply_, "message"), Main.I.UpdateApp);
        }
        else
        {
            Main.I.SignIn();
        }
    }

    public void CheckSignUp(SignInType sign_in_type, string user_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("sign_in_type", (int)sign_in_type);
        form.AddField("user_id", user_id);
        // Of the sign-up requests, only this one sends the device id.
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        Send("CheckSignUp", form, OnCheckSignUp);
    }

    private void OnCheckSignUp(JsonElement reply_)
    {
        // A user_key of 0 opens the sign-up dialog. Any other key is handled exactly like a SignUp
        // reply.
        if (GetInt(reply_, "user_key") == 0)
        {
            TitleUIManager.I.signUpDlg.Enable(true);
        }
        else
        {
            OnSignUp(reply_);
        }
    }

    public void SignUp(SignInType sign_in_type, string user_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("sign_in_type", (int)sign_in_type);
        form.AddField("user_id", user_id);
        Send("SignUp", form, OnSignUp);
    }

    private void OnSignUp(JsonElement reply_)
    {
        // Both ids are stored before GetUserInfo so the rest of the client already holds them
        // while the request is pending.
        Main.I.userInfo.userKey = GetInt(reply_, "user_key");
        Main.I.userInfo.userUniqueId = GetInt(reply_, "user_unique_id");

        GetUserInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
    }

    public void GetUserInfo(int user_key, int user_unique_id)
    {
        Send("GetUserInfo", UserForm(user_key, user_unique_id), OnGetUserInfo);
    }

    private void OnGetUserInfo(JsonElement reply_)
    {
        UserInfo userInfo = Main.I.userInfo;

        Main.I.serverTime = GetTime(reply_, "server_time");
        userInfo.userKey = GetInt(reply_, "user_key");
        userInfo.userUniqueId = GetInt(reply_, "user_unique_id");
        userInfo.nickname = GetString(reply_, "nickname");
        // An empty photo_url keeps the existing photoUrl instead of clearing it.
        if (GetString(reply_, "photo_url").Length > 0)
            userInfo.photoUrl = GetString(reply_, "photo_url");
        userInfo.gold.value = GetInt(reply_, "gold");
        userInfo.diamond.value = GetInt(reply_, "diamond");
        userInfo.meat.value = GetInt(reply_, "meat");
        userInfo.normalHeroTicket.value = GetInt(reply_, "normal_hero_ticket");
        userInfo.premiumHeroTicket.value = GetInt(reply_, "premium_hero_ticket");
        userInfo.clientOption.SetOption(GetString(reply_, "client_option"));

        foreach (JsonElement rune in reply_.GetProperty("runes").EnumerateArray())
        {
            // A rune already present by unique id is left untouched, so a repeat GetUserInfo adds
            // only new runes and does not update existing enhance levels. Runes are created before
            // the hero loop, which hands the rune list to SetHeroData.
            if (!userInfo.userRuneDataList.dic.ContainsKey(GetInt(rune, "unique_id")))
                userInfo.CreateRune(GetInt(rune, "unique_id"), GetInt(rune, "rune_id"), GetInt(rune, "enhance_level"));
        }

        foreach (JsonElement hero in reply_.GetProperty("heroes").EnumerateArray())
        {
            // Heroes missing from userHeroDataList are skipped.
            if (!userInfo.userHeroDataList.dic.ContainsKey(GetInt(hero, "id")))
                continue;

            UserInfo.UserHeroData heroData = userInfo.userHeroDataList.dic[GetInt(hero, "id")];
            heroData.hire = GetInt(hero, "hire") == 1;
            SetHeroData(hero, heroData, userInfo.userRuneDataList);
        }

        UserInfo.UserHeroData leaderData = userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
        // This is computed after the hero loop so it uses the server's leader level. For example,
        // a base of 60 with leader level 5 gives 64.
        userInfo.maxMeat.value = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.MEAT_BASE_MAX_COUNT].value[0].value + (leaderData.level.value - 1);

        foreach (JsonElement item in reply_.GetProperty("items").EnumerateArray())
        {
            // SetItem takes the count from the reply rather than adding to the local count.
            userInfo.SetItem(GetInt(item, "id"), GetInt(item, "count"));
        }

        foreach (JsonElement stage in reply_.GetProperty("stages").EnumerateArray())
        {
            // Stage ids missing from userStageDataList are skipped.
            if (!userInfo.userStageDataList.dic.ContainsKey(GetInt(stage, "id")))
                continue;

            UserInfo.UserStageData stageData = userInfo.userStageDataList.dic[GetInt(stage, "id")];
            stageData.star = GetInt(stage, "star");
            stageData.playCount = GetInt(stage, "play_count");
            stageData.initCount = GetInt(stage, "init_count");
        }

        // A progress value of 0 from the server leaves the local progress id unchanged.
        if (GetInt(reply_, "progress_normal") != 0)
            userInfo.userStageInfo.progressStageId[ChapterType.NORMAL] = GetInt(reply_, "progress_normal");
        if (GetInt(reply_, "progress_elite") != 0)
            userInfo.userStageInfo.progressStageId[ChapterType.ELITE] = GetInt(reply_, "progress_elite");

        // The quest and daily mission lists are cleared and rebuilt, so they hold only what this
        // reply lists.
        userInfo.userQuestDataList.Clear();
        foreach (JsonElement quest in reply_.GetProperty("quests").EnumerateArray())
        {
            QuestType questType = (QuestType)GetInt(quest, "type");
            userInfo.userQuestDataList.Add(questType, new UserInfo.UserQuestData(questType, GetInt(quest, "id")));
        }

        userInfo.userDailyMissionDataList.Clear();
        foreach (JsonElement mission in reply_.GetProperty("daily_missions").EnumerateArray())
        {
            SetDailyMissionData(mission);
        }

        SetArenaInfo(reply_.GetProperty("arena"));

        userInfo.signInRewardData.signInDays = GetInt(reply_, "sign_in_days");
        userInfo.signInRewardData.lastSignInTime = GetTime(reply_, "last_sign_in_time");
        userInfo.monthly108MonData.endTime = GetTime(reply_, "monthly_end_time");
        userInfo.monthly108MonData.getTime = GetTime(reply_, "monthly_get_time");
        SetPurchaseData(userInfo.meatPurchaseData, reply_, "meat");
        SetPurchaseData(userInfo.sweepTicketPurchaseData, reply_, "sweep_ticket");
        SetPurchaseData(userInfo.normalHeroPurchaseData, reply_, "normal_hero");
        SetPurchaseData(userInfo.premiumHeroPurchaseData, reply_, "premium_hero");
        userInfo.normalHeroFreeTime = GetTime(reply_, "normal_hero_free_time");
        userInfo.premiumHeroFreeTime = GetTime(reply_, "premium_hero_free_time");
        userInfo.meatChargeTime = GetTime(reply_, "meat_charge_time");
        userInfo.arenaRewardTime = GetTime(reply_, "arena_reward_time");
        userInfo.firstBuyFlag = GetInt(reply_, "first_buy_flag");
        userInfo.tutorialNormalTreasureFlag = GetInt(reply_, "tutorial_normal_treasure_flag");
        userInfo.tutorialPremiumTreasureFlag = GetInt(reply_, "tutorial_premium_treasure_flag");
        userInfo.heroStarterPackagePurchaseCount = GetInt(reply_, "hero_starter_package_purchase_count");

        // Outside the Title scene the data is refreshed in place and the game flow is not
        // restarted.
        if (Application.loadedLevelName == "Title")
        {
            TitleManager.I.ReadyGame();
        }
    }

    private void SetPurchaseData(UserInfo.DailyPurchaseData purchase_data, JsonElement reply_, string name_)
    {
        // Keys are built from the prefix; for example, 'meat' reads meat_purchase_count and
        // meat_purchase_time.
        purchase_data.purchaseCount = GetInt(reply_, name_ + "_purchase_count");
        purchase_data.lastPurchaseTime = GetTime(reply_, name_ + "_purchase_time");
    }

    public void SetNickname(int user_key, int user_unique_id, string nickname)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("nickname", nickname);
        Send("SetNickname", form, OnSetNickname);
    }

    private void OnSetNickname(JsonElement reply_)
    {
        Main.I.userInfo.nickname = GetString(reply_, "nickname");
        // Re-selecting the current tab redraws the open user info dialog with the new name.
        if (MainUIManager.I.userInfoDlg.IsActive())
            MainUIManager.I.userInfoDlg.SetTab(MainUIManager.I.userInfoDlg.tab);
        MainUIManager.I.nicknameDlg.Enable(false);
    }

    public void SetClientOption(int user_key, int user_unique_id, string option)
    {
        SetClientOption(user_key, user_unique_id, option, 0);
    }

    public void SetClientOption(int user_key, int user_unique_id, string option, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("option", option);
        form.AddField("flag", flag);
        // The cast gives the conditional expression a delegate type, since a method group and null
        // have none. Flag 1 closes the nickname dialog on reply; any other flag sends with no
        // handler.
        Send("SetClientOption", form, flag == 1 ? (Action<JsonElement>)OnSetNicknameOption : null);
    }

    private void OnSetNicknameOption(JsonElement reply_)
    {
        MainUIManager.I.nicknameDlg.Enable(false);
    }

    public void GetServerTime(int user_key, int user_unique_id)
    {
        Send("GetServerTime", UserForm(user_key, user_unique_id), OnGetServerTime);
    }

    private void OnGetServerTime(JsonElement reply_)
    {
        Main.I.serverTime = GetTime(reply_, "server_time");
    }

    public void GetMentList(int user_key, int user_unique_id, int language, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("language", language);
        form.AddField("flag", flag);
        Send("GetMentList", form, OnGetMentList);
    }

    private void OnGetMentList(JsonElement reply_)
    {
        // Clearing first leaves only this reply's ments, keyed by id.
        Main.I.leaderMentList.Clear();
        foreach (JsonElement ment in reply_.GetProperty("ments").EnumerateArray())
        {
            Main.I.leaderMentList.Add(GetInt(ment, "id"), GetString(ment, "text"));
        }
    }

    public void SaveLog(int user_key, int user_unique_id, LogType log_type, string message)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("log_type", (int)log_type);
        form.AddField("message", message);
        Send("SaveLog", form, null);
    }

    public void CheckSignInReward(int user_key, int user_unique_id)
    {
        Send("CheckSignInReward", UserForm(user_key, user_unique_id), OnCheckSignInReward);
    }

    private void OnCheckSignInReward(JsonElement reply_)
    {
        // The reward table is rebuilt from the reply, keyed by each info's id.
        Main.I.signInRewardInfoList.Clear();
        foreach (JsonElement reward in reply_.GetProperty("rewards").EnumerateArray())
        {
            SignInRewardInfo info = new SignInRewardInfo(GetInt(reward, "day"), GetInt(reward, "item_id"), GetInt(reward, "count"));
            Main.I.signInRewardInfoList.Add(info.id, info);
        }

        // Eligibility is checked against the sign-in data from before this reply, so this must run
        // before signInDays and lastSignInTime are overwritten.
        bool newReward = Main.I.userInfo.signInRewardData.IsEnableGetReward();

        Main.I.userInfo.signInRewardData.signInDays = GetInt(reply_, "sign_in_days");
        Main.I.userInfo.signInRewardData.lastSignInTime = GetTime(reply_, "last_sign_in_time");

        if (newReward)
        {
            MainUIManager.I.signInRewardDlg.Enable(true);
        }
    }
}
