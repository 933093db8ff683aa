/*
 * Fills and positions a tooltip-style window describing one item. Enable reads the item's kind,
 * counts and table rows from the shared Main instance, then takes one of two paths: runes get a
 * name, a main effect, an equip level and up to four sub-effect lines, while other items get
 * localized name and description text. The non-rune path blanks the rune-only fields, because one
 * window instance is reused for both kinds. Finally the background and its pointer tail are placed
 * above or below the anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemInfoWindow : MonoBehaviour {
    
    public UIItemIcon itemIcon;
    public RectTransform bg;
    public RectTransform tail;
    public Text itemNameText;
    public Text itemDescriptionText;
    public Text itemPriceText;
    public Text runeMainNameText;
    public Text runeMainValueText;
    public Text runeEquipLevelText;
    public Text[] runeSubDescriptionText = new Text[4];
    
    void Start () {
		
	}

    void Update() {

    }

    /// <summary>
    /// Forwards to the full overload with item id 0 and top placement, so calling it with false
    /// simply hides the window.
    /// </summary>
    public void Enable(bool enable_) {
        Enable(enable_, 0, true);
    }

    public void Enable(bool enable_, int item_id, bool top) {
        // The object is toggled first; when disabling, nothing else is touched and old text stays
        // until the next fill.
        gameObject.SetActive(enable_);
        if (enable_ == true) {

            // Owned quantity shown on the icon. Runes are counted per owned instance and other
            // items come from a stored stack count; it stays 0 when the user has none.
            int count = 0;

            ItemType item_type = Main.I.GetItemType(item_id);
            itemIcon.gameObject.SetActive(true);

            if (item_type == ItemType.RUNE) {

                RuneTable.RuneData rune_data = Main.I.runeTable.dic[item_id];
                // A fresh rune record for this id, not one of the user's own, so effect values and
                // price describe the base rune regardless of which copies are owned.
                UserInfo.UserRuneData user_rune_data = new UserInfo.UserRuneData(0, item_id, 0);

                // Each owned rune is a separate list entry, so matching ids are tallied one by
                // one, e.g. three entries with this id give count 3.
                for (int q = 0; q < Main.I.userInfo.userRuneDataList.list.Count; q++) {
                    if (Main.I.userInfo.userRuneDataList.list[q].runeId == item_id) {
                        count++;
                    }
                }

                itemIcon.SetItem(item_id, 0, count);
                // Runes shift the icon 70 units left; other items keep it at x 0.
                itemIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-70.0f, 70.0f, 0.0f);
                
                if (count > 0) {
                    itemIcon.countText.gameObject.SetActive(true);
                }

                itemNameText.text = StringTable.GetGradeName(rune_data.gradeType) + " " + StringTable.GetRuneName(rune_data.runeType);
                runeMainNameText.text = StringTable.GetRuneEffectName(rune_data.effectData[0].type);
                // Skill-cooldown effects read as a reduction, so they get a minus sign and every
                // other effect gets a plus.
                if (rune_data.effectData[0].type == RuneEffectType.SKILL_COOL) {
                    runeMainValueText.text = "-";
                } else {
                    runeMainValueText.text = "+";
                }
                runeMainValueText.text += user_rune_data.GetEffectValue(0).ToString("#,##0.#") + "%";
                // The equip-level row is indexed by grade minus one, so the grade enum's value 1
                // maps to the first entry.
                runeEquipLevelText.text = Main.I.stringTable.dic[1204].text + " : " + Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)rune_data.gradeType - 1].value.ToString("#,##0");

                int subRuneCount = 0;
                // Sub-effects start at effectData index 1 and fill text slot i-1, so effectData
                // may hold at most five entries for the four slots. Slots whose effect is NONE are
                // hidden.
                for (int i = 1; i < rune_data.effectData.Length; i++) {
                    if (rune_data.effectData[i].type == RuneEffectType.NONE) {
                        runeSubDescriptionText[i - 1].gameObject.SetActive(false);
                    } else {
                        runeSubDescriptionText[i - 1].gameObject.SetActive(true);
                        runeSubDescriptionText[i - 1].text = StringTable.GetRuneEffectName(rune_data.effectData[i].type);
                        if (rune_data.effectData[i].type == RuneEffectType.SKILL_COOL) {
                            runeSubDescriptionText[i - 1].text += " -";
                        } else {
                            runeSubDescriptionText[i - 1].text += " +";
                        }
                        runeSubDescriptionText[i - 1].text += user_rune_data.GetEffectValue(i).ToString("#,##0.#") + "%";
                        subRuneCount++;
                    }
                }
                // The fallback description appears only when the rune has no sub-effects at all;
                // otherwise the description area is cleared.
                if(subRuneCount == 0) {
                    itemDescriptionText.text = Main.I.stringTable.dic[1239].text;
                } else {
                    itemDescriptionText.text = string.Empty;
                }

                itemPriceText.text = user_rune_data.price.ToString("#,##0");

            } else {

                ItemTable.ItemData item_data = Main.I.itemTable.dic[item_id];

                if (Main.I.userInfo.userItemDataList.dic.ContainsKey(item_id)) {
                    // Items the user does not hold have no dictionary entry, which leaves count at
                    // 0.
                    count = Main.I.userInfo.userItemDataList.dic[item_id].count.value;
                }
                itemIcon.SetItem(item_id, 0, count);
                itemIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 70.0f, 0.0f);
                if(count > 0) {
                    itemIcon.countText.gameObject.SetActive(true);
                }

                itemNameText.text = Main.I.stringTable.dic[item_data.nameId].text;
                itemDescriptionText.text = Main.I.stringTable.dic[item_data.descriptionId].text;
                if (item_type == ItemType.CONTRACT) {

                    // A contract's hero id is its item id with the last digit dropped, e.g. item
                    // 1053 gives hero 105.
                    int hero_id = item_data.id / 10;
                    HeroTable.HeroData hero_data = Main.I.heroTable.dic[hero_id];

                    // The hire amount comes from the row for the hero's starting star, minus one,
                    // and replaces the "[aa]" placeholder.
                    int amount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_CONTRACT].value[hero_data.startStar - 1].value;
                    itemDescriptionText.text = itemDescriptionText.text.Replace("[aa]", amount.ToString());
                } else if(item_type == ItemType.RUNE_PIECE) {
                    int amount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PIECE].value[item_data.itemClass - 1].value;
                    string gradeName = StringTable.GetGradeName((GradeType)item_data.itemClass);
                    // itemValue packs rune and effect: thousands give the rune type and the tens
                    // and hundreds digits give the effect. For example 2153 gives rune 2 and
                    // effect 215 % 100 = 15.
                    string runeName = StringTable.GetRuneName((RuneType)((int)item_data.itemValue / 1000));
                    string runeEffectName = StringTable.GetRuneEffectName((RuneEffectType)((int)(item_data.itemValue / 10.0f) % 100));

                    itemNameText.text = gradeName + " " + itemNameText.text;
                    itemDescriptionText.text = itemDescriptionText.text.Replace("[aa]", amount.ToString()).Replace("[bb]", gradeName).Replace("[cc]", runeName).Replace("[dd]", runeEffectName);
                }
                itemPriceText.text = item_data.sellPrice.ToString("#,##0");

                // Clears every rune-only field so values left from a previously shown rune do not
                // remain visible.
                runeMainNameText.text = string.Empty;
                runeMainValueText.text = string.Empty;
                runeEquipLevelText.text = string.Empty;
                for (int i = 0; i < runeSubDescriptionText.Length; i++) {
                    runeSubDescriptionText[i].gameObject.SetActive(false);
                }
            }

            // top puts the background 194 units above with the tail unrotated; otherwise it goes
            // 194 below with the tail flipped 180 degrees so it still points at the anchor.
            if (top == true) {
                tail.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
                bg.anchoredPosition3D = new Vector3(0.0f, 194.0f, 0.0f);
            } else {
                tail.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));
                bg.anchoredPosition3D = new Vector3(0.0f, -194.0f, 0.0f);
            }
        }
    }
}
