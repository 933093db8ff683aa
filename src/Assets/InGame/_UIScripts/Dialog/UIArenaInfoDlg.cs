/*
 * Runs the arena dialog, where four toggles switch between an arena view, a ranking list, a reward
 * list and a battle record list. Each view does its one-time setup the first time it is shown
 * after the dialog opens, and DisableEndEvent destroys all list rows when it closes. Enable resets
 * the per-tab setup flags and starts on the arena view. The Init methods prepare each view, and
 * some send server requests. The CreateXInfoBoxList methods then build one row per call and
 * reschedule themselves until the row count matches the data list. Update refreshes the visible
 * arena or ranking numbers and the reward countdown every frame, and the scroll handlers show only
 * the rows that overlap the scroll view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIArenaInfoDlg : UIDialogBase
{
    // Top part
    [System.Serializable]
	public class Arena
	{
		public Button refreshButton;
        public Button coolTimeResetButton;
        public Button playCountResetButton;
		public Text hpText;
		public Text attackText;
		public Text myRankText;
		public Text dailyPlayLabelText;
		public Text dailyPlayInfoText;
		public Text coolTimeResetPriceText;
        public Text playCountResetPriceText;
        /// <summary>
        /// Three opponent slots, filled in list order by UpdateOpponent, and five defence slots,
        /// which UpdateDefenceInfo shows or hides by how many defence heroes the user has chosen.
        /// </summary>
        public UIOpponentInfoBox[] opponentInfoBox = new UIOpponentInfoBox[3];
        public UIHeroIcon[] defenceHeroIcon = new UIHeroIcon[5];
	}
	public Arena arena;

    // Bottom part
    [System.Serializable]
    public class Ranking
	{
		public GameObject arenaRankInfoBoxPrefab;
        public UIArenaRankInfoBox userArenaRankInfoBox;
        public ScrollRect arenaRankInfoBoxScrollRect;
        /// <summary>
        /// Row components keyed by rank; rows are appended in the order of arenaRankerInfoList, so
        /// list position i shows ranker i.
        /// </summary>
        [HideInInspector] public ListEx<int /*rank*/, UIArenaRankInfoBox> arenaRankInfoBoxList = new ListEx<int, UIArenaRankInfoBox>();
        public GameObject viewTop100Button;
		/// <summary>
		/// Set to false by InitRanking; CreateArenaRankInfoBoxList reads it once every row exists
		/// to decide whether the view-top-100 button comes back.
		/// </summary>
		[HideInInspector] public bool viewTop100;

		[HideInInspector] public ListEx<int, OpponentInfo> arenaRankerInfoList = new ListEx<int, OpponentInfo>();
	}
    public Ranking ranking;

    // Bottom part
    [System.Serializable]
    public class Reward
	{
		public GameObject arenaRewardInfoBoxPrefab;
        public UIArenaUserRewardInfoBox userArenaRewardInfoBox;
        public ScrollRect arenaRewardInfoBoxScrollRect;
		/// <summary>
		/// Row i shows entry i of arenaRewardTable, so the count here is also the next table index
		/// to build.
		/// </summary>
		[HideInInspector] public List<UIArenaRewardInfoBox> arenaRewardInfoBoxList = new List<UIArenaRewardInfoBox>();
    }
    public Reward reward;

	// Bottom part
	[System.Serializable]
	public class Record
	{
		public GameObject arenaRecordInfoBoxPrefab;
        public ScrollRect arenaRecordInfoBoxScrollRect;
        [HideInInspector] public ListEx<int /*uniqueId*/, UIArenaRecordInfoBox> arenaRecordInfoBoxList = new ListEx<int, UIArenaRecordInfoBox>();
        /// <summary>
        /// Record data the rows are built from, in order; it is cleared together with the rows when
        /// the dialog closes.
        /// </summary>
        [HideInInspector] public ListEx<int /*uniqueId*/, ArenaRecordInfo> arenaRecordInfoList = new ListEx<int, ArenaRecordInfo>();
    }
	public Record record;

    /// <summary>
    /// NONE is 0, so (int)tab - 1 turns ARENA..RECORD into indexes 0..3 of tabView and _tabInit;
    /// for example RECORD (4) uses slot 3.
    /// </summary>
    public enum Tab
    {
        NONE,
        ARENA,
        RANKING,
        REWARD,
        RECORD
    }
    /// <summary>
    /// Changed only by OnTabChange and Enable; Update reads it to pick which view to refresh each
    /// frame.
    /// </summary>
    public Tab currentTab { get; private set; }

    public GameObject rewardTimeObject;
    public Image newIcon;
	public Text rewardTimeText;

    /// <summary>
    /// Toggle i and view i belong to tab value i + 1, matching the switch in OnTabChange.
    /// </summary>
    public Toggle[] tabToggle = new Toggle[4];
    public GameObject[] tabView = new GameObject[4];
	/// <summary>
	/// Set once a tab's one-time setup has run; Enable(true) clears all four, so each tab is set up
	/// again on every opening.
	/// </summary>
	private bool[] _tabInit = new bool[4];

	protected override void Start()
	{
		base.Start();
	}

    /// <summary>
    /// Only the arena and ranking views are refreshed per frame; the reward and record views change
    /// only when rows are built.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // 아레나 정보 갱신
        switch (currentTab)
        {
            case Tab.ARENA:
                UpdateArenaData();
                break;
            case Tab.RANKING:
                UpdateRankingData();
                break;
        }

        newIcon.enabled = Main.I.userInfo.newArenaRecord;

        // Countdown to arenaRewardTime on the server clock, shown as hh:mm:ss; for example, 1 h 5
        // min 9 s left gives 01:05:09.
        TimeSpan timeSpan = Main.I.userInfo.arenaRewardTime.Subtract(Main.I.serverTime);
        rewardTimeText.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
    }

    /// <summary>
    /// Handler for tab toggle index_ 0..3. Views are switched and the tab's Init method runs only
    /// when the selected tab actually changes, so reselecting the current tab does nothing, not
    /// even the sound.
    /// </summary>
    public void OnTabChange(int index_)
    {
        // Returns for a toggle that is off, so only the toggle being turned on can change the tab.
        if (!tabToggle[index_].isOn)
            return;

        Tab newTab = currentTab;
        switch (index_)
        {
            case 0: newTab = Tab.ARENA; break;
            case 1: newTab = Tab.RANKING; break;
            case 2: newTab = Tab.REWARD; break;
            case 3: newTab = Tab.RECORD; break;
        }

        if (newTab != currentTab)
        {
            currentTab = newTab;

            // Exactly one view stays active: the one at index_.
            for (int i = 0; i < tabView.Length; ++i)
            {
                if (i == index_)
                    tabView[i].SetActive(true);
                else
                    tabView[i].SetActive(false);
            }

            switch(currentTab)
            {
                case Tab.ARENA: InitArena(); break;
                case Tab.RANKING: InitRanking(); break;
                case Tab.REWARD: InitReward(); break;
                case Tab.RECORD: InitRecord(); break;
            }

            SoundManager.I.PlaySound("Button01");
        }
    }

    /// <summary>
    /// Hides the bg of each ranking row that lies outside the scroll view vertically. Both
    /// rectangles start at x = 0 and use the unscaled width, so while both widths are positive only
    /// the vertical overlap decides. Heights are multiplied by lossyScale, and the world position
    /// is taken as the vertical centre.
    /// </summary>
    public void OnRankingListValueChanged()
    {
        // 스크롤뷰 영역의 사각형
        RectTransform scrollViewTransform = ranking.arenaRankInfoBoxScrollRect.GetComponent<RectTransform>();
        // For a view at y = 500 with height 400 and scale 1, the rect spans y 300..700. A row at y
        // = 900 with height 100 spans 850..950 and is hidden; one at y = 650 spans 600..700 and is
        // shown.
        Rect scrollViewRect = new Rect(0, scrollViewTransform.position.y - scrollViewTransform.sizeDelta.y * scrollViewTransform.lossyScale.y / 2, scrollViewTransform.sizeDelta.x, scrollViewTransform.sizeDelta.y * scrollViewTransform.lossyScale.y);

        for (int i = 0; i < ranking.arenaRankInfoBoxList.list.Count; ++i)
        {
            UIArenaRankInfoBox rankInfoBox = ranking.arenaRankInfoBoxList.list[i];

            // 랭킹 정보 UI 영역의 사각형
            RectTransform UITransform = rankInfoBox.GetComponent<RectTransform>();
            Rect UIRect = new Rect(0, UITransform.position.y - UITransform.sizeDelta.y * UITransform.lossyScale.y / 2, UITransform.sizeDelta.x, UITransform.sizeDelta.y * UITransform.lossyScale.y);

            // 스크롤뷰 영역에 겹치는 UI만 그리도록 한다
            rankInfoBox.Enable(scrollViewRect.Overlaps(UIRect));
        }
    }

    /// <summary>
    /// Same visibility test as OnRankingListValueChanged, applied to the reward rows.
    /// </summary>
    public void OnRewardListValueChanged()
    {
        // 스크롤뷰 영역의 사각형
        RectTransform scrollViewTransform = reward.arenaRewardInfoBoxScrollRect.GetComponent<RectTransform>();
        Rect scrollViewRect = new Rect(0, scrollViewTransform.position.y - scrollViewTransform.sizeDelta.y * scrollViewTransform.lossyScale.y / 2, scrollViewTransform.sizeDelta.x, scrollViewTransform.sizeDelta.y * scrollViewTransform.lossyScale.y);

        for (int i = 0; i < reward.arenaRewardInfoBoxList.Count; ++i)
        {
            UIArenaRewardInfoBox rewardInfoBox = reward.arenaRewardInfoBoxList[i];

            // 보상 정보 UI 영역의 사각형
            RectTransform UITransform = rewardInfoBox.GetComponent<RectTransform>();
            Rect UIRect = new Rect(0, UITransform.position.y - UITransform.sizeDelta.y * UITransform.lossyScale.y / 2, UITransform.sizeDelta.x, UITransform.sizeDelta.y * UITransform.lossyScale.y);

            // 스크롤뷰 영역에 겹치는 UI만 그리도록 한다
            rewardInfoBox.Enable(scrollViewRect.Overlaps(UIRect));
        }
    }

    /// <summary>
    /// Same visibility test, applied to the battle record rows.
    /// </summary>
    public void OnRecordListValueChanged()
    {
        // 스크롤뷰 영역의 사각형
        RectTransform scrollViewTransform = record.arenaRecordInfoBoxScrollRect.GetComponent<RectTransform>();
        Rect scrollViewRect = new Rect(0, scrollViewTransform.position.y - scrollViewTransform.sizeDelta.y * scrollViewTransform.lossyScale.y / 2, scrollViewTransform.sizeDelta.x, scrollViewTransform.sizeDelta.y * scrollViewTransform.lossyScale.y);

        for (int i = 0; i < record.arenaRecordInfoBoxList.list.Count; ++i)
        {
            UIArenaRecordInfoBox recordInfoBox = record.arenaRecordInfoBoxList.list[i];

            // 기록 정보 UI 영역의 사각형
            RectTransform UITransform = recordInfoBox.GetComponent<RectTransform>();
            Rect UIRect = new Rect(0, UITransform.position.y - UITransform.sizeDelta.y * UITransform.lossyScale.y / 2, UITransform.sizeDelta.x, UITransform.sizeDelta.y * UITransform.lossyScale.y);

            // 스크롤뷰 영역에 겹치는 UI만 그리도록 한다
            recordInfoBox.Enable(scrollViewRect.Overlaps(UIRect));
        }
    }

    /// <summary>
    /// index_ picks one of the three opponent slots. The opponent is looked up by the slot's
    /// uniqueId in the arena opponent dictionary, so the slot is expected to hold an opponent from
    /// the current list.
    /// </summary>
    public void OnShowOpponentInfoWindow(int index_)
    {
        UIOpponentInfoBox opponentInfoBox = arena.opponentInfoBox[index_];
        OpponentInfo opponentInfo = Main.I.userInfo.userArenaInfo.opponentInfoList.dic[opponentInfoBox.uniqueId];
        MainUIManager.I.opponentInfoWindow.Enable(true, opponentInfo);
        // Places the window 50 units above the opponent's photo.
        MainUIManager.I.opponentInfoWindow.transform.position = opponentInfoBox.photo.transform.position + new Vector3(0, 50, 0);
    }

    public void OnHideOpponentInfoWindow()
    {
        MainUIManager.I.opponentInfoWindow.Enable(false);
    }

    public void OnTeamSetBtnClick()
    {
		MainUIManager.I.arenaDefenceDlg.Enable(true);
    }

    /// <summary>
    /// Asks the server for a new set of opponents; UpdateArenaData shows this button only when
    /// plays are left and no cooldown remains.
    /// </summary>
    public void OnRefrashBtnClick()
    {
        NetworkManager.I.GetArenaOpponentsInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
    }

    /// <summary>
    /// Costs 20 diamonds. With fewer, the message box gets OnPurchaseDiamond as its callback.
    /// Otherwise it asks for confirmation, with [aa] in the text replaced by 20, and passes
    /// OnCoolTimeReset. The 20 here must stay equal to the price label set in InitArena.
    /// </summary>
    public void OnCoolTimeResetBtnClick()
    {
        if (Main.I.userInfo.diamond.value < 20)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[27].text, OnPurchaseDiamond, null);
        }
        else
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1433].text.Replace("[aa]", 20.ToString()), OnCoolTimeReset, null);
        }
    }
    
    private void OnCoolTimeReset()
    {
        NetworkManager.I.InitArenaTime(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
    }
    
    /// <summary>
    /// Same flow as the cooldown reset, but the price is 50 diamonds and the callback is
    /// OnPlayCountReset.
    /// </summary>
    public void OnPlayCountResetBtnClick()
    {
        if (Main.I.userInfo.diamond.value < 50)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[27].text, OnPurchaseDiamond, null);
        }
        else
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1434].text.Replace("[aa]", 50.ToString()), OnPlayCountReset, null);
        }
    }

    private void OnPlayCountReset()
    {
        NetworkManager.I.InitArenaCount(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
    }

    /// <summary>
    /// Opens the shop on its diamond tab; it is passed as the message box callback when the user
    /// has too few diamonds.
    /// </summary>
    private void OnPurchaseDiamond()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.DIAMOND);
    }

    /// <summary>
    /// Hides all three slots first, so slots beyond the current list stay hidden, then fills slot i
    /// with opponent i of the server list; for example, two opponents fill slots 0 and 1 and leave
    /// slot 2 hidden.
    /// </summary>
    public void UpdateOpponent()
    {
        // 세명의 적에 대해서 모두 일단 꺼준다.
        arena.opponentInfoBox[0].Enable(false);
        arena.opponentInfoBox[1].Enable(false);
        arena.opponentInfoBox[2].Enable(false);

        // 서버에서 받은 정보로 설정해준다.
        for (int i = 0; i < Main.I.userInfo.userArenaInfo.opponentInfoList.list.Count; ++i)
        {
            OpponentInfo opponentInfo = Main.I.userInfo.userArenaInfo.opponentInfoList.list[i];

            arena.opponentInfoBox[i].Enable(true, opponentInfo);
        }
    }

    /// <summary>
    /// Does nothing once 100 rankers are already held; otherwise it requests the ranking list with
    /// 2 as the last argument, while the first load in InitRanking passes 1.
    /// </summary>
    public void OnVewTop100BtnClick()
    {
        // 이미 100등까지 받아온 상태면 연결하지 않는다.
        if (ranking.arenaRankerInfoList.list.Count >= 100)
            return;

		// [Net]아레나 랭킹정보를 보내 달라고 요청한다
		NetworkManager.I.GetArenaTopRankList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 2);
    }

    /// <summary>
    /// The reward countdown is hidden on the arena view on every visit; the slot reset and data
    /// fill below run only once per opening.
    /// </summary>
    private void InitArena()
    {
        rewardTimeObject.SetActive(false);

        if (_tabInit[(int)Tab.ARENA - 1])
            return;

        // Slots stay hidden until UpdateOpponent fills them from the server's opponent list.
        arena.opponentInfoBox[0].Enable(false);
        arena.opponentInfoBox[1].Enable(false);
        arena.opponentInfoBox[2].Enable(false);

        UpdateDefenceInfo();
        UpdateArenaData();

        // Price labels; these must match the 20 and 50 checked in the two reset button handlers.
        arena.coolTimeResetPriceText.text = 20.ToString();
        arena.playCountResetPriceText.text = 50.ToString();

        _tabInit[(int)Tab.ARENA - 1] = true;
   }

	/// <summary>
	/// Shows the reward countdown on every visit. Once per opening, it builds the user's own row,
	/// hides the more button, scrolls to the top and requests the first ranking list.
	/// </summary>
	private void InitRanking()
    {
        rewardTimeObject.SetActive(true);

        if (_tabInit[(int)Tab.RANKING - 1])
			return;

        // 나의 정보를 보여준다.
        OpponentInfo userInfo = new OpponentInfo(Main.I.userInfo.userUniqueId);
        // The user's own row is built from local data: nickname, the HERO entry's level, arena
        // rank, win count, defence attack and hp, and photo URL.
        userInfo.SetOpponentInfo(Main.I.userInfo.nickname, Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value, Main.I.userInfo.userArenaInfo.rank, Main.I.userInfo.userArenaInfo.winCount.value, Main.I.userInfo.userArenaInfo.defenceAttack, Main.I.userInfo.userArenaInfo.defenceHp, Main.I.userInfo.photoUrl);
		ranking.userArenaRankInfoBox.SetUser(userInfo);

		// Kept hidden until CreateArenaRankInfoBoxList has built every row.
		ranking.viewTop100Button.gameObject.SetActive(false);

		// 스크롤 뷰 시작점을 맨 위로 돌린다
		ranking.arenaRankInfoBoxScrollRect.verticalNormalizedPosition = 1f;

		NetworkManager.I.GetArenaTopRankList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 1);
		// With viewTop100 false, the more button is offered again once the rows are built.
		ranking.viewTop100 = false;

		_tabInit[(int)Tab.RANKING - 1] = true;
	}

    /// <summary>
    /// Reward rows come from the local arenaRewardTable, so this tab sends no server request.
    /// </summary>
    private void InitReward()
    {
        rewardTimeObject.SetActive(true);

        if (_tabInit[(int)Tab.REWARD - 1])
            return;

        // Resets the user's own reward box before the list rows are built.
        reward.userArenaRewardInfoBox.Init();

        // 스크롤 뷰 시작점을 맨 위로 돌린다
        reward.arenaRewardInfoBoxScrollRect.verticalNormalizedPosition = 1f;

        // Starts the one-row-per-call build chain.
        CreateArenaRewardInfoBoxList();

        _tabInit[(int)Tab.REWARD - 1] = true;
    }

    /// <summary>
    /// Record rows come from the server. This sends the request, and CreateArenaRecordInfoBoxList
    /// builds the rows from arenaRecordInfoList.
    /// </summary>
    private void InitRecord()
    {
        rewardTimeObject.SetActive(false);

        if (_tabInit[(int)Tab.RECORD - 1])
            return;

        // 스크롤 뷰 시작점을 맨 위로 돌린다
        record.arenaRecordInfoBoxScrollRect.verticalNormalizedPosition = 1f;

        // 기록 정보를 모두 보내달라고 요청한다.
        NetworkManager.I.GetArenaRecordList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 1, 1);

        _tabInit[(int)Tab.RECORD - 1] = true;
    }

    /// <summary>
    /// Requests a fresh opponent list whenever the dialog's enable completes, before the base
    /// handler runs.
    /// </summary>
    protected override void EnableEndEvent()
    {
        NetworkManager.I.GetArenaOpponentsInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);

        base.EnableEndEvent();
    }

    /// <summary>
    /// Drops the ranking and record data and destroys every row of all three lists, so the next
    /// opening rebuilds them from empty. This pairs with Enable(true) clearing the _tabInit flags.
    /// </summary>
    protected override void DisableEndEvent()
    {
		ranking.arenaRankerInfoList.Clear();
		record.arenaRecordInfoList.Clear();

        ClearArenaRankInfoBoxList();
        ClearArenaRewardInfoBoxList();
        ClearArenaRecordInfoBoxList();

		base.DisableEndEvent();
    }

    /// <summary>
    /// The base Enable runs first. On opening, the game type is set to ARENA and the dialog always
    /// starts on the arena view; on closing, the game type is reset to NONE.
    /// </summary>
    public override void Enable(bool enable_, bool direct_)
	{
		base.Enable(enable_, direct_);

        if (enable_)
        {
            Main.I.gameType = GameType.ARENA;

            // currentTab is set before the toggle is turned on, so an OnTabChange(0) raised by
            // that change finds no change of tab and does not repeat the setup. InitArena is
            // called directly below instead.
            currentTab = Tab.ARENA;
            tabToggle[0].isOn = true;
            tabView[(int)Tab.ARENA - 1].SetActive(true);
            tabView[(int)Tab.RANKING - 1].SetActive(false);
            tabView[(int)Tab.REWARD - 1].SetActive(false);
            tabView[(int)Tab.RECORD - 1].SetActive(false);

            // Clearing the flags makes every tab run its full setup again during this opening.
            _tabInit[(int)Tab.ARENA - 1] = false;
            _tabInit[(int)Tab.RANKING - 1] = false;
            _tabInit[(int)Tab.REWARD - 1] = false;
            _tabInit[(int)Tab.RECORD - 1] = false;
            InitArena();
        }
		else
        {
            Main.I.gameType = GameType.NONE;
        }
	}

    /// <summary>
    /// Icon i shows the i-th chosen defence hero's id, level and star, and icons past the end of
    /// the list are hidden; for example, three chosen heroes show icons 0..2 and hide 3 and 4.
    /// </summary>
    public void UpdateDefenceInfo()
    {
        for (int i = 0; i < 5; ++i)
        {
            // 서버에서의 정보가 존재하면 설정한다.
            if (i < Main.I.userInfo.userArenaInfo.defenceSelectHeroId.Count)
            {
                int heroTid = Main.I.userInfo.userArenaInfo.defenceSelectHeroId[i];
                // The chosen hero id is used as the key into the user's hero data.
                UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[heroTid];

                arena.defenceHeroIcon[i].gameObject.SetActive(true);
                arena.defenceHeroIcon[i].SetHero(userHeroData.id, userHeroData.level.value, userHeroData.star.value, true);
            }
            // 없으면 끈다
            else
            {
                arena.defenceHeroIcon[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the arena view's numbers and shows exactly one of the three action buttons:
    /// refresh when plays are left and the cooldown is over, cooldown reset while the cooldown
    /// runs, and play count reset when no plays are left.
    /// </summary>
    private void UpdateArenaData()
    {
        // 하단 체력과 공격력
        arena.hpText.text = Main.I.userInfo.userArenaInfo.defenceHp.ToString("#,##0");
        arena.attackText.text = Main.I.userInfo.userArenaInfo.defenceAttack.ToString("#,##0");

        // 랭킹
        arena.myRankText.text = Main.I.userInfo.userArenaInfo.rank.ToString("#,##0");

        // 남은 대전횟수
        int leftChallengeNum = Mathf.Max(0, 5 - Main.I.userInfo.userArenaInfo.playCount.value);

        // 기회가 남아있을 경우
        if (leftChallengeNum > 0)
        {
            // Plays left is max(0, 5 - playCount), so playCount 2 gives 3 and playCount 7 gives 0.
            // The seconds until enablePlayTime are clamped at 0, so a time already passed counts
            // as ready.
            float remainTime = Mathf.Max(0, (float)Main.I.userInfo.userArenaInfo.enablePlayTime.Subtract(Main.I.serverTime).TotalSeconds);

            // 1회차 쿨타임이 전부 지나갔을 경우
            if (remainTime == 0)
            {
                arena.dailyPlayLabelText.text = Main.I.stringTable.dic[1415].text;
                // Shown as plays left over 5, for example 3/5.
                arena.dailyPlayInfoText.text = leftChallengeNum + "/" + 5;

                arena.refreshButton.gameObject.SetActive(true);
                arena.coolTimeResetButton.gameObject.SetActive(false);
                arena.playCountResetButton.gameObject.SetActive(false);
            }
            // 1회차 쿨타임이 지나지 않았을 경우
            else
            {
                // Splits the remaining seconds: 125.7 gives min 2 and sec 5, shown as 02:05.
                int min = (int)(remainTime / 60);
                int sec = (int)(remainTime % 60);

                arena.dailyPlayLabelText.text = Main.I.stringTable.dic[1416].text;
                arena.dailyPlayInfoText.text = min.ToString("00") + ":" + sec.ToString("00");

                arena.refreshButton.gameObject.SetActive(false);
                arena.coolTimeResetButton.gameObject.SetActive(true);
                arena.playCountResetButton.gameObject.SetActive(false);
            }
        }
        // 기회가 없을 경우
        else
        {
            arena.dailyPlayLabelText.text = Main.I.stringTable.dic[1415].text;
            // Here leftChallengeNum is 0, so the text reads 0/5 with the 0 inside red rich-text
            // tags.
            arena.dailyPlayInfoText.text = "<color=red>" + leftChallengeNum + "</color>" + "/" + 5;

            arena.refreshButton.gameObject.SetActive(false);
            arena.coolTimeResetButton.gameObject.SetActive(false);
            arena.playCountResetButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps the user's own ranking row in step with the current defence attack and hp every frame.
    /// </summary>
    private void UpdateRankingData()
    {
        ranking.userArenaRankInfoBox.attackText.text = Main.I.userInfo.userArenaInfo.defenceAttack.ToString("#,##0");
        ranking.userArenaRankInfoBox.hpText.text = Main.I.userInfo.userArenaInfo.defenceHp.ToString("#,##0");
    }
    
	/// <summary>
	/// Builds at most one ranking row per call. While rows are missing, it calls itself again
	/// through Invoke with zero delay, spreading the instantiation across updates. Invoke finds the
	/// method by this name string, so renaming the method breaks the chain. The next index is the
	/// current row count, so rows follow arenaRankerInfoList order; for example, with 3 rows and 10
	/// rankers, ranker 3 is built next.
	/// </summary>
	public void CreateArenaRankInfoBoxList()
	{
		if (ranking.arenaRankInfoBoxList.list.Count < ranking.arenaRankerInfoList.list.Count)
		{
			int index = ranking.arenaRankInfoBoxList.list.Count;

			CreateArenaRankInfoBox(ranking.arenaRankerInfoList.list[index]);

            Invoke("CreateArenaRankInfoBoxList", 0);
        }
		else
		{
			// 한 번도 더 보기를 받아온 상태가 아닐 때만 버튼을 켜준다
			if (!ranking.viewTop100)
			{
				ranking.viewTop100Button.gameObject.SetActive(true);
			}
            // 랭킹 등수를 모두 받아왔을떄도 버튼을 꺼준다
            else
            {
                ranking.viewTop100Button.gameObject.SetActive(false);
            }
        }
    }

	private void CreateArenaRankInfoBox(OpponentInfo opponentInfo_)
	{
		// Instantiates a ranking row under the scroll content and registers it under the ranker's
		// rank.
		GameObject arenaRankInfoBoxObj = Instantiate(ranking.arenaRankInfoBoxPrefab);
        RectTransform arenaRankInfoBoxTransform = arenaRankInfoBoxObj.GetComponent<RectTransform>();
		arenaRankInfoBoxTransform.SetParent(ranking.arenaRankInfoBoxScrollRect.content.transform);
		// SetParent keeps the world transform by default, so the local scale is reset to 1 to undo
		// the content's scale.
		arenaRankInfoBoxTransform.localScale = Vector3.one;
		// The sibling index equals the current row count, which places the new row after all
		// earlier rows.
		arenaRankInfoBoxTransform.SetSiblingIndex(ranking.arenaRankInfoBoxList.list.Count);
		UIArenaRankInfoBox arenaRankInfoBox = arenaRankInfoBoxObj.GetComponent<UIArenaRankInfoBox>();
		arenaRankInfoBox.SetUser(opponentInfo_);
		ranking.arenaRankInfoBoxList.Add(opponentInfo_.rank, arenaRankInfoBox);
	}

	/// <summary>
	/// Destroys every ranking row object, then empties the list so a new build chain starts again
	/// from index 0.
	/// </summary>
	public void ClearArenaRankInfoBoxList()
	{
		for (int i = 0; i < ranking.arenaRankInfoBoxList.list.Count; ++i)
		{
			Destroy(ranking.arenaRankInfoBoxList.list[i].gameObject);
		}
		ranking.arenaRankInfoBoxList.Clear();
	}

    /// <summary>
    /// Same one-row-per-call chain as the ranking list, bounded by the number of arenaRewardTable
    /// entries; the same Invoke name-string rule applies.
    /// </summary>
    public void CreateArenaRewardInfoBoxList()
    {
        if (reward.arenaRewardInfoBoxList.Count < Main.I.arenaRewardTable.list.Count)
        {
            int index = reward.arenaRewardInfoBoxList.Count;

            CreateArenaRewardInfoBox(index);

            Invoke("CreateArenaRewardInfoBoxList", 0);
        }
    }

    /// <summary>
    /// index_ is both the table entry shown by SetReward and the sibling position, so rows appear
    /// in table order.
    /// </summary>
    private void CreateArenaRewardInfoBox(int index_)
    {
        GameObject arenaRewardInfoBoxObj = Instantiate(reward.arenaRewardInfoBoxPrefab);
        RectTransform arenaRewardInfoBoxTransform = arenaRewardInfoBoxObj.GetComponent<RectTransform>();
        arenaRewardInfoBoxTransform.SetParent(reward.arenaRewardInfoBoxScrollRect.content.transform);
        arenaRewardInfoBoxTransform.localScale = Vector3.one;
        arenaRewardInfoBoxTransform.SetSiblingIndex(index_);
        UIArenaRewardInfoBox arenaRewardInfoBox = arenaRewardInfoBoxObj.GetComponent<UIArenaRewardInfoBox>();
        arenaRewardInfoBox.SetReward(index_);
        reward.arenaRewardInfoBoxList.Add(arenaRewardInfoBox);
    }

    /// <summary>
    /// Destroys the reward rows; the reward table itself is left untouched.
    /// </summary>
    public void ClearArenaRewardInfoBoxList()
    {
        for (int i = 0; i < reward.arenaRewardInfoBoxList.Count; ++i)
        {
            Destroy(reward.arenaRewardInfoBoxList[i].gameObject);
        }
        reward.arenaRewardInfoBoxList.Clear();
    }
    
    /// <summary>
    /// Same chain for battle records: it builds row i from arenaRecordInfoList entry i until both
    /// counts match.
    /// </summary>
    public void CreateArenaRecordInfoBoxList()
    {
        if (record.arenaRecordInfoBoxList.list.Count < record.arenaRecordInfoList.list.Count)
        {
            int index = record.arenaRecordInfoBoxList.list.Count;

            CreateArenaRecordInfoBox(record.arenaRecordInfoList.list[index]);

            Invoke("CreateArenaRecordInfoBoxList", 0);
        }
    }

    private void CreateArenaRecordInfoBox(ArenaRecordInfo arena_record_info)
    {
        GameObject arenaRecordInfoObj = Instantiate(record.arenaRecordInfoBoxPrefab);
        RectTransform arenaRecordInfoTransform = arenaRecordInfoObj.GetComponent<RectTransform>();
        arenaRecordInfoTransform.SetParent(record.arenaRecordInfoBoxScrollRect.content.transform);
        arenaRecordInfoTransform.localScale = Vector3.one;
        // Appending as the last sibling keeps list order because rows are built in sequence; the
        // row is registered under the record's uniqueId.
        arenaRecordInfoTransform.SetAsLastSibling();
        UIArenaRecordInfoBox arenaRecordInfo = arenaRecordInfoObj.GetComponent<UIArenaRecordInfoBox>();
        arenaRecordInfo.SetRecord(arena_record_info);
        record.arenaRecordInfoBoxList.Add(arena_record_info.uniqueId, arenaRecordInfo);
    }

    /// <summary>
    /// Destroys every record row and empties the row list; DisableEndEvent clears the record data
    /// separately.
    /// </summary>
    public void ClearArenaRecordInfoBoxList()
    {
        for (int i = 0; i < record.arenaRecordInfoBoxList.list.Count; ++i)
        {
            Destroy(record.arenaRecordInfoBoxList.list[i].gameObject);
        }
        record.arenaRecordInfoBoxList.Clear();
    }
}
