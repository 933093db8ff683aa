/*
 * Boss lightning skill that divides the screen width into equal slots and picks one random x
 * inside each slot in Start. Every createEffectTime seconds it strikes a lightning effect on the
 * ground at a randomly chosen remaining slot, placed relative to the camera, and plays a cast
 * sound. base.Update runs on every unpaused frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkill_Lightning : BossSkillBase {
    public float createEffectTime;

    private float _currentCreateEffectTime;

    private List<float> _createXPosList = new List<float>();
    protected override void Start()
    {
        base.Start();

        // The strike count is activeTime / createEffectTime, truncated. For example, a width of
        // 1280 with 4 strikes gives slots of 320 starting at -640, so one x falls in each of
        // -640..-320, -320..0, 0..320 and 320..640.
        int createCount = (int)(activeTime / createEffectTime);
        float startPos = -Util.SCREEN_WIDTH / 2f;
        float moveRange = Util.SCREEN_WIDTH / createCount;
        for (int i = 0; i < createCount; i++)
        {
            float xPos = Util.RandomMinMax(startPos, startPos + moveRange);
            _createXPosList.Add(xPos);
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
                // Choosing a random slot means strikes do not sweep left to right. Removing the
                // slot ensures each slot is struck only once.
                int index = Util.RandomMinMax(0, _createXPosList.Count - 1);
                float xPos = _createXPosList[index];
                _createXPosList.RemoveAt(index);

                GameObject fx = EffectManager.I.CreateEffect("Effect_Skill-Lightning");
                fx.transform.parent = transform.parent;
                // The offset is added to the camera's x, so strikes cover the currently visible
                // screen.
                fx.transform.position = new Vector3(Camera.main.transform.position.x + xPos, GameBGManager.I.groundYPos, 0);

                _currentCreateEffectTime -= createEffectTime;

                SoundManager.I.PlaySound("LightningCast");
            }
        }

        base.Update();
    }
}
