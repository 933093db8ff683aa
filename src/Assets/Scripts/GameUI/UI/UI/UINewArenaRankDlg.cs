/*
 * Announces a new best arena rank with its diamond reward. On open it shows the previous and
 * current best ranks and their difference. The effect object appears once the open transition ends
 * and is hidden when closing starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewArenaRankDlg : UIDialogBase
{
    public GameObject dialogEffect;
    public UIRewardIcon rewardIcon;
    public Text prevRankText;
    public Text currentRankText;
    public Text upRankText;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void EnableEndEvent()
    {
        dialogEffect.SetActive(true);

        base.EnableEndEvent();
    }

    protected override void DisableStartEvent()
    {
        dialogEffect.SetActive(false);
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_)
        {
            // 랭크UP 보상 뿌림
            rewardIcon.SetReward(860000, ArenaManager.rewardDiamond);

            // Previous best minus new best; for example, 1200 and 950 give 250, shown as (▲250).
            int upRank = ArenaManager.arenaHighRank - Main.I.userInfo.userArenaInfo.highRank;
            prevRankText.text = ArenaManager.arenaHighRank.ToString("#,##0");
            currentRankText.text = Main.I.userInfo.userArenaInfo.highRank.ToString("#,##0");
            upRankText.text = "(▲" + upRank.ToString("#,##0") + ")";
        }
    }
}
