/*
 * Lets a single object handle each Escape press. Every instance that sees the key in Update writes
 * itself into the shared static, so the last writer wins, and only that object's LateUpdate calls
 * OnEscapeClick when enabled and then clears the static. Presses are ignored while a network reply
 * is pending.
 */
using UnityEngine;

public class EscapeKeyProcess : MonoBehaviour
{
	protected static GameObject _gameObject;
	public static bool enableEscapeKey = true;
	
	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		if( NetworkManager.I.IsWaitingReply() == true )
		{
			return;
		}
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			_gameObject = this.gameObject;
		}
	}

	protected virtual void LateUpdate()
	{
		if( _gameObject == null )
		{
			return;
		}
		
		if( _gameObject == this.gameObject )
		{
			if( enableEscapeKey == true )
			{
				OnEscapeClick();
			}
			_gameObject = null;
		}
	}
	
	protected virtual void OnEscapeClick()
	{
	}
}
