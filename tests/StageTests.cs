/*
 * Plays stages through the taps, touches and keys a user sends, then checks the client's UserInfo
 * and StageManager against the test server's account. The static properties look up the current
 * user, account and StageManager on every read, so they track objects that a scene load or restart
 * replaces. EnterMap places a veteran on the world map and lets a test change the server's
 * account. It then reloads user info through a console command, so the client starts from the
 * changed state. Play.StartStage and Play.Until then drive each battle until a dialog opens.
 */
using UnityEngine;
using Xunit;

// Stage battle, pause, results and sweep, driven by the taps and touches a user sends.
public class StageTests
{
    static UserInfo User { get { return Main.I.userInfo; } }
    /// <summary>
    /// Found by userUniqueId on every read. List.Find returns null if no account matches.
    /// </summary>
    static GameServer.Account Account { get { return Play.Server.accounts.Find(a => a.userUniqueId == User.userUniqueId); } }
    /// <summary>
    /// Calls GetComponent on every read, so it returns the StageManager of whichever GameManager is
    /// current after a stage loads.
    /// </summary>
    static StageManager Stage { get { return GameManager.I.GetComponent<StageManager>(); } }

    // A veteran on the world map, the server's state for the account set by `setup` and read again through the console.
    static void EnterMap(string deviceId, System.Action<GameServer.Account> setup = null)
    {
        Play.EnterMap(deviceId);
        // Without setup, the account stays as Play.EnterMap made it, and no reload is needed.
        if (setup == null) return;
        setup(Account);
        // The account was changed only on the server, and this command makes the client read it
        // again.
        Play.Command("get user info");
    }

    [Fact]
    public void StageStartedPlaysItselfToTheClearWithRewardsAndOpensTheNextStage()
    {
        // the first boss's stage (its hp bar, its death), for a leader of level 10
        Play.EnterMap("stage-clear", a => { a.progressNormal = 700010; a.Hero(10000).level = 10; });
        // The values from before the stage are kept so the rewards can be checked as differences.
        int gold = User.gold.value, meat = User.meat.value, exp = User.userHeroDataList.dic[10000].exp.value;
        Play.StartStage(700010);
        Assert.Equal(700010, Main.I.playStageId);
        Assert.True(StageManager.battleId > 0);
        // Starting the stage takes one meat at once. The clear below checks the total against the
        // stage table's meat cost.
        Assert.Equal(meat - 1, User.meat.value);

        // The stage plays itself to the clear, and the wide limit of 240 covers the whole battle.
        Play.Until(() => Stage.stageUIManager.stageClearDlg.IsActive(), 240);
        Assert.InRange(Stage.star, 1, 3);
        Assert.Equal(Stage.star, User.userStageDataList.dic[700010].star);
        Assert.True(User.gold.value > gold);
        // A level-up can use up exp, so either higher exp or a level above 10 counts as a gain.
        Assert.True(User.userHeroDataList.dic[10000].exp.value > exp || User.userHeroDataList.dic[10000].level.value > 10);
        Assert.Equal(meat - Main.I.stageTable.dic[700010].meat, User.meat.value);
        // Clearing 700010 moves normal progress to 700020, on the client now and on the server
        // after exit.
        Assert.Equal(700020, User.userStageInfo.progressStageId[ChapterType.NORMAL]);
        Assert.Equal(Stage.star, Account.Stage(700010).star);

        // The test waits for the exit button to become usable before it taps it.
        Play.Until(() => Stage.stageUIManager.stageClearDlg.exitButton.interactable, 30);
        Play.Tap("GameUIManager/stageClearDlg", "OnExitButtonClick");
        Play.Until(() => Application.loadedLevelName == "Main" && MainManager.I.mainMap.chapter != null, 30);
        Assert.Equal(700020, Account.progressNormal);
        Play.OpenStageInfo(700020);
        Assert.True(MainUIManager.I.stageInfoDlg.nextButton.interactable);
        // No exception may have been logged on the way, and the state must survive a restart.
        Assert.DoesNotContain("Exception", Play.Errors.ToString());
        Play.AssertKeptOverRestart("stage-clear");
    }

    [Fact]
    public void StageLostShowsTheFailDialogAndTakesNoElitePlay()
    {
        // chapter 1 cleared: the elite chapter is open
        EnterMap("stage-fail", a => a.progressNormal = Main.I.stageTable.dic[702130].nextStageId);
        Play.StartStage(700000);
        // Setting the user's hp to 0 ends the battle as a loss without playing it out.
        Stage.userData.hp = 0;
        Play.Until(() => Stage.stageUIManager.stageFailDlg.IsActive(), 30);
        Assert.Equal(GameManager.GameState.LOSE, Stage.gameState);
        // A lost stage leaves its stars at 0.
        Assert.Equal(0, User.userStageDataList.dic[700000].star);
        Play.Tap("GameUIManager/stageFailDlg", "OnExitButtonClick");
        Play.Until(() => Application.loadedLevelName == "Main" && MainManager.I.mainMap.chapter != null, 30);

        // An elite stage lost is no play of the day, in the game nor in what the server hands back.
        Play.Tap("MainUIManager", "OnEliteBtnClick");
        Play.StartStage(700011);
        Stage.userData.hp = 0;
        Play.Until(() => Stage.stageUIManager.stageFailDlg.IsActive(), 30);
        Play.Tap("GameUIManager/stageFailDlg", "OnExitButtonClick");
        Play.Until(() => Application.loadedLevelName == "Main" && MainManager.I.mainMap.chapter != null, 30);
        // Checked on the client, then again after the server's user info is read back, so neither
        // side counted the lost play.
        Assert.Equal(0, User.userStageDataList.dic[700011].playCount);
        Play.Command("get user info");
        Assert.Equal(0, User.userStageDataList.dic[700011].playCount);
    }

    [Fact]
    public void TouchSkillPotionPauseResumeAndExit()
    {
        // Three of item 800000 show up in the stage as three potions.
        EnterMap("stage-user", a => a.items[800000] = 3);
        Play.StartStage(700000);
        HeroBase leader = Stage.userData.leader;

        // A finger on the field makes the leader's touch attack; the skill button casts the leader's skill.
        Play.Until(() => Stage.stageUIManager.potionButton.interactable);
        // The usable potion button signals that the battle's UI is live before the touch at
        // 900,400.
        EngineLoop.Touch(900, 400);
        // The touch must produce an attack object named TouchAttack under the leader within a
        // limit of 1.
        Play.Until(() => leader.GetComponentInChildren<AttackInfo>() != null && leader.GetComponentInChildren<AttackInfo>().gameObject.name.StartsWith("TouchAttack"), 1);
        // The test waits for the cooldown to reach 0 before tapping the skill button, then checks
        // that the leader is casting.
        Play.Until(() => leader.skillCoolDownTime == 0, 60);
        Play.Tap("GameUIManager/skillButton_0", "OnClick");
        Assert.True(leader.isSkill);

        // The potion is refused at full hp and heals 5 % of the max hp.
        Stage.userData.hp = Stage.userData.maxHp;
        Play.Tap("GameUIManager", "Potion");
        // At full hp the potion count stays at 3.
        Assert.Equal(3, Stage.potion.value);
        Stage.userData.hp = Stage.userData.maxHp / 2;
        Play.Tap("GameUIManager", "Potion");
        Assert.Equal(2, Stage.potion.value);
        // From half hp the potion heals 5%: 0.5 + 0.05 = 0.55 of max hp, compared to two decimal
        // places. The count drops to 2.
        Assert.Equal(Stage.userData.maxHp * 0.55f, Stage.userData.hp, 2);

        // An invincible buff (no effect of its own) is kept; a heal that ends leaves the other heals of its side.
        leader.SetBuff(SkillType.INVINCIBLE, 1, 0);
        // The new buff is expected at the end of the leader's buff list.
        Assert.Equal(BuffInfo.Type.INVINCIBLE, leader.buffInfoList[leader.buffInfoList.Count - 1].type);
        // Two heals of 0.5 and two of 2. Each side gets one short heal and one long heal.
        HealInfo[] heals = { new HealInfo { durationTime = 0.5f }, new HealInfo { durationTime = 2 }, new HealInfo { durationTime = 0.5f }, new HealInfo { durationTime = 2 } };
        foreach (HealInfo heal in heals) leader.SetHeal(heal);
        Stage.UserHeal(heals[0]);
        Stage.UserHeal(heals[1]);
        Stage.OpponentHeal(heals[2]);
        Stage.OpponentHeal(heals[3]);
        // After 1, the two 0.5 heals have ended, and each side keeps only its 2 heal. After 1.5
        // more, 2.5 in all, the user's list is empty.
        EngineLoop.Run(1);
        Assert.Equal(new[] { heals[1] }, Stage.userData.healInfoList);
        Assert.Equal(new[] { heals[3] }, Stage.opponentData.healInfoList);
        EngineLoop.Run(1.5f);
        Assert.Empty(Stage.userData.healInfoList);
        // Unity's == null is true for destroyed objects, so this checks that the ended heals'
        // effect objects were destroyed.
        Assert.True(heals[1].effectObjectList[0] == null && heals[3].effectObjectList[0] == null);

        Play.Tap("GameUIManager", "OnPauseBtnClick");
        Play.Until(() => Stage.isPause && !Stage.stageUIManager.gamePauseDlg.isAnimation);
        // While the game is paused, the leader must not move over 1 of engine time.
        Vector3 position = leader.transform.position;
        EngineLoop.Run(1);
        Assert.Equal(position, leader.transform.position);
        // Resumes, then pauses again and exits, which returns to Main with GameType.NONE.
        Play.Tap("GameUIManager/gamePauseDlg", "Resume");
        Play.Until(() => !Stage.isPause);
        Play.Tap("GameUIManager", "OnPauseBtnClick");
        Play.Until(() => Stage.isPause && !Stage.stageUIManager.gamePauseDlg.isAnimation);
        Play.Tap("GameUIManager/gamePauseDlg", "Exit");
        Play.Until(() => Application.loadedLevelName == "Main", 30);
        Assert.Equal(GameType.NONE, Main.I.gameType);
    }

    [Fact]
    public void SweepWithATicketShowsTheResultWithoutOneOpensTheTicketShop()
    {
        EnterMap("stage-sweep", a =>
        {
            a.stages[700000] = new GameServer.StageRecord { id = 700000, star = 3 };
            a.items[830000] = 1;
        });
        int gold = User.gold.value, meat = User.meat.value;
        Play.OpenStageInfo(700000);
        // A fixed seed makes the server's roll give the potion that the result dialog is checked
        // for below.
        Play.Server.random = new System.Random(1);   // rolls a potion
        Play.Tap("MainUIManager/stageInfoDlg", "OnSweepBtnClick");
        Play.Until(() => MainUIManager.I.sweepResultDlg.IsActive() && MainUIManager.I.sweepResultDlg.okButton.interactable, 30);
        // The one ticket is spent, and gold and meat change by the stage table's values. The
        // server has no tickets left, or no entry at all.
        Assert.Equal(0, User.GetItemCount(830000));
        Assert.Equal(gold + Main.I.stageTable.dic[700000].gold, User.gold.value);
        Assert.Equal(meat - Main.I.stageTable.dic[700000].meat, User.meat.value);
        Assert.Equal(0, Account.items.ContainsKey(830000) ? Account.items[830000] : 0);
        UIItemRewardIcon icon = null;
        // The reward icons are created after the dialog opens, so the test waits for one of them
        // within a limit of 1.
        Play.Until(() => (icon = MainUIManager.I.sweepResultDlg.itemListScrollRect.content.GetComponentInChildren<UIItemRewardIcon>()) != null, 1);
        Play.Tap(Play.PathOf(icon), "OnPointerDown");
        // Pressing the icon opens the item info window with item 800000's name.
        Assert.Equal(Main.I.stringTable.dic[Main.I.itemTable.dic[800000].nameId].text, MainUIManager.I.itemInfoWindow.itemNameText.text);
        // Escape closes the sweep result dialog.
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => !MainUIManager.I.sweepResultDlg.IsActive());

        // With no ticket left, the sweep asks with message 644, and yes opens the ticket shop.
        Play.Tap("MainUIManager/stageInfoDlg", "OnSweepBtnClick");
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive() && !MainUIManager.I.messageBoxDlg.isAnimation);
        Assert.Equal(Main.I.stringTable.dic[644].text, MainUIManager.I.messageBoxDlg.messageText.text);
        Play.Tap("MainUIManager/messageBoxDlg", "OnYesBtnClick");
        Play.Until(() => MainUIManager.I.sweepTicketShopDlg.IsActive());
        Play.AssertKeptOverRestart("stage-sweep");
    }

    [Fact]
    public void SweepRefusedBelowThreeStars()
    {
        EnterMap("stage-sweep-stars", a =>
        {
            // With two stars and one ticket, the sweep is refused with message 643, and the ticket
            // is kept.
            a.stages[700000] = new GameServer.StageRecord { id = 700000, star = 2 };
            a.items[830000] = 1;
        });
        Play.OpenStageInfo(700000);
        Play.Tap("MainUIManager/stageInfoDlg", "OnSweepBtnClick");
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive() && !MainUIManager.I.messageBoxDlg.isAnimation);
        Assert.Equal(Main.I.stringTable.dic[643].text, MainUIManager.I.messageBoxDlg.messageText.text);
        Assert.Equal(1, User.GetItemCount(830000));
    }
}
