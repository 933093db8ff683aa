/*
 * Lets the player pick arena defence heroes. Opening the dialog fills five fixed slots from the
 * saved defence selection, then builds a scrolling list of hired heroes one icon per invoked call.
 * The list is followed by empty placeholder icons and a final refresh of each icon's selection
 * sign. heroIconList and selectHeroIconList hold the live icons; closing the dialog destroys both
 * sets and cancels any pending build. Confirming sends the selection with the current defence
 * stats to the server and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIArenaDefenceDlg : UIDialogBase
{
    public GameObject heroSelectIconPrefab;
    public GameObject emptyIconPrefab;

    public UIStringTableText infoText;
    public GameObject[] selectHeroSlot = new GameObject[5];

    public ScrollRect heroInfoListScrollRect;

    public Text hpText;
    public Text attackText;

    [HideInInspector]
    public List<UIHeroSelectIcon> heroIconList = new List<UIHeroSelectIcon>();
    private List<UIEmptyIcon> _emptyIconList = new List<UIEmptyIcon>();
    [HideInInspector]
    public List<UIHeroSelectIcon> selectHeroIconList = new List<UIHeroSelectIcon>();

    private int _userHeroDataListIndex = 0;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // These texts are refreshed every frame, so the totals follow changes to userArenaInfo
        // while the dialog is open.
        hpText.text = Main.I.userInfo.userArenaInfo.defenceHp.ToString("#,##0");
        attackText.text = Main.I.userInfo.userArenaInfo.defenceAttack.ToString("#,##0");        
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_ == true)
        {
            infoText.SetStringArray();
        }
    }

    protected override void EnableEndEvent()
    {
        SetSelectHeroIcon();
        SetHeroIcon();
        // (1,1) puts the scroll view at its top and right edges, so the list starts at the top
        // after each rebuild.
        heroInfoListScrollRect.normalizedPosition = Vector2.one;

        base.EnableEndEvent();
    }

    protected override void DisableEndEvent()
    {
        ClearHeroIcon();
        ClearSelectHeroIcon();

        base.DisableEndEvent();
    }


    public void OnOkButtonClick()
    {
        // With nothing selected the button does nothing and the dialog stays open.
        if (selectHeroIconList.Count == 0)
        {
            return;
        }

        // The server request always carries five ids; unused slots are padded with 0 and
        // selections past the fifth are not sent.
        int[] heroId = new int[5];

        for (int i = 0; i < heroId.Length; ++i)
        {
            if (i < selectHeroIconList.Count)
            {
                heroId[i] = selectHeroIconList[i].heroId;
            }
            else
            {
                heroId[i] = 0;
            }
        }

        NetworkManager.I.SetArenaUserDefenceHero(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId,
                                                 heroId,
                                                 Main.I.userInfo.userArenaInfo.defenceAttack,
                                                 Main.I.userInfo.userArenaInfo.defenceHp,
                                                 1);

        Enable(false);
    }


    public void SetHeroIcon()
    {
        ClearHeroIcon();

        // Sorts the shared list in place, so its new order is also seen by any other code reading
        // userHeroDataList.list.
        Main.I.userInfo.userHeroDataList.list.Sort(new UserInfo.IUserHeroDataComparer());

        _userHeroDataListIndex = 0;

        // Starts a chain in which each scheduled call handles one list entry, spreading icon
        // creation over several calls instead of one loop.
        Invoke("SetHireHeroIcon", 0.0f);
    }

    private void SetHireHeroIcon()
    {
        if (_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
        {
            UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.list[_userHeroDataListIndex];

            // Heroes that are not hired get no icon but still advance the index.
            if (userHeroData.hire == true)
            {
                GameObject go = GameObject.Instantiate(heroSelectIconPrefab);
                RectTransform rt = go.GetComponent<RectTransform>();

                rt.SetParent(heroInfoListScrollRect.content);
                rt.localScale = Vector3.one;

                UIHeroSelectIcon heroSelectIcon = go.GetComponent<UIHeroSelectIcon>();

                heroSelectIcon.SetHero(UIHeroSelectIcon.Type.ARENA_DEF, userHeroData.id, true);     

                heroIconList.Add(heroSelectIcon);
            }
        }

        _userHeroDataListIndex++;

        // When the list is empty or finished, padding with empty icons starts, and that padding
        // ends with UpdateHeroIcon.
        if (_userHeroDataListIndex < Main.I.userInfo.userHeroDataList.list.Count)
        {
            Invoke("SetHireHeroIcon", 0.0f);
        }
        else
        {
            CreateEmptyIcon();
        }
    }

    private void CreateEmptyIcon()
    {
        // Rounds the hero count up to a multiple of five with a floor of 15: 7 heroes give 15, 17
        // give 20, and 20 stay 20.
        int minCount_ = Mathf.Max(15, (heroIconList.Count + (5 - (heroIconList.Count % 5)) % 5));
        int count_ = heroIconList.Count + _emptyIconList.Count;

        if (count_ < minCount_)
        {
            GameObject go = GameObject.Instantiate(emptyIconPrefab);
            RectTransform rt = go.GetComponent<RectTransform>();

            rt.SetParent(heroInfoListScrollRect.content);
            rt.localScale = Vector3.one;

            UIEmptyIcon emptyIcon = go.GetComponent<UIEmptyIcon>();

            emptyIcon.SetIcon(UIEmptyIcon.Type.HERO);

            _emptyIconList.Add(emptyIcon);
        }

        // count_ was taken before this call's addition, so one more call runs after the target is
        // reached and then moves on to UpdateHeroIcon.
        if (count_ < minCount_)
        {
            Invoke("CreateEmptyIcon", 0.0f);
        }
        else
        {
            UpdateHeroIcon();
        }
    }

    public void ClearHeroIcon()
    {
        // Cancelling pending invokes stops a half-built list from adding icons after it has been
        // cleared.
        CancelInvoke("SetHireHeroIcon");
        CancelInvoke("CreateEmptyIcon");
        for (int i = 0; i < heroIconList.Count; i++)
        {
            UIHeroSelectIcon uiIcon = heroIconList[i];

            Destroy(uiIcon.gameObject);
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
            UIHeroSelectIcon uiIcon = heroIconList[i];

            uiIcon.UpdateSelectSign();
        }
    }

    public void SetSelectHeroIcon()
    {
        ClearSelectHeroIcon();

        for (int i = 0; i < Main.I.userInfo.userArenaInfo.defenceSelectHeroId.Count; ++i)
        {
            int heroId = Main.I.userInfo.userArenaInfo.defenceSelectHeroId[i];
            // Each saved id must exist in userHeroDataList.dic, and the saved list is placed slot
            // by slot from index 0.
            UserInfo.UserHeroData userHeroData = Main.I.userInfo.userHeroDataList.dic[heroId];

            GameObject go = GameObject.Instantiate(heroSelectIconPrefab);
            RectTransform rt = go.GetComponent<RectTransform>();

            rt.SetParent(selectHeroSlot[i].transform);
            rt.anchoredPosition = new Vector2(0.0f, 0.0f);

            UIHeroSelectIcon heroSelectIcon = go.GetComponent<UIHeroSelectIcon>();
            heroSelectIcon.SetHero(UIHeroSelectIcon.Type.ARENA_DEF, userHeroData.id, false);
            
            selectHeroIconList.Add(heroSelectIcon);
        }
    }

    public void ClearSelectHeroIcon()
    {
        for (int i = 0; i < selectHeroIconList.Count; i++)
        {
            UIHeroSelectIcon uiIcon = selectHeroIconList[i];

            Destroy(uiIcon.gameObject);
        }
        selectHeroIconList.Clear();
    }
}
