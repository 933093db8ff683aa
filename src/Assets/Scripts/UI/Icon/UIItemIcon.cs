/*
 * Draws one item cell: it remembers the id, enhance level and count, then picks the sprite, frame,
 * overlay and labels according to the item's type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemIcon : MonoBehaviour {

	public GameObject frameEffect;
	public SingleImage itemFrame;
	public SingleImage pieceIcon;
	public Mask iconMask;
	public Image itemIcon;
	public Text enhanceLevelText;
	public Text countText;

	public int itemId {
		get;
		private set;
	}

	public int enhanceLevel {
		get;
		private set;
	}

	public int count {
		get;
		private set;
	}

	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}

	/// <summary>
	/// The sprite key comes from the id. Rune pieces use id / 10000, runes use id / 1000 (12003 →
	/// 12), contracts use id / 10 into the hero icons, and other items use the full id. A missing
	/// key leaves the sprite null.
	/// </summary>
	public void SetItem( int item_id, int enhance_level, int count_ ) {
		itemId = item_id;
		enhanceLevel = enhance_level;
		count = count_;

		ItemType itemType = Main.I.GetItemType( item_id );
		Sprite icon = null;
		if ( itemType == ItemType.RUNE_PIECE ) {
			int runeIconId = itemId / 10000;
			if ( Main.I.runeIconDic.ContainsKey( runeIconId ) ) {
				icon = Main.I.runeIconDic[ runeIconId ];
			}
		}
		else if ( itemType == ItemType.RUNE ) {
			int runeIconId = itemId / 1000;
			if ( Main.I.runeIconDic.ContainsKey( runeIconId ) ) {
				icon = Main.I.runeIconDic[ runeIconId ];
			}
		}
		else if ( itemType == ItemType.CONTRACT ) {
			int heroId = itemId / 10;
			if ( Main.I.heroIconDic.ContainsKey( heroId ) ) {
				icon = Main.I.heroIconDic[ heroId ];
			}
		}
		else {
			if ( Main.I.itemIconDic.ContainsKey( itemId ) ) {
				icon = Main.I.itemIconDic[ itemId ];
			}
		}
		itemIcon.sprite = icon;
		enhanceLevelText.text = "+" + enhanceLevel.ToString();

		// The count label is shown only for stacks larger than one.
		if ( count > 1 ) {
			countText.gameObject.SetActive( true );
		}
		else {
			countText.gameObject.SetActive( false );
		}
		countText.text = count.ToString();

		if ( itemType == ItemType.RUNE ) {
			RuneTable.RuneData runeData = Main.I.runeTable.dic[ item_id ];
			iconMask.enabled = false;
			itemFrame.SetImage( (int)runeData.gradeType );
			pieceIcon.gameObject.SetActive( false );
			if ( enhanceLevel > 0 ) {
				enhanceLevelText.gameObject.SetActive( true );
			}
			else {
				enhanceLevelText.gameObject.SetActive( false );
			}
		}
		else if ( itemType == ItemType.CONTRACT ) {
			iconMask.enabled = true;
			itemFrame.SetImage( 6 );
			pieceIcon.gameObject.SetActive( true );
			// The main hero's contract gets overlay 1 and every other contract gets overlay 2.
			// Contracts and rune pieces share the masked frame 6, while runes use their grade as
			// the frame.
			if ( itemId == Main.I.heroTable.dic[ (int)CharacterIndex.HERO ].contractId ) {
				pieceIcon.SetImage( 1 );
			}
			else {
				pieceIcon.SetImage( 2 );
			}
			enhanceLevelText.gameObject.SetActive( false );
		}
		else if ( itemType == ItemType.RUNE_PIECE ) {
			iconMask.enabled = true;
			itemFrame.SetImage( 6 );
			pieceIcon.gameObject.SetActive( true );
			pieceIcon.SetImage( 3 );
			enhanceLevelText.gameObject.SetActive( false );
		}
		else {
			iconMask.enabled = false;
			pieceIcon.gameObject.SetActive( false );
			itemFrame.SetImage( 1 );
			enhanceLevelText.gameObject.SetActive( false );
		}
	}
}
