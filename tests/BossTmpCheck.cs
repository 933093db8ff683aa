using UnityEngine;
using Xunit;
public class BossTmpCheck
{
    [Theory]
    [InlineData(40003, "RollingStoneObject")]
    [InlineData(40004, "BlizzardObject")]
    public void Casts(int id, string part)
    {
        var m = typeof(BossTests).GetMethod("PlayStage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        m.Invoke(null, new object[] { "boss-tmp-" + id, 700000, 10 });
        StageManager stage = GameManager.I.GetComponent<StageManager>();
        GameObject boss = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Boss/Boss_" + id), stage.userData.leader.transform.position + new Vector3(500, 50, 0), Quaternion.identity);
        boss.transform.parent = stage.userData.leader.transform.parent;
        boss.GetComponent<BossBase>().Init(1, MonsterType.BOSS);
        float hp = stage.userData.hp; bool seen = false;
        Assert.True(EngineLoop.RunUntil(() => { foreach (Transform t in stage.gameRoot.GetComponentsInChildren<Transform>()) if (t.gameObject.name == part + "(Clone)") { seen = true; System.Console.WriteLine("DBG " + t.position + " leader " + stage.userData.leader.transform.position); } return seen && stage.userData.hp < hp - 20; }, 20), "seen=" + seen + " hp " + hp + " -> " + stage.userData.hp);
    }
}
