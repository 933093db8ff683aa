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
            if (EngineLoop.RunUntil(() => MainUIManager.I.messageBoxDlg.IsActive(), 3))
                Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
            EngineLoop.Run(1);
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
        Func<HeroBase, string> st = h => h.name + " x " + h.transform.position.x.ToString("0") + " v " + h.rigidbody2D.velocity.x.ToString("0") + " back " + h.isBack + " kin " + h.rigidbody2D.isKinematic
            + " atkT " + typeof(HeroBase).GetField("_attackTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(h)
            + " inRange " + typeof(HeroBase).GetMethod("IsInAttackRange", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(h, null)
            + " dir " + h.direction + " anim " + h.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
        float mass = float.Parse(Environment.GetEnvironmentVariable("ARENA_MASS") ?? "1");
        for (int i = 0; i < 60 && ok; i++)
        {
            var am1 = GameManager.I as ArenaManager;
            if (am1 != null) foreach (var h in am1.userData.heroList.list.Concat(am1.opponentData.heroList.list)) h.rigidbody2D.mass = mass;
            EngineLoop.Run(0.25f);
            var am0 = GameManager.I as ArenaManager;
            if (am0 != null && am0.gameState == GameManager.GameState.PLAY && i % 1 == 0 && am0.userData.leader != null)
                _out.WriteLine("  " + st(am0.userData.leader) + " | " + st(am0.opponentData.leader) + " near " + (am0.nearOpponentHero == null ? "-" : am0.nearOpponentHero.name) + " opp " + am0.opponentData.hp);
        }
        for (int i = 0; i < 40 && ok; i++)
        {
            EngineLoop.Run(2);
            var am = GameManager.I as ArenaManager;
            if (am == null) { _out.WriteLine("scene " + Application.loadedLevelName); break; }
            _out.WriteLine(i + " " + am.gameState + " t " + am.arenaTime + " hp " + am.userData.hp + "/" + am.userData.maxHp + " opp " + am.opponentData.hp + "/" + am.opponentData.maxHp + " lead " + (am.userData.leader == null ? "-" : am.userData.leader.transform.position.ToString()) + " opp " + (am.opponentData.leader == null ? "-" : am.opponentData.leader.transform.position.ToString()) + " cam " + Camera.main.transform.position);
            if (am.arenaUIManager != null && (am.arenaUIManager.arenaClearDlg.IsActive() || am.arenaUIManager.arenaFailDlg.IsActive())) break;
        }
        _out.WriteLine(EngineLoop.Show());
        if (GameUIManager.I.GetComponent<ArenaUIManager>().arenaClearDlg.IsActive()) { EngineLoop.Run(3); Play.Tap("GameUIManager/arenaClearDlg", "OnExitButtonClick"); }
        else Play.Tap("GameUIManager/arenaFailDlg", "OnExitButtonClick");
        ok = EngineLoop.RunUntil(() => Application.loadedLevelName == "Main" && MainUIManager.I.arenaInfoDlg.IsActive() && !NetworkManager.I.IsWaitingReply(), 30);
        EngineLoop.Run(2);
        _out.WriteLine("back " + ok + "\n" + EngineLoop.Show());
        foreach (int tab in new[] { 3, 1, 2 })
        {
            Play.Tap("MainUIManager/arenaInfoDlg/tabToggle_" + tab, "set_isOn", "true");
            Play.Tap("MainUIManager/arenaInfoDlg", "OnTabChange", tab.ToString());
            EngineLoop.RunUntil(() => !NetworkManager.I.IsWaitingReply(), 10);
            EngineLoop.Run(1);
            _out.WriteLine("TAB " + tab + "\n" + EngineLoop.Show());
        }
        var seen = new System.Collections.Generic.HashSet<string>();
        foreach (string block in err.ToString().Split("Exception in "))
        {
            string head = string.Join("\n", block.Split('\n').Take(6));
            if (seen.Add(head)) _out.WriteLine("Exception in " + head);
        }
    }
}
