/*
 * A magic hero: Attack plays a cast sound and sets the trigger, CreateMagicBall spawns a ball at
 * the attack point, and CreateSkillObject spawns a skill ball at one of three heights chosen by
 * its index. The balls fly along originalDir.x only, take the opponent attack layer for an
 * opponent hero, and get normal or skill damage.
 */
using UnityEngine;

public class Hero_14020 : HeroBase
{
    public GameObject magicBallPrefab = null;
    public GameObject skillObjectPrefab = null;

    public override void Attack()
    {
        if (isRun == true)
            return;

        if (isSkill == true)
            return;

        isAttack = true;
        _attackTime = 0.0f;

        animator.SetTrigger("isAttack");
        SoundManager.I.PlaySound("MagicCast01");
    }

    // 타격 애니메이션에서 이벤트로 호출된다.
    public void CreateMagicBall()
    {
        GameObject magicBall = (GameObject)Instantiate(magicBallPrefab);
        // Only parent and position are set, so the ball keeps the prefab's own scale.
        magicBall.transform.parent = this.transform.parent;
        magicBall.transform.position = attackPoint.transform.position;

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(magicBall, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        AttackInfo attackInfo = magicBall.GetComponent<AttackInfo>();
        SetAttackInfo(ref attackInfo);

        MagicBallObject magicBallObject = magicBall.GetComponent<MagicBallObject>();
        // y and z are dropped, so the ball flies level: an originalDir of (-1, 0.5, 0) becomes
        // (-1, 0, 0).
        magicBallObject.direction = new Vector3(originalDir.x, 0, 0);
    }

    public void CreateSkillObject(int index)
    {
        GameObject skillObject = (GameObject)Instantiate(skillObjectPrefab);
        skillObject.transform.parent = this.transform.parent;

        // Index 1 places the ball 30 above the attack point, 2 places it 30 below, and any other
        // value, such as 0, uses the point itself.
        if (index == 1)
        {
            skillObject.transform.position = attackPoint.transform.position + new Vector3(0, 30, 0);

        }
        else if (index == 2)
        {
            skillObject.transform.position = attackPoint.transform.position + new Vector3(0, -30, 0);
        }
        else
        {
            skillObject.transform.position = attackPoint.transform.position;
        }

        if (characterType == CharacterType.OPPONENT)
        {
            Util.SetLayerRecursively(skillObject, LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"));
        }

        // 스킬 사용 이펙트 세팅
        var attackInfo = skillObject.GetComponent<SkillAttackInfo>();
        SetSkillAttackInfo(ref attackInfo, 0);

        HeroSkill_24020 magicBallObject = skillObject.GetComponent<HeroSkill_24020>();
        magicBallObject.direction = new Vector3(originalDir.x, 0, 0);
    }
}
