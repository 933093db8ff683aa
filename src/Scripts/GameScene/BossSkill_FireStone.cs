/*
 * Boss fire-stone skill that runs as a step machine. In step 0 the stone flies along a spline
 * toward a point just above the ground to the left. It then hides, scatters rubble and shakes the
 * game root. In step 1 it spawns mirrored pairs of firewalls on the ground until its offset list
 * is empty. Step 2 has no case of its own. SetStep changes the step and resets the per-step timer,
 * and base.Update runs after the step logic on every unpaused frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkill_FireStone : BossSkillBase
{
    public SpriteRenderer spriteRenderer;

    public int effectCount;
    public float range;
    public float createEffectTime;
    private float _currentCreateEffectTime;

    private int _step;
    private float _stepTime;

    private Vector3[] movePos = new Vector3[4];
    private List<float> _createXPosList = new List<float>();

    protected override void Start()
    {
        base.Start();

        // The four points go to Util.GetSplineCurve in this order. [1] is the start position and
        // [2] is 400 to the left and 70 above the ground line. [0] is offset from the start, and
        // [3] lies 500 below [2].
        movePos[0] = transform.position + new Vector3(500, -800, 0);
        movePos[1] = transform.position;
        movePos[2] = new Vector3(transform.position.x - 400, GameBGManager.I.groundYPos + 70, 0);
        movePos[3] = movePos[2] + new Vector3(0, -500, 0);

        float moveRange = range / effectCount;
        float startPos = 0;
        // The mirrored offset list works as in BossSkill_Fire: range / effectCount per step, added
        // in left/right pairs.
        for (int i = 0; i < effectCount / 2; i++)
        {
            _createXPosList.Add(startPos - (i + 1) * moveRange);
            _createXPosList.Add(startPos + (i + 1) * moveRange);
        }

        // This call also zeroes _stepTime, so the flight timing starts from Start.
        SetStep(0);
    }

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        _stepTime += Time.deltaTime;
        switch(_step)
        {
            case 0:
                {
                    // The flight takes 30 percent of activeTime. With activeTime 2 it lasts 0.6 s,
                    // and t is 0.5 at 0.3 s.
                    if (_stepTime < activeTime * 0.3f)
                    {
                        float t = _stepTime / (activeTime * 0.3f);
                        transform.position = Util.GetSplineCurve(movePos[0], movePos[1], movePos[2], movePos[3], t);
                    }
                    else
                    {
                        // The landing branch runs once, because SetStep(1) follows. The sprite is
                        // hidden rather than destroyed so that the object keeps running step 1.
                        spriteRenderer.enabled = false;
                        int createCount = 10;
                        for (int i = 0; i < createCount; i++)
                        {
                            GameObject obj = ObjectManager.I.CreateObject("Object_Rubble");
                            obj.transform.parent = transform.parent;
                            obj.transform.position = transform.position;

                            // Random.Range with ints excludes its maximum, so x is about -1 to 1
                            // and y is 1 to about 1.5. This keeps every piece heading upward. The
                            // direction is normalized and then scaled by a force of 4000 to 6000.
                            Vector2 direction = new Vector2(Random.Range(-100, 100) * 0.01f, Random.Range(100, 150) * 0.01f);
                            obj.rigidbody2D.AddForce(direction.normalized * Random.Range(4000, 6000));
                        }
                        GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake(new Vector3(10, 10, 0), 0.5f);
                        SetStep(1);
                    }
                }
                break;
            case 1:
                {
                    // Each firewall uses the stone's landing x plus an offset, with y snapped to
                    // the ground line.
                    if (_createXPosList.Count > 0)
                    {
                        _currentCreateEffectTime += Time.deltaTime;
                        if (_currentCreateEffectTime >= createEffectTime)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                float xPos = _createXPosList[0];
                                _createXPosList.RemoveAt(0);
                                GameObject fx = EffectManager.I.CreateParticle("ParticleEffect-Firewall");
                                fx.transform.parent = transform.parent;
                                Vector3 createPos = transform.position;
                                createPos.x = createPos.x + xPos;
                                createPos.y = GameBGManager.I.groundYPos;
                                fx.transform.position = createPos;
                            }
                            _currentCreateEffectTime -= createEffectTime;
                        }
                    }
                    else
                    {
                        // After the last pair, only base.Update keeps running.
                        SetStep(2);
                    }
                }
                break;
        }

        base.Update();
    }

    /// <summary>
    /// Resetting _stepTime lets each step measure its own time from zero.
    /// </summary>
    private void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0;
    }
}
