/*
 * Splits a 2048-unit arena into equal sections and moves the main camera at a fixed speed toward
 * the centre of the leader's section. The target is clamped so the screen never leaves the arena.
 */
using UnityEngine;

public class ArenaCamera : GameCamera 
{
	private float _totalDistance = 2048f;
	public int section;
	public float cameraSpeed;

	private float _sectionDistance;
	private float _cameraMin;
	private float _cameraMax;

	protected override void Start()
	{
		base.Start();

		Vector3 pos = transform.position;
		pos.x = _totalDistance / 2f;
		transform.position = pos;

		// For example, section 4 gives 512 units per section.
		_sectionDistance = _totalDistance / section;
		_cameraMin = Util.SCREEN_WIDTH / 2f;
		_cameraMax = _totalDistance - Util.SCREEN_WIDTH / 2f;
	}

	protected override void Update_Scroll()
	{
		if(enableScroll==false)
			return;

		Vector3 pos = Camera.main.transform.position;
		int sectionIndex = (int)(GameManager.I.userData.leader.transform.position.x/_sectionDistance);
		// For example, a leader at x 700 with 512-unit sections gives index 1 and target 768. The
		// target is then clamped between half a screen and 2048 minus half a screen.
		float cameraTarget = Mathf.Min(_cameraMax, Mathf.Max(_cameraMin, sectionIndex * _sectionDistance + _sectionDistance/2f));

		// Snapping to the target after each cameraSpeed step stops the camera exactly on it
		// instead of overshooting.
		if(pos.x<cameraTarget)
		{
			pos.x += cameraSpeed;
			if(pos.x>cameraTarget) pos.x = cameraTarget;
		}
		else if(pos.x>cameraTarget)
		{
			pos.x -= cameraSpeed;
			if(pos.x<cameraTarget) pos.x = cameraTarget;
		}
		Camera.main.transform.position = pos;
	}
}
