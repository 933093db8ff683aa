/*
 * Gives this hero a melee touch attack and a dash skill. Skill stores a three-point path and the
 * attack data. Each Update_Skill frame then places the hero on that path by the Skill animation's
 * progress and calls CreateSkillEffect for afterimages, and EndSkill snaps the hero to the path's
 * end. TouchAttack spawns a weaker hitbox as a child at the moment it sets its trigger.
 */
using UnityEngine;

public class Hero_10000 : HeroBase
{
    public GameObject touchAttackPrefab;

    private Vector3 _skillStartPos = Vector3.zero;
    private Vector3 _skillTargetPos = Vector3.zero;
    private Vector3 _skillEndPos = Vector3.zero;
    protected float _createSkillEffectTime;

    protected override bool Update_Skill()
    {
        base.Update_Skill();

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Skill"))
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            float time = stateInfo.normalizedTime;
            // Snapping the tail to 1 lets the final frames land exactly on the end point.
            if (time >= 0.99f)
                time = 1.0f;

            // The first half of the clip runs from start to target and the second half from target
            // to end; at time 0.75 the second lerp gets (0.75 - 0.5) / 0.5 = 0.5.
            if (time < 0.5f)
            {
                transform.position = Vector3.Lerp(_skillStartPos, _skillTargetPos, time / 0.5f);
            }
            else
            {
                transform.position = Vector3.Lerp(_skillTargetPos, _skillEndPos, (time - 0.5f) / 0.5f);
            }

            CreateSkillEffect();
        }

        return true;
    }

    public override void Attack()
    {
        base.Attack();
    }

    public void CreateSkillEffect()
    {
        if (isSkill == false)
            return;

        float delayTime = 0.02f;
        // Subtracting the interval instead of zeroing keeps the leftover time. With 0.03 s frames
        // a copy spawns on every call, leaving 0.01, 0.02, then 0.03 behind.
        _createSkillEffectTime += Time.deltaTime;
        if (_createSkillEffectTime >= delayTime)
        {
            Vector3 scale = character.transform.localScale;
            scale.x *= -direction.x;

            var effect = EffectManager.I.CreateEffect("Effect-HeroMirage");
            effect.transform.parent = transform.parent;
            effect.transform.position = pivot.transform.position;
            effect.transform.localRotation = pivot.transform.localRotation;
            effect.transform.localScale = scale;
            // Copies the sprite shown this frame, so each afterimage holds the pose it had when it
            // spawned.
            effect.GetComponent<AutoDisableObject>().targetSpriteRenderer.sprite = character.GetComponent<SpriteRenderer>().sprite;

            _createSkillEffectTime -= delayTime;
        }
    }

    public void TouchAttack()
    {
        if (isRun == true)
            return;

        if (isSkill == true)
            return;

        isAttack = true;
        _attackTime = 0.0f;

        CreateTouchAttack();

        animator.SetTrigger("isTouchAttack");
        SoundManager.I.PlaySound("SwingM01");
    }

    public void CreateTouchAttack()
    {
        GameObject effectObject = (GameObject)Instantiate(touchAttackPrefab);
        effectObject.transform.parent = this.transform;
        effectObject.transform.localPosition = new Vector3(-50.0f, 0, 0);
        effectObject.transform.localScale = Vector3.one;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(effectObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        AttackInfo attackInfo = effectObject.GetComponent<AttackInfo>();
        SetAttackInfo(ref attackInfo);
        // Scaled after SetAttackInfo fills the values: an atkMin of 100 becomes 90.
        attackInfo.atkMin *= 0.9f;
        attackInfo.atkMax *= 0.9f;
    }

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        animator.SetBool("isTouchAttack", false);

        _skillStartPos = transform.position;
        // The target is 600 ahead along originalDir.x and the end is 100 behind the start; from x
        // = 0 with originalDir.x = -1 they are -600 and 100.
        _skillTargetPos = transform.position + new Vector3(originalDir.x * 600, 0, 0);
        _skillEndPos = transform.position + new Vector3(-originalDir.x * 100, 0, 0);

        _createSkillEffectTime = 0.0f;

        // 스킬 사용 이펙트 세팅
        var attackInfo = attackPoint.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        return true;
    }

    protected override void EndSkill()
    {
        base.EndSkill();

        transform.position = _skillEndPos;
    }
}
