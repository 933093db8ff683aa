/*
 * Keeps the hero at its starting screen spot while the skill runs, using the position and camera
 * offset recorded in Skill, and refuses the skill when HP is full.
 */
using UnityEngine;

public class Hero_12050 : HeroBase
{
    private Vector3 _skillStartPos = Vector3.zero;
    private Vector3 _oldCameraPos = Vector3.zero;

    protected override bool Update_Skill()
    {
        base.Update_Skill();

        if (isSkill == true)
        {
            // Camera travel since Skill, added so the hero rides along with the view.
            Vector3 addPos = Camera.main.transform.position - _oldCameraPos;
            transform.position = _skillStartPos + addPos;
        }

        return true;
    }

    public override bool Skill()
    {
        float hp = 0.0f;
        float maxHp = 0.0f;

        if (characterType == CharacterType.USER)
        {
            hp = GameManager.I.userData.hp;
            maxHp = GameManager.I.userData.maxHp;
        }
        else if (characterType == CharacterType.OPPONENT)
        {
            hp = GameManager.I.opponentData.hp;
            maxHp = GameManager.I.opponentData.maxHp;
        }

        // Checked before base.Skill, so a refusal changes no state. For a characterType other than
        // USER or OPPONENT both values stay 0, and the skill is always refused.
        if (hp == maxHp)
            return false;

        bool result = base.Skill();
        if (result == false)
            return false;

        _skillStartPos = transform.position;
        _oldCameraPos = Camera.main.transform.position;

        return true;
    }

    protected override void EndSkill()
    {
        base.EndSkill();

        Vector3 addPos = Camera.main.transform.position - _oldCameraPos;
        transform.position = _skillStartPos + addPos;
    }
}
