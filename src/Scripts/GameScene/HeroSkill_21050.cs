/*
 * CreateEffect shakes the game root, throws five rubble objects from the SkillAttackInfo hit
 * point, and places a crash effect there; Update only checks for pause.
 */
using UnityEngine;

public class HeroSkill_21050 : MonoBehaviour {

	void Start ()
    {
	    
	}
	
	void Update ()
    {
        if (GameManager.I.isPause)
        {
            return;
        }
	}

    public void CreateEffect()
    {
        GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake(new Vector3(10, 10, 0), 0.5f);

        Vector3 createPos = GetComponent<SkillAttackInfo>().hitPoint.position;
        int createCount = 5;
        for (int i = 0; i < createCount; i++)
        {
            GameObject obj = ObjectManager.I.CreateObject("Object_Rubble");
            obj.transform.parent = transform.parent;
            obj.transform.position = createPos;

            // Random.Range with ints excludes the max, so x runs -0.30 to 0.29 and y 1.00 to 1.49.
            // Rubble therefore flies mostly upward, pushed with 3000 to 6999 after normalizing.
            Vector2 direction = new Vector2(Random.Range(-30, 30) * 0.01f, Random.Range(100, 150) * 0.01f);
            obj.rigidbody2D.AddForce(direction.normalized * Random.Range(3000, 7000));
        }

        GameObject effect = EffectManager.I.CreateEffect("Effect_Hit-Crash");
        effect.transform.parent = transform.parent;
        effect.transform.position = createPos;
    }
}
