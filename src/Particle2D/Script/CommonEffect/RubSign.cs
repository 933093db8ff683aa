/*
 * Hides its object in late update once no hero in the user data has any dot attack left, and does
 * nothing while paused.
 */
using UnityEngine;

public class RubSign : MonoBehaviour {

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void LateUpdate() {
		if(GameManager.I.isPause)
			return;
		
		for(int i = 0;i < GameManager.I.userData.heroList.list.Count;i++) {
			HeroBase hero = GameManager.I.userData.heroList.list[i];
			
			if(hero.dotAttackInfoList.Count > 0)
				return;
		}
		
		gameObject.SetActive(false);
	}
}
