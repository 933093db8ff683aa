using UnityEngine;

public class Hero_11090 : HeroBase
{
    public GameObject skillObjectPrefab = null;

    // 타격 애니메이션에서 이벤트로 호출된다.
    public void CreateSkillObject()
    {
        // 스킬 오브젝트 생성
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        skillObject.transform.position = attackPoint.transform.position;
        skillObject.transform.localScale = this.transform.localScale;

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
