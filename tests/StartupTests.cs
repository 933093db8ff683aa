// Start-up: policy, sign-up/sign-in, Title to Main, nickname, exit, the daily sign-in reward and the server day's
// change, through the scenes' objects and taps.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
    static GameServer.Account Account()
    {
        // The test server's account of the signed-in client, found by userUniqueId. List.Find
        // gives null if none matches.
        return Play.Server.accounts.Find(a => a.userUniqueId == Main.I.userInfo.userUniqueId);
    }

    // A new guest on that device, signed up, at "touch the screen".
    static void SignUpGuest(string deviceId)
    {
        Play.Start(deviceId);
        Play.Until(() => TitleUIManager.I.signUpDlg.IsActive());
        Play.Tap("TitleUIManager/signUpDlg", "OnGuestBtnClick");
        // Waits until the title is ready, the sign-up reply is answered and the dialog has closed,
        // so the caller's next input reaches the title itself.
        Play.Until(() => TitleUIManager.I.touchTheScreen.activeSelf && TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply()
            && !TitleUIManager.I.signUpDlg.IsActive());
    }

    // Main's idle step shows the chapter's name once (MainManager step 99).
    static void UntilIdle()
    {
        // Main shows the chapter name on reaching idle, and the name must be chapter 600000's.
        Play.Until(() => MainUIManager.I.chapterName.gameObject.activeSelf);
        Assert.Equal(Main.I.stringTable.dic[Main.I.chapterTable.dic[600000].nameId].text, MainUIManager.I.chapterName.nameText.text);
    }

    [Fact]
    public void PolicyDialogOnlyInKorea()
    {
        try
        {
            // The country is read from COUNTRY_CODE, and with US no policy dialog appears.
            Environment.SetEnvironmentVariable("COUNTRY_CODE", "US");
            Play.Start("su-us");
            Play.Until(() => TitleUIManager.I.signUpDlg.IsActive());
            Assert.False(TitleUIManager.I.policyDlg.IsActive());

            Environment.SetEnvironmentVariable("COUNTRY_CODE", "KR");
            Play.Start("su-kr");
            Play.Until(() => TitleUIManager.I.policyDlg.IsActive());
            // Play.Tap calls the toggle's isOn setter. OK stays disabled until both toggles are
            // on.
            Play.Tap("TitleUIManager/policyDlg/policyToggle", "set_isOn", "true");
            Assert.False(TitleUIManager.I.policyDlg.okButton.interactable);
            Play.Tap("TitleUIManager/policyDlg/privacyToggle", "set_isOn", "true");
            Assert.True(TitleUIManager.I.policyDlg.okButton.interactable);
            Play.Tap("TitleUIManager/policyDlg", "OnOkBtnClick");
            Play.Until(() => TitleUIManager.I.signUpDlg.IsActive());
            // The accepted policy is stored in PlayerPrefs as policy_flag = 1.
            Assert.Equal(1, PlayerPrefs.GetInt("policy_flag", 0));
        }
        finally
        {
            // Cleared in finally so that later tests do not start with a country set.
            Environment.SetEnvironmentVariable("COUNTRY_CODE", null);
        }
    }

    [Fact]
    public void GuestSignsUpAndARestartLogsTheSameAccountIn()
    {
        Play.Start("su-guest");
        Play.Until(() => TitleUIManager.I.signUpDlg.IsActive());
        Assert.False(TitleUIManager.I.touchTheScreen.activeSelf);
        Assert.False(TitleUIManager.I.startButton.interactable);
        Play.Tap("TitleUIManager/signUpDlg", "OnGuestBtnClick");
        Play.Until(() => TitleUIManager.I.touchTheScreen.activeSelf && TitleUIManager.I.startButton.interactable && !TitleUIManager.I.signUpDlg.IsActive());
        int userUniqueId = Main.I.userInfo.userUniqueId;
        Assert.Equal("su-guest", Account().userId);

        Play.Start("su-guest", true);
        bool signUpShown = false;
        // The |= keeps signUpShown true once the sign-up dialog has appeared on any poll, even if
        // it closes before the start button becomes usable.
        Play.Until(() => (signUpShown |= TitleUIManager.I.signUpDlg.IsActive()) || TitleUIManager.I.startButton.interactable);
        Assert.False(signUpShown);
        Assert.Equal(userUniqueId, Main.I.userInfo.userUniqueId);
    }

    [Fact]
    public void NicknameWithASpaceIsRefusedAndAPlainOneIsKept()
    {
        Play.EnterMain("su-nick", false);
        Play.Until(() => MainUIManager.I.nicknameDlg.IsActive() && !MainUIManager.I.nicknameDlg.isAnimation);
        // A name containing a space is refused with message 735, the dialog stays open, and the
        // server's nickname stays empty.
        Play.Tap("MainUIManager/nicknameDlg/inputField", "set_text", "My Name");
        Play.Tap("MainUIManager/nicknameDlg", "OnOkBtnClick");
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        Assert.Equal(Main.I.stringTable.dic[735].text, MainUIManager.I.messageBoxDlg.messageText.text);
        Assert.True(MainUIManager.I.nicknameDlg.IsActive());
        Assert.Equal("", Account().nickname);

        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
        Play.Tap("MainUIManager/nicknameDlg/inputField", "set_text", "StartupTester");
        Play.Tap("MainUIManager/nicknameDlg", "OnOkBtnClick");
        Play.Until(() => !MainUIManager.I.nicknameDlg.IsActive());
        // A plain name is saved on the server, setNickname becomes 1, and the client's option
        // string equals the server's.
        Assert.Equal("StartupTester", Account().nickname);
        Assert.Equal(1, Main.I.userInfo.clientOption.setNickname);
        Assert.Equal(Main.I.userInfo.clientOption.GetOption(), Account().clientOption);
        Play.Until(() => MainUIManager.I.nicknameText.text == "StartupTester");
        // A new account's basic tutorial comes next (MainManager step 1), before the sign-in reward.
        Play.Until(() => TutorialManager.I.tutorialMessage.IsActive());
        Assert.False(MainUIManager.I.signInRewardDlg.IsActive());

        // renamed from the open account tab, which shows the new name
        Play.Tap("MainUIManager", "OnUserInfoBtnClick");
        Play.Tap("MainUIManager/userInfoDlg", "OnNicknameBtnClick");
        Play.Until(() => MainUIManager.I.nicknameDlg.IsActive() && !MainUIManager.I.nicknameDlg.isAnimation);
        // The rename shows in the open user info dialog as soon as the nickname dialog closes.
        Play.Tap("MainUIManager/nicknameDlg/inputField", "set_text", "Renamed");
        Play.Tap("MainUIManager/nicknameDlg", "OnOkBtnClick");
        Play.Until(() => !MainUIManager.I.nicknameDlg.IsActive());
        Assert.Equal("Renamed", MainUIManager.I.userInfoDlg.nicknameText.text);
    }

    // A phone that writes numbers as 1.234,5: the tables' dot decimals are read as written.
    [Fact]
    public void TablesKeepTheirDecimalsOnAPhoneWithADecimalComma()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A copy of the invariant culture with comma decimals and dot group separators, set as the
        // current culture before the start.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        try
        {
            CultureInfo.CurrentCulture = comma;
            Play.Start("su-comma");
            Play.Until(() => TitleUIManager.I.signUpDlg.IsActive());
            // Table values must equal their dot-written decimals. A parse in the current culture
            // would treat the dot as a group separator.
            Assert.Equal(0.2f, Main.I.baseValueTable.dic[401].value[1].value);
            Assert.Equal(1.2f, Main.I.monsterTable.dic[30010].moveSpeed);
            Assert.Equal(0.5f, Main.I.heroTable.dic[10000].statDic[1].critical);
            Assert.DoesNotContain("Exception", Play.Errors.ToString());
        }
        finally
        {
            // Restored in finally so that other tests keep their culture.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void EscapeOpensTheExitDialogAndOkEndsTheProgram()
    {
        SignUpGuest("su-exit");
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => TitleUIManager.I.gameExitDlg.IsActive() && !TitleUIManager.I.gameExitDlg.isAnimation);
        // Enable(false) closes the dialog, and a second Escape opens it again.
        Play.Tap("TitleUIManager/gameExitDlg", "Enable", "false");
        Play.Until(() => !TitleUIManager.I.gameExitDlg.IsActive());
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => TitleUIManager.I.gameExitDlg.IsActive());
        // Opening the exit dialog does not request a quit. TitleManager.GameExit does.
        Assert.False(EngineLoop.quitRequested);
        Play.Tap("TitleManager", "GameExit");
        Assert.True(EngineLoop.quitRequested);
    }

    // The server expects another version: its message's OK ends the program, which then opens the store page.
    [Fact]
    public void AnotherVersionOnTheServerForcesTheUpdateThroughTheStore()
    {
        // The server is given a bundle version the client does not match, which brings up the
        // update message.
        Play.Server.bundleVersion = "1.0.1";
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        try
        {
            Play.Start("su-update");
            Play.Until(() => TitleUIManager.I.messageBoxDlg.IsActive());
            Play.Tap("TitleUIManager/messageBoxDlg", "OnOkBtnClick");
            Assert.True(EngineLoop.quitRequested);
            // Console output is captured only around EngineLoop.Quit, so the assertion sees what
            // the quit printed: an OpenURL line for the store page.
            Console.SetOut(printed);
            EngineLoop.Quit();
        }
        finally
        {
            // Both are restored in finally so that a failure does not leave the capture or the
            // version set for later tests.
            Console.SetOut(console);
            Play.Server.bundleVersion = "1.0.0";
        }
        Assert.Contains("OpenURL: http://market.android.com/details?id=com.tallenix.onehundredeightmonsters", printed.ToString());
    }

    [Fact]
    public void SignInRewardShowsDayOneOncePerServerDay()
    {
        Play.EnterMain("su-signin");
        Play.Until(() => MainUIManager.I.signInRewardDlg.IsActive());
        // First day: signInDays is 1, the list holds 28 days, and the first box is labelled 1.
        Assert.Equal(1, Main.I.userInfo.signInRewardData.signInDays);
        Assert.Equal(28, Main.I.signInRewardInfoList.list.Count);
        Assert.Equal("1", MainUIManager.I.signInRewardDlg.signInRewardBoxArray[0].dayText.text);
        // The stamp and message 255 appear after the dialog opens, and the server mails the reward
        // as "Day 1".
        Play.Until(() => MainUIManager.I.signInRewardDlg.stampIcon.gameObject.activeSelf && MainUIManager.I.messageBoxDlg.IsActive());
        Assert.Equal(Main.I.stringTable.dic[255].text, MainUIManager.I.messageBoxDlg.messageText.text);
        Assert.Contains(Account().mails, m => m.description == "Day 1");
        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
        // Closing the dialog lets Main go on to its idle step.
        Play.Tap("MainUIManager/signInRewardDlg", "Enable", "false");
        UntilIdle();
        // The sign-in reward went to the mailbox: the mail badge (steps 3-4, then the idle step's refresh).
        Play.Until(() => MainUIManager.I.newIcon[4].enabled);

        // The same server day again: no reward dialog.
        Play.Start("su-signin", true);
        // Started again on the same server day. The title must be ready, with no reply pending,
        // before Start is tapped.
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        Play.Tap("TitleUIManager", "OnStartBtnClick");
        bool shown = false;
        // shown records any sight of the reward dialog until Main shows the chapter name, and
        // signInDays must stay at 1.
        Play.Until(() => Application.loadedLevelName == "Main" && ((shown |= MainUIManager.I.signInRewardDlg.IsActive()) || MainUIManager.I.chapterName.gameObject.activeSelf));
        Assert.False(shown);
        Assert.Equal(1, Main.I.userInfo.signInRewardData.signInDays);
    }

    [Fact]
    public void ServerDayChangeResetsTheDailyCounts()
    {
        // 23:59 today. The server's clock returns this same time on every call.
        DateTime lateEvening = DateTime.Today.AddHours(23).AddMinutes(59);
        try
        {
            Play.Server.clock = () => lateEvening;
            Play.EnterMain("su-day");
            Assert.Equal(lateEvening.Day, Main.I.serverTime.Day);
            // Daily counts are set on the client, then the test waits until the client's server
            // time has passed midnight.
            Main.I.userInfo.meatPurchaseData.purchaseCount = 2;
            Main.I.userInfo.userStageDataList.dic[700000].playCount = 3;
            // The server clock stays fixed, so the change of day must come from the client's own
            // advancing serverTime.
            Play.Until(() => Main.I.serverTime.Day != lateEvening.Day, 120f);
            Assert.Equal(0, Main.I.userInfo.meatPurchaseData.purchaseCount);
            Assert.Equal(0, Main.I.userInfo.userStageDataList.dic[700000].playCount);
            // The day change also sets the daily missions' renewal flag.
            Assert.Equal(1, UserInfo.UserDailyMissionData.renewalFlag);
        }
        finally
        {
            // Put back to real time so that later tests are not held at 23:59.
            Play.Server.clock = () => DateTime.Now;
        }
    }
}
