/*
 * Sweeps the skill 1280 units to the left over activeTime, dropping a firewall particle at ground
 * height every createFireWallTime seconds, then lets the base timer spawn the attack and end the
 * skill.
 */
using UnityEngine;

public class BossSkill_FireStorm : BossSkillBase {
    public float createFireWallTime;
    private float _currentCreateFireWallTime;

    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;

    protected override void Start()
    {
        base.Start();

        startPos = transform.position;
        endPos = startPos + new Vector3(-1280, 0, 0);
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        // t uses the time before base.Update adds this frame. With activeTime 4, at 2 s t is 0.5
        // and x is the start minus 640.
        float t = _currentActiveTime / activeTime;
        transform.position = Vector3.Lerp(startPos, endPos, t);

        _currentCreateFireWallTime += Time.deltaTime;
        if(_currentCreateFireWallTime >= createFireWallTime)
        {
            GameObject fx = EffectManager.I.CreateParticle("ParticleEffect-Firewall");
            fx.transform.parent = transform.parent;
            fx.transform.position = new Vector3(transform.position.x, GameBGManager.I.groundYPos, 0);

            // Subtracting keeps the leftover time, so firewall spacing does not drift with frame
            // length.
            _currentCreateFireWallTime -= createFireWallTime;
        }

        base.Update();
    }
}
