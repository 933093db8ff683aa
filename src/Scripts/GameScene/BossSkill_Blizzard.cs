/*
 * Boss blizzard skill that spreads a fixed number of blizzard drops evenly over its active time.
 * Each drop spawns at a random horizontal offset of up to 300 from this object. The skill destroys
 * itself after the last drop.
 */
using UnityEngine;

public class BossSkill_Blizzard : BossSkillBase {
    private int _targetCount;
    private int _createCount;
    private float _targetTime;
    private float _createTime;

    protected override void Start()
    {
        base.Start();

        // The drop count comes from monster skill table entry 50023. The interval is activeTime /
        // count, so an activeTime of 3 with 6 drops spawns one drop every 0.5 s.
        MonsterSkillTable.SkillData skillData = Main.I.monsterSkillTable.dic[50023];
        _targetCount = (int)skillData.skillCount;
        _createCount = 0;
        _targetTime = activeTime / _targetCount;
        _createTime = 0;
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        _createTime += Time.deltaTime;
        // At most one drop spawns per frame.
        if (_createTime >= _targetTime)
        {
            GameObject objSkillAttack = Instantiate(bossSkillAttackObjectPrefab) as GameObject;
            objSkillAttack.transform.parent = transform.parent;
            objSkillAttack.transform.position = transform.position + new Vector3(Util.RandomMinMax(-300, 300), 0, 0);

            BlizzardObject blizzardObject = objSkillAttack.GetComponent<BlizzardObject>();
            // The base class fills the drop's skillAttackInfo in place through the ref.
            SetSkillAttackInfo(ref blizzardObject.skillAttackInfo);

            _createCount++;
            if(_createCount >= _targetCount)
            {
                // base.Update is never called in this class, so this Destroy is what ends the
                // skill.
                Destroy(gameObject);
            }

            // Subtracting the interval instead of zeroing the timer keeps leftover time, so frame
            // jitter does not push later drops back.
            _createTime -= _targetTime;
        }
    }
}
