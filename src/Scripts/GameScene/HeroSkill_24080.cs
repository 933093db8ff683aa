/*
 * Falls on each unpaused frame until it reaches the ground line, then spawns an ice crash effect
 * and destroys itself.
 */
using UnityEngine;

public class HeroSkill_24080 : MonoBehaviour {
    public Vector3 direction;
    public float speed = 1000f;

    void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        Vector3 pos = transform.position;
        // Sideways speed is half the fall speed, scaled by direction.x: with speed 1000 and
        // direction.x 1 it moves 500 across and 1000 down per second.
        pos.x += direction.x * speed * 0.5f * Time.deltaTime;
        pos.y -= speed * Time.deltaTime;
        transform.position = pos;

        if (transform.position.y <= GameBGManager.I.groundYPos)
        {
            GameObject effect = EffectManager.I.CreateEffect("Effect_Hit-IceCrash");
            effect.transform.parent = transform.parent;
            effect.transform.position = transform.position;

            Destroy(gameObject);
        }
    }
}
