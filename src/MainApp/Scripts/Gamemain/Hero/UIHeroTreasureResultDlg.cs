/*
 * Shows the rewards passed to Enable as a centered row of icons, grants them when the player
 * confirms, and then closes. Enable records each reward in rewardInfoList and creates one icon per
 * reward in rewardIconList. OK and escape both grant every recorded reward through
 * Main.I.GetReward before closing. When closing finishes, the icons are destroyed and both lists
 * are emptied, so the next opening starts fresh.
 */
using UnityEngine;

public class UIHeroTreasureResultDlg : UIDialogBase
{
    public GameObject dialogEffect;

    public GameObject rewardIconPrefab;
    public GameObject rewardIconGroup;
    
    public ListEx<int, UIRewardIcon> rewardIconList = new ListEx<int, UIRewardIcon>();
    public ListEx<int, RewardInfo> rewardInfoList = new ListEx<int, RewardInfo>();  //id,reward_info
  
    protected override void Start()
    {
        base.Start();
    }
    
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public void OnOkBtnClick()
    {
        for (int i = 0; i < rewardInfoList.list.Count; ++i)
        {
            RewardInfo reward_info = rewardInfoList.list[i];
            
            Main.I.GetReward(reward_info);
        }
        
        Enable(false);
    }

    protected override void OnEscapeClick()
    {
        // Escape also grants the rewards, so dismissing the dialog never skips them.
        OnOkBtnClick();
    }

    protected override void EnableEndEvent()
    {
        // The effect is shown only after the opening transition ends and is hidden as soon as
        // closing starts.
        dialogEffect.SetActive(true);

        SoundManager.I.PlaySound("NewHero");
        base.EnableEndEvent();
    }

    protected override void DisableStartEvent()
    {
        dialogEffect.SetActive(false);
    }

    protected override void DisableEndEvent()
    {
        for (int i = 0; i < rewardIconList.list.Count; ++i)
        {
            UIRewardIcon icon = rewardIconList.list[i];
            // These icons were created with Instantiate in Enable, so they are destroyed here
            // rather than reused.
            Destroy(icon.gameObject);
        }

        rewardIconList.Clear();
        rewardInfoList.Clear();
        
        base.DisableEndEvent();
    }

    public void Enable(bool enable_, RewardInfo[] reward_info_array)
    {
        base.Enable(enable_);

        if (enable_)
        {
            float gap = 130.0f;
            // The first x is chosen so the row is centered on zero: with 3 rewards, -(2*130)/2 =
            // -130, giving icons at -130, 0 and 130.
            float reward_positon_x = -((reward_info_array.Length - 1) * gap) / 2.0f;

            for (int i = 0; i < reward_info_array.Length; ++i)
            {
                RewardInfo reward_info = reward_info_array[i];
                rewardInfoList.Add(reward_info.id, reward_info);

                GameObject new_icon_object = Instantiate(rewardIconPrefab);
                RectTransform new_icon_rectTransform = new_icon_object.GetComponent<RectTransform>();
                new_icon_rectTransform.SetParent(rewardIconGroup.transform);
                new_icon_rectTransform.anchoredPosition3D = new Vector3(reward_positon_x, 0.0f, 0.0f);
                new_icon_rectTransform.localScale = Vector3.one;
                reward_positon_x += gap;
                
                UIRewardIcon new_icon_script = new_icon_object.GetComponent<UIRewardIcon>();
                new_icon_script.SetReward(reward_info.id, reward_info.count);

                rewardIconList.Add(reward_info.id, new_icon_script);
            }
        }
    }
}
