// What a GainItemObject gives when picked up (set in the prefab).

public enum GainItemType
{
    GOLD,
    DIAMOND,
    ITEM
}
