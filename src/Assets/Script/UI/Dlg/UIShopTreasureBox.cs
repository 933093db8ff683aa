/*
 * Shows one hero treasure slot in the shop. Index 0 is a starter package limited to three
 * purchases; indexes 1 and 2 use the normal and premium ticket, free-time and purchase-count data.
 * Init sets the fixed layout and calls UpdateData, which picks the price label from tickets, free
 * availability or the table price. Update compares server time with the slot's free time every
 * frame, calls UpdateData only when the free state flips, and keeps a countdown shown until then.
 * Buying opens the hero treasure dialog with the slot index as its type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopTreasureBox : MonoBehaviour
{
    public GameObject titleObject;
    public GameObject nextFreeTimeObject;
    public SingleImage icon;
    public SingleImage priceIcon;
    public Image banner;     
    public Text titleText;
    public Text nextFreeTimeText;
    public Text descriptionText;       
    public Text InfoText;
    public Text priceText;
    public int index;
    
    public UIShopDlg.TreasureData treasureData
    {
        get;
        private set;
    }

    void Start()
    {
        // Start sets the icon and texts that never change. Init reloads treasureData itself, so it
        // does not depend on Start having run.
        treasureData = MainUIManager.I.shopDlg.treasure.treasureDataList.dic[index];
        icon.SetImage(treasureData.index);
        titleText.text = treasureData.titleText;
        descriptionText.text = treasureData.descriptionText;
    }

    void Update()
    {
        if (index == 1)
        {
            // A difference of zero or more means the free time has been reached. The timer
            // object's active state also records the last known free state, so UpdateData runs
            // once per change rather than every frame.
            System.TimeSpan free_counter = Main.I.serverTime.Subtract(Main.I.userInfo.normalHeroFreeTime);
            if (free_counter.Ticks >= 0)
            {
                if (nextFreeTimeObject.activeSelf == true)
                {
                    nextFreeTimeObject.SetActive(false);
                    UpdateData();
                }
            }
            else
            {
                if (nextFreeTimeObject.activeSelf == false)
                {
                    nextFreeTimeObject.SetActive(true);
                    UpdateData();
                }
                // The remaining time is shown as hh:mm:ss from TimeSpan.Hours, Minutes and
                // Seconds, which drop whole days, so a wait of 25 h 5 min shows 01:05:00.
                System.TimeSpan time = Main.I.userInfo.normalHeroFreeTime.Subtract(Main.I.serverTime);
                nextFreeTimeText.text = "<color=cyan>" + Main.I.stringTable.dic[110].text + " :</color> " + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }
        }
        else if (index == 2)
        {
            System.TimeSpan free_counter = Main.I.serverTime.Subtract(Main.I.userInfo.premiumHeroFreeTime);
            if (free_counter.Ticks >= 0)
            {
                if (nextFreeTimeObject.activeSelf == true)
                {
                    nextFreeTimeObject.SetActive(false);
                    UpdateData();
                }
            }
            else
            {
                if (nextFreeTimeObject.activeSelf == false)
                {
                    nextFreeTimeObject.SetActive(true);
                    UpdateData();
                }
                System.TimeSpan time = Main.I.userInfo.premiumHeroFreeTime.Subtract(Main.I.serverTime);
                nextFreeTimeText.text = "<color=cyan>" + Main.I.stringTable.dic[110].text + " :</color> " + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }
        }
    }

    public void OnBuyBtnClick()
    {
        if (index == 0)
        {
            MainUIManager.I.heroTreasureDlg.Enable(true, (UIHeroTreasureDlg.Type)index);
        }
        else if (index == 1)
        {
            // The purchase is refused with a message only when there is no ticket, the free time
            // is not yet reached and the purchase count is already 10 or more. For example, ticket
            // 0, free time ahead and count 10 is blocked; any ticket, or a reached free time, lets
            // the dialog open.
            if (Main.I.userInfo.normalHeroTicket.value == 0) // 티켓이 없을때만
            {
                System.TimeSpan free_counter = Main.I.serverTime.Subtract(Main.I.userInfo.normalHeroFreeTime);
                if (free_counter.Ticks < 0) // 무료충전을 안했을때
                {
                    if (Main.I.userInfo.normalHeroPurchaseData.purchaseCount >= 10)
                    {
                        Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[21].text);
                        return;
                    }
                }
            }
            MainUIManager.I.heroTreasureDlg.Enable(true, (UIHeroTreasureDlg.Type)index);
        }
        else if (index == 2)
        {
            // Same rule as the normal slot, using the premium ticket, free time and purchase
            // count.
            if (Main.I.userInfo.premiumHeroTicket.value == 0) // 티켓이 없을때만
            {
                System.TimeSpan free_counter = Main.I.serverTime.Subtract(Main.I.userInfo.premiumHeroFreeTime);
                if (free_counter.Ticks < 0) // 무료충전을 안했을때
                {
                    if (Main.I.userInfo.premiumHeroPurchaseData.purchaseCount >= 10)
                    {
                        Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[21].text);
                        return;
                    }
                }                
            }
            MainUIManager.I.heroTreasureDlg.Enable(true, (UIHeroTreasureDlg.Type)index);
        }
    }

    void OnPurchaseDiamond()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    public void Init()
    {
        treasureData = MainUIManager.I.shopDlg.treasure.treasureDataList.dic[index];
        // The starter slot hides title and timer, shows its banner, and sets its price here once,
        // because UpdateData never changes its price. Slots 1 and 2 leave the timer to Update.
        if (treasureData.index == 0)
        {
            titleObject.SetActive(false);
            nextFreeTimeObject.SetActive(false);
            banner.gameObject.SetActive(true);
            
            priceIcon.SetImage(2);
            priceText.text = treasureData.price.ToString("#,##0");
        }
        else if (treasureData.index == 1)
        {
            titleObject.SetActive(true);
            banner.gameObject.SetActive(false);
        }
        else if (treasureData.index == 2)
        {
            titleObject.SetActive(true);
            banner.gameObject.SetActive(false);
        }
        UpdateData();
    }

    public void UpdateData()
    {
        if (treasureData.index == 0)
        {
            // After three starter purchases the whole box is hidden, but the info text is still
            // updated, for example to "(3/3)".
            if (Main.I.userInfo.heroStarterPackagePurchaseCount >= 3)
            {
                gameObject.SetActive(false);
            }
            InfoText.text = Main.I.stringTable.dic[107].text + "(" + Main.I.userInfo.heroStarterPackagePurchaseCount + "/" + 3 + ")";
        }
        else if (treasureData.index == 1)
        {
            ProtectInt ticket = Main.I.userInfo.normalHeroTicket;
            // A held ticket replaces the price: the ticket icon shows together with the ticket
            // count. Without tickets, the price icon stays the same and the text reads FREE once
            // the free time is reached; otherwise it shows the table price, which is 10,000 for
            // this entry.
            if (ticket.value > 0)
            {
                priceIcon.SetImage(11);
                priceText.text = ticket.value.ToString("#,##0");
            }
            else
            {
                System.TimeSpan free_counter = Main.I.serverTime.Subtract(Main.I.userInfo.normalHeroFreeTime);
                if (free_counter.Ticks >= 0) // 무료충전 가능시간일때
                {
                    priceIcon.SetImage(1);
                    priceText.text = "FREE";
                }
                else
                {
                    priceIcon.SetImage(1);
                    priceText.text = treasureData.price.ToString("#,##0");
                }
            }
            // The info text shows purchaseCount against the limit of 10 that OnBuyBtnClick checks.
            InfoText.text = Main.I.stringTable.dic[108].text + "(" + Main.I.userInfo.normalHeroPurchaseData.purchaseCount + "/" + 10 + ")";
        }
        else if (treasureData.index == 2)
        {
            ProtectInt ticket = Main.I.userInfo.premiumHeroTicket;
            if (ticket.value > 0)
            {
                priceIcon.SetImage(12);
                priceText.text = ticket.value.ToString("#,##0");
            }
            else
            {
                System.TimeSpan free_counter = Main.I.serverTime.Subtract(Main.I.userInfo.premiumHeroFreeTime);
                if (free_counter.Ticks >= 0) // 무료충전 가능시간일때
                {
                    priceIcon.SetImage(2);
                    priceText.text = "FREE";
                }
                else
                {
                    priceIcon.SetImage(2);
                    priceText.text = treasureData.price.ToString("#,##0");
                }
            }
            InfoText.text = Main.I.stringTable.dic[109].text + "(" + Main.I.userInfo.premiumHeroPurchaseData.purchaseCount + "/" + 10 + ")";
        }
    }
}
