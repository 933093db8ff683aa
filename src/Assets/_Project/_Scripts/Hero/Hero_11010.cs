/*
 * Dashes the hero to the nearest target, or 100 units forward when there is none, then spawns the
 * skill object. Skill fixes the start and stop points, and Update_Skill lerps between them over
 * the whole Skill animation. EndSkill creates the skill object and snaps the hero to the stop
 * point.
 */
using UnityEngine;

public class Hero_11010 : HeroBase
{
    public GameObject skillObjectPrefab = null;

    private Vector3 _skillStartPos = Vector3.zero;
    private Vector3 _skillTargetPos = Vector3.zero;

    protected override bool Update_Skill()
    {
        base.Update_Skill();

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Skill"))
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            float time = stateInfo.normalizedTime;
            if (time >= 0.99f)
                time = 1.0f;

            transform.position = Vector3.Lerp(_skillStartPos, _skillTargetPos, time);
        }

        return true;
    }

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        GameObject target = GetNearTarget();
        if (target != null)
        {
            BoxCollider2D targetCollider = target.GetComponent<BoxCollider2D>();

            _skillStartPos = transform.position;
            _skillTargetPos = transform.position;
            // Stops at the target's near collider edge: a target at x 500 with collider width 80
            // and originalDir.x 1 gives 460. The target must carry a BoxCollider2D.
            _skillTargetPos.x = target.transform.position.x - (originalDir.x * (targetCollider.size.x / 2.0f));
        }
        else
        {
            _skillStartPos = transform.position;
            _skillTargetPos = transform.position + new Vector3(originalDir.x * 100, 0, 0);
        }

        return true;
    }

    protected override void EndSkill()
    {
        base.EndSkill();

        // The object is placed at the hero's position as the last Update_Skill frame left it; the
        // snap to _skillTargetPos comes after.
        CreateSkillObject();

        transform.position = _skillTargetPos;
    }

    private void CreateSkillObject()
    {
        // 스킬 오브젝트 생성
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        skillObject.transform.position = this.transform.position;
        // The object takes the hero's local scale, so a mirrored hero gives a mirrored object.
        skillObject.transform.localScale = this.transform.localScale;

        // 스킬 오브젝트의 레이어를 세팅해 준다.
        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(skillObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        // 스킬 사용 이펙트 세팅
        var attackInfo = skillObject.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        // 카메라 흔들기
        GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake(new Vector3(10.0f, 10.0f, 0.0f), 0.4f);
    }
}
