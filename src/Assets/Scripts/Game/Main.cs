/*
 * Holds the game's global state as a single persistent object: data tables, the player's UserInfo,
 * icon caches, in-app product entries and a running server clock. Init must run first. On its
 * first call it loads every table, caches icon sprites, links stages to chapters and contract
 * heroes, registers in-app products and activates Google Play Games; later calls only rebuild
 * UserInfo. Each frame, Update advances serverTime and resets daily counters when the day changes.
 * Scene loading, message boxes and wait indicators are sent to the manager of the current scene by
 * its name, and purchase results from the native side are checked before PurchaseDiamond reports
 * them to NetworkManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public enum GameType
{
    NONE,
    DEV,
    ALFA,
    BETA,
    REAL,
    STAGE,
    ARENA
}

/// <summary>
/// Lives on a GameObject named "Main" that survives scene loads, so its tables and user data
/// persist for the whole session.
/// </summary>
public class Main : MonoBehaviour
{
    public GameType gameType = GameType.NONE;

    /// <summary>
    /// Every table below is filled by Init; reading its list or dic before then finds it empty.
    /// </summary>
    public BaseValueTable baseValueTable = new BaseValueTable();
    public StringTable stringTable = new StringTable();
    public SkillPriceTable skillPriceTable = new SkillPriceTable();
    
    public HeroTable heroTable = new HeroTable();
    public HeroSkillTable heroSkillTable = new HeroSkillTable();
    public MonsterTable monsterTable = new MonsterTable();
    public BossTable bossTable = new BossTable();
    public MonsterSkillTable monsterSkillTable = new MonsterSkillTable();
    public ChapterTable chapterTable = new ChapterTable();
    public StageTable stageTable = new StageTable();

    public ItemDropObjectTable itemDropObjectTable = new ItemDropObjectTable();
    public ItemTable itemTable = new ItemTable();
    public RuneTable runeTable = new RuneTable();
    public ArenaRewardTable arenaRewardTable = new ArenaRewardTable();
    public QuestTable questTable = new QuestTable();
    public DailyMissionTable dailyMissionTable = new DailyMissionTable();

    public UserInfo userInfo = new UserInfo();

    /// <summary>
    /// Icon caches keyed by table id; runeIconDic is keyed by the rune class id (id / 1000), not by
    /// the full rune id.
    /// </summary>
    public Dictionary<int, Sprite> heroIconDic = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> skillIconDic = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> runeIconDic = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> itemIconDic = new Dictionary<int, Sprite>();
    /// <summary>
    /// Dialog flags that LoadLevel copies into dlgLogBackupDic each time the Main scene is left.
    /// </summary>
    public Dictionary<string, bool> dlgLogDic = new Dictionary<string, bool>();
    public Dictionary<string, bool> dlgLogBackupDic = new Dictionary<string, bool>();

    public ListEx<string, InAppInfo> inAppInfoList = new ListEx<string, InAppInfo>();
    public ListEx<int, SignInRewardInfo> signInRewardInfoList = new ListEx<int, SignInRewardInfo>();
    public ListEx<int, string> leaderMentList = new ListEx<int, string>();

    private static Main _instance = null;

    public bool isInit = false;
    public bool isUpdate = false;

    /// <summary>
    /// Starting chapter and stage ids, used until something else sets them.
    /// </summary>
    public int currentChapterId = 600000;
    public int playStageId = 700000;

    public float time { get { return GetTime(); } }
    public string version { get { return GetVersion(); } }

    /// <summary>
    /// MinValue means the server time has not been received yet, and Update does nothing until it
    /// is set.
    /// </summary>
    public System.DateTime serverTime = System.DateTime.MinValue;
    public bool firstMainScene = true;

    public string countryCode = string.Empty;
    public string languageCode = string.Empty;
    /// <summary>
    /// Text placed here is written to the Unity log and cleared on the next frame in which
    /// serverTime is set.
    /// </summary>
    public string hackingLog = string.Empty;

    public static Main I
    {
        get
        {
            return GetInstance();
        }
    }

    /// <summary>
    /// Searches for the "Main" GameObject on every access and creates one if none exists. The
    /// created object also gets that name, so later searches find it rather than adding another.
    /// </summary>
    private static Main GetInstance()
    {
        GameObject obj = GameObject.Find("Main");

        if (obj != null)
        {
            _instance = obj.GetComponent<Main>();
        }
        else
        {
            _instance = new GameObject("Main").AddComponent<Main>();
        }

        return _instance;
    }

    void Awake()
    {
        // Keeps this object, and with it every table and userInfo, alive when scenes change.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Moves serverTime forward by the frame's deltaTime, so the clock keeps running between syncs
    /// with the server.
    /// </summary>
    void Update()
    {
        if (serverTime != System.DateTime.MinValue)
        {
            System.TimeSpan ts = System.TimeSpan.FromSeconds(Time.deltaTime);

            System.DateTime newTime = serverTime.Add(ts);

            // Compares day-of-month, so the reset fires once at each rollover. For example,
            // 23:59:59.99 plus a 0.02 s frame gives 00:00:00.01 on the next day, and all purchase
            // counts, stage play and reset counts are set to zero.
            if (newTime.Day != serverTime.Day)
            {
                userInfo.meatPurchaseData.purchaseCount = 0;
                userInfo.sweepTicketPurchaseData.purchaseCount = 0;
                userInfo.normalHeroPurchaseData.purchaseCount = 0;
                userInfo.premiumHeroPurchaseData.purchaseCount = 0;

                for (int i = 0; i < userInfo.userStageDataList.list.Count; i++)
                {
                    UserInfo.UserStageData userStageData = userInfo.userStageDataList.list[i];

                    userStageData.playCount = 0;
                    userStageData.initCount = 0;
                }

                UserInfo.UserDailyMissionData.renewalFlag = 1;
            }

            serverTime = newTime;

            // Runs after serverTime is updated, so UserInfo sees this frame's time.
            userInfo.Update();

            if (hackingLog.Length > 0)
            {
                Debug.Log(hackingLog);

                hackingLog = string.Empty;
            }
        }
    }

    /// <summary>
    /// Skipped on the Title scene, where there is no signed-in user key to send.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (Application.loadedLevelName == "Title")
        {
            return;
        }

        // On resume, asks the server for its time with the current user's key and id, because
        // local time kept running while the app was paused.
        if (pause == true)
        {
            // paused
        }
        else
        {
            // resumed
            NetworkManager.I.GetServerTime(userInfo.userKey, userInfo.userUniqueId);
        }
    }

    void OnDestroy()
    {
        _instance = null;

        // isUpdate is set only by UpdateApp, so the store page opens only when the app is closed
        // to update.
        if (isUpdate == true)
            Application.OpenURL("http://market.android.com/details?id=com.tallenix.onehundredeightmonsters");
    }

    /// <summary>
    /// The first call does the full load and sets isInit; every later call only discards and
    /// rebuilds userInfo, leaving tables and caches as they are.
    /// </summary>
    public void Init()
    {
        if (isInit == false)
        {
            // Its result is not used.
            GetTime();

            // Country must be read first because GetLanguageCode falls back on it.
            GetCountryCode();
            GetLanguageCode();

            // read table
            baseValueTable.Init();
            stringTable.Init();
            skillPriceTable.Init();

            heroTable.Init();
            heroSkillTable.Init();
            monsterTable.Init();
            bossTable.Init();
            monsterSkillTable.Init();
            itemDropObjectTable.Init();
            itemTable.Init();
            runeTable.Init();
            chapterTable.Init();
            stageTable.Init();
            arenaRewardTable.Init();
            questTable.Init();
            dailyMissionTable.Init();

            userInfo.Init();

            // load hero icon
            int i;
            Sprite sprite;

            // Loads each hero's "icon_<id>" sprite. Resources.Load with an as-cast gives null when
            // the asset is missing, and that null is still cached.
            for (i = 0; i < heroTable.list.Count; i++)
            {
                if (runeIconDic.ContainsKey(heroTable.list[i].id) == false)
                {
                    sprite = Resources.Load("Texture/HeroIcon/" + "icon_" + heroTable.list[i].id, typeof(Sprite)) as Sprite;
                    heroIconDic.Add(heroTable.list[i].id, sprite);
                }
            }
            
            // load skill icon
            for (i = 0; i < heroSkillTable.list.Count; i++)
            {
                if (skillIconDic.ContainsKey(heroSkillTable.list[i].id) == false)
                {
                    sprite = Resources.Load("Texture/SkillIcon/" + heroSkillTable.list[i].id, typeof(Sprite)) as Sprite;
                    skillIconDic.Add(heroSkillTable.list[i].id, sprite);
                }
            }
            
            // load icon
            int runeClassId;

            // Rune ids share one icon per class, e.g. 123001 and 123045 both map to 123, so only
            // the first loads a sprite.
            for (i = 0; i < runeTable.list.Count; i++)
            {
                runeClassId = runeTable.list[i].id / 1000;

                if (runeIconDic.ContainsKey(runeClassId) == false)
                {
                    sprite = Resources.Load("Texture/RuneIcon/" + runeClassId, typeof(Sprite)) as Sprite;
                    runeIconDic.Add(runeClassId, sprite);
                }
            }

            int itemClassId;

            for (i = 0; i < itemTable.list.Count; i++)
            {
                // Rune-piece items use id / 10000 as their class, e.g. 1230001 gives 123, so they
                // reuse the rune icon of the same class in runeIconDic.
                if (itemTable.list[i].itemType == ItemType.RUNE_PIECE)
                {
                    itemClassId = itemTable.list[i].id / 10000;

                    if (runeIconDic.ContainsKey(itemClassId) == false)
                    {
                        sprite = Resources.Load("Texture/RuneIcon/" + itemClassId, typeof(Sprite)) as Sprite;
                        runeIconDic.Add(itemClassId, sprite);
                    }
                }
                else
                {
                    if (itemIconDic.ContainsKey(itemTable.list[i].id) == false)
                    {
                        sprite = Resources.Load("Texture/ItemIcon/" + itemTable.list[i].id, typeof(Sprite)) as Sprite;
                        itemIconDic.Add(itemTable.list[i].id, sprite);
                    }
                }
            }

            // Requires chapterTable and stageTable to be loaded. The dic indexer throws if a stage
            // names a chapter id that is not in the table.
            for (i = 0; i < stageTable.list.Count; i++)
            {
                StageTable.StageData stageData = stageTable.list[i];

                ChapterTable.ChapterData chapterData = chapterTable.dic[stageData.chapterId];

                // Numbers stages within a chapter by table order: the first stage of a chapter
                // gets 1 because stageList is still empty. This loop runs only once, guarded by
                // isInit, so lists are not duplicated.
                stageData.number = chapterData.stageList.Count + 1;

                chapterData.stageList.Add(stageData.id);

                int itemId;
                int heroId;

                // 계약 가능한 히어로
                itemId = stageData.reward[19].id;

                if (itemTable.dic.ContainsKey(itemId) == false)
                    continue;

                if (itemTable.dic[itemId].itemType != ItemType.CONTRACT)
                    continue;

                // The hero id is the contract item id with its last digit dropped, e.g. 12345
                // gives hero 12345 / 10 = 1234.
                heroId = itemId / 10;

                if (heroTable.dic.ContainsKey(heroId) == false)
                    continue;

                heroTable.dic[heroId].contractStageList.Add(stageData.id);
            }

            // Product entries keyed by product id. The price text can later be replaced by
            // OnInAppInit, and PurchaseDiamond sends each entry's type field to a different server
            // call.
            inAppInfoList.Add("ohemonsters_dia_id_daily", new InAppInfo("ohemonsters_dia_id_daily", "￦ 5,500", 300, 0, 5500, 0));
            inAppInfoList.Add("ohemonsters_dia_id_300", new InAppInfo("ohemonsters_dia_id_300", "￦ 3,300", 300, 0, 3300, 1));
            inAppInfoList.Add("ohemonsters_dia_id_525", new InAppInfo("ohemonsters_dia_id_525", "￦ 5,500", 500, 25, 5500, 1));
            inAppInfoList.Add("ohemonsters_dia_id_1100", new InAppInfo("ohemonsters_dia_id_1100", "￦ 11,000", 1000, 100, 11000, 1));
            inAppInfoList.Add("ohemonsters_dia_id_3450", new InAppInfo("ohemonsters_dia_id_3450", "￦ 33,000", 3000, 450, 33000, 1));
            inAppInfoList.Add("ohemonsters_dia_id_6000", new InAppInfo("ohemonsters_dia_id_6000", "￦ 55,000", 5000, 1000, 55000, 1));
            inAppInfoList.Add("ohemonsters_dia_id_13000", new InAppInfo("ohemonsters_dia_id_13000", "￦ 110,000", 10000, 3000, 110000, 1));

            inAppInfoList.Add("ohemonsters_dia_id_2000_first", new InAppInfo("ohemonsters_dia_id_2000_first", "￦ 11,000", 1000, 1000, 11000, 2));
            inAppInfoList.Add("ohemonsters_dia_id_6000_first", new InAppInfo("ohemonsters_dia_id_6000_first", "￦ 33,000", 3000, 3000, 33000, 2));
            inAppInfoList.Add("ohemonsters_dia_id_10000_first", new InAppInfo("ohemonsters_dia_id_10000_first", "￦ 55,000", 5000, 5000, 55000, 2));
            inAppInfoList.Add("ohemonsters_dia_id_20000_first", new InAppInfo("ohemonsters_dia_id_20000_first", "￦ 110,000", 10000, 10000, 110000, 2));

            // Activate the Google Play Games platform
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = false;
            PlayGamesPlatform.Activate();

            isInit = true;
        }
        else
        {
            userInfo.Clear();

            userInfo = new UserInfo();

            userInfo.Init();
        }
    }

    /// <summary>
    /// Both the success and the failure path call CheckSignUp. On failure it receives whatever
    /// signInType and userId userInfo already holds.
    /// </summary>
    public void SignIn()
    {
        // 일단은 Google Play로만 사용할 예정
        PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            if (success == true)
            {
                // Success
                Main.I.userInfo.userId = PlayGamesPlatform.Instance.GetUserId();
                Main.I.userInfo.signInType = SignInType.GOOGLE;
                Main.I.userInfo.photoUrl = PlayGamesPlatform.Instance.GetUserImageUrl();

                NetworkManager.I.CheckSignUp(Main.I.userInfo.signInType, Main.I.userInfo.userId);
            }
            else
            {
                // Fail or cancel 
                NetworkManager.I.CheckSignUp(Main.I.userInfo.signInType, Main.I.userInfo.userId);
            }
        });
    }

    /// <summary>
    /// Setting isUpdate before quitting makes OnDestroy open the store page as the app shuts down.
    /// </summary>
    public void UpdateApp()
    {
        isUpdate = true;
        GameExit();
    }

    /// <summary>
    /// itemTable is checked before runeTable, so an id present in both reports the item's type. An
    /// id in neither gives NONE.
    /// </summary>
    public ItemType GetItemType(int item_id)
    {
        if (itemTable.dic.ContainsKey(item_id) == true)
        {
            return itemTable.dic[item_id].itemType;
        }
        else if (runeTable.dic.ContainsKey(item_id) == true)
        {
            return ItemType.RUNE;
        }

        return ItemType.NONE;
    }

    /// <summary>
    /// Picks the sell-price row for the rune's grade and indexes it by enhance_level. Any other
    /// grade returns 0. An unknown rune_id or an enhance_level outside the row throws.
    /// </summary>
    public int GetRunePrice(int rune_id, int enhance_level)
    {
        int cost = 0;

        RuneTable.RuneData runeData = runeTable.dic[rune_id];

        switch (runeData.gradeType)
        {
            case GradeType.NORMAL:
                cost = (int)baseValueTable.dic[(int)BaseValueTable.Type.RUNE_NORMAL_SELL_PRICE].value[enhance_level].value;
                break;
            case GradeType.MAGIC:
                cost = (int)baseValueTable.dic[(int)BaseValueTable.Type.RUNE_MAGIC_SELL_PRICE].value[enhance_level].value;
                break;
            case GradeType.RARE:
                cost = (int)baseValueTable.dic[(int)BaseValueTable.Type.RUNE_RARE_SELL_PRICE].value[enhance_level].value;
                break;
            case GradeType.HERO:
                cost = (int)baseValueTable.dic[(int)BaseValueTable.Type.RUNE_HERO_SELL_PRICE].value[enhance_level].value;
                break;
            case GradeType.LEGEND:
                cost = (int)baseValueTable.dic[(int)BaseValueTable.Type.RUNE_LEGEND_SELL_PRICE].value[enhance_level].value;
                break;
        }

        return cost;
    }

    /// <summary>
    /// Applies one reward to userInfo by its type. Types with no branch fall through to AddItem
    /// only if the id is in itemTable, and are otherwise ignored.
    /// </summary>
    public void GetReward(RewardInfo reward_info)
    {
        if (reward_info.type == ItemType.RUNE)
        {
            userInfo.CreateRune(reward_info.uniqueId, reward_info.id, 0);
        }
        else if (reward_info.type == ItemType.HERO_TREASURE_TICKET)
        {
            ItemTable.ItemData itemData = itemTable.dic[reward_info.id];

            // itemClass 1 adds to normal hero tickets, 2 adds to premium ones, and any other class
            // adds nothing.
            if (itemData.itemClass == 1)
            {
                userInfo.normalHeroTicket.value += reward_info.count;
            }
            else if (itemData.itemClass == 2)
            {
                userInfo.premiumHeroTicket.value += reward_info.count;
            }
        }
        else if (reward_info.type == ItemType.GOLD)
        {
            userInfo.gold.value += reward_info.count;
        }
        else if (reward_info.type == ItemType.DIAMOND)
        {
            userInfo.diamond.value += reward_info.count;
        }
        else if (reward_info.type == ItemType.MEAT)
        {
            userInfo.meat.value += reward_info.count;
        }
        else if (reward_info.type == ItemType.EXP)
        {
            UserInfo.UserHeroData leaderData = userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];

            int oldLevel = leaderData.level.value;

            leaderData.AddExp(reward_info.count);

            // Level-up flags are set only while the Main scene is loaded. Each unlock fires when
            // the level crosses its threshold, so going from 4 to 11 sets both the skill-upgrade
            // and the arena flags but not rune enhance.
            if (oldLevel < leaderData.level.value && Application.loadedLevelName == "Main")
            {
                MainManager.I.leaderOldLevel = oldLevel;
                MainManager.I.leaderLevelUpFlag = true;

                if (oldLevel < 5 && leaderData.level.value >= 5)
                {
                    MainManager.I.unlockSkillUpgradeFlag = true;
                }

                if (oldLevel < 10 && leaderData.level.value >= 10)
                {
                    MainManager.I.unlockArenaFlag = true;
                }

                if (oldLevel < 15 && leaderData.level.value >= 15)
                {
                    MainManager.I.unlockRuneEnhanceFlag = true;
                }
            }
        }
        else if (itemTable.dic.ContainsKey(reward_info.id) == true)
        {
            userInfo.AddItem(reward_info.id, reward_info.count);
        }
    }

    public void GetCountryCode()
    {
        countryCode = AndroidManager.I.Call<string>("GetCountry");
    }

    /// <summary>
    /// A saved "language_code" takes priority. Otherwise an empty country falls back to the device
    /// language, "KR" gives "ko", and any other country gives "en". The choice is only stored once
    /// SaveLanguageCode is called.
    /// </summary>
    public void GetLanguageCode()
    {
        languageCode = PlayerPrefs.GetString("language_code", languageCode);

        if (languageCode == string.Empty)
        {
            if (countryCode == string.Empty)
            {
                languageCode = AndroidManager.I.Call<string>("GetLanguage");
            }
            else if (countryCode == "KR")
            {
                languageCode = "ko";
            }
            else
            {
                languageCode = "en";
            }
        }
    }

    public void SaveLanguageCode()
    {
        PlayerPrefs.SetString("language_code", languageCode);
    }

    /// <summary>
    /// Each call, including every read of the version property, calls the native bridge for the
    /// bundle version.
    /// </summary>
    public string GetVersion()
    {
        string version_ = "1.00.00";

        version_ = AndroidManager.I.Call<string>("GetBundleVersion");

        return version_;
    }

    /// <summary>
    /// Seconds since the game started, scaled by Time.timeScale.
    /// </summary>
    float GetTime()
    {
        return Time.time;
    }

    public void GameExit()
    {
        Application.Quit();
    }

    public void MessageBox(string title_text, string message_text)
    {
        MessageBox(title_text, message_text, null);
    }

    /// <summary>
    /// Routes by scene name: Title and Main have their own managers, and every other scene goes to
    /// GameUIManager.
    /// </summary>
    public void MessageBox(string title_text, string message_text, System.Action ok_action)
    {
        if (Application.loadedLevelName == "Title")
        {
            TitleUIManager.I.MessageBox(title_text, message_text, ok_action);
        }
        else if (Application.loadedLevelName == "Main")
        {
            MainUIManager.I.MessageBox(title_text, message_text, ok_action);
        }
        else
        {
            GameUIManager.I.MessageBox(title_text, message_text, ok_action);
        }
    }

    public void MessageBox(string title_text, string message_text, System.Action yes_action, System.Action no_action)
    {
        if (Application.loadedLevelName == "Title")
        {
            TitleUIManager.I.MessageBox(title_text, message_text, yes_action, no_action);
        }
        else if (Application.loadedLevelName == "Main")
        {
            MainUIManager.I.MessageBox(title_text, message_text, yes_action, no_action);
        }
        else
        {
            GameUIManager.I.MessageBox(title_text, message_text, yes_action, no_action);
        }
    }

    /// <summary>
    /// Only the four named scenes respond. In any other scene, such as "Bridge", the call does
    /// nothing.
    /// </summary>
    public void WaitMessage(bool enable_)
    {
        if (Application.loadedLevelName == "Title")
        {
            TitleUIManager.I.WaitMessage(enable_);
        }
        else if (Application.loadedLevelName == "Main")
        {
            MainUIManager.I.WaitMessage(enable_);
        }
        else if (Application.loadedLevelName == "Stage")
        {
            GameUIManager.I.WaitMessage(enable_);
        }
        else if (Application.loadedLevelName == "Arena")
        {
            GameUIManager.I.WaitMessage(enable_);
        }
    }

    public void Log(object log_)
    {
        AndroidManager.I.Call("Log", "108Monsters", log_.ToString());
    }

    /// <summary>
    /// Loads the "Bridge" scene and tells BridgeManager which scene to go to next.
    /// </summary>
    public void LoadLevelBridge(string level_name)
    {
        BridgeManager.SetNextLevel(level_name);
        LoadLevel("Bridge");
    }

    public void LoadLevel(string level_name)
    {
        // Leaving Main saves a copy of the dialog flags in dlgLogBackupDic.
        if (Application.loadedLevelName == "Main")
        {
            Main.I.dlgLogBackupDic.Clear();

            foreach (KeyValuePair<string, bool> kvp in dlgLogDic)
            {
                Main.I.dlgLogBackupDic.Add(kvp.Key, kvp.Value);
            }
        }
        else if (Application.loadedLevelName == "Stage")
        {
            // Leaving Stage with a tutorial step from 501 to 599 sets it back to 500, e.g. 530
            // becomes 500, while 500 and 600 stay as they are.
            if (Main.I.userInfo.clientOption.basicTutorialStep > 500
                && Main.I.userInfo.clientOption.basicTutorialStep < 600)
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 500;
            }
        }

        WaitMessage(true);

        // Started by name, so it can also be stopped by name.
        StartCoroutine("LoadLevelCoroutine", level_name);
    }

    /// <summary>
    /// The new scene replaces the current one once the async load completes; this object stays
    /// because of DontDestroyOnLoad.
    /// </summary>
    IEnumerator LoadLevelCoroutine(string level_name)
    {
        AsyncOperation operation = Application.LoadLevelAsync(level_name);

        yield return operation;
    }

    // in-app functions
    void OnInAppInit(string data_)
    {
        string[] str_array = data_.Split('!');

        for (int i = 0; i < str_array.Length; i += 2)
        {
            string id = str_array[i];
            string price = str_array[i + 1];

            if (inAppInfoList.dic.ContainsKey(id) == false)
                continue;

            if (price.Equals("unkown") == true)
                continue;

            inAppInfoList.dic[id].SetPriceText(price);
        }
    }

    /// <summary>
    /// Fields split on '!': result, product id, order id, base64 signature, base64 signed data.
    /// Result 2 is handled like 1 and is passed on as the flag.
    /// </summary>
    void OnConsumeFinished(string data_)
    {
        // 구매 성공(결제 성공) :    1
        // 구매 도중 취소        :    0
        // 구매 도중 에러 발생   :   -1

        string[] str_array = data_.Split('!');

        int result = int.Parse(str_array[0]);

        if (result == 1 || result == 2)
        {
            string in_app_id = str_array[1];
            string in_app_order_Id = str_array[2];

            if (Application.platform == RuntimePlatform.Android)
            {
                // Base64 text must have a length that is a multiple of 4. Checking first logs the
                // case and returns before FromBase64String would throw.
                if (str_array[4].Length % 4 != 0)
                {
                    NetworkManager.I.SaveLog(userInfo.userKey, userInfo.userUniqueId, LogType.IN_APP, "In-App hacking1 - OS Type[" + 0 + "] InAppID[" + in_app_id + "] OrderID[" + in_app_order_Id + "]");
                    return;
                }

                string modelString =
                "nFA37LPDUGK9qJnDJFL1jykAu5thPTYTIl77IUgr9xec9D0bHExif5QGIs7GpFbUBRa+BwF01OHonC6Lm04R+90zrWuFAasLU4DccdgOlfMuiVm8UMGnYgo3HGk/8N5iKmGIE6n63yfwSlaPTZpX8K3/+5DExpfICS+J0aNpGQhJ+lXHQopoVmrRdq/C9Fi6u+NeG1lSEw7PzNxs7ZblR0LzZ8PUhgtHPT2ovpcqUyAWXrMxPoiwGVpZjeUnq65mzCj6LeffgoC9hfPybgI70x/QPo4GXWGhgiBHXPNClanGcWr4eAPbxpVw7GDXpcZm20N7xyiTwTr6dkQk20Vz+Q==";
                string exponentString = "AQAB";

                byte[] signature = System.Convert.FromBase64String(str_array[3]);
                byte[] data = System.Convert.FromBase64String(str_array[4]);

                byte[] modulusBinary = System.Convert.FromBase64String(modelString);
                byte[] exponentBinary = System.Convert.FromBase64String(exponentString);

                // Builds an RSA public key from the built-in modulus and exponent and checks the
                // SHA-1 signature over the decoded data. A failed check logs and stops before
                // anything is credited.
                RSAParameters parameter = new RSAParameters();

                parameter.Modulus = modulusBinary;
                parameter.Exponent = exponentBinary;

                RSACryptoServiceProvider rsaService = new RSACryptoServiceProvider();

                rsaService.ImportParameters(parameter);

                if (rsaService.VerifyData(signature, "SHA1", data) == false)
                {
                    NetworkManager.I.SaveLog(userInfo.userKey, userInfo.userUniqueId, LogType.IN_APP, "In-App hacking2 - OS Type[" + 0 + "] InAppID[" + in_app_id + "] OrderID[" + in_app_order_Id + "]");
                    return;
                }
            }

            // Only reached on non-Android platforms or after the signature check has passed.
            PurchaseDiamond(in_app_id, in_app_order_Id, result);

            NetworkManager.I.SaveLog(userInfo.userKey, userInfo.userUniqueId, LogType.IN_APP, "In-App succeed - OS Type[" + 0 + "] InAppID[" + in_app_id + "] OrderID[" + in_app_order_Id + "]");
        }
        else if (result == 0)
        {
            NetworkManager.I.SaveLog(userInfo.userKey, userInfo.userUniqueId, LogType.IN_APP, "In-App canceled - OS Type[" + 0 + "]");
        }
        else
        {
            NetworkManager.I.SaveLog(userInfo.userKey, userInfo.userUniqueId, LogType.IN_APP, "In-App error - OS Type[" + 0 + "]");
        }
    }

    /// <summary>
    /// Unknown product ids are ignored. The entry's type picks the server call: 0 goes to
    /// PurchaseMonthly108Mon, 1 to PurchaseDiamond, 2 to PurchaseFirstBuyDiamond, and other values
    /// send nothing.
    /// </summary>
    public void PurchaseDiamond(string in_app_id, string in_app_order_Id, int flag_)
    {
        if (inAppInfoList.dic.ContainsKey(in_app_id) == false)
            return;

        InAppInfo inAppInfo = inAppInfoList.dic[in_app_id];

        if (inAppInfo.type == 0)
        {
            NetworkManager.I.PurchaseMonthly108Mon(userInfo.userKey, userInfo.userUniqueId, inAppInfo.price, in_app_order_Id, in_app_id, flag_);
        }
        else if (inAppInfo.type == 1)
        {
            NetworkManager.I.PurchaseDiamond(userInfo.userKey, userInfo.userUniqueId, inAppInfo.price, in_app_order_Id, in_app_id, flag_);
        }
        else if (inAppInfo.type == 2)
        {
            NetworkManager.I.PurchaseFirstBuyDiamond(userInfo.userKey, userInfo.userUniqueId, inAppInfo.price, in_app_order_Id, in_app_id, flag_);
        }
    }   
}
