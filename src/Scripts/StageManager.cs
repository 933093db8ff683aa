/*
 * Builds a stage's spawn plan, spawns monsters and item-drop objects as the camera scrolls, and
 * runs the stage from start to its win or loss report. Start either lays out a fixed tutorial
 * stage or reads section rows from an XML table. It loads every prefab it needs once and fills two
 * pending lists ordered by distance. Update reads the camera's movement each frame and pops at
 * most one entry from the front of each list. LateUpdate picks the nearest monster and steps a
 * READY/PLAY/LOSE/VICTORY state machine. Each state waits on _stepTime and, at the end, on server
 * replies before it shows the result dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageManager : GameManager
{
    /// <summary>
    /// Handed to the treasure box as an array in CreateTreasureBoxObject. Start never resets this
    /// or the other static fields, so their values are whatever they hold when the stage starts.
    /// </summary>
    public static List<int> stageItemList = new List<int>();
    /// <summary>
    /// Put into the treasure box at creation, and subtracted from gold.value at victory to get the
    /// gold reported to the server.
    /// </summary>
    public static int stageGold = 0;
    public static int stageDiamond = 0;
    /// <summary>
    /// Passed to GameClear at victory.
    /// </summary>
    public static int stageExp = 0;
    /// <summary>
    /// Part of the stage's meat cost taken when Start runs; victory takes the rest. For a stage
    /// cost of 6 and consumeMeat 1, Start takes 1 and victory takes 5.
    /// </summary>
    public static int consumeMeat = 0;

    /// <summary>
    /// Sent with StageEnd on both the loss path and the victory path.
    /// </summary>
    public static int battleId = 0;

	public StageUIManager stageUIManager { get; private set; }

    /// <summary>
    /// Filled in Start from the path "Xml/Chapter/&lt;chapter id&gt;/&lt;stage id&gt;".
    /// </summary>
    public StageSectionTable stageSectionTable = new StageSectionTable();
    /// <summary>
    /// Prefab cache keyed by monster id, filled by AddMonsterData so each prefab is loaded once.
    /// Start reads each monster's collider width from it, and CreateMonster instantiates from it.
    /// </summary>
    public Dictionary<int, GameObject> monsterPrefabDic = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> itemDropObjectPrefabDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Pending monster spawns. Update_Monster only looks at index 0, so entries spawn in the order
    /// they were added.
    /// </summary>
    public List<MonsterData> monsterDataList = new List<MonsterData>();
    /// <summary>
    /// Pending item-drop spawns. Start sorts them by distance because table items get random
    /// positions.
    /// </summary>
    public List<ItemDropObjectData> itemDropObjectDataList = new List<ItemDropObjectData>();
    
    /// <summary>
    /// Created in Start just past the stage's end. The victory steps read its ItemDropObject to
    /// decide whether the leader walks to it.
    /// </summary>
    public GameObject treasureBoxObject { get; private set; }
    public GameObject treasureBoxPrefab;

    /// <summary>
    /// Only changed by the tutorial layout, which turns off touch attack and dot resistance.
    /// </summary>
    public TouchRect touchRect;

    /// <summary>
    /// Equals 1280 plus the summed range of every monster section, or 11080 for the tutorial
    /// layout.
    /// </summary>
    public float totalStageDistance { get; private set; } // 스테이지의 총 거리

    //// 현재 히어로가 스테이지에서 진행된 거리
    public float currentStageDistance { get; private set; }

    /// <summary>
    /// Once set, Update_Stage stops spawning and stops advancing the distance, so any pending
    /// entries never spawn.
    /// </summary>
    public bool isStageEnd { get; private set; }

    /// <summary>
    /// Hp as of the previous text-balloon check, used to see hp cross the 15% line instead of
    /// sitting below it.
    /// </summary>
    private float _oldHp = 0.0f;
	/// <summary>
	/// Keeps the boss warning and the boss music to a single trigger.
	/// </summary>
	private bool _showWarningEffect = false;
	/// <summary>
	/// If no BOSS entry is ever added this stays 0, so the warning fires on the first update and
	/// the item slot range in Start is empty.
	/// </summary>
	private float _warningEffectDistance = 0.0f; // 보스 게임오브젝트의 시작점 distance 노출씬 이펙트
    /// <summary>
    /// Becomes true in PLAY step 0 outside the tutorial, and starts the periodic SERVER balloon.
    /// </summary>
    private bool _enableServerTextBalloon = false;
    /// <summary>
    /// Starts at 0, so the first SERVER balloon shows on the first eligible frame. Later waits are
    /// 20–40 seconds.
    /// </summary>
    private float _targetServerTextBalloonTime = 0.0f;
    private float _serverTextBalloonTime = 0.0f;
    /// <summary>
    /// Camera position from the previous frame. Update_Stage uses the difference as this frame's
    /// progress.
    /// </summary>
    private Vector3 _cameraOldPos = Vector3.zero;
	
	/// <summary>
	/// Set when a BOSS-type monster is spawned. Victory needs this flag and an empty monsterList,
	/// so clearing the field before the boss appears does not win.
	/// </summary>
	public bool isCreateBoss { get; private set; }
	/// <summary>
	/// The best star count saved before this play, read in Start before victory may raise it.
	/// </summary>
	public int oldStar { get; private set;}
	public int star { get; private set; }

    /// <summary>
    /// One pending monster spawn. distance is the world x that CreateMonster places it at, and
    /// Update_Monster compares it to the camera's x.
    /// </summary>
    public class MonsterData
    {
        public MonsterData(int id_, int level_, float distance_, MonsterType type_)
        {
            id = id_;
            level = level_;
            distance = distance_;
            type = type_;
        }

        public int id { get; internal set; }
        public int level { get; internal set; }
        public float distance { get; internal set; }
        public MonsterType type { get; internal set; }
    }

    /// <summary>
    /// One pending item-drop spawn. enableDrop is false for tutorial items and true for table
    /// items, and is passed to SetEnableDrop when spawned.
    /// </summary>
    public class ItemDropObjectData
    {
        public ItemDropObjectData(int id_, int level_, float distance_, bool enable_drop)
        {
            id = id_;
            level = level_;
            distance = distance_;
            enableDrop = enable_drop;
        }

        public int id { get; internal set; }
        public int level { get; internal set; }
        public float distance { get; internal set; }

        public bool enableDrop { get; internal set; }

    }
    
    /// <summary>
    /// Orders entries by ascending distance. Equal distances and the same reference both give 0, so
    /// List.Sort may leave ties in any order.
    /// </summary>
    private class ItemDropObjectDataComparer : IComparer<ItemDropObjectData>
	{
		public int Compare( ItemDropObjectData data1, ItemDropObjectData data2 )
		{
			if( data1 == data2 )
			{
				return 0;
			}
			
			if( data1.distance > data2.distance )
			{
				return 1;
			}
			else if( data1.distance < data2.distance )
			{
				return -1;
			}
			
			return 0;
		}
	}
    
	/// <summary>
	/// Turns off 2D collision for the listed layer pairs. Among these layers only Hero–Monster,
	/// HeroAttack–Monster, HeroAttack–ItemDropObject, Default–Default and TouchObject–TouchObject
	/// still collide. These are global Physics2D settings, not per-object ones.
	/// </summary>
	protected override void Awake()
    {
        base.Awake();

        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("Hero"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("Monster"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("HeroAttack"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("Object"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("ItemDropObject"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("TouchObject"), true);
        
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("Hero"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("HeroAttack"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("Object"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("ItemDropObject"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("TouchObject"), true);
        
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Monster"), LayerMask.NameToLayer("Monster"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Monster"), LayerMask.NameToLayer("Object"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Monster"), LayerMask.NameToLayer("ItemDropObject"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Monster"), LayerMask.NameToLayer("TouchObject"), true);
        
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("HeroAttack"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("Object"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("HeroAttack"), LayerMask.NameToLayer("TouchObject"), true);
        
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Object"), LayerMask.NameToLayer("Object"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Object"), LayerMask.NameToLayer("ItemDropObject"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Object"), LayerMask.NameToLayer("TouchObject"), true);
        
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDropObject"), LayerMask.NameToLayer("ItemDropObject"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDropObject"), LayerMask.NameToLayer("TouchObject"), true);
    }
    
	protected override void Start()
    {
        base.Start();
        // READY makes LateUpdate_GameState wait one second before heroes move and the camera
        // scrolls.
        SetGameState( GameState.READY );

        string file_name = string.Empty;

        // Must come first: it sets userData.hp to maxHp for _oldHp and assigns the leader that the
        // treasure box and every spawn are positioned from.
        SetUserHero();
        
        _oldHp = userData.hp;

        int potion_count = Main.I.userInfo.GetItemCount(800000);
		// The count held of item 800000 is shown, capped at 3.
		potion.value = Mathf.Min( 3, potion_count );
		gainPotion.value = 0;
		usePotion.value = 0;

        // 첫 번째 튜토리얼 스탭일 경우
        if (Main.I.userInfo.clientOption.basicTutorialStep == 5)
        {
            touchRect.enableTouchAttack = false;
            touchRect.enableDotResistance = false;

            TutorialManager.I.EnableSelectable(false);
            
            // Step 6 is what PLAY step 0 checks to keep the potion and auto-skill buttons off
            // during this fight.
            Main.I.userInfo.clientOption.basicTutorialStep = 6;

            float distance = 1280f;

            AddMonsterData(new MonsterData(30000, 1, distance += 200f, MonsterType.MONSTER));
            AddMonsterData(new MonsterData(30001, 1, distance += 200f, MonsterType.MONSTER));
            AddMonsterData(new MonsterData(30000, 1, distance += 1000f, MonsterType.MONSTER));
            AddMonsterData(new MonsterData(30001, 1, distance += 200f, MonsterType.MONSTER));
            AddMonsterData(new MonsterData(30002, 1, distance += 1000f, MonsterType.MONSTER));
            AddMonsterData(new MonsterData(30001, 1, distance += 100f, MonsterType.MONSTER));
            AddMonsterData(new MonsterData(30000, 1, distance += 100f, MonsterType.MONSTER));

            AddItemDropObjectData(new ItemDropObjectData(60000, 1, distance += 1000f, false));
            AddItemDropObjectData(new ItemDropObjectData(60002, 1, distance += 1000f, false));
            AddItemDropObjectData(new ItemDropObjectData(60001, 1, distance += 1000f, false));

            AddMonsterData(new MonsterData(30010, 3, distance += 2000f, MonsterType.MONSTER));
            
            AddMonsterData(new MonsterData(30022, 1, distance += 2000f, MonsterType.BOSS));
            _warningEffectDistance = distance - 1500f;
            
            totalStageDistance = distance;

            currentStageDistance = Util.SCREEN_WIDTH / 2;
        }
        else
        {
            // 기초 전투 튜토리얼 진행중
            if (Main.I.userInfo.clientOption.basicTutorialStep == 206)
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 210;
            }
            else if (Main.I.userInfo.clientOption.basicTutorialStep <= 500 && Main.I.playStageId == 700040)
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 501;
            }
            // 메탈던전 전투제 튜토리얼 진행중
            else if (Main.I.userInfo.clientOption.basicTutorialStep <= 600 && Main.I.playStageId == 702130)
			{
				Main.I.userInfo.clientOption.basicTutorialStep = 601;
			}

            file_name = "Xml/Chapter/" + (Main.I.currentChapterId).ToString() + "/" + (Main.I.playStageId).ToString();
            stageSectionTable.Init(file_name);

            float distance = 1280f; // 스테이지 시작점 distance
            float intervalDistance = 0.0f; // range 거리에 누적된 거리
            float totalIntervalDistance = 0.0f; // 전체 스테이지에 누적된 거리 

            // Sections with id below 100 are monster sections placed end to end, and higher ids
            // are item sections handled below. Each monster section walks forward in steps of
            // interval while the step stays within range. With range 1000 and interval 300, groups
            // appear at +300, +600 and +900, because 1200 exceeds 1000. Each group spawns a random
            // number of monsters between minCount and maxCount.
            for( int i = 0; i < stageSectionTable.list.Count; i++ )
            {
                StageSectionTable.SectionData sec = stageSectionTable.list[i];
                
                if( sec.id < 100 )
                {
	                while (intervalDistance + sec.interval <= sec.range)
	                {
	                    intervalDistance += sec.interval;
	                    totalIntervalDistance += sec.interval;

	                    int monster_count = Util.RandomMinMax(sec.minCount, sec.maxCount);

	                    float add_distance = 0.0f;

	                    for (int j = 0; j < monster_count; j++)
	                    {
	                        // Weighted pick: the entry rates are added up until the sum exceeds
	                        // the random percent. With rates 30 and 70 and a roll of 45, the first
	                        // sum of 30 fails and 100 picks the second entry. If the rates sum to
	                        // no more than the roll, nothing spawns for this slot.
	                        float random_value = Util.GetPercent();

	                        float check_value = 0.0f;

	                        for (int n = 0; n < sec.objectData.Length; n++)
	                        {
	                            StageSectionTable.ObjectData obj_data = sec.objectData[n];
	                            check_value += obj_data.rate;
	                            if (check_value > random_value)
	                            {
	                                int monster_id = obj_data.id;
	                                int level = obj_data.level;

	                                // Section start plus the interval steps so far in this
	                                // section, plus the spacing of earlier monsters in this group.
	                                float dis = distance + totalIntervalDistance + add_distance;

	                                // A section type other than the three handled leaves the
	                                // monster as NONE, which never sets isCreateBoss.
	                                MonsterType type = MonsterType.NONE;
                                        
	                                if (sec.type == StageSectionTable.SectionType.NORMAL )
	                                {
	                                    type = MonsterType.MONSTER;
	                                }
	                                else if (sec.type == StageSectionTable.SectionType.MINI_BOSS )
	                                {
	                                    type = MonsterType.MINI_BOSS;
	                                }
	                                else if (sec.type == StageSectionTable.SectionType.BOSS )
	                                {
	                                    type = MonsterType.BOSS;
	                                }

	                                MonsterData monster_data = new MonsterData(monster_id, level, dis, type);
	                                AddMonsterData(monster_data);

	                                if (type == MonsterType.BOSS)
	                                {
	                                    // The warning shows 1500 before the boss. If several BOSS
	                                    // entries exist, the last one added sets it.
	                                    _warningEffectDistance = dis - 1500f;
	                                }
	                                    
	                                // The prefab is already cached because AddMonsterData ran just
	                                // above for this id.
	                                float monster_width = monsterPrefabDic[monster_id].GetComponent<BoxCollider2D>().size.x;

	                                // The next monster in the group lands between half and the
	                                // full width of this one further on. A width of 200 adds 100
	                                // to 200.
	                                add_distance += Util.RandomMinMax(monster_width / 2.0f, monster_width);
	                                break;
	                            }
	                        }
	                    }
	                }

	                // Only monster sections move the section start forward, so item sections add
	                // no length.
	                distance += sec.range;
                }
                
                // Reset for every section, item sections included, so each monster section's steps
                // start from its own start.
                totalIntervalDistance = 0.0f;
                intervalDistance = 0.0f;
            }

            totalStageDistance = distance;

            currentStageDistance = Util.SCREEN_WIDTH / 2;
            
            // Candidate x offsets for items, every 300 from one screen width up to one screen
            // width before the boss warning. Each slot is removed once used, so no two items share
            // one across all item sections.
            List<int> item_distance_info_list = new List<int>();

            int item_interval = 300;

            for (int i = (int)Util.SCREEN_WIDTH; i < _warningEffectDistance - Util.SCREEN_WIDTH; i += item_interval)
            {
                item_distance_info_list.Add(i);
            }

            for( int i = 0; i < stageSectionTable.list.Count; i++ )
            {
                StageSectionTable.SectionData sec = stageSectionTable.list[i];

                // Item positions are measured from the stage start, not from any section's start.
                distance = 1280f; // 스테이지 시작점 distance

                if (sec.id >= 100)
                {
                    // Only the first object of an item section is used, and its rate is the chance
                    // the whole section spawns anything.
                    StageSectionTable.ObjectData obj = sec.objectData[0];

                    float rate = obj.rate;
                    float value = Util.GetPercent();

                    if (value < rate)
                    {
                        int object_id = obj.id;
                        int level = obj.level;

                        // Capped at the slots left, so the removals below cannot run out.
                        int randomCount = Mathf.Min(item_distance_info_list.Count, Util.RandomMinMax(sec.minCount, sec.maxCount));

                        for (int j = 0; j < randomCount; j++)
                        {
                            // The int overload of UnityEngine's Random.Range excludes the maximum,
                            // so the index is always valid.
                            int random = Random.Range(0, item_distance_info_list.Count);
                            float pos_x = distance + item_distance_info_list[random];
                            item_distance_info_list.RemoveAt(random);

                            ItemDropObjectData item_data = new ItemDropObjectData(object_id, level, pos_x, true);
                            AddItemDropObjectData(item_data);
                        }
                    }
                }
            }
            
            item_distance_info_list.Clear();
        }

        // Item positions were picked at random, and Update_ItemDropObject needs the nearest one at
        // index 0.
        itemDropObjectDataList.Sort( new ItemDropObjectDataComparer() );

        // Sets the camera baseline so the first frame's movement does not count setup.
        _cameraOldPos = Camera.main.transform.position;

        isStageEnd = false;
        isCreateBoss = false;

	    stageUIManager = GameUIManager.I.GetComponent<StageUIManager>();

        // Needs totalStageDistance, so it must follow the layout code.
        CreateTreasureBoxObject();

        // Takes the part of the meat cost due when the stage starts; victory takes the rest.
        Main.I.userInfo.AddMeat(-consumeMeat, false);

        UserInfo.UserStageData user_stage_data = Main.I.userInfo.userStageDataList.dic[Main.I.playStageId];
        oldStar = user_stage_data.star;

        SoundManager.I.PlayBgm(Main.I.stageTable.dic[Main.I.playStageId].bgmName);

        // Frees memory after all stage prefabs are loaded and before play begins.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
	
	protected override void  Update()
	{
        // While paused, neither the base update nor stage progress runs.
        if( isPause ) return;
        
        base.Update();
	    Update_Stage();
	}
    
    private void Update_Stage()
    {
        if( isStageEnd ) return;

        // Progress comes from how far the camera moved, not from any hero's position.
        float camera_distance = Camera.main.transform.position.x - _cameraOldPos.x;
        _cameraOldPos = Camera.main.transform.position;

        // Spawning runs before the distance update, and it compares the camera's world x rather
        // than currentStageDistance.
        Update_Monster();
        Update_ItemDropObject();

        currentStageDistance += camera_distance;
        
        if( !_showWarningEffect && currentStageDistance >= _warningEffectDistance )
        {
			stageUIManager.warningEffect.SetActive(true);
            _showWarningEffect = true;
            SoundManager.I.PlayBgm( "BgmBoss" );
        }

        // currentStageDistance starts at half the screen width, so the stage ends once the camera
        // has moved totalStageDistance + 380 minus one screen width from its start.
        float boss_distance = totalStageDistance + 380f - Util.SCREEN_WIDTH / 2.0f;
        
        if( currentStageDistance >= boss_distance )
        {
            currentStageDistance = boss_distance;
            isStageEnd = true;
        }
    }

    private void Update_Monster()
    {
        // At most one monster spawns per frame, when the camera x reaches its distance minus one
        // screen width. For distance 3000 that is camera x ≥ 3000 − SCREEN_WIDTH.
        if( monsterDataList.Count == 0 ) return;

        Vector3 camera_pos = Camera.main.transform.position;
        MonsterData data = monsterDataList[0];

        if( camera_pos.x >= data.distance - Util.SCREEN_WIDTH )
        {
            CreateMonster( data );
            // Removing by reference drops the same entry that was read from index 0.
            monsterDataList.Remove( data );
        }
    }
    
    private void Update_ItemDropObject()
    {
        // Same rule as Update_Monster: one item per frame, taken from the front of the sorted
        // list.
        if( itemDropObjectDataList.Count == 0 ) return;

        Vector3 camera_pos = Camera.main.transform.position;
        ItemDropObjectData data = itemDropObjectDataList[0];

        if( camera_pos.x >= data.distance - Util.SCREEN_WIDTH )
        {
            CreateItemDropObject( data );
            itemDropObjectDataList.Remove( data );
        }
    }

	/// <summary>
	/// The nearest monster is picked before the state machine reads it.
	/// </summary>
	protected override void LateUpdate ()
	{
        if( isPause ) return;
        
        base.LateUpdate();
        LateUpdate_MonsterList();
	    LateUpdate_GameState();
        LateUpdate_TextBalloon();
	}
    
    /// <summary>
    /// Picks the live monster whose collider's left edge is leftmost, skipping any whose left edge
    /// is more than 640 right of the camera x. If none qualify, nearMonster stays null.
    /// </summary>
    private void LateUpdate_MonsterList()
    {
        nearMonster = null;

        for( int i = 0; i < monsterList.Count; i++ )
        {
            GameObject monster_object = monsterList[i];
            Monster monster = monster_object.GetComponent<Monster>();

            if (monster.isDeath) continue;

            BoxCollider2D box = monster_object.GetComponent<BoxCollider2D>();
            
            // The left edge is position x plus collider center x minus half its width.
            float monster_left_point = monster_object.transform.position.x + box.center.x - box.size.x / 2.0f;

            if (monster_left_point > Camera.main.transform.position.x + 640f)
            {
                continue;
            }

            if( nearMonster == null )
            {
                nearMonster = monster_object;
            }
            else
            {
                BoxCollider2D near_monster_box = nearMonster.GetComponent<BoxCollider2D>();
                float near_monster_left_point = nearMonster.transform.position.x + near_monster_box.center.x - near_monster_box.size.x / 2.0f;

                if( near_monster_left_point > monster_left_point )
                {
                    nearMonster = monster_object;
                }
            }
        }
    }

    private void LateUpdate_GameState()
    {
        // Every state and step below waits on this timer against its own threshold.
        _stepTime += Time.deltaTime;

        if( gameState == GameState.READY )
        {
            // After one second in READY, every hero starts moving and the camera begins scrolling.
            if( _stepTime >= 1.0f )
            {
                for( int i = 0; i < userData.heroList.list.Count; i++ )
                {
                    HeroBase hero = userData.heroList.list[i];
                    hero.SetMove( true );
                }

                Camera.main.GetComponent<GameCamera>().EnableScroll(true);

                SetGameState( GameState.PLAY );
            }
        }
        else if( gameState == GameState.PLAY )
        {
            switch (_step)
			{
				case 0:
				{
                    // Holds PLAY step 0 for one second before enabling the buttons.
                    if( _stepTime > 1.0f )
                    {
                        // 튜토리얼 전투에서는 회복이 이루어지지 않도록 튜토리얼 진행중에는 회복약 버튼 및 자동스킬 버튼 클릭이 안되도록.
                        // 기초전투 중일때는 회복약 버튼 활성화 스킵
                        if( Main.I.userInfo.clientOption.basicTutorialStep != 6 )
                        {
                            stageUIManager.potionButton.interactable = true;
                            stageUIManager.autoSkillButton.interactable = true;
                            _enableServerTextBalloon = true;
                        }

                        SetStep(1);
                    }
					break;
				}
				
				case 1:
				{
                    // 죽었거나 보스전투 끝나면 스테이지 종료
                    if (userData.hp <= 0f)
                    {
                        ClearAttackObject();
                        ClearHealInfo();

                        for( int i = 0; i < userData.heroList.list.Count; i++ )
						{
							HeroBase hero = userData.heroList.list[i];
							hero.SetMove(false);
							hero.EnableAttack( false );
							hero.ClearBuffInfoList();
							hero.ClearDotAttackInfoList();
							hero.ClearStunInfoList();
                        }

                        stageUIManager.touchSign.SetActive( false );
                        SetGameState(GameState.LOSE);
                        break;
                    }

					// A win needs a boss to have spawned and monsterList to be empty.
					if( isCreateBoss && monsterList.Count == 0 )
					{
						ClearAttackObject();
						ClearHealInfo();
                        
						for( int i = 0; i < userData.heroList.list.Count; i++ )
						{
							HeroBase hero = userData.heroList.list[i];
							hero.SetMove(false);
							hero.EnableAttack( false );
							hero.ClearBuffInfoList();
							hero.ClearDotAttackInfoList();
							hero.ClearStunInfoList();
						}

                        stageUIManager.touchSign.SetActive( false );
						SetGameState(GameState.VICTORY);
						break;
					}
                    
                    // On NAMED stages the boss hp bar opens once, as soon as the nearest monster
                    // is a BOSS.
                    if( Main.I.stageTable.dic[Main.I.playStageId].stageType == StageType.NAMED )
                    {
						if( stageUIManager.gameProgressBar.showBossHp == false )
						{
							if( nearMonster != null && nearMonster.GetComponent<Monster>().monsterType == MonsterType.BOSS )
							{
								stageUIManager.gameProgressBar.ShowBossHp();
							}
						}						
					}
                    
                    break;
                }
            }
        }
        else if( gameState == GameState.LOSE )
        {
            switch (_step)
			{
				// Loss sequence: balloon and fail sound, heroes run after one second, report to
				// the server after another, then wait for the reply.
				case 0:
				{
                    if( _stepTime >= 1.0f )
                    {
                        stageUIManager.textBaloon.Enable(true, UITextBalloon.Type.LOSE, 3.0f);

                        SoundManager.I.StopBgm();
                        SoundManager.I.PlaySound("Fail");
                        
                        SetStep(1);
                    }
                    
					break;
				}
				
				case 1:
				{
                    if( _stepTime >= 1.0f )
                    {
                        for( int i = 0; i < userData.heroList.list.Count; i++)
                        {
                            HeroBase hero = userData.heroList.list[i];
                            hero.Run();
                        }
                        
						SetStep(2);
					}
					break;
				}

				case 2:
				{
					if( _stepTime >= 1.0f )
					{
						// Result 0 with all rewards and the star count at zero.
						NetworkManager.I.StageEnd( Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, battleId, 0, 0, 0, 0, 0, 0 );
						SetStep(3);
					}
					break;
				}
				
				case 3:
				{
					// On an error reply the sequence stays at step 3 and the dialog never opens.
					// Step 99 has no case, so the machine idles after the dialog.
					if( NetworkManager.I.IsWaitingReply() == false && NetworkManager.I.lastErrorCode == ErrorCode.NONE )
					{
						stageUIManager.stageFailDlg.Enable(true);

						SetStep(99);
					}
					break;
                }
            }
        }
        else if( gameState == GameState.VICTORY )
        {
            // Read every VICTORY frame, because steps 1 and 2 watch whether the box can still
            // drop.
            ItemDropObject treasurebox_item = treasureBoxObject.GetComponent<ItemDropObject>();
            
            switch (_step)
			{
				case 0:
				{
                    if (_stepTime >= 1.0f)
                    {
                        stageUIManager.textBaloon.Enable(true, UITextBalloon.Type.VICTORY, 3.0f);
                        
                        for (int i = 0; i < userData.heroList.list.Count; i++)
                        {
                            HeroBase hero = userData.heroList.list[i];
                            // The main hero skips the win pose here and does it after reaching the
                            // box.
                            if (hero.id == (int)CharacterIndex.HERO) continue; // 주인공제외
                            
                            hero.Win();
                        }

                        SoundManager.I.StopBgm();
                        SoundManager.I.PlaySound("Victory");

                        treasureBoxObject.GetComponent<ItemDropObject>().SetEnableDrop(true);
                        SetStep(1);
                    }
                    
					break;
				}
				
				case 1:
				{
					// If the box can still drop after three seconds, the leader walks to it. If it
					// can no longer drop, the leader stops and rating begins.
					if( treasurebox_item.enableDrop == true )
					{
						if( _stepTime >= 3.0f )
						{
							userData.leader.GetComponent<HeroBase>().SetMove(true);
							Camera.main.GetComponent<GameCamera>().EnableScroll(true);
							SetStep(2);
						}
					}
					else if( treasurebox_item.enableDrop == false )
					{
						userData.leader.GetComponent<HeroBase>().SetMove(false);
						SetStep(3);
					}
					break;
				}
				
				case 2:
				{
                    Vector3 pos = userData.leader.transform.position;

                    // Within 150 of the box's x the leader attacks it and it drops its contents.
                    // This needs a Hero_10000 component on the leader.
                    if( pos.x > treasureBoxObject.transform.position.x - 150f )
                    {
                        userData.leader.GetComponent<HeroBase>().SetMove(false);
                        userData.leader.GetComponent<Hero_10000>().TouchAttack();
                        userData.leader.Win();
                        treasurebox_item.ItemDrop( false );
                        SetStep(3);
                    }
                    else if( treasurebox_item.enableDrop == false )
                    {
                        userData.leader.GetComponent<HeroBase>().SetMove(false);
                        userData.leader.Win();
                        SetStep(3);
                    }
                    break;
                }
                
                case 3:
                {
                    if (_stepTime >= 3.0f)
                    {
	                    // Star rating from total hp ratio: 700/1000 is 0.7 for 3 stars, 400/1000
	                    // is 0.4 for 2, and 300/1000 is 0.3 for 1. A win always gives at least one
	                    // star.
	                    float hero_tot_hp_rate = Util.Round(userData.hp / userData.maxHp, 3);
	                    star = 0;
	                    
	                    // 3st : 0.665 이상
	                    if (hero_tot_hp_rate >= 0.665f)
	                    {
	                        star = 3;
	                    }
	                    // 2st : 0.338 이상 0.665 미만
	                    else if (hero_tot_hp_rate >= 0.338f)
	                    {
	                        star = 2;
	                    }
	                    else
	                    {
	                        star = 1;
	                    }
		
	                    UserInfo.UserStageData user_stage_data = Main.I.userInfo.userStageDataList.dic[Main.I.playStageId];
	                    // The saved rating only goes up; a worse replay keeps the old value.
	                    if (star > user_stage_data.star)
	                    {
	                        user_stage_data.SetStar(star);
	                    }
	                    
                        ChapterTable.ChapterData chapter_data = Main.I.chapterTable.dic[Main.I.currentChapterId];
                        if(chapter_data.type == ChapterType.ELITE)//엘리트 들어왔을시만 count+1
                        {
							user_stage_data.playCount++ ;
		                }
                        
                        int progress_stage_id = Main.I.userInfo.userStageInfo.progressStageId[chapter_data.type];
                        // Progress advances only when the cleared stage is the chapter type's
                        // current progress stage, so replays do not advance it.
                        if(progress_stage_id == Main.I.playStageId)
                        {
                            Main.I.userInfo.userStageInfo.NextStage( chapter_data.type );
                        }

                        // The rest of the meat cost, since consumeMeat was already taken in Start.
                        int consume_meat = Main.I.stageTable.dic[Main.I.playStageId].meat - consumeMeat;
                        Main.I.userInfo.AddMeat(-consume_meat, false);
                        
                        GameClear( stageExp );
                        
                        // Reports the gold and diamonds gained during play above the treasure box
                        // amounts. For gold.value 1500 and stageGold 1000, it reports 500.
                        int add_gold = gold.value - stageGold;
                        int add_diamond = diamond.value - stageDiamond;

                        // Result 1 with potion counts and the star rating.
                        NetworkManager.I.StageEnd( Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, battleId, 1,
                            add_gold, add_diamond, gainPotion.value, usePotion.value, star );
                        SetStep(4);
                    }
                    
					break;
				}
				
				case 4:
				{
					// Steps 4 to 6 each wait for the previous request's reply without error before
					// raising the stage-clear mission, then the elite mission on elite chapters,
					// then opening the clear dialog.
					if( NetworkManager.I.IsWaitingReply() == false && NetworkManager.I.lastErrorCode == ErrorCode.NONE )
					{     
						UserInfo.UserDailyMissionData daily_mission_data = Main.I.userInfo.userDailyMissionDataList.dic[ DailyMissionType.STAGE_CLEAR ];
						
						if( daily_mission_data.IsComplete() == false )
						{
							daily_mission_data.value++;
							NetworkManager.I.SetDailyMissionProgress( Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, daily_mission_data.id, 1 );
						}
						SetStep(5);
					}
					break;
				}

				case 5:
				{
					if( NetworkManager.I.IsWaitingReply() == false && NetworkManager.I.lastErrorCode == ErrorCode.NONE )
					{
						if( Main.I.chapterTable.dic[ Main.I.currentChapterId ].type == ChapterType.ELITE )
						{
							UserInfo.UserDailyMissionData daily_mission_data = Main.I.userInfo.userDailyMissionDataList.dic[ DailyMissionType.ELITE_STAGE_CLEAR ];
							
							if( daily_mission_data.IsComplete() == false )
							{
								daily_mission_data.value++;
								NetworkManager.I.SetDailyMissionProgress( Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, daily_mission_data.id, 1);
							}
						}
						SetStep(6);
					}
					break;
				}

				case 6:
				{
					if( NetworkManager.I.IsWaitingReply() == false && NetworkManager.I.lastErrorCode == ErrorCode.NONE )
					{
						stageUIManager.stageClearDlg.Enable(true);
						
						SetStep(99);
					}
					break;
                }
            }
        }
    }

    /// <summary>
    /// Runs only in PLAY. It shows a low-hp balloon and, before the boss warning, a SERVER balloon
    /// every 20–40 seconds.
    /// </summary>
    protected virtual void LateUpdate_TextBalloon()
    {
        if (gameState != GameState.PLAY) return;
        
        if( userData.hp > 0.0f )
        {
            // Fires only on crossing the line. With maxHp 1000, going from 160 to 140 fires once,
            // and staying at 140 does not fire again.
            if( _oldHp > userData.maxHp * 0.15f && userData.hp <= userData.maxHp * 0.15f )
            {
                stageUIManager.textBaloon.Enable(true, UITextBalloon.Type.HP_15, 3.0f);

                // A low-hp balloon also restarts the SERVER balloon wait.
                _targetServerTextBalloonTime = Util.RandomMinMax(20, 40);
                _serverTextBalloonTime = 0.0f;
            }

            // Only updated while hp is above 0.
            _oldHp = userData.hp;
        }
        
        if( _enableServerTextBalloon && currentStageDistance < _warningEffectDistance )
        {
            _serverTextBalloonTime += Time.deltaTime;
            if (_serverTextBalloonTime >= _targetServerTextBalloonTime)
            {
                stageUIManager.textBaloon.Enable(true, UITextBalloon.Type.SERVER, 3.0f);

                _targetServerTextBalloonTime = Util.RandomMinMax(20, 40);
                _serverTextBalloonTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Clears the item prefab cache and both pending lists. It leaves monsterPrefabDic and the
    /// spawned objects as they are.
    /// </summary>
    public void Clear()
    {
		itemDropObjectPrefabDic.Clear();
		monsterDataList.Clear();
        itemDropObjectDataList.Clear();
    }

    /// <summary>
    /// Queues a spawn and loads its prefab the first time the id is seen. Ids of 40000 and up load
    /// from the Boss folder, and CreateMonster uses the same line to pick BossBase or MonsterBase.
    /// </summary>
    private void AddMonsterData(MonsterData monster_data)
    {
        monsterDataList.Add(monster_data);

        if (monsterPrefabDic.ContainsKey(monster_data.id) == false)
        {
            string file_name = string.Empty;
            if (monster_data.id >= 40000) //몬스터 39999 초과가 보스들의 시작 
            {
                file_name = "Prefabs/Boss/Boss_" + (monster_data.id).ToString();
            }
            else
            {
                file_name = "Prefabs/Monster/Monster_" + (monster_data.id).ToString();
            }
            // The `as` cast yields null if the asset isn't a GameObject, and that null would be
            // cached for the id.
            GameObject monster_prefab = Resources.Load(file_name) as GameObject;
            
            monsterPrefabDic.Add(monster_data.id, monster_prefab);
        }
    }

    private void AddItemDropObjectData(ItemDropObjectData itemDropObject_data)
    {
        itemDropObjectDataList.Add(itemDropObject_data);

        if (itemDropObjectPrefabDic.ContainsKey(itemDropObject_data.id) == false)
        {
            string file_name = "Prefabs/Object/Object_" + (itemDropObject_data.id).ToString();
            GameObject itemDropObject_prefab = Resources.Load(file_name) as GameObject;

            itemDropObjectPrefabDic.Add(itemDropObject_data.id, itemDropObject_prefab);
        }
    }

    /// <summary>
    /// Spawns from the cached prefab, parented beside the leader. Its x is set to the entry's
    /// distance and its collider bottom to 10 above the ground line.
    /// </summary>
    private void CreateMonster(MonsterData monster_data)
    {
        // 몬스터 생성
        GameObject monster_object = Instantiate(monsterPrefabDic[monster_data.id], userData.leader.transform.position, Quaternion.identity) as GameObject;
        monster_object.transform.parent = userData.leader.transform.parent;
        monsterList.Add(monster_object);

        BoxCollider2D monster_box = monster_object.GetComponent<BoxCollider2D>();
        
        // 몬스터 위치 설정
        Vector3 temp_pos = monster_object.transform.position;
        temp_pos.x = monster_data.distance;
        // The collider bottom, position y plus center y minus half height, comes out at ground +
        // 10.
        temp_pos.y = GameBGManager.I.groundYPos - monster_box.center.y + monster_box.size.y / 2f + 10f;

        temp_pos.z += Util.RandomMinMax(0, 10);

        monster_object.transform.position = temp_pos;
        
		if( monster_data.id >= 40000 ) //몬스터 39999 초과가 보스들의 시작
		{
			monster_object.GetComponent<BossBase>().Init(monster_data.level, monster_data.type);
		}
		else
		{
			monster_object.GetComponent<MonsterBase>().Init(monster_data.level, monster_data.type);            
		}
        
        // isCreateBoss follows the section type, not the id range, so a boss-id monster in a
        // normal section does not set it.
        if( monster_data.type == MonsterType.BOSS )
        {
			isCreateBoss = true;
        }
    }

    /// <summary>
    /// Item objects sit with their collider height centered 10 above ground, ignoring the
    /// collider's center offset, and get the entry's level and drop flag.
    /// </summary>
    private void CreateItemDropObject(ItemDropObjectData itemDropObject_data)
    {
        // 아이템 드랍 오브젝트 생성
        GameObject itemDropObject = Instantiate(itemDropObjectPrefabDic[itemDropObject_data.id], userData.leader.transform.position, Quaternion.identity) as GameObject;
        itemDropObject.transform.parent = userData.leader.transform.parent;
        Vector2 itemDropObject_size = itemDropObject.GetComponent<BoxCollider2D>().size;
        
        // 아이템 드랍 오브젝트 위치 설정
        Vector3 temp_pos = itemDropObject.transform.position;
        temp_pos.x = itemDropObject_data.distance;
        temp_pos.y = GameBGManager.I.groundYPos + itemDropObject_size.y / 2f + 10f;
        itemDropObject.transform.position = temp_pos;

        ItemDropObject ido = itemDropObject.GetComponent<ItemDropObject>();
        ido.Init(itemDropObject_data.level);
        ido.SetEnableDrop(itemDropObject_data.enableDrop);
    }

    /// <summary>
    /// Places the box 300 past the stage length and fills it with the static reward fields. Victory
    /// step 2 stops the leader 150 short of this x.
    /// </summary>
    private void CreateTreasureBoxObject()
    {
        treasureBoxObject = Instantiate(treasureBoxPrefab, userData.leader.transform.position, Quaternion.identity) as GameObject;
        treasureBoxObject.transform.parent = userData.leader.transform.parent;
        Vector2 treasureBoxObject_size = treasureBoxObject.GetComponent<BoxCollider2D>().size;

        Vector3 temp_pos = treasureBoxObject.transform.position;
        temp_pos.x = totalStageDistance + 300f;
        temp_pos.y = GameBGManager.I.groundYPos + treasureBoxObject_size.y / 2f + 10f;
        treasureBoxObject.transform.position = temp_pos;

        treasureBoxObject.GetComponent<ItemDropTeasureBox>().Init(stageGold, stageDiamond, stageItemList.ToArray());
    }

    /// <summary>
    /// Creates the selected heroes in list order, starting 700 left of the camera and 120 further
    /// left each, all at height 300. Any hero whose class is LEADER becomes the leader; if several
    /// are, the last one wins.
    /// </summary>
    private void SetUserHero()
    {
        float interval = 120.0f;

        float distance = Camera.main.transform.position.x - 700f;
        
        float height = 300f;
        
        for (int i = 0; i < Main.I.userInfo.userStageInfo.selectHeroId.Count; i++)
        {
            int userHeroId = Main.I.userInfo.userStageInfo.selectHeroId[i];
            UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[userHeroId]; 

            string _name = "Prefabs/Hero/Hero_" + (userHeroData.id).ToString();
            GameObject _prefab = Resources.Load(_name) as GameObject;
            GameObject _object = Instantiate(_prefab) as GameObject;
            HeroBase _hero = _object.GetComponent<HeroBase>();
            
            _object.transform.parent = gameRoot.transform;
            _object.transform.position = new Vector3(distance, height, 0.0f);
            // Only the first skill level is passed, and the list index i is passed as the hero's
            // slot.
            _hero.Init( CharacterType.USER, userHeroData.star.value, userHeroData.level.value, userHeroData.exp.value, 
                new []{userHeroData.skillLevelArray[0].value}, Main.I.userInfo.userHeroDataList, Main.I.userInfo.userRuneDataList, i);
            
            userData.heroList.Add(_hero.id, _hero);

            if( Main.I.heroTable.dic[_hero.id].classType == ClassType.LEADER )
            {
                userData.leader = _hero;
            }

            distance -= interval;
        }
        
        // Totals are added onto the current userData values. Heroes with hp 400, 300 and 300 give
        // maxHp 1000 when starting from 0, and hp starts full.
        for (int i = 0; i < userData.heroList.list.Count; i++)
        {
            userData.maxHp += userData.heroList.list[i].heroHp;
            userData.heal += userData.heroList.list[i].heal;
        }

        userData.hp = userData.maxHp;
    }
}
