/*
 * Draws the arena battle HUD: both players' photos and nicknames, each team's HP bar and text, and
 * the remaining time. All of it is read every frame from GameManager.I's team data and the
 * ArenaManager's clock. ArenaManager finds this component on the GameUIManager singleton and
 * drives its fight, victory and lose texts and its dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaUIManager : GameUIManager 
{
	public UIArenaClearDlg arenaClearDlg;
	public UIArenaFailDlg arenaFailDlg;
	public UILeaderLevelUpDlg leaderLevelUpDlg;
	public UINewArenaRankDlg newArenaRankDlg;
	public GameObject fightText;
	public GameObject victoryText;
	public GameObject loseText;
	public Image userPhoto;
	public Image opponentPhoto;
	public Image userHp;
	public Image opponentHp;
	public Text userNickname;
	public Text opponentNickname;
	public Text timeText;
	public Text userHpText;
	public Text opponentHpText;

	private OpponentInfo opponentInfo;

	protected override void Start()
	{
		base.Start();

		opponentInfo = Main.I.userInfo.userArenaInfo.opponentInfoList.dic[Main.I.userInfo.userArenaInfo.battleOpponentUniqueId];
		userNickname.text = Main.I.userInfo.nickname;
		opponentNickname.text = opponentInfo.nickname;
		
		// Auto skill is forced on and locked for arena battles.
		autoSkillButton.interactable = false;
		autoSkillButton.isOn = true;
	}
	
	protected override void Update()
	{
		base.Update();

		userPhoto.sprite = UserImageManager.I.GetSprite(Main.I.userInfo.userUniqueId, Main.I.userInfo.photoUrl);
		opponentPhoto.sprite = UserImageManager.I.GetSprite(opponentInfo.uniqueId, opponentInfo.photoUrl);

		// HP
		userHp.fillAmount = Util.Round(GameManager.I.userData.hp/GameManager.I.userData.maxHp, 3);
		opponentHp.fillAmount = Util.Round(GameManager.I.opponentData.hp/GameManager.I.opponentData.maxHp, 3);

		userHpText.text = GameManager.I.userData.hp.ToString("#,##0") + "/" + GameManager.I.userData.maxHp.ToString("#,##0");
		opponentHpText.text = GameManager.I.opponentData.hp.ToString("#,##0") + "/" +GameManager.I.opponentData.maxHp.ToString("#,##0");

		// The cast truncates the time, so 9.8 seconds shows as "09".
		int counter = (int)GameManager.I.GetComponent<ArenaManager>().arenaTime;
		timeText.text = counter.ToString("00");
	}

	/// <summary>
	/// Left empty so the escape key does nothing during an arena battle.
	/// </summary>
	protected override void OnEscapeClick()
	{
	}
}
