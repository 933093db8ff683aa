/*
 * While the game is unpaused, destroys the stone once it is farther than Util.SCREEN_WIDTH
 * horizontally from the main camera; nothing here moves it.
 */
using UnityEngine;

public class RollingStoneObject : MonoBehaviour {
    public SkillAttackInfo skillAttackInfo;

    void Update()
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
}
