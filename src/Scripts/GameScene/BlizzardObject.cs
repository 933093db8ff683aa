/*
 * A falling blizzard projectile that drops straight down at its own random speed. When it reaches
 * the shared ground line it spawns an ice-crash hit effect and destroys itself. Its
 * skillAttackInfo is filled in by BossSkill_Blizzard when it spawns the object.
 */
using UnityEngine;

public class BlizzardObject : MonoBehaviour {
    public SkillAttackInfo skillAttackInfo;

    private float _speed;

    // Use this for initialization
    void Start ()
    {
        // Update adds this speed to y every frame, so the negative range makes the object fall.
        _speed = Util.RandomMinMax(-700, -1000);
        // Scale is drawn as 80 to 100 percent, for example 90 * 0.01 = 0.9; z stays at 1.
        float scale = Util.RandomMinMax(80, 100) * 0.01f;
        transform.localScale = new Vector3(scale, scale, 1);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        Vector3 pos = transform.position;
        pos.y += Time.deltaTime * _speed;
        transform.position = pos;

        // The hit effect copies this object's parent and position before the object is destroyed.
        if (transform.position.y <= GameBGManager.I.groundYPos)
        {
            CreateEffect();

            Destroy(gameObject);
        }
    }

    private void CreateEffect()
    {
        GameObject effect = EffectManager.I.CreateEffect("Effect_Hit-IceCrash");
        effect.transform.parent = transform.parent;
        effect.transform.position = transform.position;
    }
}
