/*
 * Runs three separate step-by-step tutorials (basic, level and hero hire) as state machines that
 * poll every frame. Their current step numbers are stored in Main.I.userInfo.clientOption. Each
 * Update adds the frame time to a shared step timer, then runs the three switch methods in a fixed
 * order. A case waits for some game or UI condition; when it holds, the case moves a pointer
 * finger, locks or unlocks registered UI controls, may pause the game or open a message, and
 * writes the next step number. Steps that open a message keep their number until the message
 * callback stores the next one, and the tutorialMessage.IsActive guard stops the same message from
 * reopening every frame meanwhile. Some steps send the whole client option to the server through
 * NetworkManager, and many sections end by calling MainManager.I.SetStep(1).
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reached through I, which finds this component by object name or creates one. Every string-keyed
/// lock and finger call goes through selectableInfoDic, which Awake builds from selectableInfoList,
/// so that list must be filled before Awake runs.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// One message box is shared by all three tutorials. Its IsActive state is the guard most steps
	/// check before opening a new message, and its Enable calls take the callback that advances the
	/// step.
	/// </summary>
	public UITutorialMessage tutorialMessage;	// 튜토리얼 메시지 박스
	/// <summary>
	/// World-space pointer that EnableFinger places on scene objects: stage icons, drop objects,
	/// boss skill objects and ghosts.
	/// </summary>
	public GameObject tutorialFinger;			// 튜토리얼 손가락 모양
	/// <summary>
	/// Pointer for UI elements, placed by the two EnableUIFinger overloads. Step 211 turns off its
	/// Animator, and the next EnableUIFinger(true, ...) call turns it back on.
	/// </summary>
	public GameObject uiTutorialFinger;			// UI 튜토리얼 손가락 모양

	//-------------------------------------------------------------------------------------------------------
	
	GameObject _fingerTargetObject = null;			// 손가락 대상 오브젝트

	/// <summary>
	/// Seconds since the last reset. Only steps 10 and 601 reset it. Steps 11 and 602 then wait
	/// until it reaches 1.5 and 0.5 seconds.
	/// </summary>
	float _stepTime = 0;							// 스텝별 누적 시간

	//-------------------------------------------------------------------------------------------------------
	
	private static TutorialManager _instance;

	/// <summary>
	/// 싱글톤 Getter
	/// </summary>
	public static TutorialManager I
	{
		// Every read calls GetInstance, so each access runs a fresh GameObject.Find instead of
		// returning the cached field.
		get
		{
			return GetInstance();
		}
	}

	static TutorialManager GetInstance()
	{
		// Matches only an active object with exactly this name. If that object has no
		// TutorialManager component, GetComponent returns null and so does I.
		GameObject obj = GameObject.Find("TutorialManager");
		if(obj != null)
		{
			_instance = obj.GetComponent<TutorialManager>();
		}
		else
		{
			// When no object has this name, a new empty GameObject with a fresh TutorialManager is
			// created. Its inspector fields (message box, fingers and selectable list) then start
			// unset.
			_instance = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		}

		return _instance;
	}

	/// <summary>
	/// One registered control. name is the key that every string-based EnableSelectable and
	/// EnableUIFinger call looks up. interactable chooses how the control is locked: true toggles
	/// Selectable.interactable, false toggles the component's enabled flag.
	/// </summary>
	[System.Serializable]
	public class SelectableInfo
	{
		public string name;
		public Selectable selectable;
		public bool interactable;
	}
	/// <summary>
	/// HideInInspector hides the list in the default inspector but keeps it serialized, so entries
	/// saved on the scene object are still loaded.
	/// </summary>
	[HideInInspector]
	public List<SelectableInfo> selectableInfoList = new List<SelectableInfo>();
	/// <summary>
	/// Name index over selectableInfoList, built once in Awake. Entries added to the list later are
	/// not indexed, and any string lookup for an unknown name throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, SelectableInfo> selectableInfoDic = new Dictionary<string, SelectableInfo>();


	void Awake()
	{
		// Dictionary.Add throws ArgumentException on a repeated name, so every name in the list
		// must be unique. A duplicate stops the loop and leaves the later entries out of the
		// dictionary.
		for(int i = 0; i < selectableInfoList.Count; ++i)
		{
			selectableInfoDic.Add(selectableInfoList[i].name, selectableInfoList[i]);
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Added before the tutorial checks so that steps 11 and 602 see this frame's time.
		_stepTime += Time.deltaTime;			// 스텝 시간 누적

		// The three tutorials run in this order every frame, and each reads only its own step
		// field. If more than one step field holds a value with a case, all of them can act in the
		// same frame.
		Update_BasicTutorial();					// 기본 튜토리얼 업데이트
		Update_LevelTutorial();					// 금지서 레벨 튜토리얼 업데이트
		Update_HeroHireTutorial();				// 영웅 고용 튜토리얼 업데이트
	}

	void OnDestroy ()
	{
		_instance = null;
	}

	/// <summary>
	/// 기본 튜토리얼 업데이트
	/// </summary>
	void Update_BasicTutorial()
	{
		// Step numbers fall into blocks: 1-20 the first stage, 101-111 the shop, 201-215 team
		// selection and the boss skill, 301-306 quests, 401-408 rune equipping, 501-503 and
		// 601-604 boss encounters. A value with no case here, such as 5, 100 or 200, leaves the
		// step unchanged.
		switch(Main.I.userInfo.clientOption.basicTutorialStep)
		{
		case 1:		// 스테이지 선택
			// The message opens with a null callback, so the step is set to 2 right away. Step 2
			// then waits for the message to close.
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;											// ESCAPE 버튼 사용 여부
				// Locks every registered control. Later steps re-enable single controls by name,
				// so only the one the finger points at becomes usable.
				EnableSelectable(false);
				string[] messages = new string[2];
				messages[0] = Main.I.stringTable.dic[400030].text;
				messages[1] = Main.I.stringTable.dic[400000].text;
				tutorialMessage.Enable(true, messages, null, 0);
				Main.I.userInfo.clientOption.basicTutorialStep = 2;
			}
			break;
		case 2:
			if(tutorialMessage.IsActive() == false)
			{
				// Points the world finger at the map stage icon keyed 700000. The stage info
				// dialog opening is what moves the flow to step 4.
				EnableFinger(true, MainManager.I.mainMap.chapter.stageIconList.dic[700000].gameObject);
				Main.I.userInfo.clientOption.basicTutorialStep = 3;
			}
			break;
		case 3:
			// Waits for the dialog to be open and finished animating before placing the UI finger,
			// so the finger lands on the button's final position. While the dialog is still
			// animating, the step stays 3 and the world finger stays hidden.
			if(MainUIManager.I.stageInfoDlg.IsActive() == true)
			{
				EnableFinger(false, null);
				if(MainUIManager.I.stageInfoDlg.isAnimation == false)
				{
					EnableUIFinger(true, "StageInfoDlg_NextButton");
					EnableSelectable(true, "StageInfoDlg_NextButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 4;
				}
			}
			break;
		case 4:
			if(MainUIManager.I.stageStartDlg.IsActive() == true)
			{
				// Hides the UI finger left over from step 3 as soon as the start dialog opens. It
				// reappears on the start button once the dialog stops animating. Step 5 has no
				// case in this method.
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.stageStartDlg.isAnimation == false)
				{
					EnableUIFinger(true, "StageStartDlg_StartButton");
					EnableSelectable(true, "StageStartDlg_StartButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 5;
				}
			}
			break;
		case 6:		// 달리기
			// Fires once the leader's world x passes 640. The step stays 6 until the callback
			// unpauses and stores the next value, and on the frames in between only the IsActive
			// guard stops the message from reopening.
			Vector3 leaderPos = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			if(leaderPos.x > 640f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				string[] messages = new string[2];
				messages[0] = Main.I.stringTable.dic[400001].text;
				messages[1] = Main.I.stringTable.dic[400002].text;
				// The last argument, 7, is the step the callback is expected to store through
				// value_.
				tutorialMessage.Enable(true, messages,
				                       (int value_) => { GameManager.I.Pause(false); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       7);
			}
			break;
		case 7:		// 구덩이
			Vector3 leaderPos2 = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			if(leaderPos2.x > 2280f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				// Same pattern at x 2280, but this callback shows a text balloon instead of
				// unpausing. The game therefore stays paused into step 8, where a touch resumes
				// it.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400003].text,
				                       (int value_) =>
				                             { GameUIManager.I.GetComponent<StageUIManager>().textBaloon.Enable(true, Main.I.stringTable.dic[400004].text, 0);
												Main.I.userInfo.clientOption.basicTutorialStep = value_;
											},
				                       8);
			}
			break;
		case 8:
			// Refreshes GameManager.touchInfoList for this frame before the list is scanned. Steps
			// 13, 15, 17, 212, 502 and 603 do the same.
			GameManager.I.LateUpdate_TouchInfo();
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				TouchInfo ti = GameManager.I.touchInfoList[i];
				if(ti.collider.gameObject == GameManager.I.GetComponent<StageManager>().touchRect.gameObject )
				{
					// Touching the touch rectangle fires the leader's TouchAttack directly,
					// unpauses the game, hides the balloon and turns on enableTouchAttack. Nothing
					// in this class turns it off again.
					GameManager.I.userData.leader.GetComponent<Hero_10000>().TouchAttack();
					GameManager.I.Pause(false);
					GameManager.I.GetComponent<StageManager>().touchRect.enableTouchAttack = true;
					GameUIManager.I.GetComponent<StageUIManager>().textBaloon.Enable(false);
					Main.I.userInfo.clientOption.basicTutorialStep = 9;
					break;
				}
			}
			break;
		case 9:			// 자동 사냥
			Vector3 leaderPos3 = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			// At x 3480 the callback points at SkillButton1 and unlocks it but does not unpause.
			// Step 10 unpauses only after the skill has started.
			if(leaderPos3.x > 3480f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400005].text, 
				                       (int value_) => { EnableUIFinger(true, "SkillButton1"); EnableSelectable(true, "SkillButton1"); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       10);
			}
			break;
		case 10:		// 스킬 버튼 누르기
			if(GameManager.I.userData.leader.isSkill == true)
			{
				EnableUIFinger(false, string.Empty);
				GameManager.I.Pause(false);
				Main.I.userInfo.clientOption.basicTutorialStep = 11;
				// Reset at the moment the skill begins, so step 11 waits at least 1.5 seconds from
				// here.
				_stepTime = 0;
			}
			break;
		case 11:		// 스킬 버튼 누르고 나서 pause 해제
			// All three conditions must hold: the skill has ended, at least 1.5 seconds have
			// passed since step 10, and no message is open. The callback also unlocks
			// AutoSkillButton.
			if(GameManager.I.userData.leader.isSkill == false && _stepTime >= 1.5f &&
			   tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400006].text, 
				                       (int value_) => { GameManager.I.Pause(false); EnableSelectable(true, "AutoSkillButton"); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       12);
			}
			break;
		case 12:
			Vector3 leaderPos4 = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			if(leaderPos4.x > 4780f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				// At x 4780 the callback finds the drop object by its clone name, points the world
				// finger at it and enables its drop. That object must exist and be active in the
				// scene when the message closes.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400007].text, 
				                       (int value_) => { _fingerTargetObject = GameObject.Find("Object_60000(Clone)"); EnableFinger(true, _fingerTargetObject); _fingerTargetObject.GetComponent<ItemDropObject>().SetEnableDrop(true); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       13);
			}
			break;
		case 13:
			GameManager.I.LateUpdate_TouchInfo();
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				TouchInfo ti = GameManager.I.touchInfoList[i];
				// The game stays paused until a touched collider belongs to exactly the object
				// saved in _fingerTargetObject.
				if(ti.collider.gameObject == _fingerTargetObject)
				{
					GameManager.I.Pause(false);
					EnableFinger(false, null);
					Main.I.userInfo.clientOption.basicTutorialStep = 14;
					break;
				}
			}
			break;
		case 14:
			Vector3 leaderPos5 = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			if(leaderPos5.x > 5780f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				// The callback adds 100 to the finger's y after EnableFinger has placed it on the
				// target, so for this object the finger sits 100 units higher than for the other
				// drops.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400008].text,
				                       (int value_) => { _fingerTargetObject = GameObject.Find("Object_60002(Clone)"); EnableFinger(true, _fingerTargetObject); tutorialFinger.transform.position += new Vector3(0, 100f, 0); _fingerTargetObject.GetComponent<ItemDropObject>().SetEnableDrop(true); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       15);
			}
			break;
		case 15:
			GameManager.I.LateUpdate_TouchInfo();
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				TouchInfo ti = GameManager.I.touchInfoList[i];
				if(ti.collider.gameObject == _fingerTargetObject)
				{
					GameManager.I.Pause(false);
					EnableFinger(false, null);
					Main.I.userInfo.clientOption.basicTutorialStep = 16;
					break;
				}
			}
			break;
		case 16:
			Vector3 leaderPos6 = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			if(leaderPos6.x > 6580f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				string[] messages = new string[2];
				messages[0] = Main.I.stringTable.dic[400009].text;
				messages[1] = Main.I.stringTable.dic[400010].text;
				tutorialMessage.Enable(true, messages,
				                       (int value_) => { _fingerTargetObject = GameObject.Find("Object_60001(Clone)"); EnableFinger(true, _fingerTargetObject); _fingerTargetObject.GetComponent<ItemDropObject>().SetEnableDrop(true); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       17);
			}
			break;
		case 17:
			GameManager.I.LateUpdate_TouchInfo();
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				TouchInfo ti = GameManager.I.touchInfoList[i];
				if(ti.collider.gameObject == _fingerTargetObject)
				{
					GameManager.I.Pause(false);
					EnableFinger(false, null);
					Main.I.userInfo.clientOption.basicTutorialStep = 18;
					break;
				}
			}
			break;
		case 18:			// 포션
			Vector3 leaderPos7 = GameManager.I.GetComponent<StageManager>().userData.leader.transform.position;
			// At x 10780 the callback locks every control and then unlocks only PotionButton. This
			// also relocks SkillButton1 and AutoSkillButton, which step 19 unlocks again.
			if(leaderPos7.x > 10780f && tutorialMessage.IsActive() == false)
			{
				GameManager.I.Pause(true);					// pause
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400011].text, 
				                       (int value_) => { EnableUIFinger(true, "PotionButton"); EnableSelectable(false); EnableSelectable(true, "PotionButton"); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       19);
			}
			break;
		case 19:		// 포션 사용, 기본 튜토리얼 종료
			// Continues when the potion-use counter is above zero or HP is already at maximum. The
			// second case lets the flow move on when there is nothing to heal.
			if(GameManager.I.usePotion.value > 0 || GameManager.I.userData.hp == GameManager.I.userData.maxHp)
			{
				GameManager.I.Pause(false);
				EnableUIFinger(false, string.Empty);
				EnableSelectable(true, "SkillButton1");
				EnableSelectable(true, "AutoSkillButton");
				Main.I.userInfo.clientOption.basicTutorialStep = 20;
			}
			break;
		case 20:
			// Requires the clear dialog to be open and its exit button already interactable. The
			// dictionary lookup also requires StageClearDlg_ExitButton to be registered.
			if(GameUIManager.I.GetComponent<StageUIManager>().stageClearDlg.IsActive() &&
			   selectableInfoDic["StageClearDlg_ExitButton"].selectable.interactable == true)
			{
				EnableUIFinger(true, "StageClearDlg_ExitButton");
				EnableSelectable(false);
				EnableSelectable(true, "StageClearDlg_ExitButton");
				// 100 is both the local value and the value sent to the server. It has no case
				// here, so this section ends at this point.
				Main.I.userInfo.clientOption.basicTutorialStep = 100;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
			}
			break;

		case 101:		// 금지 획득
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;											// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				// Turns off play on stage icons 700000 and 700010 for the shop section. Steps 201,
				// 301 and 401 do the same again, and the callback in step 408 turns them back on.
				MainManager.I.mainMap.chapter.stageIconList.dic[700000].SetEnablePlay(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700010].SetEnablePlay(false);
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400012].text, 
				                       (int value_) => { EnableUIFinger(true, "ShopButton"); EnableSelectable(true, "ShopButton"); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       102);
			}
			break;
		case 102:		// 상점 버튼
			if(MainUIManager.I.shopDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.shopDlg.isAnimation == false && tutorialMessage.IsActive() == false)
				{
					// The callback branches on tutorialNormalTreasureFlag. When it is 0, the
					// finger moves to the normal treasure buy button and the step goes to 103.
					// Otherwise the step jumps straight to 106, skipping the normal purchase steps
					// 103-105.
					tutorialMessage.Enable(true, Main.I.stringTable.dic[400013].text, 
					                       (int value_) => { if(Main.I.userInfo.tutorialNormalTreasureFlag == 0) { EnableUIFinger(true, "ShopDlg_NormalTreasureBuyButton"); EnableSelectable(true, "ShopDlg_NormalTreasureBuyButton"); Main.I.userInfo.clientOption.basicTutorialStep = value_; } else { Main.I.userInfo.clientOption.basicTutorialStep = 106; }},
					                       103);
				}
			}
			break;
		case 103:
			// Steps 103-110 follow one pattern: wait for a dialog to open or close and stop
			// animating, move the UI finger, unlock only the next button, and relock the button
			// just used.
			if(MainUIManager.I.heroTreasureDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroTreasureDlg.isAnimation == false)
				{
					EnableUIFinger(true, "HeroTreasuerDlg_BuyButton");
					EnableSelectable(true, "HeroTreasuerDlg_BuyButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 104;
				}
			}
			break;
		case 104:
			if(MainUIManager.I.newHeroDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.newHeroDlg.isAnimation == false)
				{
					EnableUIFinger(true, "NewHeroDlg_OkButton");
					EnableSelectable(true, "NewHeroDlg_OkButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 105;
				}
			}
			break;
		case 105:
			// Runs once the new hero dialog has closed. The finger then returns to the treasure
			// dialog's close button.
			if(MainUIManager.I.newHeroDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.newHeroDlg.isAnimation == false)
				{
					EnableUIFinger(true, "HeroTreasuerDlg_CloseButton");
					EnableSelectable(false, "HeroTreasuerDlg_BuyButton");
					EnableSelectable(true, "HeroTreasuerDlg_CloseButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 106;
				}
			}
			break;
		case 106:
			if(MainUIManager.I.heroTreasureDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroTreasureDlg.isAnimation == false)
				{
					EnableUIFinger(true, "ShopDlg_PremiumTreasureBuyButton");
					EnableSelectable(false, "ShopDlg_NormalTreasureBuyButton");
					EnableSelectable(true, "ShopDlg_PremiumTreasureBuyButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 107;
				}
			}
			break;
		case 107:
			if(MainUIManager.I.heroTreasureDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroTreasureDlg.isAnimation == false)
				{
					EnableUIFinger(true, "HeroTreasuerDlg_BuyButton");
					EnableSelectable(false, "HeroTreasuerDlg_CloseButton");
					EnableSelectable(true, "HeroTreasuerDlg_BuyButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 108;
				}
			}
			break;
		case 108:
			if(MainUIManager.I.newHeroDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.newHeroDlg.isAnimation == false)
				{
					EnableUIFinger(true, "NewHeroDlg_OkButton");
					EnableSelectable(true, "NewHeroDlg_OkButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 109;
				}
			}
			break;
		case 109:
			if(MainUIManager.I.newHeroDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.newHeroDlg.isAnimation == false)
				{
					EnableUIFinger(true, "HeroTreasuerDlg_CloseButton");
					EnableSelectable(false, "HeroTreasuerDlg_BuyButton");
					EnableSelectable(true, "HeroTreasuerDlg_CloseButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 110;
				}
			}
			break;
		case 110:
			if(MainUIManager.I.heroTreasureDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroTreasureDlg.isAnimation == false)
				{
					EnableUIFinger(true, "ShopDlg_CloseButton");
					EnableSelectable(false, "ShopDlg_PremiumTreasureBuyButton");
					EnableSelectable(true, "ShopDlg_CloseButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 111;
				}
			}
			break;
		case 111:
			if(MainUIManager.I.shopDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.shopDlg.isAnimation == false)
				{
					// Locks everything, then sets 200 both locally and in the saved option before
					// returning to main step 1. Step 201 is the next value with a case in this
					// block.
					EnableSelectable(false);
					Main.I.userInfo.clientOption.basicTutorialStep = 200;			// 전투 들어가기 전단계로 이동
					NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
					MainManager.I.SetStep(1);
				}
			}
			break;

		case 201:
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;											// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				// Uses the same lock as 101 and then adds the message. The callback unlocks only
				// icon 700010 and points the world finger at it.
				MainManager.I.mainMap.chapter.stageIconList.dic[700000].SetEnablePlay(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700010].SetEnablePlay(false);
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400014].text, 
				                       (int value_) => { MainManager.I.mainMap.chapter.stageIconList.dic[700010].SetEnablePlay(true); EnableFinger(true, MainManager.I.mainMap.chapter.stageIconList.dic[700010].gameObject); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       202);
			}
			break;
		case 202:
			if(MainUIManager.I.stageInfoDlg.IsActive() == true)
			{
				EnableFinger(false, null);
				if(MainUIManager.I.stageInfoDlg.isAnimation == false)
				{
					EnableUIFinger(true, "StageInfoDlg_NextButton");
					EnableSelectable(true, "StageInfoDlg_NextButton");
					// This is the user's stored team list, changed in place before the start
					// dialog is built.
					List<int> selectHeroId = Main.I.userInfo.userStageInfo.selectHeroId;
					// The cascade trims the list from the end down to one entry when it starts
					// with 2 to 5 entries. For example, with 4 entries it removes index 3, then 2,
					// then 1, leaving 1. Lists of 0, 1 or more than 5 entries are left as they
					// are.
					if(selectHeroId.Count == 5) selectHeroId.RemoveAt(4);
					if(selectHeroId.Count == 4) selectHeroId.RemoveAt(3);
					if(selectHeroId.Count == 3) selectHeroId.RemoveAt(2);
					if(selectHeroId.Count == 2) selectHeroId.RemoveAt(1);
					Main.I.userInfo.clientOption.basicTutorialStep = 203;
				}
			}
			break;
		case 203:
			if(MainUIManager.I.stageStartDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.stageStartDlg.isAnimation == false && tutorialMessage.IsActive() == false)
				{
					// The callback points at heroIconList[1], turns off the hero list scroll rect,
					// and leaves only icon 1's button enabled. Icon 2 stays disabled until step
					// 204.
					tutorialMessage.Enable(true, Main.I.stringTable.dic[400015].text, 
					                       (int value_) => { EnableUIFinger(true, MainUIManager.I.stageStartDlg.heroIconList[1].gameObject); MainUIManager.I.stageStartDlg.heroInfoListScrollRect.enabled = false; MainUIManager.I.stageStartDlg.heroIconList[1].button.enabled = true; MainUIManager.I.stageStartDlg.heroIconList[2].button.enabled = false; Main.I.userInfo.clientOption.basicTutorialStep = value_; },
					                       204);
				}
			}
			break;
		case 204:
			// Because step 202 left one selected hero, a count of 2 means the pointed icon was
			// picked. Its entry in the selected list then gets its button disabled, and icon 2
			// becomes the only enabled icon.
			if(MainUIManager.I.stageStartDlg.selectHeroIconList.Count == 2)
			{
				EnableUIFinger(true, MainUIManager.I.stageStartDlg.heroIconList[2].gameObject);
				MainUIManager.I.stageStartDlg.heroIconList[1].button.enabled = false;
				MainUIManager.I.stageStartDlg.heroIconList[2].button.enabled = true;
				MainUIManager.I.stageStartDlg.selectHeroIconList[1].button.enabled = false;
				Main.I.userInfo.clientOption.basicTutorialStep = 205;
			}
			break;
		case 205:
			if(MainUIManager.I.stageStartDlg.selectHeroIconList.Count == 3)
			{
				EnableUIFinger(true, "StageStartDlg_StartButton");
				EnableSelectable(true, "StageStartDlg_StartButton");
				MainUIManager.I.stageStartDlg.heroIconList[1].button.enabled = false;
				MainUIManager.I.stageStartDlg.heroIconList[2].button.enabled = false;
				MainUIManager.I.stageStartDlg.selectHeroIconList[1].button.enabled = false;
				MainUIManager.I.stageStartDlg.selectHeroIconList[2].button.enabled = false;
				Main.I.userInfo.clientOption.basicTutorialStep = 206;
			}
			break;
		case 210:
			// Runs in a single frame with no condition: it restores the escape key, locks the
			// restart and exit buttons, and moves on to 211.
			EscapeKeyProcess.enableEscapeKey = true;
			EnableSelectable(false, "RestartButton");
			EnableSelectable(false, "ExitButton");
			Main.I.userInfo.clientOption.basicTutorialStep = 211;
			break;
		case 211:
			// Waits until the boss is created and the progress bar's boss skill object is showing.
			// It then pauses, locks all controls and opens three messages.
			if(GameManager.I.GetComponent<StageManager>().isCreateBoss == true)
			{
				if(GameUIManager.I.GetComponent<StageUIManager>().gameProgressBar.bossSkillObject.activeSelf == true)
				{
					if(tutorialMessage.IsActive() == false)
					{
						GameUIManager.I.touchSign.gameObject.SetActive(false);
						GameManager.I.Pause(true);					// pause
						EnableSelectable(false);
						EnableUIFinger(true, GameUIManager.I.GetComponent<StageUIManager>().gameProgressBar.bossSkillLimitTime.gameObject);
						// Turning off the Animator holds the UI finger still on the limit-time
						// display. The next EnableUIFinger(true, ...) turns the Animator back on.
						uiTutorialFinger.GetComponent<Animator>().enabled = false;
						string[] messages = new string[3];
						messages[0] = Main.I.stringTable.dic[400016].text;
						messages[1] = Main.I.stringTable.dic[400017].text;
						messages[2] = Main.I.stringTable.dic[400018].text;
						// The callback takes skillObject from the nearMonster's
						// BossBase_StrokeAttack as the touch target and swaps the UI finger for
						// the world finger.
						tutorialMessage.Enable(true, messages,
						                       (int value_) => { BossBase_StrokeAttack boss = GameManager.I.GetComponent<StageManager>().nearMonster.GetComponent<BossBase_StrokeAttack>(); _fingerTargetObject = boss.skillObject; EnableUIFinger(false, string.Empty); EnableFinger(true, _fingerTargetObject); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
						                       212);
					}
				}
				else if(GameManager.I.gameState != GameManager.GameState.PLAY)
				{
					// If the boss exists but its skill object never showed and the game has left
					// PLAY, the step jumps to 212 without setting a new target.
					Main.I.userInfo.clientOption.basicTutorialStep = 212;
				}
			}
			break;
		case 212:
			GameManager.I.LateUpdate_TouchInfo();
			// On a touch of the target, the game unpauses and all controls unlock, and then
			// restart and exit are relocked so they stay unusable during the fight.
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				TouchInfo ti = GameManager.I.touchInfoList[i];
				if(ti.collider.gameObject == _fingerTargetObject)
				{
					GameManager.I.Pause(false);
					EnableSelectable(true);
					EnableSelectable(false, "RestartButton");
					EnableSelectable(false, "ExitButton");
					EnableFinger(false, null);
					Main.I.userInfo.clientOption.basicTutorialStep = 213;
				}
			}
			break;
		case 213:
			// Branches on how the fight ended: VICTORY saves progress through step 214, and LOSE
			// goes to step 215.
			if(GameManager.I.gameState == GameManager.GameState.VICTORY)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 214;
			}
			else if(GameManager.I.gameState == GameManager.GameState.LOSE)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 215;
			}
			break;
		case 214:
			if(GameUIManager.I.GetComponent<StageUIManager>().stageClearDlg.IsActive() &&
			   selectableInfoDic["StageClearDlg_ExitButton"].selectable.interactable == true)
			{
				EnableUIFinger(true, "StageClearDlg_ExitButton");
				EnableSelectable(false);
				EnableSelectable(true, "StageClearDlg_ExitButton");
				Main.I.userInfo.clientOption.basicTutorialStep = 300;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
			}
			break;
		case 215:
			if(GameUIManager.I.GetComponent<StageUIManager>().stageFailDlg.IsActive() == true &&
			   GameUIManager.I.GetComponent<StageUIManager>().stageFailDlg.isAnimation == false)
			{
				EnableUIFinger(true, "StageFailDlg_ExitButton");
				EnableSelectable(false);
				EnableSelectable(true, "StageFailDlg_ExitButton");
				// After a loss the step returns to 200 locally only; the server keeps the last
				// value it was sent. Nothing here handles 200, so this block waits until the step
				// changes again.
				Main.I.userInfo.clientOption.basicTutorialStep = 200;
			}
			break;

		case 301:
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;										// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700000].SetEnablePlay(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700010].SetEnablePlay(false);
				// Also turns off stage icon 700020 for the quest section.
				MainManager.I.mainMap.chapter.stageIconList.dic[700020].SetEnablePlay(false);
				// The callback clears the static accept flags on UIDailyMissionBox and UIQuestBox,
				// which step 306 sets back to true.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400019].text, 
				                       (int value_) => { EnableUIFinger(true, "QuestButton"); EnableSelectable(true, "QuestButton"); UIDailyMissionBox.enableAccept = false; UIQuestBox.enableAccept = false; Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       302);
			}
			break;
		case 302:
			if(MainUIManager.I.questDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.questDlg.isAnimation == false)
				{
					EnableUIFinger(true, "QuestDlg_QuestToggle");
					EnableSelectable(true, "QuestDlg_QuestToggle");
					MainUIManager.I.questDlg.dailyMission.dailyMissionBoxScrollRect.enabled = false;
					MainUIManager.I.questDlg.quest.questBoxScrollRect.enabled = false;
					Main.I.userInfo.clientOption.basicTutorialStep = 303;
				}
			}
			break;
		case 303:
			// Waits until the quest tab is showing and there is one quest box per user quest
			// entry. This ensures the NORMAL_STAGE_CLEAR box exists before the dictionary lookup.
			if(MainUIManager.I.questDlg.currentTab == UIQuestDlg.Tab.QUEST && MainUIManager.I.questDlg.quest.questBoxList.list.Count == Main.I.userInfo.userQuestDataList.list.Count)
			{
				MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.NORMAL_STAGE_CLEAR].acceptButton.enabled = true;
				EnableUIFinger(true, MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.NORMAL_STAGE_CLEAR].acceptButton.gameObject);
				Main.I.userInfo.clientOption.basicTutorialStep = 304;
			}
			break;
		case 304:
			// Advances once IsComplete on that quest's data returns false. Until then, the else
			// branch re-enables the accept button on any frame where it has been disabled.
			if(Main.I.userInfo.userQuestDataList.dic[QuestType.NORMAL_STAGE_CLEAR].IsComplete() == false)
			{
				EnableUIFinger(false, string.Empty);
				// The server is sent 400 while the running client continues with 305 and 306. Step
				// 306 sets 400 locally when the quest dialog closes, so the saved value and the
				// final local value match.
				Main.I.userInfo.clientOption.basicTutorialStep = 400;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
				Main.I.userInfo.clientOption.basicTutorialStep = 305;
			}
			else if(MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.NORMAL_STAGE_CLEAR].acceptButton.enabled == false)
			{
				MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.NORMAL_STAGE_CLEAR].acceptButton.enabled = true;
			}
			break;
		case 305:
			// Waits until the reward dialog is closed and no longer animating before pointing at
			// the quest dialog's close button.
			if(MainUIManager.I.rewardDlg.IsActive() == false && MainUIManager.I.rewardDlg.isAnimation == false)
			{
				EnableUIFinger(true, "QuestDlg_CloseButton");
				EnableSelectable(true, "QuestDlg_CloseButton");
				Main.I.userInfo.clientOption.basicTutorialStep = 306;
			}
			break;
		case 306:
			if(MainUIManager.I.questDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.questDlg.isAnimation == false)
				{
					// Restores the accept flags and the two scroll rects that steps 301-302 turned
					// off. It then locks all controls and returns to main step 1.
					UIDailyMissionBox.enableAccept = true;
					UIQuestBox.enableAccept = true;
					MainUIManager.I.questDlg.dailyMission.dailyMissionBoxScrollRect.enabled = true;
					MainUIManager.I.questDlg.quest.questBoxScrollRect.enabled = true;
					EnableSelectable(false);
					Main.I.userInfo.clientOption.basicTutorialStep = 400;
					MainManager.I.SetStep(1);
				}
			}
			break;
		
		//------------------------------------------------------------------------------------------
		//				이지스 튜토리얼
		//------------------------------------------------------------------------------------------
		case 401:	// 이동 스크롤 보석 튜토리얼
			// Uses the same map lock as 301, including icon 700020. The callback turns off the
			// hero list scroll rect and the static UIHeroInfoBox.enableButton, both restored in
			// step 408.
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;										// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700000].SetEnablePlay(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700010].SetEnablePlay(false);
				MainManager.I.mainMap.chapter.stageIconList.dic[700020].SetEnablePlay(false);
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400020].text, 
				                       (int value_) => { EnableUIFinger(true, "HeroButton"); EnableSelectable(true, "HeroButton"); MainUIManager.I.heroListDlg.heroInfoListScrollRect.enabled = false; UIHeroInfoBox.enableButton = false; Main.I.userInfo.clientOption.basicTutorialStep = value_; },
				                       402);
			}
			break;
		case 402:
			if(MainUIManager.I.heroListDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroListDlg.isAnimation == false && tutorialMessage.IsActive() == false)
				{
					tutorialMessage.Enable(true, Main.I.stringTable.dic[400021].text,
					                       (int value_) => { EnableUIFinger(true, MainUIManager.I.heroListDlg.leaderInfoBox.gameObject); MainUIManager.I.heroStateInfoDlg.statScrollRect.enabled = false; Main.I.userInfo.clientOption.basicTutorialStep = value_; },
					                       403);
				}
			}
			break;
		case 403:
			if(MainUIManager.I.heroStateInfoDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroStateInfoDlg.isAnimation == false)
				{
					MainUIManager.I.runeEquipDlg.itemIconListScrollRect.enabled = false;
					UIItemSelectIcon.enableButton = false;
					// Reads the first rune slot of the hero keyed by CharacterIndex.HERO. A
					// nonzero uniqueId skips the equip-button step and goes straight to 405.
					if(Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].equipRuneDataArray[0].uniqueId != 0)
					{			// 이미 유저가 장착.
						Main.I.userInfo.clientOption.basicTutorialStep = 405;
					}
					else
					{
						EnableUIFinger(true, "HeroStateInfoDlg_EquipButton1");
						EnableSelectable(true, "HeroStateInfoDlg_EquipButton1");
						Main.I.userInfo.clientOption.basicTutorialStep = 404;
					}
				}
			}
			break;
		case 404:
			if(MainUIManager.I.runeEquipDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.runeEquipDlg.isAnimation == false)
				{
					EnableUIFinger(true, "RuneEquipDlg_EquipButton");
					EnableSelectable(true, "RuneEquipDlg_EquipButton");
					Main.I.userInfo.clientOption.basicTutorialStep = 405;
				}
			}
			break;
		case 405:
			// Step 405 advances once the first rune slot holds a nonzero uniqueId. If it was
			// already filled in 403, this runs on the next frame.
			if(Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].equipRuneDataArray[0].uniqueId != 0)
			{			// 유저가 장착함
				EnableUIFinger(true, "RuneEquipDlg_CloseButton");
				EnableSelectable(true, "RuneEquipDlg_CloseButton");
				EnableSelectable(false, "RuneEquipDlg_EquipButton");
				// The saved value is 500 while the running client goes on to 406. The callback in
				// step 408 later stores 500 locally.
				Main.I.userInfo.clientOption.basicTutorialStep = 500;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
				Main.I.userInfo.clientOption.basicTutorialStep = 406;
			}
			break;
		case 406:
			if(MainUIManager.I.runeEquipDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.runeEquipDlg.isAnimation == false)
				{
					EnableUIFinger(true, "HeroStateInfoDlg_CloseButton");
					EnableSelectable(true, "HeroStateInfoDlg_CloseButton");
					EnableSelectable(false, "HeroStateInfoDlg_EquipButton1");
					Main.I.userInfo.clientOption.basicTutorialStep = 407;
				}
			}
			break;
		case 407:
			if(MainUIManager.I.heroStateInfoDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroStateInfoDlg.isAnimation == false)
				{
					EnableUIFinger(true, "HeroListDlg_CloseButton");
					EnableSelectable(true, "HeroListDlg_CloseButton");
					// Turns off the Button on the leader info box until the callback in step 408
					// re-enables it.
					MainUIManager.I.heroListDlg.leaderInfoBox.GetComponent<Button>().enabled = false;
					Main.I.userInfo.clientOption.basicTutorialStep = 408;
				}
			}
			break;
		case 408:		// 튜토리얼 종료 - 이지스 소개
			if(MainUIManager.I.heroListDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroListDlg.isAnimation == false && tutorialMessage.IsActive() == false)
				{
					// The callback undoes every lock from steps 401-407, re-enables the three
					// stage icons, stores 500 and returns to main step 1. It sends nothing to the
					// server, because step 405 already saved 500.
					tutorialMessage.Enable(true, Main.I.stringTable.dic[400022].text, 
					                       (int value_) => { EnableSelectable(true); EscapeKeyProcess.enableEscapeKey = true; MainUIManager.I.heroListDlg.leaderInfoBox.GetComponent<Button>().enabled = true; MainUIManager.I.heroListDlg.heroInfoListScrollRect.enabled = true; MainUIManager.I.heroStateInfoDlg.statScrollRect.enabled = true; MainUIManager.I.runeEquipDlg.itemIconListScrollRect.enabled = true; UIHeroInfoBox.enableButton = true; UIItemSelectIcon.enableButton = true; Main.I.userInfo.clientOption.basicTutorialStep = value_; MainManager.I.mainMap.chapter.stageIconList.dic[700000].SetEnablePlay(true); MainManager.I.mainMap.chapter.stageIconList.dic[700010].SetEnablePlay(true); MainManager.I.mainMap.chapter.stageIconList.dic[700020].SetEnablePlay(true); MainManager.I.SetStep(1); },
					                       500);
				}
			}
			break;

		case 501:
			// Waits for the boss and then for the rub sign to appear. If the game leaves PLAY
			// before the sign ever shows, the step jumps to 503.
			if(GameManager.I.GetComponent<StageManager>().isCreateBoss == true)
			{
				if(GameUIManager.I.rubSign.activeSelf == true)
				{
					if(tutorialMessage.IsActive() == false)
					{
						GameManager.I.Pause(true);					// pause
						EscapeKeyProcess.enableEscapeKey = false;
						EnableSelectable(false);
						// Hides the rub sign while the messages show. The callback makes it
						// visible again for step 502.
						GameUIManager.I.rubSign.SetActive(false);
						string[] messages = new string[2];
						messages[0] = Main.I.stringTable.dic[400023].text;
						messages[1] = Main.I.stringTable.dic[400024].text;
						tutorialMessage.Enable(true, messages,
						                       (int value_) => { GameUIManager.I.rubSign.SetActive(true); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
						                       502);
					}
				}
				else if(GameManager.I.gameState != GameManager.GameState.PLAY)
				{
					Main.I.userInfo.clientOption.basicTutorialStep = 503;
				}
			}
			break;
		case 502:
			GameManager.I.LateUpdate_TouchInfo();
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				TouchInfo ti = GameManager.I.touchInfoList[i];
				// A touch on the touch rectangle resumes play, hides the rub sign again and
				// unlocks all controls.
				if(ti.collider.gameObject == GameManager.I.GetComponent<StageManager>().touchRect.gameObject)
				{
					GameManager.I.Pause(false);
					EscapeKeyProcess.enableEscapeKey = true;
					GameUIManager.I.rubSign.SetActive(false);
					EnableSelectable(true);
					Main.I.userInfo.clientOption.basicTutorialStep = 503;
				}
			}
			break;
		case 503:
			// A win moves to 600 and saves it. A loss sets 500 without saving, which has no case
			// here.
			if(GameManager.I.gameState == GameManager.GameState.VICTORY)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 600;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
			}
			else if(GameManager.I.gameState == GameManager.GameState.LOSE)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 500;
			}
			break;

		case 601:
			if(GameManager.I.GetComponent<StageManager>().isCreateBoss == true)
			{
				// GetComponentInChildren returns null when no such component is found, so the null
				// check comes first. The step advances only when exactly three ghost attack
				// objects exist.
				BossSkill_GhostAttack ghostAttack = GameManager.I.gameRoot.GetComponentInChildren<BossSkill_GhostAttack>();
				if(ghostAttack != null && ghostAttack.ghostAttackObjectList.Count == 3)
				{
					_stepTime = 0;
					Main.I.userInfo.clientOption.basicTutorialStep = 602;
				}
				else if(GameManager.I.gameState != GameManager.GameState.PLAY)
				{
					Main.I.userInfo.clientOption.basicTutorialStep = 604;
				}
			}
			break;
		case 602:
			// Waits 0.5 seconds after step 601 reset the timer. If no ghost objects are left by
			// then, the step skips straight to 604.
			if(_stepTime >= 0.5f)
			{
				BossSkill_GhostAttack ghostAttack = GameManager.I.gameRoot.GetComponentInChildren<BossSkill_GhostAttack>();
				if(ghostAttack.ghostAttackObjectList.Count > 0)
				{
					if(tutorialMessage.IsActive() == false)
					{
						GameManager.I.Pause(true);					// pause
						EscapeKeyProcess.enableEscapeKey = false;
						EnableSelectable(false);
						string[] messages = new string[2];
						messages[0] = Main.I.stringTable.dic[400033].text;
						messages[1] = Main.I.stringTable.dic[400034].text;
						// The callback uses the ghostAttack found on this frame. It stores the
						// first attack object as the target but points the finger at that object's
						// ghost child.
						tutorialMessage.Enable(true, messages,
						                       (int value_) => { _fingerTargetObject = ghostAttack.ghostAttackObjectList[0].gameObject; EnableFinger(true, ghostAttack.ghostAttackObjectList[0].ghost.gameObject); Main.I.userInfo.clientOption.basicTutorialStep = value_; },
						                       603);
					}
				}
				else
				{
					Main.I.userInfo.clientOption.basicTutorialStep = 604;
				}
			}
			break;
		case 603:
			GameManager.I.LateUpdate_TouchInfo();
			for(int i = 0; i < GameManager.I.touchInfoList.Count; ++i)
			{
				// The touched collider is compared with the ghost child of the stored attack
				// object, not with the stored object itself.
				GhostAttackObject ghostAttackObject = _fingerTargetObject.GetComponent<GhostAttackObject>();
				TouchInfo ti = GameManager.I.touchInfoList[i];
				if(ti.collider.gameObject == ghostAttackObject.ghost.gameObject)
				{
					GameManager.I.Pause(false);
					EscapeKeyProcess.enableEscapeKey = true;
					EnableSelectable(true);
					EnableFinger(false, null);
					Main.I.userInfo.clientOption.basicTutorialStep = 604;
					break;
				}
			}
			break;
		case 604:
			// A win moves to 700 and saves it. A loss sets 600 locally, which has no case here.
			if(GameManager.I.gameState == GameManager.GameState.VICTORY)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 700;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
			}
			else if(GameManager.I.gameState == GameManager.GameState.LOSE)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 600;
			}
			break;
		}
	}

	/// <summary>
	/// 금서 튜토리얼 업데이트
	/// </summary>
	void Update_LevelTutorial()
	{
		// Blocks: 1-4 skill upgrade, 101-106 quests, 201-205 rune enhancing. Values without a
		// case, such as 100, 200 and 300, leave the step unchanged.
		switch(Main.I.userInfo.clientOption.levelTutorialStep)
		{
		case 1:
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;											// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				// The static StageIcon.enableButton switch stays off until step 4, or in the other
				// blocks until steps 205 and the hero hire step 4.
				StageIcon.enableButton = false;
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400027].text, 
				                       (int value_) => { EnableUIFinger(true, "HeroButton"); EnableSelectable(true, "HeroButton"); MainUIManager.I.heroListDlg.heroInfoListScrollRect.enabled = false; UIHeroInfoBox.enableButton = false; Main.I.userInfo.clientOption.levelTutorialStep = value_; },
				                       2);
			}
			break;
		case 2:
			if(MainUIManager.I.heroListDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroListDlg.isAnimation == false)
				{
					EnableUIFinger(true, MainUIManager.I.heroListDlg.leaderInfoBox.gameObject);
					MainUIManager.I.heroStateInfoDlg.statScrollRect.enabled = false;
					Main.I.userInfo.clientOption.levelTutorialStep = 3;
				}
			}
			break;
		case 3:
			if(MainUIManager.I.heroStateInfoDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.heroStateInfoDlg.isAnimation == false && tutorialMessage.IsActive() == false)
				{
					tutorialMessage.Enable(true, Main.I.stringTable.dic[400028].text, 
					                       (int value_) => { EnableUIFinger(true, "HeroStateInfoDlg_SkillUpButton"); EnableSelectable(true, "HeroStateInfoDlg_SkillUpButton"); Main.I.userInfo.clientOption.levelTutorialStep = value_; },
					                       4);
				}
			}
			break;
		case 4:
			// Advances once the first skill level is at least 2 or any message box is open. It
			// restores every lock, re-enables the buttons on each hero info box, saves 100 and
			// returns to main step 1.
			if(Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].skillLevelArray[0].value >= 2 || MainUIManager.I.messageBoxDlg.IsActive() == true)
			{
				EscapeKeyProcess.enableEscapeKey = true;
				EnableUIFinger(false, string.Empty);
				EnableSelectable(true);
				StageIcon.enableButton = true;
				MainUIManager.I.heroListDlg.heroInfoListScrollRect.enabled = true;
				MainUIManager.I.heroStateInfoDlg.statScrollRect.enabled = true;
				UIHeroInfoBox.enableButton = true;
				for(int i = 0; i < MainUIManager.I.heroListDlg.heroInfoBoxList.Count; ++i)
				{
					MainUIManager.I.heroListDlg.heroInfoBoxList[i].button.enabled = true;
					MainUIManager.I.heroListDlg.heroInfoBoxList[i].hireButton.enabled = true;
				}
				Main.I.userInfo.clientOption.levelTutorialStep = 100;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
				MainManager.I.SetStep(1);
			}
			break;
		case 101:
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;											// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				StageIcon.enableButton = false;
				string[] messages = new string[2];
				messages[0] = Main.I.stringTable.dic[400029].text;
				messages[1] = Main.I.stringTable.dic[400031].text;
				tutorialMessage.Enable(true, messages, 
				                       (int value_) => { EnableUIFinger(true, "QuestButton"); EnableSelectable(true, "QuestButton"); UIDailyMissionBox.enableAccept = false; UIQuestBox.enableAccept = false; Main.I.userInfo.clientOption.levelTutorialStep = value_; },
				                       102);
			}
			break;
		case 102:
			if(MainUIManager.I.questDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.questDlg.isAnimation == false)
				{
					EnableUIFinger(true, "QuestDlg_QuestToggle");
					EnableSelectable(true, "QuestDlg_QuestToggle");
					MainUIManager.I.questDlg.dailyMission.dailyMissionBoxScrollRect.enabled = false;
					MainUIManager.I.questDlg.quest.questBoxScrollRect.enabled = false;
					Main.I.userInfo.clientOption.levelTutorialStep = 103;
				}
			}
			break;
		case 103:
			if(MainUIManager.I.questDlg.currentTab == UIQuestDlg.Tab.QUEST && MainUIManager.I.questDlg.quest.questBoxList.list.Count == Main.I.userInfo.userQuestDataList.list.Count)
			{
				MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.LEADER_LEVEL].acceptButton.enabled = true;
				EnableUIFinger(true, MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.LEADER_LEVEL].acceptButton.gameObject);
				Main.I.userInfo.clientOption.levelTutorialStep = 104;
			}
			break;
		case 104:
			// Uses the same save pattern as basic step 304: the server gets 200 while the local
			// step moves on to 105.
			if(Main.I.userInfo.userQuestDataList.dic[QuestType.LEADER_LEVEL].IsComplete() == false)
			{
				EnableUIFinger(false, string.Empty);
				Main.I.userInfo.clientOption.levelTutorialStep = 200;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
				Main.I.userInfo.clientOption.levelTutorialStep = 105;
			}
			else if(MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.LEADER_LEVEL].acceptButton.enabled == false)
			{
				MainUIManager.I.questDlg.quest.questBoxList.dic[QuestType.LEADER_LEVEL].acceptButton.enabled = true;
			}
			break;
		case 105:
			if(MainUIManager.I.rewardDlg.IsActive() == false && MainUIManager.I.rewardDlg.isAnimation == false)
			{
				EnableUIFinger(true, "QuestDlg_CloseButton");
				EnableSelectable(true, "QuestDlg_CloseButton");
				Main.I.userInfo.clientOption.levelTutorialStep = 106;
			}
			break;
		case 106:
			if(MainUIManager.I.questDlg.IsActive() == false)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.questDlg.isAnimation == false)
				{
					UIDailyMissionBox.enableAccept = true;
					UIQuestBox.enableAccept = true;
					MainUIManager.I.questDlg.dailyMission.dailyMissionBoxScrollRect.enabled = true;
					MainUIManager.I.questDlg.quest.questBoxScrollRect.enabled = true;
					EnableSelectable(false);
					// Sets 200 locally and sends it again. This is the same value step 104 sent.
					Main.I.userInfo.clientOption.levelTutorialStep = 200;		// 장비강화
					NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
					MainManager.I.SetStep(1);
				}
			}
			break;

		//------------------------------------------------------------------------------------------
		//				금서파편 튜토리얼
		//------------------------------------------------------------------------------------------
		case 201:
			// Runs in one frame: locks all controls, points at the inventory button, and turns off
			// the static switches on stage icons and item select icons.
			EscapeKeyProcess.enableEscapeKey = false;
			EnableSelectable(false);
			EnableUIFinger(true, "InventoryButton");
			EnableSelectable(true, "InventoryButton");
			StageIcon.enableButton = false;
			UIItemSelectIcon.enableButton = false;
			Main.I.userInfo.clientOption.levelTutorialStep = 202;
			break;
		case 202:
			if(MainUIManager.I.inventoryDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.inventoryDlg.isAnimation == false)
				{
					EnableUIFinger(true, "InventoryDlg_EnhanceButton");
					EnableSelectable(true, "InventoryDlg_EnhanceButton");
					MainUIManager.I.inventoryDlg.itemIconListScrollRect.enabled = false;
					Main.I.userInfo.clientOption.levelTutorialStep = 203;
				}
			}
			break;
		case 203:
			if(MainUIManager.I.runeEnhanceDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.runeEnhanceDlg.isAnimation == false)
				{
					EnableUIFinger(true, "RuneEnhanceDlg_EnhanceButton");
					EnableSelectable(true, "RuneEnhanceDlg_EnhanceButton");
					Main.I.userInfo.clientOption.levelTutorialStep = 204;
				}
			}
			break;
		case 204:
			// Advances when the enhance dialog reports an enhance in progress or any message box
			// opens. The enhance button is then relocked.
			if(MainUIManager.I.runeEnhanceDlg.isEnhance == true || MainUIManager.I.messageBoxDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				EnableSelectable(false, "RuneEnhanceDlg_EnhanceButton");
				Main.I.userInfo.clientOption.levelTutorialStep = 205;
			}
			break;
		case 205:		// 튜토리얼 종료
			// Waits for the enhance to finish and no message to be showing before opening the
			// closing message.
			if(MainUIManager.I.runeEnhanceDlg.isEnhance == false && tutorialMessage.IsActive() == false)
			{
				// The callback restores every lock, re-enables each item select icon's button,
				// stores 300, saves it and returns to main step 1. All of this runs only after the
				// message closes.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400032].text, 
				                       (int value_) => { EscapeKeyProcess.enableEscapeKey = true; EnableSelectable(true); StageIcon.enableButton = true; MainUIManager.I.inventoryDlg.itemIconListScrollRect.enabled = true; UIItemSelectIcon.enableButton = true; for(int i=0;i<MainUIManager.I.inventoryDlg.itemSelectIconList.Count;++i) { MainUIManager.I.inventoryDlg.itemSelectIconList[i].button.enabled = true; } Main.I.userInfo.clientOption.levelTutorialStep = value_; NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption()); MainManager.I.SetStep(1);},
				                       300);
			}
			break;
		}
	}

	/// <summary>
	/// 영웅 고용 튜토리얼 업데이트
	/// </summary>
	void Update_HeroHireTutorial()
	{
		// Steps 1-5. Both 100 and values without a case leave the step unchanged.
		switch(Main.I.userInfo.clientOption.heroHireTutorialStep)
		{
		case 1:		// 영웅 고용 튜토리얼 시작
			if(tutorialMessage.IsActive() == false)
			{
				EscapeKeyProcess.enableEscapeKey = false;											// ESCAPE 버튼 사용 여부
				EnableSelectable(false);
				StageIcon.enableButton = false;
				// Besides unlocking HeroButton, the callback turns off the leader info box's
				// Button and the hero list scroll rect.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400025].text, 
				                       (int value_) => { EnableUIFinger(true, "HeroButton"); EnableSelectable(true, "HeroButton"); MainUIManager.I.heroListDlg.heroInfoListScrollRect.enabled = false; MainUIManager.I.heroListDlg.leaderInfoBox.GetComponent<Button>().enabled = false; UIHeroInfoBox.enableButton = false; Main.I.userInfo.clientOption.heroHireTutorialStep = value_; },
				                       2);
			}
			break;
		case 2:
			if(MainUIManager.I.heroListDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				// Needs at least one hero info box. It enables the first box's hire button and
				// points at it.
				if(MainUIManager.I.heroListDlg.isAnimation == false && MainUIManager.I.heroListDlg.heroInfoBoxList.Count > 0)
				{
					MainUIManager.I.heroListDlg.heroInfoBoxList[0].hireButton.enabled = true;			// 콜린이
					EnableUIFinger(true, MainUIManager.I.heroListDlg.heroInfoBoxList[0].hireButton.gameObject);
					Main.I.userInfo.clientOption.heroHireTutorialStep = 3;
				}
			}
			break;
		case 3:
			if(MainUIManager.I.messageBoxDlg.IsActive() == true)
			{
				EnableUIFinger(false, string.Empty);
				if(MainUIManager.I.messageBoxDlg.isAnimation == false)
				{
					// With the no button disabled, the finger points at yes.
					MainUIManager.I.messageBoxDlg.noButton.enabled = false;
					EnableUIFinger(true, MainUIManager.I.messageBoxDlg.yesButton.gameObject);
					Main.I.userInfo.clientOption.heroHireTutorialStep = 4;
				}
			}
			break;
		case 4:
			// Advances when the new hero dialog opens, or when the message box shows the text of
			// string entry 863. It restores every lock and re-enables all hero info box buttons.
			if(MainUIManager.I.newHeroDlg.IsActive() == true || (MainUIManager.I.messageBoxDlg.IsActive() == true && MainUIManager.I.messageBoxDlg.messageText.text == Main.I.stringTable.dic[863].text))
			{
				EnableUIFinger(false, string.Empty);
				EscapeKeyProcess.enableEscapeKey = true;
				EnableSelectable(true);
				StageIcon.enableButton = true;
				MainUIManager.I.messageBoxDlg.noButton.enabled = true;
				MainUIManager.I.heroListDlg.heroInfoListScrollRect.enabled = true;
				MainUIManager.I.heroListDlg.leaderInfoBox.GetComponent<Button>().enabled = true;
				UIHeroInfoBox.enableButton = true;
				for(int i = 0; i < MainUIManager.I.heroListDlg.heroInfoBoxList.Count; ++i)
				{
					MainUIManager.I.heroListDlg.heroInfoBoxList[i].button.enabled = true;
					MainUIManager.I.heroListDlg.heroInfoBoxList[i].hireButton.enabled = true;
				}
				// Saves 100 first. If the new hero dialog is open, the local step becomes 5 so
				// that one more message can follow; otherwise the flow returns to main step 1 now.
				Main.I.userInfo.clientOption.heroHireTutorialStep = 100;
				NetworkManager.I.SetClientOption(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.clientOption.GetOption());
				if(MainUIManager.I.newHeroDlg.IsActive() == true)
				{
					Main.I.userInfo.clientOption.heroHireTutorialStep = 5;
				}
				else
				{
					MainManager.I.SetStep(1);
				}
			}
			break;
		case 5:
			if(MainUIManager.I.newHeroDlg.IsActive() == false && tutorialMessage.IsActive() == false)
			{
				// The callback stores the value it is given (100, the same as the saved value) and
				// returns to main step 1.
				tutorialMessage.Enable(true, Main.I.stringTable.dic[400026].text,
				                       (int value_) => { Main.I.userInfo.clientOption.heroHireTutorialStep = value_; MainManager.I.SetStep(1); },
				                       100);
			}
			break;
		}
	}

	/// <summary>
	/// 선택UI 여러개 상호작용 여부 활성화
	/// </summary>
	public void EnableSelectable(bool enable_)
	{
		// Applies to every registered entry. An entry with interactable true is greyed or
		// ungreyed; any other entry has its component enabled or disabled.
		for(int i = 0; i < selectableInfoList.Count; ++i)
		{
			if(selectableInfoList[i].interactable == true)
			{
				selectableInfoList[i].selectable.interactable = enable_;
			}
			else
			{
				selectableInfoList[i].selectable.enabled = enable_;
			}
		}
	}

	/// <summary>
	/// 선택UI 여러개 상호작용 여부 활성화(선택적)
	/// </summary>
	public void EnableSelectable(bool enable_, string selectable_name)
	{
		// Uses the same rule for one named entry. An unregistered name throws
		// KeyNotFoundException.
		if(selectableInfoDic[selectable_name].interactable == true)
		{
			selectableInfoDic[selectable_name].selectable.interactable = enable_;
		}
		else
		{
			selectableInfoDic[selectable_name].selectable.enabled = enable_;
		}
	}

	/// <summary>
	/// UI 튜토리얼 손가락 활성화/비활성화
	/// </summary>
	public void EnableUIFinger(bool enable_, string selectable_name)
	{
		// SetActive runs first. On disable the name is never looked up, which is why callers pass
		// string.Empty when hiding the finger.
		uiTutorialFinger.SetActive(enable_);
		if(enable_ == true)
		{
			// The finger takes the world position of the selectable's transform and is re-shown
			// with its Animator on.
			Selectable selectable = selectableInfoDic[selectable_name].selectable;
			uiTutorialFinger.transform.position = selectable.transform.position;
			uiTutorialFinger.GetComponent<Animator>().enabled = true;
		}
		else
		{
			// When hidden, the finger is parked at Vector3.zero.
			uiTutorialFinger.transform.position = Vector3.zero;
		}
	}

	/// <summary>
	/// UI 튜토리얼 손가락 활성화/비활성화
	/// </summary>
	public void EnableUIFinger(bool enable_, GameObject target_object)
	{
		uiTutorialFinger.SetActive(enable_);
		if(enable_ == true)
		{
			// target_object is read only when enabling, so it must not be null then. Callers pass
			// targets such as hero icons, accept buttons and the leader info box.
			uiTutorialFinger.transform.position = target_object.transform.position;
			uiTutorialFinger.GetComponent<Animator>().enabled = true;
		}
		else
		{
			uiTutorialFinger.transform.position = Vector3.zero;
		}
	}

	/// <summary>
	/// 튜토리얼 손가락 활성화/비활성화
	/// </summary>
	public void EnableFinger(bool enable_, GameObject target_object)
	{
		tutorialFinger.SetActive(enable_);
		if(enable_ == true)
		{
			// Copies the target's world position. Callers pass null when disabling, because the
			// target is not read then.
			tutorialFinger.transform.position = target_object.transform.position;
			tutorialFinger.GetComponent<Animator>().enabled = true;
		}
		else
		{
			tutorialFinger.transform.position = Vector3.zero;
		}
	}
}
