/*
 * Moves the hero through five points during the Skill animation, one quarter of the clip per leg.
 * The path follows the camera because each frame adds how far the camera has moved since Skill
 * began. EndSkill puts the hero on the last point plus that same camera offset.
 */
using UnityEngine;

public class Hero_11060 : HeroBase
{
    private Vector3[] _skillPos = new Vector3[5];
    private Vector3 _oldCameraPos = Vector3.zero;

    protected override bool Update_Skill()
    {
        base.Update_Skill();

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Skill"))
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            float time = stateInfo.normalizedTime;
            if (time >= 0.99f)
                time = 1.0f;

            // Offset of the camera since Skill; adding it keeps the path fixed relative to the
            // screen.
            Vector3 addPos = Camera.main.transform.position - _oldCameraPos;
            if (time < 0.25f)
            {
                transform.position = Vector3.Lerp(_skillPos[0], _skillPos[1], time / 0.25f) + addPos;
            }
            else if (time < 0.50f)
            {
                transform.position = Vector3.Lerp(_skillPos[1], _skillPos[2], (time - 0.25f) / 0.25f) + addPos;
            }
            else if (time < 0.75f)
            {
                // At time 0.6 this leg uses (0.6 - 0.5) / 0.25 = 0.4 between +200 and +400,
                // putting the hero 280 ahead of the start.
                transform.position = Vector3.Lerp(_skillPos[2], _skillPos[3], (time - 0.5f) / 0.25f) + addPos;
            }
            else
            {
                transform.position = Vector3.Lerp(_skillPos[3], _skillPos[4], (time - 0.75f) / 0.25f) + addPos;
            }
        }

        return true;
    }

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        _skillPos[0] = transform.position;
        // Waypoints relative to the start along originalDir.x: 0, +600, +200, +400, then -100.
        _skillPos[1] = transform.position + new Vector3(originalDir.x * 600, 0, 0);
        _skillPos[2] = transform.position + new Vector3(originalDir.x * 200, 0, 0);
        _skillPos[3] = transform.position + new Vector3(originalDir.x * 400, 0, 0);
        _skillPos[4] = transform.position + new Vector3(-originalDir.x * 100, 0, 0);

        _oldCameraPos = Camera.main.transform.position;

        // 스킬 사용 이펙트 세팅
        var attackInfo = attackPoint.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        return true;
    }

    protected override void EndSkill()
    {
        base.EndSkill();

        Vector3 addPos = Camera.main.transform.position - _oldCameraPos;
        transform.position = _skillPos[4] + addPos;
    }
}
