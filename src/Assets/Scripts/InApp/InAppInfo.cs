///<sammary>
///アプリ内課金情報
///</sammary>
public class InAppInfo
{
    public string id { get; private set; }          // ID。コードの管理しやすさとアプリ内課金IDで管理しやすくしたいので、IAP_indexとか! ユニークで。

    public string priceText { get; private set; }   // iTuneからもらってくる文字列
    /// <summary>
    /// This is the only value that can change after construction.
    /// </summary>
    public void SetPriceText(string price_text) { priceText = price_text; }

    public int count { get; private set; }          // つく個数
    public int bonus { get; private set; }          // ボーナスでつく個数

    /// <summary>
    /// Fixed at construction as count plus bonus, e.g. 100 + 20 = 120. It does not follow later
    /// changes.
    /// </summary>
    public int totalCount { get; private set; }     // つく合計個数

    public int price { get; private set; }          // 金額（円で）
    public int type { get; private set; }           // 購入タイプ 1 :登録前　2:登録後　3:月額

    /// <summary>
    /// Every value is copied in once, and apart from priceText none of them has a public setter.
    /// </summary>
    public InAppInfo(string id_, string price_text, int count_, int bonus_, int price_, int type_)
    {
        id = id_;
        priceText = price_text;
        count = count_;
        bonus = bonus_;
        totalCount = count + bonus_;
        price = price_;
        type = type_;
    }
}
