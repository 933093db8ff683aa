/*
 * Plain data for one sign-in reward; the private setters mean id, item id and count are set only
 * by the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

///<sammary>
///アイテム獲得データ
///</sammary>
public class SignInRewardInfo
{
    public int id { get; private set; }
    public int itemId { get; private set; }
    public int count { get; private set; }

    public SignInRewardInfo(int id_, int item_id, int count_)
    {
        id = id_;
        itemId = item_id;
        count = count_;
    }
}
