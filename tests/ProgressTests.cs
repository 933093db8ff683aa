using UnityEngine;
using Xunit;

// What a stage clear and a sweep give is kept by the server: a restart reads the same leader level and exp, gold,
// diamonds and items back.
public class ProgressTests
{
    static UserInfo User { get { return Main.I.userInfo; } }
    static GameServer.Account Account { get { return Play.Server.accounts.Find(a => a.userUniqueId == User.userUniqueId); } }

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
        Play.EnterMap("progress-clear");
        Play.OpenStageInfo(700000);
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
        Play.EnterMap("progress-sweep");
        Play.OpenStageInfo(700000);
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
