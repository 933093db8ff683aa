/*
 * Drives a purchase dialog for one of three hero treasure kinds. Enable stores the kind, resets
 * purchaseCount and calls UpdateValue. UpdateValue picks the images, shown price and button label,
 * and stores price. OnBuyButtonClick reuses that stored price and repeats the same ticket,
 * free-time and currency checks before calling NetworkManager, so UpdateValue must run before a
 * click. Both methods read the shared Main.I.userInfo and Main.I.serverTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroTreasureDlg : UIDialogBase
{
    /// <summary>
    /// Indexed by the Type value: UpdateValue activates only the element whose index equals
    /// (int)type and hides all others.
    /// </summary>
    public GameObject[] infoObjectArray;

    public SingleImage title;
    public SingleImage treasureIcon;
    public SingleImage priceIcon;
    public Text descriptionText;
    public Text priceText;
    public Text buyBtnText;

    /// <summary>
    /// The numeric values also serve as image indices for title and treasureIcon and as indices
    /// into infoObjectArray.
    /// </summary>
    public enum Type 
    {
        STARTER = 0,
        NORMAL = 1,
        PREMIUM = 2
    }

    public Type type { get; private set; }
    /// <summary>
    /// Set only by UpdateValue and compared by OnBuyButtonClick against diamonds or gold; it is 0
    /// in the ticket and free cases.
    /// </summary>
    public int price { get; private set; }
    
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

    /// <summary>
    /// Reset to 0 on each Enable(true, ...); a positive value selects a different openType, the 0.9
    /// price factor and another button label.
    /// </summary>
    [HideInInspector]
    public int purchaseCount;

    public void OnBuyButtonClick()
    {
        switch(type)
        {
            case Type.STARTER:
                // Starter compares diamonds with the fixed 4800 set by UpdateValue; this kind has
                // no ticket or free-time path.
                if (Main.I.userInfo.diamond.value < price)
                    Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[28].text);
                else
                    NetworkManager.I.HeroStarterPackageTreasureOpen(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId );
                break;
            case Type.NORMAL:
                int openType;
                // A positive purchaseCount sends openType 4 instead of 1 for normal treasure.
                if (purchaseCount > 0)
                    openType = 4;
                else
                    openType = 1;

                int priceType;
                // Same order as UpdateValue: a held ticket wins (2), then an elapsed free time
                // where serverTime is at or past normalHeroFreeTime (1), otherwise a paid open
                // (3).
                if (Main.I.userInfo.normalHeroTicket.value > 0)
                    priceType = 2;
                else
                {
                    System.TimeSpan timespan = Main.I.serverTime.Subtract(Main.I.userInfo.normalHeroFreeTime);
                    if (timespan.Ticks >= 0)
                        priceType = 1;
                    else
                        priceType = 3;
                }

                // Only the paid case checks the balance, here gold; ticket and free opens go
                // straight to the server.
                if (priceType == 3 && Main.I.userInfo.gold.value < price)
                    Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[30].text);
                else
                {
                    int tutorial_flag;
                    // The stored flag is sent inverted: a stored 1 sends 0, and any other value
                    // sends 1.
                    if(Main.I.userInfo.tutorialNormalTreasureFlag == 1)
                        tutorial_flag = 0;
                    else
                        tutorial_flag = 1;

                    NetworkManager.I.HeroTreasureOpen(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, openType, priceType, tutorial_flag);
                }
                break;
            case Type.PREMIUM:
                // Premium sends openType 3 with a positive purchaseCount, else 2, and checks
                // diamonds instead of gold.
                if (purchaseCount > 0)
                    openType = 3;
                else
                    openType = 2;

                if (Main.I.userInfo.premiumHeroTicket.value > 0)
                    priceType = 2;
                else if (Main.I.serverTime.Subtract(Main.I.userInfo.premiumHeroFreeTime).Ticks >= 0)
                    priceType = 1;
                else
                    priceType = 3;

                    if (priceType == 3 && Main.I.userInfo.diamond.value < price)
                    Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[28].text);
                else
                {
                    int tutorial_flag;
                    if (Main.I.userInfo.tutorialPremiumTreasureFlag == 1)
                        tutorial_flag = 0;
                    else                
                        tutorial_flag = 1;
    
                    NetworkManager.I.HeroTreasureOpen(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, openType, priceType, tutorial_flag);
                }
                break;
        }
        
        
        
    }

    public void Enable(bool enable_, Type type_)
    {
        base.Enable(enable_);

        // Disabling leaves type, purchaseCount and the texts as they were.
        if(enable_)
        {
            type = type_;
            purchaseCount = 0;
            UpdateValue();
        }
    }

    public void UpdateValue()   
    {
        title.SetImage((int)type);
        treasureIcon.SetImage((int)type);

        for (int i = 0; i < infoObjectArray.Length; ++i)
        {
            if (i == (int)type)
                infoObjectArray[i].SetActive(true);
            else
                infoObjectArray[i].SetActive(false);
        }

        // Each branch sets price; in the ticket cases priceText shows the number of tickets held
        // while price stays 0.
        switch (type)
        {
            case Type.STARTER:
                priceIcon.SetImage(2);
                descriptionText.gameObject.SetActive(true);

                price = 4800;
                priceText.text = price.ToString("#,##0");
                break;
            
            case Type.NORMAL:
                descriptionText.gameObject.SetActive(false);

                if (Main.I.userInfo.normalHeroTicket.value > 0)
                {
                    priceIcon.SetImage(11);
                    price = 0;
                    priceText.text = Main.I.userInfo.normalHeroTicket.value.ToString("#,##0");
                }
                else
                {
                    System.TimeSpan timespan = Main.I.serverTime.Subtract(Main.I.userInfo.normalHeroFreeTime);

                    if(timespan.Ticks >= 0)
                    {
                        priceIcon.SetImage(1);
                        price = 0;
                        priceText.text = "FREE";
                    }
                    else
                    {
                        priceIcon.SetImage(1);
                        price = 10000;

                        // 10000 * 0.9f gives about 8999.9998, plus 0.1 about 9000.1, which the
                        // cast truncates to 9000; the added 0.1 keeps float error from dropping a
                        // whole unit.
                        if (purchaseCount > 0) price = (int)(price * 0.9f + 0.1f);
                        priceText.text = price.ToString("#,##0");
                    }
                }
                break;
            case Type.PREMIUM:
                descriptionText.gameObject.SetActive(false);

                if (Main.I.userInfo.premiumHeroTicket.value > 0)
                {
                    priceIcon.SetImage(12);
                    price = 0;
                    priceText.text = Main.I.userInfo.premiumHeroTicket.value.ToString("#,##0");
                }
                else if (Main.I.serverTime.Subtract(Main.I.userInfo.premiumHeroFreeTime).Ticks >= 0)
                {
                    priceIcon.SetImage(2);
                    price = 0;
                    priceText.text = "FREE";
                }
                else
                {
                    priceIcon.SetImage(2);
                    price = 300;

                    // Same rule as the normal discount: 300 becomes 270.
                    if (purchaseCount > 0) price = (int)(price * 0.9f + 0.1f);
                    priceText.text = price.ToString("#,##0");
                }
                break;
        }

        // The label switches with purchaseCount, in step with the openType choice in
        // OnBuyButtonClick.
        if (purchaseCount > 0) buyBtnText.text = Main.I.stringTable.dic[125].text;
        else buyBtnText.text = Main.I.stringTable.dic[13].text;
    }
}
