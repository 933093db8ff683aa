using UnityEngine;

public class GroundObject : MonoBehaviour {


	void Start() {
		
	}

	void Update() {
		
	}

	/// <summary>
	/// Each frame, unless the game is paused, keeps the object's y pinned to the ground height.
	/// </summary>
	void LateUpdate() {
		if( GameManager.I.isPause ) {
			return;
		}

		Vector3 pos = transform.position;
		pos.y = GameBGManager.I.groundYPos;
		transform.position = pos;
	}

}
