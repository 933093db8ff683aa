/*
 * Drops effectCount poison effects at shuffled, evenly spaced x offsets around the skill, one
 * every createEffectTime seconds. The base timer ends the skill independently of how many have
 * dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkill_Poision : BossSkillBase
{
    public int effectCount;
    public float range;
    public float createEffectTime;
    private float _currentCreateEffectTime;

    private List<float> _createXPosList = new List<float>();

    protected override void Start()
    {
        base.Start();

        // With range 400 and effectCount 4, the offsets are -200, -100, 0 and 100.
        float moveRange = range / effectCount;
        float startPos = -range / 2;
        for (int i = 0; i < effectCount; i++)
        {
            _createXPosList.Add(startPos);
            startPos += moveRange;
        }
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        if (_createXPosList.Count > 0)
        {
            _currentCreateEffectTime += Time.deltaTime;
            if (_currentCreateEffectTime >= createEffectTime)
            {
                // Removing the chosen slot means each offset is used once, and spawning stops when
                // the list is empty even if the skill is still alive.
                int index = Util.RandomMinMax(0, _createXPosList.Count - 1);
                float xPos = _createXPosList[index];
                _createXPosList.RemoveAt(index);

                GameObject poison = EffectManager.I.CreateEffect("Effect_Skill-Poision");
                poison.transform.parent = transform.parent;
                poison.transform.position = transform.position + new Vector3(xPos, 0, 0);

                _currentCreateEffectTime -= createEffectTime;
            }
        }

        base.Update();
    }
}
