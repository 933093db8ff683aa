/*
 * Shows one day cell of the sign-in reward calendar. Init shows the reward and marks the cell as
 * checked, stamped or plain by comparing its day with the user's signInDays. Which comparison
 * applies depends on whether the last sign-in falls on the server's current date.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISignInRewardBox : MonoBehaviour
{
    public UIRewardIcon rewardIcon;
    public SingleImage bg;
    public Image checkIcon;
    public Image stampIcon;
    public Text dayText;
    
    public int day
    {
        get;
        private set;        
    }

    void Start()
    {
    
    }

    void Update()
    {
    
    }

    public void Init(SignInRewardInfo sign_in_reward_info)
    {
        day = sign_in_reward_info.id;
        rewardIcon.SetReward(sign_in_reward_info.itemId, sign_in_reward_info.count);
        if (Main.I.userInfo.signInRewardData.lastSignInTime.Date == Main.I.serverTime.Date)
        {
            // Signed in today: signInDays - 1 is today's cell, wrapping to 28 when it falls below
            // 1. For example, signInDays 5 gives current day 4, so days 1-3 are checked, day 4 is
            // stamped and later days are plain; signInDays 1 gives 28.
            int current_day = Main.I.userInfo.signInRewardData.signInDays - 1;
            if (current_day < 1)
            {
                current_day = 28;
            }
            if (day < current_day)
            {
                bg.SetImage(0);
                checkIcon.gameObject.SetActive(true);
                stampIcon.gameObject.SetActive(false);
            }
            else if (day == current_day)
            {
                bg.SetImage(1);
                checkIcon.gameObject.SetActive(false);
                stampIcon.gameObject.SetActive(true);
            }
            else
            {
                bg.SetImage(1);
                checkIcon.gameObject.SetActive(false);
                stampIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            // Not yet signed in today: every day before signInDays is checked, and no day is
            // stamped.
            if (day < Main.I.userInfo.signInRewardData.signInDays)
            {
                bg.SetImage(0);
                checkIcon.gameObject.SetActive(true);
                stampIcon.gameObject.SetActive(false);
            }
            else
            {
                bg.SetImage(1);
                checkIcon.gameObject.SetActive(false);
                stampIcon.gameObject.SetActive(false);
            }
        }
        dayText.text = day.ToString();
    }
}
