/*
 * Fills a stage-info dialog from the stage, chapter, monster and boss tables, and lets the player
 * start, sweep or buy more plays for the chosen stage. Enable with a stage id sets the static
 * stageId and draws the texts, stars and computed boss stats. EnableEndEvent then collects the
 * rewards, and SetItemRewardIcon builds one icon per Invoke before it loads the boss picture.
 * UpdateValue redraws the play-count and sweep-ticket texts. DisableEndEvent destroys what was
 * spawned, clears the rewards and unloads unused assets, so each opening starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageInfoDlg : UIDialogBase
{
	/// <summary>
	/// Static, so every instance shares the last chosen stage, and the value stays set after the
	/// dialog closes; only Enable with a stage id writes it.
	/// </summary>
	public static int stageId
	{
		get;
		private set;
	}

	public GameObject			itemRewardIconPrefab;

	public Image[]				chapterTypeIcon;
	public UIStringTableText	chapterTypeText;
	public UIStringTableText	stageNameText;
	public Image[]				bossNameBg;

	public Image				stageBg;

	public UIStringTableText	bossNameText;
	public UIStringTableText	bossInfoText;

	public GameObject			normalBoss;
	public Image				normalBossImage;

	public GameObject			namedBoss;
	public GameObject			namedBossSlot;

	public Image[]				starImageArray;

	public Text					hpText;
	public Text					atkText;

	public GameObject			playCountRoot;
	public Text					playCountText;

	public Text					stageMeatText;

	public Text					sweepTicketCountText;

	public ScrollRect 			infoListScrollRect;		// 스크롤 예측 정보용
	public ScrollRect			itemListScrollRect;		// 보상 아이템 목록 출력용
	public Sprite[]				stageBgArray;			// 배경 이미지 

	public Button				initPlayCountButton;
	public Button				purchaseSweepTicketButton;
	public Button				nextButton;

	/// <summary>
	/// Boss prefab instance placed in namedBossSlot for stages that are not NORMAL; DisableEndEvent
	/// destroys it.
	/// </summary>
	private GameObject _namedBossObject;
	/// <summary>
	/// Position in the sorted reward list that the next SetItemRewardIcon call turns into an icon.
	/// </summary>
	private int		_rewardDataIndex;
	private List<GameObject> _itemRewardIconList = new List<GameObject>();
	/// <summary>
	/// Keyed by item id, so a repeated id in the stage data is kept only once; the order of the
	/// list sets the order of the icons.
	/// </summary>
	private ListEx<int, StageTable.RewardData> _rewardDataList = new ListEx<int, StageTable.RewardData>();

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Meat is checked first, then the elite limit of three plays counted in playCount. The start
	/// dialog opens only when both checks pass, and each failing check offers its purchase
	/// callback.
	/// </summary>
	public void OnNextBtnClick()
	{
		var userStageData = Main.I.userInfo.userStageDataList.dic[stageId];
		var stageData = Main.I.stageTable.dic[stageId];
		var chapterData = Main.I.chapterTable.dic[stageData.chapterId];

		if(Main.I.userInfo.meat.value < Main.I.stageTable.dic[stageId].meat)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[641].text, OnPurchaseMeat, null);
		}
		else if(chapterData.type == ChapterType.ELITE && userStageData.playCount >= 3)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[642].text, OnPurchasePlayCount, null);
		}
		else
		{
			MainUIManager.I.stageStartDlg.Enable(true, false, stageId);
		}
	}

	public void InitPlayCountBtnClick()
	{
		MainUIManager.I.initPlayCountDlg.Enable(true, stageId);
	}

	public void OnPurchaseSweepTicketBtnClick()
	{
		MainUIManager.I.sweepTicketShopDlg.Enable(true);
	}

	/// <summary>
	/// Sweeping needs a cleared three-star stage, at least one ticket, enough meat and, in elite
	/// chapters, fewer than three plays. The first check that fails shows its message and stops.
	/// The last branch asks the server for a single sweep of this stage.
	/// </summary>
	public void OnSweepBtnClick()
	{
		var userStageData = Main.I.userInfo.userStageDataList.dic[stageId];
		var stageData = Main.I.stageTable.dic[stageId];
		var chapterData = Main.I.chapterTable.dic[stageData.chapterId];

		var sweepTicketCount = Main.I.userInfo.GetItemCount(830000);		// 830000:소탕권
		if(userStageData.clear == false || userStageData.star < 3)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[643].text);
		}
		else if(sweepTicketCount <= 0)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[644].text, OnPurchaseSweepTicket, null);
		}
		else if(Main.I.userInfo.meat.value < Main.I.stageTable.dic[stageId].meat)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[641].text, OnPurchaseMeat, null);
		}
		else if(chapterData.type == ChapterType.ELITE && userStageData.playCount >= 3)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[642].text, OnPurchasePlayCount, null);
		}
		else
		{
			NetworkManager.I.StartSweep(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, stageId, 1);
		}
	}

	private void OnShowItemInfoWindow(UIItemRewardIcon item_reward_icon)
	{
		var infoWindow = MainUIManager.I.itemInfoWindow;
		infoWindow.Enable(true, item_reward_icon.itemIcon.itemId, true);
		// The info window is placed 50 units above the icon that was pressed.
		infoWindow.transform.position = item_reward_icon.transform.position + new Vector3(0f, 50f);
	}

	private void OnHideItemInfoWindow(UIItemRewardIcon item_reward_icon)
	{
		var infoWindow = MainUIManager.I.itemInfoWindow;
		infoWindow.Enable(false);
	}

	private void OnPurchaseSweepTicket()
	{
		MainUIManager.I.sweepTicketShopDlg.Enable(true);
	}

	private void OnPurchaseMeat()
	{
		MainUIManager.I.meatShopDlg.Enable(true);
	}

	private void OnPurchasePlayCount()
	{
		MainUIManager.I.initPlayCountDlg.Enable(true, stageId);
	}

	/// <summary>
	/// Runs once the dialog has finished closing. The sprite reference is cleared before
	/// Resources.UnloadUnusedAssets so that the loaded monster sprite can count as unused.
	/// </summary>
	protected override void DisableEndEvent()
	{
		if(_namedBossObject != null)
		{
			Destroy(_namedBossObject);
			_namedBossObject = null;
		}

		for(var i = 0; i < _itemRewardIconList.Count; i++)
        {
            Destroy(_itemRewardIconList[i]);
        }
        _itemRewardIconList.Clear();

		_rewardDataList.Clear();

		normalBossImage.sprite = null;
		Resources.UnloadUnusedAssets();
		base.DisableEndEvent();
	}

	#region DialogOverride

	/// <summary>
	/// Enable with a stage id also passes through here, so the game type tracks visibility on every
	/// path.
	/// </summary>
	public override void Enable(bool enable_, bool direct_)
	{
		base.Enable(enable_, direct_);
		if(enable_)
		{
			Main.I.gameType = GameType.STAGE;
		}
		else
		{
			Main.I.gameType = GameType.NONE;
		}
	}

	/// <summary>
	/// stageId is assigned only after the base Enable returns, so anything that call runs still
	/// sees the previous stage. The chapter here comes from Main.I.currentChapterId, whereas the
	/// button handlers use the stage's chapterId.
	/// </summary>
	public void Enable(bool enable_, bool direct_, int stage_id)
	{
		Enable(enable_, direct_);
		stageId = stage_id;
		var chapterData = Main.I.chapterTable.dic[Main.I.currentChapterId];
		var stageData = Main.I.stageTable.dic[stageId];

		int atk;
		int hp;
		if(stageData.stageType == StageType.NORMAL)
		{
			var monsterData = Main.I.monsterTable.dic[stageData.bossId];
			// Each level above 1 adds upValue percent to the base stats. Level 5 with upValue 10
			// gives 4*10*0.01 = 0.4, so attackMin 100 becomes 140.
			var upRate = (stageData.bossLevel - 1) * monsterData.upValue * 0.01f;
			var minAtk = monsterData.attackMin + monsterData.attackMin * upRate;
			var maxAtk = monsterData.attackMax + monsterData.attackMax * upRate;
			// Attack is the mean of the scaled min and max, rounded half up. Min 140 and max 211
			// give 175.5, and 175.5 + 0.5 truncates to 176.
			atk = (int)((maxAtk + minAtk) / 2f + 0.5f);        	        // 소수점 갖는 값을 int화 시킬 때
			hp = (int)(monsterData.hp + monsterData.hp * upRate + 0.5f);		// 소수점 갖는 값을 int화 시킬 때

			bossNameBg[0].gameObject.SetActive(true);
			bossNameBg[1].gameObject.SetActive(false);
			bossNameText.SetString(monsterData.nameId);
		}
		else
		{
			var bossData = Main.I.bossTable.dic[stageData.bossId];

			var upRate = (stageData.bossLevel - 1) * bossData.upValue * 0.01f;
			var minAtk = bossData.atkMin + bossData.atkMin * upRate;
			var maxAtk = bossData.atkMax + bossData.atkMax * upRate;
			atk = (int)((maxAtk + minAtk) / 2f + 0.5f);        	        // 소수점 갖는 값을 int화 시킬 때
			hp = (int)(bossData.hp + bossData.hp * upRate + 0.5f);		// 소수점 갖는 값을 int화 시킬 때

			bossNameBg[0].gameObject.SetActive(false);
			bossNameBg[1].gameObject.SetActive(true);
			bossNameText.SetString(bossData.nameId);
		}

		// Both boss displays stay hidden until SetItemRewardIcon has built all reward icons and
		// loaded the matching picture.
		normalBoss.SetActive(false);
		namedBoss.SetActive(false);

		var userStageData = Main.I.userInfo.userStageDataList.dic[stageId];
		// Stars light only for a cleared stage and only up to its star count. With star 2, entries
		// 0 and 1 are on and the rest are off.
		for(var i = 0; i < starImageArray.Length; i++)
		{
			if(userStageData.clear == true && userStageData.star > i)
			{
				starImageArray[i].enabled = true;
			}
			else
			{
				starImageArray[i].enabled = false;
			}
			
		}

		if(chapterData.type == ChapterType.ELITE)
		{
			playCountRoot.SetActive(true);
		}
		else
		{
			playCountRoot.SetActive(false);
		}

		// Both lists reset on every opening, the info list to its bottom and the item list to its
		// left end.
		infoListScrollRect.verticalNormalizedPosition = 0f;
		itemListScrollRect.horizontalNormalizedPosition = 0f;

		// A chapter type other than NORMAL or ELITE leaves the icons and the type text as the
		// previous opening left them.
		if(chapterData.type == ChapterType.NORMAL)
		{
			chapterTypeIcon[0].gameObject.SetActive(true);
			chapterTypeIcon[1].gameObject.SetActive(false);
			chapterTypeText.SetString(401);
			chapterTypeText.stringText.text = "<color=white>[" + chapterTypeText.stringText.text + "]</color>";
		}
		else if(chapterData.type == ChapterType.ELITE)
		{
			chapterTypeIcon[0].gameObject.SetActive(false);
			chapterTypeIcon[1].gameObject.SetActive(true);
			chapterTypeText.SetString(402);
			chapterTypeText.stringText.text = "<color=red>[" + chapterTypeText.stringText.text + "]</color>";
		}
		
		stageNameText.SetString(stageData.stageNameId);
		// Chapter 3, stage 7 shows as "3-7 : " followed by the stage name.
		stageNameText.stringText.text = chapterData.number.ToString() + "-" + stageData.number.ToString() + " : " + stageNameText.stringText.text;

		// 스트링테이블로 인해 항상 텍스트가 변경됨을 어쩔수 없이 배치순서 변경
		stageNameText.transform.position = chapterTypeText.transform.position + new Vector3(chapterTypeText.stringText.preferredWidth + 10f, 0f);

		bossInfoText.SetString(stageData.bossDescriptionId);
		stageMeatText.text = Main.I.stringTable.dic[606].text + " : " + stageData.meat.ToString();
		// bgType counts from 1, so bgType 1 selects stageBgArray[0].
		stageBg.sprite = stageBgArray[stageData.bgType - 1];
		// "#,##0" adds group separators and drops decimals, so 12345 shows as 12,345 under a
		// culture that uses commas.
		hpText.text = hp.ToString("#,##0");
		atkText.text = atk.ToString("#,##0");
		UpdateValue();
	}

	protected override void EnableEndEvent()
	{
		var stageData = Main.I.stageTable.dic[stageId];

        // 리스트에 보상 아이템 등록 및 정렬
		for(var i = 0; i < stageData.reward.Length; i++)
		{
			var reward = stageData.reward[i];
			// An id of 0 marks an empty reward slot.
			if(reward.id == 0)
			{
				continue;
			}

			// 중복 처리용
			if(_rewardDataList.dic.ContainsKey(reward.id) == true)
			{
				continue;
			}
			_rewardDataList.Add(reward.id, reward);
		}
		// Icons follow the order set by the table's comparer, not the order in the table.
		_rewardDataList.list.Sort(new StageTable.IRewardDataComparer());

		_rewardDataIndex = 0;
		// Starts the chain that builds the icons one per call.
		Invoke("SetItemRewardIcon", 0f);

		base.EnableEndEvent();
	}

	#endregion

	/// <summary>
	/// Each call builds the icon at _rewardDataIndex, advances the index and schedules itself again
	/// until the list is done. The final call clears the list and shows the boss. With no rewards,
	/// the first call goes straight to the boss picture.
	/// </summary>
	private void SetItemRewardIcon()
	{
		if(_rewardDataIndex < _rewardDataList.list.Count)
		{
			var rewardData = _rewardDataList.list[_rewardDataIndex];
		
		    var go = Instantiate(itemRewardIconPrefab);
		    var rt = go.GetComponent<RectTransform>();
			rt.SetParent(itemListScrollRect.content);
			// SetParent keeps the world transform by default, so the local scale is set back to
			// one to keep icons uniform in the list.
			rt.localScale = Vector3.one;
		    var comp = go.GetComponent<UIItemRewardIcon>();
			// Every icon shows a count of 1 and opens or hides the shared item info window through
			// the two callbacks.
			comp.SetItem(rewardData.id, 1, OnShowItemInfoWindow, OnHideItemInfoWindow);
		    _itemRewardIconList.Add(go);
        }
        _rewardDataIndex++;
        
		if(_rewardDataIndex < _rewardDataList.list.Count)
        {
        	Invoke("SetItemRewardIcon", 0f);
        }
        else
        {
        	// 필요없는 데이터 삭제
			_rewardDataList.Clear();
			var stageData = Main.I.stageTable.dic[stageId];
			if(stageData.stageType == StageType.NORMAL)
			{
				var monsterData = Main.I.monsterTable.dic[stageData.bossId];

				var path = "Prefabs/Monster/Monster_" + monsterData.id;
				
			    // The monster prefab is loaded but not instantiated; only its character's sprite
			    // is copied into the UI image, which then takes the sprite's native size.
			    var source = (GameObject)Resources.Load(path);
			    normalBossImage.sprite = source.GetComponent<MonsterBase>().character.GetComponent<SpriteRenderer>().sprite;
				normalBossImage.SetNativeSize();

			    normalBoss.SetActive(true);
			}
			else
			{
				var bossData = Main.I.bossTable.dic[stageData.bossId];

				var path = "Prefabs/UI/Boss/UIBoss_" + bossData.iconId;
			    var source = (GameObject)Resources.Load(path);
			    
			    // The boss UI prefab, chosen by iconId, is instantiated into the slot and centred
			    // there with a zero anchored position.
			    _namedBossObject = Instantiate(source);
			    var rt = _namedBossObject.GetComponent<RectTransform>();
				rt.SetParent(namedBossSlot.transform);
				rt.anchoredPosition3D = Vector3.zero;

			    namedBoss.SetActive(true);
			}
        }
	}

	/// <summary>
	/// Rebuilds both count texts from the current user data, drawing counts of zero in red.
	/// </summary>
	public void UpdateValue()
	{
		var userStageData = Main.I.userInfo.userStageDataList.dic[stageId];
		
		var sweepTicketCount = Main.I.userInfo.GetItemCount(830000);		// 830000:소탕권

		// 일단 값 넣고 시작
		if(playCountRoot.activeSelf == true)
		{
			// Remaining plays are 3 minus the plays used, never below 0. One used shows 2/3, and
			// four used shows 0/3.
			var currentPlayCount = Mathf.Max(0, 3 - userStageData.playCount);
			playCountText.text = Main.I.stringTable.dic[638].text;
			if(currentPlayCount == 0)
			{
				playCountText.text += " : <color=red>" + currentPlayCount + "</color>/";
			}
			else
			{
				playCountText.text += " : " + currentPlayCount + "/";
			}
			playCountText.text += 3;
		
			// 사용가능 횟수가 없으면 초기화 버튼 띄우기
			if(userStageData.playCount >= 3)
			{
				initPlayCountButton.gameObject.SetActive(true);
			}
			else
			{
				initPlayCountButton.gameObject.SetActive(false);
			}
		}

		sweepTicketCountText.text = Main.I.stringTable.dic[604].text;
		if(sweepTicketCount == 0)
		{
			sweepTicketCountText.text += " : <color=red>" + sweepTicketCount + "</color>";
		}
		else
		{
			sweepTicketCountText.text += " : " + sweepTicketCount;
		}
	}
}
