/*
 * Shows one diamond pack slot in the shop. Its index field selects both the DiamondData entry in
 * the shop dialog and the in-app info at the same list position. Start fills the fixed labels, and
 * Init, run when the diamond tab refreshes, sets visibility and the banner from the user's
 * first-buy flag. The buy button passes the product id to the Android side and logs that the
 * purchase started.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopDiamondBox : MonoBehaviour
{
    public SingleImage banner;
    public SingleImage icon;
    public Text countText;
    public Text descriptionText;
    public Text priceText;
    public int index;
    
    public UIShopDlg.DiamondData diamondData
    {
        get;
        private set;
    }

    void Start()
    {
        diamondData = MainUIManager.I.shopDlg.diamond.diamondDataList.dic[index];
        InAppInfo inapp_info = Main.I.inAppInfoList.list[index];
        icon.SetImage(index);
        countText.text = inapp_info.count.ToString("##,#0");
        descriptionText.text = diamondData.descriptionText;
        priceText.text = inapp_info.priceText;
    }

    void Update()
    {
    
    }

    public void OnBuyBtnClick()
    {
        InAppInfo inapp_info = Main.I.inAppInfoList.list[index];
        AndroidManager.I.Call("PurchaseInApp", inapp_info.id);
        NetworkManager.I.SaveLog(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, LogType.IN_APP, "In-App start : " + inapp_info.id);
    }

    public void Init()
    {
        // Init reloads diamondData itself, so it works even if it runs before Start.
        diamondData = MainUIManager.I.shopDlg.diamond.diamondDataList.dic[index];
        InAppInfo inapp_info = Main.I.inAppInfoList.list[index];

        #region Box 표시 설정
        // 첫구매
        if (Main.I.userInfo.firstBuyFlag == 0)
        {
            // While firstBuyFlag is 0, only show types 0 and 1 appear; after that, types 0 and 2
            // appear. For example, entry 7 (type 1) is hidden once the flag is set.
            if (diamondData.showType == 0 || diamondData.showType == 1)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else // 일반구매
        {
            if (diamondData.showType == 0 || diamondData.showType == 2)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        #endregion

        #region 배너 표시 설정
        // 첫구매
        if (diamondData.index == 0)
        {
            // Banners are chosen in this order: entry 0 uses banner image 0; any other show type 1
            // entry uses image 1; otherwise an in-app bonus above zero uses the image at the
            // slot's own index.
            banner.gameObject.SetActive(true);
            banner.SetImage(0);
        }
        // 첫구매 이후 첫구매(배너)
        else if (diamondData.showType == 1)
        {
            banner.gameObject.SetActive(true);
            banner.SetImage(1);
        }
        // 일반구매, 보너스 > 0
        else if (inapp_info.bonus > 0)
        {
            banner.gameObject.SetActive(true);
            banner.SetImage(index);
        }
        else
        {
            banner.gameObject.SetActive(false);
        }
        #endregion
    }
}
