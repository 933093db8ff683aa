/// <summary>
/// Kinds of spawned pickup: gold, diamond or a general item.
/// </summary>
public enum GainItemType
{
    GOLD,
    DIAMOND,
    ITEM
}
