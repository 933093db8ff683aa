using UnityEngine;
using Xunit;

// The bosses' skills and the user's counters to them, through the taps and touches a user sends.
public class BossTests
{
    static StageManager Stage { get { return GameManager.I.GetComponent<StageManager>(); } }

    // A veteran whose account has reached `stageId` (its leader at that level) starts it from the world map with the saved team (the leader).
    static void PlayStage(string deviceId, int stageId, int leaderLevel = 1)
    {
        // Setting progress to the stage makes it reachable from the map.
        Play.EnterMap(deviceId, account => { account.progressNormal = stageId; account.Hero(10000).level = leaderLevel; });
        Play.StartStage(stageId);
    }

    static T Boss<T>() where T : Component
    {
        // Killed monsters may still sit in the list as destroyed objects, which Unity's == treats
        // as null.
        foreach (GameObject monster in Stage.monsterList)
            if (monster != null && monster.GetComponent<T>() != null) return monster.GetComponent<T>();
        return null;
    }

    // A boss skill's object on the field, by its prefab's name.
    static GameObject Skill(string name)
    {
        foreach (Transform child in Stage.gameRoot.GetComponentsInChildren<Transform>())
            if (child.gameObject.name == name + "(Clone)") return child.gameObject;
        return null;
    }

    // A finger on the screen point (pixels, 1 world unit each, centred on the camera) over that object.
    static void TouchOn(GameObject target)
    {
        Vector3 camera = Camera.main.transform.position, position = target.transform.position;
        // The screen is taken as 1280×720 with its centre on the camera. An object at camera +
        // (10, -5) is touched at (650, 355).
        EngineLoop.Touch(position.x - camera.x + 640, position.y - camera.y + 360);
        EngineLoop.Step();
        EngineLoop.Step();
    }

    [Fact]
    public void StrokeOfBoss40000HitsUnlessTheUserTapsItBack()
    {
        PlayStage("boss-stroke", 700010);
        Play.Until(() => Boss<BossBase_StrokeAttack>() != null, 120);
        BossBase_StrokeAttack boss = Boss<BossBase_StrokeAttack>();

        // Unblocked, the wind-up ends in a blow on the heroes.
        Play.Until(() => GameUIManager.I.touchSign.activeSelf, 30);
        Play.Until(() => Skill("BossSkillArea") != null, 10);
        float hp = Stage.userData.hp;
        // The blow must land within 1 s of the area appearing.
        Play.Until(() => Stage.userData.hp < hp, 1);
        Assert.False(GameUIManager.I.touchSign.activeSelf);

        // The next wind-up, tapped fast enough, is pushed back: no blow.
        Play.Until(() => GameUIManager.I.touchSign.activeSelf, 30);
        // Up to 60 taps are allowed; the loop stops once the block is complete.
        for (int i = 0; i < 60 && boss.skillBlockProgress < 1f; i++) TouchOn(boss.touchObject);
        Assert.Equal(1f, boss.skillBlockProgress);
        Assert.False(GameUIManager.I.touchSign.activeSelf);
        EngineLoop.Run(2);
        Assert.Null(Skill("BossSkillArea"));
    }

    [Fact]
    public void GhostsOfBoss40001AreTappedAway()
    {
        PlayStage("boss-ghost", 702130, 10);
        Play.Until(() => Skill("BossSkill_GhostAttack") != null, 120);
        BossSkill_GhostAttack skill = Skill("BossSkill_GhostAttack").GetComponent<BossSkill_GhostAttack>();
        Play.Until(() => skill.ghostAttackObjectList.Count == 3, 1);

        // Each tap on a ghost takes a second off its life; the ghosts tapped away, the skill ends.
        GhostAttackObject ghost = skill.ghostAttackObjectList[0];
        // Waiting until the gauge drops below 0.95 shows the ghost's life is already running down.
        Play.Until(() => ghost.monsterHpGauge.hpValue < 0.95f, 1);
        float life = ghost.monsterHpGauge.hpValue;
        TouchOn(ghost.ghost.gameObject);
        // A single tap takes between 0.15 and 0.25 of the full gauge.
        Assert.InRange(ghost.monsterHpGauge.hpValue, life - 0.25f, life - 0.15f);
        for (int i = 0; i < 30 && skill != null; i++)
            if (skill.ghostAttackObjectList.Count > 0) TouchOn(skill.ghostAttackObjectList[0].ghost.gameObject);
        // The skill object is destroyed once every ghost is gone, which Unity's == reports as
        // null.
        Assert.True(skill == null);
    }

    [Fact]
    public void PoisonOfBoss40002IsRubbedOff()
    {
        PlayStage("boss-poison", 700040, 10);
        Play.Until(() => Boss<BossBase_MagicAttack>() != null, 120);
        Play.Until(() => Skill("BossSkill_Poison") != null, 30);
        Play.Until(() => GameUIManager.I.rubSign.activeSelf, 5);
        DotAttackInfo poison = Stage.userData.leader.dotAttackInfoList[0];
        Assert.Equal(DotAttackInfo.Type.POISON, poison.type);
        // Read before the rub, so the gain can be measured against it.
        float progress = poison.GetProgress();
        // A 400 px drag.
        EngineLoop.Drag(400, 300, 800, 300);
        EngineLoop.Run(0.5f);
        Assert.False(GameUIManager.I.rubSign.activeSelf);
        // eight strokes of 50 px take 0.1 s of the poison each, beside the 0.5 s that passed
        Assert.True(poison.enable && poison.GetProgress() >= progress + 1.3f / poison.durationTime - 0.001f);
    }
}
