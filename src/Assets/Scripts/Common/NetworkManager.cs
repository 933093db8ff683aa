using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine.Advertisements;

public partial class NetworkManager : MonoBehaviour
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
        gameObject.AddComponent<VungleAdsHelper>();
    }

    void Update()
    {
        if (_request != null)
        {
            if (_webManager.error)
            {
                OnFailure(_request, "Time out");
            }
        }
        else if (_requestQueue.Count > 0)
        {
            Request request = _requestQueue.Dequeue();
            _request = request;
            _webManager.ConnectWebData(serverAdress + request.name, request.form, (string text_) => OnSuccess(request, text_), (string error_) => OnFailure(request, error_));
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

    private void OnSuccess(Request request_, string text_)
    {
        if (request_ != _request)
            return;

        _request = null;

        using (JsonDocument document = JsonDocument.Parse(text_))
        {
            JsonElement reply = document.RootElement;

            lastErrorCode = (ErrorCode)GetInt(reply, "code");

            if (lastErrorCode != ErrorCode.NONE)
            {
                Main.I.MessageBox(Main.I.stringTable.dic[39].text, GetString(reply, "message"), null);
            }
            else if (request_.onReply != null)
            {
                request_.onReply(reply);
            }
        }
    }

    private void OnFailure(Request request_, string error_)
    {
        if (request_ != _request && _request != null)
            return;

        _webManager.DisconnectWebData(_webManager.www);
        _request = null;
        lastErrorCode = ErrorCode.NETWORK_ERROR;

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
            if (GetInt(hero, "star") != 0)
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
        Send("GetAnnouncement", UserForm(user_key, user_unique_id), OnGetAnnouncement);
    }

    private void OnGetAnnouncement(JsonElement reply_)
    {
        if (GetString(reply_, "announcement").Length > 0)
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, GetString(reply_, "announcement"), null);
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
        Send("StageStart", form, OnStageStart);
    }

    // The treasure box's contents are rolled with the server's random numbers (0..99) against the stage table's rates.
    private void OnStageStart(JsonElement reply_)
    {
        StageTable.StageData stageData = Main.I.stageTable.dic[GetInt(reply_, "stage_id")];
        JsonElement randoms = reply_.GetProperty("randoms");

        Main.I.playStageId = stageData.id;
        StageManager.battleId = GetInt(reply_, "battle_id");
        StageManager.stageGold = stageData.gold;
        StageManager.stageDiamond = randoms[0].GetInt32() < stageData.diamondRate ? stageData.diamond : 0;
        StageManager.stageExp = stageData.exp;
        StageManager.consumeMeat = 1;
        StageManager.stageItemList.Clear();
        for (int i = 0; i < stageData.reward.Length; i++)
        {
            if (stageData.reward[i] != null && stageData.reward[i].id != 0 && randoms[i + 1].GetInt32() < stageData.reward[i].rate)
                StageManager.stageItemList.Add(stageData.reward[i].id);
        }

        Main.I.userInfo.userStageInfo.SaveSelectHero();
        Main.I.LoadLevelBridge("Stage");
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
        form.AddField("progress_normal", Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL]);
        form.AddField("progress_elite", Main.I.userInfo.userStageInfo.progressStageId[ChapterType.ELITE]);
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
        Send("PurchaseSweepTicket", UserForm(user_key, user_unique_id), OnPurchaseSweepTicket);
    }

    private void OnPurchaseSweepTicket(JsonElement reply_)
    {
        UserInfo userInfo = Main.I.userInfo;
        userInfo.diamond.value -= (int)Main.I.baseValueTable.dic[302].value[userInfo.sweepTicketPurchaseData.purchaseCount].value;
        userInfo.AddItem(830000, (int)Main.I.baseValueTable.dic[303].value[0].value);
        userInfo.sweepTicketPurchaseData.Purchase(Main.I.serverTime);
        MainUIManager.I.sweepTicketShopDlg.UpdateValue();
        MainUIManager.I.stageInfoDlg.UpdateValue();
    }

    public void InitEliteStagePlayCount(int user_key, int user_unique_id, int stage_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        Send("InitEliteStagePlayCount", form, OnInitEliteStagePlayCount);
    }

    private void OnInitEliteStagePlayCount(JsonElement reply_)
    {
        UserInfo.UserStageData stageData = Main.I.userInfo.userStageDataList.dic[GetInt(reply_, "stage_id")];
        Main.I.userInfo.diamond.value -= (int)Main.I.baseValueTable.dic[601].value[stageData.initCount].value;
        stageData.playCount = 0;
        stageData.initCount++;
        stageData.lastInitTime = Main.I.serverTime;
        MainUIManager.I.initPlayCountDlg.Enable(false);
        MainUIManager.I.stageInfoDlg.UpdateValue();
    }

    public void PurchaseMeat(int user_key, int user_unique_id)
    {
        Send("PurchaseMeat", UserForm(user_key, user_unique_id), OnPurchaseMeat);
    }

    private void OnPurchaseMeat(JsonElement reply_)
    {
        UserInfo userInfo = Main.I.userInfo;
        userInfo.diamond.value -= (int)Main.I.baseValueTable.dic[300].value[userInfo.meatPurchaseData.purchaseCount].value;
        userInfo.AddMeat((int)Main.I.baseValueTable.dic[301].value[0].value, false);
        userInfo.meatPurchaseData.Purchase(Main.I.serverTime);
        MainUIManager.I.meatShopDlg.UpdateValue();
    }

    // ---------------- heroes, runes, items ----------------

    public void HireHero(int user_key, int user_unique_id, int hero_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        Send("HireHero", form, OnHireHero);
    }

    private void OnHireHero(JsonElement reply_)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[GetInt(reply_, "hero_id")];
        Main.I.userInfo.gold.value -= (int)Main.I.baseValueTable.dic[101].value[heroData.star.value - 1].value;
        Main.I.userInfo.AddItem(Main.I.heroTable.dic[heroData.id].contractId, -(int)Main.I.baseValueTable.dic[100].value[heroData.star.value - 1].value);
        heroData.hire = true;
        heroData.SetUniqueId(GetInt(reply_, "unique_id"));
        MainUIManager.I.heroListDlg.UpdateHeroInfo();
        MainUIManager.I.newHeroDlg.Enable(true, heroData.id, 0);
    }

    public void EvolutionHero(int user_key, int user_unique_id, int hero_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        form.AddField("star", Main.I.userInfo.userHeroDataList.dic[hero_id].star.value);
        Send("EvolutionHero", form, OnEvolutionHero);
    }

    private void OnEvolutionHero(JsonElement reply_)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[GetInt(reply_, "hero_id")];
        Main.I.userInfo.gold.value -= (int)Main.I.baseValueTable.dic[103].value[heroData.star.value].value;
        Main.I.userInfo.AddItem(Main.I.heroTable.dic[heroData.id].contractId, -(int)Main.I.baseValueTable.dic[102].value[heroData.star.value].value);
        heroData.star.value++;
        MainUIManager.I.heroStateInfoDlg.heroEvolutionDlg.Enable(true, heroData.id);
    }

    public void HeroSkillLevelUp(int user_key, int user_unique_id, int hero_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_id", hero_id);
        Send("HeroSkillLevelUp", form, OnHeroSkillLevelUp);
    }

    private void OnHeroSkillLevelUp(JsonElement reply_)
    {
        UserInfo.UserHeroData heroData = Main.I.userInfo.userHeroDataList.dic[GetInt(reply_, "hero_id")];
        Main.I.userInfo.gold.value -= Main.I.skillPriceTable.dic[heroData.skillLevelArray[0].value].price.value;
        heroData.skillLevelArray[0].value++;
        MainUIManager.I.heroStateInfoDlg.SkillLevelUp();
    }

    public void RuneEnhance(int user_key, int user_unique_id, int rune_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("rune_unique_id", rune_unique_id);
        Send("RuneEnhance", form, OnRuneEnhance);
    }

    // The server's random number (0..99) against the rune's enhance rate (percent) from the tables.
    private void OnRuneEnhance(JsonElement reply_)
    {
        UserInfo.UserRuneData runeData = Main.I.userInfo.userRuneDataList.dic[GetInt(reply_, "rune_unique_id")];
        MainUIManager.I.runeEnhanceDlg.StartEnhance(GetInt(reply_, "random") < runeData.enhanceRate);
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
        Send("RuneSell", form, (JsonElement reply_) => OnRuneSell(new int[] { rune_unique_id }));
    }

    public void MultiRuneSell(int user_key, int user_unique_id, int[] unique_ids)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("unique_ids", Join(unique_ids));
        Send("MultiRuneSell", form, (JsonElement reply_) => OnRuneSell(unique_ids));
    }

    private void OnRuneSell(int[] unique_ids)
    {
        for (int i = 0; i < unique_ids.Length; i++)
        {
            Main.I.userInfo.gold.value += Main.I.userInfo.userRuneDataList.dic[unique_ids[i]].price;
            Main.I.userInfo.RemoveRune(unique_ids[i]);
        }

        MainUIManager.I.itemSellDlg.Enable(false);
        if (MainUIManager.I.inventoryDlg.IsActive())
            MainUIManager.I.inventoryDlg.DeleteItemIcon(unique_ids);
        if (MainUIManager.I.runeEquipDlg.IsActive())
            MainUIManager.I.runeEquipDlg.SetItemIcon();
    }

    public void ItemSell(int user_key, int user_unique_id, int item_id, int count)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("item_id", item_id);
        form.AddField("count", count);
        Send("ItemSell", form, (JsonElement reply_) =>
        {
            Main.I.userInfo.gold.value += Main.I.itemTable.dic[item_id].sellPrice * count;
            Main.I.userInfo.AddItem(item_id, -count);
            MainUIManager.I.itemSellDlg.Enable(false);
            if (MainUIManager.I.inventoryDlg.IsActive())
                MainUIManager.I.inventoryDlg.UpdateSelectItemIcon();
        });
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
        Send("PurchaseGold", form, OnPurchaseGold);
    }

    private void OnPurchaseGold(JsonElement reply_)
    {
        UIShopDlg.GoldData goldData = MainUIManager.I.shopDlg.gold.goldDataList.dic[GetInt(reply_, "index")];
        Main.I.userInfo.diamond.value -= goldData.price;
        Main.I.userInfo.gold.value += goldData.count + goldData.bonusCount;
        MainUIManager.I.shopDlg.UpdateGoldBox();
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
        Send("ShowAdStart", form, OnShowAdStart);
    }

    private void OnShowAdStart(JsonElement reply_)
    {
        AdRewardType adRewardType = (AdRewardType)GetInt(reply_, "ad_reward_type");
        int userKey = Main.I.userInfo.userKey;
        int userUniqueId = Main.I.userInfo.userUniqueId;

        VungleAdsHelper.PlayAd((ShowResult result) =>
        {
            if (result == ShowResult.Finished)
                ShowAdEnd(userKey, userUniqueId, adRewardType);
        });
    }

    public void ShowAdEnd(int user_key, int user_unique_id, AdRewardType ad_reward_type)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("ad_reward_type", (int)ad_reward_type);
        Send("ShowAdEnd", form, OnShowAdEnd);
    }

    private void OnShowAdEnd(JsonElement reply_)
    {
        AdRewardType adRewardType = (AdRewardType)GetInt(reply_, "ad_reward_type");
        int itemId = GetInt(reply_, "item_id");

        Main.I.userInfo.advertisingDataList.dic[adRewardType].activeTime = GetTime(reply_, "active_time");

        RewardInfo rewardInfo = new RewardInfo(Main.I.GetItemType(itemId), 0, itemId, GetInt(reply_, "item_count"));
        MainUIManager.I.rewardDlg.Enable(true, new RewardInfo[] { rewardInfo }, null);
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

        JsonElement mails;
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
        if (mailDlg.mail.mailBoxList.dic.ContainsKey(mailUniqueId))
        {
            Destroy(mailDlg.mail.mailBoxList.dic[mailUniqueId].gameObject);
            mailDlg.mail.mailBoxList.Remove(mailUniqueId);
            mailDlg.mail.mailInfoList.Remove(mailUniqueId);
        }

        if (itemId != 0)
        {
            RewardInfo rewardInfo = new RewardInfo(Main.I.GetItemType(itemId), GetInt(reply_, "unique_id"), itemId, GetInt(reply_, "item_count"));
            MainUIManager.I.rewardDlg.Enable(true, new RewardInfo[] { rewardInfo }, null);
        }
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
        Send("InsertItem", form, (JsonElement reply_) => Main.I.userInfo.AddItem(item_id, item_count));
    }

    public void InsertRune(int user_unique_id, int rune_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_unique_id", user_unique_id);
        form.AddField("rune_id", rune_id);
        Send("InsertRune", form, (JsonElement reply_) => Main.I.userInfo.CreateRune(GetInt(reply_.GetProperty("rune"), "unique_id"), rune_id, 0));
    }
}
