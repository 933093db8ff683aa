using UnityEngine;
using UnityEngine.UI;
using System;

public class GameUIManager : EscapeKeyProcess {
	public GameObject healNumberTextPrefab;
	public UIUnlockDlg unlockDlg;
	public UIMessageBoxDlg messageBoxDlg;
	public UIWaitMessage waitMessage;
	public GameObject userHealPoint;
	public GameObject opponentHealPoint;
	public GameObject goldPoint;
	public GameObject diamondPoint;
	public GameObject potionPoint;
	public GameObject itemBagPoint;
	public GameObject touchSign;
	public GameObject rubSign;
	public GameObject uiRoot;
	public Button potionButton;
	public Toggle autoSkillButton;


	/// <summary>
	/// Each read runs GetInstance, so it costs a scene search by name every time.
	/// </summary>
	public static GameUIManager I { get { return GetInstance(); } }
	private static GameUIManager _instance;

	/// <summary>
	/// Uses the scene object named "GameUIManager" if one exists; otherwise it creates a new one
	/// with this component added, whose inspector fields will be unset.
	/// </summary>
	private static GameUIManager GetInstance() {
		GameObject go = GameObject.Find( "GameUIManager" );
		if( go != null ) {
			_instance = go.GetComponent<GameUIManager>();
		}else {
			_instance = (new GameObject("GameUIManager")).AddComponent<GameUIManager>();
		}

		return _instance;
	}

	protected override void Start() {
		// Clears the dialog log held by Main once this HUD starts.
		Main.I.dlgLogDic.Clear();
	}

	protected override void Update() {
		base.Update();
	}


	protected void OnDestroy() {
		_instance = null;
	}


	/// <summary>
	/// Does nothing when no potions remain or hp is already exactly at maxHp.
	/// </summary>
	public virtual void Potion() {
		if( GameManager.I.potion.value == 0 ) {
			return;
		}

		if( GameManager.I.userData.hp == GameManager.I.userData.maxHp ) {
			return;
		}


		// Heals 5% of max hp. For example, maxHp 200 gives 10.
		float heal_hp = GameManager.I.userData.maxHp * 0.05f;
		

		GameManager.I.potion.value -= 1;
		GameManager.I.usePotion.value += 1;
		GameManager.I.userData.hp += heal_hp;
		// Caps hp at the maximum. With hp 195 and maxHp 200, hp becomes 200, but the label below
		// still shows the full "+10".
		if( GameManager.I.userData.hp >= GameManager.I.userData.maxHp ) {
			GameManager.I.userData.hp = GameManager.I.userData.maxHp;
		}

		UserHeal( (int)heal_hp, false );

		SoundManager.I.PlaySound( "PotionUse" );
	}



	/// <summary>
	/// Spawns the label as a sibling of userHealPoint and copies that anchor's position. A regen
	/// heal sets Animator Index 10 at half scale; any other heal sets Index 1 at full scale.
	/// </summary>
	public virtual void UserHeal( int heal_point, bool regen_ ) {
		RectTransform heal_point_rect = userHealPoint.GetComponent<RectTransform>();
		GameObject heal_go = Instantiate( healNumberTextPrefab );
		RectTransform heal_rect = heal_go.GetComponent<RectTransform>();
		heal_rect.SetParent( heal_point_rect.parent );
		heal_rect.anchoredPosition = heal_point_rect.anchoredPosition;
		if( regen_ ) {
			heal_go.GetComponentInChildren<Animator>().SetInteger( "Index", 10 );
			heal_rect.localScale = new Vector3( 0.5f, 0.5f, 1f );
		}else {
			heal_go.GetComponentInChildren<Animator>().SetInteger( "Index", 1 );
			heal_rect.localScale = Vector3.one;
		}

		heal_go.GetComponentInChildren<Text>().text = "+" + heal_point;
	}


	/// <summary>
	/// Does the same as UserHeal, but anchored at opponentHealPoint.
	/// </summary>
	public virtual void OpponentHeal( int heal_point, bool regen_ ) {
		RectTransform heal_point_rect = opponentHealPoint.GetComponent<RectTransform>();
		GameObject heal_go = Instantiate( healNumberTextPrefab );
		RectTransform heal_rect = heal_go.GetComponent<RectTransform>();
		heal_rect.SetParent( heal_point_rect.parent );
		heal_rect.anchoredPosition = heal_point_rect.anchoredPosition;
		if( regen_ ) {
			heal_go.GetComponentInChildren<Animator>().SetInteger( "Index", 10 );
			heal_rect.localScale = new Vector3( 0.5f, 0.5f, 1f );
		}else {
			heal_go.GetComponentInChildren<Animator>().SetInteger( "Index", 1 );
			heal_rect.localScale = Vector3.one;
		}

		heal_go.GetComponentInChildren<Text>().text = "+" + heal_point;
	}


	public void WaitMessage( bool enable_ ) {
		waitMessage.Enable( enable_ );
	}

	public void MessageBox( string title_text, string message_text, System.Action yes_action, System.Action no_action ) {
		messageBoxDlg.Enable( title_text, message_text, yes_action, no_action );
	}

	public void MessageBox( string title_text, string message_text, System.Action ok_action ) {
		messageBoxDlg.Enable( title_text, message_text, ok_action );
	}

}
