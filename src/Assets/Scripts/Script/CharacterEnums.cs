/// <summary>
/// Character side, monster rank and index constants.
/// </summary>
public enum CharacterType
{
    USER,
    OPPONENT,
    MONSTER,
    BOSS
}

public enum MonsterType
{
    NONE,
    MONSTER,
    MINI_BOSS,
    BOSS
}

public enum CharacterIndex
{
    HERO = 10000
}
