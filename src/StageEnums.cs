public enum ChapterType
{
    NORMAL = 0,
    ELITE = 1
}

public enum StageType
{
    NORMAL = 0,
    NAMED = 1,
    BEGINNER = NORMAL   // 몬스터 테이블의 몬스터가 나오는 스테이지
}
