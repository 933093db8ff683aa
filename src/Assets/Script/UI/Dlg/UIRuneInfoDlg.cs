/*
 * Shows the rune equipped in one slot of one hero and offers unequip and enhance actions. Enable
 * stores the hero id and slot index, then UpdateRuneInfo follows the chain from slot to owned rune
 * (by uniqueId) to rune table row and fills every label. The button handlers walk the same chain
 * again from the stored fields, so Enable must run before any button is used. Unequipping is
 * allowed only when the player's gold covers the rune's unequip price.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuneInfoDlg : UIDialogBase
{
    public UIItemIcon itemIcon;
    public Button unequipButton;
    public Button enhanceButton;
    public Button enhanceLockButton;
    public Text itemNameText;
    public Text itemDescriptionText;
    public Text unequipPriceText;
    public Text runeMainNameText;
    public Text runeMainValueText;
    public Text runeEquipLevelText;
    public Text[] runeSubDescriptionText = new Text[4];
    
    private int _heroId;
    private int _runeSlotIndex;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnUnequipBtnClick()
    {
        UserInfo.UserHeroData.EquipRuneData equipRuneData = Main.I.userInfo.userHeroDataList.dic[_heroId].equipRuneDataArray[_runeSlotIndex];
        UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];
        int price = userRuneData.unequipPrice;
        // When gold is short, the request is not sent; instead a message box opens whose callback
        // switches the shop to the gold tab.
        if (Main.I.userInfo.gold.value < price)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1281].text, OnPurchaseGold);
            return;
        }
        NetworkManager.I.RuneEquip(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userRuneData.uniqueId, _heroId, 0);
    }

    void OnPurchaseGold()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
    } 

    public void OnEnhanceBtnClick()
    {
        UserInfo.UserHeroData.EquipRuneData equipRuneData = Main.I.userInfo.userHeroDataList.dic[_heroId].equipRuneDataArray[_runeSlotIndex];
        // The enhance dialog is opened with the owned rune's uniqueId, not with the rune table id.
        MainUIManager.I.runeEnhanceDlg.Enable(true, equipRuneData.uniqueId);
    }

    public void OnEnhanceLockBtnClick()
    {
        MainUIManager.I.infoWindow.Enable(true, Main.I.stringTable.dic[1240].text, 0.0f, 0.0f);
    }

    public void Enable(bool enable_, int hero_id, int rune_slot_index)
    {
        base.Enable(enable_);
        _heroId = hero_id;
        _runeSlotIndex = rune_slot_index;
        UpdateRuneInfo();
    }

    public void UpdateRuneInfo()
    {        
        // Enhance unlock depends on the level of the entry under CharacterIndex.HERO, not on
        // _heroId. Level 15 or higher enables the enhance button and hides the lock button, whose
        // click shows an info window instead.
        UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
        UserInfo.UserHeroData.EquipRuneData equipRuneData = Main.I.userInfo.userHeroDataList.dic[_heroId].equipRuneDataArray[_runeSlotIndex];
        UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.dic[equipRuneData.uniqueId];
        RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];

        itemIcon.SetItem(runeData.id, userRuneData.enhanceLevel.value, 1);
        if (userHeroData.level.value >= 15)
        {
            enhanceButton.interactable = true;
            enhanceLockButton.gameObject.SetActive(false);
        }
        else
        {
            enhanceButton.interactable = false;
            enhanceLockButton.gameObject.SetActive(true);
        }
        itemNameText.text = StringTable.GetGradeName(runeData.gradeType) + " " + StringTable.GetRuneName(runeData.runeType);
        runeMainNameText.text = StringTable.GetRuneEffectName(runeData.effectData[0].type);
        // Skill cooldown effects get a minus sign and every other effect gets a plus. The value
        // follows with at most one decimal and a percent sign, so 12.5 shows as "+12.5%".
        if (runeData.effectData[0].type == RuneEffectType.SKILL_COOL)
        {
            runeMainValueText.text = "-";
        }
        else
        {
            runeMainValueText.text = "+";
        }     
        runeMainValueText.text += userRuneData.GetEffectValue(0).ToString("#,##0.#") + "%";
        // The required equip level is read from the RUNE_EQUIP_LEVEL base values, using grade
        // minus one as the index, so grade 1 reads the first entry.
        runeEquipLevelText.text = Main.I.stringTable.dic[1204].text + " : " + Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)runeData.gradeType - 1].value.ToString("#,##0");

        int sub_description_count = 0;
        // Effect 0 is the main effect; effect i from 1 upward goes to sub-description slot i - 1.
        // So effectData may hold at most one more entry than runeSubDescriptionText (five with the
        // default four slots). NONE entries hide their slot.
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
                ++sub_description_count;
            }
        }
        // The fallback description shows only when no sub effect was displayed; otherwise it is
        // cleared.
        if (sub_description_count == 0)
        {
            itemDescriptionText.text = Main.I.stringTable.dic[1239].text;
        }
        else
        {
            itemDescriptionText.text = string.Empty;
        }        
        unequipPriceText.text = userRuneData.unequipPrice.ToString("#,##0");
    }
}
