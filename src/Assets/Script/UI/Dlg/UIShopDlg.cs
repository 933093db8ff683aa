/*
 * Runs a shop dialog with three tabs (treasure, diamond, gold), each a scroll view of box
 * components that read their display data from this dialog's lists. Awake fills the three lists
 * with fixed entries, and Enable opens the dialog on a given tab. Toggle changes go through
 * OnTabChange, which shows the matching view. The first time a tab is shown after opening, it is
 * scrolled to the start and Init runs on every box. The per-tab init flags are reset on each open,
 * so box contents refresh once per opening rather than on every tab switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopDlg : UIDialogBase
{    
    public class TreasureData
    {
        public int index;
        public int price;
        public string titleText;
        public string descriptionText;

        public TreasureData(int index_, int price_, string title_text, string description_text)
        {
            index = index_;
            price = price_;
            titleText = title_text;
            descriptionText = description_text;
        }
    }

    public class DiamondData
    {
        public int index;
        public string inappId;
        public string descriptionText;
        public int showType; // 0:전체
                             // 1:첫구매가능일때
                             // 2:첫구매를 한번이라도 했으면
        
        public DiamondData(int index_, string description_text, int show_type)
        {
            index = index_;
            descriptionText = description_text;
            showType = show_type;
        }
    }

    public class GoldData
    {
        public int index;
        public int price;
        public int count;
        public int bonusCount;        
        public string descriptionText;

        public GoldData(int index_, int price_, int count_, int bonus_count, string description_text)
        {
            index = index_;
            price = price_;
            count = count_;
            bonusCount = bonus_count;
            descriptionText = description_text;
        }
    }

    /// <summary>
    /// TREASURE to GOLD have values 1 to 3, one more than their toggle and view index; NONE means
    /// no tab is selected.
    /// </summary>
    public enum Tab
    {
        NONE,
        TREASURE,
        DIAMOND,
        GOLD,
    }
    
    /// <summary>
    /// Serializable so the scroll view and box array can be assigned in the Unity inspector; the
    /// data list is filled in code by Awake.
    /// </summary>
    [System.Serializable]
    public class Treasure
    {
        public ScrollRect treasureBoxScrollRect;
        public UIShopTreasureBox[] treasureBoxArray;        
        public ListEx<int, TreasureData> treasureDataList = new ListEx<int, TreasureData>();
    }

    [System.Serializable]
    public class Diamond
    {
        public ScrollRect diamondBoxScrollRect;
        public UIShopDiamondBox[] diamondBoxArray;
        public ListEx<int, DiamondData> diamondDataList = new ListEx<int, DiamondData>();
    }

    [System.Serializable]
    public class Gold
    {
        public ScrollRect goldBoxScrollRect;
        public UIShopGoldBox[] goldBoxArray;
        public ListEx<int, GoldData> goldDataList = new ListEx<int, GoldData>();
    }

    public Treasure treasure;
    public Diamond diamond;
    public Gold gold;
    public Image newIcon;
    public Toggle[] tabToggle = new Toggle[3];
    public GameObject[] tabView = new GameObject[3];
    /// <summary>
    /// Holds one flag per tab. Each flag is set after that tab's first init and cleared whenever
    /// the dialog is opened.
    /// </summary>
    private bool[] _tabInit = new bool[3];

    public Tab currentTab
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();

        #region Treasure         
        // Treasure and diamond entries are keyed from 0, while gold entries are keyed from 1. Each
        // box looks up its entry by its own index field, so box indices must match these keys.
        treasure.treasureDataList.Add(0, new TreasureData(0, 4800, Main.I.stringTable.dic[101].text, Main.I.stringTable.dic[104].text)); 
        treasure.treasureDataList.Add(1, new TreasureData(1, 10000, Main.I.stringTable.dic[102].text, Main.I.stringTable.dic[105].text));
        treasure.treasureDataList.Add(2, new TreasureData(2, 300, Main.I.stringTable.dic[103].text, Main.I.stringTable.dic[106].text));
        #endregion

        #region Diamond
        //                 Index, Description, ShowType        
        diamond.diamondDataList.Add( 0, new DiamondData(0, Main.I.stringTable.dic[111].text, 0));
        diamond.diamondDataList.Add( 1, new DiamondData(1, string.Empty, 0));
        diamond.diamondDataList.Add( 2, new DiamondData(2, "BONUS +25", 0));
        diamond.diamondDataList.Add( 3, new DiamondData(3, "BONUS +100", 2));
        diamond.diamondDataList.Add( 4, new DiamondData(4, "BONUS +450", 2));
        diamond.diamondDataList.Add( 5, new DiamondData(5, "BONUS +1,000", 2));
        diamond.diamondDataList.Add( 6, new DiamondData(6, "BONUS +3,000", 2));
        diamond.diamondDataList.Add( 7, new DiamondData(7, "BONUS +1,000", 1));
        diamond.diamondDataList.Add( 8, new DiamondData(8, "BONUS +3,000", 1));
        diamond.diamondDataList.Add( 9, new DiamondData(9, "BONUS +5,000", 1));
        diamond.diamondDataList.Add(10, new DiamondData(10, "BONUS +10,000", 1));
        #endregion

        #region Gold
        //           Index, Price, Count,  BonusCount,   descriptionText
        gold.goldDataList.Add( 1, new GoldData( 1,    50,   5000,      0, string.Empty));
        gold.goldDataList.Add( 2, new GoldData( 2,   100,  10000,   1000, "BONUS +1,000"));
        gold.goldDataList.Add( 3, new GoldData( 3,   200,  20000,   3000, "BONUS +3,000"));
        gold.goldDataList.Add( 4, new GoldData( 4,   500,  50000,  10000, "BONUS +10,000"));
        gold.goldDataList.Add( 5, new GoldData( 5,  1000, 100000,  30000, "BONUS +30,000"));
        gold.goldDataList.Add( 6, new GoldData( 6,  2000, 200000,  80000, "BONUS +80,000"));
        #endregion
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // Checked every frame, so the new marker follows newHeroTreasureFree without any explicit
        // refresh call.
        newIcon.enabled = Main.I.userInfo.newHeroTreasureFree;
    }

    public void OnTabChange(int index_)
    {
        // 버튼을 클릭할때는 ischanged 가 2번불림... 1번: 이전 껏이off될때, 2번: 현재꺼가 on될때
        // 1번일때는 isOn이 체크 안되있는걸 확인 후 return
        if (tabToggle[index_].isOn == false)
        {
            return;
        }
        // An index outside 0-2 leaves tab equal to currentTab, so nothing changes.
        Tab tab = currentTab;
        switch (index_)
        {
            case 0:
                tab = Tab.TREASURE;
                break;
            case 1:
                tab = Tab.DIAMOND;
                break;
            case 2:
                tab = Tab.GOLD;
                break;
        }
        // Selecting the current tab again does nothing, not even the sound. Enable sets currentTab
        // to NONE on open, so the start tab always passes this check.
        if (tab != currentTab)
        {
            currentTab = tab;
            for (int i = 0; i < tabView.Length; ++i)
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
                case Tab.TREASURE:
                    InitTreasure();
                    break;
                case Tab.DIAMOND:
                    InitDiamond();
                    break;
                case Tab.GOLD:
                    InitGold();
                    break;
            }

            SoundManager.I.PlaySound("Button01");
        }
    }

    void InitTreasure()
    {
        // Returns early after the first init in the current opening, so scroll position and box
        // contents are kept across tab switches.
        if (_tabInit[0] == true)
        {
            return;
        }
        treasure.treasureBoxScrollRect.horizontalNormalizedPosition = 0.0f;
        UpdateTreasureBox();
        _tabInit[0] = true;
    }

    void InitDiamond()
    {
        if (_tabInit[1] == true)
        {
            return;
        }
        diamond.diamondBoxScrollRect.horizontalNormalizedPosition = 0.0f;
        UpdateDiamondBox();
        _tabInit[1] = true;
    }

    void InitGold()
    {
        if (_tabInit[2] == true)
        {
            return;
        }
        gold.goldBoxScrollRect.horizontalNormalizedPosition = 0.0f;
        UpdateGoldBox();
        _tabInit[2] = true;
    }

    public void Enable(bool enable_, Tab start_tab)
    {
        // When the dialog is already open, a request to open it only switches tab, as when a gold
        // box asks for the diamond tab. A request to close a dialog that is already closed does
        // nothing.
        if (enable == enable_)
        {
            if (enable_ == true)
            {
                SetTab(start_tab);
            }
        }
        else
        {
            base.Enable(enable_);
            if (enable_ == true)
            {
                // Clearing the flags and currentTab before SetTab makes the start tab count as a
                // change, so it gets fully initialised.
                _tabInit[0] = false;
                _tabInit[1] = false;
                _tabInit[2] = false;
                currentTab = Tab.NONE;
                SetTab(start_tab);
            }
        }
    }

    void SetTab(Tab tab_)
    {
        // Converts the tab to its toggle index, so GOLD (3) becomes 2. start_tab must not be NONE,
        // which would give -1.
        int index = (int)tab_ - 1;
        // Turning the toggle on switches the group visually. OnTabChange is then called directly
        // because a toggle that is already on raises no change; a second call for the same tab
        // does nothing.
        tabToggle[index].isOn = true;
        OnTabChange(index);
    }

    public void UpdateTreasureBox()
    {
        for (int i = 0; i < treasure.treasureBoxArray.Length; ++i)
        {
            treasure.treasureBoxArray[i].Init();
        }
    }

    public void UpdateDiamondBox()
    {
        for (int i = 0; i < diamond.diamondBoxArray.Length; ++i)
        {
            diamond.diamondBoxArray[i].Init();
        }
    }

    public void UpdateGoldBox()
    {
        for (int i = 0; i < gold.goldBoxArray.Length; ++i)
        {
            gold.goldBoxArray[i].Init();
        }
    }
}
