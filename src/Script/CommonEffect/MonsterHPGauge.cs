/*
 * Shows a monster HP bar by scaling its sprite's width and texture to the HP fraction; unless
 * alwaysShow is set, it starts hidden and hides itself after four unpaused seconds active.
 */
using UnityEngine;

public class MonsterHPGauge : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	
	public bool alwaysShow;
	
	private float _activeTime;
	
	[Range(0.0f, 1.0f)]
	private float _hpValue = 1.0f;
	public float hpValue {
		get {
			return _hpValue;
		}
		set {
			SetHpValue(value);
		}
	}
	
	void Awake() {
		if(alwaysShow == false) {
			gameObject.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start () {
		_activeTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.I.isPause)
			return;
		
		if(alwaysShow == false) {
			_activeTime += Time.deltaTime;
			
			if(_activeTime >= 4.0f) {
				_activeTime = 0.0f;
				gameObject.SetActive(false);
			}
		}
	}
	
	private void SetHpValue(float hp_value) {
		_hpValue = hp_value;
		
		// At hpValue 0.25 the bar is a quarter wide, and the matching texture scale crops the
		// image rather than squeezing it.
		spriteRenderer.transform.localScale = new Vector3(hpValue, 1.0f, 1.0f);
		
		Material material = spriteRenderer.material;
		material.mainTextureScale = new Vector2(hpValue, 1.0f);
	}
}
