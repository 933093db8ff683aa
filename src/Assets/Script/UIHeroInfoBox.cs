/*
 * Shows one hero card with its icon and name, and one of three layouts: level, exp and runes for a
 * hired hero, a hire button once enough contracts are held, or contract progress otherwise.
 * SetHero fills the card from Main.I tables and user data and syncs the displayed level and exp.
 * Each frame, Update_Level moves the displayed values toward the stored ones, and Update_AddExp
 * drives repeated potion use while the card is held in EXP_POTION mode. Pointer and click handlers
 * set the hold state that AddExp and the frame updates share. Update_Level uses heroId and
 * heroIcon, which SetHero assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UIHeroInfoBox : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Picks the click behaviour: HERO_INFO opens a detail dialog and EXP_POTION feeds potions,
	/// while NONE matches neither branch in OnBtnClick or the pointer handlers.
	/// </summary>
	public enum Type
    {
		NONE,
		HERO_INFO,
		EXP_POTION,
    }

    #region Inspector변수

    public GameObject heroIconPrefab;
	public GameObject runeIconPrefab;
	public GameObject levelUpTextPrefab;

	public GameObject heroIconSlot;
	public GameObject heroIconEffect;
	/// <summary>
	/// Indexed by the position in the hero's equipRuneDataArray when SetHero places rune icons.
	/// </summary>
	public GameObject[] runeSlot = new GameObject[(int)Rune.Type.END];
	public GameObject levelRoot;
	public GameObject runeRoot;
	public GameObject contractRoot;

	public UIStringTableText nameText;
	public Button button;
	public Button hireButton;
	public Image expGauge;
	public Image contractGauge;
	public Image newIcon;
	public Text levelText;
	public Text expText;
	public Text contractText;

	#endregion



	public Type type { get; private set; }
	public int heroId { get; private set; }
	public UIHeroIcon heroIcon { get; private set; }
	/// <summary>
	/// Icons are created on demand per slot, reused on later SetHero calls, and destroyed when a
	/// slot no longer holds a known rune.
	/// </summary>
	public UIRuneIcon[] runeIcon = new UIRuneIcon[(int)Rune.Type.END];

	/// <summary>
	/// Counts the potions used on this card; SetHero resets it to zero.
	/// </summary>
	public int addExpCount { get; private set; }

	/// <summary>
	/// The displayed level and exp lag behind the stored values and catch up in Update_Level, which
	/// animates gains instead of jumping to them.
	/// </summary>
	private int _oldLevel = 1;
	private int _oldExp;

	/// <summary>
	/// _enableAddExp is true only while the card is held in EXP_POTION mode, and AddExp clears it
	/// when it has to stop. _startAddExp records that the hold has already used a potion.
	/// </summary>
	private bool _enableAddExp;
	private bool _startAddExp;
	private float _addExpTime;
	private int _step;
	private float _stepTime;

	/// <summary>
	/// Static, so it is shared by every card; each box applies it to its buttons on its next
	/// SetHero.
	/// </summary>
	public static bool enableButton = true;


	
	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		Update_Level();
		Update_AddExp();
	}

	/// <summary>
	/// Returns at once for an unhired hero. Otherwise each frame adds deltaTime*10000 to the
	/// displayed exp, about 166 per frame at 60 fps. While the displayed level is below the stored
	/// one and the bar is full, the level goes up, exp resets to 0, and level-up text and sound
	/// play.
	/// </summary>
	private void Update_Level()
    {
		var user_hero_data = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
		var user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		var stat_data = Main.I.heroTable.dic[heroId].statDic[_oldLevel];

        if (user_data.hire == false)
        {
			return;
        }
        if (_oldLevel != user_data.level.value || _oldExp != user_data.exp.value)
        {
			_oldExp += (int)(Time.deltaTime * 10000);
			if (_oldLevel < user_data.level.value && _oldExp >= stat_data.exp)
            {
				_oldLevel++;
				_oldExp = 0;				

				// 히어로 아이콘 다시 셋팅
				heroIcon.SetHero(heroIcon.heroId);

				GameObject obj = Instantiate(levelUpTextPrefab);
				RectTransform re_tr = obj.GetComponent<RectTransform>();
				re_tr.SetParent(heroIconSlot.transform);
				re_tr.anchoredPosition = new Vector2(0, 0);
				re_tr.localScale = Vector3.one;
				re_tr.SetAsLastSibling();

				SoundManager.I.PlaySound("LevelUp");
            }
			// Once the display reaches or passes the stored level and exp, the exact values are
			// copied so the check at the top of this block fails and the animation stops.
			if (_oldLevel > user_data.level.value || (_oldLevel == user_data.level.value && _oldExp >= user_data.exp.value))
			{
				_oldLevel = user_data.level.value;
				_oldExp = user_data.exp.value;
			}
			// Looked up again because _oldLevel may have just risen, and the requirement is per
			// level.
			stat_data = Main.I.heroTable.dic[heroId].statDic[_oldLevel];
			levelText.text = _oldLevel.ToString();

			// A hero at the leader's level with a full bar shows table string 40 instead of the
			// counter.
			if (user_data.level.value == user_hero_data.level.value && _oldExp == stat_data.exp)
            {
				expText.text = Main.I.stringTable.dic[40].text;
            }
            else
            {
				expText.text = _oldExp.ToString("#,##0") + "/" + stat_data.exp.ToString("#,##0");
			}
			// For example, 500 of 2,000 exp gives a fill of 0.25.
			expGauge.fillAmount = (float)_oldExp / (float)stat_data.exp;
		}		
	}

	/// <summary>
	/// During the first 3 seconds of a hold (step 0), a potion is used every 0.2 s; after that
	/// (step 1), one is used every 0.1 s until release. The first potion comes only after 0.2 s, so
	/// a quick tap is left to OnBtnClick.
	/// </summary>
	private void Update_AddExp()
	{
		if (_enableAddExp == false)
		{
			return;
		}

		_stepTime += Time.deltaTime;

		switch (_step)
		{
			case 0:
				if (_stepTime >= 3.0f)
				{
					_addExpTime = 0;
					SetStep(1);
				}
				else
				{
					_addExpTime += Time.deltaTime;
					if (_addExpTime >= 0.2f)
					{
						AddExp();

						_startAddExp = true;
						_addExpTime = 0;
					}
				}
				break;

			case 1:
				_addExpTime += Time.deltaTime;
				if (_addExpTime >= 0.1f)
				{
					AddExp();

					_addExpTime = 0;
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Stops with a message if the hero is capped or no potion of the selected kind is left.
	/// Otherwise it adds the potion's itemValue as exp, plays the effect and uses up one item.
	/// </summary>
	private void AddExp()
	{
		var hero_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		var stat_data = Main.I.heroTable.dic[heroId].statDic[hero_data.level.value];

		int my_level = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value;
		// A hero cannot go past the leader's level, so a full bar at or above that level ends
		// feeding.
		if (hero_data.level.value >= my_level && hero_data.exp.value >= stat_data.exp)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1381].text, null);
			_enableAddExp = false;
			return;
		}


		// The potion kind comes from the open useExpPotionDlg, and the count is checked before the
		// item dictionaries are read below.
		if (Main.I.userInfo.GetItemCount(MainUIManager.I.useExpPotionDlg.itemId) <= 0)
		{
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1382].text, null);
			_enableAddExp = false;
			return;
		}

		ItemTable.ItemData item_data = Main.I.itemTable.dic[MainUIManager.I.useExpPotionDlg.itemId];
		UserInfo.UserItemData user_data = Main.I.userInfo.userItemDataList.dic[item_data.id];
		hero_data.AddExp((int)item_data.itemValue);
		heroIconEffect.SetActive(true);
		// Playing from normalized time 0 restarts the effect for each potion, even if it is still
		// running.
		heroIconEffect.GetComponent<Animator>().Play("HeroIconEffect", 0, 0);

		addExpCount++;
		user_data.count.value -= 1;
		// When the last potion is used, the item entry is removed, the inventory is rebuilt and
		// the hold stops. Otherwise only the selected icon is refreshed.
		if (user_data.count.value == 0)
		{
			Main.I.userInfo.userItemDataList.Remove(item_data.id);
			MainUIManager.I.inventoryDlg.SetItemIcon();

			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1383].text, null);

			_enableAddExp = false;
		}
		else
		{
			MainUIManager.I.inventoryDlg.UpdateSelectItemIcon();
		}

		SoundManager.I.PlaySound("PotionUse");
	}

	/// <summary>
	/// Starts a hold: clears _startAddExp and restarts the step timers so the 3-second threshold
	/// counts from this press.
	/// </summary>
	public void OnPointerDown(PointerEventData event_data)
    {
        if (type != Type.EXP_POTION)
        {
			return;
        }

		_enableAddExp = true;

		_startAddExp = false;
		_addExpTime = 0;
		SetStep(0);
	}

	public void OnPointerUp(PointerEventData event_data)
	{
		if (type != Type.EXP_POTION)
		{
			return;
		}

		// _startAddExp is left as it is so a click handled after release can tell whether the hold
		// already used a potion.
		_enableAddExp = false;

		_addExpTime = 0;
		SetStep(0);
	}

	/// <summary>
	/// Hired heroes open heroStateInfoDlg and unhired ones open heroInfoDlg. In EXP_POTION mode, a
	/// tap uses one potion unless the hold already did.
	/// </summary>
	public void OnBtnClick()
    {
        if (type == Type.HERO_INFO)
        {
            if (Main.I.userInfo.userHeroDataList.dic[heroId].hire)
            {
				MainUIManager.I.heroStateInfoDlg.Enable(true, false, heroId);
			}
			else
			{
				MainUIManager.I.heroInfoDlg.Enable(true, false, heroId);
			}

			SoundManager.I.PlaySound("Button01");
		}
		else if (type == Type.EXP_POTION)
		{
			if (_startAddExp)
            {
				return;
            }

			AddExp();
		}
			
    }
	/// <summary>
	/// The price is read from HIRE_PRICE at index star-1, so a 3-star hero uses value[2]. The cost
	/// replaces "[aa]" in the confirmation, and OnHireHero runs on confirm.
	/// </summary>
	public void OnHireBtnClick()
    {
		var hero_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		int hire_cost = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_PRICE].value[hero_data.star.value - 1].value;

		Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[864].text.Replace("[aa]", hire_cost.ToString("#,##0")), OnHireHero, null);
	}

	/// <summary>
	/// Recomputes the price at confirm time. With too little gold it offers the gold shop;
	/// otherwise it only sends the hire request and changes no local gold here.
	/// </summary>
	private void OnHireHero()
    {
		var hero_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		int hire_cost = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_PRICE].value[hero_data.star.value - 1].value;
		if(Main.I.userInfo.gold.value < hire_cost)
        {
			Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[863].text, OnPurchaseGold, null);
			return;
        }

		NetworkManager.I.HireHero(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, heroId);
	}

	private void OnPurchaseGold()
    {
		MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
	}

	/// <summary>
	/// Resets addExpCount, creates the hero icon once and reuses it, and sets the displayed level
	/// and exp to the stored values so no animation plays. It then picks one of three layouts from
	/// the hire state and the contract count.
	/// </summary>
	public void SetHero(Type type_, int hero_id)
    {
		type = type_;
		heroId = hero_id;
		addExpCount = 0;
		
		var user_hero_data = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
		var user_data = Main.I.userInfo.userHeroDataList.dic[heroId];
		var hero_data = Main.I.heroTable.dic[heroId];
		var stat_data = hero_data.statDic[user_data.level.value];
		int hire_count = Main.I.userInfo.GetItemCount(hero_data.contractId);
		// The number of contracts needed comes from HIRE_CONTRACT at index star-1, the same star
		// indexing as the hire price.
		int hire_need_count = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.HIRE_CONTRACT].value[user_data.star.value - 1].value;

		if (heroIcon == null)
		{
			GameObject obj = Instantiate(heroIconPrefab);
			RectTransform re_tr = obj.GetComponent<RectTransform>();
			re_tr.SetParent(heroIconSlot.transform);
			re_tr.anchoredPosition = Vector2.zero;
			re_tr.localScale = Vector3.one;

			heroIcon = obj.GetComponent<UIHeroIcon>();
		}
		heroIcon.SetHero(heroId);
		nameText.SetString(hero_data.nameId);

		_oldLevel = user_data.level.value;
		_oldExp = user_data.exp.value;
		if (user_data.hire)
        {
			hireButton.gameObject.SetActive(false);
			levelRoot.SetActive(true);
			runeRoot.SetActive(true);
			contractRoot.SetActive(false);

			levelText.text = user_data.level.value.ToString();
			if (user_data.level.value == user_hero_data.level.value && user_data.exp.value == stat_data.exp)
			{
				expText.text = Main.I.stringTable.dic[40].text;
			}
			else
			{
				expText.text = user_data.exp.value.ToString("#,##0") + "/" + stat_data.exp.ToString("#,##0");
			}

			expGauge.fillAmount = (float)user_data.exp.value / (float)stat_data.exp;

			if(type == Type.HERO_INFO)
            {
				// Enabled when the hire rate equals 1 or evolution is possible.
				newIcon.enabled = ((user_data.GetHireRate() != 1 && user_data.IsEnableEvolution() == false) ? false : true);
			}
            else
            {
				newIcon.enabled = false;
			}			

			for (int i = 0; i < user_data.equipRuneDataArray.Length; ++i)
			{
				var rune_data = user_data.equipRuneDataArray[i];

				// A slot counts as equipped only if its uniqueId is in the user's rune list;
				// otherwise any old icon in that slot is destroyed.
				if (Main.I.userInfo.userRuneDataList.dic.ContainsKey(rune_data.uniqueId))
				{
					var user_rune_data = Main.I.userInfo.userRuneDataList.dic[rune_data.uniqueId];

					if (runeIcon[i] == null)
					{
						GameObject rune_icon = Instantiate(runeIconPrefab);
						RectTransform re_tr = rune_icon.GetComponent<RectTransform>();
						re_tr.SetParent(runeSlot[i].transform);
						re_tr.anchoredPosition3D = Vector3.zero;
						re_tr.localScale = Vector3.one;

						runeIcon[i] = rune_icon.GetComponent<UIRuneIcon>();
						
					}
					runeIcon[i].SetRune(user_rune_data.runeId, 0);
				}
				else
				{
					if (runeIcon[i] != null)
					{
						Destroy(runeIcon[i].gameObject);
						runeIcon[i] = null;
					}
				}
			}
		}
		else if(hire_count >= hire_need_count)
        {
			hireButton.gameObject.SetActive(true);
			levelRoot.SetActive(false);
			runeRoot.SetActive(false);
			contractRoot.SetActive(false);
			newIcon.enabled = false;
		}
        else
        {
			hireButton.gameObject.SetActive(false);
			levelRoot.SetActive(false);
			runeRoot.SetActive(false);
			contractRoot.SetActive(true);
			newIcon.enabled = false;

			// For example, 3 of 5 contracts shows "3/5" with a fill of 0.6.
			contractText.text = hire_count.ToString() + "/" + hire_need_count.ToString();
			contractGauge.fillAmount = Mathf.Min(1, (float)hire_count / (float)hire_need_count);
		}

		button.enabled = enableButton;
		hireButton.enabled = enableButton;
	}

	/// <summary>
	/// Resets _stepTime so each step's timing starts from when it was entered.
	/// </summary>
	private void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0;
	}
}
