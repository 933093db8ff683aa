/*
 * Fades the sibling GraphicNumberText from its starting colour toward the target alpha over the
 * final part of its lifetime, then destroys the object. Time only advances while the game is
 * unpaused.
 */
using UnityEngine;

[RequireComponent(typeof(GraphicNumberText))]
public class GraphicNumberTextEffect : MonoBehaviour {
	public float destroyTime = 1f;
	[Range(0f, 1f)] public float actionValue = 0.5f;
	public float alpha = 1f;


	private GraphicNumberText _graphicNumberText;
	protected Color _originalColor;

	protected float _activeTime = 0f;





	void Start() {
		_graphicNumberText = GetComponent<GraphicNumberText>();
		_originalColor = _graphicNumberText.color;
	}

	void Update() {
		if( GameManager.I.isPause ) {
			return;
		}

		_activeTime += Time.deltaTime;

		float rate = _activeTime / destroyTime;
		if( rate > actionValue && rate < 1f ) {
			// With destroyTime 1 and actionValue 0.5, at 0.75 seconds rate is 0.75 and t is 0.5,
			// halfway through the fade.
			float t = (rate - actionValue) / (1f - actionValue);
			_graphicNumberText.SetColor( Color.Lerp(_originalColor, new Color(_originalColor.r, _originalColor.g, _originalColor.b, alpha), t) );
		}else if( rate >= 1f ) {
			_graphicNumberText.SetColor( new Color(_originalColor.r, _originalColor.g, _originalColor.b, alpha) );
			Destroy( gameObject );
		}
	}

}
