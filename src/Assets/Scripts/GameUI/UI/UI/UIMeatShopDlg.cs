/*
 * Lets the player buy a fixed amount of meat for diamonds and shows the meat refill countdown.
 * UpdateValue runs on open and every frame. It reads the amount from base value entry 301 and the
 * price from entry 300, at the index of the current purchase count, so each purchase can cost a
 * different amount. OnBuyBtnClick checks the purchase limit, then the diamond balance. It then
 * either moves the player to the diamond shop or asks for confirmation before sending the purchase
 * request to the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMeatShopDlg : UIDialogBase
{
    public Text descriptionText;
    public Text diamondText;
    public Text meatText;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // Refreshed every frame so the countdown follows the server time without a separate timer.
        UpdateValue();
    }

    public void OnBuyBtnClick()
    {
        int meatValue = (int)Main.I.baseValueTable.dic[301].value[0].value;
        int purchaseCount = Main.I.userInfo.meatPurchaseData.purchaseCount;
        int maxPurchaseCount = Main.I.userInfo.meatPurchaseData.maxPurchaseCount;
        // The price list is indexed by how many purchases have been made; for example, after two
        // purchases the third value in entry 300 is the price.
        int reqDiamond = (int)Main.I.baseValueTable.dic[300].value[purchaseCount].value;

        // 스테미너 회복 구매 제한 횟수를 체크합니다.
        if (purchaseCount >= maxPurchaseCount)
        {
            Main.I.MessageBox(
                Main.I.stringTable.dic[39].text,        // 메지시지 박스
                Main.I.stringTable.dic[21].text);       // 구매 횟수를 초과했습니다.
        }
        else
        {
            if (Main.I.userInfo.diamond.value < reqDiamond)
            {
                Main.I.MessageBox(
                    Main.I.stringTable.dic[39].text,                // 메지시지 박스
                    Main.I.stringTable.dic[27].text,                // 다이아가 부족합니다. 구매하시겠습니까?
                    () => { OnPurchaseDiamond(); },
                    null);
            }
            else
            {
                // Both numbers go into the [aa] and [bb] placeholders with thousands separators,
                // so 1500 becomes 1,500.
                string message = Main.I.stringTable.dic[153].text.Replace("[aa]", reqDiamond.ToString("#,##0")).Replace("[bb]", meatValue.ToString("#,##0"));

                Main.I.MessageBox(
                    Main.I.stringTable.dic[39].text,        // 메지시지 박스
                    message,                                // 다이아몬드 (x)개를 소모해 스테미너 (x)를 구매하시겠습니까?
                    () => { OnPurchaseMeat(); },
                    null);
            }
        }
    }

    private void OnPurchaseMeat()
    {
        // Only the user's key and id are sent; this dialog changes no local meat or diamond values
        // itself.
        NetworkManager.I.PurchaseMeat(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
    }

    private void OnPurchaseDiamond()
    {
        // Hides this dialog before opening the shop dialog on its diamond tab.
        Enable(false, true);
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_)
        {
            UpdateValue();
        }
    }

    public void UpdateValue()
    {
        int purchaseCount = Main.I.userInfo.meatPurchaseData.purchaseCount;
        int maxPurchaseCount = Main.I.userInfo.meatPurchaseData.maxPurchaseCount;

        // 구매하면 얻는 스테미너 양
        int meatValue = (int)Main.I.baseValueTable.dic[301].value[0].value;
        // 소모되는 다이아 양
        int reqDiamond = (int)Main.I.baseValueTable.dic[300].value[purchaseCount].value;

        if (Main.I.userInfo.meat.value < Main.I.userInfo.maxMeat.value)
        {
            int gap = Main.I.userInfo.maxMeat.value - Main.I.userInfo.meat.value;
            // starTime is 360 seconds after the stored charge time, and endTime adds another 360
            // seconds for each further missing point. For example, a charge time of 12:00:00 with
            // 3 missing gives 12:06:00 and 12:18:00.
            System.DateTime starTime = Main.I.userInfo.meatChargeTime.AddSeconds(360d);
            System.DateTime endTime = starTime.AddSeconds((gap - 1) * 360f);

            System.TimeSpan remainTime1 = starTime.Subtract(Main.I.serverTime);
            System.TimeSpan remainTime2 = endTime.Subtract(Main.I.serverTime);

            // The first line shows the time until full in hours, minutes and seconds; the second
            // shows the time until the next point in minutes and seconds only.
            descriptionText.text = Main.I.stringTable.dic[150].text + " : " + remainTime2.Hours.ToString("00") + ":" + remainTime2.Minutes.ToString("00") + ":" + remainTime2.Seconds.ToString("00");
            descriptionText.text += "\n" + Main.I.stringTable.dic[151].text + " : " + remainTime1.Minutes.ToString("00") + ":" + remainTime1.Seconds.ToString("00");
            descriptionText.text += "\n" + Main.I.stringTable.dic[152].text + " : " + purchaseCount.ToString() + "/" + maxPurchaseCount.ToString();
        }
        else
        {
            // At or above the maximum, both countdowns are shown as zero.
            descriptionText.text = Main.I.stringTable.dic[150].text + " : 00:00:00";
            descriptionText.text += "\n" + Main.I.stringTable.dic[151].text + " : 00:00";
            descriptionText.text += "\n" + Main.I.stringTable.dic[152].text + " : " + purchaseCount.ToString() + "/" + maxPurchaseCount.ToString();
        }

        diamondText.text = reqDiamond.ToString();
        meatText.text = meatValue.ToString();
    }
}
