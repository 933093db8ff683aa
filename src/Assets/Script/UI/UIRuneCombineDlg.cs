/*
 * Confirms combining rune pieces into a rune. Enable stores the piece id, reads the piece count
 * and gold price required for that piece's grade, and fills the icons and texts. OnCombineBtnClick
 * checks the user's pieces and gold against those stored values. It sends the combine request only
 * when both are enough, and offers the gold shop when gold is short.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuneCombineDlg : UIDialogBase
{
    public Image runePieceImage;
    public Image runeImage;
    public SingleImage runeFrameImage;
    public Text titleText;
    public Text nameText;
    public Text runePieceCountText;
    public Text priceText;

    int _runePieceId;
    int _combinePieceCount;
    int _combinePrice;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnCombineBtnClick()
    {
        UserInfo.UserItemData user_item_data = Main.I.userInfo.userItemDataList.dic[_runePieceId];
        // Too few pieces shows a message with no follow-up action.
        if (user_item_data.count.value < _combinePieceCount)
        {
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1292].text, null);
            return;
        }

        if (Main.I.userInfo.gold.value < _combinePrice)
        {
            // Too little gold shows a message whose confirm action opens the shop on its gold tab.
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1291].text,
                OnPurchaseGold, null);
            return;
        }

        NetworkManager.I.RuneCombine(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId,
            _runePieceId);
    }

    void OnPurchaseGold()
    {
        MainUIManager.I.shopDlg.Enable(true, UIShopDlg.Tab.GOLD);
    }

    public void Enable(bool enable_, int rune_piece_id)
    {
        base.Enable(enable_);

        // The lookups below run even when enable_ is false, so a valid piece id is needed in both
        // cases.
        _runePieceId = rune_piece_id;
        ItemTable.ItemData item_data = Main.I.itemTable.dic[_runePieceId];
        UserInfo.UserItemData user_item_data = Main.I.userInfo.userItemDataList.dic[_runePieceId];
        GradeType gradeType = (GradeType)item_data.itemClass;
        // The rune type is the item's value divided by 1000.
        RuneType runeType = (RuneType)((int)item_data.itemValue / 1000);

        // Costs come from per-grade arrays indexed by itemClass - 1, so grade 1 reads element 0.
        _combinePieceCount = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PIECE].value[(int)item_data.itemClass - 1].value;
        _combinePrice = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.RUNE_COMBINE_PRICE].value[(int)item_data.itemClass - 1].value;

        int icon_id = _runePieceId / 10000;
        runePieceImage.sprite = Main.I.runeIconDic[icon_id];
        runeImage.sprite = Main.I.runeIconDic[icon_id];
        runeFrameImage.SetImage((int)gradeType);
        nameText.text = StringTable.GetGradeName(gradeType) + " " + StringTable.GetRuneName(runeType);
        runePieceCountText.text = user_item_data.count.value.ToString("#,##0") + "/" + _combinePieceCount.ToString("#,##0");

        priceText.text = _combinePrice.ToString("#,##0");
    }
}
