/*
 * Drives the world map and the tutorials across the Main and Stage scenes. It sends taps, touches,
 * drags and key presses through Play and EngineLoop, and checks the map, dialogs and server
 * account. State is set up by writing the in-process server's account and reloading it with "get
 * user info", or by a setup callback passed to Play.EnterMain. Tutorial tests advance by waiting
 * for the client's tutorial step counters, then tapping what the step expects. A tap sent before a
 * step is reached may land on a dialog that is not yet live. Turn and Next wrap the repeated waits
 * for chapter scrolls and tutorial messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// World map, stage info, tutorials, level-up and unlock notices, driven by the taps a user
// sends on the Main scene's objects.
public class MapTests
{
    static UserInfo User { get { return Main.I.userInfo; } }
    /// <summary>
    /// Finds the server account whose unique id matches the client's current user, so edits made to
    /// it reach this player.
    /// </summary>
    static GameServer.Account Account { get { return Play.Server.accounts.Find(a => a.userUniqueId == User.userUniqueId); } }

    [Fact]
    public void ChaptersBrowseInPairsEliteOpensAfterChapter1AndTheSecondChapterPlays()
    {
        Play.EnterMap("map-chapters");
        // A new account starts on chapter 600000.
        Assert.Equal(600000, Main.I.currentChapterId);

        Play.Tap("MainUIManager", "OnEliteBtnClick");
        // Before chapter 1 is cleared the elite button only shows the info window with 507 and
        // leaves the chapter as it was.
        Assert.True(MainUIManager.I.infoWindow.gameObject.activeSelf);
        Assert.Equal(Main.I.stringTable.dic[507].text, MainUIManager.I.infoWindow.messageText.text);
        Assert.Equal(600000, Main.I.currentChapterId);

        // A finger dragged to the left across the map scrolls it to the right; prev scrolls back to its start.
        EngineLoop.Drag(1000, 600, 400, 600);
        EngineLoop.Run(2);
        Assert.True(Camera.main.transform.position.x > Util.SCREEN_WIDTH / 2f + 300f);
        Play.Tap("MainUIManager", "OnPrevChapterBtnClick");
        Play.Until(() => !MainManager.I.mainMap.IsScroll());
        // The chapter's start puts the camera exactly at half the screen width.
        Assert.Equal(Util.SCREEN_WIDTH / 2f, Camera.main.transform.position.x);
        Assert.Equal(600000, MainManager.I.mainMap.chapter.chapterId);

        // Chapter 1's last stage cleared, the progress is in chapter 2: the elite chapter opens.
        Account.progressNormal = Main.I.stageTable.dic[702130].nextStageId;
        Play.Command("get user info");
        Play.Tap("MainUIManager", "OnEliteBtnClick");
        Assert.Equal(600001, MainManager.I.mainMap.chapter.chapterId);
        Assert.True(MainManager.I.mainMap.chapter.stageIconList.dic[700011].enablePlay);
        Play.OpenStageInfo(700011);
        // EngineLoop.Show returns the visible UI as text; an elite stage's info lists its daily
        // plays, 3 of 3 here.
        Assert.Contains("playCountText: Plays left today : 3/3", EngineLoop.Show());
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => !MainUIManager.I.stageInfoDlg.IsActive());
        Turn("OnNextChapterBtnClick", 601001);
        // Stage 702141 in elite chapter 601001 is not playable yet, since the elite progress is
        // still in its first chapter.
        Assert.False(MainManager.I.mainMap.chapter.stageIconList.dic[702141].enablePlay);
        Play.Tap("MainUIManager", "OnNormalBtnClick");
        Assert.Equal(601000, MainManager.I.mainMap.chapter.chapterId);
        Play.OpenStageInfo(702140);
        Assert.DoesNotContain("playCountText", EngineLoop.Show());  // an elite stage's only
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => !MainUIManager.I.stageInfoDlg.IsActive());
        Turn("OnPrevChapterBtnClick", 600000);
        Turn("OnNextChapterBtnClick", 601000);

        // The last chapter: next scrolls to its end, then is refused.
        Turn("OnNextChapterBtnClick", 601000);
        Play.Tap("MainUIManager", "OnNextChapterBtnClick");
        EngineLoop.Run(1);
        Assert.Equal(601000, Main.I.currentChapterId);
        // On the last chapter the extra tap changes nothing, and the next button stops being
        // interactable.
        Assert.False(MainUIManager.I.nextChapterButton.interactable);
        Play.Tap("MainUIManager", "OnEliteBtnClick");
        Assert.Equal(601001, MainManager.I.mainMap.chapter.chapterId);
        Play.Tap("MainUIManager", "OnNormalBtnClick");
        // Stage 702140 is playable, the stage that the progress set above now points at in normal
        // mode.
        Assert.True(MainManager.I.mainMap.chapter.stageIconList.dic[702140].enablePlay);
        Play.Tap("MainUIManager", "OnPrevChapterBtnClick");
        Play.Until(() => !MainManager.I.mainMap.IsScroll());
        // Play.StartStage is run on 702140, and the test then checks that Play.Errors holds no
        // exception.
        Play.StartStage(702140);
        Assert.DoesNotContain("Exception", Play.Errors.ToString());
    }

    // Taps a chapter arrow (the first tap may only scroll to the chapter's end) till that chapter shows.
    static void Turn(string handler, int chapterId)
    {
        // At most two taps. The loop stops as soon as the chapter shows, so a call that is already
        // on chapterId taps nothing; the assert fails if two taps were not enough.
        for (int i = 0; i < 2 && MainManager.I.mainMap.chapter.chapterId != chapterId; i++)
        {
            Play.Tap("MainUIManager", handler);
            Play.Until(() => !MainManager.I.mainMap.IsScroll());
        }
        Assert.Equal(chapterId, MainManager.I.mainMap.chapter.chapterId);
    }

    [Fact]
    public void StageIconAndContractSourceOpenStageInfo()
    {
        Play.EnterMap("map-stage-info");
        // Stage 700010 is still locked for a new player; touching it must open no info within a
        // second.
        StageIcon locked = MainManager.I.mainMap.chapter.stageIconList.dic[700010];
        Assert.False(locked.enablePlay);
        Play.Touch(locked.gameObject);
        EngineLoop.Run(1);
        Assert.False(MainUIManager.I.stageInfoDlg.IsActive());

        Play.OpenStageInfo(700000);
        Assert.Equal(700000, UIStageInfoDlg.stageId);
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => !MainUIManager.I.stageInfoDlg.IsActive());

        // Hero 11010's contract drops in stage 700000: refused (931) before it is cleared, its info after.
        Play.Tap("MainUIManager", "OnHeroBtnClick");
        // Waits for the hero list to contain 11010's box, since the boxes fill over time.
        Play.Until(() => MainUIManager.I.heroListDlg.IsActive() && MainUIManager.I.heroListDlg.heroInfoBoxList.Any(b => b.heroId == 11010));
        Play.Tap(Play.PathOf(MainUIManager.I.heroListDlg.heroInfoBoxList.First(b => b.heroId == 11010)), "OnBtnClick");
        Play.Until(() => MainUIManager.I.heroInfoDlg.IsActive());
        // The route box's path is kept, so the same route can be tapped again after the reload
        // below.
        string route = Play.PathOf(MainUIManager.I.heroInfoDlg.contractObtainRouteBox[0]);
        Assert.Equal(700000, MainUIManager.I.heroInfoDlg.contractObtainRouteBox[0].stageId);
        Play.Tap(route, "OnContractObtainRouteBtnClick");
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        Assert.Equal(Main.I.stringTable.dic[931].text, MainUIManager.I.messageBoxDlg.messageText.text);
        // While the stage has no record, the route only shows 931 and no stage info opens.
        Assert.False(MainUIManager.I.stageInfoDlg.IsActive());
        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");

        // A server record with stars for 700000 marks it cleared; after the reload the same route
        // opens its info.
        Account.stages[700000] = new GameServer.StageRecord { id = 700000, star = 2 };
        Play.Command("get user info");
        Play.Tap(route, "OnContractObtainRouteBtnClick");
        Play.Until(() => MainUIManager.I.stageInfoDlg.IsActive());
        Assert.Equal(700000, UIStageInfoDlg.stageId);
    }

    [Fact]
    public void BasicTutorialLeadsANewPlayerThroughTheFirstStageBackToMain()
    {
        // seed 2 rolls the leader a pace the camera could not follow when he kept his distance to himself
        Play.EnterMain("map-basic-tutorial", false, null, 2);
        // A new account begins with the nickname dialog, which must finish animating before its
        // input is set.
        Play.Until(() => MainUIManager.I.nicknameDlg.IsActive() && !MainUIManager.I.nicknameDlg.isAnimation);
        MainUIManager.I.nicknameDlg.inputField.text = "MapTutee";
        Play.Tap("MainUIManager/nicknameDlg", "OnOkBtnClick");

        UITutorialMessage message = TutorialManager.I.tutorialMessage;
        Play.Until(() => message.IsActive());
        // The tutorial opens with string 400030, then 400000, each advanced by its next button.
        Assert.Equal(Main.I.stringTable.dic[400030].text, message.messageText.text);
        Play.Tap("TutorialManager/tutorialMessage", "OnNextBtnClick");
        Assert.Equal(Main.I.stringTable.dic[400000].text, message.messageText.text);
        Play.Tap("TutorialManager/tutorialMessage", "OnNextBtnClick");

        // The finger points at the first stage, then at the info's next button, then at the start button.
        Play.Until(() => User.clientOption.basicTutorialStep == 3 && TutorialManager.I.tutorialFinger.activeSelf);
        Play.Touch(MainManager.I.mainMap.chapter.stageIconList.dic[700000].gameObject);
        Play.Until(() => User.clientOption.basicTutorialStep == 4);
        Assert.True(TutorialManager.I.uiTutorialFinger.activeSelf);
        Assert.True(MainUIManager.I.stageInfoDlg.nextButton.interactable);
        Play.Tap("MainUIManager/stageInfoDlg", "OnNextBtnClick");
        Play.Until(() => User.clientOption.basicTutorialStep == 5);
        Play.Tap("MainUIManager/stageStartDlg", "OnStartButtonClick");
        // Starting the stage loads the Stage scene, where the tutorial continues at step 6.
        Play.Until(() => Application.loadedLevelName == "Stage" && User.clientOption.basicTutorialStep == 6);
        Next(400001, 400002);
        Next(400003);
        Assert.Equal(8, User.clientOption.basicTutorialStep);
        // Step 8 waits for a touch on the stage's touch area.
        Play.Touch(GameManager.I.GetComponent<StageManager>().touchRect.gameObject);
        Play.Until(() => User.clientOption.basicTutorialStep == 9);
        Next(400005);
        Play.Tap("GameUIManager/skillButton_0", "OnClick");
        Play.Until(() => User.clientOption.basicTutorialStep == 11);
        Next(400006);
        Next(400007);
        // These clones are touched in the order the tutorial expects, each one advancing its step.
        Play.Touch(GameObject.Find("Object_60000(Clone)"));
        Play.Until(() => User.clientOption.basicTutorialStep == 14);
        Next(400008);
        Play.Touch(GameObject.Find("Object_60002(Clone)"));
        Play.Until(() => User.clientOption.basicTutorialStep == 16);
        Next(400009, 400010);
        Play.Touch(GameObject.Find("Object_60001(Clone)"));
        Play.Until(() => User.clientOption.basicTutorialStep == 18);
        Next(400011);
        Play.Until(() => User.clientOption.basicTutorialStep == 19 && GameUIManager.I.potionButton.interactable);
        Play.Tap("GameUIManager", "Potion");
        // The potion tap ends the stage; the wait allows 120 s for the clear and the server reply
        // that saves step 100.
        Play.Until(() => User.clientOption.basicTutorialStep == 100 && !NetworkManager.I.IsWaitingReply(), 120f);
        // Exactly one potion is used, the one the tutorial asked for.
        Assert.Equal(1, GameManager.I.usePotion.value);
        Assert.True(Account.stages[700000].star > 0);
        // The server's saved client option must begin with "!1!100!".
        Assert.StartsWith("!1!100!", Account.clientOption);

        // The clear dialog's exit leads back to Main, where the next chapter of the tutorial (the shop) begins.
        Play.Tap("GameUIManager/stageClearDlg", "OnExitButtonClick");
        // Leaving the clear dialog returns to Main, where the step goes on to 101.
        Play.Until(() => Application.loadedLevelName == "Main" && User.clientOption.basicTutorialStep == 101);
        Play.Until(() => TutorialManager.I.tutorialMessage.IsActive() && TutorialManager.I.tutorialMessage.messageText.text == Main.I.stringTable.dic[400012].text);
    }

    // Waits for the tutorial's message box to show these texts in turn, tapping next on each.
    static void Next(params int[] stringIds)
    {
        foreach (int id in stringIds)
        {
            // Waits up to 60 s for each text, since some messages follow scene loads or battle
            // events.
            Play.Until(() => TutorialManager.I.tutorialMessage.IsActive() && TutorialManager.I.tutorialMessage.messageText.text == Main.I.stringTable.dic[id].text, 60f);
            Play.Tap("TutorialManager/tutorialMessage", "OnNextBtnClick");
        }
    }

    // The level-15 tutorial: the quest button, the quest tab, the leader-level quest claimed (its next one follows).
    [Fact]
    public void LevelTutorialLeadsALevel15LeaderToClaimTheLeaderLevelQuest()
    {
        Play.EnterMap("map-level-tutorial");
        // Level 15 and this client option are written on the server before the reload, which makes
        // the level tutorial begin.
        Account.Hero(10000).level = 15;
        Account.clientOption = "!1!700!100!100";
        Play.Command("get user info");
        Next(400029, 400031);
        Assert.Equal(102, User.clientOption.levelTutorialStep);
        Play.Tap("MainUIManager", "OnQuestBtnClick");
        Play.Until(() => User.clientOption.levelTutorialStep == 103);
        EngineLoop.Run(1);  // the daily missions' boxes fill the first tab, one a frame
        Play.Tap("MainUIManager/questDlg/tabToggle_1", "set_isOn", "true");
        Play.Tap("MainUIManager/questDlg", "OnTabChange", "1");
        Play.Until(() => User.clientOption.levelTutorialStep == 104);
        // The leader-level quest box is found by its quest type, not by its place in the list.
        Play.Tap(Play.PathOf(MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.LEADER_LEVEL]), "OnAcceptBtnClick");
        Play.Until(() => MainUIManager.I.rewardDlg.IsActive() && !MainUIManager.I.rewardDlg.isAnimation);
        // After the claim the leader-level quest entry holds id 7, the next quest in that line.
        Assert.Equal(7, User.userQuestDataList.dic[QuestType.LEADER_LEVEL].id);
        Play.Tap("MainUIManager/rewardDlg", "OnOkBtnClick");
        Play.Until(() => User.clientOption.levelTutorialStep == 106);
        // Closing the quest dialog ends the tutorial at step 200, which the server saves into the
        // client option.
        Play.Tap("MainUIManager/questDlg", "Enable", "false");
        Play.Until(() => User.clientOption.levelTutorialStep == 200 && !NetworkManager.I.IsWaitingReply());
        Assert.Equal("!1!700!200!100", Account.clientOption);
    }

    // After the shop: the second stage with three heroes, where a touch on the boss's stroke goes on and blocks it; the quest
    // claimed gives a rune, which the next chapter equips on the leader.
    [Fact]
    public void SecondStageQuestAndRuneTutorialsFollowTheShop()
    {
        // The callback edits the server account before entering. It sets the tutorial option,
        // clears 700000 with three stars, moves progress to 700010 and hires two heroes, so the
        // team dialog has three to pick.
        Play.EnterMain("map-later-tutorials", true, a =>
        {
            a.clientOption = "!1!200!0!0";
            a.stages[700000] = new GameServer.StageRecord { id = 700000, star = 3 };
            a.progressNormal = 700010;
            a.Hero(11010).hire = a.Hero(12010).hire = 1;
        });
        Next(400014);
        // The stage icon's mouse-up handler is called directly, as a tap on it would.
        Play.Tap(Play.PathOf(MainManager.I.mainMap.chapter.stageIconList.dic[700010]), "OnMouseUpAsButton");
        Play.Until(() => User.clientOption.basicTutorialStep == 203);
        Play.Tap("MainUIManager/stageInfoDlg", "OnNextBtnClick");
        EngineLoop.Run(1);  // the team dialog's hero icons come one a frame
        Next(400015);
        // Icons 1 and 2 are the two hired heroes beside the leader; each pick advances a step.
        Play.Tap(Play.PathOf(MainUIManager.I.stageStartDlg.heroIconList[1]), "Select");
        Play.Until(() => User.clientOption.basicTutorialStep == 205);
        Play.Tap(Play.PathOf(MainUIManager.I.stageStartDlg.heroIconList[2]), "Select");
        Play.Until(() => User.clientOption.basicTutorialStep == 206);
        Play.Tap("MainUIManager/stageStartDlg", "OnStartButtonClick");
        // Loading the stage and reaching step 211 may take up to 60 s.
        Play.Until(() => Application.loadedLevelName == "Stage" && User.clientOption.basicTutorialStep == 211, 60);
        Next(400016, 400017, 400018);
        // The boss's stroke object is where the tutorial finger must point.
        GameObject stroke = GameManager.I.GetComponent<StageManager>().nearMonster.GetComponent<BossBase_StrokeAttack>().skillObject;
        Assert.Equal(stroke.transform.position, TutorialManager.I.tutorialFinger.transform.position);
        // The stroke's world position is turned into screen pixels, since EngineLoop.Touch takes
        // screen coordinates.
        Vector3 at = Camera.main.WorldToScreenPoint(stroke.transform.position);
        EngineLoop.Touch(at.x, at.y);
        EngineLoop.Run(0.1f);
        Assert.Equal(213, User.clientOption.basicTutorialStep);
        // then taps on the field, and on each stroke that comes
        for (int i = 0; i < 3000 && GameManager.I.gameState == GameManager.GameState.PLAY; i++)
        {
            // The stroke is touched when the touch sign is showing, and otherwise the field at
            // (640, 300).
            at = GameUIManager.I.touchSign.activeSelf ? Camera.main.WorldToScreenPoint(stroke.transform.position) : new Vector3(640, 300);
            EngineLoop.Touch(at.x, at.y);
            EngineLoop.Run(0.1f);
        }
        // The clear reply must save step 300 before the clear dialog's exit is used.
        Play.Until(() => User.clientOption.basicTutorialStep == 300 && !NetworkManager.I.IsWaitingReply(), 60);
        Play.Tap("GameUIManager/stageClearDlg", "OnExitButtonClick");

        Play.Until(() => Application.loadedLevelName == "Main" && User.clientOption.basicTutorialStep == 301, 60);
        Next(400019);
        Play.Tap("MainUIManager", "OnQuestBtnClick");
        Play.Until(() => User.clientOption.basicTutorialStep == 303);
        EngineLoop.Run(1);
        Play.Tap("MainUIManager/questDlg/tabToggle_1", "set_isOn", "true");
        Play.Tap("MainUIManager/questDlg", "OnTabChange", "1");
        Play.Until(() => User.clientOption.basicTutorialStep == 304);
        // The stage-clear quest box is found by its type; its claim gives the rune that the rune
        // tutorial then equips.
        Play.Tap(Play.PathOf(MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.NORMAL_STAGE_CLEAR]), "OnAcceptBtnClick");
        Play.Until(() => MainUIManager.I.rewardDlg.IsActive() && !MainUIManager.I.rewardDlg.isAnimation);
        Play.Tap("MainUIManager/rewardDlg", "OnOkBtnClick");
        Play.Until(() => User.clientOption.basicTutorialStep == 306);
        Play.Tap("MainUIManager/questDlg", "Enable", "false");

        Next(400020);
        Play.Tap("MainUIManager", "OnHeroBtnClick");
        Next(400021);
        Play.Tap("MainUIManager/heroListDlg/leaderInfoBox", "ShowHeroInfo");
        Play.Until(() => User.clientOption.basicTutorialStep == 404);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnEquipRuneBtnClick", "0");
        // The rune tutorial expects the one rune received to be the only icon listed for slot 0.
        Play.Until(() => User.clientOption.basicTutorialStep == 405 && MainUIManager.I.runeEquipDlg.itemSelectIconList.Count == 1);
        Play.Tap("MainUIManager/runeEquipDlg", "OnEquipBtnClick");
        Play.Until(() => User.clientOption.basicTutorialStep == 406 && !NetworkManager.I.IsWaitingReply());
        // The rune in the leader's first slot on the server must be the 101001 rune.
        Assert.Equal(101001, Account.runes.Single(r => r.uniqueId == Account.Hero(10000).runes[0]).runeId);
        // The server's saved client option afterwards must be "!1!500!0!0".
        Assert.Equal("!1!500!0!0", Account.clientOption);
        Assert.DoesNotContain("Exception", Play.Errors.ToString());
    }

    [Fact]
    public void SweepsRaisingTheLeaderToLevel5And10ShowLevelUpThenSkillUpgradeAndArenaUnlocks()
    {
        Play.EnterMap("map-unlocks");
        GameServer.HeroRecord leader = Account.Hero(10000);
        leader.level = 4;
        // The leader's exp is set one point below the table's exp for level 4, so the sweep's exp
        // takes him to level 5.
        leader.exp = Main.I.heroTable.dic[10000].statDic[4].exp - 1;
        Account.stages[700000] = new GameServer.StageRecord { id = 700000, star = 3 };
        // Two of item 830000 are put on the server account before the two sweeps below.
        Account.items[830000] = 2;
        Play.Command("get user info");

        Play.OpenStageInfo(700000);
        Play.Tap("MainUIManager/stageInfoDlg", "OnSweepBtnClick");
        // Waits until the sweep result's OK button is interactable before checking the new level.
        Play.Until(() => MainUIManager.I.sweepResultDlg.IsActive() && MainUIManager.I.sweepResultDlg.okButton.interactable);
        Assert.Equal(5, User.userHeroDataList.dic[10000].level.value);
        // Escape closes the sweep result; the level-up dialog, then the unlock dialog, follow one
        // after another.
        EngineLoop.Key(KeyCode.Escape);

        Play.Until(() => MainUIManager.I.leaderLevelUpDlg.IsActive() && !MainUIManager.I.leaderLevelUpDlg.isAnimation);
        Assert.Equal("5", MainUIManager.I.leaderLevelUpDlg.levelText.text);
        Assert.Equal("4", MainUIManager.I.leaderLevelUpDlg.leaderLevelInfo.oldValueText.text);
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => MainUIManager.I.unlockDlg.IsActive());
        Assert.Equal(Main.I.stringTable.dic[511].text, MainUIManager.I.unlockDlg.unlockText.text);
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => !MainUIManager.I.unlockDlg.IsActive());

        // Level 9 a point short of 10: the next sweep shows the level-up, then the arena's unlock.
        leader.level = 9;
        // Again one point short, this time of level 10, so one sweep raises the leader to 10.
        leader.exp = Main.I.heroTable.dic[10000].statDic[9].exp - 1;
        Play.Command("get user info");
        Play.Tap("MainUIManager/stageInfoDlg", "OnSweepBtnClick");
        Play.Until(() => MainUIManager.I.leaderLevelUpDlg.IsActive() && !MainUIManager.I.leaderLevelUpDlg.isAnimation);
        Assert.Equal("10", MainUIManager.I.leaderLevelUpDlg.levelText.text);
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => MainUIManager.I.unlockDlg.IsActive());
        Assert.Equal(Main.I.stringTable.dic[512].text, MainUIManager.I.unlockDlg.unlockText.text);
        // The arena button becomes interactable with the level-10 unlock.
        Assert.True(MainUIManager.I.arenaButton.interactable);

        // the level-up's achievement is in the Google Play window's achievements view
        System.IO.TextWriter stdout = System.Console.Out;
        System.IO.StringWriter shown = new System.IO.StringWriter();
        System.Console.SetOut(shown);
        Play.Tap("MainUIManager", "OnGooglePlayBtnClick");
        System.Console.SetOut(stdout);
        // The captured text must show the level-5 achievement at 100%.
        Assert.Contains("YOUR_ACHIEVEMENT_ID_LEVEL_5 100%", shown.ToString());
    }
}
