/*
 * Lets the player assign uses of the item given by itemId to heroes. Enable records the item id.
 * The enable-end override fills a two-column list with one info box per hired non-leader hero, and
 * Update shows the item's remaining count each frame. On close, the amounts set in the boxes are
 * gathered into one UseExpPotion request, and the boxes are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIUseExpPotionDlg : UIDialogBase
{
    public GameObject heroInfoBoxPrefab;
    public GameObject heroListContents;
    public Text countText;

    public int itemId { get; private set; }

    [HideInInspector] public List<UIHeroInfoBox> heroInfoBoxList = new List<UIHeroInfoBox>();

    protected override void Update()
    {
        base.Update();

        countText.text = Main.I.userInfo.GetItemCount(itemId).ToString();
    }

    public void Enable(bool enable_, int item_id)
    {
        // The item id is set before base.Enable, so the overrides and Update already see the new
        // item.
        itemId = item_id;
        base.Enable(enable_);
    }

    protected override void EnableEndEvent()
    {
        ClearHeroInfo();
        // This sorts the shared hero list in place, so other readers also see the new order.
        Main.I.userInfo.userHeroDataList.list.Sort(new UserInfo.IUserHeroDataComparer());

        int index = 0;
        for (int i = 0; i < Main.I.userInfo.userHeroDataList.list.Count; i++)
        {
            var user_data = Main.I.userInfo.userHeroDataList.list[i];
            if (user_data.hire == false || Main.I.heroTable.dic[user_data.id].classType == ClassType.LEADER)
            {
                continue;
            }

            GameObject obj = Instantiate(heroInfoBoxPrefab);
            RectTransform re_tr = obj.GetComponent<RectTransform>();
            re_tr.SetParent(heroListContents.transform);
            // Columns are 488 apart and rows 180 apart going down: box index 3 lands at (488,
            // -180).
            re_tr.anchoredPosition = new Vector2((index % 2) * 488, -(index / 2) * 180);
            re_tr.localScale = Vector3.one;

            var hero_info_box = obj.GetComponent<UIHeroInfoBox>();
            hero_info_box.SetHero(UIHeroInfoBox.Type.EXP_POTION, user_data.id);
            heroInfoBoxList.Add(hero_info_box);
            index++;
        }

        base.EnableEndEvent();
    }

    protected override void DisableEndEvent()
    {
        List<int> hero_ids = new List<int>(), counts = new List<int>();
        for (int i = 0; i < heroInfoBoxList.Count; i++)
        {
            // Only heroes with a positive amount are sent. hero_ids and counts stay parallel, and
            // no request is made when none qualify.
            if (heroInfoBoxList[i].addExpCount > 0)
            {
                hero_ids.Add(heroInfoBoxList[i].heroId);
                counts.Add(heroInfoBoxList[i].addExpCount);
            }
        }
        if (hero_ids.Count > 0)
            NetworkManager.I.UseExpPotion(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, itemId, hero_ids.ToArray(), counts.ToArray());

        ClearHeroInfo();
        base.DisableEndEvent();
    }

    private void ClearHeroInfo()
    {
        for (int i = 0; i < heroInfoBoxList.Count; i++)
        {
            Destroy(heroInfoBoxList[i].gameObject);
        }
        heroInfoBoxList.Clear();
    }
}
