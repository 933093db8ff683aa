/*
 * Renders one reward as an icon. SetReward resolves the item type and picks a sprite from one of
 * the icon dictionaries. It shows the count only when it is above one, and sets the frame, mask
 * and piece badge by item type. Other dialogs instantiate it from a prefab and call SetReward
 * after placing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardIcon : MonoBehaviour
{
    public SingleImage itemFrame;
    public SingleImage pieceIcon;
    public Mask iconMask;
    public Image itemIcon;
    public Text countText;

    public int itemId
    {
        get;
        private set;
    }

    public int count
    {
        get;
        private set;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetReward(int item_id, int count_)
    {
        itemId = item_id;
        count = count_;
        ItemType item_type = Main.I.GetItemType(item_id);
        Sprite icon_sprite = null;
        // Icon keys come from the id by integer division: id / 10000 for rune pieces, id / 1000
        // for runes and id / 10 for contracts, so contract 1234 looks up hero icon 123. Other
        // items use the id itself, and a missing key leaves the sprite null.
        if (item_type == ItemType.RUNE_PIECE)
        {
            int icon_id = itemId / 10000;
            if (Main.I.runeIconDic.ContainsKey(icon_id) == true)
            {
                icon_sprite = Main.I.runeIconDic[icon_id];
            }
        }
        else if (item_type == ItemType.RUNE)
        {
            int icon_id = itemId / 1000;
            if (Main.I.runeIconDic.ContainsKey(icon_id) == true)
            {
                icon_sprite = Main.I.runeIconDic[icon_id];
            }
        }
        else if (item_type == ItemType.CONTRACT)
        {
            int icon_id = itemId / 10;
            if (Main.I.heroIconDic.ContainsKey(icon_id) == true)
            {
                icon_sprite = Main.I.heroIconDic[icon_id];
            }
        }
        else if (Main.I.itemIconDic.ContainsKey(itemId) == true)
        {
            icon_sprite = Main.I.itemIconDic[itemId];
        }
        itemIcon.sprite = icon_sprite;
        // The count text is always written but visible only for counts above 1.
        if (count > 1)
        {
            countText.gameObject.SetActive(true);
        }
        else
        {
            countText.gameObject.SetActive(false);
        }
        countText.text = count.ToString("#,##0");

        // Runes get their grade's frame and no badge. Contracts and rune pieces use frame 6 with
        // the mask on and a badge: 1 for the main hero's contract, 2 for other contracts, 3 for
        // rune pieces. Everything else uses frame 1.
        if (item_type == ItemType.RUNE)
        {
            // The rune table is looked up with the full item id, not the divided icon key.
            RuneTable.RuneData rune_data = Main.I.runeTable.dic[item_id];
            iconMask.enabled = false;
            itemFrame.SetImage((int)rune_data.gradeType);
            pieceIcon.gameObject.SetActive(false);
        }
        else if (item_type == ItemType.CONTRACT)
        {
            iconMask.enabled = true;
            itemFrame.SetImage(6);
            pieceIcon.gameObject.SetActive(true);
            if (itemId == Main.I.heroTable.dic[(int)CharacterIndex.HERO].contractId)
            {
                pieceIcon.SetImage(1);
            }
            else
            {
                pieceIcon.SetImage(2);
            }
        }
        else if (item_type == ItemType.RUNE_PIECE)
        {
            iconMask.enabled = true;
            itemFrame.SetImage(6);
            pieceIcon.gameObject.SetActive(true);
            pieceIcon.SetImage(3);
        }
        else
        {
            iconMask.enabled = false;
            pieceIcon.gameObject.SetActive(false);
            itemFrame.SetImage(1);
        }
    }
}
