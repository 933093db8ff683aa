public enum ChapterType
{
    NORMAL = 0,
    ELITE = 1
}

public enum StageType
{
    NORMAL = 0,
    NAMED = 1,
    BEGINNER = NORMAL   // a stage whose MonsterID is a Monster row
}
