/*
 * Skill chooses a spot above a random target, or 300 units ahead of the camera when there are no
 * targets, always at y 720. CreateSkillObject spawns the prefab there and sets its layers and
 * skill damage. Skill must run first, or the object appears at the initial (1, 1, 1).
 */
using System.Collections.Generic;
using UnityEngine;

public class Hero_11050 : HeroBase
{
    public GameObject skillObjectPrefab = null;

    private Vector3 _skillTargetPos = Vector3.one;

    public override bool Skill()
    {
        bool result = base.Skill();
        if (result == false)
            return false;

        List<GameObject> targetList = new List<GameObject>();
        GetTargetList(ref targetList);

        if (targetList.Count > 0)
        {
            // The int overload excludes the upper bound, so index falls in 0 to Count - 1.
            int index = Random.Range(0, targetList.Count);

            GameObject target = targetList[index];
            _skillTargetPos = target.transform.position;
            _skillTargetPos.y = 720;
        }
        else
        {
            // With camera x 1000 and originalDir.x -1 the fallback x is 700.
            _skillTargetPos.x = Camera.main.transform.position.x + originalDir.x * 300;
            _skillTargetPos.y = 720;
            _skillTargetPos.z = this.transform.position.z;
        }

        targetList.Clear();

        return true;
    }

    private void CreateSkillObject()
    {
        // 스킬 오브젝트 생성
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        skillObject.transform.position = _skillTargetPos;

        // 스킬 오브젝트의 레이어를 세팅해 준다.
        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(skillObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        // 스킬 사용 이펙트 세팅
        var attackInfo = skillObject.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);
    }
}
