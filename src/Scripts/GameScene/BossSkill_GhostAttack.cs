/*
 * Spawns childCount ghosts in Start and lives while any survive. Each unpaused frame it explodes
 * and drops dead ghosts, or all of them once the player's hp is zero or play stops. It destroys
 * itself when none remain, and otherwise rescales its own damage by the ghosts left. It skips
 * base.Update, so activeTime is unused.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkill_GhostAttack : BossSkillBase {
    public SkillAttackInfo skillAttackInfo { get; private set; }
    public MonsterSkillTable.SkillData skillData { get; private set; }
    [HideInInspector]
    public List<GhostAttackObject> ghostAttackObjectList = new List<GhostAttackObject>();

    private float _originalAtkMin;
    private float _originalAtkMax;

    protected override void Start()
    {
        base.Start();

        skillAttackInfo = GetComponent<SkillAttackInfo>();
        _originalAtkMin = skillAttackInfo.atkMin;
        // These are saved once so the per-frame rescale always starts from the unscaled values
        // rather than compounding.
        _originalAtkMax = skillAttackInfo.atkMax;

        skillData = Main.I.monsterSkillTable.dic[50018];

        // Rows step down 80 and wrap up 100 when they pass -100, so y runs 100, 20, -60, -40, -20,
        // -100, -80.
        float yPos = 100;
        for (int i = 0; i < skillData.childCount; i++)
        {
            GameObject obj = Instantiate(bossSkillAttackObjectPrefab) as GameObject;
            obj.transform.parent = transform.parent;
            obj.transform.position = transform.position + new Vector3(-320 + Util.RandomMinMax(-50, 50), yPos, 0);
            GhostAttackObject ghostAttackObject = obj.GetComponent<GhostAttackObject>();
            // The skill data's childHp becomes each ghost's lifetime in seconds.
            ghostAttackObject.activeTime = skillData.childHp;
            ghostAttackObjectList.Add(ghostAttackObject);

            yPos -= 80;
            if(yPos < -100)
            {
                yPos += 100;
            }
        }
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        for (int i = 0; i < ghostAttackObjectList.Count; i++)
        {
            if(ghostAttackObjectList[i].IsDeath() || GameManager.I.userData.hp == 0 || GameManager.I.gameState != GameManager.GameState.PLAY)
            {
                ghostAttackObjectList[i].Destroy();
                ghostAttackObjectList.RemoveAt(i);
                // Stepping back after RemoveAt keeps the element that shifted into slot i from
                // being skipped.
                i--;
            }
        }

        if(ghostAttackObjectList.Count == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            float rate = ghostAttackObjectList.Count / skillData.childCount;
            skillAttackInfo.atkMin = _originalAtkMin * rate;
            skillAttackInfo.atkMax = _originalAtkMax * rate;
        }
    }
}
