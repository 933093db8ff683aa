/*
 * Keeps a sprite centred on the main camera and fades its alpha up to 0.7 when enabled, or down to
 * zero when disabled, deactivating the object at zero.
 */
using UnityEngine;

public class BgEffect : MonoBehaviour {
	public SpriteRenderer spriteRenderer { get; private set; }
		
	private bool _enable;
	
	void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.I.isPause)
			return;
		
		transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
		
		if(_enable == true) {
			if(spriteRenderer.color.a < 0.7f) {
				Color tempColor = spriteRenderer.color;
				// At three alpha per second, a fade from 0 to 0.7 takes about 0.23 seconds.
				tempColor.a += Time.deltaTime * 3.0f;
				
				if(tempColor.a >= 0.7f) {
					tempColor.a = 0.7f;
				}
				
				spriteRenderer.color = tempColor;
			}
		}
		else {
			if(spriteRenderer.color.a > 0.0f) {
				Color tempColor = spriteRenderer.color;
				tempColor.a -= Time.deltaTime * 3.0f;
				
				if(tempColor.a <= 0.0f) {
					tempColor.a = 0.0f;
					gameObject.SetActive(false);
				}
				
				spriteRenderer.color = tempColor;
			}
		}
	}
	
	public void Enable(bool enable_) {
		_enable = enable_;
		
		if(_enable == true) {
			// Activation happens here because an inactive object gets no Update; disabling only
			// lets Update fade it out.
			gameObject.SetActive(true);
		}
	}
}
