using UnityEngine;

public class ShakeObject : MonoBehaviour {
	[HideInInspector]
	public Vector3 originalPos;
	
	[HideInInspector]
	public Vector3 shakeValue;
	
	[HideInInspector]
	public float shakeTime;
	
	private bool _isShake = false;
	private float _actionTime;
	private float _currentTime;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.I.isPause)
			return;
		
		if(_isShake == true) {
			// 일정시간동안 일정크기로 흔들어야 됨
			_currentTime += Time.deltaTime;
			
			if(_currentTime < shakeTime) {
				#region 흔드는 처리
				float shakeStandardTime = 0.1f;	// 표준적인 흔들림 주기 . 이거보다 크면 그냥 넘어감
				_actionTime += Time.deltaTime;
				
				if(_actionTime <= shakeStandardTime) {
					// 랜덤으로 뽑아주자
					Vector3 newPos = originalPos;
					
					do {
						newPos.x += Util.RandomMinMax(0.0f, shakeValue.x) - (shakeValue.x / 2.0f);
						newPos.y += Util.RandomMinMax(0.0f, shakeValue.y) - (shakeValue.y / 2.0f);
					} while(newPos == transform.localPosition && (shakeValue.x != 0.0f || shakeValue.y != 0.0f));	// 위치가 비슷하지만 진동이 되도록 한다.
					
					transform.localPosition = newPos;
					
					_actionTime -= shakeStandardTime;
				}
				#endregion
			}
			else {
				// 시간이 모두 지났으면 잘못된 위치 방지를 위해 원래 위치로 스냅시킴
				transform.localPosition = originalPos;
				_isShake = false;
				_actionTime = 0.0f;
				_currentTime = 0.0f;
			}
		}
	}
	
	public void Shake(Vector3 value_, float time_) {
		originalPos = transform.localPosition;
		shakeValue = value_;
		shakeTime = time_;
		_isShake = true;
		_actionTime = 0.0f;
		_currentTime = 0.0f;
	}
}
