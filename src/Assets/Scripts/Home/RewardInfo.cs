/*
 * Plain data for one reward entry: item category, unique id, id and count, all set by the
 * constructor but kept as public, writable fields.
 */
using UnityEngine;

///<sammary>
///統合回収情報
///</sammary>
public class RewardInfo
{
    public ItemType type;       // アイテム分類   
    public int uniqueId;        // Uniqueid  
    public int id;              // 英雄ID
    public int count;           // 数

    public RewardInfo(ItemType type_, int unique_id, int id_, int count_)
    {
        type = type_;
        uniqueId = unique_id;
        id = id_;
        count = count_;
    }
}
