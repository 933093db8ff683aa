/*
 * Plays the sweep result sequence as a step machine driven from Update and timed by _stepTime.
 * Enable seeds the old level and exp, the gained exp, gold, diamonds and reward items, and then
 * starts step 0. Steps 0 and 1 wait until no network reply is pending and no error is set,
 * reporting daily mission progress for a stage clear and, in elite chapters, an elite clear. Step
 * 2 starts the exp animation after 0.2 s. Step 3 waits for the animation to end, sets level-up and
 * unlock flags, enables OK and starts the item icons. Step 4 counts gold and diamonds up over 0.5
 * s and then parks at step 99, which no case handles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISweepResultDlg : UIDialogBase
{
    public GameObject itemRewardIconPrefab;
    public GameObject levelUpTextPrefab;
    public ScrollRect exePotionListScrollRect;
    public ScrollRect itemListScrollRect;
    public Button okButton;
    public Image leaderCharacter;
    public Image newExpGauge;
    public Image oldExpGauge;
    public Text levelText;
    public Text expText;
    public Text goldText;
    public Text diamondText;
    public Text noItemText;

    /// <summary>
    /// Level when the dialog opened, compared with _currentLevel in step 3 to detect which
    /// thresholds were crossed.
    /// </summary>
    private int _oldLevel;
    private int _currentLevel;
    /// <summary>
    /// Exp shown within _currentLevel; it is reset to 0 at each animated level-up.
    /// </summary>
    private float _currentExp;
    /// <summary>
    /// Also the animation speed: Update_Exp adds this much exp per second.
    /// </summary>
    private float _addExp;
    private int _gold;
    private int _diamond;
    private ListEx<int, GameManager.ItemData> _itemDataList;
    private int _itemListIndex;
    private List<GameObject> _itemRewardIconList = new List<GameObject>();
	/// <summary>
	/// Set in step 2 and cleared by Update_Exp once the display reaches the stored level and exp;
	/// step 3 waits on it.
	/// </summary>
	private bool _expAnimationFlag;

    private int _step;
    /// <summary>
    /// Seconds since the last SetStep.
    /// </summary>
    private float _stepTime;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Runs before the step switch every frame, so the exp bar animates while step 3 waits.
        Update_Exp();
        _stepTime += Time.deltaTime;
        switch (_step)
        {
            case 0:
            {
                // While a reply is pending, or if lastErrorCode is anything but NONE, the dialog
                // stays on this step.
                if (NetworkManager.I.IsWaitingReply() == false && NetworkManager.I.lastErrorCode == ErrorCode.NONE)
                {
                    var userDailyMissionData = Main.I.userInfo.userDailyMissionDataList.dic[DailyMissionType.STAGE_CLEAR];
                    if (userDailyMissionData.IsComplete() == false)
                    {
                        // Raises the local count by 1 and reports the same increment of 1 to the
                        // server.
                        userDailyMissionData.value += 1;
                        NetworkManager.I.SetDailyMissionProgress(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userDailyMissionData.id, 1);
                    }

                    SetStep(1);
                }
                break;
            }

            case 1:
            {
                if (NetworkManager.I.IsWaitingReply() == false && NetworkManager.I.lastErrorCode == ErrorCode.NONE)
                {
                    ChapterType type = Main.I.chapterTable.dic[Main.I.currentChapterId].type;
                    if (type == ChapterType.ELITE)
                    {
		                var userDailyMissionData = Main.I.userInfo.userDailyMissionDataList.dic[DailyMissionType.ELITE_STAGE_CLEAR];
                        if (userDailyMissionData.IsComplete() == false)
                        {
                            userDailyMissionData.value += 1;
                            NetworkManager.I.SetDailyMissionProgress(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userDailyMissionData.id, 1);
                        }
                    }

                    SetStep(2);
                }
                break;
            }

            case 2:
            {
                if (_stepTime >= 0.2f)
                {
                    // With no exp gained the flag stays false, so step 3 passes on its next frame.
                    if (_addExp > 0)
                    {
                        _expAnimationFlag = true;
                        SoundManager.I.PlaySound("ExpUp");
                    }

                    SetStep(3);
                }
                break;
            }

            case 3:
            {
                if (_expAnimationFlag == false)
                {
                    // Flags are set only for thresholds crossed in this sweep: going from 4 to 6
                    // sets only the skill upgrade flag, and going from 9 to 16 sets the arena and
                    // rune enhance flags.
                    if (_oldLevel < _currentLevel)
                    {
                        MainManager.I.leaderOldLevel = _oldLevel;
                        MainManager.I.leaderLevelUpFlag = true;

                        if (_oldLevel < 5 && _currentLevel >= 5)
                        {
                            MainManager.I.unlockSkillUpgradeFlag = true;
                        }

                        if (_oldLevel < 10 && _currentLevel >= 10)
                        {
                            MainManager.I.unlockArenaFlag = true;
                        }

                        if (_oldLevel < 15 && _currentLevel >= 15)
                        {
                            MainManager.I.unlockRuneEnhanceFlag = true;
                        }
                    }

                    // OK becomes usable only here, and OnEscapeClick checks it, so the dialog
                    // cannot close before the exp animation ends.
                    okButton.interactable = true;
                    // The first reward icon appears after 0.2 s; SetItemRewardIcon schedules the
                    // rest.
                    Invoke("SetItemRewardIcon", 0.2f);
                    SoundManager.I.PlaySound("GoldUp");

                    SetStep(4);

                }
                break;
            }

            case 4:
            {
                // Fraction of the 0.5 s count-up: at 0.25 s it is 0.5, so 1000 gold shows as 500
                // (the cast truncates).
                float goldTime = _stepTime / 0.5f;

                int gold;
                int diamond;
                if (goldTime < 1f)
                {
                    gold = (int)(_gold * goldTime);
                    diamond = (int)(_diamond * goldTime);
                }
                else
                {
                    gold = _gold;
                    diamond = _diamond;

                    // Writes the exact totals on this last frame; step 99 matches no case, so the
                    // texts stop changing.
                    SetStep(99);
                }

                goldText.text = gold.ToString("#,##0");
                diamondText.text = diamond.ToString("#,##0");
                break;
            }
        }
    }

    /// <summary>
    /// Each frame takes one of three paths: if the bar is full for the current level, it either
    /// stops at the final level or levels up; if the final level and exp have been reached, it
    /// stops; otherwise it adds exp.
    /// </summary>
    private void Update_Exp()
    {
        if (_expAnimationFlag == false)
        {
            return;
        }

        HeroTable.HeroData heroData = Main.I.heroTable.dic[(int)CharacterIndex.HERO];
        UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];

        // The exact float compare works because the add branch clamps _currentExp to exactly this
        // table value.
        if (_currentExp == heroData.statDic[_currentLevel].exp)
        {
            if (_currentLevel == userHeroData.level.value)
            {
                // Replaces the "EXP +n" text with string table entry 40 once the bar is full at
                // the final level.
                expText.text = Main.I.stringTable.dic[40].text;
                _expAnimationFlag = false;
            }
            else
            {
                // Spawns a level-up label over the leader portrait, drawn last so it appears on
                // top.
                GameObject go = Instantiate(levelUpTextPrefab);

                RectTransform rectTransform = go.GetComponent<RectTransform>();
                rectTransform.SetParent(leaderCharacter.transform);
                rectTransform.anchoredPosition = new Vector2(0f, 0f);
                rectTransform.localScale = Vector3.one;
                rectTransform.SetAsLastSibling();

                _currentLevel++;
                _currentExp = 0f;
                levelText.text = "Lv. <color=yellow>" + _currentLevel.ToString() + "</color>";
                // The old gauge showed exp from an earlier level, so it is emptied once the
                // display levels up.
                oldExpGauge.fillAmount = 0f;

                SoundManager.I.PlaySound("LevelUp");
            }
        }
        else if (_currentLevel == userHeroData.level.value && _currentExp == userHeroData.exp.value)
        {
            _expAnimationFlag = false;
        }
        else
        {
            // Advances at _addExp per second: with 200 gained, 100 exp has been added after half a
            // second.
            _currentExp += _addExp * Time.deltaTime;

            // The clamp lets the full-bar branch trigger on the next frame instead of overshooting
            // into the next level.
            if (_currentExp >= heroData.statDic[_currentLevel].exp)
            {
                _currentExp = heroData.statDic[_currentLevel].exp;
            }
            else if (_currentLevel == userHeroData.level.value && _currentExp >= userHeroData.exp.value)
            {
                // On the final level the bar stops exactly at the stored exp, which satisfies the
                // stop check on the next frame.
                _currentExp = userHeroData.exp.value;
            }
        }

        // Fill is exp divided by the current level's table exp, for example 50 of 200 gives 0.25.
        newExpGauge.fillAmount = _currentExp / heroData.statDic[_currentLevel].exp;
    }

    /// <summary>
    /// Adds one reward icon per call, 0.2 s apart, putting exp potions in their own list and all
    /// other items in the item list.
    /// </summary>
    private void SetItemRewardIcon()
    {
        // Guards an empty item list, since the index still advances before the next check.
        if (_itemListIndex < _itemDataList.list.Count)
        {
            GameManager.ItemData itemData = _itemDataList.list[_itemListIndex];
            GameObject go = Instantiate(itemRewardIconPrefab);

            RectTransform rectTransform = go.GetComponent<RectTransform>();
            if (itemData.itemType == ItemType.EXP_POTION)
            {
                rectTransform.SetParent(exePotionListScrollRect.content);
            }
            else
            {
                rectTransform.SetParent(itemListScrollRect.content);
            }
            rectTransform.localScale = Vector3.one;
        
            UIItemRewardIcon itemRewardIcon = go.GetComponent<UIItemRewardIcon>();
            itemRewardIcon.SetItem(itemData.id, itemData.count, OnShowItemInfoWindow, OnHideItemInfoWindow);
            itemRewardIcon.AnimationPlay();
            _itemRewardIconList.Add(go);
        }
        _itemListIndex++;

        if (_itemListIndex < _itemDataList.list.Count)
        {
            Invoke("SetItemRewardIcon", 0.2f);
        }
    }

    private void OnShowItemInfoWindow(UIItemRewardIcon itemRewardIcon)
    {
        ItemType itemType = Main.I.GetItemType(itemRewardIcon.itemIcon.itemId);
        if (itemType == ItemType.EXP_POTION)
        {
            MainUIManager.I.itemInfoWindow.Enable(true, itemRewardIcon.itemIcon.itemId, false);
            // Exp potion info opens 50 units below the icon, other items 50 above, with a
            // different third argument passed to Enable.
            MainUIManager.I.itemInfoWindow.transform.position = itemRewardIcon.transform.position + new Vector3(0f, -50f, 0f);        
        }
        else
        {
            MainUIManager.I.itemInfoWindow.Enable(true, itemRewardIcon.itemIcon.itemId, true);
            MainUIManager.I.itemInfoWindow.transform.position = itemRewardIcon.transform.position + new Vector3(0f, 50f, 0f);
        }
    }

    private void OnHideItemInfoWindow(UIItemRewardIcon itemRewardIcon)
    {
        MainUIManager.I.itemInfoWindow.Enable(false);
    }

    protected override void OnEscapeClick()
    {
        if (okButton.interactable == false)
        {
            return;
        }

        Enable(false);
    }

    protected override void DisableEndEvent()
    {
        for (int i = 0; i < _itemRewardIconList.Count; i++)
        {
            Destroy(_itemRewardIconList[i]);
        }
        _itemRewardIconList.Clear();
        // Clears the item list that was handed to Enable as well as the icons.
        _itemDataList.Clear();

        base.DisableEndEvent();
    }

    public void Enable(bool enable_, int old_level, int old_exp, int add_exp, int get_gold, int get_diamond, ListEx<int, GameManager.ItemData> item_data_list)
    {
        base.Enable(enable_);

        if (enable_)
        {
            HeroTable.HeroData heroData = Main.I.heroTable.dic[(int)CharacterIndex.HERO];

            _oldLevel = old_level;
            _currentLevel = old_level;
            _currentExp = old_exp;
            _addExp = add_exp;
            _gold = get_gold;
            _diamond = get_diamond;
            _itemDataList = item_data_list;
            // Sorts the caller's list in place with the item comparer before display.
            _itemDataList.list.Sort(new GameManager.ItemDataComparer());
            // True when there are no items other than exp potions, so noItemText shows when the
            // sweep gave only potions or nothing at all.
            bool empty = true;
            for (int i = 0; i < _itemDataList.list.Count; i++)
            {
                if (_itemDataList.list[i].itemType != ItemType.EXP_POTION)
                {
                    empty = false;
                    break;
                }
            }

            newExpGauge.fillAmount = 0f;
            // The old gauge shows the starting fill and stays put; the new gauge starts empty and
            // grows during the animation.
            oldExpGauge.fillAmount = _currentExp / heroData.statDic[_currentLevel].exp;
            levelText.text = "Lv. <color=yellow>" + _currentLevel.ToString() + "</color>";
            expText.text = "EXP +" + _addExp.ToString();
            goldText.text = "0";
            diamondText.text = "0";
            noItemText.gameObject.SetActive(empty);

            _itemListIndex = 0;

            _expAnimationFlag = false;

            okButton.interactable = false;

            // Restarts the step machine from the network wait every time the dialog opens.
            SetStep(0);
        }
    }

    public void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0;
    }
}
