/*
 * Keeps a cooldown overlay over one hero while that hero has damage-over-time effects. Each frame
 * it looks the hero up by index and moves itself above the hero's collider. It then fills the
 * image from the newest effect's progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebuffTimer : MonoBehaviour
{
    public int targetHeroIndex;
    public Image cool;
    public HeroBase targetHero { get; private set; }

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
        // Does nothing until the hero list has an entry at targetHeroIndex.
        if (GameManager.I.userData.heroList.list.Count <= targetHeroIndex) {
            return;
        }

        if (targetHero == null) {
            targetHero = GameManager.I.userData.heroList.list[targetHeroIndex];
        }

        if (targetHero.dotAttackInfoList.Count > 0) {
            DotAttackInfo _dot_attack_info = targetHero.dotAttackInfoList[targetHero.dotAttackInfoList.Count - 1];

            Vector3 position;
            // Example: a hero at x 1000 with the camera at x 800 gives 1000 - (800 - 640) = 840.
            // The y value also adds half the collider height plus 64.
            position.x = targetHero.transform.position.x - (Camera.main.transform.position.x - 640.0f);
            position.y = targetHero.transform.position.y - (Camera.main.transform.position.y - 360.0f) + targetHero.GetComponent<BoxCollider2D>().size.y * 0.5f + 64.0f;
            position.z = transform.position.z;
            transform.position = position;

            // Only the last effect in the list drives the fill, so GetProgress 0.25 gives 0.75.
            cool.fillAmount = 1.0f - _dot_attack_info.GetProgress();
        } else {
            transform.localPosition = Vector3.zero;
        }
    }
}
