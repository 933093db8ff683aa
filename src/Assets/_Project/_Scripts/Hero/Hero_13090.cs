/*
 * A cannon hero: Attack sets only the animation trigger, and CreateCannon spawns a shell flying
 * along originalDir. Skill picks a ground point under a random target, or 300 units ahead of the
 * camera when there are no targets. CreateSkillObject hands that point to the skill object's
 * HeroSkill_23090 and pushes the hero backwards. Skill must run before CreateSkillObject, or the
 * point is the initial (1, 1, 1).
 */
using System.Collections.Generic;
using UnityEngine;

public class Hero_13090 : HeroBase
{
    public GameObject cannonPrefab = null;
    public GameObject skillObjectPrefab = null;

    private Vector3 _skillTargetPos = Vector3.one;

    public override void Attack()
    {
        if (isRun == true)
            return;

        if (isSkill == true)
            return;

        isAttack = true;
        _attackTime = 0.0f;

        animator.SetTrigger("isAttack");
    }

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        List<GameObject> targetList = new List<GameObject>();
        GetTargetList(ref targetList);

        if (targetList.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1
            // can be chosen.
            int index = Random.Range(0, targetList.Count);

            GameObject target = targetList[index];
            _skillTargetPos = target.transform.position;
            // Only y is moved to the ground; x and z are the target's own.
            _skillTargetPos.y = GameBGManager.I.groundYPos;
        }
        else
        {
            _skillTargetPos.x = Camera.main.transform.position.x + originalDir.x * 300;
            _skillTargetPos.y = GameBGManager.I.groundYPos;
            _skillTargetPos.z = this.transform.position.z;
        }

        // Clear empties the local list; a new list is built on every Skill call.
        targetList.Clear();

        return true;
    }

    // 타격 애니메이션에서 이벤트로 호출된다.
    public void CreateCannon()
    {
        GameObject cannon = (GameObject)Instantiate(cannonPrefab);
        cannon.transform.parent = this.transform.parent;
        cannon.transform.position = attackPoint.transform.position;
        cannon.transform.localScale = this.transform.localScale;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(cannon, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        AttackInfo attackInfo = cannon.GetComponent<AttackInfo>();
        SetAttackInfo(ref attackInfo);

        ProjectileObject projectileObject = cannon.GetComponent<ProjectileObject>();
        projectileObject.direction = originalDir;
    }

    public void CreateSkillObject()
    {
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        skillObject.transform.position = attackPoint.transform.position;
        skillObject.transform.localScale = this.transform.localScale;

        HeroSkill_23090 projectileObject = skillObject.GetComponent<HeroSkill_23090>();
        // The point chosen in Skill is passed on here.
        projectileObject.targetPos = _skillTargetPos;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(skillObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        // 스킬 사용 이펙트 세팅
        var attackInfo = skillObject.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        // Velocity is zeroed first so the recoil is the same however the hero was moving: with
        // originalDir.x 1 the impulse is (-600, 0).
        this.rigidbody2D.velocity = Vector2.zero;
        this.rigidbody2D.AddForce(new Vector2(-originalDir.x, 0) * 600.0f, ForceMode2D.Impulse);
    }
}
