/*
 * Boss fire skill that builds, in Start, a list of horizontal offsets mirrored around this object.
 * Every createEffectTime seconds it spawns firewall particles at the next two offsets, until the
 * list is empty. base.Update runs on every unpaused frame after the spawning step.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkill_Fire : BossSkillBase
{
    public int effectCount;
    public float range;
    public float createEffectTime;
    private float _currentCreateEffectTime;

    private List<float> _createXPosList = new List<float>();

    protected override void Start()
    {
        base.Start();

        // Offsets step outward by range / effectCount. With range 600 and effectCount 6 the list
        // is -100, 100, -200, 200, -300, 300. Because effectCount / 2 is integer division, an odd
        // count drops its last step.
        float moveRange = range / effectCount;
        float startPos = 0;
        for (int i = 0; i < effectCount / 2; i++)
        {
            _createXPosList.Add(startPos - (i + 1) * moveRange);
            _createXPosList.Add(startPos + (i + 1) * moveRange);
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
                // Start adds offsets in pairs, so the list length stays even and two removals per
                // tick never run past the end. Each tick places the left and right walls at the
                // same distance.
                for (int i = 0; i < 2; i++)
                {
                    float xPos = _createXPosList[0];
                    _createXPosList.RemoveAt(0);
                    GameObject fx = EffectManager.I.CreateParticle("ParticleEffect-Firewall");
                    fx.transform.parent = transform.parent;
                    fx.transform.position = transform.position + new Vector3(xPos, 0, 0);
                }
                // Leftover time carries over to the next tick instead of being discarded.
                _currentCreateEffectTime -= createEffectTime;
            }
        }

        base.Update();
    }
}
