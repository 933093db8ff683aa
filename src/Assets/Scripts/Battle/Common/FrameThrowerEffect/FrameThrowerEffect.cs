/*
 * Moves a particle object from a start point to an end point along a spline over its
 * ParticleSystem's duration, then pins it at the end point. SetMove must run first, since it fills
 * the control points and the time that Update divides by.
 */
using UnityEngine;

public class FrameThrowerEffect : MonoBehaviour
{
	float _moveTime;
	float _currentTime;
	Vector3[] _movePos = new Vector3[4];

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 pos = this.transform.position;
		
		_currentTime += Time.deltaTime;
		float ratio = _currentTime / _moveTime;
		if( ratio < 1.0f )
		{
			//スプライン
			pos = Util.GetSplineCurve( _movePos[0], _movePos[1], _movePos[2], _movePos[3], ratio );
		}
		else
		{
			pos = _movePos[2];
		}
		transform.position = pos;
	}

	public void SetMove( Vector3 start_pos, Vector3 end_pos )
	{
		Vector3 dir = end_pos - start_pos;
		
		// The outer control points are random, so each throw bends differently.
		_movePos[0] = start_pos -  ( dir.normalized * Util.RandomMinMax( 0, 1280 ) );
		_movePos[1] = start_pos;
		_movePos[2] = end_pos;
		_movePos[3] = end_pos +  new Vector3( Util.RandomMinMax( -640, 640 ), Util.RandomMinMax( -720, 720)  , 0 );
		
		_moveTime = GetComponent<ParticleSystem>().duration;
		
		_currentTime = 0;

	}
}
