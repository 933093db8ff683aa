/// <summary>
/// Skill effect kinds and knockback strengths, with NONE as zero in both.
/// </summary>
public enum SkillType
{
    NONE = 0,
    STROKE = 1,
    DOC = 2,
    DOM = 3,
    ATK_UP = 4,
    DEF_UP = 5,
    ATK_DOWN = 6,
    DEF_DOWN = 7,
    INVINCIBLE = 8
}

public enum KnockbackType
{
    NONE = 0,
    NORMAL = 1,
    STRONG = 2,
    AIRBORNE = 3
}
