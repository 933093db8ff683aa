/*
 * Fills a hero detail dialog for the hero in the static heroId: level and experience, evolution
 * stars and contract-item progress, stat boxes, rune slots, and the first skill with its upgrade
 * price. Enable calls SetHeroInfo and then collects hired heroes into _hireHeroList, which the
 * previous and next buttons cycle through by calling SetHeroInfo again. Evolution and skill
 * upgrades check limits and gold locally, then either show a message box, whose gold option opens
 * the shop, or send the request through NetworkManager. DisableEndEvent destroys the spawned skill
 * icon and empties the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroStateInfoDlg : UIDialogBase
{
	//=============
	// public
	//=============
	public GameObject skillIconPrefab;
	public GameObject levelUpTextPrefab;
	public UIHeroSkillInfoWindow heroSkillInfoWindow;
	public UIHeroEvolutionDlg heroEvolutionDlg;
	public GameObject skillIconSlot;
	public SingleImage heroClassImage;
	public SingleImage heroImage;
	public SingleImage heroContactImage;
    public SingleImage skillAttackSubTypeImage;
	public UIStringTableText infoText;
	public UIStringTableText heroNameText;
    public UIStringTableText skillNameText;
    public UIStatInfoBox[] statInfoBox = new UIStatInfoBox[ 9 ];
	public ScrollRect statScrollRect;
    public GameObject[] starArray = new GameObject[5];
	public Button[] runeButton = new Button[7];
	public Button[] equipRuneButton = new Button[7];
	public Button skillUpButton;
	public Button skillLockButton;
	public Button prevButton;
	public Button nextButton;
	public Image heroExpGauge;
	public Image heroContactGauge;
	public Image evolutionButtonEffect;
    public Text heroLevelText;
    public Text heroExpText;
    public Text heroContractText;
	public Text skillLevelText;
	public Text skillPriceText;

	//=============
	// property
	//=============
	public static int heroId { get; private set; }

	//=============
	// private
	//=============
	private GameObject _skillIconObject;
	/// <summary>
	/// Hired heroes in userHeroDataList order; rebuilt on each Enable, cleared on close, and
	/// searched by the previous and next buttons.
	/// </summary>
	private ListEx<int, UserInfo.UserHeroData> _hireHeroList = new ListEx<int, UserInfo.UserHeroData>();

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();

        // While SetHeroInfo has enabled the evolution effect (hero able to evolve), its colour is
        // lerped between opaque and transparent white by Util.T(2.0f).
        if (evolutionButtonEffect.enabled == true)
        {
            evolutionButtonEffect.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), Util.T(2.0f));
        }
	}

	protected override void DisableEndEvent()
	{
		// SetHeroInfo creates a new skill icon on each call, so the current one is destroyed here
		// rather than left under the slot.
		if (_skillIconObject != null)
		{
			Destroy(_skillIconObject);
			_skillIconObject = null;
		}

		_hireHeroList.Clear();

		base.DisableEndEvent();
	}

	public void OnHeroInfoBtnClick()
	{
		MainUIManager.I.heroInfoDlg.Enable(true, false, heroId);
	}

	public void OnEvolutionBtnClick()
	{
		UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
        // The checks run in order: 5 stars is the maximum; a hero ready to evolve gets a
        // confirmation whose callback is OnHeroEvolution; the main hero and other heroes get
        // separate messages otherwise.
        if (user_data.star.value == 5)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[869].text, null);
        }
		else if (user_data.IsEnableEvolution() == true)
		{
			// The price table is indexed by the current star count, which is 0 to 4 here because 5
			// is handled above; [aa] in the message is replaced by the formatted price.
			int price = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.EVOLUTION_PRICE].value[user_data.star.value].value;
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[870].text.Replace("[aa]", price.ToString("#,##0")), OnHeroEvolution, null);
		}
		else if (heroId == (int)CharacterIndex.HERO)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[871].text, null);
		}
		else
		{
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[872].text, null);
		}
	}

	public void OnHeroEvolution()
	{
		UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		// The price is looked up again because this runs as the message box callback; with too
		// little gold the gold shop is offered instead of sending the request.
		int price = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.EVOLUTION_PRICE].value[user_data.star.value].value;
        if (Main.I.userInfo.gold.value < price)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[865].text, OnPurchaseGold, null);
        }
		else
		{
		    NetworkManager.I.EvolutionHero(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, heroId);
		}
	}

	public void OnEquipRuneBtnClick( int rune_slot_index )
	{
		// Reads the rune type fixed to this slot, even when the slot is empty, and passes it along
		// with the slot index.
		RuneType rune_type = Main.I.userInfo.userHeroDataList.dic[heroId].equipRuneDataArray[ rune_slot_index ].runeType;
		MainUIManager.I.runeEquipDlg.Enable(true, heroId, rune_slot_index, rune_type);
	}

	public void OnRuneBtnClick( int rune_slot_index )
	{
		MainUIManager.I.runeInfoDlg.Enable(true, heroId, rune_slot_index);
	}



	public void OnSkillUpBtnClick()
	{
        UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
        // Only the first skill is upgraded; its price is keyed by the current skill level.
        SkillPriceTable.SkillPriceData table_data = Main.I.skillPriceTable.dic[user_data.skillLevelArray[0].value];
        // The skill level may not pass the hero level: a level 10 hero with skill level 10 gets
        // the refusal message.
        if (user_data.level.value <= user_data.skillLevelArray[0].value )
        {  
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[867].text, null); 
        }
        else if (Main.I.userInfo.gold.value < table_data.price.value)
		{
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[866].text, OnPurchaseGold, null);
		}
		else
		{
			NetworkManager.I.HeroSkillLevelUp(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, heroId);
		}
	}
	
	public void OnSkillLockBtnClick()
	{
		MainUIManager.I.infoWindow.Enable(true, Main.I.stringTable.dic[868].text, 0f, 0f);
	}

	public void OnShowSkillTooltip( int skill_index )
	{
		// Anchors the tooltip 50 units left of the skill slot, with the tooltip box extending
		// further left; it shows skill 0, the skill this dialog lists.
		Vector3 pos = skillIconSlot.transform.position + new Vector3(-50, 0, 0);
		heroSkillInfoWindow.Enable(true, pos, heroId, 0);
	}

	public void OnHideSkillTooltip()
	{
		heroSkillInfoWindow.Enable(false);
	}

	public void OnPrevBtnClick()
	{
		int hero_id = 0;

		for (int i = 0; i < _hireHeroList.list.Count; i++)
		{
			UserInfo.UserHeroData user_data = _hireHeroList.list[i];
			if (user_data.id == heroId)
			{
				// Adding Count before subtracting keeps the left operand non-negative, because C#
				// % keeps the sign; with 4 heroes, index 0 wraps to 3.
				int n = (_hireHeroList.list.Count + i - 1) % _hireHeroList.list.Count;
				UserInfo.UserHeroData prev_user_data = _hireHeroList.list[n];
				hero_id = prev_user_data.id;
				break;
			}
		}
		SetHeroInfo(hero_id);
	}

	public void OnNextBtnClick()
	{
		int hero_id = 0;

		for (int i = 0; i < _hireHeroList.list.Count; i++)
		{
			UserInfo.UserHeroData user_data = _hireHeroList.list[i];
			if (user_data.id == heroId)
			{
				// With 4 heroes, index 3 wraps to 0; if heroId is not in the list, no entry
				// matches and 0 is passed on.
				int n = (i + 1) % _hireHeroList.list.Count;
				UserInfo.UserHeroData next_user_data = _hireHeroList.list[n];
				hero_id = next_user_data.id;
				break;
			}
		}
		SetHeroInfo(hero_id);
	}

	private void OnPurchaseGold()
	{
		MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
	}

	public void Enable( bool enable_, bool direct_, int hero_id )
	{
		base.Enable(enable_, direct_);

		if (enable_ == true)
		{
			SetHeroInfo(hero_id);
            infoText.SetStringArray();
            
            // Rebuilt on every open so the cycle reflects the current hire flags.
            _hireHeroList.Clear();
			for (int i = 0; i < Main.I.userInfo.userHeroDataList.list.Count; i++)
			{
				UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.list[i];
				if (user_data.hire == true)
				{
					_hireHeroList.Add(user_data.id, user_data);
				}
			}
			
			// The navigation buttons appear only when at least two hired heroes exist to cycle
			// between.
			if (_hireHeroList.list.Count <= 1)
			{
				prevButton.gameObject.SetActive(false);
				nextButton.gameObject.SetActive(false);
			}
			else
			{
				prevButton.gameObject.SetActive(true);
				nextButton.gameObject.SetActive(true);
			}
		}
	}

	public void SetHeroInfo( int hero_id )
	{
		heroId = hero_id;

		//----------------------- 스탯
		UserInfo.UserHeroData main_user_data = Main.I.userInfo.userHeroDataList.dic[ (int)CharacterIndex.HERO ];

		UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		HeroTable.HeroData hero_data = Main.I.heroTable.dic[heroId];
		HeroTable.StatData stat_data = hero_data.statDic[user_data.level.value];
        SkillPriceTable.SkillPriceData table_data = Main.I.skillPriceTable.dic[user_data.skillLevelArray[0].value];
		heroClassImage.SetImage((int)hero_data.classType);
		heroImage.SetImage(heroId);
        heroImage.image.SetNativeSize();
		heroNameText.SetString(hero_data.nameId);
        heroLevelText.text = user_data.level.value.ToString();

        // The max-experience text shows for the main hero at level 30 with full experience, or for
        // another hero at the main hero's level with full experience; otherwise current/required
        // is shown.
        if (user_data.id == (int)CharacterIndex.HERO && user_data.level.value == 30 && user_data.exp.value == stat_data.exp)
        {
            heroExpText.text = Main.I.stringTable.dic[40].text;
        }
        else if (user_data.id != (int)CharacterIndex.HERO && user_data.level.value == main_user_data.level.value && user_data.exp.value == stat_data.exp)
        {
            heroExpText.text = Main.I.stringTable.dic[40].text;
        }
        else
        {
		    heroExpText.text = user_data.exp.value.ToString("#,##0") + "/" + stat_data.exp.ToString("#,##0");
        }
		// Fills as experience over the level's required experience, so 150 of 300 gives 0.5.
		heroExpGauge.fillAmount = (float)user_data.exp.value / (float)stat_data.exp;
		
        int i;
        for ( i = 0; i < starArray.Length; i++)
        {
            // Star i shows when the star count exceeds i, so 3 stars activate the first three.
            starArray[i].SetActive(user_data.star.value > i);
        }

		// classType 0 picks image 0, and every other class picks image 1.
		heroContactImage.SetImage( (hero_data.classType == 0)?(0):(1) );
		if (user_data.star.value == 5)
		{
			heroContractText.text = Main.I.stringTable.dic[869].text;
			heroContactGauge.fillAmount = 1;
		}
		else
		{
			// The required count is indexed by the current star count; the text shows the raw
			// count, such as 7/5, while the gauge is capped at 1.
			int evolution_count = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.EVOLUTION_CONTRACT].value[user_data.star.value].value;
			if ( Main.I.userInfo.userItemDataList.dic.ContainsKey(hero_data.contractId) == true)
			{
				UserInfo.UserItemData item_data = Main.I.userInfo.userItemDataList.dic[ hero_data.contractId ];
				heroContractText.text = item_data.count.value.ToString() + "/" + evolution_count.ToString();
				heroContactGauge.fillAmount = Mathf.Min(1, (float)item_data.count.value / (float)evolution_count);
			}
			else
			{
				heroContractText.text = "0/" + evolution_count.ToString();
				heroContactGauge.fillAmount = 0;
			}
		}

        evolutionButtonEffect.enabled = user_data.IsEnableEvolution();

        statInfoBox[0].SetStat(heroId, StatType.HP);
        statInfoBox[1].SetStat(heroId, StatType.ATK);
		// The third stat box shows attack speed for RANGE and MAGIC heroes and heal for every
		// other class.
		if (hero_data.classType == ClassType.RANGE || hero_data.classType == ClassType.MAGIC)
		{
            statInfoBox[2].SetStat(heroId, StatType.ATK_SPD);
		}
		else
		{
            statInfoBox[2].SetStat(heroId, StatType.HEAL);
		}
		statInfoBox[3].SetStat(heroId, StatType.CRT_RATE);
        statInfoBox[4].SetStat(heroId, StatType.CRT);
        statInfoBox[5].SetStat(heroId, StatType.FIRE_RES);
        statInfoBox[6].SetStat(heroId, StatType.ICE_RES);
        statInfoBox[7].SetStat(heroId, StatType.LIGHTNING_RES);
        statInfoBox[8].SetStat(heroId, StatType.POISON_RES);
        statInfoBox[9].SetStat(heroId, StatType.BLEEDING_RES);

		//----------------------- 룬
		bool[] is_rune = new bool[5];
		// is_rune[t] marks rune types for which IsHaveRune, given the hero's level, returns
		// anything other than ItemType.NONE; empty slots use it below.
		for ( i = 0; i < is_rune.Length; i++)
		{
			if (Main.I.userInfo.IsHaveRune((RuneType)i, user_data.level.value) != ItemType.NONE)
			{
				is_rune[i] = true;
			}
		}
		
		UIRuneIcon r_icon;
        for ( i = 0; i < user_data.equipRuneDataArray.Length; i++)
        {
			UserInfo.UserHeroData.EquipRuneData equip_data = user_data.equipRuneDataArray[ i ];
			// A uniqueId of 0 marks an empty slot: it shows the equip button only if a rune of the
			// slot's type is held, otherwise both buttons are hidden.
			if (equip_data.uniqueId == 0)
			{
				if (is_rune[ (int)equip_data.runeType ] == true)
				{
					runeButton[i].gameObject.SetActive(false);
					equipRuneButton[i].gameObject.SetActive(true);
				}
				else
				{
					runeButton[i].gameObject.SetActive(false);
					equipRuneButton[i].gameObject.SetActive(false);
				}
			}
			else
			{
				UserInfo.UserRuneData rune_data = Main.I.userInfo.userRuneDataList.dic[ equip_data.uniqueId ];
				runeButton[i].gameObject.SetActive(true);
				// The rune icon is expected on the button's first child.
				r_icon = runeButton[i].transform.GetChild(0).GetComponent<UIRuneIcon>();
				r_icon.SetRune(rune_data.runeId, rune_data.enhanceLevel.value);
                equipRuneButton[i].gameObject.SetActive(false);
			}
        }

        //----------------------- 스킬 설정
		if (_skillIconObject != null)
		{
			Destroy(_skillIconObject);
			_skillIconObject = null;
		}

        // SetParent keeps the world transform, so position and scale are reset to fit the slot.
        _skillIconObject = Instantiate(skillIconPrefab);
        RectTransform r_trans = _skillIconObject.GetComponent<RectTransform>();
        r_trans.SetParent(skillIconSlot.transform);
        r_trans.anchoredPosition = Vector2.zero;
        r_trans.localScale = Vector3.one;

        UISkillIcon sub_icon = _skillIconObject.GetComponent<UISkillIcon>();
        sub_icon.SetSkill(heroId, false);

        // Skill upgrades unlock once the main hero reaches level 5; below that the lock button,
        // which shows a message, covers the upgrade button.
        if (main_user_data.level.value < 5)
        {
            skillUpButton.interactable = false;
            skillLockButton.gameObject.SetActive(true);
        }
        else
        {
            skillUpButton.interactable = true;
            skillLockButton.gameObject.SetActive(false);
        }

		HeroSkillTable.SkillData skill_data = Main.I.heroSkillTable.dic[hero_data.skillId[0]];
		skillNameText.SetString(skill_data.nameId);
        skillLevelText.text = user_data.skillLevelArray[0].value.ToString();
        skillPriceText.text = table_data.price.value.ToString("#,##0");
	}

	/// <summary>
	/// Rereads the skill level and price from user data, so it must run after that level has
	/// changed; it then spawns the level-up text over the slot and plays a sound.
	/// </summary>
	public void SkillLevelUp()
	{
		UserInfo.UserHeroData user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
        SkillPriceTable.SkillPriceData table_data = Main.I.skillPriceTable.dic[user_data.skillLevelArray[0].value];
        table_data = Main.I.skillPriceTable.dic[user_data.skillLevelArray[0].value];

        skillLevelText.text = user_data.skillLevelArray[0].value.ToString();
        skillPriceText.text = table_data.price.value.ToString("#,##0");


        GameObject go = Instantiate(levelUpTextPrefab);
        RectTransform r_trans = go.GetComponent<RectTransform>();
        r_trans.SetParent(skillIconSlot.transform);
        r_trans.anchoredPosition = new Vector2(0, 0);
        r_trans.localScale = Vector3.one;
        // Moves the text to the end of the slot's children so it draws above the skill icon.
        r_trans.SetAsLastSibling();

		SoundManager.I.PlaySound("LevelUp");
	}
}
