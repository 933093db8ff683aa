/*
 * Runs the stage HUD. Every frame it reads GameManager to set the HP gauge and text, the gold,
 * diamond, potion and item counts, the low-HP warning and whether the pause and potion buttons can
 * be pressed. When the app is paused, loses focus or gets Escape, it calls OnPauseBtnClick. That
 * method opens the pause dialog only if the game is not already paused, hp is not 0 and the state
 * is PLAY. The pause and focus handlers do nothing while a network reply is pending and an error
 * code is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageUIManager : GameUIManager
{
	public UIGamePauseDlg				gamePauseDlg			= null;
	public UIStageClearDlg				stageClearDlg			= null;
	public UIStageFailDlg				stageFailDlg			= null;
	public UILeaderLevelUpDlg			leaderLevelUpDlg		= null;
	public UIItemInfoWindow				itemInfoWindow			= null;
	public GameObject					warningEffect			= null;
	public GameObject					hpWarningEffect			= null;
	public UITextBalloon				textBaloon				= null;
	public UIGameProgressBar			gameProgressBar			= null;

	public Button						pauseButton				= null;
	public Image						hpGauge					= null;
	public Text							hpText					= null;
	public Text							goldText				= null;
	public Text							diamondText				= null;
	public Text							potionText				= null;
	public Text							itemCountText			= null;

	/// <summary>
	/// 포즈.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		// While a request is pending with an error code set, putting the app in the background
		// does not open the pause dialog.
		if(NetworkManager.I.IsWaitingReply() && NetworkManager.I.lastErrorCode != ErrorCode.NONE)
		{
			return;
		}
		
		if(pause == true)
		{
			OnPauseBtnClick();
		}
	}

	/// <summary>
	/// 포커스.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if(NetworkManager.I.IsWaitingReply() && NetworkManager.I.lastErrorCode != ErrorCode.NONE)
		{
			return;
		}
		
		if(focus == false)
		{
			OnPauseBtnClick();
		}
	}

	/// <summary>
	/// 업데이트.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// The warning shows when hp is above 0 and at most 20% of max. With maxHp 500, it shows
		// from 100 hp down to just above 0 and hides at 0.
		if(GameManager.I.userData.hp > 0 && GameManager.I.userData.hp <= GameManager.I.userData.maxHp * 0.2f)
		{
			hpWarningEffect.SetActive(true);
		}
		else
		{
			hpWarningEffect.SetActive(false);
		}


		
		// The bitwise & on bools checks both sides, but the result is the same as &&.
		pauseButton.interactable 	= !GameManager.I.isPause & GameManager.I.gameState == GameManager.GameState.PLAY;
		potionButton.interactable = GameManager.I.potion.value > 0 & GameManager.I.gameState == GameManager.GameState.PLAY & GameManager.I.userData.hp > 0;
		// The ratio is rounded to three decimals. For example, 123/500 gives 0.246.
		hpGauge.fillAmount			= Util.Round(GameManager.I.userData.hp / GameManager.I.userData.maxHp, 3);
		// "#,##0" adds thousands separators and drops decimals, so 1234.6 becomes "1,235".
		hpText.text					= GameManager.I.userData.hp.ToString("#,##0") + "/" + GameManager.I.userData.maxHp.ToString("#,##0");
		goldText.text				= GameManager.I.gold.value.ToString("#,##0");
		diamondText.text			= GameManager.I.diamond.value.ToString("#,##0");
		potionText.text				= GameManager.I.potion.value.ToString("#,##0");
		itemCountText.text			= GameManager.I.itemList.list.Count.ToString("#,##0");
	}

	protected override void OnEscapeClick()
	{
		OnPauseBtnClick();
	}

	public void OnPauseBtnClick()
	{
		// These checks are the same as the ones in TouchRect.Update. Calling this while already
		// paused, after death, or outside PLAY does nothing.
		if(GameManager.I.isPause == true)
		{
			return;
		}
		if(GameManager.I.userData.hp == 0f || GameManager.I.gameState != GameManager.GameState.PLAY)
		{
			return;
		}
			
		gamePauseDlg.Enable();
	}
}
