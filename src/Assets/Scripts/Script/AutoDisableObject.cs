/*
 * Ends an object's life: each unpaused frame Update turns elapsed time or the first Animator layer
 * into a 0..1 ratio, or checks screen bounds, while GROUND objects end on touching a Ground-tagged
 * collider. Past actionValue the ratio eases scale and sprite alpha toward targets, and at 1 it
 * snaps them and calls Disable, destroying or deactivating per destroy.
 */
using UnityEngine;

public class AutoDisableObject : MonoBehaviour
{
	public enum Type
	{
		TIME, ANI, SCREEN, GROUND
	}
	
	public Type type;
	public float enableTime = 1f;
	public Animator targetAnimator;
	public ParticleSystem targetParticleSystem;
	
	public bool enableScale;
	[Range(0, 1f)]
	public float actionValue = 0.5f;
	public Transform targetTransform;
	public Vector3 scale = Vector3.one;
	protected Vector3 _originalScale;
	
	public bool enableAlpha;
	public SpriteRenderer targetSpriteRenderer;
	public float alpha = 1f;
	protected Color _originalColor;
	
	protected float _activeTime;
	
	// 디스에이블 할때 상태
	public bool destroy;
	
	public bool notPaused;
	
	protected virtual void Start()
	{
		if (enableScale)
		{
			_originalScale = targetTransform.localScale;
		}
		if (enableAlpha)
		{
			_originalColor = targetSpriteRenderer.color;
		}
	}
	
	protected virtual void OnEnable()
	{
		_activeTime = 0;
	}
	
	protected virtual void OnDisable()
	{
		if (destroy)
		{
			Destroy(gameObject);
		}
	}
	
	protected virtual void Update ()
	{
		if (GameManager.I.isPause && !notPaused)
		{
			return;
		}
		_activeTime += Time.deltaTime;
		float ratio = 0;
		switch (type)
		{
		case Type.TIME:
			// An enableTime of zero makes this infinite after any frame with positive time, ending
			// the object at once.
			ratio = _activeTime / enableTime;
			break;
		case Type.ANI:
			var state = targetAnimator.GetCurrentAnimatorStateInfo(0);
			if (state.length != 0 && !state.loop)
			{
				ratio = state.normalizedTime;
				// normalizedTime may stop just short of 1, so values from 0.99 count as finished.
				if (ratio >= 0.99f)
				{
					ratio = 1;
				}
			}
			break;
		case Type.SCREEN:
			var posScreen = Camera.main.WorldToScreenPoint(transform.position);
			// Allows a 100-pixel margin around the screen before the object counts as gone; SCREEN
			// and GROUND leave ratio at 0, so they never fade.
			var rectScreen = new Rect(-100, -100, Screen.width + 200, Screen.height + 200);
			if (!rectScreen.Contains(posScreen))
			{
				Disable();
			}
			break;
		}
		if (ratio > actionValue && ratio < 1)
		{
			// Maps the remaining span to 0..1: with actionValue 0.5, ratio 0.75 gives 0.5, halfway
			// to the targets. With actionValue 1 this branch cannot run, so there is no division
			// by zero.
			var ratioAction = (ratio - actionValue) / (1-actionValue);
			if (enableScale)
			{
				targetTransform.localScale = Vector3.Lerp(_originalScale, scale, ratioAction);
			}
			if (enableAlpha)
			{
				targetSpriteRenderer.color = Color.Lerp(_originalColor, new Color(_originalColor.r, _originalColor.g, _originalColor.b, alpha), ratioAction);
			}
		}
		else if (ratio >= 1)
		{
			if (enableScale)
			{
				targetTransform.localScale = scale;
			}
			if (enableAlpha)
			{
				targetSpriteRenderer.color = new Color(_originalColor.r, _originalColor.g, _originalColor.b, alpha);
			}
			
			Disable();
		}
	}
	
	protected virtual void OnCollisionEnter2D(Collision2D collision_)
	{
		if (type != Type.GROUND)
		{
			return;
		}
		
		if (collision_.gameObject.tag == "Ground")
		{
			Disable();
		}
	}
	
	private void Disable()
	{
		if (destroy)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
