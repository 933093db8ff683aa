/*
 * Sells sweep tickets for diamonds. Base value entry 302 supplies the price for each purchase
 * count, and entry 303 supplies the tickets gained per purchase. UpdateValue shows the purchases
 * made against the daily maximum, the next price and the ticket amount. OnBuyButtonClick opens one
 * of three message boxes: limit reached, not enough diamonds with a callback to the diamond shop
 * tab, or a confirmation whose callback sends the purchase request.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISweepTicketShopDlg : UIDialogBase
{
    public Text descriptionText;
    public Text diamondText;
    public Text sweepTicketText;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnBuyButtonClick()
    {
        int addCount = (int)Main.I.baseValueTable.dic[303].value[0].value;
        int currentPurchaseCount = Main.I.userInfo.sweepTicketPurchaseData.purchaseCount;
        int maxPurchaseCount = Main.I.userInfo.sweepTicketPurchaseData.maxPurchaseCount;
        // The price is read by current purchase count, so the n-th purchase uses the n-th table
        // entry; it is looked up before the limit check below.
        int reqPurchaseDiamondCount = (int)Main.I.baseValueTable.dic[302].value[currentPurchaseCount].value;

        if (currentPurchaseCount >= maxPurchaseCount)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[21].text, null);
        }
        else if (Main.I.userInfo.diamond.value < reqPurchaseDiamondCount)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[27].text, OnPurchaseDiamond, null);
        }
        else
        {
            string messageString = Main.I.stringTable.dic[161].text;
            // Fills the [aa] placeholder with the price and [bb] with the ticket count, each in
            // "#,##0" form.
            messageString = messageString.Replace("[aa]", reqPurchaseDiamondCount.ToString("#,##0"));
            messageString = messageString.Replace("[bb]", addCount.ToString("#,##0"));           
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, messageString, OnPurchaseSweepTicket, null);
        }
    }

    private void OnPurchaseSweepTicket()
    {
        NetworkManager.I.PurchaseSweepTicket(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
    }

    private void OnPurchaseDiamond()
    {
       MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_)
        {
            // Values refresh only when the dialog opens or when UpdateValue is called directly.
            UpdateValue();
        }
    }

    public void UpdateValue()
    {
        int currentPurchaseCount = Main.I.userInfo.sweepTicketPurchaseData.purchaseCount;
        int maxPurchaseCount = Main.I.userInfo.sweepTicketPurchaseData.maxPurchaseCount;
        int addCount = (int)Main.I.baseValueTable.dic[303].value[0].value;
        int reqPurchaseDiamondCount = (int)Main.I.baseValueTable.dic[302].value[currentPurchaseCount].value;

        descriptionText.text = Main.I.stringTable.dic[160].text + " : " + currentPurchaseCount.ToString() + " / " + maxPurchaseCount.ToString();
        diamondText.text = reqPurchaseDiamondCount.ToString();
        sweepTicketText.text = addCount.ToString();
    }
}
