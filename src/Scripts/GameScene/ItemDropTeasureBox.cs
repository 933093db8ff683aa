/*
 * A treasure box whose loot is set directly by Init rather than rolled. It adds one pickup per
 * item id and plays an animation when broken instead of being destroyed.
 */
using UnityEngine;

public class ItemDropTeasureBox : ItemDropObject {
    private int[] _itemIds = new int[0];

    public void Init(int gold_, int diamond_, int[] item_ids)
    {
        _gold = gold_;
        _diamond = diamond_;
        _itemIds = item_ids;
    }

    public override void ItemDrop(bool touch_)
    {
        if (enableDrop)
        {
            for (int i = 0; i < _itemIds.Length; i++)
            {
                ObjectManager.I.CreateGainItem(gameObject, transform.position, GainItemType.ITEM, Main.I.GetItemType(_itemIds[i]), _itemIds[i], 1);
            }
        }
        // Always passes false, so the box's gold gets no touch bonus.
        base.ItemDrop(false);
    }

    protected override void Broken()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetInteger("Action", 1);
        }
    }
}
