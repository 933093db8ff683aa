using UnityEngine;
using Xunit;

// What a stage clear and a sweep give is kept by the server: a restart reads the same leader level and exp, gold,
// diamonds and items back.
public class ProgressTests
{
    static UserInfo User { get { return Main.I.userInfo; } }
    static GameServer.Account Account { get { return Play.Server.accounts.Find(a => a.userUniqueId == User.userUniqueId); } }

    // A veteran on the world map in Main's idle step, with the stage-info dialog of 700000 open.
    static void OpenStage700000(string deviceId)
    {
        EscapeKeyProcess.enableEscapeKey = true;
        StageIcon.enableButton = true;
        Play.EnterMain(deviceId);
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive() && !MainUIManager.I.messageBoxDlg.isAnimation);
        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
        Play.Until(() => !MainUIManager.I.messageBoxDlg.IsActive());
        EngineLoop.Key(KeyCode.Escape);
        Play.Until(() => MainUIManager.I.chapterName.gameObject.activeSelf && !NetworkManager.I.IsWaitingReply());
        StageIcon icon = MainManager.I.mainMap.chapter.stageIconList.dic[700000];
        icon.gameObject.name = "StageIcon-700000";
        Play.Tap(icon.transform.parent.gameObject.name + "/" + icon.gameObject.name, "OnMouseUpAsButton");
        Play.Until(() => MainUIManager.I.stageInfoDlg.IsActive() && !MainUIManager.I.stageInfoDlg.isAnimation);
    }

    // The program's state now and after a restart (user info read again from the server) are the same.
    static void AssertKeptOverRestart(string deviceId)
    {
        UserInfo.UserHeroData leader = User.userHeroDataList.dic[10000];
        string before = leader.level.value + " " + leader.exp.value + " " + User.gold.value + " " + User.diamond.value + " " + User.GetItemCount(820000) + " " + User.GetItemCount(800000);
        Play.Start(deviceId, true);
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        leader = User.userHeroDataList.dic[10000];
        Assert.Equal(before, leader.level.value + " " + leader.exp.value + " " + User.gold.value + " " + User.diamond.value + " " + User.GetItemCount(820000) + " " + User.GetItemCount(800000));
    }

    [Fact]
    public void StageClearIsKeptOverARestart()
    {
        OpenStage700000("progress-clear");
        int gold = User.gold.value;
        Play.Tap("MainUIManager/stageInfoDlg", "OnNextBtnClick");
        Play.Until(() => MainUIManager.I.stageStartDlg.IsActive() && !MainUIManager.I.stageStartDlg.isAnimation);
        Play.Tap("MainUIManager/stageStartDlg", "OnStartButtonClick");
        Play.Until(() => Application.loadedLevelName == "Stage" && GameManager.I.gameState == GameManager.GameState.PLAY, 60);
        StageManager stage = GameManager.I.GetComponent<StageManager>();
        Play.Until(() => stage.stageUIManager.stageClearDlg.IsActive(), 240);
        Play.Until(() => stage.stageUIManager.stageClearDlg.exitButton.interactable, 30);
        Assert.True(User.gold.value >= gold + StageManager.stageGold);
        Assert.True(User.userHeroDataList.dic[10000].exp.value > 0 || User.userHeroDataList.dic[10000].level.value > 1);
        AssertKeptOverRestart("progress-clear");
    }

    [Fact]
    public void SweepIsKeptOverARestart()
    {
        OpenStage700000("progress-sweep");
        Account.stages[700000] = new GameServer.StageRecord { id = 700000, star = 3 };
        Account.items[830000] = 1;
        User.userStageDataList.dic[700000].SetStar(3);
        User.AddItem(830000, 1);
        Play.Tap("MainUIManager/stageInfoDlg", "OnSweepBtnClick");
        Play.Until(() => MainUIManager.I.sweepResultDlg.IsActive() && MainUIManager.I.sweepResultDlg.okButton.interactable, 30);
        Assert.True(User.userHeroDataList.dic[10000].exp.value > 0 || User.userHeroDataList.dic[10000].level.value > 1);
        AssertKeptOverRestart("progress-sweep");
    }
}
