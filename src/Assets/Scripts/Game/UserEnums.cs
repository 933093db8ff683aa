/// <summary>
/// QuestType is read from the server's integer 'type' and SignInType is sent as an int, so these
/// numbers must stay in step with the server.
/// </summary>
public enum QuestType
{
    NONE = 0,
    LEADER_LEVEL = 1,
    HERO_HIRE = 2,
    NORMAL_STAGE_CLEAR = 3,
    ELITE_STAGE_CLEAR = 4,
    ARENA_WIN_COUNT = 5
}

public enum DailyMissionType
{
    NONE = 0,
    STAGE_CLEAR = 1,
    ELITE_STAGE_CLEAR = 2,
    ARENA_BATTLE = 3,
    SKILL_UPGRADE = 4,
    RUNE_ENHANCE = 5,
    FREE_MEAT = 6,
    FREE_SWEEP_TICKET = 7,
    MONTHLY_108MON = 8
}

public enum AdRewardType
{
    NONE = 0,
    GOLD = 1,
    DIAMOND = 2,
    MEAT = 3,
    EXP_POTION = 4
}

public enum SignInType
{
    NONE,
    GOOGLE
}
