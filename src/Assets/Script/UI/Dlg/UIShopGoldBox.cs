/*
 * Shows one gold pack slot in the shop, bought with diamonds; its index selects the GoldData entry
 * (keys 1-6). A tap checks the diamond balance and shows either a prompt that leads to the diamond
 * tab or a confirmation. The confirmation callback sends the gold purchase request with the price
 * and index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopGoldBox : MonoBehaviour
{
    public SingleImage banner;
    public SingleImage icon;
    public Text countText;
    public Text descriptionText;
    public Text priceText;
    public int index;
    
    public UIShopDlg.GoldData goldData
    {
        get;
        private set;
    }

    void Start()
    {        
        goldData = MainUIManager.I.shopDlg.gold.goldDataList.dic[index];
        icon.SetImage((goldData.index % 10));
        countText.text = goldData.count.ToString("##,#0");
        descriptionText.text = goldData.descriptionText;
        priceText.text = goldData.price.ToString("##,#0");
    }

    void Update()
    {    
    }

    public void OnBuyBtnClick()
    {
        if (Main.I.userInfo.diamond.value < goldData.price)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[27].text, OnPurchaseDiamond);
            return;
        }
        // The confirmation shows the price and the count plus bonus. For entry 2, [aa] becomes 100
        // and [bb] becomes 11,000.
        int total_count = goldData.count + goldData.bonusCount;
        string message = Main.I.stringTable.dic[137].text.Replace("[aa]", goldData.price.ToString("#,##0")).Replace("[bb]", total_count.ToString("#,##0"));
        Main.I.MessageBox(Main.I.stringTable.dic[39].text, message, OnPurchaseGold);
    }

    void OnPurchaseDiamond()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    void OnPurchaseGold()
    {
        NetworkManager.I.PurchaseGold(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, goldData.price, index);
    }

    public void Init()
    {
        goldData = MainUIManager.I.shopDlg.gold.goldDataList.dic[index];                        
        // Entry 1 has no bonus, so its banner stays hidden; the other entries use the banner image
        // at their index.
        if (goldData.bonusCount > 0)
        {
            banner.gameObject.SetActive(true);
            banner.SetImage(index);
        }
        else
        {
            banner.gameObject.SetActive(false);
        }
    }
}
