/*
 * Moves from its start position to targetPos in an arc over moveTime seconds. On arrival it shakes
 * the game root, spawns a crash effect and destroys itself.
 */
using UnityEngine;

public class HeroSkill_23090 : MonoBehaviour {
    public Vector3 targetPos;
    public float moveTime = 0.5f;

    private Vector3 _startPos;
    private float _time;

    void Start()
    {
        _startPos = transform.position;
    }

    void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        // Time only accumulates while the game is unpaused, so pausing freezes the arc.
        _time += Time.deltaTime;
        float t = Mathf.Min(_time / moveTime, 1f);
        Vector3 pos = Vector3.Lerp(_startPos, targetPos, t);
        // The lift is parabolic and peaks at t 0.5, at 4 × 0.25 × 200 = 200 units.
        pos.y += 4f * t * (1f - t) * 200f;
        transform.position = pos;

        if (t >= 1f)
        {
            GameManager.I.gameRoot.GetComponent<ShakeObject>().Shake(new Vector3(10, 10, 0), 0.3f);

            GameObject effect = EffectManager.I.CreateEffect("Effect_Hit-Crash");
            effect.transform.parent = transform.parent;
            effect.transform.position = transform.position;

            Destroy(gameObject);
        }
    }
}
