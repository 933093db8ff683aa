/// <summary>
/// Integer codes for item kinds, grades, rune kinds and rune effects, each with NONE as 0. The
/// explicit numbers fix what each integer casts to.
/// </summary>
public enum ItemType
{
    NONE = 0,
    GOLD = 1,
    DIAMOND = 2,
    MEAT = 3,
    EXP = 4,
    POTION = 5,
    EXP_POTION = 6,
    MEAT_ITEM = 7,
    CONTRACT = 8,
    RUNE = 9,
    RUNE_PIECE = 10,
    TREASURE = 11,
    HERO_TREASURE_TICKET = 12
}

public enum GradeType
{
    NONE = 0,
    NORMAL = 1,
    MAGIC = 2,
    RARE = 3,
    HERO = 4,
    LEGEND = 5
}

public enum RuneType
{
    NONE = 0,
    BRAVE = 1,
    DEFEND = 2,
    WISDOM = 3,
    KING = 4
}

public enum RuneEffectType
{
    NONE = 0,
    ATK_UP = 1,
    ATK_SPD = 2,
    CRT_UP = 3,
    CRT_RATE = 4,
    HP_UP = 5,
    HEAL = 6,
    STUN_RES = 7,
    BLEEDING_RES = 8,
    ICE_RES = 9,
    FIRE_RES = 10,
    POISON_RES = 11,
    LIGHTNING_RES = 12,
    SKILL_UP = 13,
    SKILL_COOL = 14,
    STUN_UP = 15,
    BLEEDING_UP = 16,
    ICE_UP = 17,
    FIRE_UP = 18,
    POISON_UP = 19,
    LIGHTNING_UP = 20,
    DEF_UP = 21,
    ALL_RES = 22
}

public class Rune
{
    public enum Type
    {
        /// <summary>
        /// Type declares only END, so casting any other integer to Rune.Type gives an unnamed
        /// value.
        /// </summary>
        END = 7
    }
}
