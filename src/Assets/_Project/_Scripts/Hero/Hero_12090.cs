/*
 * CreateSkillObject spawns the skill prefab on the ground ahead of the character, sets its layer
 * for an opponent and its skill damage, then shakes the game root.
 */
using UnityEngine;

public class Hero_12090 : HeroBase
{
    public GameObject skillObjectPrefab = null;

    private void CreateSkillObject()
    {
        // 스킬 오브젝트 생성
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;
        // The object is 200 units ahead along originalDir.x, 20 below groundYPos, at the
        // character's depth; with character x 100 and originalDir.x -1 it lands at x -100.
        skillObject.transform.position = new Vector3(character.transform.position.x + originalDir.x * 200, GameBGManager.I.groundYPos - 20.0f, character.transform.position.z);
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
