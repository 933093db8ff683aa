/*
 * Shows the player's inventory in four tabs (runes, rune pieces, contracts, other items) as a
 * scrolling grid of icons with a detail panel and action buttons for the selected entry. A tab
 * change or the end of the open animation calls SetItemIcon, which clears the grid and sorts the
 * source list. SetTapItemIcon then adds one icon per Invoke, and CreateEmptyIcon adds one filler
 * per Invoke until the grid is padded. The last step re-enables the tabs and runs OnValueChanged
 * to hide icons outside the viewport. Selection is kept in selectItemIndex, an index into
 * itemSelectIconList, and SelectItem fills the detail panel from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIInventoryDlg : UIDialogBase {

	public enum Tab {
		NONE,
		RUNE,
		RUNE_PIECE,
		CONTRACT,
		ITEM,
	}

	[Space(10)]
	public GameObject itemSelectIconPrefab;
	public GameObject emptyIconPrefab;

	public UIItemIcon itemIcon;

	public ScrollRect itemIconListScrollRect;
	public Image emptyMessage;

	/// <summary>
	/// Element order must match the index switch in OnTabChange: 0 rune, 1 rune piece, 2 contract,
	/// 3 item.
	/// </summary>
	public Toggle[] tabToggle = new Toggle[4];

	public Button sellButtonL;
	public Button sellButton;
	public Button enhanceButton;
	public Button enhanceLockButton;
	public Button useButton;
	public Button combineButton;

	[Space(10)]
	public Text itemNameText;
	public Text itemDescriptionText;
	public Text itemPriceText;
	public Text runeMainNameText;
	public Text runeMainValueText;
	public Text[] runeSubDescriptionText = new Text[4];
	public Text runeEquipLevelText;
	public Text emptyMessageText;

	/// <summary>
	/// Cursor into the sorted rune or item list while SetTapItemIcon builds the grid one entry per
	/// call; SetItemIcon resets it to 0.
	/// </summary>
	private int _userItemListIndex;

	/// <summary>
	/// List position equals each icon's own index, because every removal is followed by SetIndex on
	/// all remaining icons; selectItemIndex points into this list.
	/// </summary>
	public List<UIItemSelectIcon> itemSelectIconList = new List<UIItemSelectIcon>();
	private List<UIEmptyIcon> _emptyIconList = new List<UIEmptyIcon>();

	public Tab currentTab {
		get;
		private set;
	}

	public int selectItemIndex {
		get;
		private set;
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	/// <summary>
	/// Toggle groups also raise this when a toggle turns off, so only the toggle turning on is
	/// handled. An index outside 0..3 leaves newTab equal to currentTab, so nothing happens. On a
	/// real change the scroll snaps to the top (y = 1), the selection is cleared and the grid is
	/// rebuilt.
	/// </summary>
	public void OnTabChange( int index_ ) {
		if ( !tabToggle[ index_ ].isOn ) {
			return;
		}

		Tab newTab = currentTab;
		switch ( index_ ) {
		case 0:
			newTab = Tab.RUNE;
			break;
		case 1:
			newTab = Tab.RUNE_PIECE;
			break;
		case 2:
			newTab = Tab.CONTRACT;
			break;
		case 3:
			newTab = Tab.ITEM;
			break;
		}

		if ( newTab != currentTab ) {
			currentTab = newTab;
			itemIconListScrollRect.normalizedPosition = Vector2.one;
			SelectItem( -1 );
			SetItemIcon();
			SoundManager.I.PlaySound( "Button01" );
		}
	}

	/// <summary>
	/// Culls grid icons by vertical overlap with the ScrollRect's own rect, treating each world
	/// position as a vertical centre. X is 0 for both rects, so only y decides. For example, a
	/// viewport centred at y 500 with scaled height 400 covers 300..700. An icon centred at 720
	/// with height 100 covers 670..770 and stays visible.
	/// </summary>
	public void OnValueChanged() {
		RectTransform contentRectTransform = itemIconListScrollRect.GetComponent<RectTransform>();
		Rect contentRect = new Rect( 0, contentRectTransform.position.y - (contentRectTransform.sizeDelta.y * contentRectTransform.lossyScale.y / 2f), contentRectTransform.sizeDelta.x, contentRectTransform.sizeDelta.y * contentRectTransform.lossyScale.y );
		for ( int i = 0; i < itemSelectIconList.Count; i++ ) {
			RectTransform rectTransform = itemSelectIconList[ i ].GetComponent<RectTransform>();
			Rect iconRect = new Rect( 0, rectTransform.position.y - (rectTransform.sizeDelta.y * rectTransform.lossyScale.y / 2f), rectTransform.sizeDelta.x, rectTransform.sizeDelta.y * rectTransform.lossyScale.y );
			bool inRange = contentRect.Overlaps( iconRect );
			itemSelectIconList[ i ].SetVisible( inRange );
		}

		for ( int i = 0; i < _emptyIconList.Count; i++ ) {
			RectTransform rectTransform = _emptyIconList[ i ].GetComponent<RectTransform>();
			Rect iconRect = new Rect( 0, rectTransform.position.y - (rectTransform.sizeDelta.y * rectTransform.lossyScale.y / 2f), rectTransform.sizeDelta.x, rectTransform.sizeDelta.y * rectTransform.lossyScale.y );
			bool inRange = contentRect.Overlaps( iconRect );
			_emptyIconList[ i ].SetVisible( inRange );
		}
	}

	/// <summary>
	/// In the rune tab the icon id is a key into the rune data, and the sell dialog receives that
	/// rune's uniqueId. In other tabs the icon id is passed with its looked-up item type.
	/// </summary>
	public void OnSellBtnClick() {
		UIItemSelectIcon selectIcon = itemSelectIconList[ selectItemIndex ];
		if ( currentTab == Tab.RUNE ) {
			UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[ selectIcon.id ];
			MainUIManager.I.itemSellDlg.Enable( true, ItemType.RUNE, userRuneData.uniqueId );
		}
		else {
			ItemType itemType = Main.I.GetItemType( selectIcon.id );
			MainUIManager.I.itemSellDlg.Enable( true, itemType, selectIcon.id );
		}
	}

	public void OnEnhanceBtnClick() {
		UIItemSelectIcon selectIcon = itemSelectIconList[ selectItemIndex ];
		MainUIManager.I.runeEnhanceDlg.Enable( true, selectIcon.id );
	}

	public void OnEnhanceLockBtnClick() {
		MainUIManager.I.infoWindow.Enable( true, Main.I.stringTable.dic[ 1240 ].text, 0f, 0f );
	}

	/// <summary>
	/// Meat items are credited locally and reported to the server before one is removed from the
	/// stack. Exp potions only open their own dialog and return, so here they are not consumed.
	/// </summary>
	public void OnUseBtnClick() {
		UIItemSelectIcon selectIcon = itemSelectIconList[ selectItemIndex ];
		UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.dic[ selectIcon.id ];
		ItemType itemType = Main.I.GetItemType( userItemData.id );
		if ( itemType == ItemType.MEAT_ITEM ) {
			ItemTable.ItemData itemData = Main.I.itemTable.dic[ userItemData.id ];
			Main.I.userInfo.AddMeat( (int)itemData.itemValue, false );
			NetworkManager.I.UseMeatItem( Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userItemData.id );
		}
		else if ( itemType == ItemType.EXP_POTION ) {
			MainUIManager.I.useExpPotionDlg.Enable( true, userItemData.id );
			return;
		}
		Main.I.userInfo.AddItem( userItemData, -1 );

		// If the stack still exists, only this icon's count and the detail panel are refreshed. If
		// the last one was used, the whole grid is rebuilt.
		if ( Main.I.userInfo.userItemDataList.dic.ContainsKey( selectIcon.id ) ) {
			selectIcon.itemIcon.SetItem( userItemData.id, 0, userItemData.count.value );
			SelectItem( selectItemIndex );
		}
		else {
			SetItemIcon();
		}
	}

	public void OnCombineBtnClick() {
		UIItemSelectIcon selectIcon = itemSelectIconList[ selectItemIndex ];
		MainUIManager.I.runeCombineDlg.Enable( true, selectIcon.id );
	}

	/// <summary>
	/// The old selection's highlight is cleared using the previous index before it changes. Any
	/// index outside the list, including -1, puts the panel into the per-tab empty state with every
	/// action button hidden.
	/// </summary>
	public void SelectItem( int index_ ) {
		if ( selectItemIndex >= 0 && selectItemIndex < itemSelectIconList.Count ) {
			UIItemSelectIcon prevSelectIcon = itemSelectIconList[ selectItemIndex ];
			prevSelectIcon.itemIcon.frameEffect.SetActive( false );
		}

		if ( index_ >= 0 && index_ < itemSelectIconList.Count ) {
			ItemType itemType = ItemType.NONE;
			selectItemIndex = index_;
			UIItemSelectIcon selectIcon = itemSelectIconList[ index_ ];
			selectIcon.itemIcon.frameEffect.SetActive( true );
			itemIcon.gameObject.SetActive( true );
			emptyMessage.gameObject.SetActive( false );
			if ( currentTab == Tab.RUNE ) {
				itemIcon.SetItem( selectIcon.itemIcon.itemId, selectIcon.itemIcon.enhanceLevel, selectIcon.itemIcon.count );
				// Rune details sit on the left (-80) to leave room for the effect lines; other
				// items centre the icon (x 0).
				itemIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3( -80f, 130f, 0f );

				itemType = ItemType.RUNE;
				RuneTable.RuneData runeData = Main.I.runeTable.dic[ itemIcon.itemId ];
				UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[ selectIcon.id ];
				UserInfo.UserHeroData userMainHeroData = Main.I.userInfo.userHeroDataList.dic[ (int)CharacterIndex.HERO ];
				itemNameText.text = StringTable.GetGradeName( runeData.gradeType ) + " " + StringTable.GetRuneName( runeData.runeType );
				runeMainNameText.text = StringTable.GetRuneEffectName( runeData.effectData[ 0 ].type );
				// Skill cooldown effects show a minus sign and all others a plus. With "#,##0.#",
				// a value of 1234.56 prints as "1,234.6%".
				if ( runeData.effectData[ 0 ].type == RuneEffectType.SKILL_COOL ) {
					runeMainValueText.text = "-";
				}
				else {
					runeMainValueText.text = "+";
				}
				runeMainValueText.text += userRuneData.GetEffectValue( 0 ).ToString( "#,##0.#" ) + "%";
				// The equip level array is indexed by grade minus one, so grade 1 reads element 0.
				runeEquipLevelText.text = Main.I.stringTable.dic[ 1204 ].text + " : " + Main.I.baseValueTable.dic[ (int)BaseValueTable.Type.RUNE_EQUIP_LEVEL ].value[ (int)runeData.gradeType - 1 ].value.ToString( "#,##0" );
				int showRuneTextCnt = 0;
				// effectData[0] is the main effect shown above; effectData[i] for i >= 1 fills
				// runeSubDescriptionText[i - 1]. Sub-effects of type NONE hide their line, and if
				// none are shown a fallback description replaces the blank area.
				for ( int i = 1; i < runeData.effectData.Length; i++ ) {
					if ( runeData.effectData[ i ].type == RuneEffectType.NONE ) {
						runeSubDescriptionText[ i - 1 ].gameObject.SetActive( false );
					}
					else {
						runeSubDescriptionText[ i - 1 ].gameObject.SetActive( true );
						runeSubDescriptionText[ i - 1 ].text = StringTable.GetRuneEffectName( runeData.effectData[ i ].type );
						if ( runeData.effectData[ i ].type == RuneEffectType.SKILL_COOL ) {
							runeSubDescriptionText[ i - 1 ].text += " -";
						}
						else {
							runeSubDescriptionText[ i - 1 ].text += " +";
						}
						runeSubDescriptionText[ i - 1 ].text += userRuneData.GetEffectValue( i ).ToString( "#,##0.#" ) + "%";
						showRuneTextCnt++;
					}
				}
				if ( showRuneTextCnt == 0 ) {
					itemDescriptionText.text = Main.I.stringTable.dic[ 1239 ].text;
				}
				else {
					itemDescriptionText.text = string.Empty;
				}
				itemPriceText.text = userRuneData.price.ToString( "#,##0" );
				sellButtonL.gameObject.SetActive( false );
				sellButton.gameObject.SetActive( true );
				enhanceButton.gameObject.SetActive( true );
				// Enhancing needs the main hero at level 15 or higher. Below that the enhance
				// button is disabled and the lock button shows an info message.
				if ( userMainHeroData.level.value >= 15 ) {
					enhanceButton.interactable = true;
					enhanceLockButton.gameObject.SetActive( false );
				}
				else {
					enhanceButton.interactable = false;
					enhanceLockButton.gameObject.SetActive( true );
				}
				useButton.gameObject.SetActive( false );
				combineButton.gameObject.SetActive( false );
			}
			else {
				itemIcon.SetItem( selectIcon.itemIcon.itemId, selectIcon.itemIcon.enhanceLevel, selectIcon.itemIcon.count );
				itemIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3( 0f, 130f, 0f );

				itemType = Main.I.GetItemType( itemIcon.itemId );
				ItemTable.ItemData itemData = Main.I.itemTable.dic[ itemIcon.itemId ];
				itemNameText.text = Main.I.stringTable.dic[ itemData.nameId ].text;
				itemDescriptionText.text = Main.I.stringTable.dic[ itemData.descriptionId ].text;
				if ( itemType == ItemType.CONTRACT ) {
					// The hero id is the contract id divided by 10, for example 10234 → 1023. The
					// hero's starting star (minus one) picks the count that replaces "[aa]".
					int heroId = itemData.id / 10;
					HeroTable.HeroData heroData = Main.I.heroTable.dic[ heroId ];
					int maxHeroGacharCount = (int)Main.I.baseValueTable.dic[ (int)BaseValueTable.Type.HIRE_CONTRACT ].value[ heroData.startStar - 1 ].value;
					itemDescriptionText.text = itemDescriptionText.text.Replace( "[aa]", maxHeroGacharCount.ToString() );
				}
				else if ( itemType == ItemType.RUNE_PIECE ) {
					// itemClass is used both as the grade and, minus one, as the index for the
					// required piece count. itemValue holds the rune type in its thousands and the
					// effect in its tens and hundreds. For example, 2150 gives rune type 2 and
					// effect (215 % 100) = 15.
					int pieceCount = (int)Main.I.baseValueTable.dic[ (int)BaseValueTable.Type.RUNE_COMBINE_PIECE ].value[ itemData.itemClass - 1 ].value;
					string gradeName = StringTable.GetGradeName( (GradeType)itemData.itemClass );
					string runeName = StringTable.GetRuneName( (RuneType)( (int)itemData.itemValue / 1000 ) );
					string effectName = StringTable.GetRuneEffectName( (RuneEffectType)( (int)( itemData.itemValue / 10f ) % 100 ) );
					itemNameText.text = gradeName + " " + itemNameText.text;
					itemDescriptionText.text = itemDescriptionText.text.Replace( "[aa]", pieceCount.ToString() ).Replace( "[bb]", gradeName ).Replace( "[cc]", runeName ).Replace( "[dd]", effectName );
				}
				itemPriceText.text = itemData.sellPrice.ToString( "#,##0" );
				runeMainNameText.text = string.Empty;
				runeMainValueText.text = string.Empty;
				runeEquipLevelText.text = string.Empty;
				for ( int i = 0; i < runeSubDescriptionText.Length; i++ ) {
					runeSubDescriptionText[ i ].gameObject.SetActive( false );
				}
				// Meat and exp potions show sell and use, rune pieces show sell and combine, and
				// anything else shows only the wide sell button.
				if ( itemType == ItemType.MEAT_ITEM || itemType == ItemType.EXP_POTION ) {
					sellButtonL.gameObject.SetActive( false );
					sellButton.gameObject.SetActive( true );
					enhanceButton.gameObject.SetActive( false );
					enhanceLockButton.gameObject.SetActive( false );
					useButton.gameObject.SetActive( true );
					combineButton.gameObject.SetActive( false );
				}
				else if ( itemType == ItemType.RUNE_PIECE ) {
					sellButtonL.gameObject.SetActive( false );
					sellButton.gameObject.SetActive( true );
					enhanceButton.gameObject.SetActive( false );
					enhanceLockButton.gameObject.SetActive( false );
					useButton.gameObject.SetActive( false );
					combineButton.gameObject.SetActive( true );
				}
				else {
					sellButtonL.gameObject.SetActive( true );
					sellButton.gameObject.SetActive( false );
					enhanceButton.gameObject.SetActive( false );
					enhanceLockButton.gameObject.SetActive( false );
					useButton.gameObject.SetActive( false );
					combineButton.gameObject.SetActive( false );
				}
			}
		}
		else {
			selectItemIndex = -1;
			itemIcon.gameObject.SetActive( false );
			emptyMessage.gameObject.SetActive( true );
			itemNameText.text = string.Empty;
			itemDescriptionText.text = string.Empty;
			itemPriceText.text = string.Empty;
			runeMainNameText.text = string.Empty;
			runeMainValueText.text = string.Empty;
			runeEquipLevelText.text = string.Empty;
			for ( int i = 0; i < runeSubDescriptionText.Length; i++ ) {
				runeSubDescriptionText[ i ].gameObject.SetActive( false );
			}
			// The tab is also NONE before Enable runs; that case leaves the empty message text
			// unchanged.
			switch ( currentTab ) {
			case Tab.RUNE:
				emptyMessageText.text = Main.I.stringTable.dic[ 1309 ].text;
				break;
			case Tab.RUNE_PIECE:
				emptyMessageText.text = Main.I.stringTable.dic[ 1310 ].text;
				break;
			case Tab.CONTRACT:
				emptyMessageText.text = Main.I.stringTable.dic[ 1311 ].text;
				break;
			case Tab.ITEM:
				emptyMessageText.text = Main.I.stringTable.dic[ 1312 ].text;
				break;
			}
			sellButtonL.gameObject.SetActive( false );
			sellButton.gameObject.SetActive( false );
			enhanceButton.gameObject.SetActive( false );
			enhanceLockButton.gameObject.SetActive( false );
			useButton.gameObject.SetActive( false );
			combineButton.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// currentTab is set to RUNE before the toggle is switched on, so the OnTabChange raised by
	/// that toggle sees no change and does not rebuild. The grid is built later in EnableEndEvent.
	/// </summary>
	public override void Enable( bool enable_ ) {
		base.Enable( enable_ );
		if ( enable_ ) {
			currentTab = Tab.RUNE;
			tabToggle[0].isOn = true;
			SelectItem( -1 );
		}
	}

	protected override void EnableEndEvent() {
		itemIconListScrollRect.normalizedPosition = Vector2.one;
		SetItemIcon();
		base.EnableEndEvent();
	}

	protected override void DisableEndEvent() {
		ClearItemIcon();
		base.DisableEndEvent();
	}

	/// <summary>
	/// The tab toggles are disabled until CreateEmptyIcon finishes, so the tab cannot change while
	/// the staged build is running. The build is deferred through Invoke rather than done in one
	/// loop.
	/// </summary>
	public void SetItemIcon() {
		ClearItemIcon();
		if ( currentTab == Tab.RUNE ) {
			Main.I.userInfo.userRuneDataList.list.Sort( new UserInfo.IUserRuneDataComparer() );
		}
		else {
			Main.I.userInfo.userItemDataList.list.Sort( new UserInfo.IUserItemDataComparer() );
		}
		_userItemListIndex = 0;
		for ( int i = 0; i < tabToggle.Length; i++ ) {
			tabToggle[ i ].enabled = false;
		}
		base.Invoke( "SetTapItemIcon", 0f );
	}

	/// <summary>
	/// Handles one list entry per call. Runes appear only when unequipped (equipHeroId 0), and
	/// items only when IsCurrentTabItem accepts their type. The first icon added is selected at
	/// once. An empty list still increments the cursor, from 0 to 1, and goes straight to
	/// CreateEmptyIcon.
	/// </summary>
	public void SetTapItemIcon() {
		int itemMax = 0;
		if ( currentTab == Tab.RUNE ) {
			itemMax = Main.I.userInfo.userRuneDataList.list.Count;
			if ( _userItemListIndex < itemMax ) {
				UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.list[ _userItemListIndex ];
				if ( userRuneData.equipHeroId == 0 ) {
					GameObject instance = GameObject.Instantiate( itemSelectIconPrefab );
					RectTransform instanceTransform = instance.GetComponent<RectTransform>();
					instanceTransform.SetParent( itemIconListScrollRect.content );
					instanceTransform.localScale = Vector3.one;

					UIItemSelectIcon itemIcon = instance.GetComponent<UIItemSelectIcon>();
					itemIcon.SetItem( itemSelectIconList.Count, userRuneData, SelectItem );
					itemSelectIconList.Add( itemIcon );
					if ( itemSelectIconList.Count == 1 ) {
						SelectItem( 0 );
					}
				}
			}
		}
		else {
			itemMax = Main.I.userInfo.userItemDataList.list.Count;
			if ( _userItemListIndex < itemMax ) {
				UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.list[ _userItemListIndex ];
				ItemType itemType = Main.I.GetItemType( userItemData.id );
				if ( IsCurrentTabItem( itemType ) ) {
					GameObject instance = GameObject.Instantiate( itemSelectIconPrefab );
					RectTransform instanceTransform = instance.GetComponent<RectTransform>();
					instanceTransform.SetParent( itemIconListScrollRect.content );
					instanceTransform.localScale = Vector3.one;

					UIItemSelectIcon itemIcon = instance.GetComponent<UIItemSelectIcon>();
					itemIcon.SetItem( itemSelectIconList.Count, userItemData, SelectItem );
					itemSelectIconList.Add( itemIcon );
					if ( itemSelectIconList.Count == 1 ) {
						SelectItem( 0 );
					}
				}
			}
		}
		_userItemListIndex++;
		if ( _userItemListIndex < itemMax ) {
			base.Invoke( "SetTapItemIcon", 0f );
		}
		else {
			base.Invoke( "CreateEmptyIcon", 0f );
		}
	}

	/// <summary>
	/// Pads the grid to a multiple of 4 with at least 16 cells, adding one empty icon per call. For
	/// example, 5 items give count 3 and a target of max(16, 8) = 16, so 11 empties are added; 17
	/// items give a target of 20 and 3 empties. The count is taken before the add, so a final call
	/// finds the target met, re-enables the tabs and culls after 0.1 s.
	/// </summary>
	private void CreateEmptyIcon() {
		int count = ( 4 - itemSelectIconList.Count % 4 ) % 4;
		int minEmptyItem = Mathf.Max( 16, itemSelectIconList.Count + count );
		int itemCountWithEmptyItem = itemSelectIconList.Count + _emptyIconList.Count;
		if ( itemCountWithEmptyItem < minEmptyItem ) {
			GameObject instance = GameObject.Instantiate( emptyIconPrefab );
			RectTransform instanceTransform = instance.GetComponent<RectTransform>();
			instanceTransform.SetParent( itemIconListScrollRect.content );
			instanceTransform.localScale = Vector3.one;

			UIEmptyIcon emptyIcon = instance.GetComponent<UIEmptyIcon>();
			if ( currentTab == Tab.RUNE ) {
				emptyIcon.SetIcon( UIEmptyIcon.Type.RUNE );
			}
			else if ( currentTab == Tab.RUNE_PIECE ) {
				emptyIcon.SetIcon( UIEmptyIcon.Type.RUNE );
			}
			else if ( currentTab == Tab.CONTRACT ) {
				emptyIcon.SetIcon( UIEmptyIcon.Type.HERO );
			}
			else {
				emptyIcon.SetIcon( UIEmptyIcon.Type.ITEM );
			}
			_emptyIconList.Add( emptyIcon );
		}
		if ( itemCountWithEmptyItem < minEmptyItem ) {
			base.Invoke( "CreateEmptyIcon", 0f );
		}
		else {
			for ( int i = 0; i < tabToggle.Length; i++ ) {
				tabToggle[ i ].enabled = true;
			}
			base.Invoke( "OnValueChanged", 0.1f );
		}
	}

	/// <summary>
	/// Each id removes only the first matching icon. The selection is clamped to the new end of the
	/// list; for example, index 5 with 3 icons left becomes 2, and an empty list gives -1. Existing
	/// empties are cleared so the padding is recomputed for the new count.
	/// </summary>
	public void DeleteItemIcon( int[] id_array ) {
		for ( int i = 0; i < id_array.Length; i++ ) {
			for ( int j = 0; j < itemSelectIconList.Count; j++ ) {
				UIItemSelectIcon selectIcon = itemSelectIconList[ j ];
				if ( selectIcon.id == id_array[ i ] ) {
					Destroy( selectIcon.gameObject );
					itemSelectIconList.RemoveAt( j );
					break;
				}
			}
		}
		for ( int i = 0; i < itemSelectIconList.Count; i++ ) {
			itemSelectIconList[ i ].SetIndex( i );
		}

		SelectItem( Mathf.Min( selectItemIndex, itemSelectIconList.Count - 1 ) );
        ClearEmptyIcon();
        CreateEmptyIcon();
	}

	public void DeleteItemIcon( int index_ ) {
		Destroy( itemSelectIconList[ index_ ].gameObject );
		itemSelectIconList.RemoveAt( index_ );
		for ( int i = 0; i < itemSelectIconList.Count; i++ ) {
			itemSelectIconList[ i ].SetIndex( i );
		}

		SelectItem( Mathf.Min( selectItemIndex, itemSelectIconList.Count - 1 ) );
		ClearEmptyIcon();
		CreateEmptyIcon();
	}

	/// <summary>
	/// The ITEM tab accepts every type except rune, rune piece and contract. NONE accepts nothing.
	/// </summary>
	public bool IsCurrentTabItem( ItemType item_type ) {
		if ( currentTab == Tab.RUNE ) {
			if ( item_type == ItemType.RUNE ) {
				return true;
			}
		}
		else if ( currentTab == Tab.RUNE_PIECE ) {
			if ( item_type == ItemType.RUNE_PIECE ) {
				return true;
			}
		}
		else if ( currentTab == Tab.CONTRACT ) {
			if ( item_type == ItemType.CONTRACT ) {
				return true;
			}
		}
		else if ( currentTab == Tab.ITEM ) {
			if ( item_type == ItemType.RUNE ) {
				return false;
			}
			else if ( item_type == ItemType.RUNE_PIECE ) {
				return false;
			}
			else if ( item_type == ItemType.CONTRACT ) {
				return false;
			}
			else {
				return true;
			}
		}
		return false;
	}

	public void ClearItemIcon() {
		for ( int i = 0; i < itemSelectIconList.Count; i++ ) {
			Destroy( itemSelectIconList[ i ].gameObject );
		}
		itemSelectIconList.Clear();
		ClearEmptyIcon();
	}

	public void ClearEmptyIcon() {
		for ( int i = 0; i < _emptyIconList.Count; i++ ) {
			Destroy( _emptyIconList[ i ].gameObject );
		}
		_emptyIconList.Clear();
	}

	/// <summary>
	/// Refreshes the selected icon from the current user data, with runes always shown at count 1.
	/// If the entry no longer exists, the icon is removed and the grid is re-indexed and topped up
	/// with empties. The final SelectItem then falls into the empty state if the old index is now
	/// past the end.
	/// </summary>
	public void UpdateSelectItemIcon() {
		UIItemSelectIcon selectIcon = itemSelectIconList[ selectItemIndex ];
		if ( currentTab == Tab.RUNE && Main.I.userInfo.userRuneDataList.dic.ContainsKey( selectIcon.id ) ) {
			UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[ selectIcon.id ];
			selectIcon.itemIcon.SetItem( userRuneData.runeId, userRuneData.enhanceLevel.value, 1 );
		}
		else if ( currentTab != Tab.RUNE && Main.I.userInfo.userItemDataList.dic.ContainsKey( selectIcon.id ) ) {
			UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.dic[ selectIcon.id ];
			selectIcon.itemIcon.SetItem( userItemData.id, 0, userItemData.count.value );
		}
		else {
			Destroy( selectIcon.gameObject );
			itemSelectIconList.Remove( selectIcon );
			for ( int i = 0; i < itemSelectIconList.Count; i++ ) {
				itemSelectIconList[ i ].SetIndex( i );
			}
			CreateEmptyIcon();
		}
		SelectItem( selectItemIndex );
	}
}
