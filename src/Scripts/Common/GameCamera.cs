/*
 * Base camera whose scrolling runs in FixedUpdate through the Update_Scroll hook and is skipped
 * while GameManager is paused; enableScroll starts false until EnableScroll sets it.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	public bool enableScroll { get; protected set; }
	
	protected virtual void Start()
	{
		enableScroll = false;
	}

	protected virtual void Update()
	{
		if( GameManager.I.isPause == true )
		{
			return;
		}
	}

	protected virtual void FixedUpdate()
	{
		if( GameManager.I.isPause == true )
		{
			return;
		}
		
		Update_Scroll();
	}
	
	protected virtual void Update_Scroll()
	{
	}
	
	public virtual void EnableScroll( bool enable_scroll )
	{
		enableScroll = enable_scroll;
	}
}
