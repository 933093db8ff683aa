/*
 * Runs the dialog for selling an item or rune in a chosen quantity. Enable stores the type and
 * key, fills the display and resets the count to 1. For runes it also collects into a shared
 * static list the unique ids of unequipped runes with the same rune id and enhance level; that
 * list is what a rune sale draws from, and it is cleared when the dialog finishes closing. Each
 * frame Update redraws the count and total gold, and while plus or minus is held it repeats the
 * step ever faster. SellBtnClick sends a single-rune, multi-rune or item sale request depending on
 * type and count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemSellDlg : UIDialogBase {

    /// <summary>
    /// Static, so its contents are shared across all instances of the dialog.
    /// </summary>
    public static List<int> runeUniqueIdList = new List<int>();

    public UIItemIcon itemIcon;
    public Text itemNameText;
    public Text sellPriceText;
    public Text sellCountText;
    public Text totalGoldText;

    public ItemType itemType {get; private set; }
    public int itemKey { get; private set; }

    int _sellCount;
    /// <summary>
    /// Holds +1 while plus is held, -1 while minus is held and 0 otherwise; the pointer-down
    /// handlers set it and the pointer-up handlers clear it.
    /// </summary>
    int _changeSellCountFlag;
    float _buttonDownTime;
    float _changeSellCountTime;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();

        if (enable == false) {
            return;
        }

        int earnGold = 0;
        int itemCount = 0;

        if (itemType == ItemType.RUNE) {
            UserInfo.UserRuneData user_rune_data = Main.I.userInfo.userRuneDataList.dic[itemKey];
            earnGold = _sellCount * user_rune_data.price;
            // For runes the owned total is the size of the matching unequipped list, not a field
            // of the rune record.
            itemCount = runeUniqueIdList.Count;
        } else {
            // If the item record is no longer in the dictionary, the frame returns before touching
            // the texts or the repeat logic.
            if (Main.I.userInfo.userItemDataList.dic.ContainsKey(itemKey) != true) {
                return;
            }
            UserInfo.UserItemData user_item_data = Main.I.userInfo.userItemDataList.dic[itemKey];
            ItemTable.ItemData item_data = Main.I.itemTable.dic[itemKey]; 
            earnGold = _sellCount * item_data.sellPrice;
            itemCount = user_item_data.count.value;
        }

        sellCountText.text = _sellCount.ToString() + "/" + itemCount.ToString();
        totalGoldText.text = earnGold.ToString("#,##0");

        if (_changeSellCountFlag != 0) {
            _buttonDownTime += Time.deltaTime;
            // Auto-repeat starts after 0.5 s of holding: one step per 0.1 s until 2 s, then one
            // per 0.05 s until 5 s. After that normalTime stays 0, so a step happens every frame.
            if (_buttonDownTime >= 0.5f) {
                float normalTime = 0;
                if (_buttonDownTime < 2.0f) {
                    normalTime = 0.1f;
                } else if (_buttonDownTime < 5.0f) {
                    normalTime = 0.05f;
                }
                _changeSellCountTime += Time.deltaTime;
                if (_changeSellCountTime >= normalTime) {
                    _sellCount += _changeSellCountFlag;
                    // Clamps to the range 1..itemCount; if itemCount is 0 the first branch wins
                    // and the count becomes 0.
                    if (_sellCount >= itemCount) {
                        _sellCount = itemCount;
                    } else if (_sellCount <= 1) {
                        _sellCount = 1;
                    }
                    // Subtracting the interval instead of zeroing carries leftover time into the
                    // next step.
                    _changeSellCountTime -= normalTime;
                }
            }
        }
    }

    public void OnMinusBtnPointerDown() {
        // A press also applies one step at once, and the hold timers reset so repeating starts
        // only after a fresh 0.5 s.
        if (_sellCount <= 1) {
            return;
        }
        _sellCount--;
        _changeSellCountFlag = -1;
        _buttonDownTime = 0.0f;
        _changeSellCountTime = 0.0f;
    }

    public void OnMinusBtnPointerUp() {
        _changeSellCountFlag = 0;
        _buttonDownTime = 0.0f;
        _changeSellCountTime = 0.0f;
    }

    public void OnPlusBtnPointerDown() {
        if (itemType == ItemType.RUNE) {
            if (_sellCount >= runeUniqueIdList.Count) {
                return;
            }
        } else {
            UserInfo.UserItemData user_item_data = Main.I.userInfo.userItemDataList.dic[itemKey];
            if (_sellCount >= user_item_data.count.value) {
                return;
            }
        }

        _sellCount++;
        _changeSellCountFlag = 1;
        _buttonDownTime = 0.0f;
        _changeSellCountTime = 0.0f;
    }

    public void OnPlusBtnPointerUp() {
        _changeSellCountFlag = 0;
        _buttonDownTime = 0.0f;
        _changeSellCountTime = 0.0f;
    }

    public void OnMaxBtnClick() {
        if (itemType == ItemType.RUNE) {
            _sellCount = runeUniqueIdList.Count;
        } else {
            UserInfo.UserItemData user_item_data = Main.I.userInfo.userItemDataList.dic[itemKey];
            _sellCount = user_item_data.count.value;
        }
    }

    public void SellBtnClick() {
        if (itemType == ItemType.RUNE) {
            if (_sellCount == 1) {
                // A single rune sale sends the key the dialog was opened with, not an id from the
                // list.
                NetworkManager.I.RuneSell(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, itemKey);
            } else {
                // Keeps _sellCount ids: the first _sellCount - 1 and the last one. With 5 ids and
                // a count of 3, indices 2 and 3 are removed, leaving 0, 1 and 4.
                runeUniqueIdList.RemoveRange(_sellCount - 1, runeUniqueIdList.Count - _sellCount);

                int[] uniqueIds = runeUniqueIdList.ToArray();
                NetworkManager.I.MultiRuneSell(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, uniqueIds);
            }
        } else {
            NetworkManager.I.ItemSell(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, itemKey, _sellCount);
        }
    }

    protected override void DisableEndEvent() {
        // Clearing on close keeps an old id list from carrying into the next opening of the
        // dialog.
        runeUniqueIdList.Clear();
        base.DisableEndEvent();
    }

    public void Enable(bool enable_, ItemType item_type, int item_key) {
        base.Enable(enable_);
        if (enable_ == true) {
            itemType = item_type;
            itemKey = item_key;

            if (itemType == ItemType.RUNE) {
                UserInfo.UserRuneData user_rune_data = Main.I.userInfo.userRuneDataList.dic[itemKey];
                RuneTable.RuneData rune_data = Main.I.runeTable.dic[user_rune_data.runeId];

                runeUniqueIdList.Clear();
                // Runes with a nonzero equipHeroId are skipped, so equipped runes are not counted
                // or offered here; the icon count below is the size of this list.
                for (int i = 0; i < Main.I.userInfo.userRuneDataList.list.Count; i++) {
                    UserInfo.UserRuneData check_rune_data = Main.I.userInfo.userRuneDataList.list[i];
                    if (check_rune_data.runeId != user_rune_data.runeId) {
                        continue;
                    }
                    if (check_rune_data.enhanceLevel.value != user_rune_data.enhanceLevel.value) {
                        continue;
                    }
                    if (check_rune_data.equipHeroId != 0) {
                        continue;
                    }
                    runeUniqueIdList.Add(check_rune_data.uniqueId);
                }

                itemIcon.SetItem(user_rune_data.runeId, user_rune_data.enhanceLevel.value, runeUniqueIdList.Count);

                itemNameText.text = StringTable.GetGradeName(rune_data.gradeType) + " " + StringTable.GetRuneName(rune_data.runeType);
                sellPriceText.text = user_rune_data.price.ToString("#,##0");
            } else {

                UserInfo.UserItemData user_item_data = Main.I.userInfo.userItemDataList.dic[itemKey];
                ItemTable.ItemData item_data = Main.I.itemTable.dic[itemKey];

                itemIcon.SetItem(user_item_data.id, 0, user_item_data.count.value);

                itemNameText.text = Main.I.stringTable.dic[item_data.nameId].text;
                sellPriceText.text = item_data.sellPrice.ToString("#,##0");
            }

            // Each opening starts at a count of 1 with no button held, whatever state was left
            // before.
            _sellCount = 1;
            _changeSellCountFlag = 0;
            _buttonDownTime = 0.0f;
            _changeSellCountTime = 0.0f;
        }
    }
}
