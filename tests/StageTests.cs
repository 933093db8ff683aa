using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class StageTests
{
    readonly ITestOutputHelper _out;
    public StageTests(ITestOutputHelper o) { _out = o; }

    [Fact]
    public void Scratch()
    {
        var err = new System.IO.StringWriter();
        Console.SetError(err);
        Play.EnterMain("stage-scratch");
        Play.Until(() => !NetworkManager.I.IsWaitingReply(), 10);
        EngineLoop.Run(3);
        Main.I.userInfo.userStageInfo.selectHeroId.Clear();
        Main.I.userInfo.userStageInfo.selectHeroId.Add(10000);
        err.GetStringBuilder().Clear();
        NetworkManager.I.StageStart(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 700000, new[] { 10000, 0, 0, 0, 0 });
        bool ok = EngineLoop.RunUntil(() => Application.loadedLevelName == "Stage", 20);
        _out.WriteLine("stage " + ok);
        for (int i = 0; i < 200 && ok; i++)
        {
            EngineLoop.Run(i >= 60 && i < 110 ? 0.1f : 2f);
            if (i >= 110) break;
            var sm = GameManager.I as StageManager;
            _out.WriteLine(i + " state " + sm.gameState + " step? hp " + sm.userData.hp + "/" + sm.userData.maxHp + " cam " + Camera.main.transform.position + " monsters " + sm.monsterList.Count + " dist " + sm.currentStageDistance);
            var L = sm.userData.leader;
            if (L != null) _out.WriteLine("  leader " + L.transform.position + " anim " + (L.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Attack") ? "Attack" : "-") + " isAttack " + L.isAttack + " near " + (sm.nearMonster != null ? sm.nearMonster.name : "none") + " layer " + L.gameObject.layer + " run " + L.isRun + " back " + L.isBack + " hit " + L.isHit + " ap " + L.attackPoint.activeSelf + " aplayer " + L.attackPoint.layer + " appos " + L.attackPoint.transform.position + " dir " + L.direction);
            foreach (var m in sm.monsterList) { var mm = m.GetComponent<Monster>(); _out.WriteLine("  " + m.name + " " + m.transform.position + " hp " + mm.hp + " death " + mm.isDeath + " layer " + m.layer); }
        }
        _out.WriteLine(EngineLoop.Show());
        var seen = new System.Collections.Generic.HashSet<string>();
        foreach (string block in err.ToString().Split("Exception in "))
        {
            string head = string.Join("\n", block.Split('\n').Take(4));
            if (seen.Add(head)) _out.WriteLine("Exception in " + head);
        }
    }
}
