/*
 * Holds an opponent's profile plus hero and rune lists keyed by int. The setters are internal, so
 * outside this assembly the values come only from the constructor and SetOpponentInfo, while the
 * two lists are public fields that callers fill directly.
 */
using UnityEngine;

///<sammary>
///対戦相手情報
///</sammary>
public class OpponentInfo
{
    public int uniqueId { get; internal set; }

    public string nickname { get; internal set; }
    public int level { get; internal set; }
    public int rank { get; internal set; }

    public int winCount { get; internal set; }

    public int attack { get; internal set; }
    public int hp { get; internal set; }
    public string photoUrl { get; internal set; }

    public ListEx<int, UserInfo.UserHeroData> heroDataList = new ListEx<int, UserInfo.UserHeroData>();
    public ListEx<int, UserInfo.UserRuneData> runeDataList = new ListEx<int, UserInfo.UserRuneData>();

    /// <summary>
    /// Fixes uniqueId and sets every other scalar to zero or an empty string, so no string starts
    /// null.
    /// </summary>
    public OpponentInfo(int unique_id)
    {
        uniqueId = unique_id;
        nickname = string.Empty;
        level = 0;
        rank = 0;
        winCount = 0;
        attack = 0;
        hp = 0;
        photoUrl = string.Empty;
    }

    /// <summary>
    /// Overwrites every profile value except uniqueId in one call; the lists are left untouched.
    /// </summary>
    public void SetOpponentInfo(string nick_name, int level_, int rank_, int win_count, int attack_, int hp_, string photo_url)
    {
        nickname = nick_name;
        level = level_;
        rank = rank_;
        winCount = win_count;
        attack = attack_;
        hp = hp_;
        photoUrl = photo_url;
    }
}
