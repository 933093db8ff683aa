/*
 * A breakable scene object that drops gold, diamonds and potions. Init rolls the loot from the
 * drop table row for id at the given level. After SetEnableDrop(true), a touch on its collider or
 * a direct ItemDrop call adds score, spawns the loot and calls Broken, which subclasses may
 * override.
 */
using UnityEngine;

public class ItemDropObject : MonoBehaviour {
    public int id;

    public bool enableDrop { get; private set; }
    public int level { get; private set; }

    protected int _gold;
    protected int _diamond;
    protected int _potion;
    protected int _point;
    protected float _goldTouchBonus;

    public void Init(int level_)
    {
        level = level_;
        ItemDropObjectTable.ObjectData data = Main.I.itemDropObjectTable.dic[id];
        // Gold scales by upValue percent per level above 1: upValue 10 at level 3 gives 1.2, so a
        // roll of 50 becomes 60.
        float up = 1f + data.upValue * (level - 1) * 0.01f;
        _gold = (int)(Util.RandomMinMax(data.goldMin, data.goldMax) * up);
        _goldTouchBonus = data.goldTouchBonus;
        _point = data.point;
        // Potions and diamonds each drop only when a 0–100 roll is below their rate; otherwise
        // they stay 0.
        if (Util.GetPercent() < data.potionRate)
        {
            _potion = Util.RandomMinMax(data.potionMin, data.potionMax);
        }
        if (Util.GetPercent() < data.diamondRate)
        {
            _diamond = Util.RandomMinMax(data.diamondMin, data.diamondMax);
        }
    }

    public void SetEnableDrop(bool enable_)
    {
        enableDrop = enable_;
    }

    void Update()
    {
        if (GameManager.I.isPause || enableDrop == false)
        {
            return;
        }

        for (int i = 0; i < GameManager.I.touchInfoList.Count; i++)
        {
            if (GameManager.I.touchInfoList[i].collider.gameObject == gameObject)
            {
                ItemDrop(true);
                break;
            }
        }
    }

    // touch_ = 손가락으로 부쉈다 (골드 보너스)
    public virtual void ItemDrop(bool touch_)
    {
        if (enableDrop == false)
        {
            return;
        }
        // The flag is cleared first, so loot is given only once even if ItemDrop is called again.
        enableDrop = false;

        GameManager.I.score.value += _point;
        // A touch adds goldTouchBonus percent: 100 gold with a bonus of 50 gives 150.
        int gold = touch_ ? (int)(_gold * (1f + _goldTouchBonus * 0.01f)) : _gold;
        ObjectManager.I.CreateGold(gameObject, transform.position, gold);
        if (_diamond > 0)
        {
            ObjectManager.I.CreateGainItem(gameObject, transform.position, GainItemType.DIAMOND, ItemType.DIAMOND, 0, _diamond);
        }
        // One pickup is spawned per potion.
        for (int i = 0; i < _potion; i++)
        {
            ObjectManager.I.CreateGainItem(gameObject, transform.position, GainItemType.ITEM, ItemType.POTION, 0, 1);
        }

        Broken();
    }

    protected virtual void Broken()
    {
        GameObject effect = EffectManager.I.CreateEffect("Effect_Hit-Crash");
        effect.transform.parent = transform.parent;
        effect.transform.position = transform.position;

        Destroy(gameObject);
    }
}
