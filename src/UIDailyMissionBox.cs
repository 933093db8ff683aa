/*
 * Shows one daily mission entry and keeps its buttons in step with the mission's state.
 * SetDailyMission stores the user's mission record, looks up its table row, fills the title,
 * description and info text, builds up to two reward icons and picks the accept or progress
 * button. Update reads that stored record each frame, so it relies on SetDailyMission having run.
 * For FREE_MEAT it redraws a countdown, and for FREE_MEAT and MONTHLY_108MON it re-syncs the
 * buttons. OnAcceptBtnClick chooses a network request from a static renewal flag and the mission
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyMissionBox : MonoBehaviour
{
    public GameObject rewardIconPrefab;
    public SingleImage icon;
    public Image bg;
    public Button acceptButton;
    public Button progressButton;
    public Text titleText;
    public Text descriptionText;
    public Text infoText;
    /// <summary>
    /// Two display slots; when there is only one reward, slot 1 is used alone.
    /// </summary>
    public GameObject[] rewardIconSlot = new GameObject[2];
    /// <summary>
    /// Keeps the spawned icons so DestroyRewardIcon can remove them before the slots are refilled.
    /// </summary>
    [HideInInspector] public UIRewardIcon[] rewardIcon = new UIRewardIcon[2];

    /// <summary>
    /// Static, so every box shares it; SetDailyMission copies it into acceptButton.enabled, so a
    /// change reaches a box only the next time that box is set.
    /// </summary>
    public static bool enableAccept = true;

    public UserInfo.UserDailyMissionData userDailyMissionData { get; private set; }

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
        // Rebuilds the info text every frame: a colored label, then the time left from server time
        // until endTime.
        if (userDailyMissionData.type == DailyMissionType.FREE_MEAT) {
            infoText.text = "<color=#befa00ff>" + Main.I.stringTable.dic[319].text + " : </color>";

            // Hours drops whole days. A span of 1 day 3 h 5 m 9 s shows "03:05:09", and 2 h 5 m 9
            // s shows "02:05:09".
            System.TimeSpan time_span = (userDailyMissionData.endTime.Subtract(Main.I.serverTime));

            // A zero or negative span shows zeros instead of negative parts.
            if (time_span.Ticks > 0)
            {
                infoText.text += time_span.Hours.ToString("00") + ":" + time_span.Minutes.ToString("00") + ":" + time_span.Seconds.ToString("00");
            }
            else
            {
                infoText.text += "00:00:00";
            }

            // Once complete, the countdown built above is overwritten with the completed text.
            if (userDailyMissionData.IsComplete())
            {
                infoText.text = Main.I.stringTable.dic[321].text;

                // SetActive is only called when the state actually differs, so nothing is touched
                // on unchanged frames.
                if (!acceptButton.gameObject.activeSelf)
                {
                    acceptButton.gameObject.SetActive(true);
                }

                if (progressButton.gameObject.activeSelf)
                {
                    progressButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (acceptButton.gameObject.activeSelf)
                {
                    acceptButton.gameObject.SetActive(false);
                }

                if (!progressButton.gameObject.activeSelf)
                {
                    progressButton.gameObject.SetActive(true);
                }
            }
        } else if (userDailyMissionData.type == DailyMissionType.MONTHLY_108MON) {
            if (userDailyMissionData.IsComplete())
            {
                if (!acceptButton.gameObject.activeSelf)
                {
                    acceptButton.gameObject.SetActive(true);
                }

                if (progressButton.gameObject.activeSelf)
                {
                    progressButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (acceptButton.gameObject.activeSelf)
                {
                    acceptButton.gameObject.SetActive(false);
                }

                if (!progressButton.gameObject.activeSelf)
                {
                    progressButton.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// A renewal flag of 1 takes priority over the mission type. The button sound plays in every
    /// branch.
    /// </summary>
    public void OnAcceptBtnClick()
    {
        DailyMissionTable.DailyMissionData _daily_mission_data = Main.I.dailyMissionTable.dic[userDailyMissionData.id];

        if (UserInfo.UserDailyMissionData.renewalFlag == 1)
        {
            // RenewalList is passed as the callback, so the refetch happens only when the message
            // box invokes it.
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[326].text, RenewalList);
        } else  if (_daily_mission_data.missionType == DailyMissionType.MONTHLY_108MON)
        {
            NetworkManager.I.GetMonthly108Mon(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
        }
        else
        {
            NetworkManager.I.SetDailyMissionComplete(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userDailyMissionData.id);
        }

        SoundManager.I.PlaySound("Button01");
    }

    private void RenewalList()
    {
        NetworkManager.I.GetDailyMissionInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 3);
    }

    /// <summary>
    /// Rebuilds the whole box. Calling it again on the same box replaces the earlier mission,
    /// including its reward icons.
    /// </summary>
    public void SetDailyMission(UserInfo.UserDailyMissionData user_daily_mission_data)
    {
        userDailyMissionData = user_daily_mission_data;

        DailyMissionTable.DailyMissionData _daily_mission_data = Main.I.dailyMissionTable.dic[userDailyMissionData.id];

        // The mission type's enum value is used directly as the image index.
        icon.SetImage((int)_daily_mission_data.missionType + 0);

        titleText.text = Main.I.stringTable.dic[_daily_mission_data.nameId].text;
        descriptionText.text = Main.I.stringTable.dic[_daily_mission_data.descriptionId].text;

        switch (_daily_mission_data.missionType)
        {
            case DailyMissionType.MONTHLY_108MON:
                // The completed text needs both an available diamond claim and a completed
                // mission; otherwise the alternative text is shown.
                if (Main.I.userInfo.monthly108MonData.IsEnableGetDiamond() && userDailyMissionData.IsComplete())
                {
                    infoText.text = Main.I.stringTable.dic[321].text;
                }
                else
                {
                    infoText.text = Main.I.stringTable.dic[322].text;
                }
                // The int cast truncates TotalDays, so 2.9 days left shows 2. That count replaces
                // the "[aa]" placeholder.
                infoText.text += Main.I.stringTable.dic[323].text.Replace("[aa]", ((int)(Main.I.userInfo.monthly108MonData.endTime.Subtract(Main.I.serverTime)).TotalDays).ToString());
                break;
            case DailyMissionType.FREE_MEAT:
                if (userDailyMissionData.IsComplete()) {
                    infoText.text = Main.I.stringTable.dic[321].text;
                }
                else {
                    infoText.text = "<color=#befa00ff>" + Main.I.stringTable.dic[319].text + " : </color>";
                }
                break;
            case DailyMissionType.FREE_SWEEP_TICKET:
                infoText.text = Main.I.stringTable.dic[321].text;
                break;
            default:
                // Other types show progress with thousands separators; for example, value 1234
                // against missionValue 5000 gives "1,234/5,000".
                infoText.text = "<color=#befa00ff>" + Main.I.stringTable.dic[325].text + " : </color>";

                infoText.text += userDailyMissionData.value.ToString("#,##0") + "/" + _daily_mission_data.missionValue.ToString("#,##0");
                break;
        }

        // Slots are hidden and old icons destroyed first, so a reused box does not keep the
        // previous mission's rewards.
        rewardIconSlot[0].SetActive(false);
        rewardIconSlot[1].SetActive(false);
        DestroyRewardIcon();

        // Rewards are collected in the fixed order exp, gold, diamond, meat, item 0, item 1, and
        // only the first two are shown.
        List<RewardInfo> reward_list = new List<RewardInfo>();
        if (_daily_mission_data.exp > 0)
        {
            RewardInfo reward = new RewardInfo(ItemType.EXP, 0, 870005, _daily_mission_data.exp);
            reward_list.Add(reward);
        }
        if (_daily_mission_data.gold > 0)
        {
            RewardInfo reward = new RewardInfo(ItemType.GOLD, 0, 850000, _daily_mission_data.gold);
            reward_list.Add(reward);
        }
        if (_daily_mission_data.diamond > 0)
        {
            RewardInfo reward = new RewardInfo(ItemType.DIAMOND, 0, 860000, _daily_mission_data.diamond);
            reward_list.Add(reward);
        }
        if (_daily_mission_data.meat > 0) {
            RewardInfo reward = new RewardInfo(ItemType.MEAT, 0, 870006, _daily_mission_data.meat);
            reward_list.Add(reward);
        }
        // An item reward is added only when its id exists in the item table; otherwise that entry
        // is skipped.
        if (Main.I.itemTable.dic.ContainsKey(_daily_mission_data.itemId[0]))
        {
            ItemType item_type = Main.I.GetItemType(_daily_mission_data.itemId[0]);

            RewardInfo reward = new RewardInfo(item_type, 0, _daily_mission_data.itemId[0], _daily_mission_data.itemValue[0]);
            reward_list.Add(reward);
        }
        if (Main.I.itemTable.dic.ContainsKey(_daily_mission_data.itemId[1]))
        {
            ItemType item_type = Main.I.GetItemType(_daily_mission_data.itemId[1]);

            RewardInfo reward = new RewardInfo(item_type, 0, _daily_mission_data.itemId[1], _daily_mission_data.itemValue[1]);
            reward_list.Add(reward);
        }

        // A single reward goes to slot 1 and slot 0 stays hidden; for example, gold only appears
        // in slot 1. With exp, gold and diamond, the diamond is not shown.
        if (reward_list.Count == 1)
        {
            RewardInfo reward = reward_list[0];

            rewardIconSlot[1].SetActive(true);
            CreateRewardIcon(1, reward.id, reward.count);
        }
        else if (reward_list.Count >= 2)
        {
            for (int i = 0; i < 2; i++)
            {
                RewardInfo reward = reward_list[i];

                rewardIconSlot[i].SetActive(true);
                CreateRewardIcon(i, reward.id, reward.count);
            }
        }

        // Sets the starting button state; Update keeps it current afterwards for FREE_MEAT and
        // MONTHLY_108MON.
        if (userDailyMissionData.IsComplete())
        {
            acceptButton.gameObject.SetActive(true);
            progressButton.gameObject.SetActive(false);
        }
        else
        {
            acceptButton.gameObject.SetActive(false);
            progressButton.gameObject.SetActive(true);
        }

        // Only the Button component is toggled, so the button stays visible but may ignore clicks.
        acceptButton.enabled = enableAccept;
    }

    private void CreateRewardIcon(int index_, int item_id, int item_count)
    {
        GameObject icon_go = Instantiate(rewardIconPrefab);
        RectTransform icon_trans = icon_go.GetComponent<RectTransform>();
        // Position and scale are reset after reparenting, so the icon sits centered in its slot at
        // unit scale, whatever its world transform was.
        icon_trans.SetParent(rewardIconSlot[index_].transform);
        icon_trans.anchoredPosition = new Vector2(0.0f, 0.0f);
        icon_trans.localScale = Vector3.one;
        rewardIcon[index_] = icon_go.GetComponent<UIRewardIcon>();
        rewardIcon[index_].SetReward(item_id, item_count);
    }

    /// <summary>
    /// Array entries are not cleared. On later calls, Unity's overloaded null check reports
    /// destroyed icons as null, so they are skipped.
    /// </summary>
    private void DestroyRewardIcon()
    {
        if (rewardIcon[0] != null)
        {
            Destroy(rewardIcon[0].gameObject);
        }
        if (rewardIcon[1] != null)
        {
            Destroy(rewardIcon[1].gameObject);
        }
    }

    /// <summary>
    /// Only the background object is toggled; the rest of the box is left as it is.
    /// </summary>
    public void Enable(bool enable_)
    {
        bg.gameObject.SetActive(enable_);
    }
}
