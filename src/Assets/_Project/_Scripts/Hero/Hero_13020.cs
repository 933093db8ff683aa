/*
 * A ranged hero: Attack only sets the animation trigger, and CreateArrow, which the existing
 * comment ties to an animation event, spawns the arrow. CreateSkillObject fires a skill projectile
 * 10 units above the attack point. Both objects take the hero's parent and scale, the opponent
 * attack layer when needed, and originalDir as their flight direction.
 */
using UnityEngine;

public class Hero_13020 : HeroBase
{
    public GameObject arrowPrefab = null;
    public GameObject skillObjectPrefab = null;

    /// <summary>
    /// Replaces the base attack outright; it returns early while running or in the skill, and
    /// resets _attackTime when it starts.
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
    public void CreateArrow()
    {
        GameObject arrow = (GameObject)Instantiate(arrowPrefab);
        arrow.transform.parent = this.transform.parent;
        arrow.transform.position = attackPoint.transform.position;
        arrow.transform.localScale = this.transform.localScale;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(arrow, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        AttackInfo attackInfo = arrow.GetComponent<AttackInfo>();
        // Damage values are filled before the projectile is given its direction; both components
        // must be on the arrow prefab.
        SetAttackInfo(ref attackInfo);

        ProjectileObject projectileObject = arrow.GetComponent<ProjectileObject>();
        projectileObject.direction = originalDir;
    }

    public void CreateSkillObject()
    {
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        skillObject.transform.position = attackPoint.transform.position + new Vector3(0, 10, 0);
        skillObject.transform.localScale = this.transform.localScale;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(skillObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        // 스킬 사용 이펙트 세팅
        var attackInfo = skillObject.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        ProjectileObject projectileObject = skillObject.GetComponent<ProjectileObject>();
        projectileObject.direction = originalDir;
    }
}
