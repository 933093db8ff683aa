/*
 * Shows and handles buying a reset of a stage's init count with diamonds. Enable stores stageId
 * and calls UpdateValue to show the next price and count. OnBuyButtonClick rereads both, checks
 * the cap of 10 and the balance, then calls NetworkManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInitPlayCountDlg : UIDialogBase
{
    public Text descriptionText;
    public Text diamondText;

    public int stageId { get; private set; }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public void OnBuyButtonClick()
    {
        int preInitCount = Main.I.userInfo.userStageDataList.dic[stageId].initCount;
        int maxInitCount = 10;
        // The next reset's price is the entry of base value row 601 at the current initCount; for
        // example, initCount 3 reads entry 3.
        int nextInitDiaPrice = (int)Main.I.baseValueTable.dic[601].value[preInitCount].value;

        if (preInitCount >= maxInitCount)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[21].text);
            return;
        }

        if (Main.I.userInfo.diamond.value < nextInitDiaPrice)
        {
            // When diamonds fall short, the message box gets OnPurchaseDiamond, which opens the
            // shop on its diamond tab.
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[27].text, OnPurchaseDiamond);
            return;
        }

        NetworkManager.I.InitEliteStagePlayCount(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, stageId);
    }

    private void OnPurchaseDiamond()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    public void Enable(bool enable_, int stage_id)
    {
        base.Enable(enable_);

        if (enable_)
        {
            stageId = stage_id;
            UpdateValue();
        }
    }

    public void UpdateValue()
    {
        int preInitCount = Main.I.userInfo.userStageDataList.dic[stageId].initCount;
        int maxInitCount = 10;
        int nextInitDiaPrice = (int)Main.I.baseValueTable.dic[601].value[preInitCount].value;

        // Puts the price, with a leading space and group separators, in place of [aa], then
        // appends a line such as "3 / 10" giving the current count against the cap.
        descriptionText.text = Main.I.stringTable.dic[640].text.Replace("[aa]", nextInitDiaPrice.ToString(" #,##0")) +
                               "\n" + preInitCount.ToString() + " / " + maxInitCount.ToString();

        diamondText.text = nextInitDiaPrice.ToString();
    }
}
