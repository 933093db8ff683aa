/*
 * Runs a timed arena battle between the player's selected heroes and one opponent's heroes, on top
 * of GameManager's frame loop. Start spawns both teams on opposite sides of the camera, sums each
 * team's hero HP and heal into one pool per side, sets a 60-second clock and counts a
 * daily-mission step. Each unpaused frame, Update counts the clock down and LateUpdate picks each
 * side's front-most hero before advancing a step machine keyed by gameState and _step. INTRO walks
 * the teams in and shows the fight text, and PLAY waits for a side's HP or the clock to reach
 * zero. LOSE or VICTORY then plays the ending, reports the result through NetworkManager.ArenaEnd
 * and opens the result dialog once the reply has arrived.
 */
using UnityEngine;


public class ArenaManager : GameManager
{
	public static int arenaRank;
	public static int arenaHighRank;
	public static int rewardDiamond;

	/// <summary>
	/// Seconds left in the battle. Start sets it to 60, Update_Time lowers it only during PLAY and
	/// stops it at 0, and reaching 0 counts as a loss in LateUpdate_GameState.
	/// </summary>
	public float arenaTime
	{
		get;
		private set;
	}

	/// <summary>
	/// Start fetches this from the GameUIManager singleton's object, so the ArenaUIManager must sit
	/// on that same object; the step machine uses its texts and dialogs.
	/// </summary>
	public ArenaUIManager arenaUIManager
	{
		get;
		private set;
	}

	/// <summary>
	/// Turns off 2D collisions between the listed layer pairs after the base setup; each pair works
	/// both ways. Pairs left out, such as Hero with OpponentHero, HeroAttack with OpponentHero and
	/// Hero with OpponentHeroAttack, still collide, which lets the two sides meet and hit each
	/// other. These are global Physics2D settings, not tied to this object.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("OpponentHero"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("Hero"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("HeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("OpponentHeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("Object"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("ItemDropObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("TouchObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("Hero"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("HeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("Object"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("ItemDropObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("TouchObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHero"), LayerMask.NameToLayer("OpponentHero"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHero"), LayerMask.NameToLayer("OpponentHeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHero"), LayerMask.NameToLayer("Object"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHero"), LayerMask.NameToLayer("ItemDropObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHero"), LayerMask.NameToLayer("TouchObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("HeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("Object"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("TouchObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHeroAttack"), LayerMask.NameToLayer("OpponentHeroAttack"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHeroAttack"), LayerMask.NameToLayer("Object"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OpponentHeroAttack"), LayerMask.NameToLayer("TouchObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Object"), LayerMask.NameToLayer("ItemDropObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Object"), LayerMask.NameToLayer("Object"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Object"), LayerMask.NameToLayer("TouchObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDropObject"), LayerMask.NameToLayer("ItemDropObject"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDropObject"), LayerMask.NameToLayer("TouchObject"), true);
	}

	/// <summary>
	/// The state is set to INTRO before the heroes spawn. Both spawn methods place heroes relative
	/// to Camera.main's x, so the camera must already be in place. The GC and asset unload run
	/// after loading to free what the previous scene left behind.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		SetGameState(GameState.INTRO);
		SetUserHero();
		SetOpponentHero();
		arenaTime = 60f;

		arenaUIManager = GameUIManager.I.GetComponent<ArenaUIManager>();

		SoundManager.I.PlayBgm("ArenaBgm01");

		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		// Entering the battle, not winning it, counts toward the ARENA_BATTLE daily mission; a
		// mission that is already complete is left alone.
		UserInfo.UserDailyMissionData dailyMissionData = Main.I.userInfo.userDailyMissionDataList.dic[DailyMissionType.ARENA_BATTLE];
		if(dailyMissionData.IsComplete()==false)
		{
			dailyMissionData.value++;
			NetworkManager.I.SetDailyMissionProgress(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, dailyMissionData.id, 1);
		}
	}

	/// <summary>
	/// While paused, the base update, the clock and healing all stop, so arenaTime freezes.
	/// </summary>
	protected override void Update()
	{
		if(isPause==true)
			return;

		base.Update();
		Update_Time();
		Update_Heal();
	}

	/// <summary>
	/// The clock counts only during PLAY, so the intro does not use up the 60 seconds. The clamp
	/// keeps the shown time from going negative and lets the arenaTime&lt;=0 check in PLAY fire.
	/// </summary>
	private void Update_Time()
	{
		//Time
		if(gameState!=GameState.PLAY)
			return;

		arenaTime -= Time.deltaTime;
		if(arenaTime<0) arenaTime = 0;
	}

	/// <summary>
	/// Front-most heroes are refreshed before the state machine runs, so both read the positions
	/// from this frame.
	/// </summary>
	protected override void LateUpdate()
	{
		if(isPause==true)
			return;

		base.LateUpdate();
		LateUpdate_NearUserHero();
		LateUpdate_NearOpponent();
		LateUpdate_GameState();
	}

	/// <summary>
	/// Picks the user hero whose collider's right edge lies furthest right, facing the opponent who
	/// starts on the right. Heroes that are kinematic, have a trigger collider, or are in skill or
	/// back states are skipped; if every hero is skipped, nearUserHero stays null. Edge =
	/// position.x + center.x + width/2; a hero at x=100 with center 10 and width 40 has edge 130
	/// and beats one with edge 120. Only a strictly larger edge replaces the current pick, so on a
	/// tie the earlier hero in the list wins.
	/// </summary>
	private void LateUpdate_NearUserHero()
	{
		nearUserHero = null;
		for(int i=0; i<userData.heroList.list.Count; i++)
		{
			GameObject go = userData.heroList.list[i].gameObject;
			HeroBase heroBase = go.GetComponent<HeroBase>();
			if(go.rigidbody2D.isKinematic || go.GetComponent<BoxCollider2D>().isTrigger || heroBase.isSkill || heroBase.isBack)
				continue;

			if(nearUserHero == null)
			{
				nearUserHero = go;
			}
			else
			{
				float nearX;
				BoxCollider2D nearCollider;
				nearCollider = nearUserHero.GetComponent<BoxCollider2D>();
				nearX = nearUserHero.transform.position.x + nearCollider.center.x + nearCollider.size.x/2f;
				float x;
				BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
				x = go.transform.position.x + collider.center.x + collider.size.x/2f;
				if(nearX<x)
				{
					nearUserHero = go;
				}
			}
		}
	}

	/// <summary>
	/// Works like LateUpdate_NearUserHero mirrored: it picks the opponent hero whose left edge,
	/// position.x + center.x - width/2, is furthest left. A hero at x=500 with center 0 and width
	/// 60 has edge 470 and beats one at 480. The skip rules and the null result are the same.
	/// </summary>
	private void LateUpdate_NearOpponent()
	{
		// Near Opponent
		nearOpponentHero = null;
		for(int i=0; i<opponentData.heroList.list.Count; i++)
		{
			GameObject go = opponentData.heroList.list[i].gameObject;
			HeroBase heroBase = go.GetComponent<HeroBase>();
			if(go.rigidbody2D.isKinematic || go.GetComponent<BoxCollider2D>().isTrigger || heroBase.isSkill || heroBase.isBack)
				continue;
			
			if(nearOpponentHero == null)
			{
				nearOpponentHero = go;
			}
			else
			{
				float nearX;
				BoxCollider2D nearCollider;
				nearCollider = nearOpponentHero.GetComponent<BoxCollider2D>();
				nearX = nearOpponentHero.transform.position.x + nearCollider.center.x - nearCollider.size.x/2f;
				float x;
				BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
				x = go.transform.position.x + collider.center.x - collider.size.x/2f;
				if(nearX>x)
				{
					nearOpponentHero = go;
				}
			}
		}
	}

	/// <summary>
	/// _stepTime grows on every unpaused frame, and each state's branch acts only on the step
	/// values it lists. Step 99, set after a result dialog opens, matches no case, so the machine
	/// then sits idle.
	/// </summary>
	private void LateUpdate_GameState()
	{
		_stepTime += Time.deltaTime;
		if(gameState == GameState.INTRO)
		{
			switch(_step)
			{
			case 0:
				// The walk-in starts only when no network reply is pending and at least 1 second
				// of step time has passed. Both teams move with attacks disabled.
				if(NetworkManager.I.IsWaitingReply()==false)
				{
					if(_stepTime>=1.0f)
					{
						for(int i=0; i<userData.heroList.list.Count; i++)
						{
							HeroBase heroBase = userData.heroList.list[i];
							heroBase.SetMove(true);
							heroBase.EnableAttack(false);
						}
						for(int i=0; i<opponentData.heroList.list.Count; i++)
						{
							HeroBase heroBase = opponentData.heroList.list[i];
							heroBase.SetMove(true);
							heroBase.EnableAttack(false);
						}
						SetStep(1);
					}
				}
				break;
			case 1:
			{
				Vector3 userLeaderPos;
				userLeaderPos = userData.leader.transform.position;
				// The walk-in ends once the user leader's x passes 200 units left of the camera.
				// This needs userData.leader, which SetUserHero assigns only when a selected hero
				// has the LEADER class.
				if(userLeaderPos.x > Camera.main.transform.position.x - 50 - 150)
				{
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						HeroBase heroBase = userData.heroList.list[i];
						heroBase.SetMove(false);
					}
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						HeroBase heroBase = opponentData.heroList.list[i];
						heroBase.SetMove(false);
					}

					// Step 2 waits until fightText turns inactive again, so whatever plays it must
					// switch it off for the battle to start.
					arenaUIManager.fightText.SetActive(true);
					SetStep(2);
				}
				break;
			}
			case 2:
				if(arenaUIManager.fightText.activeSelf==false)
				{
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						HeroBase heroBase = userData.heroList.list[i];
						heroBase.SetMove(true);
						heroBase.EnableAttack(true);
					}
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						HeroBase heroBase = opponentData.heroList.list[i];
						heroBase.SetMove(true);
						heroBase.EnableAttack(true);
					}

					// Camera scrolling and the arena side colliders turn on only now, after the
					// intro has placed the teams.
					Camera.main.GetComponent<GameCamera>().EnableScroll(true);
					GameBGManager.I.GetComponent<ArenaBGManager>().leftCollider.gameObject.SetActive(true);
					GameBGManager.I.GetComponent<ArenaBGManager>().rightCollider.gameObject.SetActive(true);

					SetGameState(GameState.PLAY);
				}
				break;
			}
		}
		else if(gameState == GameState.PLAY)
		{
			switch(_step)
			{
			case 0:
			{
				// A loss is checked first, from user HP at 0 or the clock at 0, so if both teams
				// reach 0 in the same frame the result is LOSE. Both outcomes freeze every hero
				// and clear attacks, heals, buffs, damage over time and stuns before the state
				// changes.
				if(userData.hp<=0 || arenaTime<=0)
				{
					ClearAttackObject();
					ClearHealInfo();

					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						HeroBase heroBase = userData.heroList.list[i];
						heroBase.SetMove(false);
						heroBase.EnableAttack(false);
						heroBase.ClearBuffInfoList();
						heroBase.ClearDotAttackInfoList();
						heroBase.ClearStunInfoList();
					}
					
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						HeroBase heroBase = opponentData.heroList.list[i];
						heroBase.SetMove(false);
						heroBase.EnableAttack(false);
						heroBase.ClearBuffInfoList();
						heroBase.ClearDotAttackInfoList();
						heroBase.ClearStunInfoList();
					}

					SetGameState(GameState.LOSE);
				}
				else if(opponentData.hp<=0)
				{
					ClearAttackObject();
					ClearHealInfo();
					
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						HeroBase heroBase = userData.heroList.list[i];
						heroBase.SetMove(false);
						heroBase.EnableAttack(false);
						heroBase.ClearBuffInfoList();
						heroBase.ClearDotAttackInfoList();
						heroBase.ClearStunInfoList();
					}
					
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						HeroBase heroBase = opponentData.heroList.list[i];
						heroBase.SetMove(false);
						heroBase.EnableAttack(false);
						heroBase.ClearBuffInfoList();
						heroBase.ClearDotAttackInfoList();
						heroBase.ClearStunInfoList();
					}

					SetGameState(GameState.VICTORY);
				}

				break;
			}
			}
		}
		else if(gameState == GameState.LOSE)
		{
			switch(_step)
			{
			case 0:
				// The loss ending runs in steps: 1 second, then the sound; 1 second, then the
				// poses and text; 3 seconds, then the report; then it waits for the reply.
				if(_stepTime>=1f)
				{
					SoundManager.I.StopBgm();
					SoundManager.I.PlaySound("Fail");
					SetStep(1);
				}
				break;
			case 1:
				if(_stepTime>=1f)
				{
					Camera.main.GetComponent<GameCamera>().EnableScroll(false);
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						HeroBase heroBase = userData.heroList.list[i];
						heroBase.Lose();
					}
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						HeroBase heroBase = opponentData.heroList.list[i];
						heroBase.Win();
					}
					arenaUIManager.loseText.SetActive(true);
					SetStep(2);
				}
				break;
			case 2:
				if(_stepTime>=3f)
				{
					// Attack points go into fixed 5-slot arrays, truncated to int. Slots past the
					// team size stay 0, and a team must have at most 5 heroes to fit.
					int[] userAtkPoints = new int[5];
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						userAtkPoints[i] = (int)userData.heroList.list[i].atkPoint;
					}		
					int[] opponentAtkPoints = new int[5];
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						opponentAtkPoints[i] = (int)opponentData.heroList.list[i].atkPoint;
					}

					// The fourth argument is 0 here and 1 in the victory branch. HP values are
					// truncated to int.
					NetworkManager.I.ArenaEnd(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.userArenaInfo.battleId, 0,
					                          (int)userData.hp, (int)userData.maxHp, userAtkPoints,
					                          (int)opponentData.hp, (int)opponentData.maxHp, opponentAtkPoints);
					SetStep(3);
				}
				break;
			// The fail dialog waits until the ArenaEnd reply is no longer pending.
			case 3:
				if(NetworkManager.I.IsWaitingReply()==false)
				{
					arenaUIManager.arenaFailDlg.Enable(true);
					SetStep(99);
				}
				break;
			}
		}
		else if(gameState == GameState.VICTORY)
		{
			switch(_step)
			{
			case 0:
				if(_stepTime>=1f)
				{
					SoundManager.I.StopBgm();
					SoundManager.I.PlaySound("Cheer");
					SoundManager.I.PlaySound("Victory");
					SetStep(1);
				}
				break;
			case 1:
				if(_stepTime>=1f)
				{
					Camera.main.GetComponent<GameCamera>().EnableScroll(false);
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						HeroBase heroBase = userData.heroList.list[i];
						heroBase.Win();
					}
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						HeroBase heroBase = opponentData.heroList.list[i];
						heroBase.Lose();
					}
					arenaUIManager.victoryText.SetActive(true);
					SetStep(2);
				}
				break;
			case 2:
				if(_stepTime>=3f)
				{
					// Clear
					int exp = Main.I.stageTable.dic[Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL]].exp;
					// The exp reward comes from the stage table entry for the user's
					// NORMAL-chapter progress stage. GameClear gets it before the result is
					// reported.
					GameClear(exp);
					int[] userAtkPoints = new int[5];
					for(int i=0; i<userData.heroList.list.Count; i++)
					{
						userAtkPoints[i] = (int)userData.heroList.list[i].atkPoint;
					}		
					int[] opponentAtkPoints = new int[5];
					for(int i=0; i<opponentData.heroList.list.Count; i++)
					{
						opponentAtkPoints[i] = (int)opponentData.heroList.list[i].atkPoint;
					}
					
					NetworkManager.I.ArenaEnd(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.userInfo.userArenaInfo.battleId, 1,
					                          (int)userData.hp, (int)userData.maxHp, userAtkPoints,
					                          (int)opponentData.hp, (int)opponentData.maxHp, opponentAtkPoints);
					SetStep(3);
				}
				break;
			case 3:
				if(NetworkManager.I.IsWaitingReply()==false)
				{
					// The clear dialog opens only after the ArenaEnd reply is no longer pending.
					arenaUIManager.arenaClearDlg.Enable(true);
					SetStep(99);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Spawns the selected offence heroes in list order, starting at camera x - 700 with each next
	/// hero 120 further left, all at y = 300. With the camera at x 0, three heroes stand at -700,
	/// -820 and -940. Only the first skill level is passed to Init. If several heroes have the
	/// LEADER class, the last one becomes the leader. Team maxHp and heal are added to whatever
	/// they already hold, and hp starts full.
	/// </summary>
	private void SetUserHero()
	{
		float interval = 120;
		float x = Camera.main.transform.position.x - 700;
		float y = 300;
		for(int i=0; i<Main.I.userInfo.userArenaInfo.offenceSelectHeroId.Count; i++)
		{
			int id = Main.I.userInfo.userArenaInfo.offenceSelectHeroId[i];
			UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[id];
			GameObject go = Resources.Load<GameObject>("Prefabs/Hero/Hero_" + userHeroData.id.ToString());
			go = Instantiate(go) as GameObject;
			HeroBase heroBase = go.GetComponent<HeroBase>();
			go.transform.parent = gameRoot.transform;
			go.transform.position = new Vector3(x, y, 0f);
			heroBase.Init(CharacterType.USER, userHeroData.star.value, userHeroData.level.value, userHeroData.exp.value,
			              new int[]{userHeroData.skillLevelArray[0].value}, Main.I.userInfo.userHeroDataList, Main.I.userInfo.userRuneDataList, i);
			
			userData.heroList.Add(heroBase.id, heroBase);
			if(Main.I.heroTable.dic[heroBase.id].classType == ClassType.LEADER)
				userData.leader = heroBase;
			
			x -= interval;
		}

		for(int i=0; i<userData.heroList.list.Count; i++)
		{
			userData.maxHp += userData.heroList.list[i].heroHp;
			userData.heal += userData.heroList.list[i].heal;
		}
		userData.hp = userData.maxHp;
	}
	
	/// <summary>
	/// Mirrors SetUserHero for the battle's opponent. It starts at camera x + 700 and steps 120 to
	/// the right. The same Hero prefabs serve both sides; each opponent copy is passed through
	/// Util.SetLayerRecursively with the Hero and OpponentHero layers before it is placed.
	/// </summary>
	private void SetOpponentHero()
	{
		float interval = 120;
		float x = Camera.main.transform.position.x + 700;
		float y = 300;
		OpponentInfo opponentInfo = Main.I.userInfo.userArenaInfo.opponentInfoList.dic[Main.I.userInfo.userArenaInfo.battleOpponentUniqueId];
		for(int i=0; i<opponentInfo.heroDataList.list.Count; i++)
		{
			UserInfo.UserHeroData heroData = opponentInfo.heroDataList.list[i];
			GameObject go = Resources.Load<GameObject>("Prefabs/Hero/Hero_" + heroData.id.ToString());
			go = Instantiate(go) as GameObject;
			HeroBase heroBase = go.GetComponent<HeroBase>();
			Util.SetLayerRecursively(go, LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("OpponentHero"));
			go.transform.parent = gameRoot.transform;
			go.transform.position = new Vector3(x, y, 0f);
			heroBase.Init(CharacterType.OPPONENT, heroData.star.value, heroData.level.value, heroData.exp.value,
			              new int[]{heroData.skillLevelArray[0].value}, opponentInfo.heroDataList, opponentInfo.runeDataList, i);
			
			opponentData.heroList.Add(heroBase.id, heroBase);
			if(Main.I.heroTable.dic[heroBase.id].classType == ClassType.LEADER)
				opponentData.leader = heroBase;
			
			x += interval;
		}

		for(int i=0; i<opponentData.heroList.list.Count; i++)
		{
			opponentData.maxHp += opponentData.heroList.list[i].heroHp;
			opponentData.heal += opponentData.heroList.list[i].heal;
		}
		opponentData.hp = opponentData.maxHp;
	}
}
