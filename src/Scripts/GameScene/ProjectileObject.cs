/*
 * Moves a projectile by direction times speed in each physics step, and destroys it in Update once
 * it is farther than Util.SCREEN_WIDTH horizontally from the main camera. Both steps halt while
 * GameManager.I.isPause is set.
 */
using UnityEngine;

public class ProjectileObject : MonoBehaviour {
    public Vector2 direction;
    public float speed = 1000f;

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) > Util.SCREEN_WIDTH)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void FixedUpdate()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        Vector3 pos = transform.position;
        // direction is a Vector2, so only x and y move and z keeps its value.
        pos.x += direction.x * speed * Time.fixedDeltaTime;
        pos.y += direction.y * speed * Time.fixedDeltaTime;
        transform.position = pos;
    }
}
