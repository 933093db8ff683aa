/*
 * Shows the rune produced by a combine. Enable looks up the user's rune by unique id and its table
 * entry, then writes its name, main effect, required equip level, sub-effects and price. The
 * effect object and success sound start when the opening finishes, and the effect is hidden as
 * closing begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuneCombineResultDlg : UIDialogBase
{
    public GameObject dialogEffect;
    public UIItemIcon itemIcon;
    public Text itemNameText;
    public Text itemDescriptionText;
    public Text runeMainNameText;
    public Text runeMainValueText;
    public Text runeEquipLevelText;
    public Text priceText;
    public Text[] runeSubDescriptionText = new Text[4];

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void EnableEndEvent()
    {
        dialogEffect.SetActive(true);
        SoundManager.I.PlaySound("Success");
        base.EnableEndEvent();
    }

    protected override void DisableStartEvent()
    {
        dialogEffect.SetActive(false);
    }

    public void Enable(bool enable_, int unique_id)
    {
        base.Enable(enable_);

        UserInfo.UserRuneData user_rune_data = Main.I.userInfo.userRuneDataList.dic[unique_id];
        RuneTable.RuneData rune_data = Main.I.runeTable.dic[user_rune_data.runeId];

        itemIcon.SetItem(user_rune_data.runeId, 0, 1);
        itemNameText.text = StringTable.GetGradeName(rune_data.gradeType) + " " + StringTable.GetRuneName(rune_data.runeType);

        runeMainNameText.text = StringTable.GetRuneEffectName(rune_data.effectData[0].type);
        runeMainValueText.text = "+" + rune_data.effectData[0].value.ToString("#,##0.#") + "%";
        // The equip level is read from a per-grade array at gradeType - 1.
        runeEquipLevelText.text = Main.I.stringTable.dic[1204].text + " : " + Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)rune_data.gradeType - 1].value.ToString("#,##0");

        // Effect 0 is the main effect; effect i from 1 up fills text slot i - 1. A NONE type hides
        // its slot. Skill cooldown gets a minus sign and other effects a plus, formatted like
        // "+2.5%".
        int sub_effect_count = 0;
        for (int i = 1; i < rune_data.effectData.Length; i++)
        {
            if (rune_data.effectData[i].type == RuneEffectType.NONE)
            {
                runeSubDescriptionText[i - 1].gameObject.SetActive(false);
                continue;
            }
            runeSubDescriptionText[i - 1].gameObject.SetActive(true);
            runeSubDescriptionText[i - 1].text = StringTable.GetRuneEffectName(rune_data.effectData[i].type);
            if (rune_data.effectData[i].type == RuneEffectType.SKILL_COOL)
            {
                runeSubDescriptionText[i - 1].text += " -";
            }
            else
            {
                runeSubDescriptionText[i - 1].text += " +";
            }
            runeSubDescriptionText[i - 1].text += user_rune_data.GetEffectValue(i).ToString("#,##0.#") + "%";
            ++sub_effect_count;
        }

        // The description string is shown only when the rune has no sub-effects; otherwise it is
        // blanked.
        if (sub_effect_count == 0)
        {
            itemDescriptionText.text = Main.I.stringTable.dic[1239].text;
        }
        else
        {
            itemDescriptionText.text = string.Empty;
        }
        
        priceText.text = user_rune_data.price.ToString("#,##0");
    }
}
