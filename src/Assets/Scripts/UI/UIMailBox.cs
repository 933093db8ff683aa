/*
 * Draws one mail entry: SetMail stores the MailInfo and fills the title, the description and an
 * optional reward icon. After that, Update refreshes the remaining-time label and the sender photo
 * every frame, so SetMail must run before the first Update. The accept button sends a receive
 * request for this mail through the network manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class UIMailBox : MonoBehaviour {

    public GameObject rewardIconPrefab;
    public UIRewardIcon rewardIcon { get; private set; }
    public GameObject rewardIconSlot;
    public Image bg;
    public Image photo;
    public Text titleText;
    public Text descriptimeText;
    public Text leftTimeText;

    public MailInfo mailInfo { get; private set; }

    void Start () {
		
	}

    void Update() {

        // Remaining time is deleteTime minus server time. A mail with 1 day, 2 hours, 3 minutes
        // and 4 seconds left reads as "1", the day text, then "02:03:04" and the trailing text.
        // Once that time has passed, the label shows zeros instead.
        TimeSpan time_span = mailInfo.deleteTime.Subtract(Main.I.serverTime);
        if (time_span.Ticks > 0L) {
            leftTimeText.text = string.Empty;
            if (time_span.Days > 0) {
                leftTimeText.text += time_span.Days.ToString("#") + Main.I.stringTable.dic[202].text + " ";
            }
            leftTimeText.text += time_span.Hours.ToString("00") + ":" + time_span.Minutes.ToString("00") + ":" + time_span.Seconds.ToString("00") + " " + Main.I.stringTable.dic[203].text;
        } else {
            leftTimeText.text = "00:00:00 " + Main.I.stringTable.dic[203].text;
        }

        // The photo is fetched again each frame, so an image that arrives later replaces the
        // current one.
        photo.sprite = UserImageManager.I.GetSprite(mailInfo.fromUniqueId, string.Empty);
    }

    public void OnAcceptBtnClick() {
        NetworkManager.I.ReceiveMail(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, mailInfo.uniqueId);
        SoundManager.I.PlaySound("Button01");
    }

    public void SetMail(MailInfo mail_info) {
        mailInfo = mail_info;
        titleText.text = mail_info.title;
        descriptimeText.text = mail_info.description;
        leftTimeText.text = string.Empty;

        // An item id of 0 means the mail has no reward and the slot is hidden. Otherwise each call
        // instantiates a new icon under the slot and keeps a reference to it.
        if (mailInfo.itemId != 0) {
            rewardIconSlot.SetActive(true);

            GameObject reward_icon_prefab_convert = GameObject.Instantiate(rewardIconPrefab);
            RectTransform reward_icon_rect_transform = reward_icon_prefab_convert.GetComponent<RectTransform>();
            reward_icon_rect_transform.SetParent(rewardIconSlot.transform);
            reward_icon_rect_transform.anchoredPosition = new Vector2(0.0f, 0.0f);
            reward_icon_rect_transform.localScale = Vector3.one;
            rewardIcon = reward_icon_prefab_convert.GetComponent<UIRewardIcon>();
            rewardIcon.SetReward(mailInfo.itemId, mailInfo.itemCount);
        } else {
            rewardIconSlot.SetActive(false);
        }
    }

    public void Enable(bool enable_) {
        // Only the background object is toggled; the component and its Update keep running.
        bg.gameObject.SetActive(enable_);
    }
}
