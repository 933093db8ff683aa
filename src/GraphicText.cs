/*
 * Shows one sprite from a table on a SpriteRenderer, chosen by index.
 */
using UnityEngine;

public class GraphicText : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public Sprite[] textSprite;


	void Start() {
		
	}

	void Update() {
		
	}

	public void SetText( uint index_ ) {
		// An out-of-range index leaves the current sprite unchanged.
		if( index_ >= textSprite.Length ) {
			return;
		}
		spriteRenderer.sprite = textSprite[ index_ ];
	}

	public void Destroy() {
		Destroy( gameObject );
	}

}
