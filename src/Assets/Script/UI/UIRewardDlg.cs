/*
 * Shows a row of reward icons and grants the rewards when confirmed. Enable, given a reward array,
 * lays out the icons centered and 130 units apart, and stores both the icons and the reward data.
 * OnOkBtnClick, also reached through escape, grants each stored reward, runs the optional callback
 * and closes. DisableEndEvent destroys the icons and clears both lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardDlg : UIDialogBase
{
    public GameObject rewardIconPrefab;
    public GameObject rewardIconGroup;
    public ListEx<int, UIRewardIcon> rewardIconList = new ListEx<int, UIRewardIcon>();
    public ListEx<int, RewardInfo> rewardInfoList = new ListEx<int, RewardInfo>();

    System.Action _okAction;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnOkBtnClick()
    {
        // Rewards are granted here, before the callback runs and the dialog closes.
        for (int i = 0; i < rewardInfoList.list.Count; ++i)
        {
            RewardInfo reward_info = rewardInfoList.list[i];
            Main.I.GetReward(reward_info);
        }

        if (_okAction != null)
        {
            _okAction();
        }
        Enable(false);
    }

    protected override void OnEscapeClick()
    {
        OnOkBtnClick();
    }

    protected override void DisableEndEvent()
    {
        for (int i = 0; i < rewardIconList.list.Count; ++i)
        {
            UIRewardIcon reward_icon = rewardIconList.list[i];
            Object.Destroy(reward_icon.gameObject);
        }
        rewardIconList.Clear();
        rewardInfoList.Clear();
        base.DisableEndEvent();
    }

    public void Enable(bool enable_, RewardInfo[] reward_info_array, System.Action action_)
    {
        base.Enable(enable_);
        if (enable_ == true)
        {
            float interval = 130;
            // The starting x centers the row: three rewards land at -130, 0 and 130.
            float pos_x = -((reward_info_array.Length - 1) * interval) / 2;
            for (int i = 0; i < reward_info_array.Length; ++i)
            {
                RewardInfo reward_info = reward_info_array[i];
                // Both lists are keyed by the reward's item id.
                rewardInfoList.Add(reward_info.id, reward_info);
                GameObject reward_icon = Object.Instantiate(rewardIconPrefab);
                RectTransform rect = reward_icon.GetComponent<RectTransform>();
                rect.SetParent(rewardIconGroup.transform);
                rect.anchoredPosition3D = new Vector3(pos_x, 0, 0);
                rect.localScale = Vector3.one;
                pos_x += interval;
                UIRewardIcon icon = reward_icon.GetComponent<UIRewardIcon>();
                icon.SetReward(reward_info.id, reward_info.count);
                rewardIconList.Add(reward_info.id, icon);
            }
            _okAction = action_;
        }
    }
}
