/*
 * Connects the main scene's UI to the game state. It holds references to dialogs, windows, buttons
 * and labels, offers them through a find-or-create singleton, and sends button clicks to dialogs,
 * NetworkManager or MainMap. On Start it clears the open-dialog log and, when gameType is not
 * NONE, reopens the hero, stage and arena dialogs recorded in the backup log, then clears that
 * log. Each frame it refreshes the chapter buttons, arena lock, new-item icons and level and
 * currency labels from Main.I.userInfo. An escape click opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class MainUIManager : EscapeKeyProcess
{
    // 다이얼로그
    public UIDialogBase gameExitDlg             = null;
    public UIStageInfoDlg stageInfoDlg          = null;
    public UIStageStartDlg stageStartDlg        = null;
    public UISweepResultDlg sweepResultDlg      = null;
    public UIArenaInfoDlg arenaInfoDlg          = null;
    public UIArenaDefenceDlg arenaDefenceDlg    = null;
    public UIArenaStartDlg arenaStartDlg        = null;
    public UIArenaRecordInfoDlg arenaRecordInfoDlg = null;
    public UIHeroListDlg heroListDlg            = null;
    public UIHeroStateInfoDlg heroStateInfoDlg  = null;
    public UIHeroInfoDlg heroInfoDlg            = null;
    public UIQuestDlg questDlg                  = null;
    public UIInventoryDlg inventoryDlg          = null;
    public UIUseExpPotionDlg useExpPotionDlg    = null;
    public UIRuneEquipDlg runeEquipDlg          = null;
    public UIRuneCombineDlg runeCombineDlg      = null;
    public UIRuneCombineResultDlg runeCombineResultDlg = null;
    public UIRuneEnhanceDlg runeEnhanceDlg      = null;
    public UIRuneInfoDlg runeInfoDlg            = null;
    public UIItemSellDlg itemSellDlg            = null;
    public UIMailDlg mailDlg                    = null;
    public UISignInRewardDlg signInRewardDlg    = null;
    public UIUserInfoDlg userInfoDlg            = null;
    public UINicknameDlg nicknameDlg            = null;
    public UIAccountResetDlg accountResetDlg    = null;
    public UIMeatShopDlg meatShopDlg            = null;
    public UISweepTicketShopDlg sweepTicketShopDlg  = null;
    public UIShopDlg shopDlg                    = null;
    public UIHeroTreasureDlg heroTreasureDlg    = null;
    public UIInitPlayCountDlg initPlayCountDlg  = null;
    public UILeaderLevelUpDlg leaderLevelUpDlg  = null;
    public UIUnlockDlg unlockDlg                = null;
    public UIHeroTreasureResultDlg heroTreasureResultDlg = null;
    public UIRewardDlg rewardDlg                = null;
    public UINewHeroDlg newHeroDlg              = null;
    public UIMessageBoxDlg messageBoxDlg        = null;
    public UICommandDlg commandDlg              = null;

    // 윈도우
    public UIGooglePlayWindow googlePlayWindow  = null;
    public UIOpponentInfoWindow opponentInfoWindow  = null;
    public UIItemInfoWindow itemInfoWindow      = null;
    public UIInfoWindow infoWindow              = null;

    // UI
    public UIStringTableText chapterNameText    = null;
    public UIChapterName chapterName            = null;
    public UIWaitMessage waitMessage            = null;

    // 기타
    public GameObject comingSoon                = null;

    // UI 캔버스
    public GameObject uiRoot                    = null;

    // 버튼
    public Button prevChapterButton               = null;
    public Button nextChapterButton               = null;
    public Button googlePlayButton                = null;
    public Button arenaButton                     = null;
    public Button arenaLockButton                 = null;

    // 유아이
    public Image userPhoto;
    public Image expGauge;
    public Image normalChapterImage;
    public Image eliteChapterImage;
    public Image[] newIcon;

    // 레이블
    public Text levelText = null;
    public Text expText = null;
    public Text nicknameText = null;
    public Text goldText = null;
    public Text diamondText = null;
    public Text meatText = null;

    // 프로퍼티
    // ------------------------------------------------------------------------

    // 싱글턴 인스턴스 반환
    public static MainUIManager I
    {
        get { return GetInstance(); }
    }

    // 시스템
    // ------------------------------------------------------------------------

    static MainUIManager _instance;

    // 싱글턴 인스턴스 반환
    static MainUIManager GetInstance()
    {
        GameObject obj = GameObject.Find("MainUIManager");
        if (null != obj)
        {
            _instance = obj.GetComponent<MainUIManager>();
        }
        else
        {
            _instance = new GameObject("MainUIManager").AddComponent<MainUIManager>();
        }
        return _instance;
    }

    protected override void Start()
    {
        // The dialogs to reopen are found by GameObject name in dlgLogBackupDic. The hero and
        // stage dialogs reopen with ids held in their own static fields.
        Main.I.dlgLogDic.Clear();
        if (GameType.NONE != Main.I.gameType)
        {
            if (Main.I.dlgLogBackupDic.ContainsKey(heroListDlg.name))
                heroListDlg.Enable(true, true);
            if (Main.I.dlgLogBackupDic.ContainsKey(heroStateInfoDlg.name))
                heroStateInfoDlg.Enable(true, true, UIHeroStateInfoDlg.heroId);
            if (Main.I.dlgLogBackupDic.ContainsKey(heroInfoDlg.name))
                heroInfoDlg.Enable(true, true, UIHeroInfoDlg.heroId);
            if (Main.I.dlgLogBackupDic.ContainsKey(stageInfoDlg.name))
                stageInfoDlg.Enable(true, true, UIStageInfoDlg.stageId);
			if (Main.I.dlgLogBackupDic.ContainsKey(arenaInfoDlg.name))
				arenaInfoDlg.Enable(true, true);
        }
        Main.I.dlgLogBackupDic.Clear();

        // The Google Play button is shown only if Play Games is already signed in when the scene
        // starts.
        googlePlayButton.gameObject.SetActive(PlayGamesPlatform.Instance.IsAuthenticated());

        // The nickname colour shows which server is in use: white for one fixed address, cyan for
        // any other.
        if (NetworkManager.serverAdress.Equals("http://203.0.113.10/"))
        {
            nicknameText.color = Color.white;
        }
        else
        {
            nicknameText.color = Color.cyan;
        }
    }

    protected override void Update()
    {
        base.Update();

        // The camera x is compared with the two ends of the chapter, which lie half a screen in
        // from 0 and from 2048.
        Vector3 camera_pos = Camera.main.transform.position;
        float half = Util.SCREEN_WIDTH / 2.0f;

        // 챕터 정보
        ChapterTable.ChapterData chapter_data = Main.I.chapterTable.dic[MainManager.I.mainMap.chapter.chapterId];

        // 레벨 정보
        HeroTable.HeroData hero_data                = Main.I.heroTable.dic[(int)CharacterIndex.HERO];
        UserInfo.UserHeroData user_hero_data        = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];

        // UI 업데이트
        comingSoon.SetActive(chapter_data.open == 0);
        // && binds tighter than ||, so the button is enabled when nothing is scrolling and either
        // the camera is more than 5 units from the chapter's left end, or a previous chapter
        // exists and basicTutorialStep is 500 or more. For example, a camera at 1408 with half 640
        // is 768 away, so the button is enabled even in the first chapter.
        prevChapterButton.interactable  = (!MainManager.I.mainMap.IsScroll() && (!MainManager.I.mainMap.IsFirstChapter() && Main.I.userInfo.clientOption.basicTutorialStep >= 500 || Mathf.Abs(camera_pos.x - half) > 5.0f));
        // Mirrors the previous-chapter rule, measured against the right end at 2048 - half.
        nextChapterButton.interactable  = (!MainManager.I.mainMap.IsScroll() && (!MainManager.I.mainMap.IsLastChapter() && Main.I.userInfo.clientOption.basicTutorialStep >= 500 || Mathf.Abs(camera_pos.x - (2048.0f - half)) > 5.0f));

        // The arena unlocks at hero level 10. Below that, the lock button is shown instead.
        if (user_hero_data.level.value >= 10)
        {
            arenaButton.interactable            = true;
            arenaLockButton.gameObject.SetActive(false);
        }
        else
        {
            arenaButton.interactable            = false;
            arenaLockButton.gameObject.SetActive(true);
        }

        userPhoto.sprite                            = UserImageManager.I.GetSprite(Main.I.userInfo.userUniqueId, Main.I.userInfo.photoUrl);
        // Shows the fraction of the current level's exp requirement; for example, 150 of 600 gives
        // 0.25.
        expGauge.fillAmount                         = (float)user_hero_data.exp.value / (float)hero_data.statDic[user_hero_data.level.value].exp;
        // Each icon slot is fixed by index, and slot 2 is always off.
        newIcon[0].enabled                          = (Main.I.userInfo.newHeroHire || Main.I.userInfo.newEnableHeroEvolution);
        newIcon[1].enabled                          = (Main.I.userInfo.newCompleteDailyMission || Main.I.userInfo.newCompleteQuest);
        newIcon[2].enabled                          = false;
        newIcon[3].enabled                          = Main.I.userInfo.newHeroTreasureFree;
        newIcon[4].enabled                          = Main.I.userInfo.newMail;
        newIcon[5].enabled                          = Main.I.userInfo.newArenaRecord;

        levelText.text                              = "Lv. <color=yellow>" + user_hero_data.level.value.ToString() + "</color>";
        // At level 30 with a full exp bar, a string table text replaces the exp numbers.
        if (user_hero_data.level.value == 30 && user_hero_data.exp.value == hero_data.statDic[user_hero_data.level.value].exp)
        {
            expText.text                            = Main.I.stringTable.dic[40].text;
        }
        else
        {
            // The "#,##0" format adds group separators, so 12345 becomes 12,345.
            expText.text                            = user_hero_data.exp.value.ToString("#,##0") + "/" + hero_data.statDic[user_hero_data.level.value].exp.ToString("#,##0");
        }
        nicknameText.text                           = Main.I.userInfo.nickname;
        goldText.text                               = Main.I.userInfo.gold.value.ToString("#,##0");
        diamondText.text                            = Main.I.userInfo.diamond.value.ToString("#,##0");
        // Meat at or above its maximum is coloured cyan with rich text.
        if (Main.I.userInfo.meat.value < Main.I.userInfo.maxMeat.value)
        {
            meatText.text                           = Main.I.userInfo.meat.value.ToString("#,##0") + "/" + Main.I.userInfo.maxMeat.value.ToString("#,##0");
        }
        else
        {
            meatText.text                           = "<color=cyan>" + Main.I.userInfo.meat.value.ToString("#,##0") + "</color>/" + Main.I.userInfo.maxMeat.value.ToString("#,##0");
        }
    }

    protected void OnDestroy()
    {
        _instance = null;
    }

    protected override void OnEscapeClick()
    {
        gameExitDlg.Enable(true);
    }
    // ------------------------------------------------------------------------
    // 기능
    // ------------------------------------------------------------------------

    // 버튼 클릭
    public void OnUserInfoBtnClick()
    {
        userInfoDlg.Enable(true, UIUserInfoDlg.Tab.ACCOUNT);
    }

    public void OnGoldPurchaseBtnClick()
    {
        // Closes the meat shop first so that only one shop dialog is shown.
        if (meatShopDlg.IsActive())
        {
            meatShopDlg.Enable(false, true);
        }
        shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
    }

    public void OnDiamondPurchaseBtnClick()
    {
        if (meatShopDlg.IsActive())
        {
            meatShopDlg.Enable(false, true);
        }
        shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    public void OnMeatPurchaseBtnClick()
    {
        // Does nothing if the meat shop is already open. Otherwise it closes the general shop
        // first.
        if (meatShopDlg.IsActive())
            return;

        if (shopDlg.IsActive())
            shopDlg.Enable(false, true);

        meatShopDlg.Enable(true);
    }

    public void OnNormalBtnClick()
    {
        if (ChapterType.NORMAL == Main.I.chapterTable.dic[Main.I.currentChapterId].type)
            return;

        // The normal chapter id is the elite id minus 1. The elite handler below adds 1 to go the
        // other way.
        MainManager.I.mainMap.SetChapter(Main.I.currentChapterId - 1);
        chapterName.Enable(true);

        // Swaps the tab images: the selected tab goes to y 0 and the other is raised to 60.
        Vector3 normal_pos  = normalChapterImage.GetComponent<RectTransform>().anchoredPosition3D;
        Vector3 elite_pos   = eliteChapterImage.GetComponent<RectTransform>().anchoredPosition3D;
        normal_pos.y        = 0.0f;
        elite_pos.y         = 60.0f;

        normalChapterImage.GetComponent<RectTransform>().anchoredPosition3D = normal_pos;
        eliteChapterImage.GetComponent<RectTransform>().anchoredPosition3D  = elite_pos;
    }

    public void OnEliteBtnClick()
    {
        if (ChapterType.ELITE == Main.I.chapterTable.dic[Main.I.currentChapterId].type)
            return;

        int stage_id = Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL];
        // Elite mode opens only if the furthest normal stage belongs to a chapter after that of
        // stage 700011. Otherwise an info message is shown.
        if (Main.I.stageTable.dic[stage_id].chapterId > Main.I.stageTable.dic[700011].chapterId)
        {
            MainManager.I.mainMap.SetChapter(Main.I.currentChapterId + 1);
            chapterName.Enable(true);

            Vector3 normal_pos  = normalChapterImage.GetComponent<RectTransform>().anchoredPosition3D;
            Vector3 elite_pos   = eliteChapterImage.GetComponent<RectTransform>().anchoredPosition3D;
            normal_pos.y        = 60.0f;
            elite_pos.y         = 0.0f;

            normalChapterImage.GetComponent<RectTransform>().anchoredPosition3D = normal_pos;
            eliteChapterImage.GetComponent<RectTransform>().anchoredPosition3D  = elite_pos;
        }
        else
        {
            infoWindow.Enable(true, Main.I.stringTable.dic[507].text, 0.0f, 0.0f);
        }
    }

    public void OnOptionBtnClick()
    {
        userInfoDlg.Enable(true, UIUserInfoDlg.Tab.OPTION);
    }

    public void OnGooglePlayBtnClick()
    {
        googlePlayWindow.Enable(true);
    }

    public void OnHeroBtnClick()
    {
        heroListDlg.Enable(true);
    }

    public void OnQuestBtnClick()
    {
        questDlg.Enable(true);
    }

    public void OnInventoryBtnClick()
    {
        inventoryDlg.Enable(true);
    }

    public void OnShopBtnClick()
    {
        shopDlg.Enable(true, UIShopDlg.Tab.TREASURE);
    }

    public void OnMailBtnClick()
    {
        mailDlg.Enable(true);
    }

    public void OnArenaBtnClick()
    {
        // Only sends the arena request. Nothing is opened here; what follows depends on the reply
        // handling.
        NetworkManager.I.GetArenaUserInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, ArenaInfoType.STAGE_SCENE);
    }

    public void OnArenaLockBtnClick()
    {
        infoWindow.Enable(true, Main.I.stringTable.dic[508].text, 0.0f, 0.0f);
    }

    public void OnPrevChapterBtnClick()
    {
        Vector3 camera_pos  = Camera.main.transform.position;
        float half          = Util.SCREEN_WIDTH / 2.0f;

        // A click first scrolls to the chapter's left end if the camera is more than 5 units away
        // from it. Only a click made from there switches to the previous chapter.
        if (Mathf.Abs(camera_pos.x - half) > 5.0f)
        {
            MainManager.I.mainMap.CameraMoveFront();
        }
        else
        {
            MainManager.I.mainMap.PrevChapter();
        }
    }

    public void OnNextChapterBtnClick()
    {
        Vector3 camera_pos  = Camera.main.transform.position;
        float half          = Util.SCREEN_WIDTH / 2.0f;

        // Mirrors the previous-chapter button, measured against the right end at 2048 - half.
        if (Mathf.Abs(camera_pos.x - (2048.0f - half)) > 5.0f)
        {
            MainManager.I.mainMap.CameraMoveBack();
        }
        else
        {
            MainManager.I.mainMap.NextChapter();
        }
    }

    public void OnCommandBtnClick()
    {
        commandDlg.Enable(true);
    }

    public void WaitMessage(bool enable_)
    {
        waitMessage.Enable(enable_);
    }

    public void MessageBox(string title_text, string message_text, System.Action yes_action, System.Action no_action)
    {
        // The two-button and one-button forms both pass their arguments to the same message box
        // dialog.
        messageBoxDlg.Enable(title_text, message_text, yes_action, no_action);
    }

    public void MessageBox(string title_text, string message_text, System.Action ok_action)
    {
        messageBoxDlg.Enable(title_text, message_text, ok_action);
    }
}
