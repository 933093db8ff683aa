/*
 * Lets the player pick a rune for one of a hero's equip slots, using a row of slot buttons, a
 * panel for the rune already in the chosen slot, a scrolling list of candidate runes or rune
 * pieces, and a panel for the selected candidate. Enable stores the hero, refreshes the slot row
 * and chooses a slot; choosing a slot sets the tab from what the player holds for it. Once opening
 * finishes, the list is built one icon per deferred Invoke call and then padded with empty icons,
 * and the tab toggles stay disabled until that chain ends. State shared across calls is the hero
 * id, slot index, slot rune type, selection index and list cursor. Equip, change and unequip go
 * through confirmation boxes to NetworkManager requests, while enhance, sell and combine open
 * other dialogs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRuneEquipDlg : UIDialogBase
{
	/// <summary>
	/// Per-slot view of the hero's equipped runes. The four arrays are indexed by slot and sized
	/// seven, so a hero's equipRuneDataArray must be no longer than seven. Update fills itemType,
	/// and SetSlot later reads it to choose the tab for a slot.
	/// </summary>
	[Serializable]
	public class EquipRuneInfo
	{
		public Image selectEffect;
		public Button[] slotButton = new Button[7];
		public Image[] plusImage = new Image[7];
		public UIRuneIcon[] runeIcon = new UIRuneIcon[7];
		[HideInInspector] public ItemType[] itemType = new ItemType[7];

		/// <summary>
		/// Shows each slot in one of three states. A slot with an equipped rune draws the rune's
		/// icon with its enhance level. An empty slot whose itemType is not NONE shows the plus
		/// image. An empty slot with NONE hides its button entirely. itemType comes from IsHaveRune
		/// with the slot's rune type and the hero's level, and a uniqueId of 0 is read as an empty
		/// slot.
		/// </summary>
		public void Update(int hero_id)
		{
			UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[hero_id];
			for (int i = 0; i < userHeroData.equipRuneDataArray.Length; i++)
			{
				UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[i];

				// 현재 보유하는 룬 정보를 갱신한다.
				itemType[i] = Main.I.userInfo.IsHaveRune(equipRuneData.runeType, userHeroData.level.value);

				// 지금 장착된 룬이 있으면 룬을 표시해 주고,
				if (equipRuneData.uniqueId != 0)
				{
					UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];
					slotButton[i].gameObject.SetActive(true);
					plusImage[i].gameObject.SetActive(false);
					runeIcon[i].gameObject.SetActive(true);
					runeIcon[i].SetRune(userRuneData.runeId, userRuneData.enhanceLevel.value);
				}
				//지금 장착된 룬이 없으면 
				else 
				{
					// 장착이 가능하면 플러스 버튼을 활성화 시키고, 
					if (itemType[i] != ItemType.NONE)						
					{
						slotButton[i].gameObject.SetActive(true);
						plusImage[i].gameObject.SetActive(true);
						runeIcon[i].gameObject.SetActive(false);
					}
					// 장착이 불가능하면 비어있는 버튼을 활성화 시킨다.
					else
					{
						slotButton[i].gameObject.SetActive(false);
						plusImage[i].gameObject.SetActive(false);
						runeIcon[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Which list the dialog shows. OnTabChange maps toggle index 0 to RUNE and index 1 to
	/// RUNE_PIECE. currentTab starts as NONE until SetSlot or a toggle sets a tab.
	/// </summary>
	public enum Tab
	{
		NONE = 0,
		RUNE,
		RUNE_PIECE,
	}

	/// <summary>
	/// Detail panel shared by the equipped-rune window and the selected-item window. Subclasses
	/// call the base fill first and then set their own buttons and empty-message text.
	/// runeSubDescriptionText has four entries, one for each rune effect after the first.
	/// </summary>
	public class ItemWindow
	{
		public UIItemIcon itemIcon;
		public Image emptyMessage;
		public Text itemNameText;
		public Text itemDescriptionText;
		public UIStringTableText priceNameText;
		public Text priceText;
		public Text runeMainNameText;
		public Text runeMainValueText;
		public Text runeEquipLevelText;
		public Text emptyMessageText;

		public Text[] runeSubDescriptionText = new Text[4];

		/// <summary>
		/// unique_id 0 clears the panel and shows the empty message. Otherwise the rune's table row
		/// supplies grade, type and effects, and slot_index picks which of the hero's equip slots
		/// decides the price shown.
		/// </summary>
		public virtual void SetRune(int unique_id, int hero_id, int slot_index)
		{
			if (unique_id != 0)
			{
				UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[unique_id];
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[hero_id];
				RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];

				{
					itemIcon.gameObject.SetActive(true);
					itemIcon.SetItem(userRuneData.runeId, userRuneData.enhanceLevel.value, 1);
					itemIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-80.0f, 130.0f, 0.0f);
					emptyMessage.gameObject.SetActive(false);

					// The equip level comes from the RUNE_EQUIP_LEVEL base value, indexed by grade
					// minus one, so a grade whose enum value is 1 reads element 0.
					int equip_level = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)runeData.gradeType - 1].value;
					itemNameText.text = StringTable.GetGradeName(runeData.gradeType) + " " + StringTable.GetRuneName(runeData.runeType);
					runeMainNameText.text = StringTable.GetRuneEffectName(runeData.effectData[0].type);
					// Effect 0 is the main effect. SKILL_COOL is written with a minus sign and
					// every other type with a plus. With "#,##0.#", an effect value of 1234.56
					// shows as "+1,234.6%" and 5 shows as "+5%".
					if (runeData.effectData[0].type == RuneEffectType.SKILL_COOL)
					{
						runeMainValueText.text = "-";
					}
					else
					{
						runeMainValueText.text = "+";
					}
					runeMainValueText.text += userRuneData.GetEffectValue(0).ToString("#,##0.#") + "%";
					runeEquipLevelText.text = Main.I.stringTable.dic[1204].text + " : " + equip_level.ToString();
					// Red marks a hero below the required level; OnEquipBtnClick applies the same
					// level check to block equipping.
					if (userHeroData.level.value < equip_level)
					{
						runeEquipLevelText.color = Color.red;
					}
					else
					{
						runeEquipLevelText.color = new Color32(42, 52, 33, 255);
					}

					// Effects 1 onward map to runeSubDescriptionText[i - 1], so a rune row can
					// hold at most five effects. NONE entries hide their line, and count tallies
					// the lines that are shown.
					int count = 0;
					for (int i = 1; i < runeData.effectData.Length; i++)
					{
						if (runeData.effectData[i].type == RuneEffectType.NONE)
						{
							runeSubDescriptionText[i - 1].gameObject.SetActive(false);
						}
						else
						{
							runeSubDescriptionText[i - 1].gameObject.SetActive(true);
							runeSubDescriptionText[i - 1].text = StringTable.GetRuneEffectName(runeData.effectData[i].type);
							if (runeData.effectData[i].type == RuneEffectType.SKILL_COOL)
							{
								runeSubDescriptionText[i - 1].text += " -";
							}
							else
							{
								runeSubDescriptionText[i - 1].text += " +";
							}
							runeSubDescriptionText[i - 1].text += userRuneData.GetEffectValue(i).ToString("#,##0.#") + "%";
							count++;
						}
					}

					// With no sub effects, the description falls back to string 1239; otherwise
					// the sub effect lines take its place and the description is blank.
					if (count == 0)
					{
						itemDescriptionText.text = Main.I.stringTable.dic[1239].text;
					}
					else
					{
						itemDescriptionText.text = string.Empty;
					}

					// An empty slot shows the selected rune's own price. An occupied slot shows
					// the unequip price of the rune already in it, which is the amount
					// OnUnequipBtnClick and OnEquipBtnClick check against gold.
					if (userHeroData.equipRuneDataArray[slot_index].uniqueId == 0)
					{
						priceText.text = userRuneData.price.ToString("#,##0");
					}
					else
					{
						UserInfo.UserRuneData userEquipRuneData = Main.I.userInfo.userRuneDataList.dic[userHeroData.equipRuneDataArray[slot_index].uniqueId];
						priceText.text = userEquipRuneData.unequipPrice.ToString("#,##0");
					}
				}
			}
			else 
			{
				itemIcon.gameObject.SetActive(false);
				emptyMessage.gameObject.SetActive(true);
				itemNameText.text = string.Empty;
				itemDescriptionText.text = string.Empty;
				priceText.text = string.Empty;
				runeMainNameText.text = string.Empty;
				runeMainValueText.text = string.Empty;
				runeEquipLevelText.text = string.Empty;

				for (int i = 0; i < runeSubDescriptionText.Length; i++)
				{
					runeSubDescriptionText[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// item_id is used as the key into both the user's item list and the item table. The item
		/// name gets the grade name as a prefix, and the [aa] to [dd] placeholders in the
		/// description take the piece count, grade name, rune name and effect name. Rune-only
		/// fields are blanked and every sub effect line is hidden.
		/// </summary>
		public virtual void SetRunePiece(int item_id)
		{
			if (item_id != 0)
			{
				UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.dic[item_id];
				ItemTable.ItemData itemData = Main.I.itemTable.dic[item_id];

				{
					itemIcon.gameObject.SetActive(true);
					itemIcon.SetItem(userItemData.id, 0, userItemData.count.value);
					itemIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 130.0f, 0.0f);
					emptyMessage.gameObject.SetActive(false);

					itemNameText.text = Main.I.stringTable.dic[itemData.nameId].text;
					itemDescriptionText.text = Main.I.stringTable.dic[itemData.descriptionId].text;

					// itemClass serves as the grade: it indexes RUNE_COMBINE_PIECE at itemClass -
					// 1 and is cast to GradeType. itemValue packs two codes; for example,
					// itemValue 2003 gives rune type 2003 / 1000 = 2 and effect type 2003 % 100 =
					// 3.
					int stone_piece_count	= (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PIECE].value[itemData.itemClass - 1].value;
					string grade_name		= StringTable.GetGradeName((GradeType)itemData.itemClass);
					string rune_name		= StringTable.GetRuneName((RuneType)((int)itemData.itemValue / 1000));
					string effect_name		= StringTable.GetRuneEffectName((RuneEffectType)((int)itemData.itemValue % 100));
					itemNameText.text = grade_name + " " + itemNameText.text;

					itemDescriptionText.text = itemDescriptionText.text.Replace("[aa]", stone_piece_count.ToString())
						.Replace("[bb]", grade_name)
						.Replace("[cc]", rune_name)
						.Replace("[dd]", effect_name);

					priceText.text = itemData.sellPrice.ToString("#,##0");

					runeMainNameText.text = string.Empty;
					runeMainValueText.text = string.Empty;

					runeEquipLevelText.text = string.Empty;

					for (int i = 0; i < runeSubDescriptionText.Length; i++)
					{
						runeSubDescriptionText[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				itemIcon.gameObject.SetActive(false);
				emptyMessage.gameObject.SetActive(true);
				itemNameText.text = string.Empty;
				itemDescriptionText.text = string.Empty;
				priceText.text = string.Empty;
				runeMainNameText.text = string.Empty;
				runeMainValueText.text = string.Empty;
				runeEquipLevelText.text = string.Empty;

				for (int i = 0; i < runeSubDescriptionText.Length; i++)
				{
					runeSubDescriptionText[i].gameObject.SetActive(false);
				}
			}
		}
	}

	[Serializable]
	public class EquipItemWindow : ItemWindow
	{
		public Button unequipButton;
		public Button enhanceButton;
		public Button enhanceLockButton;

		/// <summary>
		/// After the base fill, enhancing is allowed only when the hero stored under
		/// CharacterIndex.HERO is level 15 or higher, whichever hero this dialog shows. Below that
		/// level the lock button is shown, even when the slot is empty.
		/// </summary>
		public override void SetRune(int unique_id, int hero_id, int slot_index)
		{
			base.SetRune(unique_id, hero_id, slot_index);

			UserInfo.UserHeroData heroKingPepel = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
			emptyMessageText.text = Main.I.stringTable.dic[1243].text;

			if (heroKingPepel.level.value >= 15)
			{
				enhanceButton.interactable = true;
				enhanceLockButton.gameObject.SetActive(false);
			}
			else
			{
				enhanceButton.interactable = false;
				enhanceLockButton.gameObject.SetActive(true);
			}
		}
	}

	[Serializable]
	public class CurrentItemWindow : ItemWindow
	{
		public Button equipButton;
		public Button changeButton;
		public Button enhanceButton;
		public Button enhanceLockButton;
		public Button sellButton;
		public Button combineButton;

		/// <summary>
		/// The buttons follow the slot, not the selection. An empty slot offers equip and labels
		/// the price with string 1230; an occupied slot offers change and labels it with 1282,
		/// matching the price the base fill chose. Equip, change, enhance and the lock button
		/// appear only when a rune is selected, and sell and combine are hidden on this tab.
		/// </summary>
		public override void SetRune(int unique_id, int hero_id, int slot_index)
		{
			base.SetRune(unique_id, hero_id, slot_index);

			UserInfo.UserHeroData heroKingPepel = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
			UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[hero_id];
			emptyMessageText.text = Main.I.stringTable.dic[1309].text;

			if (userHeroData.equipRuneDataArray[slot_index].uniqueId == 0)
			{
				priceNameText.SetString(1230);
				equipButton.gameObject.SetActive(unique_id != 0);
				changeButton.gameObject.SetActive(false);
			}
			else
			{
				priceNameText.SetString(1282);
				equipButton.gameObject.SetActive(false);
				changeButton.gameObject.SetActive(unique_id != 0);
			}

			enhanceButton.gameObject.SetActive(unique_id != 0);
			if (heroKingPepel.level.value >= 15)
			{
				enhanceButton.interactable = true;
				enhanceLockButton.gameObject.SetActive(false);
			}
			else
			{
				enhanceButton.interactable = false;
				enhanceLockButton.gameObject.SetActive(unique_id != 0);
			}

			sellButton.gameObject.SetActive(false);
			combineButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// In the rune-piece view every rune button is hidden and the price label is set with 0.
		/// Sell and combine appear only when an item is selected.
		/// </summary>
		public override void SetRunePiece(int item_id)
		{
			base.SetRunePiece(item_id);

			emptyMessageText.text = Main.I.stringTable.dic[1310].text;
			priceNameText.SetString(0);

			equipButton.gameObject.SetActive(false);
			changeButton.gameObject.SetActive(false);
			enhanceButton.gameObject.SetActive(false);
			enhanceLockButton.gameObject.SetActive(false);

			sellButton.gameObject.SetActive(item_id != 0);
			combineButton.gameObject.SetActive(item_id != 0);
		}
	}

	public GameObject itemSelectIconPrefab;
	public GameObject emptyIconPrefab;

	public ScrollRect itemIconListScrollRect;
	public EquipRuneInfo equipRuneInfo;
	public EquipItemWindow equipItemWindow;
	public CurrentItemWindow currentItemindow;
	/// <summary>
	/// Two toggles in tab order. SetItemIcon disables them, and CreateEmptyIcon re-enables them
	/// once the list build finishes.
	/// </summary>
	public Toggle[] tabToggle = new Toggle[2];

	public Tab currentTab { get; private set; }

	/// <summary>
	/// Cursor into the sorted user list. It is kept between the deferred SetTapItemIcon calls so
	/// that each call resumes where the previous one stopped.
	/// </summary>
	int _userItemListIndex = 0;
	/// <summary>
	/// Index of the selected icon in itemSelectIconList, or -1 when nothing is selected. The button
	/// handlers index the list with it, so they need a selection.
	/// </summary>
	public int selectItemIndex { get; private set; }
	/// <summary>
	/// Item icons in display order. Each icon's stored index equals its position, and removals
	/// re-number the icons with SetIndex.
	/// </summary>
	[HideInInspector] public List<UIItemSelectIcon> itemSelectIconList = new List<UIItemSelectIcon>();
	List<UIEmptyIcon> _emptyIconList = new List<UIEmptyIcon>();
	int _heroId = 0;
	/// <summary>
	/// _slotIndex is -1 while no slot is chosen. It is reset on close so that OnSlotBtnClick does
	/// not ignore a click on the same slot after the dialog reopens.
	/// </summary>
	int _slotIndex = -1;
	/// <summary>
	/// The chosen slot's rune type, which filters both lists and picks the empty icon image.
	/// </summary>
	RuneType _runeType;

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Toggle callback. The isOn check ignores the call from the toggle being switched off. Because
	/// SetSlot sets currentTab before turning a toggle on, a call from that toggle finds no change
	/// and does not rebuild. A real change scrolls to the top, clears the selection under the new
	/// tab, and then rebuilds the list.
	/// </summary>
	public void OnTabChange(int index_)
	{
		if (!tabToggle[index_].isOn)
			return;

		Tab newTab = currentTab;
		switch (index_)
		{
		case 0: newTab = Tab.RUNE; break;
		case 1: newTab = Tab.RUNE_PIECE; break;
		}

		if (newTab != currentTab)
		{
			currentTab = newTab;
			itemIconListScrollRect.normalizedPosition = Vector2.one;
			SelectItem(-1);
			SetItemIcon();
			SoundManager.I.PlaySound("Button01");
		}
	}

	/// <summary>
	/// Hides icons that fall outside the scroll view. Each rect uses its world y minus half its
	/// scaled height as the bottom, which assumes a vertically centered pivot. x is 0 on both
	/// rects, so only vertical overlap decides visibility. For example, an icon 100 high at scale 1
	/// and y 50 spans 0 to 100.
	/// </summary>
	public void OnValueChanged()
	{
		RectTransform scrollviewRect = itemIconListScrollRect.GetComponent<RectTransform>();
		Rect scollviewWorldRect = new Rect(0.0f,
			scrollviewRect.position.y - scrollviewRect.sizeDelta.y * scrollviewRect.lossyScale.y / 2.0f,
			scrollviewRect.sizeDelta.x,
			scrollviewRect.sizeDelta.y * scrollviewRect.lossyScale.y);

		for (int i = 0; i < itemSelectIconList.Count; i++)
		{
			RectTransform itemIconRect = itemSelectIconList[i].GetComponent<RectTransform>();
			Rect itemWorldRect = new Rect(0.0f,
				itemIconRect.position.y - itemIconRect.sizeDelta.y * itemIconRect.lossyScale.y / 2.0f,
				itemIconRect.sizeDelta.x,
				itemIconRect.sizeDelta.y * itemIconRect.lossyScale.y);

			itemSelectIconList[i].SetVisible(scollviewWorldRect.Overlaps(itemWorldRect));
		}

		for (int i = 0; i < _emptyIconList.Count; i++)
		{
			RectTransform itemIconRect = _emptyIconList[i].GetComponent<RectTransform>();
			Rect itemWorldRect = new Rect(0.0f,
				itemIconRect.position.y - itemIconRect.sizeDelta.y * itemIconRect.lossyScale.y / 2.0f,
				itemIconRect.sizeDelta.x,
				itemIconRect.sizeDelta.y * itemIconRect.lossyScale.y);

			_emptyIconList[i].SetVisible(scollviewWorldRect.Overlaps(itemWorldRect));
		}
	}

	/// <summary>
	/// Clicking the current slot again does nothing. Another slot updates the slot state and
	/// rebuilds the list for that slot's rune type.
	/// </summary>
	public void OnSlotBtnClick(int slot_index)
	{
		if (slot_index == _slotIndex)
			return;

		SetSlot(slot_index);
		SetItemIcon();
		SoundManager.I.PlaySound("Button01");
	}

	/// <summary>
	/// Opens enhancement for the rune in the chosen slot. OnEnhanceBtnClick instead uses the
	/// selected list icon, which requires selectItemIndex to be valid.
	/// </summary>
	public void OnEquipEnhanceBtnClick()
	{
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[_slotIndex];
		MainUIManager.I.runeEnhanceDlg.Enable(true, equipRuneData.uniqueId);
	}

	public void OnEnhanceBtnClick()
	{
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];
		MainUIManager.I.runeEnhanceDlg.Enable(true, itemSelectIcon.id);
	}

	public void OnEnhanceLockBtnClick()
	{
		MainUIManager.I.infoWindow.Enable(true, Main.I.stringTable.dic[1240].text, 0.0f, 0.0f);
	}

	/// <summary>
	/// Checks gold against the equipped rune's unequip price before confirming. Too little gold
	/// offers the gold shop through OnPurchaseGold. Enough gold shows the price in place of [aa]
	/// and confirms with OnUnequipRune. The slot must hold a rune, because its uniqueId is looked
	/// up.
	/// </summary>
	public void OnUnequipBtnClick()
	{
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[_slotIndex];
		UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];
		int price = userRuneData.unequipPrice;

		if (Main.I.userInfo.gold.value < price)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1281].text, OnPurchaseGold);
		}
		else
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1286].text.Replace("[aa]", price.ToString("#,##0")), OnUnequipRune);
		}
	}

	/// <summary>
	/// Sends the equipped rune with a slot argument of 0, where OnEquipRune sends the 1-based slot
	/// _slotIndex + 1.
	/// </summary>
	void OnUnequipRune()
	{
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[_slotIndex];
		UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];
		NetworkManager.I.RuneEquip(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userRuneData.uniqueId, _heroId, 0);
	}

	/// <summary>
	/// Checks three things in order: the hero's level against the grade's equip level, whether any
	/// effect is useless to this hero, and whether the slot is occupied. Because &amp;&amp; binds
	/// tighter than ||, each effect type is paired with its own stat test: HEAL with heal and
	/// ATK_SPD with atkSpeed, both from statDic[1], and STUN_UP with the first skill's stunRate.
	/// </summary>
	public void OnEquipBtnClick()
	{
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		HeroTable.HeroData heroData = Main.I.heroTable.dic[_heroId];
		UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[itemSelectIcon.id];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = Main.I.userInfo.userHeroDataList.dic[_heroId].equipRuneDataArray[_slotIndex];
		RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];

		HeroSkillTable.SkillData skillData = Main.I.heroSkillTable.dic[heroData.skillId[0]];

		int needLevel = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)runeData.gradeType - 1].value;
		bool is_unavailable = false;

		for (int i = 0; i < runeData.effectData.Length; i++)
		{
			RuneTable.EffectData effectData = runeData.effectData[i];
			if (effectData.type == RuneEffectType.HEAL && heroData.statDic[1].heal == 0.0f || 
				effectData.type == RuneEffectType.ATK_SPD && heroData.statDic[1].atkSpeed == 0.0f ||
				effectData.type == RuneEffectType.STUN_UP&&skillData.stunRate == 0.0f)
			{
				is_unavailable = true;
				break;
			}
		}

		// A level that is too low only shows a message, with no callback. A useless rune going
		// into an empty slot asks for confirmation with string 1242; going into an occupied slot,
		// the 1242 text replaces 1287 in the change prompt. A usable rune going into an empty slot
		// is equipped at once.
		if (userHeroData.level.value < needLevel)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1241].text);
		}
		else if (is_unavailable && equipRuneData.uniqueId == 0)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1242].text, OnEquipRune);
		}
		else
		{
			if (equipRuneData.uniqueId == 0)
			{
				OnEquipRune();
			}
			else
			{
				UserInfo.UserRuneData userEquipRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];
				int price = userEquipRuneData.unequipPrice;

				// Replacing a rune costs the current rune's unequip price, so gold is checked
				// first and a shortfall leads to the gold shop.
				if (Main.I.userInfo.gold.value < price)
				{
					Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1281].text, OnPurchaseGold);
				}
				else
				{
					Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[is_unavailable ? 1242 : 1287].text.Replace("[aa]", price.ToString("#,##0")), OnChangeRune);
				}
			}
		}
	}

	/// <summary>
	/// Uses the selected icon's id as the rune's unique key and sends the slot to the server as a
	/// 1-based number.
	/// </summary>
	public void OnEquipRune()
	{
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];
		UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[itemSelectIcon.id];
		NetworkManager.I.RuneEquip(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userRuneData.uniqueId, _heroId, _slotIndex + 1);
	}

	/// <summary>
	/// Sends the old rune's unique id, the new rune's unique id and the 1-based slot together as
	/// one change request.
	/// </summary>
	public void OnChangeRune()
	{
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];
		UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[itemSelectIcon.id];
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[_slotIndex];
		UserInfo.UserRuneData userEquipRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];

		NetworkManager.I.RuneChange(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userEquipRuneData.uniqueId, 
			userRuneData.uniqueId, _heroId, _slotIndex +1);
	}

	/// <summary>
	/// Acts on the selected item, and also passes the sell dialog the item type that
	/// Main.GetItemType returns for the id.
	/// </summary>
	public void OnSellBtnClick()
	{
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];
		ItemType itemType = Main.I.GetItemType(itemSelectIcon.id);
		MainUIManager.I.itemSellDlg.Enable(true, itemType, itemSelectIcon.id);
	}

	public void OnCombineBtnClick()
	{
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];
		MainUIManager.I.runeCombineDlg.Enable(true, itemSelectIcon.id);
	}

	// 골드 상점창을 연다.
	void OnPurchaseGold()
	{
		MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
	}

	/// <summary>
	/// First turns off the previous selection's frame effect, using the old index. A valid index is
	/// selected and the current window is filled according to the tab. Any other value, such as -1
	/// or any index on an empty list, stores -1 and fills the window with id 0, which shows the
	/// empty message. The window reads _slotIndex, so a slot must be chosen first.
	/// </summary>
	public void SelectItem(int index_)
	{
		// 이전에 선택했던 아이템 이펙트를 끈다.
		if (selectItemIndex >= 0 && selectItemIndex < itemSelectIconList.Count)
		{
			UIItemSelectIcon itemIcon = itemSelectIconList[selectItemIndex];
			itemIcon.itemIcon.frameEffect.SetActive(false);
		}

		if (index_ >= 0 && index_ < itemSelectIconList.Count)
		{
			selectItemIndex = index_;
			UIItemSelectIcon itemIcon = itemSelectIconList[index_];
			itemIcon.itemIcon.frameEffect.SetActive(true);
			if (currentTab == Tab.RUNE)
			{
				currentItemindow.SetRune(itemIcon.id, _heroId, _slotIndex);
			}
			else 
			{
				currentItemindow.SetRunePiece(itemIcon.id);
			}
		}
		else
		{
			selectItemIndex = -1;
			if (currentTab == Tab.RUNE)
			{
				currentItemindow.SetRune(0, _heroId, _slotIndex);
			}
			else
			{
				currentItemindow.SetRunePiece(0);
			}
		}
	}

	/// <summary>
	/// UpdateEquipRuneInfo must run before SetSlot, because SetSlot reads the slot's itemType,
	/// which UpdateEquipRuneInfo fills, to choose the tab. The list itself is built later, in
	/// EnableEndEvent.
	/// </summary>
	public void Enable(bool enable_, int hero_id, int slot_index, RuneType rune_type)
	{
		base.Enable(enable_);

		if (enable_)
		{
			_heroId = hero_id;
			UpdateEquipRuneInfo();
			SetSlot(slot_index);
		}
	}

	/// <summary>
	/// Builds the list once opening completes and then scrolls to the top; a normalized position of
	/// (1, 1) is the top of a vertical ScrollRect.
	/// </summary>
	protected override void EnableEndEvent()
	{
		SetItemIcon();

		itemIconListScrollRect.normalizedPosition = Vector2.one;

		base.EnableEndEvent();
	}

	/// <summary>
	/// Resets _slotIndex and destroys the icons so that a reopened dialog starts empty.
	/// </summary>
	protected override void DisableEndEvent()
	{
		_slotIndex = -1;
		ClearItemIcon();

		base.DisableEndEvent();
	}

	/// <summary>
	/// A slot whose itemType is NONE keeps the current tab. _slotIndex must be set before
	/// UpdateEquipItemWindow and SelectItem(-1), because both index the hero's slots with it. The
	/// list is not rebuilt here; callers follow with SetItemIcon, or EnableEndEvent does it.
	/// </summary>
	void SetSlot(int slot_index)
	{
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[slot_index];

		if (equipRuneInfo.itemType[slot_index] == ItemType.RUNE)
		{
			currentTab = Tab.RUNE;
			tabToggle[0].isOn = true;
		}
		else if (equipRuneInfo.itemType[slot_index] == ItemType.RUNE_PIECE)
		{
			currentTab = Tab.RUNE_PIECE;
			tabToggle[1].isOn = true;
		}

		_slotIndex = slot_index;
		_runeType = equipRuneData.runeType;

		equipRuneInfo.selectEffect.transform.position = equipRuneInfo.slotButton[_slotIndex].transform.position;
		UpdateEquipItemWindow();
		SelectItem(-1);
	}

    /// <summary>
    /// Starts a deferred build. It clears the old icons, sorts the shared user list in place with
    /// that list's comparer, resets the cursor and disables the toggles. It then schedules
    /// SetTapItemIcon through Invoke, so each icon is created in its own invocation.
    /// </summary>
    public void SetItemIcon()
    {
		ClearItemIcon();

		// 보유 아이템 리스트를 정렬해주마.
		if (currentTab == Tab.RUNE)
		{
			Main.I.userInfo.userRuneDataList.list.Sort(new UserInfo.IUserRuneDataComparer());
		}
		else
		{
			Main.I.userInfo.userItemDataList.list.Sort(new UserInfo.IUserItemDataComparer());
		}

		_userItemListIndex = 0;
		for (int i = 0; i < tabToggle.Length; ++i)
		{
			tabToggle[i].enabled = false;
		}

		Invoke("SetTapItemIcon", 0.0f);
	}

	// 탭에 일치하는 내역을 읽어드립니다.
	public void SetTapItemIcon()
    {
		// Each call scans from the cursor to the next matching entry, creates one icon for it and
		// stops; the increment after the loop then steps past that entry. A rune matches when it
		// is not equipped (equipHeroId 0) and has the slot's rune type. A piece matches when its
		// rune type is the slot's and the held count reaches the combine requirement. The first
		// icon created is selected at once, so the details show while the rest load.
		int userItemListCount = 0;

		if (currentTab == Tab.RUNE)
		{
			userItemListCount = Main.I.userInfo.userRuneDataList.list.Count;
			while (_userItemListIndex < userItemListCount)
			{
				UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.list[_userItemListIndex];
				RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];
				if (userRuneData.equipHeroId == 0 && runeData.runeType == _runeType) // 영웅 ID 가 0 이면 장착 되지 않는 룬.
				{
					GameObject itemSelectIconObj = Instantiate(itemSelectIconPrefab);
					RectTransform itemSelectIconRect = itemSelectIconObj.GetComponent<RectTransform>();
					itemSelectIconRect.SetParent(itemIconListScrollRect.content);
					itemSelectIconRect.localScale = Vector3.one;

					UIItemSelectIcon itemSelectIcon = itemSelectIconObj.GetComponent<UIItemSelectIcon>();
					itemSelectIcon.SetItem(itemSelectIconList.Count, userRuneData, SelectItem);
					itemSelectIconList.Add(itemSelectIcon);

					if (itemSelectIconList.Count == 1)
					{
						SelectItem(0);
					}

					break;
				}
				_userItemListIndex++;

			}
		}
		else
		{
			userItemListCount = Main.I.userInfo.userItemDataList.list.Count;
			while (_userItemListIndex < userItemListCount)
			{
				UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.list[_userItemListIndex];
				ItemTable.ItemData itemData = Main.I.itemTable.dic[userItemData.id];

				if (itemData.itemType == ItemType.RUNE_PIECE)
				{
					// Float division followed by truncation: itemValue 2003 gives 2.003 and so
					// rune type 2, the same result as the integer division in SetRunePiece.
					RuneType runeType = (RuneType)(int)(itemData.itemValue / 1000.0f);
					int needItemCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PIECE].value[itemData.itemClass - 1].value;
					if (runeType == _runeType && userItemData.count.value >= needItemCount)
					{
						GameObject itemSelectIconObj = Instantiate(itemSelectIconPrefab);
						RectTransform itemSelectIconRect = itemSelectIconObj.GetComponent<RectTransform>();
						itemSelectIconRect.SetParent(itemIconListScrollRect.content);
						itemSelectIconRect.localScale = Vector3.one;

						UIItemSelectIcon itemSelectIcon = itemSelectIconObj.GetComponent<UIItemSelectIcon>();
						itemSelectIcon.SetItem(itemSelectIconList.Count, userItemData, SelectItem);
						itemSelectIconList.Add(itemSelectIcon);

						if (itemSelectIconList.Count == 1)
						{
							SelectItem(0);
						}

						break;
					}
				}
				_userItemListIndex++;

			}
		}
		// Once the cursor passes the end, SelectItem(0) runs again and the empty-icon fill starts;
		// on an empty list this leaves no selection and the empty panel. Otherwise the next icon
		// is scheduled. A scan that finds nothing leaves the cursor past the end, so the chain
		// stops.
		_userItemListIndex++;
		// 전체 보유 아이템을 순회합니다
		if (_userItemListIndex < userItemListCount)
		{
			Invoke("SetTapItemIcon", 0.0f);
		}
		else
		{
			SelectItem(0);
			Invoke("CreateEmptyIcon", 0.0f);
		}
	}

	/// <summary>
	/// Pads the grid with empty icons, one per invocation, up to new_list_count. That target is at
	/// least nine, and is the item count rounded up to the next multiple of three, adding a full
	/// row when the count is already a multiple. So 4 items give 6, raised to 9; 10 give 12; and 9
	/// give 12. total is read before creating, so the final call creates nothing, re-enables the
	/// toggles and schedules OnValueChanged after 0.1 s to hide icons outside the view.
	/// </summary>
	void CreateEmptyIcon()
	{
		//3열 이상으로 표시하기 위해 수를 맞춰준다.
		int new_list_count = Mathf.Max(9, itemSelectIconList.Count + (3 - itemSelectIconList.Count % 3));
		int total_list_count = itemSelectIconList.Count + _emptyIconList.Count;
			
		//하나씩 겹치지 않도록 생성한다.
		if (total_list_count < new_list_count)
		{
			GameObject emptyIconObj = Instantiate(emptyIconPrefab);
			RectTransform emptyIconRect = emptyIconObj.GetComponent<RectTransform>();
			emptyIconRect.SetParent(itemIconListScrollRect.content);
			emptyIconRect.localScale = Vector3.one;
			
			UIEmptyIcon emptyIcon = emptyIconObj.GetComponent<UIEmptyIcon>();
			// Only BRAVE, DEFEND, WISDOM and KING set an icon type; any other rune type leaves the
			// icon as the prefab created it.
			if (_runeType == RuneType.BRAVE)
			{
				emptyIcon.SetIcon(UIEmptyIcon.Type.RUNE_BRAVE);
			}
			else if (_runeType == RuneType.DEFEND)
			{
				emptyIcon.SetIcon(UIEmptyIcon.Type.RUNE_DEFEND);
			}
			else if (_runeType == RuneType.WISDOM)
			{
				emptyIcon.SetIcon(UIEmptyIcon.Type.RUNE_WISDOM);
			}
			else if (_runeType == RuneType.KING)
			{
				emptyIcon.SetIcon(UIEmptyIcon.Type.RUNE_KING);
			}

			_emptyIconList.Add(emptyIcon);
		}

		//다시 반복사이클을 돌려서 생성해준다.
		if (total_list_count < new_list_count)
		{
			Invoke("CreateEmptyIcon", 0.0f);
		}
		else
		{
			for (int i = 0; i < tabToggle.Length; ++i)
			{
				tabToggle[i].enabled = true;
			}
			Invoke("OnValueChanged", 0.1f);
		}
	}

	/// <summary>
	/// Removes one icon, re-numbers the rest and keeps the selection in range. For example, with
	/// six icons and the last one (index 5) selected, removing one leaves five icons and selects
	/// min(5, 4) = 4. The empty padding is then rebuilt from scratch for the new count.
	/// </summary>
	public void DeleteItemIcon(int index_)
	{
		Destroy(itemSelectIconList[index_].gameObject);
		itemSelectIconList.RemoveAt(index_);

		for (int i = 0; i < itemSelectIconList.Count; i++)
		{
			itemSelectIconList[i].SetIndex(i);
		}

		SelectItem(Mathf.Min(selectItemIndex, itemSelectIconList.Count - 1));

		ClearEmptyIcon();
		CreateEmptyIcon();
	}

	/// <summary>
	/// 모든 아이템 아이콘을 삭제합니다.
	/// </summary>
	public void ClearItemIcon()
	{
		// Destroy only queues the objects for removal, so both lists are cleared here and stop
		// referring to them.
		for (int i = 0; i < itemSelectIconList.Count; ++i)
		{
			Destroy(itemSelectIconList[i].gameObject);
		}

		itemSelectIconList.Clear();
		ClearEmptyIcon();
	}

	public void ClearEmptyIcon()
	{
		for (int i = 0; i < _emptyIconList.Count; ++i)
		{
			Destroy(_emptyIconList[i].gameObject);
		}

		_emptyIconList.Clear();
	}

	/// <summary>
	/// 장착된 장비 정보를 업데이트합니다.
	/// </summary>
	public void UpdateEquipRuneInfo()
	{
		equipRuneInfo.Update(_heroId);
	}

	/// <summary>
	/// 장착된 장비 창 정보를 업데이트합니다.
	/// </summary>
	public void UpdateEquipItemWindow()
	{
		// Needs a valid _slotIndex. It shows the rune equipped in that slot, or the empty panel
		// when the slot's uniqueId is 0.
		UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[_heroId];
		UserInfo.UserHeroData.EquipRuneData equipRuneData = userHeroData.equipRuneDataArray[_slotIndex];
		equipItemWindow.SetRune(equipRuneData.uniqueId, _heroId, _slotIndex);
	}
	
	/// <summary>
	/// 선택한 아이템 아이콘 상황을 찾아서 업데이트합니다.
	/// </summary>
	public void UpdateSelectItemIcon()
	{
		// Needs a valid selectItemIndex. The selected icon is refreshed from the current tab's
		// dictionary. If its id is no longer there, the icon is destroyed, the rest are
		// re-numbered and CreateEmptyIcon tops up the padding. The final SelectItem keeps the same
		// index, which then points at the next icon, or clears the selection if the removed icon
		// was last.
		UIItemSelectIcon itemSelectIcon = itemSelectIconList[selectItemIndex];

		if (currentTab == Tab.RUNE && Main.I.userInfo.userRuneDataList.dic.ContainsKey(itemSelectIcon.id))
		{
			UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[itemSelectIcon.id];
			itemSelectIcon.itemIcon.SetItem(userRuneData.runeId, userRuneData.enhanceLevel.value, 1);
		}
		else if (currentTab != Tab.RUNE && Main.I.userInfo.userItemDataList.dic.ContainsKey(itemSelectIcon.id))
		{
			UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.dic[itemSelectIcon.id];
			itemSelectIcon.itemIcon.SetItem(userItemData.id, 0, userItemData.count.value);
		}
		else
		{
			Destroy(itemSelectIcon.gameObject);
			itemSelectIconList.Remove(itemSelectIcon);
			for (int i = 0; i < itemSelectIconList.Count; i++)
			{
				itemSelectIconList[i].SetIndex(i);
			}
			CreateEmptyIcon();
		}

		SelectItem(selectItemIndex);
	}
}
