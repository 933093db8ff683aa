/*
 * Plays the stage-clear result as a step sequence driven by Update. After one second the first
 * star appears, the HP gauge fills over one second and lights the other stars at thresholds, the
 * hero result icons animate, and then gold and diamond count up while reward icons appear one by
 * one through Invoke. Enable resets every counter, flag and button and restarts at step 0. Unlock
 * and level-up flags raised during the sequence are turned into popups, one at a time, whenever
 * neither popup dialog is open. Replay and exit both clear the stage manager and reload the Main
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageClearDlg : UIDialogBase
{
	public GameObject itemRewardIconPrefab;
	public GameObject heroResultIconGroup;
	public GameObject hpWindow;

	// 0:좌하단 별 인덱스 / 1:중앙 별 / 2:우상단 별
	public GameObject[] starIcon = new GameObject[3];

	public GameObject starGroup;

	public UIHeroResultIcon[] heroResultIcon = new UIHeroResultIcon[5];
	public ScrollRect itemListScrollRect;
	public Button replayButton;
	public Button exitButton;
	public Image hpGauge;
	public Text goldText;
	public Text diamondText;
	public Text noItemText;

	/// <summary>
	/// Tracks every reward icon created by SetItemRewardIcon so that DisableEndEvent can destroy
	/// them.
	/// </summary>
	private List<GameObject> _itemRewardIconList = new List<GameObject>();
	private float _currentHp;
	private int _currentGold;
	private int _currentDiamond;
	private int _itemListIndex;
	/// <summary>
	/// Pending-popup flags are raised in steps 1 and 3 and consumed at the end of Update, each
	/// cleared once its dialog opens.
	/// </summary>
	private bool _leaderLevelUpFlag;
	private bool _unlockEliteFlag;
	private bool _unlockSweepFlag;
	private bool _unlockSkillUpgradeFlag;
	private bool _unlockArenaFlag;
	private bool _unlockRuneEnhanceFlag;

	/// <summary>
	/// 0 first star, 1 HP gauge, 2 start hero animations, 3 wait for them, 4 currency count-up, 99
	/// idle (no case matches).
	/// </summary>
	private int _step;
	/// <summary>
	/// Seconds since the last SetStep; each step times itself from zero.
	/// </summary>
	private float _stepTime;

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		var gameUIManager = GameUIManager.I.GetComponent<StageUIManager>();
		_stepTime += Time.deltaTime;
		switch(_step)
		{
			case 0:
				// 0:좌하단 -> 1:중앙 -> 2:우상단
				if(_stepTime >= 1f)
				{
					starIcon[0].SetActive(true);
					SoundManager.I.PlaySound("Star");

					SetStep(1);
				}
				break;
			case 1:
				// HP fills linearly over one second; with hp 80, at 0.5s _currentHp is 40.
				var hpAnimationTime = 1f;
				var checkValue = _stepTime / hpAnimationTime;
				if(checkValue < 1f)
				{
					_currentHp = GameManager.I.userData.hp * checkValue;
				}
				else
				{
					var chapterData = Main.I.chapterTable.dic[Main.I.currentChapterId];
					var lastStageId = Main.I.stageTable.GetLastChapterStageId(Main.I.currentChapterId);
					var stageManager = GameManager.I.GetComponent<StageManager>();
					// Elite unlocks only when the last stage of a normal chapter is cleared with a
					// previous star count of 0.
					if(chapterData.type == ChapterType.NORMAL && stageManager.oldStar == 0 && lastStageId == Main.I.playStageId)
					{
						_unlockEliteFlag = true;
					}

					// Sweep unlocks when this clear reaches three stars and the previous count was
					// below three.
					if(stageManager.star == 3 && stageManager.oldStar < 3)
					{
						_unlockSweepFlag = true;
					}

					// Snap to the exact total so the gauge ends on the real value.
					_currentHp = GameManager.I.userData.hp;
					SetStep(2);
				}

				// Gauge is rounded to three decimals; hp 50 of maxHp 100 gives 0.5, which lights
				// the middle star (at or above 0.338) but not the right one (0.665).
				hpGauge.fillAmount = Util.Round(_currentHp / GameManager.I.userData.maxHp, 3);
				if(starIcon[1].activeSelf == false && hpGauge.fillAmount >= 0.338f)
				{
					starIcon[1].SetActive(true);
					SoundManager.I.PlaySound("Star");
				}

				if(starIcon[2].activeSelf == false && hpGauge.fillAmount >= 0.665f)
				{
					starIcon[2].SetActive(true);
					SoundManager.I.PlaySound("Star");
				}
				break;
			case 2:
				for(var i = 0; i < GameManager.I.userData.heroList.list.Count; i++)
				{
					// One icon animates per hero; icons past the hero count were blanked by Init()
					// in Enable.
					heroResultIcon[i].PlayAnimation();
				}
				SoundManager.I.PlaySound("ExpUp");		
				SetStep(3);
				break;
			case 3:
				var firstHeroResultIcon = heroResultIcon[0];
				// Progress waits only on the first icon's animation flag.
				if(firstHeroResultIcon.isAnimation == false)
				{
					// 리더 레벨 업 확인
					var oldLeaderLv = GameManager.I.userData.heroList.dic[(int)CharacterIndex.HERO].level;
					var userHeroData = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
					// A level-up is seen when GameManager's leader level is below Main's; from 4
					// to 11 sets skill upgrade and arena but not rune enhance.
					if(oldLeaderLv < userHeroData.level.value)
					{
						_leaderLevelUpFlag = true;
					
						if(oldLeaderLv < 5 && userHeroData.level.value >= 5)
						{
							_unlockSkillUpgradeFlag = true;
						}
					
						if(oldLeaderLv < 10 && userHeroData.level.value >= 10)
						{
							_unlockArenaFlag = true;
						}

						if(oldLeaderLv < 15 && userHeroData.level.value >= 15)
						{
							_unlockRuneEnhanceFlag = true;
						}
					}

					// Reward icons start half a second later and then schedule themselves.
					Invoke("SetItemRewardIcon", 0.5f);
					SoundManager.I.PlaySound("GoldUp");
					
					// Buttons become usable only now, and OnEscapeClick checks exitButton for the
					// same reason.
					replayButton.interactable = true;
					exitButton.interactable = true;
					SetStep(4);
				}	
				break;
			case 4:
				hpAnimationTime = 1f;
				checkValue = _stepTime / hpAnimationTime;
				if(checkValue < 1f)
				{
					// The int cast truncates; gold 1000 at 0.25s shows 250.
					_currentGold = (int)(GameManager.I.gold.value * checkValue);
					_currentDiamond = (int)(GameManager.I.diamond.value * checkValue);
				}
				else
				{
					_currentGold = GameManager.I.gold.value;
					_currentDiamond = GameManager.I.diamond.value;

					// Step 99 has no case, so the switch idles while the popup check below keeps
					// running.
					SetStep(99);
				}

				goldText.text = _currentGold.ToString("#,##0");
				diamondText.text = _currentDiamond.ToString("#,##0");
				break;
		}

		// At most one popup opens per frame, in the order elite, sweep, leader level-up, skill
		// upgrade, arena, rune enhance, each waiting until both dialogs are closed.
		if(gameUIManager.unlockDlg.IsActive() == false && gameUIManager.leaderLevelUpDlg.IsActive() == false)
		{
			if(_unlockEliteFlag)
			{
				gameUIManager.unlockDlg.Enable(true, UIUnlockDlg.Type.ELITE);
				_unlockEliteFlag = false;
			}
			else if(_unlockSweepFlag)
			{
				gameUIManager.unlockDlg.Enable(true, UIUnlockDlg.Type.SWEEP);
				_unlockSweepFlag = false;
			}
			else if(_leaderLevelUpFlag)
			{
				gameUIManager.leaderLevelUpDlg.Enable(true, GameManager.I.userData.heroList.dic[(int)CharacterIndex.HERO].level);
				_leaderLevelUpFlag = false;
			}
			else if(_unlockSkillUpgradeFlag)
			{
				gameUIManager.unlockDlg.Enable(true, UIUnlockDlg.Type.SKILL_UPGRADE);
				_unlockSkillUpgradeFlag = false;
			}
			else if(_unlockArenaFlag)
			{
				gameUIManager.unlockDlg.Enable(true, UIUnlockDlg.Type.ARENA);
				_unlockArenaFlag = false;
			}
			else if(_unlockRuneEnhanceFlag)
			{
				gameUIManager.unlockDlg.Enable(true, UIUnlockDlg.Type.RUNE_ENHANCE);
				_unlockRuneEnhanceFlag = false;
			}
		}
	}

	protected override void DisableEndEvent()
	{
		// Clearing on close lets the next Enable start with an empty list.
		for(var i = 0; i < _itemRewardIconList.Count; i++)
		{
			Destroy(_itemRewardIconList[i]);
		}
		_itemRewardIconList.Clear();
		base.DisableEndEvent();
	}

	public void OnReplayButtonClick()
	{
		var stageManager = GameManager.I.GetComponent<StageManager>();
		stageManager.Clear();
		Main.I.LoadLevelBridge("Main");
	}

	public void OnExitButtonClick()
	{
		var stageManager = GameManager.I.GetComponent<StageManager>();
		stageManager.Clear();
		Main.I.gameType = GameType.NONE;
		Main.I.LoadLevelBridge("Main");
	}

	protected override void OnEscapeClick()
	{
		// Escape is ignored until step 3 has enabled the buttons.
		if(exitButton.interactable == false)
		{
			return;
		}

		OnExitButtonClick();
	}

	private void OnShowItemInfoWindow(UIItemRewardIcon item_reward_icon)
	{
		var gameUIManager = GameUIManager.I.GetComponent<StageUIManager>();
		var infoWindow = gameUIManager.itemInfoWindow;
		infoWindow.Enable(true, item_reward_icon.itemIcon.itemId, true);
		// Shows the info window 50 units above the pressed icon.
		infoWindow.transform.position = item_reward_icon.transform.position + new Vector3(0f, 50f);
	}

	private void OnHideItemInfoWindow(UIItemRewardIcon item_reward_icon)
	{
		var gameUIManager = GameUIManager.I.GetComponent<StageUIManager>();
		var infoWindow = gameUIManager.itemInfoWindow;
		infoWindow.Enable(false);
	}

	#region DialogOverride

	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
		
		if(enable_)
		{
			for(var i = 0; i < heroResultIcon.Length; i++)
			{
				if(i < GameManager.I.userData.heroList.list.Count)
				{
					var heroData = GameManager.I.userData.heroList.list[i];
					// Every hero is given the same stageExp.
					var gainExp = StageManager.stageExp;
					heroResultIcon[i].Init(heroData.id, heroData.level, heroData.exp, gainExp);
				}
				else
				{
					heroResultIcon[i].Init();
				}
			}

			replayButton.interactable = false;
			exitButton.interactable = false;
			hpGauge.fillAmount = 0f;
			goldText.text = "0";
			diamondText.text = "0";
			// The "no item" text looks only at the item list, not at gained potions.
			noItemText.gameObject.SetActive(GameManager.I.itemList.list.Count == 0);

			_currentHp = 0;
			_currentGold = 0;
			_currentDiamond = 0;
			_itemListIndex = 0;

			_leaderLevelUpFlag = false;
			_unlockEliteFlag = false;
			_unlockSweepFlag = false;
			_unlockSkillUpgradeFlag = false;
			_unlockArenaFlag = false;
			_unlockRuneEnhanceFlag = false;

			// Restart at step 0, which waits one second before the first star.
			SetStep(0);
       	}
	}

	#endregion

	private void SetItemRewardIcon()
	{
		// With an empty list the first call creates no icon but still advances the index.
		if(_itemListIndex < GameManager.I.itemList.list.Count)
		{
			var itemData = GameManager.I.itemList.list[_itemListIndex];
		
		    var go = Instantiate(itemRewardIconPrefab);
		    var rt = go.GetComponent<RectTransform>();
			rt.SetParent(itemListScrollRect.content);
			rt.localScale = Vector3.one;
		    var comp = go.GetComponent<UIItemRewardIcon>();
		    comp.SetItem(itemData.id, itemData.count, OnShowItemInfoWindow, OnHideItemInfoWindow);
		    comp.AnimationPlay(); 
		    _itemRewardIconList.Add(go);
        }
        _itemListIndex++;
        
        // 아이템 보상
		if(_itemListIndex < GameManager.I.itemList.list.Count)
        {
        	Invoke("SetItemRewardIcon", 0.2f);
        }
        else if(GameManager.I.gainPotion.value > 0)
        {
            // 포션
            var go = Instantiate(itemRewardIconPrefab);
            var rt = go.GetComponent<RectTransform>();
			rt.SetParent(itemListScrollRect.content);
			rt.localScale = Vector3.one;
		    var comp = go.GetComponent<UIItemRewardIcon>();
		    // The potion entry uses a fixed item id with the gained potion count.
		    comp.SetItem(800000, GameManager.I.gainPotion.value, OnShowItemInfoWindow, OnHideItemInfoWindow);
		    comp.AnimationPlay(); 
		    _itemRewardIconList.Add(go);
        }  
	}

	/// <summary>
	/// Resetting _stepTime is what lets each step measure its own elapsed time.
	/// </summary>
	public void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0f;
	}
}
