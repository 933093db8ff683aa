/*
 * Handles the arena requests and their replies. Each public method builds a form with UserForm
 * plus its own fields and passes it to Send with a handler. The handler writes the reply into
 * Main.I.userInfo.userArenaInfo, ArenaManager statics or dialog lists, then refreshes the arena
 * dialog. ReadOpponentInfo and ReadHeroes are shared by the opponent list, battle start, ranking
 * and ranker replies, so all of them build OpponentInfo the same way. ArenaStart comes before
 * ArenaEnd: its reply stores the battleId that ArenaEnd sends. OnArenaEnd copies the rank held
 * before the battle into ArenaManager before overwriting it.
 */
using UnityEngine;
using System.Text.Json;

public partial class NetworkManager
{
    /// <summary>
    /// Requests the arena summary. info_type is sent as its integer value, and the reply opens the
    /// arena dialog.
    /// </summary>
    public void GetArenaUserInfo(int user_key, int user_unique_id, ArenaInfoType info_type)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("info_type", (int)info_type);
        Send("GetArenaUserInfo", form, OnGetArenaUserInfo);
    }

    private void OnGetArenaUserInfo(JsonElement reply_)
    {
        // Server time and the reward time are both taken from this one reply.
        Main.I.serverTime = GetTime(reply_, "server_time");
        Main.I.userInfo.arenaRewardTime = GetTime(reply_, "arena_reward_time");
        Main.I.userInfo.newArenaDefenceRecordCount = GetInt(reply_, "new_record_count");
        // The new-record flag is derived from the count. For example, 3 unread defence records
        // sets it true, and 0 sets it false.
        Main.I.userInfo.newArenaRecord = Main.I.userInfo.newArenaDefenceRecordCount > 0;
        SetArenaInfo(reply_.GetProperty("arena"));

        // The dialog is enabled only after SetArenaInfo, so it opens showing this reply's data.
        MainUIManager.I.arenaInfoDlg.Enable(true);
    }

    public void GetArenaOpponentsInfo(int user_key, int user_unique_id)
    {
        Send("GetArenaOpponentsInfo", UserForm(user_key, user_unique_id), OnGetArenaOpponentsInfo);
    }

    private void OnGetArenaOpponentsInfo(JsonElement reply_)
    {
        // The list is cleared and refilled, so opponents missing from the reply disappear. Entries
        // are keyed by uniqueId.
        ListEx<int, OpponentInfo> opponentInfoList = Main.I.userInfo.userArenaInfo.opponentInfoList;
        opponentInfoList.Clear();
        foreach (JsonElement opponent in reply_.GetProperty("opponents").EnumerateArray())
        {
            OpponentInfo opponentInfo = ReadOpponentInfo(opponent);
            opponentInfoList.Add(opponentInfo.uniqueId, opponentInfo);
        }

        MainUIManager.I.arenaInfoDlg.UpdateOpponent();
    }

    // 다른 플레이어 (영웅, 룬 포함)
    private OpponentInfo ReadOpponentInfo(JsonElement player_)
    {
        // Builds the opponent from a single player object. Heroes and runes are handled by
        // ReadHeroes, which leaves them unchanged when the object has no heroes.
        OpponentInfo opponentInfo = new OpponentInfo(GetInt(player_, "unique_id"));
        opponentInfo.SetOpponentInfo(GetString(player_, "nickname"), GetInt(player_, "level"), GetInt(player_, "rank"), GetInt(player_, "win_count"),
                                     GetInt(player_, "defence_attack"), GetInt(player_, "defence_hp"), GetString(player_, "photo_url"));
        ReadHeroes(player_, opponentInfo);
        return opponentInfo;
    }

    private void ReadHeroes(JsonElement player_, OpponentInfo opponent_info)
    {
        JsonElement heroes;
        // With no heroes property, this returns before clearing, so lists filled earlier are kept.
        // GetArenaRankerInfo calls this again later with the full ranker object. When heroes
        // exists, runes is read with GetProperty, so a player with heroes but no runes throws
        // KeyNotFoundException.
        if (!player_.TryGetProperty("heroes", out heroes))
            return;

        opponent_info.heroDataList.Clear();
        opponent_info.runeDataList.Clear();
        // Runes are filled before heroes, so runeDataList is complete when SetHeroData receives it
        // for each hero.
        foreach (JsonElement rune in player_.GetProperty("runes").EnumerateArray())
        {
            UserInfo.UserRuneData runeData = new UserInfo.UserRuneData(GetInt(rune, "unique_id"), GetInt(rune, "rune_id"), GetInt(rune, "enhance_level"));
            opponent_info.runeDataList.Add(runeData.uniqueId, runeData);
        }

        foreach (JsonElement hero in heroes.EnumerateArray())
        {
            // The base hero data comes from heroTable by id, and an id missing from the table
            // throws at the dictionary indexer. hire is forced to true for every opponent hero.
            UserInfo.UserHeroData heroData = new UserInfo.UserHeroData(Main.I.heroTable.dic[GetInt(hero, "id")]);
            heroData.hire = true;
            SetHeroData(hero, heroData, opponent_info.runeDataList);
            opponent_info.heroDataList.Add(heroData.id, heroData);
        }
    }

    /// <summary>
    /// Saves the defence team. Join flattens hero_ids into one field, which is sent together with
    /// the defence totals and flag.
    /// </summary>
    public void SetArenaUserDefenceHero(int user_key, int user_unique_id, int[] hero_ids, int defence_attack, int defence_hp, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("hero_ids", Join(hero_ids));
        form.AddField("defence_attack", defence_attack);
        form.AddField("defence_hp", defence_hp);
        form.AddField("flag", flag);
        Send("SetArenaUserDefenceHero", form, OnSetArenaUserDefenceHero);
    }

    private void OnSetArenaUserDefenceHero(JsonElement reply_)
    {
        SetArenaInfo(reply_.GetProperty("arena"));

        // The reply is applied in any scene, but the dialog is refreshed only while the Main level
        // is loaded and the dialog is active.
        if (Application.loadedLevelName == "Main" && MainUIManager.I.arenaInfoDlg.IsActive())
            MainUIManager.I.arenaInfoDlg.UpdateDefenceInfo();
    }

    /// <summary>
    /// Resets the arena wait time for a fixed price. The same 20 that is sent as price is
    /// subtracted from diamonds in the handler.
    /// </summary>
    public void InitArenaTime(int user_key, int user_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", 20);
        Send("InitArenaTime", form, (JsonElement reply_) =>
        {
            Main.I.userInfo.diamond.value -= 20;
            // enablePlayTime is set to the latest known server time, not to a value from the
            // reply.
            Main.I.userInfo.userArenaInfo.enablePlayTime = Main.I.serverTime;
        });
    }

    /// <summary>
    /// Resets the play count for 50 diamonds. The price is sent to the server and also subtracted
    /// locally, in the same way as InitArenaTime.
    /// </summary>
    public void InitArenaCount(int user_key, int user_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", 50);
        Send("InitArenaCount", form, (JsonElement reply_) =>
        {
            Main.I.userInfo.diamond.value -= 50;
            Main.I.userInfo.userArenaInfo.playCount.value = 0;
        });
    }

    public void ArenaStart(int user_key, int user_unique_id, int opponent_unique_id, int[] hero_ids)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("opponent_unique_id", opponent_unique_id);
        form.AddField("hero_ids", Join(hero_ids));
        Send("ArenaStart", form, OnArenaStart);
    }

    private void OnArenaStart(JsonElement reply_)
    {
        UserInfo.UserArenaInfo arenaInfo = Main.I.userInfo.userArenaInfo;
        // The opponent in the reply is read fully, with heroes and runes, through the shared
        // reader.
        OpponentInfo opponentInfo = ReadOpponentInfo(reply_.GetProperty("opponent"));

        arenaInfo.battleId = GetInt(reply_, "battle_id");
        arenaInfo.battleOpponentUniqueId = opponentInfo.uniqueId;
        // Remove, then Add, replaces any cached opponent with the same uniqueId instead of adding
        // a second entry under that key.
        arenaInfo.opponentInfoList.Remove(opponentInfo.uniqueId);
        arenaInfo.opponentInfoList.Add(opponentInfo.uniqueId, opponentInfo);
        // The play count and the next enable time are taken from the server, not counted locally.
        arenaInfo.playCount.value = GetInt(reply_, "play_count");
        arenaInfo.enablePlayTime = GetTime(reply_, "enable_play_time");
        arenaInfo.SaveOffenceSelectHero();

        // The Arena level is loaded last, after all the battle state above has been stored.
        Main.I.LoadLevelBridge("Arena");
    }

    /// <summary>
    /// Reports the battle result. battle_id should be the value stored by OnArenaStart. Each attack
    /// point array is joined into a single field.
    /// </summary>
    public void ArenaEnd(int user_key, int user_unique_id, int battle_id, int win, int user_hp, int user_max_hp, int[] user_atk_points, int opponent_hp, int opponent_max_hp, int[] opponent_atk_points)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("battle_id", battle_id);
        form.AddField("win", win);
        form.AddField("user_hp", user_hp);
        form.AddField("user_max_hp", user_max_hp);
        form.AddField("user_atk_points", Join(user_atk_points));
        form.AddField("opponent_hp", opponent_hp);
        form.AddField("opponent_max_hp", opponent_max_hp);
        form.AddField("opponent_atk_points", Join(opponent_atk_points));
        Send("ArenaEnd", form, OnArenaEnd);
    }

    private void OnArenaEnd(JsonElement reply_)
    {
        UserInfo.UserArenaInfo arenaInfo = Main.I.userInfo.userArenaInfo;

        // 전투 전 랭크 (결과 창에서 비교)
        ArenaManager.arenaRank = arenaInfo.rank;
        // rewardDiamond is kept in ArenaManager for the result screen and is also added to the
        // diamond balance below.
        ArenaManager.arenaHighRank = arenaInfo.highRank;
        ArenaManager.rewardDiamond = GetInt(reply_, "reward_diamond");

        // Ranks are overwritten only after the old values are copied. For example, rank 50 before
        // and 42 in the reply leaves arenaRank at 50 and arenaInfo.rank at 42.
        arenaInfo.rank = GetInt(reply_, "rank");
        arenaInfo.highRank = GetInt(reply_, "high_rank");
        arenaInfo.winCount.value = GetInt(reply_, "win_count");
        Main.I.userInfo.diamond.value += ArenaManager.rewardDiamond;
    }

    public void GetArenaTopRankList(int user_key, int user_unique_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        // flag is captured in the lambda so the handler knows which view was requested.
        Send("GetArenaTopRankList", form, (JsonElement reply_) => OnGetArenaTopRankList(reply_, flag));
    }

    private void OnGetArenaTopRankList(JsonElement reply_, int flag)
    {
        UIArenaInfoDlg arenaInfoDlg = MainUIManager.I.arenaInfoDlg;
        // Unlike the opponent and record lists, the ranker list is not cleared here. Rankers are
        // added keyed by rank.
        foreach (JsonElement ranker in reply_.GetProperty("rankers").EnumerateArray())
        {
            OpponentInfo rankerInfo = ReadOpponentInfo(ranker);
            arenaInfoDlg.ranking.arenaRankerInfoList.Add(rankerInfo.rank, rankerInfo);
        }
        // flag 2 selects the top-100 view, and any other flag sets it false.
        arenaInfoDlg.ranking.viewTop100 = flag == 2;

        arenaInfoDlg.CreateArenaRankInfoBoxList();
    }

    public void GetArenaRankerInfo(int user_key, int user_unique_id, int ranker_unique_id, int rank)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("ranker_unique_id", ranker_unique_id);
        form.AddField("rank", rank);
        Send("GetArenaRankerInfo", form, (JsonElement reply_) =>
        {
            UIArenaRankInfoBox rankInfoBox;
            // The rank captured from the request selects the box. If the dialog has no box for
            // that rank, the reply is dropped.
            if (!MainUIManager.I.arenaInfoDlg.ranking.arenaRankInfoBoxList.dic.TryGetValue(rank, out rankInfoBox))
                return;

            // ReadHeroes fills the box's existing userInfo in place, so the window opened next
            // shows this reply's heroes and runes.
            ReadHeroes(reply_.GetProperty("ranker"), rankInfoBox.userInfo);
            rankInfoBox.ShowOpponentInfoWindow();
        });
    }

    public void GetArenaRecordList(int user_key, int user_unique_id, int flag, int read_flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("flag", flag);
        form.AddField("read_flag", read_flag);
        // flag 0 fetches only the unread count, and any other flag fetches the full record list.
        // The cast gives the conditional expression a delegate type.
        Send("GetArenaRecordList", form, flag == 0 ? (System.Action<JsonElement>)OnGetNewArenaRecordCount : OnGetArenaRecordList);
    }

    private void OnGetNewArenaRecordCount(JsonElement reply_)
    {
        Main.I.userInfo.newArenaDefenceRecordCount = GetInt(reply_, "new_record_count");
    }

    private void OnGetArenaRecordList(JsonElement reply_)
    {
        UIArenaInfoDlg arenaInfoDlg = MainUIManager.I.arenaInfoDlg;
        // The record list is cleared before refilling, so only the records in this reply remain.
        arenaInfoDlg.record.arenaRecordInfoList.Clear();
        foreach (JsonElement record in reply_.GetProperty("records").EnumerateArray())
        {
            ArenaRecordInfo recordInfo = new ArenaRecordInfo();
            recordInfo.uniqueId = GetInt(record, "unique_id");
            recordInfo.win = GetInt(record, "win");
            recordInfo.battleFlag = GetInt(record, "battle_flag");
            recordInfo.viewFlag = GetInt(record, "view_flag");
            recordInfo.startTime = GetTime(record, "start_time");
            recordInfo.endTime = GetTime(record, "end_time");
            ReadRecordUser(record.GetProperty("attacker"), recordInfo.attacker);
            ReadRecordUser(record.GetProperty("defender"), recordInfo.defender);
            arenaInfoDlg.record.arenaRecordInfoList.Add(recordInfo.uniqueId, recordInfo);
        }
        // Reading the full list resets the unread count and the new-record flag locally.
        Main.I.userInfo.newArenaDefenceRecordCount = 0;
        Main.I.userInfo.newArenaRecord = false;

        arenaInfoDlg.CreateArenaRecordInfoBoxList();
    }

    private void ReadRecordUser(JsonElement user_, ArenaRecordInfo.UserInfo user_info)
    {
        user_info.uniqueId = GetInt(user_, "unique_id");
        user_info.rank = GetInt(user_, "rank");
        user_info.level = GetInt(user_, "level");
        user_info.maxHp = GetInt(user_, "max_hp");
        user_info.hp = GetInt(user_, "hp");
        user_info.nickname = GetString(user_, "nickname");
        user_info.photoUrl = GetString(user_, "photo_url");
        // heroList is only added to and never cleared here, so it relies on the ArenaRecordInfo
        // having been freshly created above.
        foreach (JsonElement hero in user_.GetProperty("heroes").EnumerateArray())
        {
            ArenaRecordInfo.HeroInfo heroInfo = new ArenaRecordInfo.HeroInfo();
            heroInfo.id = GetInt(hero, "id");
            heroInfo.level = GetInt(hero, "level");
            // A star of 0 in the reply falls back to the hero's startStar from heroTable. For
            // example, star 0 for a hero whose startStar is 3 stores 3.
            heroInfo.star = GetInt(hero, "star") != 0 ? GetInt(hero, "star") : Main.I.heroTable.dic[heroInfo.id].startStar;
            heroInfo.atkPoint = GetInt(hero, "atk_point");
            user_info.heroList.Add(heroInfo.id, heroInfo);
        }
    }
}
