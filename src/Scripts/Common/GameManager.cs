/*
 * Holds the state of one battle: the state machine value, both sides' HP and heal effects,
 * collected items and currencies, and this frame's touches. Update applies timed heals and
 * per-second regeneration only in PLAY, LateUpdate rebuilds the touch list, and all of these stop
 * while paused. Pause freezes animators, rigidbodies and particles under the Game root found in
 * Start and stores velocities so it can restore them later. GameClear moves the collected rewards
 * into Main.I.userInfo at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	public enum GameState
	{
		WAIT,
		READY,
		INTRO,
		PLAY,
		VICTORY,
		LOSE,
	}

	/// <summary>
	/// HP and healing state for one side; the heal and regen code here keeps hp at or below maxHp.
	/// </summary>
	public class UserData
	{
		public float hp;
		public float maxHp { get; internal set; }
		public float heal { get; internal set; }
		public HeroBase leader { get; internal set; }
		public ListEx<int, HeroBase> heroList = new ListEx<int, HeroBase>(); 
		public List<HealInfo> healInfoList = new List<HealInfo>();
	}
	
	public UserData userData = new UserData();
	public UserData opponentData = new UserData();
	
	[HideInInspector]
	public List<GameObject> monsterList = new List<GameObject>();
	
	[HideInInspector] public GameObject nearUserHero;
	[HideInInspector] public GameObject nearOpponentHero;
	[HideInInspector] public GameObject nearMonster;

	[HideInInspector] public List<TouchInfo> touchInfoList = new List<TouchInfo>();

	public class ItemData
	{
		public ItemData( ItemType item_type, int id_, int count_ )
		{
			itemType = item_type;
			id = id_;
			count = count_;
		}
		
		public ItemType itemType { get; internal set; }
		public int id { get; internal set; }
		public int count { get; internal set; }
	}
	
	public ListEx<int, ItemData> itemList = new ListEx<int, ItemData>();
	
	/// <summary>
	/// Reward counters gathered during the battle; Awake creates them with their string keys, so
	/// they are null before Awake.
	/// </summary>
	public ProtectInt gold;
	public ProtectInt diamond;
	public ProtectInt potion;
	public ProtectInt gainPotion;
	public ProtectInt usePotion;
	public ProtectInt score;
	
	protected float _regenTime;
	protected int _step;
	protected float _stepTime;

	/// <summary>
	/// Velocities saved by Pause, keyed by rigidbody instance ID, so each body gets its own motion
	/// back on resume.
	/// </summary>
	protected ListEx<int, Vector2> velocityList = new ListEx<int, Vector2>();
	protected ListEx<int, float> angularVelocityList = new ListEx<int, float>();
	
	protected static GameManager _instance;
	
	public GameState gameState { get; protected set; }
	public GameObject gameRoot { get; protected set; }
	public bool isPause { get; protected set; }
	
	public static GameManager I
	{
		get { return GetInstance(); }
	}
	
	/// <summary>
	/// Finds the object by name on every access; if none exists, a new GameObject with a fresh
	/// GameManager is created.
	/// </summary>
	protected static GameManager GetInstance() 
	{
		GameObject go = GameObject.Find( "GameManager" );
		if( go != null ) 
		{
			_instance = go.GetComponent<GameManager>();
		} 
		else 
		{
			_instance = new GameObject( "GameManager" ).AddComponent<GameManager>();
		}
		return _instance;
	}

	protected virtual void Awake()
	{
		gold = new ProtectInt( "gm.gold" );
		diamond = new ProtectInt( "gm.dia" );
		potion = new ProtectInt( "gm.ptn" );
		gainPotion = new ProtectInt( "gm.gptn" );
		usePotion = new ProtectInt( "gm.uptn" );
		score = new ProtectInt( "gm.score" );
	}

	protected virtual void Start()
	{
		SetGameState( GameState.WAIT );
		// Pause searches below this root, so an object named Game has to exist when Start runs.
		gameRoot = GameObject.Find( "Game" );
		
		isPause = false;
	}

	protected virtual void Update()
	{
		if( isPause == true )
		{
			return;
		}
		
		Update_Heal();
		
		Update_Regen();
	}
	
	protected void OnDestroy() 
	{
		_instance = null;
		
		velocityList.Clear();
		angularVelocityList.Clear();
	}

	protected virtual void Update_Heal()
	{
		if( gameState != GameState.PLAY )
		{
			return;
		}
		
		for( int i = 0; i < userData.healInfoList.Count; i++ )
		{
			HealInfo healInfo = userData.healInfoList[i];
			if( healInfo.Update() == true )
			{
				float value = healInfo.value;
				// Critical chance compares a percent roll with criticalPercent; a critical adds
				// critical times the base, e.g. value 100 with critical 0.5 heals 150.
				bool is_critical = Util.GetPercent() < healInfo.criticalPercent;
				if( is_critical == true )
				{
					value += value * healInfo.critical;
				}
				userData.hp += value;
				if( userData.hp > userData.maxHp )
				{
					userData.hp = userData.maxHp;
				}
				
				GameUIManager.I.UserHeal( (int)value, false );
			}
			
			if( healInfo.enable == false )
			{
				for( int j = 0; j < healInfo.effectObjectList.Count; j++ )
				{
					Destroy( healInfo.effectObjectList[j] );
				}
				
				// Finished entries are removed in place, so i steps back to check the entry that
				// shifted into this slot.
				userData.healInfoList.Remove( healInfo );
				i--;
			}
		}
		
		for( int i = 0; i < opponentData.healInfoList.Count; i++ )
		{
			HealInfo healInfo = opponentData.healInfoList[i];
			if( healInfo.Update() == true )
			{
				float value = healInfo.value;
				bool is_critical = Util.GetPercent() < healInfo.criticalPercent;
				if( is_critical == true )
				{
					value += value * healInfo.critical;
				}
				opponentData.hp += value;
				if( opponentData.hp > opponentData.maxHp )
				{
					opponentData.hp = opponentData.maxHp;
				}
				
				// The opponent's heal is shown rounded to the nearest whole number, while the
				// user's is truncated.
				GameUIManager.I.OpponentHeal( (int)( value + 0.5f ), false );
			}
			
			if( healInfo.enable == false )
			{
				for( int j = 0; j < healInfo.effectObjectList.Count; j++ )
				{
					Destroy( healInfo.effectObjectList[j] );
				}
				
				opponentData.healInfoList.Remove( healInfo );
				i--;
			}
		}
	}
	
	protected virtual void Update_Regen()
	{
		if( gameState != GameState.PLAY )
		{
			return;
		}
		
		_regenTime += Time.deltaTime;
		// At most one regen tick happens per frame; subtracting one second keeps the remainder,
		// e.g. 0.9 plus a 0.3 frame gives a tick and leaves 0.2.
		if( _regenTime >= 1.0f )
		{
			{
				if( userData.hp < userData.maxHp && userData.heal > 0 )
				{
					userData.hp += userData.heal;
					if( userData.hp > userData.maxHp )
					{
						userData.hp = userData.maxHp;
					}
				
					GameUIManager.I.UserHeal( (int)userData.heal, true );
				}
				
				if( opponentData.hp < opponentData.maxHp && opponentData.heal > 0 )
				{
					opponentData.hp += opponentData.heal;
					if( opponentData.hp > opponentData.maxHp )
					{
						opponentData.hp = opponentData.maxHp;
					}
				
					GameUIManager.I.OpponentHeal( (int)opponentData.heal, true );
				}
			}
			
			_regenTime--;
		}
	}
	
	protected virtual void LateUpdate()
	{
		if( isPause == true )
		{
			return;
		}
		
		LateUpdate_TouchInfo();
	}

	public virtual void LateUpdate_TouchInfo()
	{
		// Rebuilt every frame, so it holds only touches that began this frame.
		touchInfoList.Clear();
		
		if( Input.touchCount > 0 )
		{
			string[] layer_names = { "ItemDropObject", "TouchObject" };
			
			for( int i = 0; i < Input.touchCount; i++ )
			{
				Touch t = Input.GetTouch( i );
				if( t.phase == TouchPhase.Began )
				{
					Vector2 position = Camera.main.ScreenToWorldPoint( t.position );
					// A zero-direction ray tests just the touched point; layers are tried in order
					// and the loop stops at the first hit, so an item drop under the finger wins
					// over a touch object and each touch adds at most one entry.
					Ray2D ray = new Ray2D( position, Vector2.zero );
					
					for( int j = 0; j < layer_names.Length; j++ )
					{
						RaycastHit2D hit = Physics2D.Raycast( ray.origin, ray.direction, Mathf.Infinity, 1 << LayerMask.NameToLayer( layer_names[j] ) );
						if( hit.collider != null )
						{
							touchInfoList.Add( new TouchInfo( position, hit.collider ) );
							break;
						}
					}
				}
			}
		}
	}
	
	public virtual void UserHeal( HealInfo heal_info )
	{
		userData.healInfoList.Add( heal_info );
	}
	
	public virtual void OpponentHeal( HealInfo heal_info )
	{
		opponentData.healInfoList.Add( heal_info );
	}
	
	public virtual void Pause( bool pause_ )
	{
		isPause = pause_;
		
		{
			Animator[] anims = gameRoot.GetComponentsInChildren<Animator>();
			foreach( Animator anim in anims )
			{
				anim.enabled = !isPause;
			}
		}
		
		if( isPause == true )
		{
			// Saved velocities from any earlier pause are dropped before the current ones are
			// recorded.
			velocityList.Clear();
			angularVelocityList.Clear();
		}
		
		{
			Rigidbody2D[] rbs = gameRoot.GetComponentsInChildren<Rigidbody2D>();
			for( int i = 0; i < rbs.Length; i++ )
			{
				if( isPause == true )
				{
					int instanceId = rbs[i].GetInstanceID();
					velocityList.Add( instanceId, rbs[i].velocity );
					angularVelocityList.Add( instanceId, rbs[i].angularVelocity );
					rbs[i].Sleep();
				}
				else
				{
					rbs[i].WakeUp();
					int instanceId = rbs[i].GetInstanceID();
					// Bodies with no saved entry, such as ones created during the pause, keep
					// whatever velocity they have.
					if( velocityList.dic.ContainsKey( instanceId ) == true )
					{
						rbs[i].velocity = velocityList.dic[instanceId];
						velocityList.Remove( instanceId );
					}
					if( angularVelocityList.dic.ContainsKey( instanceId ) == true )
					{
						rbs[i].angularVelocity = angularVelocityList.dic[instanceId];
						angularVelocityList.Remove( instanceId );
					}
				}
			}
		}

		{
			ParticleSystem[] pss = gameRoot.GetComponentsInChildren<ParticleSystem>();
			for( int i = 0; i < pss.Length; i++ )
			{
				if( isPause == true )
				{
					// The true argument also pauses or plays child particle systems.
					pss[i].Pause( true );
				}
				else
				{
					pss[i].Play( true );
				}
			}
		}
	}
	
	public virtual void AddItem( ItemType item_type, int item_id, int add_count )
	{
		// Items are keyed by id alone, so adding to an existing id ignores item_type, and a count
		// that falls to zero or below removes the entry. A new id is added even when add_count is
		// not positive.
		if( itemList.dic.ContainsKey( item_id ) == true )
		{
			itemList.dic[item_id].count += add_count;
			if( itemList.dic[item_id].count <= 0 )
			{
				itemList.Remove( item_id );
			}
		}
		else
		{
			itemList.Add( item_id, new ItemData( item_type, item_id, add_count ) );
		}
	}

	/// <summary>
	/// Sort order: contracts first by id, then runes and rune pieces by grade, highest first, with
	/// a rune before a piece of equal grade and then by id; all other items follow by id, with
	/// potions placed after them.
	/// </summary>
	public class ItemDataComparer : IComparer<ItemData>
	{
		public int Compare( ItemData data1, ItemData data2 )
		{
			if( data1 == data2 )
			{
				return 0;
			}
			
			if( data1.itemType == ItemType.CONTRACT && data2.itemType == ItemType.CONTRACT )
			{
				if( data1.id < data2.id )
				{
					return -1;
				}
				else if( data1.id > data2.id )
				{
					return 1;
				}
			}
			else
			{
				if( data1.itemType == ItemType.CONTRACT )
				{
					return -1;
				}
				else if( data2.itemType == ItemType.CONTRACT )
				{
					return 1;
				}
				else if( data1.itemType == ItemType.RUNE || data1.itemType == ItemType.RUNE_PIECE )
				{
					if( data2.itemType == ItemType.RUNE || data2.itemType == ItemType.RUNE_PIECE )
					{
						GradeType gradeType1 = GradeType.NONE;
						if( data1.itemType == ItemType.RUNE )
						{
							// Rune grades come from the rune table and rune piece grades from the
							// item table's itemClass, so both ids need entries in those tables.
							gradeType1 = Main.I.runeTable.dic[data1.id].gradeType;
						}
						else
						{
							gradeType1 = (GradeType)Main.I.itemTable.dic[data1.id].itemClass;
						}
						
						GradeType gradeType2 = GradeType.NONE;
						if( data2.itemType == ItemType.RUNE )
						{
							gradeType2 = Main.I.runeTable.dic[data2.id].gradeType;
						}
						else
						{
							gradeType2 = (GradeType)Main.I.itemTable.dic[data2.id].itemClass;
						}
						
						if( gradeType1 > gradeType2 )
						{
							return -1;
						}
						else if( gradeType1 < gradeType2 )
						{
							return 1;
						}
						else
						{
							if( data1.itemType == ItemType.RUNE && data2.itemType == ItemType.RUNE_PIECE )
							{
								return -1;
							}
							else if( data1.itemType == ItemType.RUNE_PIECE && data2.itemType == ItemType.RUNE )
							{
								return 1;
							}
							else if( data1.id < data2.id )
							{
								return -1;
							}
							else if( data1.id > data2.id )
							{
								return 1;
							}
						}
					}
					else
					{
						return -1;
					}
				}
				else
				{
					if( data1.itemType == ItemType.RUNE || data1.itemType == ItemType.RUNE_PIECE )
					{
						return -1;
					}
					else if( data2.itemType == ItemType.RUNE || data2.itemType == ItemType.RUNE_PIECE )
					{
						return 1;
					}
					else if( data1.itemType == ItemType.POTION )
					{
						return 1;
					}
					else if( data2.itemType == ItemType.POTION )
					{
						return -1;
					}
					else if( data1.id < data2.id )
					{
						return -1;
					}
					else if( data1.id > data2.id )
					{
						return 1;
					}
				}
			}
			
			return 0;
		}
	}
	
	public virtual void GameClear( int exp_ )
	{
		Main.I.userInfo.gold.value += gold.value;
		Main.I.userInfo.diamond.value += diamond.value;
		// The potion reward is the count gained minus the count used.
		Main.I.userInfo.AddItem( 800000, gainPotion.value - usePotion.value );
		
		itemList.list.Sort( new ItemDataComparer() );
		
		for( int i = 0; i < itemList.list.Count; i++ )
		{
			ItemData itemData = itemList.list[i];
			// Runes are skipped here, so only other item types reach userInfo.AddItem.
			if( itemData.itemType == ItemType.RUNE )
			{
				continue;
			}
			
			Main.I.userInfo.AddItem( itemData.id, itemData.count );
		}
		
		if( exp_ > 0 )
		{
			for( int i = 0; i < userData.heroList.list.Count; i++ )
			{
				HeroBase hero = userData.heroList.list[i];
				// Each hero's id is looked up in userHeroDataList, so every hero in the list needs
				// an entry there.
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[hero.id];
				userHeroData.AddExp( exp_ );
			}
		}
	}
	
	public virtual void ClearAttackObject()
	{
		int layer = LayerMask.NameToLayer( "HeroAttack" );
		int monLayer = LayerMask.NameToLayer( "MonsterAttack" );
		
		// Objects are destroyed only when both tag and layer match: HeroAttack and HeroSkill tags
		// on the HeroAttack layer, and BossSkill on the MonsterAttack layer.
		GameObject[] gos = GameObject.FindGameObjectsWithTag( "HeroAttack" );
		for( int i = 0; i < gos.Length; i++ )
		{
			if( gos[i].layer == layer )
			{
				Destroy( gos[i] );
			}
		}
		
		gos = GameObject.FindGameObjectsWithTag( "HeroSkill" );
		for( int i = 0; i < gos.Length; i++ )
		{
			if( gos[i].layer == layer )
			{
				Destroy( gos[i] );
			}
		}
		
		gos = GameObject.FindGameObjectsWithTag( "BossSkill" );
		for( int i = 0; i < gos.Length; i++ )
		{
			if( gos[i].layer == monLayer )
			{
				Destroy( gos[i] );
			}
		}
	}
	
	/// <summary>
	/// Destroys each heal's effect objects on both sides before emptying the lists, which ends all
	/// pending heals at once.
	/// </summary>
	public void ClearHealInfo()
	{
		for( int i = 0; i < userData.healInfoList.Count; i++ )
		{
			HealInfo healInfo = userData.healInfoList[i];
			for( int j = 0; j < healInfo.effectObjectList.Count; j++ )
			{
				Destroy( healInfo.effectObjectList[j] );
			}
		}
		
		userData.healInfoList.Clear();

		for( int i = 0; i < opponentData.healInfoList.Count; i++ )
		{
			HealInfo healInfo = opponentData.healInfoList[i];
			for( int j = 0; j < healInfo.effectObjectList.Count; j++ )
			{
				Destroy( healInfo.effectObjectList[j] );
			}
		}
		
		opponentData.healInfoList.Clear();
	}
	
	/// <summary>
	/// Every state change restarts the step counter at 0 and its timer at zero.
	/// </summary>
	public void SetGameState( GameState game_state )
	{
		gameState = game_state;
		SetStep( 0 );
	}
	
	protected void SetStep( int step_ )
	{
		_step = step_;
		_stepTime = 0.0f;
	}
}
