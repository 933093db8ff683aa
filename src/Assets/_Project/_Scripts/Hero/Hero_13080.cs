/*
 * A ranged hero firing bullets: Attack sets only the animation trigger. CreateBullet spawns a
 * bullet at the attack point with damage and originalDir as its direction, and CreateSkillObject
 * spawns the skill object there with skill damage. Both copy the hero's parent and scale and
 * switch to the opponent attack layer for an opponent hero.
 */
using UnityEngine;

public class Hero_13080 : HeroBase
{
    public GameObject bulletPrefab = null;
    public GameObject skillObjectPrefab = null;

    /// <summary>
    /// Does not call base.Attack; it is skipped while running or in the skill.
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
    public void CreateBullet()
    {
        GameObject bullet = (GameObject)Instantiate(bulletPrefab);
        bullet.transform.parent = this.transform.parent;
        bullet.transform.position = attackPoint.transform.position;
        bullet.transform.localScale = this.transform.localScale;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(bullet, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        AttackInfo attackInfo = bullet.GetComponent<AttackInfo>();
        SetAttackInfo(ref attackInfo);

        ProjectileObject projectileObject = bullet.GetComponent<ProjectileObject>();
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
        // No direction is assigned here; the object only gets the hero's scale and skill damage.
        SetSkillAttackInfo(ref attackInfo, 0);
    }
}
