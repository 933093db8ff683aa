/*
 * Dashes the hero across the screen during the Skill animation toward a point 940 units ahead of
 * the camera, adding camera travel so the dash follows the view. EndSkill then places the hero 740
 * units behind the camera centre.
 */
using UnityEngine;

public class Hero_12080 : HeroBase
{
    private Vector3 _skillStartPos = Vector3.zero;
    private Vector3 _skillTargetPos = Vector3.zero;
    private Vector3 _oldCameraPos = Vector3.zero;

    protected override bool Update_Skill()
    {
        base.Update_Skill();

        if (isSkill == true)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Skill"))
            {
                var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                float time = stateInfo.normalizedTime;
                if (time >= 0.99f)
                    time = 1.0f;

                Vector3 addPos = Camera.main.transform.position - _oldCameraPos;
                transform.position = Vector3.Lerp(_skillStartPos, _skillTargetPos, time) + addPos;
            }
        }

        return true;
    }

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        _skillStartPos = transform.position;
        _skillTargetPos = transform.position;
        // Only x is set against the camera; y and z stay the hero's own. With camera x 0 and
        // originalDir.x 1 the dash aims at 940 and EndSkill moves the hero to -740.
        _skillTargetPos.x = Camera.main.transform.position.x + 940 * originalDir.x;

        _oldCameraPos = Camera.main.transform.position;

        // 스킬 사용 이펙트 세팅
        var attackInfo = attackPoint.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        return true;
    }

    protected override void EndSkill()
    {
        base.EndSkill();

        Vector3 pos = transform.position;
        pos.x = Camera.main.transform.position.x - 740 * originalDir.x;
        transform.position = pos;
    }
}
