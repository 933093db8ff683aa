/*
 * Fills a box with the local player's arena reward, rank, level, nickname and best rank. Init
 * reads the reward table and user info once, while Update re-fetches the player's photo from
 * UserImageManager every frame.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================
//
// UIArenaUserRewardInfoBox
//
//========================================
public class UIArenaUserRewardInfoBox : MonoBehaviour
{
	#region field
	//========================================
	// 
	//========================================
	public UIRewardIcon						diamondIcon;
	public UIRewardIcon						goldIcon;
	public UIRewardIcon						expPotionIcon;

	public Image							userPhoto;
	public Text								rankText;
	public Text								levelText;
	public Text								nicknameText;
	public Text								highRankText;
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
		userPhoto.sprite = UserImageManager.I.GetSprite(Main.I.userInfo.userUniqueId, Main.I.userInfo.photoUrl);
	}

	//========================================
	// 
	//========================================
	public void Init()
	{
		// 받을 보상 확인
		ArenaRewardTable.RewardData t_reward_data = null;
		for(int i=0; i<Main.I.arenaRewardTable.list.Count; ++i)
		{
			t_reward_data = Main.I.arenaRewardTable.list[i];
			// The first row whose rank..rankEnd range contains the player's rank ends the search;
			// rank 15 against rows 1–10 and 11–20 stops on the second row.
			if(t_reward_data.rank <= Main.I.userInfo.userArenaInfo.rank && t_reward_data.rankEnd >= Main.I.userInfo.userArenaInfo.rank)
				break;
		}

		// 보상 설정
		diamondIcon.SetReward(860000, t_reward_data.diamond);
		goldIcon.SetReward(850000, t_reward_data.gold);
		// Only one potion is shown: the first nonzero of expPotion[0], [1] and [2], in that order,
		// each with its own reward id.
		if(t_reward_data.expPotion[0] > 0)
		{
			expPotionIcon.gameObject.SetActive(true);
			expPotionIcon.SetReward(820002, t_reward_data.expPotion[0]);
		}
		else if(t_reward_data.expPotion[1] > 0)
		{
			expPotionIcon.gameObject.SetActive(true);
			expPotionIcon.SetReward(820001, t_reward_data.expPotion[1]);
		}
		else if(t_reward_data.expPotion[2] > 0)
		{
			expPotionIcon.gameObject.SetActive(true);
			expPotionIcon.SetReward(820000, t_reward_data.expPotion[2]);
		}
		else
		{
			// All three potion amounts are zero, so the icon is hidden.
			expPotionIcon.gameObject.SetActive(false);
		}

		// 랭킹
		rankText.text = Main.I.userInfo.userArenaInfo.rank.ToString("#,##0");

		// 레벨
		levelText.text = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value.ToString();

		// 닉네임
		nicknameText.text = Main.I.userInfo.nickname;

		// 최고 랭킹
		highRankText.text = Main.I.stringTable.dic[1437].text + " : " + Main.I.userInfo.userArenaInfo.highRank.ToString("#,##0");
	}
	#endregion
}
