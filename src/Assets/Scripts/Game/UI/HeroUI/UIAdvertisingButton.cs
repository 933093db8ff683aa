/*
 * Drives a rewarded-ad button's info display. It polls whether either ad provider is ready and
 * shows a no-ad notice while neither is. Once an ad is ready, it shows a countdown until the
 * cached advertising entry for adRewardType becomes active again. Clicking asks the server to
 * start the ad flow for that reward type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdvertisingButton : MonoBehaviour
{
    public AdRewardType adRewardType;

    public GameObject timeInfo;
    public GameObject noAdInfo;
    public Text timeText;

    public UserInfo.AdvertisingData advertisingData { get; private set; }
    public bool isReady { get; private set; }

    private void Start()
    {
        advertisingData = Main.I.userInfo.advertisingDataList.dic[adRewardType];
    }

    private void OnEnable()
    {
        // isReady is re-evaluated each time the object is enabled; Update polls it only while it
        // is false.
        isReady = UnityAdsHelper.isReady("rewardedVideoZone") || VungleAdsHelper.IsReady();
    }

    private void Update()
    {
        if (isReady == false)
        {
            isReady = UnityAdsHelper.isReady("rewardedVideoZone") || VungleAdsHelper.IsReady();

            if ( timeInfo.activeSelf == true )
            {
                timeInfo.SetActive(false);
            }

            if ( noAdInfo.activeSelf == false )
            {
                noAdInfo.SetActive(true);
            }
        }
        else
        {
            if (advertisingData.IsActive() == false)
            {
                if ( timeInfo.activeSelf == false)
                {
                    timeInfo.SetActive(true);
                }

                if (noAdInfo.activeSelf == true)
                {
                    noAdInfo.SetActive(false);
                }

                var time = advertisingData.activeTime.Subtract(Main.I.serverTime);
                // Only the minutes and seconds parts are shown, e.g. 2 minutes 7 seconds remaining
                // reads 02:07.
                timeText.text = time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }
            else
            {
                // When the entry is active, both info panels are hidden.
                if ( timeInfo.activeSelf == true )
                {
                    timeInfo.SetActive(false);
                }

                if (noAdInfo.activeSelf == true)
                {
                    noAdInfo.SetActive(false);
                }
            }
        }
    }


    public void OnAdBtnClick()
    {
        NetworkManager.I.ShowAdStart(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, advertisingData.adRewardType);
    }
}
