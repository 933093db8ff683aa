/*
 * Shows one digit sprite for number; a value with no sprite is stored but leaves the current
 * sprite shown.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GraphicNumber : MonoBehaviour {
	public Sprite[] numberSprite = new Sprite[10];

	public uint number { get; private set; }

	public void SetNumber( uint number_ ) {
		number = number_;
		if( number_ >= numberSprite.Length ) {
			return;
		}
		GetComponent<SpriteRenderer>().sprite = numberSprite[ number_ ];
	}
}
