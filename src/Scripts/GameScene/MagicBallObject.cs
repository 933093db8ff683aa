/*
 * Moves the ball along direction at speed units per second while the game is unpaused, and
 * destroys it once it is farther than Util.SCREEN_WIDTH horizontally from the main camera.
 */
using UnityEngine;

public class MagicBallObject : MonoBehaviour {
    public Vector3 direction;
    public float speed = 800f;

    void Update()
    {
        if (GameManager.I.isPause)
        {
            return;
        }

        transform.position += direction * speed * Time.deltaTime;

        if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) > Util.SCREEN_WIDTH)
        {
            Destroy(gameObject);
        }
    }
}
