/*
 * Runs the two-tab mission dialog. The daily mission list and the quest list are each filled with
 * rows built from the user's data lists and tracked in a ListEx keyed by mission or quest type.
 * CreateDailyMissionBoxList and CreateQuestBoxList handle one entry per call: they advance an
 * index and reschedule themselves through Invoke with zero delay rather than looping. Enable
 * resets the tab state and sorts both user lists, and EnableEndEvent starts building daily rows.
 * The quest list is built only the first time its tab is chosen, and DisableEndEvent destroys both
 * lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestDlg : UIDialogBase
{
    /// <summary>
    /// Inspector references for the daily tab, plus the rows built from them; the type key lets
    /// SortDailyMissionBoxList find a row from a data entry.
    /// </summary>
    [System.Serializable]
    public class DailyMission
    {
        public GameObject dailyMissionBoxPrefab;
        public ScrollRect dailyMissionBoxScrollRect;
        [HideInInspector]
        public ListEx<DailyMissionType, UIDailyMissionBox> dailyMissionBoxList = new ListEx<DailyMissionType, UIDailyMissionBox>();
    }

    /// <summary>
    /// Inspector references for the quest tab, plus the rows built from them, keyed by quest type.
    /// </summary>
    [System.Serializable]
    public class Quest
    {
        public GameObject questBoxPrefab;
        public ScrollRect questBoxScrollRect;
        [HideInInspector]
        public ListEx<QuestType, UIQuestBox> questBoxList = new ListEx<QuestType, UIQuestBox>();
    }

    public enum Tab
    {
        NONE,
        DAILY_MISSION,
        QUEST
    }

    public GameObject resetTimeObject;
    public Text resetTimeText;
    public DailyMission dailyMission;
    public Quest quest;
    public Image[] newIcon;

    public Toggle[] tabToggle = new Toggle[2];
    public GameObject[] tabView = new GameObject[2];

    public Tab currentTab
    {
        get;
        private set;
    }

    /// <summary>
    /// Whether each tab has been set up since the dialog was last enabled; index 0 is daily, 1 is
    /// quest. Enable clears both.
    /// </summary>
    bool[] _tabInit = new bool[2];

    /// <summary>
    /// Next position in the user's daily mission list to check; CreateDailyMissionBoxList advances
    /// it.
    /// </summary>
    int _dailyMissionIndex;
    /// <summary>
    /// Next position in the user's quest list to turn into a row.
    /// </summary>
    int _questIndex;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Counts down to the next midnight of server time. At 21:15:30 the reset is the next day
        // at 00:00:00, a span of 02:44:30. Only hours, minutes and seconds are printed, which
        // covers the span because it never exceeds one day; at exactly midnight the full day
        // prints as 00:00:00.
        System.DateTime reset_time = new System.DateTime(Main.I.serverTime.Year, Main.I.serverTime.Month, Main.I.serverTime.Day);
        reset_time = reset_time.AddDays(1);
        System.TimeSpan time_span = reset_time.Subtract(Main.I.serverTime);
        resetTimeText.text = time_span.Hours.ToString("00") + ":" + time_span.Minutes.ToString("00") + ":" + time_span.Seconds.ToString("00");

        // The new-badges follow the flags on the user info every frame.
        newIcon[0].enabled = Main.I.userInfo.newCompleteDailyMission;
        newIcon[1].enabled = Main.I.userInfo.newCompleteQuest;
    }

    public void OnTabChange(int index_)
    {
        // Ignores calls from a toggle that has just turned off.
        if (tabToggle[index_].isOn == false)
        {
            return;
        }
        Tab tab = currentTab;
        // Index 0 maps to daily and 1 to quest; any other index keeps the current tab, so nothing
        // below runs.
        switch (index_)
        {
        case 0:
            tab = Tab.DAILY_MISSION;
            break;
        case 1:
            tab = Tab.QUEST;
            break;
        }
        // Re-selecting the current tab does nothing, so the views, the init and the click sound
        // react only to a real change.
        if (tab != currentTab)
        {
            currentTab = tab;

            for (int i = 0; i < tabView.Length; i++)
            {
                if (i == index_)
                {
                    tabView[i].SetActive(true);
                }
                else
                {
                    tabView[i].SetActive(false);
                }
            }

            switch (currentTab)
            {
            case Tab.DAILY_MISSION:
                InitDailyMission();
                break;
            case Tab.QUEST:
                InitQuest();
                break;
            }

            SoundManager.I.PlaySound("Button01");
        }
    }

    public void OnDailyMissionBoxListValueChanged()
    {
        // Builds a viewport rectangle from the scroll rect's world y position, taken as its
        // vertical center, and its scaled height, with x fixed at 0. Each row gets a rectangle
        // built the same way. Because every rectangle starts at x 0, only vertical overlap decides
        // the result, and rows outside the view have their background hidden through Enable.
        RectTransform scroll_rect = dailyMission.dailyMissionBoxScrollRect.GetComponent<RectTransform>();
        Rect viewport = new Rect(0, scroll_rect.position.y - scroll_rect.sizeDelta.y * scroll_rect.lossyScale.y / 2, scroll_rect.sizeDelta.x, scroll_rect.sizeDelta.y * scroll_rect.lossyScale.y);
        for (int i = 0; i < dailyMission.dailyMissionBoxList.list.Count; i++)
        {
            UIDailyMissionBox obj = dailyMission.dailyMissionBoxList.list[i];
            RectTransform r = obj.GetComponent<RectTransform>();
            Rect daily_mission_box = new Rect(0, r.position.y - r.sizeDelta.y * r.lossyScale.y / 2, r.sizeDelta.x, r.sizeDelta.y * r.lossyScale.y);
            obj.Enable(viewport.Overlaps(daily_mission_box));
        }
    }

    public void OnQuestBoxListValueChanged()
    {
        // Same visibility test as the daily list, applied to the quest rows.
        RectTransform scroll_rect = quest.questBoxScrollRect.GetComponent<RectTransform>();
        Rect viewport = new Rect(0, scroll_rect.position.y - scroll_rect.sizeDelta.y * scroll_rect.lossyScale.y / 2, scroll_rect.sizeDelta.x, scroll_rect.sizeDelta.y * scroll_rect.lossyScale.y);
        for (int i = 0; i < quest.questBoxList.list.Count; i++)
        {
            UIQuestBox obj = quest.questBoxList.list[i];
            RectTransform r = obj.GetComponent<RectTransform>();
            Rect quest_box = new Rect(0, r.position.y - r.sizeDelta.y * r.lossyScale.y / 2, r.sizeDelta.x, r.sizeDelta.y * r.lossyScale.y);
            obj.Enable(viewport.Overlaps(quest_box));
        }
    }

    void InitDailyMission()
    {
        // The reset countdown is shown on every visit to the daily tab, even after the first
        // setup.
        resetTimeObject.SetActive(true);
        if (_tabInit[0] == true)
        {
            return;
        }
        // First visit only: scroll to the top and restart row building from index 0. The rows
        // themselves are started by EnableEndEvent, not here.
        dailyMission.dailyMissionBoxScrollRect.verticalNormalizedPosition = 1;
        _dailyMissionIndex = 0;
        _tabInit[0] = true;
    }

    void InitQuest()
    {
        // The countdown is hidden for quests. On the first visit the list scrolls to the top and
        // row creation starts from index 0.
        resetTimeObject.SetActive(false);
        if (_tabInit[1] == true)
        {
            return;
        }
        quest.questBoxScrollRect.verticalNormalizedPosition = 1;
        _questIndex = 0;
        CreateQuestBoxList();
        _tabInit[1] = true;
    }

    protected override void EnableEndEvent()
    {
        // Daily rows are built here, not in Enable; they start from _dailyMissionIndex, which
        // InitDailyMission set to 0.
        CreateDailyMissionBoxList();
        base.EnableEndEvent();
    }

	protected override void DisableEndEvent()
	{
        // Both lists are destroyed on close, which is why Enable clears _tabInit so each tab
        // rebuilds on the next opening.
        ClearDailyMissionBoxList();
        ClearQuestBoxList();
        base.DisableEndEvent();
	}

	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
        if (enable_ == true)
        {
            // Every opening starts on the daily tab. Both user lists are sorted with their
            // comparers before any rows are created, so rows appear in sorted order.
            currentTab = Tab.DAILY_MISSION;
            tabToggle[0].isOn = true;
            tabView[0].SetActive(true);
            tabView[1].SetActive(false);
            _tabInit[0] = false;
            _tabInit[1] = false;
            Main.I.userInfo.userDailyMissionDataList.list.Sort(new UserInfo.IUserDailyMissionDataComparer());
            Main.I.userInfo.userQuestDataList.list.Sort(new UserInfo.IUserQuestDataComparer());
            InitDailyMission();
        }
    }

    public void CreateDailyMissionBoxList()
    {
        // When the renewal flag is 1, the daily data is requested from the server and no rows are
        // built in this call.
        if (UserInfo.UserDailyMissionData.renewalFlag == 1)
        {
            NetworkManager.I.GetDailyMissionInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 3);
        }
        else if (_dailyMissionIndex < Main.I.userInfo.userDailyMissionDataList.list.Count)
        {
            UserInfo.UserDailyMissionData daily_mission_data = Main.I.userInfo.userDailyMissionDataList.list[_dailyMissionIndex];
            // The monthly mission gets a row only while the monthly data reports enabled, other
            // missions only while acceptFlag is 0, and the free-meat mission always. The index
            // advances either way, and the method re-invokes itself until every entry has been
            // checked.
            if ((daily_mission_data.type == DailyMissionType.MONTHLY_108MON && Main.I.userInfo.monthly108MonData.IsEnable())
                || (daily_mission_data.type != DailyMissionType.MONTHLY_108MON && daily_mission_data.acceptFlag == 0) || daily_mission_data.type == DailyMissionType.FREE_MEAT)
            {
                CreateDailyMissionBox(daily_mission_data);
            }
            _dailyMissionIndex++;
            Invoke("CreateDailyMissionBoxList", 0);
        }
    }

    void CreateDailyMissionBox(UserInfo.UserDailyMissionData user_dailyMission_data)
    {
        // Some mission types stay hidden until unlocked: hero level 5 for skill upgrade, 10 for
        // arena and 15 for rune enhance. Elite stage clear waits until normal-stage progress is in
        // a chapter beyond the one holding stage 700011.
        UserInfo.UserHeroData user_hero_data = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
        int user_stage_id = Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL];

        bool skill_upgrade_unlock = user_hero_data.level.value >= 5;
        bool arena_battle_unlock = user_hero_data.level.value >= 10;
        bool rune_enhance_unlock = user_hero_data.level.value >= 15;
        bool elite_stage_clear_unlock = Main.I.stageTable.dic[user_stage_id].chapterId > Main.I.stageTable.dic[700011].chapterId;

        if (user_dailyMission_data.type == DailyMissionType.SKILL_UPGRADE && skill_upgrade_unlock == false)
        {
            return;
        }
        if (user_dailyMission_data.type == DailyMissionType.ARENA_BATTLE && arena_battle_unlock == false)
        {
            return;
        }
        if (user_dailyMission_data.type == DailyMissionType.RUNE_ENHANCE && rune_enhance_unlock == false)
        {
            return;
        }
        if (user_dailyMission_data.type == DailyMissionType.ELITE_STAGE_CLEAR && elite_stage_clear_unlock == false)
        {
            return;
        }

        // Each new row is appended as the last child of the scroll content and registered under
        // its mission type.
        GameObject obj = Object.Instantiate(dailyMission.dailyMissionBoxPrefab);
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.SetParent(dailyMission.dailyMissionBoxScrollRect.content.transform);
        rect.localScale = Vector3.one;
        rect.SetAsLastSibling();
        UIDailyMissionBox daily_mission_box = obj.GetComponent<UIDailyMissionBox>();
        daily_mission_box.SetDailyMission(user_dailyMission_data);
        dailyMission.dailyMissionBoxList.Add(user_dailyMission_data.type, daily_mission_box);
    }

    public void ClearDailyMissionBoxList()
    {
        // Destroys every row object, then empties the ListEx.
        for (int i = 0; i < dailyMission.dailyMissionBoxList.list.Count; i++)
        {
            Object.Destroy(dailyMission.dailyMissionBoxList.list[i].gameObject);
        }
        dailyMission.dailyMissionBoxList.Clear();
    }

    public void SortDailyMissionBoxList()
    {
        // Re-sorts the data and moves each existing row to the last sibling in sorted order, which
        // reorders the visible list. Entries with no row are skipped, so no rows are created here.
        Main.I.userInfo.userDailyMissionDataList.list.Sort(new UserInfo.IUserDailyMissionDataComparer());
        for (int i = 0; i < Main.I.userInfo.userDailyMissionDataList.list.Count; i++)
        {
            UserInfo.UserDailyMissionData user_dailyMission_data = Main.I.userInfo.userDailyMissionDataList.list[i];
            if (dailyMission.dailyMissionBoxList.dic.ContainsKey(user_dailyMission_data.type) == false)
            {
                continue;
            }
            dailyMission.dailyMissionBoxList.dic[user_dailyMission_data.type].GetComponent<RectTransform>().SetAsLastSibling();
        }
    }

    public void RenewalDailyMissionBoxList()
    {
        // Full rebuild: reset the index, sort the data, destroy the rows and restart creation.
        _dailyMissionIndex = 0;
        Main.I.userInfo.userDailyMissionDataList.list.Sort(new UserInfo.IUserDailyMissionDataComparer());
        ClearDailyMissionBoxList();
        CreateDailyMissionBoxList();
    }

    public void CreateQuestBoxList()
    {
        // Creates one row per call for every quest entry, with no filtering, and reschedules
        // itself until the index reaches the list count.
        if (_questIndex < Main.I.userInfo.userQuestDataList.list.Count)
        {
            UserInfo.UserQuestData user_quest_data = Main.I.userInfo.userQuestDataList.list[_questIndex];
            CreateQuestBox(user_quest_data);
            _questIndex++;
            Invoke("CreateQuestBoxList", 0);
        }
    }

    void CreateQuestBox(UserInfo.UserQuestData user_quest_data)
    {
        // SetQuest runs after the row is parented and scaled, and the row is then registered under
        // its quest type.
        GameObject obj = Object.Instantiate(quest.questBoxPrefab);
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.SetParent(quest.questBoxScrollRect.content.transform);
        rect.localScale = Vector3.one;
        rect.SetAsLastSibling();
        UIQuestBox quest_box = obj.GetComponent<UIQuestBox>();
        quest_box.SetQuest(user_quest_data);
        quest.questBoxList.Add(user_quest_data.type, quest_box);
    }

    public void ClearQuestBoxList()
    {
        for (int i = 0; i < quest.questBoxList.list.Count; i++)
        {
            Object.Destroy(quest.questBoxList.list[i].gameObject);
        }
        quest.questBoxList.Clear();
    }

    public void SortQuestBoxList()
    {
        // Re-sorts the quest data and reorders existing rows by sibling index; quests without a
        // row are skipped.
        Main.I.userInfo.userQuestDataList.list.Sort(new UserInfo.IUserQuestDataComparer());
        for (int i = 0; i < Main.I.userInfo.userQuestDataList.list.Count; i++)
        {
            UserInfo.UserQuestData user_quest_data = Main.I.userInfo.userQuestDataList.list[i];
            if (quest.questBoxList.dic.ContainsKey(user_quest_data.type) == false)
            {
                continue;
            }
            quest.questBoxList.dic[user_quest_data.type].GetComponent<RectTransform>().SetAsLastSibling();
        }
    }
}
