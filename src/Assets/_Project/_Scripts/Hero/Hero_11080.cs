/*
 * While the skill is active, each Update_Skill call moves the hero 16 local units along
 * originalDir.x and stops once the nearest target is close; Skill sets the attack info on
 * attackPoint only after the base call succeeds.
 */
using UnityEngine;

public class Hero_11080 : HeroBase
{
    protected override bool Update_Skill()
    {
        base.Update_Skill();

        const float speed = 16.0f;
        if (isSkill == true)
        {
            float range = speed;
            GameObject target = GetNearTarget();
            if (target != null)
            {
                BoxCollider2D attackerCollider = GetComponent<BoxCollider2D>();
                BoxCollider2D targetCollider = target.GetComponent<BoxCollider2D>();

                // Gap between the collider edges along the facing direction: for example, centers
                // 300 apart with widths 40 and 60 gives 300 - 50 = 250, so the hero keeps moving.
                float attackRange = (target.transform.position.x + targetCollider.center.x - (transform.position.x + attackerCollider.center.x)) * direction.x;
                attackRange -= (attackerCollider.size.x + targetCollider.size.x) / 2.0f;

                if (attackRange < 100) // 근처까지 오면
                {
                    range = 0.0f; // 강제로 멈춘다.
                }
            }
            float speedX = originalDir.x * range;
            Vector3 pos = transform.localPosition;
            pos.x += speedX;
            transform.localPosition = pos;
        }

        return true;
    }

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        // 스킬 사용 이펙트 세팅
        var attackInfo = attackPoint.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        return true;
    }
}
