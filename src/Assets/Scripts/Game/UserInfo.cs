/*
 * Holds one player's account state in memory: currencies, owned heroes, items, runes, stage
 * progress, quests, daily missions, arena data, timers and options, all reached through the shared
 * Main.I.userInfo instance. Init builds one hero entry per hero table row, one stage entry per
 * stage table row and the advertising slots, and Update is polled to regenerate meat and roll the
 * arena reward time forward. The nested data classes read the static tables on Main.I and compare
 * against Main.I.serverTime, so those tables and the server clock must be loaded before most
 * members are called. Hero line-ups and options are stored in PlayerPrefs under keys prefixed with
 * userUniqueId and a colon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class UserInfo
{
	[HideInInspector]
	public string userId = SystemInfo.deviceUniqueIdentifier;
	[HideInInspector]
	public int userKey;
	[HideInInspector]
	public int userUniqueId;
	[HideInInspector]
	public string nickname = " ";
	[HideInInspector]
	public SignInType signInType;
	[HideInInspector]
	public string photoUrl = " ";
	/// <summary>
	/// Currency and resource counters are all ProtectInt, each built with its own key string, and
	/// are read and written through .value.
	/// </summary>
	public ProtectInt gold = new ProtectInt("ui.gd");
	public ProtectInt diamond = new ProtectInt("ui.dd");
	public ProtectInt maxMeat = new ProtectInt("ui.mmt");
	public ProtectInt meat = new ProtectInt("ui.mt");
	public ProtectInt normalHeroTicket = new ProtectInt("ui.nht");
	public ProtectInt premiumHeroTicket = new ProtectInt("ui.pht");
	/// <summary>
	/// Each ListEx collection is used through both .list, for ordered iteration, and .dic, for
	/// lookup by key; heroes and stages are keyed by table id, runes by their unique instance id.
	/// </summary>
	public ListEx<int, UserInfo.UserHeroData> userHeroDataList = new ListEx<int, UserInfo.UserHeroData>();
	public ListEx<int, UserInfo.UserItemData> userItemDataList = new ListEx<int, UserInfo.UserItemData>();
	public ListEx<int, UserInfo.UserRuneData> userRuneDataList = new ListEx<int, UserInfo.UserRuneData>();
	public ListEx<int, UserInfo.UserStageData> userStageDataList = new ListEx<int, UserInfo.UserStageData>();
	public ListEx<QuestType, UserInfo.UserQuestData> userQuestDataList = new ListEx<QuestType, UserInfo.UserQuestData>();
	public ListEx<DailyMissionType, UserInfo.UserDailyMissionData> userDailyMissionDataList = new ListEx<DailyMissionType, UserInfo.UserDailyMissionData>();
	public ListEx<AdRewardType, UserInfo.AdvertisingData> advertisingDataList = new ListEx<AdRewardType, UserInfo.AdvertisingData>();
	public UserInfo.UserStageInfo userStageInfo = new UserInfo.UserStageInfo();
	public UserInfo.UserArenaInfo userArenaInfo = new UserInfo.UserArenaInfo();
	public UserInfo.SignInRewardData signInRewardData = new UserInfo.SignInRewardData();
	public UserInfo.Monthly108MonData monthly108MonData = new UserInfo.Monthly108MonData();
	/// <summary>
	/// Daily purchase records each carry a per-day cap passed to the constructor: 15 for meat and
	/// 10 for each of the other three.
	/// </summary>
	public UserInfo.DailyPurchaseData meatPurchaseData = new UserInfo.DailyPurchaseData(15);
	public UserInfo.DailyPurchaseData sweepTicketPurchaseData = new UserInfo.DailyPurchaseData(10);
	public UserInfo.DailyPurchaseData normalHeroPurchaseData = new UserInfo.DailyPurchaseData(10);
	public UserInfo.DailyPurchaseData premiumHeroPurchaseData = new UserInfo.DailyPurchaseData(10);
	public UserInfo.ClientOption clientOption = new UserInfo.ClientOption();
	public UserInfo.GameOption gameOption = new UserInfo.GameOption();
	[HideInInspector]
	public DateTime arenaRewardTime = DateTime.MinValue;
	[HideInInspector]
	public DateTime meatChargeTime = DateTime.MinValue;
	[HideInInspector]
	public DateTime normalHeroFreeTime = DateTime.MinValue;
	[HideInInspector]
	public DateTime premiumHeroFreeTime = DateTime.MinValue;
	[HideInInspector]
	public int mailCount;
	[HideInInspector]
	public int newArenaDefenceRecordCount;
	[HideInInspector]
	public bool newHeroHire;
	[HideInInspector]
	public bool newEnableHeroEvolution;
	[HideInInspector]
	public bool newCompleteDailyMission;
	[HideInInspector]
	public bool newCompleteQuest;
	[HideInInspector]
	public bool newHeroTreasureFree;
	[HideInInspector]
	public bool newMail;
	[HideInInspector]
	public bool newArenaRecord;
	[HideInInspector]
	public int firstBuyFlag;
	[HideInInspector]
	public int tutorialNormalTreasureFlag;
	[HideInInspector]
	public int tutorialPremiumTreasureFlag;
	[HideInInspector]
	public int heroStarterPackagePurchaseCount;
	
	/// <summary>
	/// Fills the hero and stage collections from the static tables; since ListEx.Add is used,
	/// calling this again without Clear would add the same keys a second time.
	/// </summary>
	public void Init()
	{
		for(int i = 0; i < Main.I.heroTable.list.Count; i++)
		{
			HeroTable.HeroData heroData = Main.I.heroTable.list[i];
			UserInfo.UserHeroData userHeroData = new UserInfo.UserHeroData(heroData);
			this.userHeroDataList.Add(heroData.id, userHeroData);
		}
		for(int i = 0; i < Main.I.stageTable.list.Count; i++)
		{
			StageTable.StageData stageData = Main.I.stageTable.list[i];
			UserInfo.UserStageData userStageData = new UserInfo.UserStageData(stageData.id);
			this.userStageDataList.Add(stageData.id, userStageData);
		}
		// Creates exactly four advertising records for the AdRewardType values 1 through 4; value
		// 0 gets no record.
		for(int i = 0; i < 4; i++)
		{
			AdRewardType adRewardType = (AdRewardType)(i + 1);
			UserInfo.AdvertisingData value = new UserInfo.AdvertisingData(adRewardType);
			this.advertisingDataList.Add(adRewardType, value);
		}
	}
	
	/// <summary>
	/// Polled periodically; regenerates meat on a 360-second interval measured from meatChargeTime
	/// and advances the arena reward time.
	/// </summary>
	public void Update()
	{
		// Regeneration runs only below the cap; once full, meatChargeTime stops advancing here and
		// AddMeat restarts it when meat drops below the cap again.
		if(meat.value < maxMeat.value)
		{
			DateTime time = meatChargeTime.AddSeconds(360);
			// A charge is due only when the next charge moment is strictly in the past.
			if(time.Subtract(Main.I.serverTime).Ticks < 0L)
			{
				float resultSeconds = (float)Main.I.serverTime.Subtract(time).TotalSeconds;
				// Counts every interval that has elapsed. Example: meatChargeTime T, server time
				// T+1000: next charge at T+360, 640 seconds past it, so 1 + 640/360 = 1 + 1 = 2
				// meat.
				int chargeCount = 1 + (int)(resultSeconds / 360);
				// The true flag caps the added meat at maxMeat.
				AddMeat(chargeCount, true);
				if(meat.value >= maxMeat.value)
				{
					// When the cap is reached the clock is pinned to now, so leftover partial time
					// is not carried into the next cycle.
					meatChargeTime = Main.I.serverTime;
				}
				else
				{
					// Otherwise the clock moves forward only by whole intervals, keeping the
					// partial time toward the next unit. In the example above the clock becomes
					// T+720, leaving 280 seconds toward the third unit.
					meatChargeTime = meatChargeTime.AddSeconds(chargeCount * 360);
				}
			}
		}
		// Advances by a single day per call, so a reward time several days old needs several
		// Update calls to catch up.
		if(arenaRewardTime.Subtract(Main.I.serverTime).Ticks < 0)
		{
			arenaRewardTime = arenaRewardTime.AddDays(1);
		}
	}
	
	/// <summary>
	/// Counts hired heroes, leaving out the CharacterIndex.HERO entry, which the HERO_HIRE quest
	/// type compares against its target.
	/// </summary>
	public int GetHireHeroCount()
	{
		int hireCount = 0;
		for(int i = 0; i < userHeroDataList.list.Count; i++)
		{
			UserInfo.UserHeroData userHeroData = userHeroDataList.list[i];
			
			if(userHeroData.id == (int)CharacterIndex.HERO)
			{
				continue;
			}
			if(userHeroData.hire == false)
			{
				continue;
			}
			hireCount++;
		}
		return hireCount;
	}
	
	/// <summary>
	/// Changes meat by a signed amount, never below zero and, when max_limit is true, never above
	/// maxMeat; passing false lets rewards push meat past the cap.
	/// </summary>
	public void AddMeat(int add_meat, bool max_limit)
	{
		int prevMeat = meat.value;
		meat.value = Mathf.Max(meat.value + add_meat, 0);
		if(max_limit)
		{
			meat.value = Mathf.Min(meat.value, maxMeat.value);
		}
		// When meat goes from at or above the cap to below it, the regeneration clock on
		// Main.I.userInfo restarts at the current server time, so the first new unit arrives 360
		// seconds later.
		if(prevMeat >= maxMeat.value && meat.value < maxMeat.value)
		{
			Main.I.userInfo.meatChargeTime = Main.I.serverTime;
		}
	}
	
	/// <summary>
	/// Sets an absolute count: a count of zero or less removes an existing entry, an existing entry
	/// is overwritten in place, and a missing item is only created when the count is positive.
	/// </summary>
	public void SetItem(int item_id, int count_)
	{
		if(userItemDataList.dic.ContainsKey(item_id))
		{
			if(count_ <= 0)
			{
				userItemDataList.Remove(item_id);
			}
			else
			{
				UserInfo.UserItemData userItemData = userItemDataList.dic[item_id];
				userItemData.count.value = count_;
			}
		}
		else if(count_ > 0)
		{
			UserInfo.UserItemData userItemData = new UserInfo.UserItemData(item_id, count_);
			userItemDataList.Add(item_id, userItemData);
		}
	}
	
	public void SetItem(UserInfo.UserItemData user_item_data, int count_)
	{
		SetItem(user_item_data.id, count_);
	}
	
	/// <summary>
	/// Adds a signed delta on top of the current count, then defers to SetItem, so a negative
	/// result removes the item. Example: owning 3 and adding -5 gives -2, and the entry is removed.
	/// </summary>
	public void AddItem(int item_id, int add_count)
	{
		int totalCount = add_count;
		if(userItemDataList.dic.ContainsKey(item_id))
		{
			totalCount += userItemDataList.dic[item_id].count.value;
		}
		SetItem(item_id, totalCount);
	}
	
	public void AddItem(UserInfo.UserItemData user_item_data, int add_count)
	{
		AddItem(user_item_data.id, add_count);
	}
	
	/// <summary>
	/// Returns zero for items not held, so callers need no existence check.
	/// </summary>
	public int GetItemCount(int item_id)
	{
		if(userItemDataList.dic.ContainsKey(item_id))
		{
			return userItemDataList.dic[item_id].count.value;
		}
		return 0;
	}
	
	/// <summary>
	/// Registers a rune under the unique id supplied by the caller and returns that same id; it
	/// does not check whether the id is already present.
	/// </summary>
	public int CreateRune(int unique_Id, int rune_id, int enhance_level)
	{
		UserInfo.UserRuneData userRuneData = new UserInfo.UserRuneData(unique_Id, rune_id, enhance_level);
		userRuneDataList.Add(unique_Id, userRuneData);
		return unique_Id;
	}
	
	/// <summary>
	/// Removes nothing when the id is unknown; any hero slot still holding this id is left
	/// unchanged here.
	/// </summary>
	public void RemoveRune(int unique_id)
	{
		if(userRuneDataList.dic.ContainsKey(unique_id))
		{
			userRuneDataList.Remove(unique_id);
		}
	}
	
	/// <summary>
	/// Reports whether a rune of the given type is available for a hero of level level_:
	/// ItemType.RUNE for a free, unequipped rune, else ItemType.RUNE_PIECE for enough pieces to
	/// combine, else ItemType.NONE.
	/// </summary>
	public ItemType IsHaveRune(RuneType rune_type, int level_)
	{
		for(int i = 0; i < userRuneDataList.list.Count; i++)
		{
			UserInfo.UserRuneData userRuneData = Main.I.userInfo.userRuneDataList.list[i];
			RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];
			// The required equip level comes from the RUNE_EQUIP_LEVEL row, indexed by grade minus
			// one, so the first grade value reads entry 0.
			int needLevel = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)runeData.gradeType - 1].value;
			// Only runes with equipHeroId 0, meaning not equipped on any hero, count as available.
			if(userRuneData.equipHeroId == 0 && runeData.runeType == rune_type && level_ >= needLevel)
			{
				return ItemType.RUNE;
			}
		}
		for(int i = 0; i < userItemDataList.list.Count; i++)
		{
			UserInfo.UserItemData userItemData = Main.I.userInfo.userItemDataList.list[i];
			ItemTable.ItemData itemData = Main.I.itemTable.dic[userItemData.id];
			if(itemData.itemType != ItemType.RUNE_PIECE)
			{
				continue;
			}
			GradeType gradeType = (GradeType)itemData.itemClass;
			// A piece's rune type is its itemValue divided by 1000 and truncated. Example:
			// itemValue 3005 gives 3.005, truncated to rune type value 3.
			RuneType runeType = (RuneType)((int)(itemData.itemValue / 1000f));
			int needLevel = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_EQUIP_LEVEL].value[(int)gradeType - 1].value;
			// The number of pieces needed to combine comes from RUNE_COMBINE_PIECE, indexed by
			// itemClass minus one, the same grade index used for the level check.
			int needCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PIECE].value[itemData.itemClass - 1].value;
			if(runeType == rune_type && level_ >= needLevel && userItemData.count.value >= needCount)
			{
				return ItemType.RUNE_PIECE;
			}
		}
		return ItemType.NONE;
	}
	
	/// <summary>
	/// Recomputes the notification flags from current state; each is cleared first so that a flag
	/// whose condition no longer holds turns off.
	/// </summary>
	public void CheckNewValue()
	{
		this.newHeroHire = false;
		this.newEnableHeroEvolution = false;
		this.newCompleteDailyMission = false;
		this.newCompleteQuest = false;
		this.newHeroTreasureFree = false;
		this.newMail = false;
		this.newArenaRecord = false;
		for(int i = 0; i < userHeroDataList.list.Count; i++)
		{
			UserInfo.UserHeroData userHeroData = userHeroDataList.list[i];
			// GetHireRate returns exactly 1 only for an unhired hero with enough contract items,
			// so this flags a hero ready to hire; hired heroes return -1.
			if(userHeroData.GetHireRate() == 1)
			{
				this.newHeroHire = true;
				break;
			}
		}
		for(int i = 0; i < userHeroDataList.list.Count; i++)
		{
			UserInfo.UserHeroData userHeroData = userHeroDataList.list[i];
			if(userHeroData.IsEnableEvolution())
			{
				this.newEnableHeroEvolution = true;
				break;
			}
		}
		for(int i = 0; i < userDailyMissionDataList.list.Count; i++)
		{
			UserInfo.UserDailyMissionData userDailyMissionData = userDailyMissionDataList.list[i];
			// A daily mission counts only when it is complete and its reward has not yet been
			// accepted (acceptFlag 0).
			if(userDailyMissionData.acceptFlag == 0 && userDailyMissionData.IsComplete())
			{
				this.newCompleteDailyMission = true;
				break;
			}
		}
		for(int i = 0; i < userQuestDataList.list.Count; i++)
		{
			UserInfo.UserQuestData userQuestData = userQuestDataList.list[i];
			if(userQuestData.IsComplete())
			{
				this.newCompleteQuest = true;
				break;
			}
		}
		// The treasure flag is set when a normal ticket is held, when the normal free time has
		// been reached, when a premium ticket is held, or, failing all these, when the premium
		// free time has been reached.
		if(this.normalHeroTicket.value <= 0)
		{
			TimeSpan timeSpan = Main.I.serverTime.Subtract(this.normalHeroFreeTime);
			if(timeSpan.Ticks < 0L && this.premiumHeroTicket.value <= 0)
			{
				timeSpan = Main.I.serverTime.Subtract(this.premiumHeroFreeTime);
				if(timeSpan.Ticks >= 0L)
				{
					this.newHeroTreasureFree = true;
				}
			}
			else
			{
				this.newHeroTreasureFree = true;
			}
		}
		else
		{
			this.newHeroTreasureFree = true;
		}
		if(this.mailCount > 0)
		{
			this.newMail = true;
		}
		if(this.newArenaDefenceRecordCount > 0)
		{
			this.newArenaRecord = true;
		}
	}
	
	/// <summary>
	/// Resets the hero, item, rune and stage collections plus stage, arena and client options;
	/// currencies, quests, daily missions and timers are left as they are. Stage and arena Clear
	/// write PlayerPrefs under the userUniqueId current at the time of the call.
	/// </summary>
	public void Clear()
	{
		userHeroDataList.Clear();
		userItemDataList.Clear();
		userRuneDataList.Clear();
		userStageDataList.Clear();
		userStageInfo.Clear();
		userArenaInfo.Clear();
		clientOption.Clear();
	}
	
	/// <summary>
	/// Per-hero progress: hire state, star, level, exp, skill levels and seven rune slots; uniqueId
	/// starts at 0 until SetUniqueId assigns one.
	/// </summary>
	public class UserHeroData
	{
		public int id { get; internal set; }
		public int uniqueId { get; internal set; }
		public bool hire;
		public ProtectInt star = new ProtectInt("ui.uhd.st");
		public ProtectInt level = new ProtectInt("ui.uhd.lv");
		public ProtectInt exp = new ProtectInt("ui.uhd.ex");
		/// <summary>
		/// Holds one skill level; the constructor fills every element, so enlarging this array
		/// needs no other change there.
		/// </summary>
		public ProtectInt[] skillLevelArray = new ProtectInt[1];
		public UserInfo.UserHeroData.EquipRuneData[] equipRuneDataArray = new UserInfo.UserHeroData.EquipRuneData[7];
		
		public UserHeroData(HeroTable.HeroData hero_data)
		{
			id = hero_data.id;
			uniqueId = 0;
			// New heroes start at the table's starting star, level 1, zero exp and skill level 1.
			star.value = hero_data.startStar;
			level.value = 1;
			exp.value = 0;
			for(int i = 0; i < skillLevelArray.Length; i++)
			{
				skillLevelArray[i] = new ProtectInt("ui.uhd.sk" + i + ".lv");
				skillLevelArray[i].value = 1;
			}
			// Slot layout by index: 0 and 1 BRAVE, 2 and 3 DEFEND, 4 and 5 WISDOM, 6 KING; each
			// slot starts empty with uniqueId 0.
			for(int i = 0; i < equipRuneDataArray.Length; i++)
			{
				RuneType runeType;
				if(i < 2)
				{
					runeType = RuneType.BRAVE;
				}
				else if(i < 4)
				{
					runeType = RuneType.DEFEND;
				}
				else if(i < 6)
				{
					runeType = RuneType.WISDOM;
				}
				else
				{
					runeType = RuneType.KING;
				}
				equipRuneDataArray[i] = new UserInfo.UserHeroData.EquipRuneData(runeType);
			}
			
			// Heroes of the LEADER class start hired; every other hero starts unhired.
			if(hero_data.classType == ClassType.LEADER)
			{
				hire = true;
			}
			else
			{
				hire = false;
			}
		}
		
		/// <summary>
		/// Sums the effect values of equipped runes that match the requested stat; an ALL_RES
		/// effect counts toward each of the five resistance stats. Stats with no branch below get
		/// 0.
		/// </summary>
		public float GetEquipRate(StatType stat_type, ListEx<int, UserInfo.UserRuneData> user_rune_data_list)
		{
			float equip_rate = 0.0f;
			for(int i = 0; i < equipRuneDataArray.Length; i++)
			{
				UserInfo.UserHeroData.EquipRuneData equipRuneData = equipRuneDataArray[i];
				// uniqueId 0 marks an empty slot; any other value must be present in
				// user_rune_data_list, since it is looked up directly.
				if(equipRuneData.uniqueId == 0)
				{
					continue;
				}
				UserInfo.UserRuneData userRuneData = user_rune_data_list.dic[equipRuneData.uniqueId];
				RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];
				for(int j = 0; j < runeData.effectData.Length; j++)
				{
					RuneTable.EffectData effectData = runeData.effectData[j];
					// GetEffectValue includes the enhancement bonus, so the sum reflects each
					// rune's current enhance level.
					float rate = userRuneData.GetEffectValue(j);
					if(stat_type == StatType.HP && effectData.type == RuneEffectType.HP_UP)
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.ATK && effectData.type == RuneEffectType.ATK_UP)
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.HEAL && effectData.type == RuneEffectType.HEAL)
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.ATK_SPD && effectData.type == RuneEffectType.ATK_SPD)
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.CRT && effectData.type == RuneEffectType.CRT_UP)
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.CRT_RATE && effectData.type == RuneEffectType.CRT_RATE)
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.BLEEDING_RES && (effectData.type == RuneEffectType.BLEEDING_RES || effectData.type == RuneEffectType.ALL_RES))
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.ICE_RES && (effectData.type == RuneEffectType.ICE_RES || effectData.type == RuneEffectType.ALL_RES))
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.FIRE_RES && (effectData.type == RuneEffectType.FIRE_RES || effectData.type == RuneEffectType.ALL_RES))
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.POISON_RES && (effectData.type == RuneEffectType.POISON_RES || effectData.type == RuneEffectType.ALL_RES))
					{
						equip_rate += rate;
					}
					else if(stat_type == StatType.LIGHTNING_RES && (effectData.type == RuneEffectType.LIGHTNING_RES || effectData.type == RuneEffectType.ALL_RES))
					{
						equip_rate += rate;
					}
				}
			}
			return equip_rate;
		}
		
		/// <summary>
		/// Same sum as above but filtered by an exact rune effect type, so ALL_RES is counted only
		/// when ALL_RES itself is requested.
		/// </summary>
		public float GetEquipRate(RuneEffectType rune_effect_type, ListEx<int, UserInfo.UserRuneData> user_rune_data_list)
		{
			float equip_rate = 0.0f;
			for(int i = 0; i < equipRuneDataArray.Length; i++)
			{
				UserInfo.UserHeroData.EquipRuneData equipRuneData = equipRuneDataArray[i];
				if(equipRuneData.uniqueId == 0)
				{
					continue;
				}
				UserInfo.UserRuneData userRuneData = user_rune_data_list.dic[equipRuneData.uniqueId];
				RuneTable.RuneData runeData = Main.I.runeTable.dic[userRuneData.runeId];
				for(int j = 0; j < runeData.effectData.Length; j++)
				{
					RuneTable.EffectData effectData = runeData.effectData[j];
					float rate = userRuneData.GetEffectValue(j);
					if(effectData.type == rune_effect_type)
					{
						equip_rate += rate;
					}
				}
			}
			return equip_rate;
		}
		
		/// <summary>
		/// For stats whose value type is VALUE, the rune rate is a percentage of the hero's table
		/// stat. Example: base ATK 200 with 15 from runes gives 200 * 0.15 = 30. For any other
		/// value type the rune total is returned unchanged.
		/// </summary>
		public float GetEquipValue(StatType stat_type, ListEx<int, UserInfo.UserRuneData> user_rune_data_list)
		{
			ValueType valueType = HeroTable.StatData.GetValueType(stat_type);
			float equip_rate = GetEquipRate(stat_type, user_rune_data_list);
			float unit_value = HeroTable.GetStatValue(stat_type, this.id, this.star.value, this.level.value);
			switch(valueType)
			{
			case ValueType.VALUE:
				{
					return unit_value * (equip_rate * 0.01f);
				}
			}
			return equip_rate;
		}
		
		/// <summary>
		/// Total stat is the table value for this hero's id, star and level plus the rune bonus
		/// from GetEquipValue. For RATE stats the sum is then scaled by 0.01. Example: base 5 plus
		/// rune 3 gives 8, returned as 0.08.
		/// </summary>
		public float GetStatValue(StatType stat_type, ListEx<int, UserInfo.UserRuneData> user_rune_data_list)
		{
			float stat_value = 0.0f;
			ValueType valueType = HeroTable.StatData.GetValueType(stat_type);
			stat_value = HeroTable.GetStatValue(stat_type, this.id, this.star.value, this.level.value);
			stat_value += GetEquipValue(stat_type, user_rune_data_list);
			if(valueType == ValueType.RATE)
			{
				stat_value *= 0.01f;
			}
			return stat_value;
		}
		
		/// <summary>
		/// Returns -1 when already hired, 1 when enough contract items are held, otherwise the
		/// fraction gathered. Example: 4 of 10 needed gives 0.4. The requirement comes from
		/// HIRE_CONTRACT indexed by star minus one.
		/// </summary>
		public float GetHireRate()
		{
			if(hire)
			{
				return -1;
			}
			HeroTable.HeroData heroData = Main.I.heroTable.dic[id];
			int necessaryContractItemCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_CONTRACT].value[star.value - 1].value;
			int count = Main.I.userInfo.GetItemCount(heroData.contractId);
			if(count >= necessaryContractItemCount)
			{
				return 1;
			}
			return(float)count / (float)necessaryContractItemCount;
		}
		
		/// <summary>
		/// Returns false at star 5. Otherwise it reads the EVOLUTION_CONTRACT row at index star
		/// (the next star step) and compares it with the count of this hero's contract item.
		/// Example: a 3-star hero reads entry 3.
		/// </summary>
		public bool IsEnableEvolution()
		{
			if(star.value == 5)
			{
				return false;
			}
			HeroTable.HeroData heroData = Main.I.heroTable.dic[id];
			int necessaryContractItemCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.EVOLUTION_CONTRACT].value[star.value].value;
			if(Main.I.userInfo.GetItemCount(heroData.contractId) < necessaryContractItemCount)
			{
				return false;
			}
			return true;
		}
		
		public void SetUniqueId(int unique_id)
		{
			uniqueId = unique_id;
		}
		
		/// <summary>
		/// Adds exp and levels up as long as exp covers the current level's requirement from
		/// statDic, carrying the surplus forward. The CharacterIndex.HERO entry is capped at level
		/// 30; every other hero is capped at that hero's current level.
		/// </summary>
		public void AddExp(int add_exp)
		{
			HeroTable.StatData statData = Main.I.heroTable.dic[id].statDic[level.value];
			exp.value += add_exp;
			while(exp.value >= statData.exp)
			{
				if(id == (int)CharacterIndex.HERO && level.value < 30)
				{
					level.value += 1;
					exp.value -= statData.exp;
					statData = Main.I.heroTable.dic[id].statDic[level.value];
					// Each level gained by that hero resets maxMeat to the MEAT_BASE_MAX_COUNT
					// value plus (level - 1) and adds a level-up meat bonus.
					Main.I.userInfo.maxMeat.value = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.MEAT_BASE_MAX_COUNT].value[0].value) + (level.value - 1);
					// The bonus row is indexed by the new level divided by 10, so levels 2 to 9
					// read entry 0 and level 10 reads entry 1. Meat is added directly, so this can
					// take it above maxMeat.
					Main.I.userInfo.meat.value += (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.LEVELUP_MEAT_BONUS_COUNT].value[(int)(level.value / 10)].value);
				}
				else if(level.value < Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value)
				{
					level.value += 1;
					exp.value -= statData.exp;
					statData = Main.I.heroTable.dic[id].statDic[level.value];
				}
				else
				{
					// At the level cap, exp is pinned to exactly the current level's requirement
					// and the loop stops, so extra exp is dropped.
					exp.value = statData.exp;
					break;
				}
			}
		}
		
		/// <summary>
		/// One rune slot on a hero: the slot's fixed rune type and the unique id of the rune in it,
		/// where 0 means empty.
		/// </summary>
		public class EquipRuneData
		{
			public RuneType runeType { get; internal set; }
			public int uniqueId { get; internal set; }
			
			public EquipRuneData(RuneType rune_type)
			{
				runeType = rune_type;
				uniqueId = 0;
			}
		}
	}
	
	/// <summary>
	/// Hero list order: the LEADER-class hero first, then unhired heroes ready to hire (rate
	/// exactly 1), then hired heroes, then higher hire rate, higher level, higher star, and finally
	/// lower id.
	/// </summary>
	public class IUserHeroDataComparer : IComparer<UserInfo.UserHeroData>
	{
		public int Compare(UserInfo.UserHeroData data1, UserInfo.UserHeroData data2)
		{
			if(data1 == data2)
			{
				return 0;
			}
			// Both rates are computed up front. Hired heroes have a rate of -1, so among unhired
			// heroes with equal hire state the higher fraction sorts first.
			float result1 = data1.GetHireRate();
			float result2 = data2.GetHireRate();
			// The leader check looks at data1 first, so whenever data1 is a LEADER it sorts first,
			// regardless of data2.
			if(Main.I.heroTable.dic[data1.id].classType == ClassType.LEADER)
			{
				return -1;
			}
			else if(Main.I.heroTable.dic[data2.id].classType == ClassType.LEADER)
			{
				return 1;
			}
			else if(result1 == 1f && result2 != 1f)
			{
				return -1;
			}
			else if(result1 != 1f && result2 == 1f)
			{
				return 1;
			}
			else if(data1.hire == true && data2.hire == false)
			{
				return -1;
			}
			else if(data1.hire == false && data2.hire == true)
			{
				return 1;
			}
			else if(result1 > result2)
			{
				return -1;
			}
			else if(result1 < result2)
			{
				return 1;
			}
			else if(data1.level.value > data2.level.value)
			{
				return -1;
			}
			else if(data1.level.value < data2.level.value)
			{
				return 1;
			}
			else if(data1.star.value > data2.star.value)
			{
				return -1;
			}
			else if(data1.star.value < data2.star.value)
			{
				return 1;
			}
			else if(data1.id < data2.id)
			{
				return -1;
			}
			else if(data1.id > data2.id)
			{
				return 1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Orders the LEADER-class hero first, then hired before unhired, then by total ATK from
	/// GetStatValue, highest first. Equal ATK compares as 0, so ties keep no defined order.
	/// </summary>
	public class IUserHeroDataAtkComparer : IComparer<UserInfo.UserHeroData>
	{
		public int Compare(UserInfo.UserHeroData data1, UserInfo.UserHeroData data2)
		{
			if(data1 == data2)
			{
				return 0;
			}
			if(Main.I.heroTable.dic[data1.id].classType == ClassType.LEADER)
			{
				return -1;
			}
			else if(Main.I.heroTable.dic[data2.id].classType == ClassType.LEADER)
			{
				return 1;
			}
			else if(data1.hire == true && data2.hire == false)
			{
				return -1;
			}
			else if(data1.hire == false && data2.hire == true)
			{
				return 1;
			}
			
			if(data1.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList) > data2.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList))
			{
				return -1;
			}
			else if(data1.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList) < data2.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList))
			{
				return 1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// An owned stack of one item: its table id and a protected count.
	/// </summary>
	public class UserItemData
	{
		public int id;
		public ProtectInt count = new ProtectInt("ui.uid.cnt");
		
		public UserItemData()
		{
			id = 0;
			count.value = 0;
		}
		
		public UserItemData(int id_, int count_)
		{
			id = id_;
			count.value = count_;
		}

		/// <summary>
		/// Sale price is read from the item table's sellPrice on each access and is not multiplied
		/// by count.
		/// </summary>
		public int price
		{
			get{	return GetPrice();			}
		}
		
		private int GetPrice()
		{
			int result_price = 0;
			ItemTable.ItemData itemData = Main.I.itemTable.dic[id];
			result_price = itemData.sellPrice;
			return result_price;
		}
	}
	
	/// <summary>
	/// Orders items by ascending id.
	/// </summary>
	public class IUserItemDataComparer : IComparer<UserInfo.UserItemData>
	{
		public int Compare(UserInfo.UserItemData data1, UserInfo.UserItemData data2)
		{
			if(data1 == data2)
			{
				return 0;
			}
			if(data1.id > data2.id)
			{
				return 1;
			}
			else if(data1.id < data2.id)
			{
				return -1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// One owned rune instance: its unique id, table rune id, enhance level and the hero and slot
	/// it is equipped to. The derived prices and rates are recomputed from the tables on each read.
	/// </summary>
	public class UserRuneData
	{
		public int uniqueId { get; private set; }
		public int runeId { get; private set; }
		public ProtectInt enhanceLevel = new ProtectInt("ui.uid.ehclv");
		public int equipHeroId { get; private set; }
		public int equipSlotIndex { get; private set; }

		public int price
		{
			get{	return GetPrice();		}
		}

		public int unequipPrice
		{
			get{	return GetUnequipPrice();	}
		}

		public int enhanceGold
		{
			get{	return GetEnhanceGold();	}
		}
		
		public float enhanceRate
		{
			get{	return GetEnhanceRate();	}
		}

		public UserRuneData()
		{
			uniqueId = 0;
			runeId = 0;
			enhanceLevel.value = 0;
		}
		
		public UserRuneData(int unique_id, int rune_id, int enhance_level)
		{
			uniqueId = unique_id;
			runeId = rune_id;
			enhanceLevel.value = enhance_level;
		}
		
		/// <summary>
		/// Records only the hero id and slot index on the rune; the hero's EquipRuneData slot is
		/// set elsewhere.
		/// </summary>
		public void Equip(int hero_id, int slot_index)
		{
			equipHeroId = hero_id;
			equipSlotIndex = slot_index;
		}
		
		private int GetPrice()
		{
			return Main.I.GetRunePrice(runeId, enhanceLevel.value);
		}
		
		/// <summary>
		/// Unequip cost comes from a per-grade row indexed by the current enhance level; a grade
		/// not listed here costs 0.
		/// </summary>
		private int GetUnequipPrice()
		{
			int result_price = 0;
			RuneTable.RuneData runeData = Main.I.runeTable.dic[runeId];
			switch(runeData.gradeType)
			{
			case GradeType.NORMAL:
				{
					result_price = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_NORMAL_UNEQUIP_PRICE].value[enhanceLevel.value].value);
				}
				break;
			case GradeType.MAGIC:
				{
					result_price = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_MAGIC_UNEQUIP_PRICE].value[enhanceLevel.value].value);
				}
				break;
			case GradeType.RARE:
				{
					result_price = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_RARE_UNEQUIP_PRICE].value[enhanceLevel.value].value);
				}
				break;
			case GradeType.HERO:
				{
					result_price = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_HERO_UNEQUIP_PRICE].value[enhanceLevel.value].value);
				}
				break;
			case GradeType.LEGEND:
				{
					result_price = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_LEGEND_UNEQUIP_PRICE].value[enhanceLevel.value].value);
				}
				break;
			}
			return result_price;
		}
		
		/// <summary>
		/// Gold to reach the next enhance level, read at index enhanceLevel + 1 from the grade's
		/// row; at level 15, the maximum checked here, it returns 0. Example: level 4 reads entry
		/// 5.
		/// </summary>
		private int GetEnhanceGold()
		{
			int result_gold = 0;
			int next_level = enhanceLevel.value + 1;
			if(next_level <= 15)
			{
				RuneTable.RuneData runeData = Main.I.runeTable.dic[runeId];
				switch(runeData.gradeType)
				{
				case GradeType.NORMAL:
					{
						result_gold = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_NORMAL_ENHANCE_GOLD_PRICE].value[next_level].value);
					}
					break;
				case GradeType.MAGIC:
					{
						result_gold = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_MAGIC_ENHANCE_GOLD_PRICE].value[next_level].value);
					}
					break;
				case GradeType.RARE:
					{
						result_gold = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_RARE_ENHANCE_GOLD_PRICE].value[next_level].value);
					}
					break;
				case GradeType.HERO:
					{
						result_gold = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_HERO_ENHANCE_GOLD_PRICE].value[next_level].value);
					}
					break;
				case GradeType.LEGEND:
					{
						result_gold = (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_LEGEND_ENHANCE_GOLD_PRICE].value[next_level].value);
					}
					break;
				}
			}
			return result_gold;
		}
		
		/// <summary>
		/// Success rate for the next enhancement, read at index enhanceLevel + 1 from the grade's
		/// row; it returns 0 once the level reaches 15.
		/// </summary>
		private float GetEnhanceRate()
		{
			float result_rate = 0;
			RuneTable.RuneData runeData = Main.I.runeTable.dic[runeId];
			if(enhanceLevel.value < 15)
			{
				switch(runeData.gradeType)
				{
				case GradeType.NORMAL:
					{
						result_rate = Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_NORMAL_ENHANCE_RATE].value[enhanceLevel.value + 1].value;
					}
					break;
				case GradeType.MAGIC:
					{
						result_rate = Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_MAGIC_ENHANCE_RATE].value[enhanceLevel.value + 1].value;
					}
					break;
				case GradeType.RARE:
					{
						result_rate = Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_RARE_ENHANCE_RATE].value[enhanceLevel.value + 1].value;
					}
					break;
				case GradeType.HERO:
					{
						result_rate = Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_HERO_ENHANCE_RATE].value[enhanceLevel.value + 1].value;
					}
					break;
				case GradeType.LEGEND:
					{
						result_rate = Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_LEGEND_ENHANCE_RATE].value[enhanceLevel.value + 1].value;
					}
					break;
				}
			}
			return result_rate;
		}
		
		/// <summary>
		/// The table's base value for effect index_ plus the accumulated enhancement bonus; index 0
		/// is treated as the main effect and every other index as a sub effect.
		/// </summary>
		public float GetEffectValue(int index_)
		{
			RuneTable.RuneData runeData = Main.I.runeTable.dic[runeId];
			float result_value = runeData.effectData[index_].value;
			result_value += GetEnhanceEffectValue(runeData.effectData[index_].type, enhanceLevel.value, index_ == 0);
			return result_value;
		}
		
		/// <summary>
		/// Sums entries 0 through enhance_level inclusive from a base value row chosen by effect
		/// type. The row id is RUNE_ENHANCE_VALUE + effectType * 10, plus 1 for a sub effect.
		/// Example: effect type 2 as a sub effect uses offset 21, and level 3 sums four entries. A
		/// NONE effect contributes 0.
		/// </summary>
		public static float GetEnhanceEffectValue(RuneEffectType rune_effect_type, int enhance_level, bool main_effect)
		{
			float result_value = 0;
			if(rune_effect_type != RuneEffectType.NONE)
			{
				int base_value_id = (int)BaseValueTable.Type.RUNE_ENHANCE_VALUE + ((int)rune_effect_type * 10) + (main_effect ? 0 : 1);
				BaseValueTable.BaseValueData baseValueData = Main.I.baseValueTable.dic[base_value_id];
				for(int i = 0; i <= enhance_level; i++)
				{
					result_value += baseValueData.value[i].value;
				}
			}
			return result_value;
		}
	}
	
	/// <summary>
	/// Rune list order: higher grade first, then higher enhance level, then, when both main effects
	/// share a type, higher main effect value, and finally lower rune id.
	/// </summary>
	public class IUserRuneDataComparer : IComparer<UserInfo.UserRuneData>
	{
		public int Compare(UserInfo.UserRuneData data1, UserInfo.UserRuneData data2)
		{
			if(data1 == data2)
			{
				return 0;
			}
			RuneTable.RuneData runeData1 = Main.I.runeTable.dic[data1.runeId];
			RuneTable.RuneData runeData2 = Main.I.runeTable.dic[data2.runeId];
			if(runeData1.gradeType < runeData2.gradeType)
			{
				return 1;
			}
			else if(runeData1.gradeType > runeData2.gradeType)
			{
				return -1;
			}
			else if(data1.enhanceLevel.value < data2.enhanceLevel.value)
			{
				return 1;
			}
			else if(data1.enhanceLevel.value > data2.enhanceLevel.value)
			{
				return -1;
			}
			else if(runeData1.effectData[0].type == runeData2.effectData[0].type
					&& runeData1.effectData[0].value < runeData2.effectData[0].value)
			{
				return 1;
			}
			else if(runeData1.effectData[0].type == runeData2.effectData[0].type
					&& runeData1.effectData[0].value > runeData2.effectData[0].value)
			{
				return -1;
			}
			else if(data1.runeId > data2.runeId)
			{
				return 1;
			}
			else if(data1.runeId < data2.runeId)
			{
				return -1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Per-stage progress; a stage counts as cleared once it has a star count above zero.
	/// </summary>
	public class UserStageData
	{
		public int stageId;
		public int star;
		public int playCount;
		public int initCount;
		public DateTime lastInitTime = DateTime.MinValue;

		public bool clear
		{
			get{	return IsClear();	}
		}
		
		public UserStageData(int stage_id)
		{
			stageId = stage_id;
			Reset();
		}
		
		/// <summary>
		/// Resets star and the two counters but not lastInitTime.
		/// </summary>
		public void Reset()
		{
			star = 0;
			playCount = 0;
			initCount = 0;
		}
		
		public void SetStar(int star_)
		{
			star = star_;
		}
		
		private bool IsClear()
		{
			if(star > 0)
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// One daily mission: its type, table id, progress value and whether the reward was taken
	/// (acceptFlag 0 means not taken).
	/// </summary>
	public class UserDailyMissionData
	{
		public DailyMissionType type { get; internal set; }
		public int id { get; internal set; }
		public int value;
		public int acceptFlag;
		/// <summary>
		/// Static, so one value is shared across all daily mission instances.
		/// </summary>
		public static int renewalFlag;
		public DateTime updateTime = DateTime.MinValue;
		public DateTime endTime = DateTime.MinValue;
		
		public UserDailyMissionData(DailyMissionType type_, int id_)
		{
			type = type_;
			id = id_;
		}
		
		/// <summary>
		/// Clears progress and acceptance for every type except FREE_MEAT, which keeps its state
		/// across this reset.
		/// </summary>
		public void Init()
		{
			if(type != DailyMissionType.FREE_MEAT)
			{
				this.value = 0;
				this.acceptFlag = 0;
			}
		}
		
		/// <summary>
		/// FREE_MEAT is complete once its endTime has been reached, MONTHLY_108MON whenever the
		/// monthly diamond can be collected, and every other type when value reaches the table's
		/// missionValue.
		/// </summary>
		public bool IsComplete()
		{
			DailyMissionTable.DailyMissionData dailyMissionData = Main.I.dailyMissionTable.dic[id];
			switch(type)
			{
			case DailyMissionType.FREE_MEAT:
				{
					if(endTime.Subtract(Main.I.serverTime).Ticks <= 0)
					{
						return true;
					}
				}
				break;
			case DailyMissionType.MONTHLY_108MON:
				{
					if(Main.I.userInfo.monthly108MonData.IsEnableGetDiamond() == true)
					{
						return true;
					}
				}
				break;
			default:
				{
					if(value >= dailyMissionData.missionValue)
					{
						return true;
					}
				}
				break;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Complete missions sort first. Among missions with equal completion, unclaimed (acceptFlag 0)
	/// sort before claimed. When both match, MONTHLY_108MON goes first if it is complete and
	/// unclaimed and last otherwise, FREE_MEAT comes next, and the rest follow in ascending type
	/// order.
	/// </summary>
	public class IUserDailyMissionDataComparer : IComparer<UserInfo.UserDailyMissionData>
	{
		public int Compare(UserInfo.UserDailyMissionData data1, UserInfo.UserDailyMissionData data2)
		{
			if(data1 == data2)
			{
				return 0;
			}
			if(data1.IsComplete() == data2.IsComplete())
			{
				if(data1.acceptFlag == data2.acceptFlag)
				{
					if(data1.type == DailyMissionType.MONTHLY_108MON)
					{
						if(data1.IsComplete() && data1.acceptFlag == 0)
						{
							return -1;
						}
						return 1;
					}
					else if(data2.type == DailyMissionType.MONTHLY_108MON)
					{
						if(data2.IsComplete() && data2.acceptFlag == 0)
						{
							return 1;
						}
						return -1;
					}
					else if(data1.type == DailyMissionType.FREE_MEAT)
					{
						return -1;
					}
					else if(data2.type == DailyMissionType.FREE_MEAT)
					{
						return 1;
					}
					else if(data1.type < data2.type)
					{
						return -1;
					}
					else if(data1.type > data2.type)
					{
						return 1;
					}
				}
				else
				{
					if(data1.acceptFlag == 0)
					{
						return -1;
					}
					else if(data2.acceptFlag == 0)
					{
						return 1;
					}
				}
			}
			else if(data1.IsComplete())
			{
				return -1;
			}
			else if(data2.IsComplete())
			{
				return 1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// A quest slot is identified by its type; SetQuestId swaps the table quest it points to, and
	/// the quest table supplies the targets.
	/// </summary>
	public class UserQuestData
	{
		public QuestType type { get; internal set; }
		public int id { get; internal set; }
		
		public UserQuestData(QuestType type_, int id_)
		{
			type = type_;
			id = id_;
		}
		
		public void SetQuestId(int quest_id)
		{
			this.id = quest_id;
		}
		
		/// <summary>
		/// Current progress value for display: leader level, hired-hero count or arena wins. The
		/// stage-clear types fall through and return 0.
		/// </summary>
		public int GetValue()
		{
			int result_value = 0;
			switch(type)
			{
			case QuestType.LEADER_LEVEL:
				{
					result_value = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value;
				}
				break;
			case QuestType.HERO_HIRE:
				{
					result_value = Main.I.userInfo.GetHireHeroCount();
				}
				break;
			case QuestType.ARENA_WIN_COUNT:
				{
					result_value = Main.I.userInfo.userArenaInfo.winCount.value;
				}
				break;
			}
			return result_value;
		}
		
		public bool IsComplete()
		{
			// Each type compares live state against questData: leader level and hire count against
			// questValue, stage-clear types against the cleared flag of questData.stageId, and
			// arena wins against questValue.
			QuestTable.QuestData questData = Main.I.questTable.dic[id];
			switch(type)
			{
			case QuestType.LEADER_LEVEL:
				{
					if(Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value >= questData.questValue)
					{
						return true;
					}
				}
				break;
			case QuestType.HERO_HIRE:
				{
					if(Main.I.userInfo.GetHireHeroCount() >= questData.questValue)
					{
						return true;
					}
				}
				break;
			case QuestType.NORMAL_STAGE_CLEAR:
			case QuestType.ELITE_STAGE_CLEAR:
				{
					if(Main.I.userInfo.userStageDataList.dic[questData.stageId].clear == true)
					{
						return true;
					}
				}
				break;
			case QuestType.ARENA_WIN_COUNT:
				{
					if(Main.I.userInfo.userArenaInfo.winCount.value >= questData.questValue)
					{
						return true;
					}
				}
				break;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Complete quests sort first; otherwise by ascending quest type. Equal type and completion
	/// compare as 0.
	/// </summary>
	public class IUserQuestDataComparer : IComparer<UserInfo.UserQuestData>
	{
		public int Compare(UserInfo.UserQuestData data1, UserInfo.UserQuestData data2)
		{
			if(data1 == data2)
			{
				return 0;
			}
			if(data1.IsComplete () == data2.IsComplete ())
			{
				if(data1.type < data2.type)
				{
					return -1;
				}
				else if(data1.type > data2.type)
				{
					return 1;
				}
			}
			else if(data1.IsComplete())
			{
				return -1;
			}
			else if(data2.IsComplete())
			{
				return 1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Stage mode state: the current stage id for each chapter and the chosen hero line-up, whose
	/// HP and attack are summed on demand.
	/// </summary>
	public class UserStageInfo
	{
		public Dictionary<ChapterType, int> progressStageId = new Dictionary<ChapterType, int>();
		public List<int> selectHeroId = new List<int>();
		
		public UserStageInfo()
		{
			// Seeds chapter keys 0 and 1 before overwriting NORMAL and ELITE with their starting
			// stage ids; Clear repeats the same steps.
			for(int i = 0; i < 2; i++)
			{
				progressStageId.Add((ChapterType)i, 0);
			}
			progressStageId[ChapterType.NORMAL] = 700000;
			progressStageId[ChapterType.ELITE] = 700011;
		}

		public int hp
		{
			get{	return GetHp();		}
		}

		public int attack
		{
			get{	return GetAttack();		}
		}
		
		private int GetHp()
		{
			float result_hp = 0;
			for(int i = 0; i < selectHeroId.Count; i++)
			{
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[selectHeroId[i]];
				result_hp += userHeroData.GetStatValue(StatType.HP, Main.I.userInfo.userRuneDataList);
			}
			// Adding 0.5 before the int cast rounds to the nearest whole number for non-negative
			// totals. Example: 123.5 becomes 124.
			return (int)(result_hp + 0.5f);
		}
		
		private int GetAttack()
		{
			float result_attack = 0;
			for(int i = 0; i < selectHeroId.Count; i++)
			{
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[selectHeroId[i]];
				result_attack += userHeroData.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList);
			}
			return (int)(result_attack + 0.5f);
		}
		
		/// <summary>
		/// Moves the chapter forward to the nextStageId stored in the stage table for its current
		/// stage.
		/// </summary>
		public void NextStage(ChapterType chapter_type)
		{
			progressStageId[chapter_type] = Main.I.stageTable.dic[progressStageId[chapter_type]].nextStageId;
		}
		
		/// <summary>
		/// Ignores a hero already in the list, then re-sorts after every add so the line-up stays
		/// in ISelectHeroComparer order.
		/// </summary>
		public void SelectHero(int hero_id)
		{
			if(IsSelectHero(hero_id))
			{
				return;
			}
			selectHeroId.Add(hero_id);
			selectHeroId.Sort(new UserInfo.ISelectHeroComparer());
		}
		
		public void DeselectHero(int hero_id)
		{
			int index = GetSelectHeroIndex(hero_id);
			if(index == -1)
			{
				return;
			}
			selectHeroId.RemoveAt(index);
		}
		
		public int GetSelectHeroIndex(int hero_id)
		{
			for(int i = 0; i < selectHeroId.Count; i++)
			{
				if(hero_id == selectHeroId[i])
				{
					return i;
				}
			}
			return -1;
		}
		
		public bool IsSelectHero(int hero_id)
		{
			if(GetSelectHeroIndex(hero_id) != -1)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Writes the count and then each id under keys prefixed with userUniqueId, so each account
		/// keeps its own line-up on the device.
		/// </summary>
		public void SaveSelectHero()
		{
			PlayerPrefs.SetInt(Main.I.userInfo.userUniqueId + ":" + "stage_hero_id_count", selectHeroId.Count);
			for(int i = 0; i < selectHeroId.Count; i++)
			{
				PlayerPrefs.SetInt(Main.I.userInfo.userUniqueId + ":" + "stage_hero_id" + i, selectHeroId[i]);
			}
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// The stored count falls back to the current list size when no key exists. A count of zero
		/// selects CharacterIndex.HERO alone. Loaded ids are added to whatever is already selected,
		/// and SelectHero drops duplicates.
		/// </summary>
		public void LoadSelectHero()
		{
			int herocount = PlayerPrefs.GetInt(Main.I.userInfo.userUniqueId + ":" + "stage_hero_id_count", selectHeroId.Count);
			if(herocount == 0)
			{
				SelectHero((int)CharacterIndex.HERO);
			}
			else
			{
				for(int i = 0; i < herocount; i++)
				{
					int select_hero_id = PlayerPrefs.GetInt(Main.I.userInfo.userUniqueId + ":" + "stage_hero_id" + i, 0);
					SelectHero(select_hero_id);
				}
			}
		}
		
		public void Clear()
		{
			progressStageId.Clear();
			selectHeroId.Clear();
			
			for(int i = 0; i < 2; i++)
			{
				progressStageId.Add((ChapterType)i, 0);
			}
			progressStageId[ChapterType.NORMAL] = 700000;
			progressStageId[ChapterType.ELITE] = 700011;
			
			// Stores a zero count so the next LoadSelectHero falls back to the default hero.
			PlayerPrefs.SetInt(Main.I.userInfo.userUniqueId + ":" + "stage_hero_id_count", 0);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Arena state: rank, win and play counts, separate offence and defence line-ups, opponents and
	/// the current battle's ids.
	/// </summary>
	public class UserArenaInfo
	{
		public int rank;
		public int highRank;
		public ProtectInt winCount = new ProtectInt("ui.uai.wct");
		public ProtectInt playCount = new ProtectInt("ui.uai.pct");
		public List<int> offenceSelectHeroId = new List<int>();
		public List<int> defenceSelectHeroId = new List<int>();
		/// <summary>
		/// Starts at DateTime.MinValue; nothing in this class reads it.
		/// </summary>
		public DateTime enablePlayTime = DateTime.MinValue;
		public ListEx<int, OpponentInfo> opponentInfoList = new ListEx<int, OpponentInfo>();
		public int oldDefenceHp = 0;
		public int oldDefenceAttack = 0;
		public int battleId = 0;
		public int battleOpponentUniqueId = 0;
		
		public UserArenaInfo()
		{
		}

		public int offenceHp
		{
			get{	return GetOffenceHp();		}
		}

		public int offenceAttack
		{
			get{	return GetOffenceAttack();		}
		}

		public int defenceHp
		{
			get{	return GetDefenceHp();		}
		}

		public int defenceAttack
		{
			get{	return GetDefenceAttack();		}
		}
		
		private int GetOffenceHp()
		{
			float result_hp = 0;
			for(int i = 0; i < offenceSelectHeroId.Count; i++)
			{
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[offenceSelectHeroId[i]];
				result_hp += userHeroData.GetStatValue(StatType.HP, Main.I.userInfo.userRuneDataList);
			}
			return (int)(result_hp + 0.5f);
		}
		
		private int GetOffenceAttack()
		{
			float result_attack = 0;
			for(int i = 0; i < offenceSelectHeroId.Count; i++)
			{
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[offenceSelectHeroId[i]];
				result_attack += userHeroData.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList);
			}
			return (int)(result_attack + 0.5f);
		}
		
		private int GetDefenceHp()
		{
			float result_hp = 0;
			for(int i = 0; i < defenceSelectHeroId.Count; i++)
			{
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[defenceSelectHeroId[i]];
				result_hp += userHeroData.GetStatValue(StatType.HP, Main.I.userInfo.userRuneDataList);
			}
			return (int)(result_hp + 0.5f);
		}
		
		private int GetDefenceAttack()
		{
			float result_attack = 0;
			for(int i = 0; i < defenceSelectHeroId.Count; i++)
			{
				UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[defenceSelectHeroId[i]];
				result_attack += userHeroData.GetStatValue(StatType.ATK, Main.I.userInfo.userRuneDataList);
			}
			return (int)(result_attack + 0.5f);
		}
		
		/// <summary>
		/// Same no-duplicate, sort-after-add rule as stage selection; unlike SelectDefenceHero, it
		/// does not check that the hero id exists.
		/// </summary>
		public void SelectOffenceHero(int hero_id)
		{
			if(IsOffenceSelectHero(hero_id))
			{
				return;
			}
			offenceSelectHeroId.Add(hero_id);
			offenceSelectHeroId.Sort(new UserInfo.ISelectHeroComparer());
		}
		
		public void DeselectOffenceHero(int hero_id)
		{
			int index = GetOffenceSelectHeroIndex(hero_id);
			if(index == -1)
			{
				return;
			}
			offenceSelectHeroId.RemoveAt(index);
		}
		
		public int GetOffenceSelectHeroIndex(int hero_id)
		{
			for(int i = 0; i < offenceSelectHeroId.Count; i++)
			{
				if(hero_id == offenceSelectHeroId[i])
				{
					return i;
				}
			}
			return -1;
		}
		
		public bool IsOffenceSelectHero(int hero_id)
		{
			if(GetOffenceSelectHeroIndex(hero_id) != -1)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Skips ids not present in the hero collection before the duplicate check, so the sort
		/// comparer always finds both heroes.
		/// </summary>
		public void SelectDefenceHero(int hero_id)
		{
			if(Main.I.userInfo.userHeroDataList.dic.ContainsKey(hero_id) == false)
			{
				return;
			}
			if(IsDefenceSelectHero(hero_id))
			{
				return;
			}
			defenceSelectHeroId.Add(hero_id);
			defenceSelectHeroId.Sort(new UserInfo.ISelectHeroComparer());
		}
		
		public void DeselectDefenceHero(int hero_id)
		{
			int index = GetDefenceSelectHeroIndex(hero_id);
			if(index == -1)
			{
				return;
			}
			defenceSelectHeroId.RemoveAt(index);
		}
		
		public int GetDefenceSelectHeroIndex(int hero_id)
		{
			for(int i = 0; i < defenceSelectHeroId.Count; i++)
			{
				if(hero_id == defenceSelectHeroId[i])
				{
					return i;
				}
			}
			return -1;
		}
		
		public bool IsDefenceSelectHero(int hero_id)
		{
			if(GetDefenceSelectHeroIndex(hero_id) != -1)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Only the offence line-up is saved to PlayerPrefs; there is no matching save or load for
		/// the defence list.
		/// </summary>
		public void SaveOffenceSelectHero()
		{
			PlayerPrefs.SetInt(Main.I.userInfo.userUniqueId + ":" + "arena_offence_hero_id_count", offenceSelectHeroId.Count);
			for(int i = 0; i < offenceSelectHeroId.Count; i++)
			{
				PlayerPrefs.SetInt(Main.I.userInfo.userUniqueId + ":" + "arena_offence_hero_id" + i, offenceSelectHeroId[i]);
			}
			PlayerPrefs.Save();
		}
		
		public void LoadOffenceSelectHero()
		{
			// Falls back to the current list size when no key exists; a zero count selects
			// CharacterIndex.HERO alone.
			int herocount = PlayerPrefs.GetInt(Main.I.userInfo.userUniqueId + ":" + "arena_offence_hero_id_count", offenceSelectHeroId.Count);
			if(herocount == 0)
			{
				SelectOffenceHero((int)CharacterIndex.HERO);
			}
			else
			{
				for(int i = 0; i < herocount; i++)
				{
					int select_hero_id = PlayerPrefs.GetInt(Main.I.userInfo.userUniqueId + ":" + "arena_offence_hero_id" + i, 0);
					SelectOffenceHero(select_hero_id);
				}
			}
		}
		
		/// <summary>
		/// Resets ranks, counters, both line-ups, opponents and battle ids, and stores a zero
		/// offence count in PlayerPrefs; enablePlayTime and the old defence values are left
		/// unchanged.
		/// </summary>
		public void Clear()
		{
			rank = 0;
			highRank = 0;
			winCount.value = 0;
			playCount.value = 0;
			offenceSelectHeroId.Clear();
			defenceSelectHeroId.Clear();
			opponentInfoList.Clear();
			battleId = 0;
			battleOpponentUniqueId = 0;
			PlayerPrefs.SetInt(Main.I.userInfo.userUniqueId + ":" + "arena_offence_hero_id_count", 0);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Orders hero ids by ascending class type from the hero table, then higher level, then higher
	/// star, then lower id. Both ids must exist in the hero collection and the hero table.
	/// </summary>
	public class ISelectHeroComparer : IComparer<int>
	{
		public int Compare(int hero1_id, int hero2_id)
		{
			if(hero1_id == hero2_id)
			{
				return 0;
			}
			UserInfo.UserHeroData userHeroData1 = Main.I.userInfo.userHeroDataList.dic[hero1_id];
			UserInfo.UserHeroData userHeroData2 = Main.I.userInfo.userHeroDataList.dic[hero2_id];
			
			if(Main.I.heroTable.dic[hero1_id].classType < Main.I.heroTable.dic[hero2_id].classType)
			{
				return -1;
			}
			else if(Main.I.heroTable.dic[hero1_id].classType > Main.I.heroTable.dic[hero2_id].classType)
			{
				return 1;
			}
			else if(userHeroData1.level.value < userHeroData2.level.value)
			{
				return 1;
			}
			else if(userHeroData1.level.value > userHeroData2.level.value)
			{
				return -1;
			}
			else if(userHeroData1.star.value < userHeroData2.star.value)
			{
				return 1;
			}
			else if(userHeroData1.star.value > userHeroData2.star.value)
			{
				return -1;
			}
			else if(userHeroData1.id > userHeroData2.id)
			{
				return 1;
			}
			else if(userHeroData1.id < userHeroData2.id)
			{
				return -1;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Consecutive sign-in count and the time of the last sign-in.
	/// </summary>
	public class SignInRewardData
	{
		public int signInDays;
		public DateTime lastSignInTime;
		
		public SignInRewardData()
		{
			lastSignInTime = DateTime.MinValue;
		}
		
		/// <summary>
		/// Compares calendar dates only, so a reward is claimable once the server date differs from
		/// the date of the last sign-in, even if less than 24 hours have passed.
		/// </summary>
		public bool IsEnableGetReward()
		{
			if(lastSignInTime.Date == Main.I.serverTime.Date)
			{
				return false;
			}
			return true;
		}
	}
	
	public class Monthly108MonData
	{
		public DateTime endTime = DateTime.MinValue;
		public DateTime getTime = DateTime.MinValue;
		
		public Monthly108MonData()
		{
		}
		
		/// <summary>
		/// Active when an end time has been set and it has not yet passed; DateTime.MinValue means
		/// never purchased.
		/// </summary>
		public bool IsEnable()
		{
			if(endTime == DateTime.MinValue)
			{
				return false;
			}
			if(endTime.Subtract(Main.I.serverTime).Ticks < 0)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Diamonds are collectable while active, as long as the last collection time is not in the
		/// future and falls on a different calendar date than today.
		/// </summary>
		public bool IsEnableGetDiamond()
		{
			if(this.IsEnable() == false)
			{
				return false;
			}
			if(getTime.Subtract(Main.I.serverTime).Ticks > 0)
			{
				return false;
			}
			if(getTime.Date == Main.I.serverTime.Date)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Counts purchases of one kind against the per-day cap given at construction.
	/// </summary>
	public class DailyPurchaseData
	{
		public int purchaseCount = 0;
		public DateTime lastPurchaseTime = DateTime.MinValue;
		
		public DailyPurchaseData(int max_count)
		{
			maxPurchaseCount = max_count;
		}
		public int maxPurchaseCount { get; internal set; }
		
		/// <summary>
		/// Increments the count and stamps the time without checking maxPurchaseCount, so callers
		/// compare against the cap before calling.
		/// </summary>
		public void Purchase(DateTime purchase_time)
		{
			this.purchaseCount++;
			this.lastPurchaseTime = purchase_time;
		}
	}
	
	/// <summary>
	/// One advertising reward slot; it becomes available again once activeTime has been reached.
	/// </summary>
	public class AdvertisingData
	{
		public AdRewardType adRewardType { get; internal set; }
		public DateTime activeTime = DateTime.MinValue;
		
		public AdvertisingData(AdRewardType ad_reward_type)
		{
			adRewardType = ad_reward_type;
		}
		
		public bool IsActive()
		{
			// A future activeTime means the slot is cooling down; the DateTime.MinValue default
			// counts as active.
			if(activeTime.Subtract(Main.I.serverTime).Ticks > 0)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Client-side flags round-tripped as a single '!'-separated string built by GetOption and read
	/// back by SetOption.
	/// </summary>
	public class ClientOption
	{
		public int setNickname = 0;
		public int basicTutorialStep = 0;
		public int levelTutorialStep = 0;
		public int heroHireTutorialStep = 0;
		
		public ClientOption()
		{
		}
		
		public void SetOption(string text_)
		{
			// The string starts with '!', so element 0 after the split is empty and the values sit
			// at indices 1 to 4. Fields missing from a shorter string keep their current values.
			string[] optionStr = text_.Split('!');
			if(optionStr.Length > 1)
			{
				setNickname = int.Parse(optionStr[1]);
			}
			if(optionStr.Length > 2)
			{
				basicTutorialStep = int.Parse(optionStr[2]);
			}
			if(optionStr.Length > 3)
			{
				levelTutorialStep = int.Parse(optionStr[3]);
			}
			if(optionStr.Length > 4)
			{
				heroHireTutorialStep = int.Parse(optionStr[4]);
			}
		}
		
		/// <summary>
		/// Example: setNickname 1 and tutorial steps 3, 0 and 2 produce "!1!3!0!2", which SetOption
		/// reads back field by field.
		/// </summary>
		public string GetOption()
		{
			string optionStr = string.Empty;
			optionStr += "!" + setNickname.ToString();
			optionStr += "!" + basicTutorialStep.ToString();
			optionStr += "!" + levelTutorialStep.ToString();
			optionStr += "!" + heroHireTutorialStep.ToString();
			
			return optionStr;
		}
		
		public void Clear()
		{
			setNickname = 0;
			basicTutorialStep = 0;
			levelTutorialStep = 0;
			heroHireTutorialStep = 0;
		}
	}
	
	/// <summary>
	/// Sound and alarm toggles, all on by default, stored per account in PlayerPrefs.
	/// </summary>
	public class GameOption
	{
		public bool playBgm = true;
		public bool playSound = true;
		public bool eventAlarm = true;
		public bool meatAlarm = true;
		
		public GameOption()
		{
		}
		
		public void SaveOption()
		{
			// bool.ToString writes "True" or "False", which bool.Parse in LoadOption reads back.
			PlayerPrefs.SetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.pbgm", playBgm.ToString());
			PlayerPrefs.SetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.psnd", playSound.ToString());
			PlayerPrefs.SetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.ealm", eventAlarm.ToString());
			PlayerPrefs.SetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.malm", meatAlarm.ToString());
		}
		
		public void LoadOption()
		{
			// Each missing key falls back to the field's current value, so the defaults above
			// survive a first load.
			playBgm = bool.Parse(PlayerPrefs.GetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.pbgm", playBgm.ToString()));
			playSound = bool.Parse(PlayerPrefs.GetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.psnd", playSound.ToString()));
			eventAlarm = bool.Parse(PlayerPrefs.GetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.ealm", eventAlarm.ToString()));
			meatAlarm = bool.Parse(PlayerPrefs.GetString(Main.I.userInfo.userUniqueId + ":" + "ui.go.malm", meatAlarm.ToString()));
		}
	}
}
