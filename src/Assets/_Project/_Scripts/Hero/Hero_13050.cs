/*
 * A ranged hero throwing shurikens: Attack sets only the animation trigger, CreateShuriken spawns
 * a shuriken at the attack point, and CreateSkillObject spawns the skill object there too. Each
 * takes the hero's parent and scale, the opponent attack layer when needed, its damage data, and
 * originalDir as its direction.
 */
using UnityEngine;

public class Hero_13050 : HeroBase
{
    public GameObject shurikenPrefab = null;
    public GameObject skillObjectPrefab = null;

    /// <summary>
    /// Does not call base.Attack; it is skipped while running or in the skill, and otherwise
    /// restarts the attack timer.
    /// </summary>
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

    // 타격 애니메이션에서 이벤트로 호출된다.
    public void CreateShuriken()
    {
        GameObject shuriken = (GameObject)Instantiate(shurikenPrefab);
        shuriken.transform.parent = this.transform.parent;
        shuriken.transform.position = attackPoint.transform.position;
        shuriken.transform.localScale = this.transform.localScale;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(shuriken, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        AttackInfo attackInfo = shuriken.GetComponent<AttackInfo>();
        SetAttackInfo(ref attackInfo);

        ProjectileObject projectileObject = shuriken.GetComponent<ProjectileObject>();
        projectileObject.direction = originalDir;
    }

    public void CreateSkillObject()
    {
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        skillObject.transform.position = attackPoint.transform.position;
        skillObject.transform.localScale = this.transform.localScale;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(skillObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        // 스킬 사용 이펙트 세팅
        var attackInfo = skillObject.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        // The skill prefab must carry a HeroSkill_23050, which receives the direction in place of
        // a ProjectileObject.
        HeroSkill_23050 projectileObject = skillObject.GetComponent<HeroSkill_23050>();
        projectileObject.direction = originalDir;
    }
}
