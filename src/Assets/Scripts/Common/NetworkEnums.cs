/// <summary>
/// Request result codes, where zero means success and -1 a network error, plus two single-member
/// tag enums.
/// </summary>
public enum ErrorCode
{
    NONE = 0,
    NETWORK_ERROR = -1
}

public enum LogType
{
    IN_APP
}

public enum ArenaInfoType
{
    STAGE_SCENE
}
