/// <summary>
/// Integer codes for hero values: class, weight, hero kind, attack main and sub types, hit effects,
/// stats and value kinds. The explicit numbers fix what each integer casts to.
/// </summary>
public enum ClassType
{
    LEADER = 0,
    FIGHTER = 1,
    WARDEN = 2,
    RANGE = 3,
    MAGIC = 4,
    /// <summary>
    /// NONE is an alias of LEADER, so both are 0 and a name looked up for 0 may be either one.
    /// </summary>
    NONE = LEADER   // 리더는 항상 파티에 있음
}

public enum Weight
{
    LIGHT = 1,
    MIDDLE = 2,
    HEAVY = 3
}

public enum HeroType
{
    NONE = 0,
    FLIGHT = 1,
    MACHINE = 2,
    SUMMONER = 3,
    WILD_BEAST = 4,
    TRAINER = 5
}

public enum AttackMainType
{
    NONE = 0,
    PHYSICAL = 1,
    MAGIC = 2
}

public enum AttackSubType
{
    NONE = 0,
    SWORD = 1,
    AXE = 2,
    MACE = 3,
    BOW = 4,
    FIREARM = 5,
    FIGHT = 6,
    SPEAR = 7,
    ENERGY = 8,
    FIRE = 9,
    ICE = 10,
    LIGHTNING = 11,
    POISON = 12,
    BLEEDING = 13,
    SUMMON = 14,
    HEAL = 15,
    BUFF = 16,
    DEBUFF = 17
}

public enum HitEffect
{
    NONE = 0,
    STRIKE = 1,
    KNIFE = 2,
    MAGIC = 3,
    LAUNCH = 4,
    CANNON = 5
}

public enum StatType
{
    HP = 0,
    ATK = 1,
    ATK_SPD = 2,
    HEAL = 3,
    CRT = 4,
    CRT_RATE = 5,
    BLEEDING_RES = 6,
    ICE_RES = 7,
    FIRE_RES = 8,
    POISON_RES = 9,
    LIGHTNING_RES = 10
}

/// <summary>
/// With no explicit numbers, VALUE, RATE and PERCENT are 0, 1 and 2 by order, so inserting a member
/// shifts the later ones.
/// </summary>
public enum ValueType
{
    VALUE,
    RATE,
    PERCENT
}
