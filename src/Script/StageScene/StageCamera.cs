/*
 * Starts the camera half a screen width across, then scrolls it right toward the leader, never
 * left, while scrolling is enabled and the leader is not using a skill.
 */
using UnityEngine;

public class StageCamera : GameCamera {
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		Vector3 pos = transform.position;
		pos.x = Util.SCREEN_WIDTH / 2.0f;
		transform.position = pos;
	}
	
	protected override void Update_Scroll() {
		if(enableScroll == false)
			return;
		
		Vector3 pos = Camera.main.transform.position;
		
		if(pos.x < GameManager.I.userData.leader.transform.position.x) {
			if(GameManager.I.userData.leader.isSkill == false) {
				// Steps 8 units per call and is clamped so it never passes the leader's X.
				pos.x += 8.0f;
				
				if(pos.x > GameManager.I.userData.leader.transform.position.x) {
					pos.x = GameManager.I.userData.leader.transform.position.x;
				}
				
				Camera.main.transform.position = pos;
			}
		}
	}
}
