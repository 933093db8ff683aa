/*
 * Runs xUnit tests that drive the game program's arena screens against a local game server. Each
 * test builds two guest accounts through OpenArena. It then edits both the server's account
 * records and the program's in-memory user info, taps UI handlers by object path, and waits on
 * dialog and network state. Player walks one guest from the title screen into Main. OpponentBox,
 * Tab and Message find pieces of the arena dialog. Request posts form requests straight to the
 * server, the way another client would.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The arena, played by two guests on one server: the defender signs up first, then the attacker, whose
// leader has the level the arena asks for (10) in the server's account before the program reads it at start.
public class ArenaTests
{
    const string Ui = "MainUIManager";
    /// <summary>
    /// These are scene object paths given to Play.Tap, with each dialog nested under the UI
    /// manager's object.
    /// </summary>
    const string Dlg = Ui + "/arenaInfoDlg";

    /// <summary>
    /// Matches the server-side account record by unique id; when no account matches, Find returns
    /// the default and later member access fails.
    /// </summary>
    static GameServer.Account Account(int unique_id) { return Play.Server.accounts.Find(a => a.userUniqueId == unique_id); }

    // A guest whose leader has that level, in Main's idle step (the program restarted, so GetUserInfo reads the level).
    static GameServer.Account Player(string deviceId, int level)
    {
        // EnterMain creates the guest; the leader's level is then changed only on the server
        // record, which the program has not read yet.
        Play.EnterMain(deviceId);
        GameServer.Account account = Account(Main.I.userInfo.userUniqueId);
        account.nickname = deviceId;
        account.Hero(10000).level = level;
        Play.Start(deviceId, true);
        // OnStartBtnClick is tapped only once the button is interactable and no request is in
        // flight.
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        Play.Tap("TitleUIManager", "OnStartBtnClick");
        Play.Until(() => Application.loadedLevelName == "Main" && !NetworkManager.I.IsWaitingReply());
        // Two seconds let a sign-in reward dialog appear if there is one, before its state is
        // checked.
        EngineLoop.Run(2);
        if (MainUIManager.I.signInRewardDlg.IsActive())
        {
            // A reward message box may follow within 3 seconds; when it doesn't, RunUntil gives
            // false and the OK tap is skipped.
            if (EngineLoop.RunUntil(() => MainUIManager.I.messageBoxDlg.IsActive(), 3))
                Play.Tap(Ui + "/messageBoxDlg", "OnOkBtnClick");
            EngineLoop.Run(1);
            // Escape dismisses the reward dialog, and the wait below confirms it closed.
            EngineLoop.Key(KeyCode.Escape);
            Play.Until(() => !MainUIManager.I.signInRewardDlg.IsActive());
        }
        EngineLoop.Run(2);
        // Waiting until no reply is pending keeps the caller's next tap from landing while a
        // request is still open.
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        return account;
    }

    // The defender, then the attacker in the arena dialog with its opponents shown.
    static GameServer.Account[] OpenArena(string name, int level = 10)
    {
        // The defender enters first at level 1, so it exists when the attacker's arena lists
        // opponents. The returned array puts the attacker at index 0 and the defender at index 1,
        // which every test relies on.
        GameServer.Account defender = Player("arena-" + name + "-def", 1);
        GameServer.Account attacker = Player("arena-" + name + "-atk", level);
        Play.Tap(Ui, "OnArenaBtnClick");
        // The dialog being open is not enough; the opponent list must also have arrived from the
        // server.
        Play.Until(() => MainUIManager.I.arenaInfoDlg.IsActive() && Main.I.userInfo.userArenaInfo.opponentInfoList.list.Count > 0 && !NetworkManager.I.IsWaitingReply());
        return new[] { attacker, defender };
    }

    static string OpponentBox(int unique_id)
    {
        // Only active boxes match, but the index is the box's position in the whole array, which
        // matches the child name. For example, a match at position 2 gives
        // "MainUIManager/arenaInfoDlg/opponentInfoBox_2".
        int index = Array.FindIndex(MainUIManager.I.arenaInfoDlg.arena.opponentInfoBox, box => box.gameObject.activeSelf && box.uniqueId == unique_id);
        Assert.True(index >= 0, "not among the opponents");
        return Dlg + "/opponentInfoBox_" + index;
    }

    static void Tab(int index)
    {
        // Both the toggle state and the dialog's tab handler are driven; the handler gets the
        // index as a string argument.
        Play.Tap(Dlg + "/tabToggle_" + index, "set_isOn", "true");
        Play.Tap(Dlg, "OnTabChange", index.ToString());
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        EngineLoop.Run(1);
    }

    // A request to the game's server as another player's program sends it: form fields in, JSON out.
    static string Request(GameServer.Account a, string name, string fields)
    {
        using (var http = new System.Net.Http.HttpClient())
        {
            // The account's key and id lead the form, and `fields` is appended as given, so
            // callers pass already-encoded pairs like "a=1&b=2".
            var form = new System.Net.Http.StringContent("user_key=" + a.userKey + "&user_unique_id=" + a.userUniqueId + "&" + fields, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
            // Blocks on both the post and the body read, and returns the response body whatever
            // the status code.
            return http.PostAsync("http://127.0.0.1:" + Play.Server.port + "/" + name, form).Result.Content.ReadAsStringAsync().Result;
        }
    }

    static string Message()
    {
        Play.Until(() => MainUIManager.I.messageBoxDlg.IsActive());
        return MainUIManager.I.messageBoxDlg.messageText.text;
    }

    [Fact]
    public void ArenaShowsTheOtherPlayerAsOpponent()
    {
        GameServer.Account[] players = OpenArena("open");
        UIOpponentInfoBox box = GameObject.Find(OpponentBox(players[1].userUniqueId)).GetComponent<UIOpponentInfoBox>();
        Assert.Equal(players[1].nickname, box.nicknameText.text);
        // The defender's leader stayed at level 1. "5/5" is what the dialog shows with no battles
        // counted, as the reset test confirms.
        Assert.Equal("1", box.levelText.text);
        Assert.Equal("5/5", MainUIManager.I.arenaInfoDlg.arena.dailyPlayInfoText.text);
    }

    [Fact]
    public void DefenceTeamIsStoredOnTheServer()
    {
        GameServer.Account attacker = OpenArena("defence")[0];
        // Hire is set on the server account and in the program's cached hero list, so the defence
        // dialog lists hero 11010 beside the leader and the wait can see two icons.
        attacker.Hero(11010).hire = 1;
        Main.I.userInfo.userHeroDataList.dic[11010].hire = true;
        Play.Tap(Dlg, "OnTeamSetBtnClick");
        Play.Until(() => MainUIManager.I.arenaDefenceDlg.heroIconList.Count == 2);
        Play.Tap(Play.PathOf(MainUIManager.I.arenaDefenceDlg.heroIconList.First(icon => icon.heroId == 11010)), "Select");
        Play.Tap(Ui + "/arenaDefenceDlg", "OnOkButtonClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        // Zeros are empty slots, and ordering makes the check ignore slot positions.
        Assert.Equal(new[] { 10000, 11010 }, attacker.defenceHeroIds.Where(id => id != 0).OrderBy(id => id));
        Assert.Equal(Main.I.userInfo.userArenaInfo.defenceHp, attacker.defenceHp);
        Assert.True(MainUIManager.I.arenaInfoDlg.arena.defenceHeroIcon[1].gameObject.activeSelf);
    }

    [Fact]
    public void BattleWonInTheArenaSwapsTheRanks()
    {
        GameServer.Account[] players = OpenArena("battle");
        // a Swordsman on each side (his skill shakes the field), behind the leaders
        players[1].Hero(11010).hire = 1;
        // The defender's team is written on the server directly: the leader, the Swordsman, and
        // three empty slots.
        players[1].defenceHeroIds = new[] { 10000, 11010, 0, 0, 0 };
        players[0].Hero(11010).hire = 1;
        Main.I.userInfo.userHeroDataList.dic[11010].hire = true;
        // Winning is expected to lower the attacker's rank number by one; for example, 5 before
        // the battle gives 4 after.
        int rank = Main.I.userInfo.userArenaInfo.rank;
        Play.Tap(OpponentBox(players[1].userUniqueId), "OnBattleBtnClick");
        // The start dialog opens with one preselected hero and two to pick from.
        Play.Until(() => MainUIManager.I.arenaStartDlg.selectHeroIconList.Count == 1 && MainUIManager.I.arenaStartDlg.heroIconList.Count == 2);
        Play.Tap(Play.PathOf(MainUIManager.I.arenaStartDlg.heroIconList.First(icon => icon.heroId == 11010)), "Select");
        Play.Tap(Ui + "/arenaStartDlg", "OnStartButtonClick");
        Play.Until(() => Application.loadedLevelName == "Arena");
        // Longer timeouts apply here: 15 s to reach play and 60 s for the battle to end without
        // input.
        Play.Until(() => GameManager.I.gameState == GameManager.GameState.PLAY, 15);
        ArenaUIManager arenaUi = GameUIManager.I.GetComponent<ArenaUIManager>();
        Play.Until(() => arenaUi.arenaClearDlg.IsActive(), 60);
        Assert.Equal(rank - 1, Main.I.userInfo.userArenaInfo.rank);
        Assert.Equal(rank.ToString(), arenaUi.arenaClearDlg.prevRankText.text);
        Assert.Equal((rank - 1).ToString(), arenaUi.arenaClearDlg.currentRankText.text);
        Assert.Equal(1, players[0].arenaPlayCount);
        Play.Until(() => arenaUi.arenaClearDlg.exitButton.interactable);
        Play.Tap("GameUIManager/arenaClearDlg", "OnExitButtonClick");
        Play.Until(() => Application.loadedLevelName == "Main" && MainUIManager.I.arenaInfoDlg.IsActive(), 40);
        Play.Until(() => MainUIManager.I.arenaInfoDlg.arena.myRankText.text == (rank - 1).ToString());
        Assert.Equal(Main.I.stringTable.dic[1416].text, MainUIManager.I.arenaInfoDlg.arena.dailyPlayLabelText.text);
        // Play.Errors gathers log output, so any exception text raised during the battle or the
        // return to Main fails the test.
        Assert.DoesNotContain("Exception", Play.Errors.ToString());
    }

    [Fact]
    public void SixthBattleOfTheDayIsRefused()
    {
        GameServer.Account[] players = OpenArena("sixth");
        // Client and server counts are both set to 5, so the tap is refused at once with message
        // 1435 and the start dialog never opens.
        Main.I.userInfo.userArenaInfo.playCount.value = players[0].arenaPlayCount = 5;
        Play.Tap(OpponentBox(players[1].userUniqueId), "OnBattleBtnClick");
        Assert.Equal(Main.I.stringTable.dic[1435].text, Message());
        Assert.False(MainUIManager.I.arenaStartDlg.IsActive());
    }

    [Fact]
    public void CooldownAndBattleCountAreResetForDiamonds()
    {
        GameServer.Account attacker = OpenArena("reset")[0];
        // Starting from 100 diamonds, the cooldown reset costs 20, the amount filled into message
        // 1433's "[aa]", and the count reset costs 50. That gives 100 → 80 → 30.
        attacker.diamond = Main.I.userInfo.diamond.value = 100;
        // The cooldown is pushed 10 minutes ahead on both sides, so a reset has something to
        // clear.
        Main.I.userInfo.userArenaInfo.enablePlayTime = attacker.arenaEnablePlayTime = Main.I.serverTime.AddMinutes(10);
        Play.Tap(Dlg, "OnCoolTimeResetBtnClick");
        Assert.Equal(Main.I.stringTable.dic[1433].text.Replace("[aa]", "20"), Message());
        Play.Tap(Ui + "/messageBoxDlg", "OnYesBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        Assert.Equal(80, attacker.diamond);
        Assert.Equal(80, Main.I.userInfo.diamond.value);
        Assert.True(attacker.arenaEnablePlayTime <= Play.Server.clock());

        Main.I.userInfo.userArenaInfo.playCount.value = attacker.arenaPlayCount = 5;
        Play.Tap(Dlg, "OnPlayCountResetBtnClick");
        Play.Tap(Ui + "/messageBoxDlg", "OnYesBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        Assert.Equal(30, attacker.diamond);
        Assert.Equal(0, Main.I.userInfo.userArenaInfo.playCount.value);
        Play.Until(() => MainUIManager.I.arenaInfoDlg.arena.dailyPlayInfoText.text == "5/5");
    }

    [Fact]
    public void ResetWithoutDiamondsOffersTheShop()
    {
        GameServer.Account attacker = OpenArena("short")[0];
        // 10 diamonds is below the 20 the cooldown reset costs, so message 27 appears instead,
        // "yes" leads to the shop, and the server balance stays 10.
        attacker.diamond = Main.I.userInfo.diamond.value = 10;
        Play.Tap(Dlg, "OnCoolTimeResetBtnClick");
        Assert.Equal(Main.I.stringTable.dic[27].text, Message());
        Play.Tap(Ui + "/messageBoxDlg", "OnYesBtnClick");
        Play.Until(() => MainUIManager.I.shopDlg.IsActive());
        Assert.Equal(10, attacker.diamond);
    }

    [Fact]
    public void RankingListsThePlayersAndARankersTeam()
    {
        GameServer.Account defender = OpenArena("ranking")[1];
        Tab(1);
        UIArenaInfoDlg.Ranking ranking = MainUIManager.I.arenaInfoDlg.ranking;
        // The tab first shows at most three boxes, fewer if the server has fewer accounts; Top 100
        // raises that to min(100, account count).
        Assert.Equal(Math.Min(3, Play.Server.accounts.Count), ranking.arenaRankInfoBoxList.list.Count);
        Assert.True(ranking.viewTop100Button.activeSelf);
        Play.Tap(Dlg, "OnVewTop100BtnClick");
        Play.Until(() => !ranking.viewTop100Button.activeSelf);   // a box a frame, the button off when all are made
        Assert.Equal(Math.Min(100, Play.Server.accounts.Count), ranking.arenaRankInfoBoxList.list.Count);
        // The defender's team is only its leader, so its info window shows a single hero icon.
        Play.Tap(Play.PathOf(ranking.arenaRankInfoBoxList.list.First(b => b.userInfo.uniqueId == defender.userUniqueId)), "OnPhotoPointerDown");
        Play.Until(() => MainUIManager.I.opponentInfoWindow.gameObject.activeSelf);
        Assert.Equal(defender.nickname, MainUIManager.I.opponentInfoWindow.nicknameText.text);
        Assert.Single(MainUIManager.I.opponentInfoWindow.heroIconList);
    }

    [Fact]
    public void RewardTabShowsTheTableAndTheOwnBracket()
    {
        OpenArena("reward");
        Tab(2);
        Assert.Equal(Main.I.arenaRewardTable.list.Count, MainUIManager.I.arenaInfoDlg.reward.arenaRewardInfoBoxList.Count);
        UIArenaUserRewardInfoBox own = MainUIManager.I.arenaInfoDlg.reward.userArenaRewardInfoBox;
        // "#,##0" groups thousands; for example, rank 1234 shows as "1,234".
        Assert.Equal(Main.I.userInfo.userArenaInfo.rank.ToString("#,##0"), own.rankText.text);
        // EndsWith is used because the high-rank text carries something before the number.
        Assert.EndsWith(Main.I.userInfo.userArenaInfo.highRank.ToString("#,##0"), own.highRankText.text);
    }

    [Fact]
    public void RecordTabShowsADefenceLostAndItsDetail()
    {
        GameServer.Account[] players = OpenArena("record");
        GameServer.Account attacker = players[0], defender = players[1];
        // Two and a half hours ago the defender attacked the attacker and won, through the server's own requests.
        Play.Server.clock = () => DateTime.Now.AddHours(-2.5);
        try
        {
            string battle = Request(defender, "ArenaStart", "opponent_unique_id=" + attacker.userUniqueId + "&hero_ids=10000");
            // ArenaEnd needs the battle_id that ArenaStart returned in its JSON; win=1 records the
            // requesting defender as the winner.
            Request(defender, "ArenaEnd", "battle_id=" + System.Text.Json.JsonDocument.Parse(battle).RootElement.GetProperty("battle_id") + "&win=1&user_hp=100&user_max_hp=500&user_atk_points=400&opponent_hp=0&opponent_max_hp=500&opponent_atk_points=300");
        }
        finally
        {
            Play.Server.clock = () => DateTime.Now;
        }
        Tab(3);
        UIArenaRecordInfoBox record = MainUIManager.I.arenaInfoDlg.record.arenaRecordInfoBoxList.list.Single();
        Assert.Equal(defender.nickname, record.nicknameText.text);
        // 2.5 hours shows as "2" followed by string 1423.
        Assert.Equal("2" + Main.I.stringTable.dic[1423].text, record.timeText.text);
        Assert.Equal(4, record.winImage.currentId);
        // Opening the record tab clears the new-record flag.
        Assert.False(Main.I.userInfo.newArenaRecord);
        Play.Tap(Play.PathOf(record), "OnInfoBtnClick");
        Play.Until(() => MainUIManager.I.arenaRecordInfoDlg.IsActive());
        Assert.Equal(defender.nickname, MainUIManager.I.arenaRecordInfoDlg.opponentRecordInfo.nicknameText.text);
    }
}
