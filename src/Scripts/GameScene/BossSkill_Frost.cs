/*
 * Spawns snow effects just right of the camera at a random height every createEffectTime seconds
 * until the base timer ends the skill. When destroyed, it disables every SnowObject under the game
 * root.
 */
using UnityEngine;

public class BossSkill_Frost : BossSkillBase {
    public float createEffectTime;

    private float _currentCreateEffectTime;

    protected override void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        _currentCreateEffectTime += Time.deltaTime;
        if(_currentCreateEffectTime >= createEffectTime)
        {
            Vector3 createPos = Camera.main.transform.position;
            createPos.x = createPos.x + 740;
            // Height is a random value between 200 and 700, and z is flattened to 0.
            createPos.y = Util.RandomMinMax(200, 700);
            createPos.z = 0;

            GameObject effect = EffectManager.I.CreateEffect("Effect-Snow");
            effect.transform.parent = transform.parent;
            effect.transform.position = createPos;

            // Subtracting carries the leftover time into the next interval instead of dropping it.
            _currentCreateEffectTime -= createEffectTime;
        }

        base.Update();
    }

    void OnDestroy()
    {
        SnowObject[] snowObjectList = GameManager.I.gameRoot.GetComponentsInChildren<SnowObject>();
        foreach(SnowObject obj in snowObjectList)
        {
            obj.Disable();
        }
    }
}
