// Missions, quests, mail, ads, settings, account reset, developer console, through the Main scene's objects and
// taps, and the refusals.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests run one at a time because they share the one in-process server and the game's static
/// state. Each test enters Main with its own device id, so each one starts a separate guest
/// account.
/// </summary>
public class MissionsTests
{
    static GameServer.Account Account()
    {
        // This finds the server-side account whose userUniqueId matches the client's user. It
        // returns null when none matches, as after a reset. Tests write to it to change server
        // state, but the client sees those changes only after a re-read such as the console's "get
        // user info".
        return Play.Server.accounts.Find(a => a.userUniqueId == Main.I.userInfo.userUniqueId);
    }

    // A veteran at Main's idle step: the day's sign-in reward (sent to the mailbox) stamped and its notice closed.
    static void EnterIdle(string deviceId)
    {
        // The order matters: the sign-in reward dialog opens first, and then a message box over
        // it. The box is closed with its OK button, and the reward dialog is then disabled
        // directly.
        Play.EnterMain(deviceId);
        Play.Until(() => MainUIManager.I.signInRewardDlg.IsActive());
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
        Play.Tap("MainUIManager/signInRewardDlg", "Enable", "false");
        // Waiting for the chapter name and for no pending reply means the next tap does not start
        // while a request is still in flight.
        Play.Until(() => MainUIManager.I.chapterName.gameObject.activeSelf && !NetworkManager.I.IsWaitingReply());
    }

    static void Idle()
    {
        // This waits only for the network. It is used after a request that is expected to be
        // refused, where no reward dialog will open.
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
    }

    // The reward dialog a reply opened: its OK applies the rewards.
    static void TakeReward()
    {
        // The tap is sent only once the dialog is active and no longer animating. Afterwards the
        // helper waits for the dialog to close, so callers' asserts read values after the rewards
        // were applied.
        Play.Until(() => MainUIManager.I.rewardDlg.IsActive() && !MainUIManager.I.rewardDlg.isAnimation);
        Play.Tap("MainUIManager/rewardDlg", "OnOkBtnClick");
        Play.Until(() => !MainUIManager.I.rewardDlg.IsActive());
    }

    static void Type(string inputPath, string text)
    {
        // This sets the field's text through its property setter via the tap mechanism, rather
        // than by key events.
        Play.Tap(inputPath, "set_text", text);
    }

    static void OpenQuestDlg()
    {
        Play.Tap("MainUIManager", "OnQuestBtnClick");
        // This needs at least one daily mission to exist. With none, Until fails after its
        // 30-second default.
        Play.Until(() => MainUIManager.I.questDlg.dailyMission.dailyMissionBoxList.list.Count > 0 && !MainUIManager.I.questDlg.isAnimation);
        EngineLoop.Run(0.5f);   // the list is built a box a frame
    }

    [Fact]
    public void ClearedStageMissionIsClaimedOnceAndRenewedNextDay()
    {
        EnterIdle("mis-daily");
        // a stage cleared (the battle itself being the stage's test), read from the server
        Account().DailyMission(1, Play.Server.clock()).value++;
        Play.Command("get user info");
        Assert.Equal(1, Main.I.userInfo.userDailyMissionDataList.dic[DailyMissionType.STAGE_CLEAR].value);
        int gold = Main.I.userInfo.gold.value;
        // Hero 10000 starts at level 1 with 0 exp, which is the baseline for the level-up checked
        // after the claim.
        UserInfo.UserHeroData leader = Main.I.userInfo.userHeroDataList.dic[10000];
        Assert.Equal(1, leader.level.value);
        Assert.Equal(0, leader.exp.value);

        OpenQuestDlg();
        UIDailyMissionBox box = MainUIManager.I.questDlg.dailyMission.dailyMissionBoxList.dic[DailyMissionType.STAGE_CLEAR];
        Assert.True(box.acceptButton.gameObject.activeSelf);
        // The claimable box must sort first. The tap path on the next line has no "#n" suffix, so
        // it names the first clone, and this assert ties that clone to this box.
        Assert.Equal(box.transform, MainUIManager.I.questDlg.dailyMission.dailyMissionBoxScrollRect.content.GetChild(0));
        Play.Tap("MainUIManager/questDlg/dailyMissionBoxScrollRect/UIDailyMissionBox(Clone)", "OnAcceptBtnClick");
        TakeReward();
        Assert.Equal(gold + 500, Main.I.userInfo.gold.value);
        Assert.Equal(2, leader.level.value);   // the mission's 30 exp: past level 1's 15
        // The server's gold matches the client's, so the claim was saved and not only shown.
        Assert.Equal(gold + 500, Account().gold);
        // The claimed box is removed from the list, unlike the monthly pass box, which stays with
        // its button hidden.
        Assert.False(MainUIManager.I.questDlg.dailyMission.dailyMissionBoxList.dic.ContainsKey(DailyMissionType.STAGE_CLEAR));

        // not offered again when the list is built anew
        Play.Tap("MainUIManager/questDlg", "Enable", "false");
        Play.Until(() => !MainUIManager.I.questDlg.IsActive());
        OpenQuestDlg();
        Assert.False(MainUIManager.I.questDlg.dailyMission.dailyMissionBoxList.dic.ContainsKey(DailyMissionType.STAGE_CLEAR));

        // the next server day: the list is renewed with the mission to do again
        Play.Tap("MainUIManager/questDlg", "Enable", "false");
        Play.Until(() => !MainUIManager.I.questDlg.IsActive());
        // The server is moved to 5 seconds past the next midnight, while the client's own
        // serverTime is set 1 second before it. So if serverTime is on day D, the server reads D+1
        // 00:00:05 and the client reads D 23:59:59, and the client then crosses the day boundary
        // itself.
        DateTime tomorrow = Main.I.serverTime.Date.AddDays(1);
        Play.Server.clock = () => tomorrow.AddSeconds(5);
        try
        {
            Main.I.serverTime = tomorrow.AddSeconds(-1);
            // The client's own day change is what raises renewalFlag to 1, so this wait shows the
            // boundary was detected.
            Play.Until(() => UserInfo.UserDailyMissionData.renewalFlag == 1);
            OpenQuestDlg();
            // Opening the dialog renews the list and clears the flag back to 0.
            Assert.Equal(0, UserInfo.UserDailyMissionData.renewalFlag);
            Assert.True(MainUIManager.I.questDlg.dailyMission.dailyMissionBoxList.dic.ContainsKey(DailyMissionType.STAGE_CLEAR));
            // An acceptFlag of 0 means the renewed mission is unclaimed and can be claimed again.
            Assert.Equal(0, Main.I.userInfo.userDailyMissionDataList.dic[DailyMissionType.STAGE_CLEAR].acceptFlag);
        }
        finally
        {
            // The server clock is restored even on failure, so later tests on the shared server do
            // not stay on tomorrow.
            Play.Server.clock = () => DateTime.Now;
        }
        Play.AssertKeptOverRestart("mis-daily");
    }

    [Fact]
    public void MonthlyPassGivesItsDiamondsOnceADay()
    {
        EnterIdle("mis-monthly");
        // The pass is granted on the server alone, and the client learns of it through the next
        // line's re-read.
        Account().monthlyEndTime = DateTime.Now.AddDays(30);
        Play.Command("get user info");
        int diamond = Main.I.userInfo.diamond.value;
        OpenQuestDlg();
        UIDailyMissionBox box = MainUIManager.I.questDlg.dailyMission.dailyMissionBoxList.dic[DailyMissionType.MONTHLY_108MON];
        Assert.Equal(box.transform, MainUIManager.I.questDlg.dailyMission.dailyMissionBoxScrollRect.content.GetChild(0));
        Play.Tap("MainUIManager/questDlg/dailyMissionBoxScrollRect/UIDailyMissionBox(Clone)", "OnAcceptBtnClick");
        TakeReward();
        Assert.Equal(diamond + 100, Main.I.userInfo.diamond.value);
        Assert.Equal(diamond + 100, Account().diamond);
        // After the claim the box is kept but its accept button is hidden.
        Assert.False(box.acceptButton.gameObject.activeSelf);
    }

    [Fact]
    public void ClearedStageQuestGivesItsRewardAndTheNextQuest()
    {
        EnterIdle("mis-quest");
        // stage 700000 cleared; the console's "get user info" reads the account again
        Account().Stage(700000).star = 3;
        Play.Command("get user info");
        int gold = Main.I.userInfo.gold.value;
        // This is the item 820000 count before the quest's reward, which adds one.
        int potions = Main.I.userInfo.GetItemCount(820000);

        // the quest tab opened while the daily boxes are still being made: both lists come out whole
        UIQuestDlg quest = MainUIManager.I.questDlg;
        Play.Tap("MainUIManager", "OnQuestBtnClick");
        // The quest tab is opened while exactly one daily box exists, so the daily list is still
        // being built a box a frame.
        Play.Until(() => quest.dailyMission.dailyMissionBoxList.list.Count == 1);
        Play.Tap("MainUIManager/questDlg/tabToggle_1", "set_isOn", "true");
        Play.Tap("MainUIManager/questDlg", "OnTabChange", "1");
        EngineLoop.Run(1);
        // The quest tab shows one box per quest the user holds.
        Assert.Equal(Main.I.userInfo.userQuestDataList.list.Count, quest.quest.questBoxList.list.Count);
        // The daily keys are recorded and compared after a fresh open, so switching tabs mid-build
        // must not have dropped or duplicated any daily boxes.
        string daily = string.Join(",", quest.dailyMission.dailyMissionBoxList.dic.Keys);
        Play.Tap("MainUIManager/questDlg", "Enable", "false");
        Play.Until(() => !quest.IsActive());
        OpenQuestDlg();
        Assert.Equal(string.Join(",", quest.dailyMission.dailyMissionBoxList.dic.Keys), daily);

        // The toggle is switched on and the dialog's tab handler is called with tab 1.
        Play.Tap("MainUIManager/questDlg/tabToggle_1", "set_isOn", "true");
        Play.Tap("MainUIManager/questDlg", "OnTabChange", "1");
        Play.Until(() => MainUIManager.I.questDlg.quest.questBoxList.list.Count == Main.I.userInfo.userQuestDataList.list.Count);
        UIQuestBox box = MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.NORMAL_STAGE_CLEAR];
        Assert.True(box.acceptButton.gameObject.activeSelf);
        Assert.Equal(box.transform, MainUIManager.I.questDlg.quest.questBoxScrollRect.content.GetChild(0));
        Play.Tap("MainUIManager/questDlg/questBoxScrollRect/UIQuestBox(Clone)", "OnAcceptBtnClick");
        TakeReward();
        Assert.Equal(gold + 300, Main.I.userInfo.gold.value);
        Assert.Equal(potions + 1, Main.I.userInfo.GetItemCount(820000));
        // Claiming moves the stage-clear quest on to id 4. The server's quests entry at index 3
        // holds that same id.
        Assert.Equal(4, Main.I.userInfo.userQuestDataList.dic[QuestType.NORMAL_STAGE_CLEAR].id);
        Assert.Equal(4, Account().quests[3]);
        Assert.False(box.acceptButton.gameObject.activeSelf);
        Play.AssertKeptOverRestart("mis-quest");
    }

    [Fact]
    public void SignInRewardArrivesAsMailAndIsReceivedOnce()
    {
        EnterIdle("mis-mail");
        int gold = Main.I.userInfo.gold.value;
        Play.Tap("MainUIManager", "OnMailBtnClick");
        // The only mail is the sign-in reward that was sent to the mailbox on entry.
        Play.Until(() => MainUIManager.I.mailDlg.mail.mailBoxList.list.Count == 1);
        UIMailBox box = MainUIManager.I.mailDlg.mail.mailBoxList.list[0];
        Assert.Equal("Sign-in reward", box.titleText.text);
        // a canvas scaled twice (a screen not of the reference size): a box just inside the list's edge (both 100 high) shows
        MainUIManager.I.transform.localScale = new Vector3(2, 2, 1);
        Vector3 list = MainUIManager.I.mailDlg.mail.mailBoxScrollRect.transform.position;
        box.transform.position = list + new Vector3(0, -160, 0);
        // This handler re-runs the list's visibility check, which turns each box's bg on or off.
        Play.Tap("MainUIManager/mailDlg", "OnMailListValueChanged");
        Assert.True(box.bg.gameObject.activeSelf);
        box.transform.position = list + new Vector3(0, -240, 0);
        Play.Tap("MainUIManager/mailDlg", "OnMailListValueChanged");
        Assert.False(box.bg.gameObject.activeSelf);
        Play.Tap("MainUIManager/mailDlg/mailBoxScrollRect/UIMailBox(Clone)", "OnAcceptBtnClick");
        TakeReward();
        Assert.Equal(gold + 1000, Main.I.userInfo.gold.value);
        Assert.Equal(0, Main.I.userInfo.mailCount);
        Assert.Empty(MainUIManager.I.mailDlg.mail.mailBoxList.list);
        // The mail is gone from the client's count, from the dialog's list and from the server, so
        // it cannot be received twice.
        Assert.Empty(Account().mails);
    }

    [Fact]
    public void WatchedAdGivesItsRewardThenWaits()
    {
        EnterIdle("mis-ad");
        int gold = Main.I.userInfo.gold.value;
        Play.Tap("MainUIManager/adButton", "OnAdBtnClick");
        TakeReward();
        Assert.Equal(gold + 1000, Main.I.userInfo.gold.value);
        // After the reward, the gold ad entry is inactive, meaning it is waiting.
        Assert.False(Main.I.userInfo.advertisingDataList.dic[AdRewardType.GOLD].IsActive());

        Play.Tap("MainUIManager/adButton", "OnAdBtnClick");
        Idle();
        // The second watch is refused: a non-NONE error code and a message box appear.
        Assert.NotEqual(ErrorCode.NONE, NetworkManager.I.lastErrorCode);
        Assert.True(MainUIManager.I.messageBoxDlg.IsActive());
        EngineLoop.Run(1);
        Assert.False(MainUIManager.I.rewardDlg.IsActive());
        // One second later there is still no reward dialog, and the server's gold holds only the
        // first reward.
        Assert.Equal(gold + 1000, Account().gold);
    }

    [Fact]
    public void SoundTurnedOffSurvivesARestart()
    {
        EnterIdle("mis-option");
        Play.Tap("MainUIManager", "OnOptionBtnClick");
        Play.Until(() => MainUIManager.I.userInfoDlg.IsActive());
        Assert.True(MainUIManager.I.userInfoDlg.soundToggle.isOn);
        Play.Tap("MainUIManager/userInfoDlg", "OnSoundToggle");
        Assert.False(MainUIManager.I.userInfoDlg.soundToggle.isOn);

        // The program restarts with its PlayerPrefs kept, and is then brought back to Main.
        Play.Start("mis-option", true);
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        Play.Tap("TitleUIManager", "OnStartBtnClick");
        Play.Until(() => Application.loadedLevelName == "Main");
        Assert.False(Main.I.userInfo.gameOption.playSound);
        // Only sound was turned off, so the background music setting is unchanged.
        Assert.True(Main.I.userInfo.gameOption.playBgm);
        Play.Tap("MainUIManager", "OnOptionBtnClick");
        Assert.False(MainUIManager.I.userInfoDlg.soundToggle.isOn);
    }

    [Fact]
    public void AccountResetRefusesAWrongCodeAndTheRightOneStartsANewUser()
    {
        EnterIdle("mis-reset");
        int userUniqueId = Main.I.userInfo.userUniqueId;
        Play.Tap("MainUIManager", "OnUserInfoBtnClick");
        Play.Until(() => MainUIManager.I.userInfoDlg.IsActive());
        Play.Tap("MainUIManager/userInfoDlg", "OnAccountResetBtnClick");
        Play.Until(() => MainUIManager.I.accountResetDlg.IsActive());

        // This is a code taken to be wrong. The refusal shows string-table entry 736, and the
        // account still exists.
        Type("MainUIManager/accountResetDlg/inputField", "000000");
        Play.Tap("MainUIManager/accountResetDlg", "OnOkBtnClick");
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        Assert.Equal(Main.I.stringTable.dic[736].text, MainUIManager.I.messageBoxDlg.messageText.text);
        Assert.NotNull(Account());
        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");

        string shown = MainUIManager.I.accountResetDlg.codeText.text;
        // The dialog shows the code as the last space-separated word of codeText. Typing that word
        // confirms the reset.
        Type("MainUIManager/accountResetDlg/inputField", shown.Substring(shown.LastIndexOf(' ') + 1));
        Play.Tap("MainUIManager/accountResetDlg", "OnOkBtnClick");
        // A correct code deletes the account on the server and returns to Title with the sign-up
        // dialog open.
        Play.Until(() => Application.loadedLevelName == "Title" && TitleUIManager.I.signUpDlg.IsActive());
        Assert.DoesNotContain(Play.Server.accounts, a => a.userUniqueId == userUniqueId);

        Play.Tap("TitleUIManager/signUpDlg", "OnGuestBtnClick");
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        // A guest sign-up on the same device gets a new id and a fresh clientOption with no
        // nickname set, so it is not a veteran.
        Assert.NotEqual(userUniqueId, Main.I.userInfo.userUniqueId);
        Assert.Equal(0, Main.I.userInfo.clientOption.setNickname);
    }

    [Fact]
    public void ConsoleInsertsGoldAndItemsAndShowsTheAnnouncement()
    {
        EnterIdle("mis-console");
        int gold = Main.I.userInfo.gold.value;
        int potions = Main.I.userInfo.GetItemCount(800000);
        Play.Server.announcement = "Maintenance at noon";
        try
        {
            // The commands run in this order. "get user info" re-reads the account after the
            // server-side inserts and stage end, and "get announcement" comes after the
            // announcement was set.
            foreach (string command in new[] { "insert gold -500", "insert item -800000 -3", "stage end -700000 -3", "get user info", "get announcement" })
                Play.Command(command);
        }
        finally
        {
            // The announcement is cleared even on failure, so other tests on the shared server see
            // it empty.
            Play.Server.announcement = "";
        }
        EngineLoop.Run(0.5f);
        // The gold label uses the "#,##0" format, so for example 12345 shows as "12,345".
        Assert.Equal((gold + 501).ToString("#,##0"), MainUIManager.I.goldText.text);
        Assert.Equal(gold + 501, Account().gold);
        Assert.Equal(potions + 4, Main.I.userInfo.GetItemCount(800000));
        Assert.Equal(3, Main.I.userInfo.userStageDataList.dic[700000].star);
        // The announcement is shown in the message box.
        Assert.Equal("Maintenance at noon", MainUIManager.I.messageBoxDlg.messageText.text);
    }
}
