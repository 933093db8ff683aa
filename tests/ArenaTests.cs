using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ArenaTests
{
    readonly ITestOutputHelper _out;
    public ArenaTests(ITestOutputHelper o) { _out = o; }

    static GameServer.Account Account(int uid) { return Play.Server.accounts.Find(a => a.userUniqueId == uid); }

    static int EnterArenaPlayer(string deviceId, string nickname, int level)
    {
        Play.EnterMain(deviceId);
        GameServer.Account account = Account(Main.I.userInfo.userUniqueId);
        account.nickname = nickname;
        account.Hero(10000).level = level;
        Play.Start(deviceId, true);
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        Play.Tap("TitleUIManager", "OnStartBtnClick");
        Play.Until(() => Application.loadedLevelName == "Main");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        EngineLoop.Run(3);
        if (MainUIManager.I.signInRewardDlg.IsActive())
        {
            Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
            Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
            EngineLoop.Key(KeyCode.Escape);
            Play.Until(() => !MainUIManager.I.signInRewardDlg.IsActive());
        }
        return account.userUniqueId;
    }

    [Fact]
    public void Scratch()
    {
        var err = new System.IO.StringWriter();
        Console.SetError(err);
        int b = EnterArenaPlayer("arena-scratch-b", "Bee", 3);
        int a = EnterArenaPlayer("arena-scratch-a", "Ace", 10);
        _out.WriteLine(EngineLoop.Show());
        Play.Tap("MainUIManager", "OnArenaBtnClick");
        bool ok = EngineLoop.RunUntil(() => MainUIManager.I.arenaInfoDlg.IsActive() && !NetworkManager.I.IsWaitingReply(), 10);
        EngineLoop.Run(2);
        _out.WriteLine("open " + ok + " opp " + Main.I.userInfo.userArenaInfo.opponentInfoList.list.Count);
        _out.WriteLine(EngineLoop.Show());
        Play.Tap("MainUIManager/arenaInfoDlg/opponentInfoBox_0", "OnBattleBtnClick");
        ok = EngineLoop.RunUntil(() => MainUIManager.I.arenaStartDlg.IsActive() && MainUIManager.I.arenaStartDlg.selectHeroIconList.Count > 0, 10);
        _out.WriteLine("start dlg " + ok);
        Play.Tap("MainUIManager/arenaStartDlg", "OnStartButtonClick");
        ok = EngineLoop.RunUntil(() => Application.loadedLevelName == "Arena", 20);
        _out.WriteLine("arena " + ok);
        for (int i = 0; i < 40 && ok; i++)
        {
            EngineLoop.Run(2);
            var am = GameManager.I as ArenaManager;
            if (am == null) { _out.WriteLine("scene " + Application.loadedLevelName); break; }
            _out.WriteLine(i + " " + am.gameState + " t " + am.arenaTime + " hp " + am.userData.hp + "/" + am.userData.maxHp + " opp " + am.opponentData.hp + "/" + am.opponentData.maxHp + " lead " + (am.userData.leader == null ? "-" : am.userData.leader.transform.position.ToString()) + " opp " + (am.opponentData.leader == null ? "-" : am.opponentData.leader.transform.position.ToString()) + " cam " + Camera.main.transform.position);
            if (am.arenaUIManager != null && (am.arenaUIManager.arenaClearDlg.IsActive() || am.arenaUIManager.arenaFailDlg.IsActive())) break;
        }
        _out.WriteLine(EngineLoop.Show());
        var seen = new System.Collections.Generic.HashSet<string>();
        foreach (string block in err.ToString().Split("Exception in "))
        {
            string head = string.Join("\n", block.Split('\n').Take(6));
            if (seen.Add(head)) _out.WriteLine("Exception in " + head);
        }
    }
}
