/*
 * Draws an integer as a row of sprite objects, one per digit, each made from graphicNumberPrefab.
 * SetNumber destroys the previous digits and builds new ones, keeping them in _numberList.
 * SetColor and the sorting methods act only on the digits currently in that list. Awake shows 0
 * and then applies the inspector color.
 */
using UnityEngine;

public class GraphicNumberText : MonoBehaviour {
	public enum Alignment {
		LEFT,
		CENTER,
		RIGHT
	}


	public GameObject graphicNumberPrefab;
	public float numberGap = 55f;
	public Color color = Color.white;
	public Alignment alignment = Alignment.CENTER;

	private System.Collections.Generic.List<GameObject> _numberList = new System.Collections.Generic.List<GameObject>();


	void Awake() {
		SetNumber( 0, numberGap );
		SetColor( color );
	}
	
	
	void Start() {
		
	}

	void Update() {
		
	}

	public void SetNumber( int number_ ) {
		SetNumber( number_, numberGap );
	}

	/// <summary>
	/// Digits are placed from the highest x downward, each one gap apart. The gap is number_gap
	/// times the x scale. With CENTER, 3 digits, a gap of 55 and x 0, they sit at 82.5, 27.5 and
	/// -27.5. RIGHT starts at x itself; LEFT starts at x plus three gaps.
	/// </summary>
	public void SetNumber( int number_, float number_gap ) {
		for( int i=0; i<_numberList.Count; i++ ) {
			GameObject go = _numberList[i];
			Destroy( go );
		}
		_numberList.Clear();

		int cipher = Util.GetCipher( number_ );
		float gap = number_gap * transform.localScale.x;
		float gap_pos = transform.position.x;
		if( alignment == Alignment.CENTER ) {
			gap_pos += (cipher * 0.5f) * gap;
		}else if( alignment == Alignment.LEFT ) {
			gap_pos += (cipher * 1f) * gap;
		}
		float pos_y = transform.position.y;
		for( int i=0; i<cipher; i++ ) {
			GameObject go = (GameObject)Instantiate( graphicNumberPrefab, new Vector3(gap_pos, pos_y, transform.position.z), Quaternion.identity );
			// The digit index passed on is 1-based and matches the placement order, starting at
			// the rightmost slot.
			go.GetComponent<GraphicNumber>().SetNumber( (uint)Util.GetCipherNum(number_, i + 1) );
			go.transform.parent = this.transform;
			go.transform.localScale = Vector3.one;
			_numberList.Add( go );
			gap_pos -= gap;
		}
		// Saves the gap so the single-argument overload reuses it.
		numberGap = number_gap;
	}

	public void SetColor( Color color_ ) {
		for( int i=0; i<_numberList.Count; i++ ) {
			GameObject go = _numberList[i];
			GraphicNumber graphic = go.GetComponent<GraphicNumber>();
			SpriteRenderer spr = graphic.GetComponent<SpriteRenderer>();
			spr.color = color_;
		}

		color = color_;
	}

	public void SetSortingLayer( string layer_name, int sorting_order ) {
		for( int i=0; i<_numberList.Count; i++ ) {
			GameObject go = _numberList[i];
			SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
			spr.sortingLayerName = layer_name;
			spr.sortingOrder = sorting_order;
		}
	}

	public void SetSortingOrder( int sorting_order ) {
		for( int i=0; i<_numberList.Count; i++ ) {
			GameObject go = _numberList[i];
			SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
			spr.sortingOrder = sorting_order;
		}
	}

}
