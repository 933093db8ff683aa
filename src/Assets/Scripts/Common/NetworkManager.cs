using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public class NetworkManager : MonoBehaviour
{
    private class Request
    {
        public string name;
        public WWWForm form;
        public Action<JsonElement> onReply;
    }

    public static string serverAdress = GetServerAdress();

    public ErrorCode lastErrorCode { get; private set; }

    private WebManager _webManager;
    private Queue<Request> _requestQueue = new Queue<Request>();
    private Request _request;

    private static NetworkManager _instance = null;

    public static NetworkManager I
    {
        get
        {
            return GetInstance();
        }
    }

    private static NetworkManager GetInstance()
    {
        GameObject obj = GameObject.Find("NetworkManager");

        if (obj != null)
        {
            _instance = obj.GetComponent<NetworkManager>();
        }
        else
        {
            _instance = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        }

        return _instance;
    }

    private static string GetServerAdress()
    {
        string address = Environment.GetEnvironmentVariable("SERVER_ADDRESS");

        if (string.IsNullOrEmpty(address))
        {
            return "http://203.0.113.10/";
        }

        return address.EndsWith("/") ? address : address + "/";
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _webManager = gameObject.AddComponent<WebManager>();
    }

    void Update()
    {
        if (_request != null)
        {
            if (_webManager.error)
            {
                OnFailure("Time out");
            }
        }
        else if (_requestQueue.Count > 0)
        {
            _request = _requestQueue.Dequeue();
            _webManager.ConnectWebData(serverAdress + _request.name, _request.form, OnSuccess, OnFailure);
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public bool IsWaitingReply()
    {
        return _request != null || _requestQueue.Count > 0;
    }

    private void Send(string name_, WWWForm form_, Action<JsonElement> on_reply)
    {
        Request request = new Request();
        request.name = name_;
        request.form = form_;
        request.onReply = on_reply;
        _requestQueue.Enqueue(request);
    }

    private WWWForm UserForm(int user_key, int user_unique_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_key", user_key);
        form.AddField("user_unique_id", user_unique_id);
        return form;
    }

    private void OnSuccess(string text_)
    {
        Request request = _request;
        _request = null;

        if (request == null)
            return;

        using (JsonDocument document = JsonDocument.Parse(text_))
        {
            JsonElement reply = document.RootElement;

            lastErrorCode = (ErrorCode)GetInt(reply, "code");

            if (lastErrorCode != ErrorCode.NONE)
            {
                Main.I.MessageBox(Main.I.stringTable.dic[39].text, GetString(reply, "message"), null);
            }
            else if (request.onReply != null)
            {
                request.onReply(reply);
            }
        }
    }

    private void OnFailure(string error_)
    {
        _webManager.DisconnectWebData(_webManager.www);
        _request = null;

        Main.I.MessageBox(Main.I.stringTable.dic[39].text, error_, null);
    }

    private static int GetInt(JsonElement element_, string name_)
    {
        JsonElement value;
        return element_.TryGetProperty(name_, out value) ? value.GetInt32() : 0;
    }

    private static string GetString(JsonElement element_, string name_)
    {
        JsonElement value;
        return element_.TryGetProperty(name_, out value) ? value.GetString() : string.Empty;
    }

    private static DateTime GetTime(JsonElement element_, string name_)
    {
        string text = GetString(element_, name_);
        return text.Length == 0 ? DateTime.MinValue : DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    private static string Join(int[] values_)
    {
        return string.Join(",", values_);
    }

    // ---------------- account ----------------

    public void CheckVersion(int os_type)
    {
        WWWForm form = new WWWForm();
        form.AddField("os_type", os_type);
        form.AddField("version", Main.I.version);
        Send("CheckVersion", form, OnCheckVersion);
    }

    private void OnCheckVersion(JsonElement reply_)
    {
        if (GetString(reply_, "version") != Main.I.version)
        {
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
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        Send("CheckSignUp", form, OnCheckSignUp);
    }

    private void OnCheckSignUp(JsonElement reply_)
    {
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
            if (!userInfo.userRuneDataList.dic.ContainsKey(GetInt(rune, "unique_id")))
                userInfo.CreateRune(GetInt(rune, "unique_id"), GetInt(rune, "rune_id"), GetInt(rune, "enhance_level"));
        }

        foreach (JsonElement hero in reply_.GetProperty("heroes").EnumerateArray())
        {
            if (!userInfo.userHeroDataList.dic.ContainsKey(GetInt(hero, "id")))
                continue;

            UserInfo.UserHeroData heroData = userInfo.userHeroDataList.dic[GetInt(hero, "id")];
            heroData.hire = GetInt(hero, "hire") == 1;
            heroData.SetUniqueId(GetInt(hero, "unique_id"));
            heroData.star.value = GetInt(hero, "star");
            heroData.level.value = GetInt(hero, "level");
            heroData.exp.value = GetInt(hero, "exp");
            heroData.skillLevelArray[0].value = GetInt(hero, "skill_level");

            int slot = 0;
            foreach (JsonElement runeUid in hero.GetProperty("runes").EnumerateArray())
            {
                if (runeUid.GetInt32() != 0 && userInfo.userRuneDataList.dic.ContainsKey(runeUid.GetInt32()))
                {
                    heroData.equipRuneDataArray[slot].uniqueId = runeUid.GetInt32();
                    userInfo.userRuneDataList.dic[runeUid.GetInt32()].Equip(heroData.id, slot);
                }
                slot++;
            }
        }

        UserInfo.UserHeroData leaderData = userInfo.userHeroDataList.dic[10000];
        userInfo.maxMeat.value = (int)Main.I.baseValueTable.dic[701].value[0].value + (leaderData.level.value - 1);

        foreach (JsonElement item in reply_.GetProperty("items").EnumerateArray())
        {
            userInfo.SetItem(GetInt(item, "id"), GetInt(item, "count"));
        }

        foreach (JsonElement stage in reply_.GetProperty("stages").EnumerateArray())
        {
            if (!userInfo.userStageDataList.dic.ContainsKey(GetInt(stage, "id")))
                continue;

            UserInfo.UserStageData stageData = userInfo.userStageDataList.dic[GetInt(stage, "id")];
            stageData.star = GetInt(stage, "star");
            stageData.playCount = GetInt(stage, "play_count");
            stageData.initCount = GetInt(stage, "init_count");
        }

        if (GetInt(reply_, "progress_normal") != 0)
            userInfo.userStageInfo.progressStageId[ChapterType.NORMAL] = GetInt(reply_, "progress_normal");
        if (GetInt(reply_, "progress_elite") != 0)
            userInfo.userStageInfo.progressStageId[ChapterType.ELITE] = GetInt(reply_, "progress_elite");

        userInfo.userQuestDataList.Clear();
        foreach (JsonElement quest in reply_.GetProperty("quests").EnumerateArray())
        {
            QuestType questType = (QuestType)GetInt(quest, "type");
            userInfo.userQuestDataList.Add(questType, new UserInfo.UserQuestData(questType, GetInt(quest, "id")));
        }

        userInfo.userDailyMissionDataList.Clear();
        foreach (JsonElement mission in reply_.GetProperty("daily_missions").EnumerateArray())
        {
            DailyMissionType missionType = (DailyMissionType)GetInt(mission, "id");
            UserInfo.UserDailyMissionData missionData = new UserInfo.UserDailyMissionData(missionType, GetInt(mission, "id"));
            missionData.value = GetInt(mission, "value");
            missionData.acceptFlag = GetInt(mission, "accept_flag");
            missionData.updateTime = GetTime(mission, "update_time");
            missionData.endTime = GetTime(mission, "end_time");
            userInfo.userDailyMissionDataList.Add(missionType, missionData);
        }

        JsonElement arena = reply_.GetProperty("arena");
        userInfo.userArenaInfo.rank = GetInt(arena, "rank");
        userInfo.userArenaInfo.highRank = GetInt(arena, "high_rank");
        userInfo.userArenaInfo.winCount.value = GetInt(arena, "win_count");
        userInfo.userArenaInfo.playCount.value = GetInt(arena, "play_count");
        userInfo.userArenaInfo.enablePlayTime = GetTime(arena, "enable_play_time");
        userInfo.userArenaInfo.defenceSelectHeroId.Clear();
        foreach (JsonElement heroId in arena.GetProperty("defence").EnumerateArray())
        {
            if (heroId.GetInt32() != 0)
                userInfo.userArenaInfo.defenceSelectHeroId.Add(heroId.GetInt32());
        }
        userInfo.userArenaInfo.oldDefenceAttack = GetInt(arena, "defence_attack");
        userInfo.userArenaInfo.oldDefenceHp = GetInt(arena, "defence_hp");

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

        if (Application.loadedLevelName == "Title")
        {
            TitleManager.I.ReadyGame();
        }
    }

    private void SetPurchaseData(UserInfo.DailyPurchaseData purchase_data, JsonElement reply_, string name_)
    {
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
        Send("SetClientOption", form, flag == 1 ? (Action<JsonElement>)OnSetNicknameOption : null);
    }

    private void OnSetNicknameOption(JsonElement reply_)
    {
        MainUIManager.I.nicknameDlg.Enable(false);
    }

    public void DeleteAccount(int user_key, int user_unique_id, string reason)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("reason", reason);
        Send("DeleteAccount", form, null);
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
        Main.I.leaderMentList.Clear();
        foreach (JsonElement ment in reply_.GetProperty("ments").EnumerateArray())
        {
            Main.I.leaderMentList.Add(GetInt(ment, "id"), GetString(ment, "text"));
        }
    }

    public void GetAnnouncement(int user_key, int user_unique_id)
    {
        Send("GetAnnouncement", UserForm(user_key, user_unique_id), null);
    }

    public void SaveLog(int user_key, int user_unique_id, LogType log_type, string message)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("log_type", (int)log_type);
        form.AddField("message", message);
        Send("SaveLog", form, null);
    }

    // ---------------- stage ----------------

    public void StageStart(int user_key, int user_unique_id, int stage_id, int[] hero_ids)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        form.AddField("hero_ids", Join(hero_ids));
        Send("StageStart", form, null);
    }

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
        Send("StageEnd", form, null);
    }

    public void StartSweep(int user_key, int user_unique_id, int stage_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        form.AddField("count", count);
        Send("StartSweep", form, null);
    }

    public void PurchaseSweepTicket(int user_key, int user_unique_id)
    {
        Send("PurchaseSweepTicket", UserForm(user_key, user_unique_id), null);
    }

    public void InitEliteStagePlayCount(int user_key, int user_unique_id, int stage_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        Send("InitEliteStagePlayCount", form, null);
    }

    public void PurchaseMeat(int user_key, int user_unique_id)
    {
        Send("PurchaseMeat", UserForm(user_key, user_unique_id), null);
    }

    // ---------------- heroes, runes, items ----------------

    public void HireHero(int user_key, int user_unique_id, int hero_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        Send("HireHero", form, null);
    }

    public void EvolutionHero(int user_key, int user_unique_id, int hero_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        Send("EvolutionHero", form, null);
    }

    public void HeroSkillLevelUp(int user_key, int user_unique_id, int hero_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        Send("HeroSkillLevelUp", form, null);
    }

    public void RuneEnhance(int user_key, int user_unique_id, int rune_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        Send("RuneEnhance", form, null);
    }

    public void RuneEquip(int user_key, int user_unique_id, int rune_unique_id, int hero_id, int slot)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("slot", slot);
        Send("RuneEquip", form, null);
    }

    public void RuneChange(int user_key, int user_unique_id, int old_rune_unique_id, int new_rune_unique_id, int hero_id, int slot)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("old_rune_unique_id", old_rune_unique_id);
        form.AddField("new_rune_unique_id", new_rune_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("slot", slot);
        Send("RuneChange", form, null);
    }

    public void RuneCombine(int user_key, int user_unique_id, int rune_piece_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_piece_id", rune_piece_id);
        Send("RuneCombine", form, null);
    }

    public void RuneSell(int user_key, int user_unique_id, int rune_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        Send("RuneSell", form, null);
    }

    public void MultiRuneSell(int user_key, int user_unique_id, int[] unique_ids)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("unique_ids", Join(unique_ids));
        Send("MultiRuneSell", form, null);
    }

    public void ItemSell(int user_key, int user_unique_id, int item_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("item_id", item_id);
        form.AddField("count", count);
        Send("ItemSell", form, null);
    }

    // ---------------- shop ----------------

    public void HeroTreasureOpen(int user_key, int user_unique_id, int open_type, int price_type, int tutorial_flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("open_type", open_type);
        form.AddField("price_type", price_type);
        form.AddField("tutorial_flag", tutorial_flag);
        Send("HeroTreasureOpen", form, null);
    }

    public void HeroStarterPackageTreasureOpen(int user_key, int user_unique_id)
    {
        Send("HeroStarterPackageTreasureOpen", UserForm(user_key, user_unique_id), null);
    }

    public void PurchaseGold(int user_key, int user_unique_id, int price, int index)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", price);
        form.AddField("index", index);
        Send("PurchaseGold", form, null);
    }

    public void PurchaseDiamond(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        Send("PurchaseDiamond", InAppForm(user_key, user_unique_id, price, order_id, in_app_id, flag), null);
    }

    public void PurchaseFirstBuyDiamond(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        Send("PurchaseFirstBuyDiamond", InAppForm(user_key, user_unique_id, price, order_id, in_app_id, flag), null);
    }

    public void PurchaseMonthly108Mon(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        Send("PurchaseMonthly108Mon", InAppForm(user_key, user_unique_id, price, order_id, in_app_id, flag), null);
    }

    private WWWForm InAppForm(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", price);
        form.AddField("order_id", order_id);
        form.AddField("in_app_id", in_app_id);
        form.AddField("flag", flag);
        return form;
    }

    public void ShowAdStart(int user_key, int user_unique_id, AdRewardType ad_reward_type)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("ad_reward_type", (int)ad_reward_type);
        Send("ShowAdStart", form, null);
    }

    // ---------------- missions, mail ----------------

    public void CheckSignInReward(int user_key, int user_unique_id)
    {
        Send("CheckSignInReward", UserForm(user_key, user_unique_id), OnCheckSignInReward);
    }

    private void OnCheckSignInReward(JsonElement reply_)
    {
        Main.I.signInRewardInfoList.Clear();
        foreach (JsonElement reward in reply_.GetProperty("rewards").EnumerateArray())
        {
            SignInRewardInfo info = new SignInRewardInfo(GetInt(reward, "day"), GetInt(reward, "item_id"), GetInt(reward, "count"));
            Main.I.signInRewardInfoList.Add(info.id, info);
        }

        bool newReward = Main.I.userInfo.signInRewardData.IsEnableGetReward();

        Main.I.userInfo.signInRewardData.signInDays = GetInt(reply_, "sign_in_days");
        Main.I.userInfo.signInRewardData.lastSignInTime = GetTime(reply_, "last_sign_in_time");

        if (newReward)
        {
            MainUIManager.I.signInRewardDlg.Enable(true);
        }
    }

    public void GetMailList(int user_key, int user_unique_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        Send("GetMailList", form, OnGetMailList);
    }

    private void OnGetMailList(JsonElement reply_)
    {
        Main.I.userInfo.mailCount = GetInt(reply_, "mail_count");
    }

    public void ReceiveMail(int user_key, int user_unique_id, int mail_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("mail_unique_id", mail_unique_id);
        Send("ReceiveMail", form, null);
    }

    public void SetQuestComplete(int user_key, int user_unique_id, int quest_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("quest_id", quest_id);
        Send("SetQuestComplete", form, null);
    }

    public void SetDailyMissionComplete(int user_key, int user_unique_id, int mission_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("mission_id", mission_id);
        Send("SetDailyMissionComplete", form, null);
    }

    public void SetDailyMissionProgress(int user_key, int user_unique_id, int mission_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("mission_id", mission_id);
        form.AddField("count", count);
        Send("SetDailyMissionProgress", form, null);
    }

    public void GetDailyMissionInfo(int user_key, int user_unique_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        Send("GetDailyMissionInfo", form, null);
    }

    public void GetMonthly108Mon(int user_key, int user_unique_id)
    {
        Send("GetMonthly108Mon", UserForm(user_key, user_unique_id), null);
    }

    // ---------------- arena ----------------

    public void GetArenaUserInfo(int user_key, int user_unique_id, ArenaInfoType info_type)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("info_type", (int)info_type);
        Send("GetArenaUserInfo", form, null);
    }

    public void GetArenaOpponentsInfo(int user_key, int user_unique_id)
    {
        Send("GetArenaOpponentsInfo", UserForm(user_key, user_unique_id), null);
    }

    public void GetArenaTopRankList(int user_key, int user_unique_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        Send("GetArenaTopRankList", form, null);
    }

    public void GetArenaRankerInfo(int user_key, int user_unique_id, int ranker_unique_id, int rank)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("ranker_unique_id", ranker_unique_id);
        form.AddField("rank", rank);
        Send("GetArenaRankerInfo", form, null);
    }

    public void GetArenaRecordList(int user_key, int user_unique_id, int flag, int read_flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        form.AddField("read_flag", read_flag);
        Send("GetArenaRecordList", form, flag == 0 ? (Action<JsonElement>)OnGetNewArenaRecordCount : null);
    }

    private void OnGetNewArenaRecordCount(JsonElement reply_)
    {
        Main.I.userInfo.newArenaDefenceRecordCount = GetInt(reply_, "new_record_count");
    }

    public void SetArenaUserDefenceHero(int user_key, int user_unique_id, int[] hero_ids, int defence_attack, int defence_hp, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_ids", Join(hero_ids));
        form.AddField("defence_attack", defence_attack);
        form.AddField("defence_hp", defence_hp);
        form.AddField("flag", flag);
        Send("SetArenaUserDefenceHero", form, null);
    }

    public void InitArenaTime(int user_key, int user_unique_id)
    {
        Send("InitArenaTime", UserForm(user_key, user_unique_id), null);
    }

    public void InitArenaCount(int user_key, int user_unique_id)
    {
        Send("InitArenaCount", UserForm(user_key, user_unique_id), null);
    }

    public void ArenaStart(int user_key, int user_unique_id, int opponent_unique_id, int[] hero_ids)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("opponent_unique_id", opponent_unique_id);
        form.AddField("hero_ids", Join(hero_ids));
        Send("ArenaStart", form, null);
    }

    public void ArenaEnd(int user_key, int user_unique_id, int battle_id, int win, int user_hp, int user_max_hp, int[] user_atk_points, int opponent_hp, int opponent_max_hp, int[] opponent_atk_points)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("battle_id", battle_id);
        form.AddField("win", win);
        form.AddField("user_hp", user_hp);
        form.AddField("user_max_hp", user_max_hp);
        form.AddField("user_atk_points", Join(user_atk_points));
        form.AddField("opponent_hp", opponent_hp);
        form.AddField("opponent_max_hp", opponent_max_hp);
        form.AddField("opponent_atk_points", Join(opponent_atk_points));
        Send("ArenaEnd", form, null);
    }

    // ---------------- developer console ----------------

    public void InsertGold(int user_unique_id, int gold, int diamond)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("gold", gold);
        form.AddField("diamond", diamond);
        Send("InsertGold", form, null);
    }

    public void InsertItem(int user_unique_id, int item_id, int item_count)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("item_id", item_id);
        form.AddField("item_count", item_count);
        Send("InsertItem", form, null);
    }

    public void InsertRune(int user_unique_id, int rune_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("rune_id", rune_id);
        Send("InsertRune", form, null);
    }
}
