/*
 * Boss rolling-stone skill that spawns a table-defined number of stones evenly over activeTime at
 * its own position. Each stone is thrown up and to the left with a random force. The skill
 * destroys itself after the last stone, and base.Update is not called.
 */
using UnityEngine;

public class BossSkill_RollingStone : BossSkillBase
{
    private int _targetCount;
    private int _createCount;
    private float _targetTime;
    private float _createTime;

    public MonsterSkillTable.SkillData skillData { get; private set; }

    protected override void Start()
    {
        base.Start();

        // Monster skill table entry 50020 supplies the stone count and is exposed as skillData.
        // The interval is activeTime / count.
        skillData = Main.I.monsterSkillTable.dic[50020];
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
        if (_createTime >= _targetTime)
        {
            GameObject objSkillAttack = Instantiate(bossSkillAttackObjectPrefab) as GameObject;
            objSkillAttack.transform.parent = transform.parent;
            objSkillAttack.transform.position = transform.position;

            RollingStoneObject rollingStoneObject = objSkillAttack.GetComponent<RollingStoneObject>();
            // The force is x = -(100 to 200) and y = 50 to 150, times 300. For example, (-150,
            // 100) becomes (-45000, 30000), a push leftward and up.
            rollingStoneObject.rigidbody2D.AddForce(new Vector2(-Util.RandomMinMax(100, 200), Util.RandomMinMax(50, 150)) * 300);
            SetSkillAttackInfo(ref rollingStoneObject.skillAttackInfo);

            _createCount++;
            if (_createCount >= _targetCount)
            {
                Destroy(gameObject);
            }

            // Leftover time carries over to keep the spawn schedule even.
            _createTime -= _targetTime;
        }
    }
}
