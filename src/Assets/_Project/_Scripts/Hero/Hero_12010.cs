/*
 * Pins the hero during the skill to the spot where Skill was called, shifted by how far the camera
 * has moved since, so the hero keeps its place on screen. EndSkill applies the same offset once
 * more.
 */
using UnityEngine;

public class Hero_12010 : HeroBase
{
    private Vector3 _skillStartPos = Vector3.zero;
    private Vector3 _oldCameraPos = Vector3.zero;

    protected override bool Update_Skill()
    {
        base.Update_Skill();

        if (isSkill == true)
        {
            Vector3 addPos = Camera.main.transform.position - _oldCameraPos;
            transform.position = _skillStartPos + addPos;
        }

        return true;
    }

    public override bool Skill()
    {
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
