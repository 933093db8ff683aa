/*
 * Fills one row of the arena reward list from the arena reward table entry at a given index, and
 * toggles that row's background. SetReward shows either a rank image or rank text, then the
 * diamond and gold amounts, and at most one potion amount with its icon. Enable switches only the
 * background object, not the rest of the row.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================
//
// UIArenaRewardInfoBox
//
//========================================
public class UIArenaRewardInfoBox : MonoBehaviour
{
	#region field
	//========================================
	// 
	//========================================
	public SingleImage						rankImage;
	public SingleImage						expPotionImage;

	public Image							bg;
	public Text								rankText;
	public Text								diamondText;
	public Text								goldText;
	public Text								exePotionText;
	#endregion


	#region method
	//========================================
	// 
	//========================================
	private void Start()
	{
	
	}

	//========================================
	// 
	//========================================
	private void Update()
	{
	
	}

	//========================================
	// 
	//========================================
	public void SetReward(int index_)
	{
		ArenaRewardTable.RewardData t_reward = Main.I.arenaRewardTable.list[index_];
		// Ranks of 3 or below use the rank image, with the rank as the image index; the rank text
		// is cleared so text from an earlier call does not stay visible.
		if(t_reward.rank <= 3)
		{
			rankImage.gameObject.SetActive(true);
			rankImage.SetImage(t_reward.rank);
			rankText.text = string.Empty;
		}
		else
		{
			rankImage.gameObject.SetActive(false);
			// A single-rank row shows e.g. "4" plus string 1421, while a range such as 11 to 20
			// shows "11 ~", then "20" and the suffix on a second line; "#,##0" adds group
			// separators, so 1500 becomes 1,500.
			if(t_reward.rank == t_reward.rankEnd)
				rankText.text = t_reward.rank.ToString("#,##0") + Main.I.stringTable.dic[1421].text;
			else
				rankText.text = t_reward.rank.ToString("#,##0") + " ~\n" + t_reward.rankEnd.ToString("#,##0") + Main.I.stringTable.dic[1421].text;
		}
		diamondText.text = t_reward.diamond.ToString("#,##0");
		goldText.text = t_reward.gold.ToString("#,##0");

		// Only the first potion slot with a positive amount is shown, checked in order 0, 1, 2,
		// and that slot index picks the image; if all three are zero or less, the icon is hidden
		// and its text is cleared.
		if(t_reward.expPotion[0] > 0)
		{
			expPotionImage.gameObject.SetActive(true);
			expPotionImage.SetImage(0);
			exePotionText.text = t_reward.expPotion[0].ToString("#,##0");
		}
		else if(t_reward.expPotion[1] > 0)
		{
			expPotionImage.gameObject.SetActive(true);
			expPotionImage.SetImage(1);
			exePotionText.text = t_reward.expPotion[1].ToString("#,##0");
		}
		else if(t_reward.expPotion[2] > 0)
		{
			expPotionImage.gameObject.SetActive(true);
			expPotionImage.SetImage(2);
			exePotionText.text = t_reward.expPotion[2].ToString("#,##0");
		}
		else
		{
			expPotionImage.gameObject.SetActive(false);
			exePotionText.text = string.Empty;
		}
	}

	//========================================
	// 
	//========================================
	public void Enable(bool enable_)
	{
		bg.gameObject.SetActive(enable_);
	}
	#endregion
}
