/*
 * Previews and performs gold-paid enhancement of one owned rune. Enable stores the rune's unique
 * id and fills the before and after panels through UpdateRuneData. The enhance button checks the
 * level cap and gold, then sends a network request. StartEnhance deducts gold, shows the result
 * and plays an animation while locking escape and both buttons. EnhanceSuccess raises the level
 * and refreshes any open dialogs that show runes, and EndEnhance unlocks the dialog again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuneEnhanceDlg : UIDialogBase
{
    /// <summary>
    /// Key into userRuneDataList.dic. Every method looks the rune up again instead of caching it,
    /// so Enable must set this before any other call.
    /// </summary>
    public int uniqueId { get; private set; }
    /// <summary>
    /// True from StartEnhance until EndEnhance. While it is set, OnEscapeClick does not close the
    /// dialog.
    /// </summary>
    public bool isEnhance { get; private set; }

    public Animator runeWindowAnimater;
    public UIRuneIcon beforeRuneIcon;
    public UIRuneIcon afterRuneIcon;

    public Image runeImage;
    public Button enhanceButton;
    public Button closeButton;
    public Text nameText;
    public Text enhanceLevelText;
    public Text priceText;
    public Text beforeDescriptionText;
    public Text beforeMainNameText;
    public Text beforeMainValueText;
    /// <summary>
    /// Slot i-1 shows effectData[i], so as initialized, this array covers effect entries 1 through
    /// 4.
    /// </summary>
    public Text[] beforeSubDescriptionText = new Text[4];
    public Text afterDescriptionText;
    public Text afterMainNameText;
    public Text afterMainValueText;
    public Text[] afterSubDescriptionText = new Text[4];

    public Text enhanceResultText;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnEscapeClick()
    {
        if (!isEnhance)
            Enable(false);
    }

    public void OnEnhanceBtnClick()
    {
        var userData = Main.I.userInfo.userRuneDataList.dic[uniqueId];
        var enhanceGold = userData.enhanceGold;
        // Level 15 is the cap, the same one UpdateRuneData uses for the preview.
        if (userData.enhanceLevel.value >= 15)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1272].text, null);
            return;
        }
        else if (Main.I.userInfo.gold.value < enhanceGold)
        {
            // Not enough gold, so the message box offers the gold shop through OnPurchaseGold.
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1271].text, OnPurchaseGold, null);
            return;
        }

        // Nothing local changes here. Gold and level are updated later by StartEnhance and
        // EnhanceSuccess.
        NetworkManager.I.RuneEnhance(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, uniqueId);
    }

    void OnPurchaseGold()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
    }

    public void StartEnhance(bool success_)
    {
        var userData = Main.I.userInfo.userRuneDataList.dic[uniqueId];
        // Gold is deducted on both success and failure.
        Main.I.userInfo.gold.value -= userData.enhanceGold;

        if (success_)
        {
            // The level has not been incremented yet, so this computes the new level; a rune at +3
            // shows "+4".
            var enhanceTargetLevel = userData.enhanceLevel.value + 1;
            enhanceResultText.text = "<color=cyan>+" + enhanceTargetLevel.ToString() + "</color>" + Main.I.stringTable.dic[1236].text;
            runeWindowAnimater.Play("RuneEnchantEffect_Success", 0, 0.0f);
        }
        else
        {
            enhanceResultText.text = Main.I.stringTable.dic[1237].text;
            runeWindowAnimater.Play("RuneEnhanceEffect_Fail", 0, 0.0f);
        }

        isEnhance = true;
        enhanceButton.interactable = false;
        closeButton.interactable = false;
    }

    public void EnhanceSuccess()
    {
        var userData = Main.I.userInfo.userRuneDataList.dic[uniqueId];
        // The only place the level is raised. UpdateRuneData then redraws both panels from the new
        // level.
        userData.enhanceLevel.value += 1;
        UpdateRuneData();

        // Only dialogs that are currently active are refreshed, and each refresh reads the updated
        // rune data.
        if (MainUIManager.I.heroListDlg.gameObject.activeSelf)
            MainUIManager.I.heroListDlg.UpdateHeroInfo();
        if (MainUIManager.I.heroStateInfoDlg.gameObject.activeSelf)
            MainUIManager.I.heroStateInfoDlg.SetHeroInfo(UIHeroStateInfoDlg.heroId);

        if (MainUIManager.I.inventoryDlg.gameObject.activeSelf)
            MainUIManager.I.inventoryDlg.UpdateSelectItemIcon();

        if (MainUIManager.I.runeEquipDlg.gameObject.activeSelf)
        {
            MainUIManager.I.runeEquipDlg.UpdateEquipRuneInfo();
            MainUIManager.I.runeEquipDlg.UpdateEquipItemWindow();
            MainUIManager.I.runeEquipDlg.UpdateSelectItemIcon();
        }

        if (MainUIManager.I.runeInfoDlg.gameObject.activeSelf)
            MainUIManager.I.runeInfoDlg.UpdateRuneInfo();
    }

    public void EndEnhance()
    {
        isEnhance = false;
        enhanceButton.interactable = true;
        closeButton.interactable = true;
    }

    public void Enable(bool enable_, int unique_id)
    {
        base.Enable(enable_);

        // Set before UpdateRuneData, which looks the rune up by this id.
        uniqueId = unique_id;
        // Re-enabled here in case an earlier enhancement left them locked.
        enhanceButton.interactable = true;
        closeButton.interactable = true;

        UpdateRuneData();
    }

    void UpdateRuneData()
    {
        var userData = Main.I.userInfo.userRuneDataList.dic[uniqueId];
        var data = Main.I.runeTable.dic[userData.runeId];

        var enhanceLevel = userData.enhanceLevel.value;
        // Preview level is the current level plus one, capped at 15. At 15 the after panel repeats
        // the current values, so its texts match and stay white.
        if (userData.enhanceLevel.value < 15)
            enhanceLevel++;

        int runeIconIndex;
        // Integer division picks the icon group, so runeId 3012 gives index 3.
        runeIconIndex = userData.runeId / 1000;
        runeImage.sprite = Main.I.runeIconDic[runeIconIndex];

        nameText.text = StringTable.GetGradeName(data.gradeType) + " " + StringTable.GetRuneName(data.runeType);
        // An unenhanced rune shows no level text; level 7 shows "+7".
        enhanceLevelText.text = userData.enhanceLevel.value <= 0 ? string.Empty : "+" + userData.enhanceLevel.value.ToString("#,##0");
        priceText.text = userData.enhanceGold.ToString("#,##0");
        beforeRuneIcon.SetRune(userData.runeId, userData.enhanceLevel.value);
        beforeMainNameText.text = StringTable.GetRuneEffectName(data.effectData[0].type);
        // SKILL_COOL values get a minus sign and all other effect types get a plus sign.
        if (data.effectData[0].type == RuneEffectType.SKILL_COOL)
            beforeMainValueText.text = "-";
        else
            beforeMainValueText.text = "+";
        // "#,##0.#" keeps at most one decimal, so 12.34 shows "12.3" and 5 shows "5".
        beforeMainValueText.text += userData.GetEffectValue(0).ToString("#,##0.#") + "%";

        // Counts visible sub-effects. When none are shown, string 1239 fills the description text
        // instead.
        int descriptionCount = 0;
        for (int i = 1; i < data.effectData.Length; ++i)
        {
            if (data.effectData[i].type == RuneEffectType.NONE)
            {
                beforeSubDescriptionText[i - 1].gameObject.SetActive(false);
                continue;
            }

            beforeSubDescriptionText[i - 1].gameObject.SetActive(true);
            beforeSubDescriptionText[i - 1].text = StringTable.GetRuneEffectName(data.effectData[i].type);
            if (data.effectData[i].type == RuneEffectType.SKILL_COOL)
                beforeSubDescriptionText[i - 1].text += " -";
            else
                beforeSubDescriptionText[i - 1].text += " +";
            beforeSubDescriptionText[i - 1].text += userData.GetEffectValue(i).ToString("#,##0.#") + "%";

            ++descriptionCount;
        }
        if (descriptionCount == 0)
            beforeDescriptionText.text = Main.I.stringTable.dic[1239].text;
        else
            beforeDescriptionText.text = string.Empty;

        // The after value is the table's base value plus the enhance bonus at the preview level.
        // The last argument is true only for the main effect, index 0, and false for sub-effects.
        float value = data.effectData[0].value + UserInfo.UserRuneData.GetEnhanceEffectValue(data.effectData[0].type, enhanceLevel, true);
        afterRuneIcon.SetRune(userData.runeId, enhanceLevel);
        afterMainNameText.text = StringTable.GetRuneEffectName(data.effectData[0].type);
        if (data.effectData[0].type == RuneEffectType.SKILL_COOL)
            afterMainValueText.text = "-";
        else
            afterMainValueText.text = "+";
        afterMainValueText.text += value.ToString("#,##0.#") + "%";
        
        // Formatted strings are compared, so a gain too small to show at one decimal still leaves
        // the line white.
        if(beforeMainValueText.text.Equals(afterMainValueText.text))
        {
            afterMainNameText.color = Color.white;
            afterMainValueText.color = Color.white;
        }
        else
        {
            afterMainNameText.color = Color.green;
            afterMainValueText.color = Color.green;
        }

        descriptionCount = 0;
        for (int i = 1; i < data.effectData.Length; ++i)
        {
            if (data.effectData[i].type == RuneEffectType.NONE)
            {
                afterSubDescriptionText[i - 1].gameObject.SetActive(false);
                continue;
            }

            // Same base-plus-bonus rule as the main effect, with the sub-effect flag false.
            value = data.effectData[i].value + UserInfo.UserRuneData.GetEnhanceEffectValue(data.effectData[i].type, enhanceLevel, false);
            afterSubDescriptionText[i - 1].gameObject.SetActive(true);
            afterSubDescriptionText[i - 1].text = StringTable.GetRuneEffectName(data.effectData[i].type);
            if (data.effectData[i].type == RuneEffectType.SKILL_COOL)
                afterSubDescriptionText[i - 1].text += " -";
            else
                afterSubDescriptionText[i - 1].text += " +";
            afterSubDescriptionText[i - 1].text += value.ToString("#,##0.#") + "%";

            // Relies on the first loop having already filled the matching before slot for this
            // index.
            if (beforeSubDescriptionText[i - 1].text.Equals(afterSubDescriptionText[i - 1].text))
                afterSubDescriptionText[i - 1].color = Color.white;
            else
                afterSubDescriptionText[i - 1].color = Color.green;

            ++descriptionCount;
        }
        if (descriptionCount == 0)
            afterDescriptionText.text = Main.I.stringTable.dic[1239].text;
        else
            afterDescriptionText.text = string.Empty;
    }
}
