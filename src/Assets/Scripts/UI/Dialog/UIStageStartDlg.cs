/*
 * Shows the stage-start dialog for one stage. It displays potion counts and the leader's HP and
 * attack, puts the current party's heroes into fixed slots, builds a scrolling grid of hired
 * heroes padded with empty icons, and sends the chosen hero ids to the server when start is
 * pressed. Enable stores the stage id and fills in the texts. EnableEndEvent then builds the party
 * icons at once and the grid over a chain of zero-delay Invoke calls: SetHireHeroIcon, then
 * CreateEmptyIcon, then UpdateHeroIcon. DisableEndEvent destroys the icons of both the grid and
 * the party slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageStartDlg : UIDialogBase
{
    /// <summary>
    /// Static, so every instance shares it; Enable overwrites it on every call, including when the
    /// dialog is being disabled.
    /// </summary>
    public static int stageId {get; private set;}
    public GameObject heroSelectIconPrefab;
    public GameObject emptyIconPrefab;
    public UIStringTableText infoText;
    public ScrollRect heroInfoListScrollRect;
    public Button startButton;
    public Text potionCountText;
    public Text totalPotionCountText;
    /// <summary>
    /// SetSelectHeroIcon parents the i-th party hero under the i-th slot, so party position and
    /// slot index match.
    /// </summary>
    public GameObject[] selectHeroSlot = new GameObject[5];
    public Text hpText;
    public Text attackText;
    [HideInInspector]
    public List<UIHeroSelectIcon> heroIconList = new List<UIHeroSelectIcon>();
    private List<UIEmptyIcon> _emptyIconList = new List<UIEmptyIcon>();
    [HideInInspector]
    public List<UIHeroSelectIcon> selectHeroIconList = new List<UIHeroSelectIcon>();
    /// <summary>
    /// Cursor into the sorted hero list, kept between the deferred SetHireHeroIcon calls so each
    /// call handles one entry.
    /// </summary>
    private int _userHeroDataListIndex;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Re-read every frame, so stat changes made elsewhere show without reopening; "#,##0"
        // formats 12345 as "12,345".
        hpText.text = Main.I.userInfo.userStageInfo.hp.ToString("#,##0");
        attackText.text = Main.I.userInfo.userStageInfo.attack.ToString("#,##0");
    }

    public void Enable(bool enable_, bool direct_, int stage_id)
    {
        base.Enable(enable_, direct_);

        stageId = stage_id;

        if (enable_)
        {
            infoText.SetStringArray();

            // The label shows at most 3 while the total shows the full count: 7 potions display as
            // "3" and "7", none as "0" and "0".
            int potionCount = Main.I.userInfo.GetItemCount(800000);
            potionCountText.text = Mathf.Min(3, potionCount).ToString();
            totalPotionCountText.text = potionCount.ToString();
        }
    }

    protected override void EnableEndEvent()
    {
        SetSelectHeroIcon();
        SetHeroIcon();

        // y = 1 puts the list back at the top each time the dialog finishes opening.
        heroInfoListScrollRect.normalizedPosition = Vector2.one;

        base.EnableEndEvent();
    }

    protected override void DisableEndEvent()
    {
        ClearHeroIcon();
        ClearSelectHeroIcon();

        base.DisableEndEvent();
    }

    public void OnStartButtonClick()
    {
        // With no party selected, no request is sent.
        if (selectHeroIconList.Count == 0)
        {
            return;
        }

        // Always sends five ids, padding unused positions with 0: two selected heroes a and b give
        // [a, b, 0, 0, 0].
        int[] selectHeroIdArray = new int[5];
        for (int i = 0; i < selectHeroIdArray.Length; i++)
        {
            if (i < selectHeroIconList.Count)
            {
                selectHeroIdArray[i] = selectHeroIconList[i].heroId;
            }
            else
            {
                selectHeroIdArray[i] = 0;
            }
        }
        NetworkManager.I.StageStart(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, stageId, selectHeroIdArray);
    }

    public void SetHeroIcon()
    {
        ClearHeroIcon();

        // Sorts the shared hero list in place, so the grid follows the comparer's order.
        Main.I.userInfo.userHeroDataList.list.Sort(new UserInfo.IUserHeroDataComparer());

        _userHeroDataListIndex = 0;

        // A zero-delay Invoke defers the first icon, and each call schedules the next, so icons
        // are created over successive updates rather than all at once.
        Invoke("SetHireHeroIcon", 0f);
    }

    private void SetHireHeroIcon()
    {
        // Unhired heroes get no icon, but the index still advances past them; an empty list goes
        // straight on to CreateEmptyIcon.
        if (_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
        {
            UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.list[_userHeroDataListIndex];
            if (userHeroData.hire)
            {
                GameObject go = Instantiate(heroSelectIconPrefab);

                RectTransform rectTransform = go.GetComponent<RectTransform>();
                rectTransform.SetParent(heroInfoListScrollRect.content);
                // Reset after reparenting so the icon keeps its prefab size inside the content.
                rectTransform.localScale = Vector3.one;
        
                UIHeroSelectIcon item = go.GetComponent<UIHeroSelectIcon>();
                item.SetHero(UIHeroSelectIcon.Type.STAGE, userHeroData.id, true);

                heroIconList.Add(item);
            }
        }

        _userHeroDataListIndex++;

        if (_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
        {
            Invoke("SetHireHeroIcon", 0f);
        }
        else
        {
            CreateEmptyIcon();
        }
    }

    private void CreateEmptyIcon()
    {
        const int lineCount = 5;

        // Rounds the hero count up to a full row of 5, with a floor of three rows: 7 heroes give 7
        // + 3 = 10, raised to 15; 17 give 20; 20 stay 20, because the outer % 5 turns a gap of 5
        // into 0.
        int minIconCount = Mathf.Max(3 * lineCount, heroIconList.Count + (lineCount - heroIconList.Count % lineCount) % lineCount);
        // Counted before this call adds its icon.
        int count = heroIconList.Count + _emptyIconList.Count;

        if (count < minIconCount)
        {
            GameObject go = Instantiate(emptyIconPrefab);

            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.SetParent(heroInfoListScrollRect.content);
            rectTransform.localScale = Vector3.one;

            UIEmptyIcon item = go.GetComponent<UIEmptyIcon>();
            item.SetIcon(UIEmptyIcon.Type.HERO);

            _emptyIconList.Add(item);
        }

        // Uses the count from before the new icon, so the call that adds the last one schedules
        // one more call; that call finds the target reached and moves on to UpdateHeroIcon.
        if (count < minIconCount)
        {
            Invoke("CreateEmptyIcon", 0f);
        }
        else
        {
            UpdateHeroIcon();
        }
    }

    /// <summary>
    /// Clears both the hero icons and the padding icons, so a rebuild starts from an empty grid.
    /// </summary>
    public void ClearHeroIcon()
    {
        for (int i = 0; i < heroIconList.Count; i++)
        {
            UIHeroSelectIcon item = heroIconList[i];
            Destroy(item.gameObject);
        }
        heroIconList.Clear();

        for (int i = 0; i < _emptyIconList.Count; i++)
        {
            Destroy(_emptyIconList[i].gameObject);
        }
        _emptyIconList.Clear();
    }

    public void UpdateHeroIcon()
    {
        for (int i = 0; i < heroIconList.Count; i++)
        {
            UIHeroSelectIcon item = heroIconList[i];
            item.UpdateSelectSign();
        }
    }

    public void SetSelectHeroIcon()
    {
        ClearSelectHeroIcon();

        for (int i = 0; i < Main.I.userInfo.userStageInfo.selectHeroId.Count; i++)
        {
            int id = Main.I.userInfo.userStageInfo.selectHeroId[i];
            // Looks up each party hero by id in the hero dictionary.
            UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[id];

            GameObject go = Instantiate(heroSelectIconPrefab);

            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.SetParent(selectHeroSlot[i].transform);
            // Centres the icon in its slot.
            rectTransform.anchoredPosition = new Vector2(0f, 0f);

            UIHeroSelectIcon item = go.GetComponent<UIHeroSelectIcon>();
            item.SetHero(UIHeroSelectIcon.Type.STAGE, userHeroData.id, false);

            selectHeroIconList.Add(item);
        }
    }

    public void ClearSelectHeroIcon()
    {
        for (int i = 0; i < selectHeroIconList.Count; i++)
        {
            UIHeroSelectIcon item = selectHeroIconList[i];
            Destroy(item.gameObject);
        }
        selectHeroIconList.Clear();
    }
}
