/*
 * Wraps a selectable inventory entry. SetItem builds an icon under the slot from either an item
 * record or a rune record, records the entry's index and id, and stores a callback that OnClick
 * invokes with the current index. SetIndex can renumber the entry later without rebuilding the
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemSelectIcon : MonoBehaviour {

    public GameObject itemIconPrefab;
    public UIItemIcon itemIcon { get; private set; }
    public int index { get; private set; }
    public int id { get; private set; }
    public GameObject slot;
    public Button button;

    System.Action<int> _onClickAction;

    /// <summary>
    /// Shared by every instance but read only inside SetItem, so changing it affects only entries
    /// set up afterwards.
    /// </summary>
    public static bool enableButton = true;

    void Start() {

    }

    void Update() {

    }

    public void OnClick() {
        if (_onClickAction != null) {
            _onClickAction(index);
        }
    }

    public void SetItem(int index_, UserInfo.UserItemData user_item_data, System.Action<int> action_) {

        GameObject item_icon_prefab_convert = GameObject.Instantiate(itemIconPrefab);
        RectTransform item_icon_rect_transform = item_icon_prefab_convert.GetComponent<RectTransform>();
        item_icon_rect_transform.SetParent(slot.transform);
        item_icon_rect_transform.anchoredPosition = Vector2.zero;
        item_icon_rect_transform.localScale = Vector3.one;

        itemIcon = item_icon_prefab_convert.GetComponent<UIItemIcon>();
        itemIcon.SetItem(user_item_data.id, 0, user_item_data.count.value);

        index = index_;
        // For items id is the item id; the rune overload stores the rune's unique id instead, so
        // callers must know which overload filled the entry.
        id = user_item_data.id;
        _onClickAction = action_;
        button.enabled = enableButton;
    }

    public void SetItem(int index_, UserInfo.UserRuneData user_rune_data, System.Action<int> action_) {

        GameObject item_icon_prefab_convert = GameObject.Instantiate(itemIconPrefab);
        RectTransform item_icon_rect_transform = item_icon_prefab_convert.GetComponent<RectTransform>();
        item_icon_rect_transform.SetParent(slot.transform);
        item_icon_rect_transform.anchoredPosition = Vector2.zero;
        item_icon_rect_transform.localScale = Vector3.one;

        itemIcon = item_icon_prefab_convert.GetComponent<UIItemIcon>();
        // A rune passes its enhance level as the second argument and a fixed count of 1.
        itemIcon.SetItem(user_rune_data.runeId, user_rune_data.enhanceLevel.value, 1);

        index = index_;
        id = user_rune_data.uniqueId;
        _onClickAction = action_;
        button.enabled = enableButton;
    }

    public void SetIndex(int index_) {
        index = index_;
    }

    public void SetVisible(bool visible_) {
        slot.SetActive(visible_);
    }
}
