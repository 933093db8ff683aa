/*
 * Drives the Main scene's hero, rune and inventory dialogs by sending taps to named handlers, then
 * checks the results on both the client and the in-process game server's account record. Test
 * state is set in two ways. Developer-console commands add gold and items. Fields written straight
 * onto the server account are pulled into the client with "get user info". Most tests open a
 * dialog through a helper, wait with Play.Until for animations and network replies to settle, and
 * only then tap or assert. Replies are asynchronous, so tapping before the wait can hit a dialog
 * that is not ready or read stale values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Heroes, runes and items, driven by the taps a user sends; gold, items and runes come from the
// game's own developer console.
public class HeroesTests
{
    /// <summary>
    /// Every access re-reads the singleton, so the value stays current after the Main scene is
    /// loaded again.
    /// </summary>
    static UserInfo User { get { return Main.I.userInfo; } }
    static MainUIManager UI { get { return MainUIManager.I; } }
    /// <summary>
    /// Matches the server account to the client's current user by unique id, so server-side edits
    /// land on the account this client is playing.
    /// </summary>
    static GameServer.Account Account { get { return Play.Server.accounts.Find(a => a.userUniqueId == User.userUniqueId); } }

    // A veteran in Main's idle step, whose leader has that level (set on the server, read back with the console).
    static void EnterMain(string deviceId, int leaderLevel = 20)
    {
        // Play.EnterMain is given only the device id here, so each test gets its own account by
        // passing its own id.
        Play.EnterMain(deviceId);
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && MainUIManager.I != null);
        // The leader, hero 10000, is edited on the server record first; the console call below
        // then copies that level into the client's UserInfo.
        Account.Hero(10000).level = leaderLevel;
        Play.Command("get user info");
    }

    // Taps one of a list's cloned boxes: "#n" picks the n-th of the children named alike.
    static void TapOn(Component c, string handler)
    {
        Play.Tap(Play.PathOf(c), handler);
    }

    static void Yes()
    {
        // The message box may open a frame or a reply later than the tap, so this waits for it
        // before reading its buttons.
        Play.Until(() => UI.messageBoxDlg.IsActive());
        UIMessageBoxDlg box = UI.messageBoxDlg;
        // The box shows either an OK button or yes/no buttons, and this presses whichever
        // confirms. It then waits for the reply so callers can assert on fresh state.
        Play.Tap("MainUIManager/messageBoxDlg", box.okButton.gameObject.activeSelf ? "OnOkBtnClick" : "OnYesBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
    }

    /// <summary>
    /// Returns the unique id of the rune in the leader's first slot. The tests below expect 0 when
    /// that slot is empty.
    /// </summary>
    static int Slot0()
    {
        return User.userHeroDataList.dic[10000].equipRuneDataArray[0].uniqueId;
    }

    /// <summary>
    /// Looks up the client's string table, so assertions compare with the localized text rather
    /// than a hard-coded literal.
    /// </summary>
    static string Text(int id)
    {
        return Main.I.stringTable.dic[id].text;
    }

    static string Message()
    {
        // Waits for the box before reading it, because refusals may open it after the tap returns.
        Play.Until(() => UI.messageBoxDlg.IsActive());
        return UI.messageBoxDlg.messageText.text;
    }

    static UIHeroInfoBox HeroBox(int heroId)
    {
        // The list's boxes are filled over time, so this waits until a box for that hero exists
        // before returning the first match.
        Play.Until(() => UI.heroListDlg.heroInfoBoxList.Any(b => b.heroId == heroId));
        return UI.heroListDlg.heroInfoBoxList.First(b => b.heroId == heroId);
    }

    // Hero list, then the hired hero's state info.
    static void OpenHero(int heroId)
    {
        Play.Tap("MainUIManager", "OnHeroBtnClick");
        // The leader has a dedicated info box outside the hired-hero list, so he is opened through
        // a different path and handler.
        if (heroId == 10000)
            Play.Tap("MainUIManager/heroListDlg/leaderInfoBox", "ShowHeroInfo");
        else
            TapOn(HeroBox(heroId), "OnBtnClick");
        // Waits until the opening animation ends; taps made during it would land on a dialog still
        // moving.
        Play.Until(() => UI.heroStateInfoDlg.IsActive() && !UI.heroStateInfoDlg.isAnimation);
    }

    // Inventory on a tab (0 rune, 1 piece, 2 contract, 3 item), its first icon selected.
    static void OpenInventory(int tab)
    {
        Play.Tap("MainUIManager", "OnInventoryBtnClick");
        UIInventoryDlg inventory = UI.inventoryDlg;
        Play.Until(() => inventory.IsActive() && !inventory.isAnimation);
        // The toggle is switched on and the dialog's tab handler is also called with the same
        // index. A tap does not go through the toggle's event, so both the toggle state and the
        // tab change have to be driven.
        Play.Tap("MainUIManager/inventoryDlg/tabToggle_" + tab, "set_isOn", "true");
        Play.Tap("MainUIManager/inventoryDlg", "OnTabChange", tab.ToString());
        // The first icon is tapped only once the list is filled, which leaves the dialog with a
        // selected item for its sell, use, enhance or combine buttons.
        Play.Until(() => inventory.itemSelectIconList.Count > 0);
        TapOn(inventory.itemSelectIconList[0], "OnClick");
    }

    [Fact]
    public void HireOpensTheNewHeroDialog()
    {
        EnterMain("heroes-hire");
        // Inserts the ten contracts that hero 11010's hire needs; the other test shows nine leaves
        // the hire button hidden.
        Play.Command("insert item -110100 -10");
        Play.Tap("MainUIManager", "OnHeroBtnClick");
        TapOn(HeroBox(11010), "OnHireBtnClick");
        Yes();
        // Too little gold: the same box zooms out and back in with 863.
        Play.Until(() => UI.messageBoxDlg.IsActive() && !UI.messageBoxDlg.isAnimation);
        Assert.Equal(Main.I.stringTable.dic[863].text, UI.messageBoxDlg.messageText.text);
        // Dismisses the refusal; OnNoBtnClick is used because that box shows yes/no buttons.
        Play.Tap("MainUIManager/messageBoxDlg", "OnNoBtnClick");
        // With 3000 gold the hire goes through. The asserts below expect 2000 left, so the hire
        // costs 1000, and they expect all ten contracts to be consumed.
        Play.Command("insert gold -3000");
        TapOn(HeroBox(11010), "OnHireBtnClick");
        Yes();
        Play.Until(() => UI.newHeroDlg.IsActive());
        Assert.True(User.userHeroDataList.dic[11010].hire);
        // The client's unique id for the hero must equal the one the server assigned, which shows
        // the hire reply was applied.
        Assert.Equal(Account.Hero(11010).uniqueId, User.userHeroDataList.dic[11010].uniqueId);
        Assert.Equal(2000, User.gold.value);
        Assert.Equal(0, User.GetItemCount(110100));
        Assert.Equal(2000, Account.gold);
    }

    [Fact]
    public void HireIsNotOfferedWithTooFewContracts()
    {
        EnterMain("heroes-hire-refused");
        Play.Command("insert gold -3000");
        Play.Command("insert item -110100 -9");
        Play.Tap("MainUIManager", "OnHeroBtnClick");
        UIHeroInfoBox box = HeroBox(11010);
        // With 9 contracts the box hides the hire button and shows the count against the 10
        // needed.
        Assert.False(box.hireButton.gameObject.activeSelf);
        Assert.Equal("9/10", box.contractText.text);
    }

    [Fact]
    public void EnhanceShowsTheLevelAFailedRollTakesThePriceAndTooLittleGoldShows1271()
    {
        EnterMain("heroes-enhance");
        Play.Command("insert gold -3000");
        Play.Command("insert rune -101001");
        // a normal rune's rate is its own grade's row (214)
        Assert.Equal(Main.I.baseValueTable.dic[214].value[1].value, User.userRuneDataList.list.Single().enhanceRate);
        OpenInventory(0);
        Play.Tap("MainUIManager/inventoryDlg", "OnEnhanceBtnClick");
        UIRuneEnhanceDlg enhance = UI.runeEnhanceDlg;
        // a success, a failed roll (the level stays, its price is taken), a success
        int[] outcomes = { 1, 0, 1 }, levels = { 1, 1, 2 };
        // The forced outcome lives on the shared server object, so it is reset to -1 in finally;
        // otherwise an assert that throws would leave the forced outcome in place.
        try
        {
            for (int i = 0; i < outcomes.Length; i++)
            {
                Play.Server.enhanceOutcome = outcomes[i];
                Play.Until(() => enhance.IsActive() && !enhance.isAnimation);
                Play.Tap("MainUIManager/runeEnhanceDlg", "OnEnhanceBtnClick");
                // isEnhance is true while the result is on screen. The wait catches that moment to
                // read the result text, then waits for it to end before reading the level.
                Play.Until(() => enhance.isEnhance);
                // The result text equals string 1237 exactly when the roll failed, and differs
                // from it on success.
                Assert.Equal(outcomes[i] == 0, enhance.enhanceResultText.text == Text(1237));
                Play.Until(() => !enhance.isEnhance);
                Assert.Equal("+" + levels[i], enhance.enhanceLevelText.text);
            }
        }
        finally
        {
            Play.Server.enhanceOutcome = -1;
        }
        // The first enhance, at level 0, costs column 1 of row 219. The failed roll and the second
        // success both start at level 1, so each costs column 2. Total = c1 + 2·c2.
        int spent = (int)(Main.I.baseValueTable.dic[219].value[1].value + 2 * Main.I.baseValueTable.dic[219].value[2].value);
        Assert.Equal(3000 - spent, User.gold.value);
        // The gold label uses thousands separators, so a sum of 1234 shows as "1,234".
        Assert.Equal((3000 - spent).ToString("#,##0"), UI.goldText.text);
        Assert.Equal(2, Account.runes[0].enhanceLevel);
        // The server's daily mission 5 is expected at 1 after these three enhance attempts.
        Assert.Equal(1, Account.dailyMissions.Single(m => m.id == 5).value);
        Assert.Equal(3000 - spent, Account.gold);

        // The remaining 3000 − spent gold is too little for the next price. The refusal shows at
        // once, and the assert after it checks that no request is pending.
        Play.Tap("MainUIManager/runeEnhanceDlg", "OnEnhanceBtnClick");
        Assert.Equal(Text(1271), Message());
        Assert.False(NetworkManager.I.IsWaitingReply());
    }

    [Fact]
    public void EquipChangeAndUnequipShowInTheHerosSlots()
    {
        EnterMain("heroes-equip");
        Play.Command("insert gold -10000");
        Play.Command("insert rune -101001");
        Play.Command("insert rune -102001");
        // Two runes of different kinds, so each one can be found by its runeId in the lists.
        int first = User.userRuneDataList.list.First(r => r.runeId == 101001).uniqueId;
        int second = User.userRuneDataList.list.First(r => r.runeId == 102001).uniqueId;
        UIHeroStateInfoDlg state = UI.heroStateInfoDlg;
        UIRuneEquipDlg equip = UI.runeEquipDlg;
        OpenHero(10000);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnEquipRuneBtnClick", "0");
        // Both unequipped runes are offered for slot 0, so the wait is for two icons.
        Play.Until(() => equip.IsActive() && equip.itemSelectIconList.Count == 2);
        TapOn(equip.itemSelectIconList.First(i => i.id == first), "OnClick");
        // An unequipped rune's window shows its sell price label.
        Assert.Equal("Sell price", equip.currentItemindow.priceNameText.stringText.text);
        Play.Tap("MainUIManager/runeEquipDlg", "OnEquipBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        Assert.Equal(first, Slot0());
        Assert.True(state.runeButton[0].gameObject.activeSelf);
        Assert.Equal(101001, state.runeButton[0].GetComponentInChildren<UIRuneIcon>().runeId);

        // After a restart the hero list opens with the rune on the leader.
        Play.Start("heroes-equip", true);
        Play.Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        Play.Tap("TitleUIManager", "OnStartBtnClick");
        Play.Until(() => Application.loadedLevelName == "Main" && !NetworkManager.I.IsWaitingReply());
        // The Main scene was loaded again, so the dialog references are read anew rather than
        // reused from before the restart.
        state = UI.heroStateInfoDlg;
        equip = UI.runeEquipDlg;
        OpenHero(10000);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnEquipRuneBtnClick", "0");
        // Only one icon is expected now: the second rune, with the first already equipped in this
        // slot.
        Play.Until(() => equip.IsActive() && equip.itemSelectIconList.Count == 1);
        TapOn(equip.itemSelectIconList[0], "OnClick");
        // Swapping costs the equipped rune's unequipPrice. The window shows it as the label
        // followed by the price with thousands separators.
        int price = User.userRuneDataList.dic[first].unequipPrice;
        Assert.Equal("Unequip cost " + price.ToString("#,##0"), equip.currentItemindow.priceNameText.stringText.text + " " + equip.currentItemindow.priceText.text);
        Play.Tap("MainUIManager/runeEquipDlg", "OnEquipBtnClick");
        // Confirms paying that unequip cost.
        Yes();
        Assert.Equal(second, Slot0());
        Assert.Equal(102001, state.runeButton[0].GetComponentInChildren<UIRuneIcon>().runeId);
        // The replaced rune's equipHeroId goes back to 0, which marks it as not equipped on the
        // client.
        Assert.Equal(0, User.userRuneDataList.dic[first].equipHeroId);
        Assert.Equal(10000 - price, User.gold.value);

        Play.Tap("MainUIManager/heroStateInfoDlg", "OnRuneBtnClick", "0");
        Play.Until(() => UI.runeInfoDlg.IsActive());
        Play.Tap("MainUIManager/runeInfoDlg", "OnUnequipBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && !UI.runeInfoDlg.IsActive());
        Assert.Equal(0, Slot0());
        Assert.False(state.runeButton[0].gameObject.activeSelf);
        // Unequipping through the rune info dialog charges the second rune's own unequipPrice, so
        // gold is 10000 minus both prices.
        Assert.Equal(10000 - price - User.userRuneDataList.dic[second].unequipPrice, User.gold.value);
        // Every rune slot of the leader on the server must be 0 after the unequip.
        Assert.All(Account.Hero(10000).runes, r => Assert.Equal(0, r));
        Assert.DoesNotContain("Exception", Play.Errors.ToString());
    }

    [Fact]
    public void TwoIdenticalRunesSoldAtOnceRaiseTheGoldByTwiceThePrice()
    {
        EnterMain("heroes-sell");
        Play.Command("insert rune -101001");
        Play.Command("insert rune -101001");
        OpenInventory(0);
        Play.Tap("MainUIManager/inventoryDlg", "OnSellBtnClick");
        Play.Until(() => UI.itemSellDlg.IsActive());
        // Max sets the sell count to both runes of the stack, so one sale removes them together.
        Play.Tap("MainUIManager/itemSellDlg", "OnMaxBtnClick");
        Play.Tap("MainUIManager/itemSellDlg", "SellBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
        // Both runes are expected to sell for column 0 of base-value row 204 each. The account
        // started with no gold, so gold equals 2 × price.
        int price = (int)Main.I.baseValueTable.dic[204].value[0].value;
        Assert.Equal(2 * price, User.gold.value);
        Assert.Empty(User.userRuneDataList.list);
        Assert.Empty(Account.runes);
        Assert.Equal(2 * price, Account.gold);
    }

    // That hero hired (set on the server, read back with the console).
    static void Hired(int heroId)
    {
        // Writes the hire on the server record, with a unique id of 900000 + heroId (911010 for
        // hero 11010), and then reloads the client from it.
        Account.Hero(heroId).hire = 1;
        Account.Hero(heroId).uniqueId = 900000 + heroId;
        Play.Command("get user info");
    }

    [Fact]
    public void EvolutionRaisesTheStarAndOpensTheEvolutionDialog()
    {
        EnterMain("heroes-evolution");
        Hired(11010);
        Play.Command("insert gold -5000");
        // 5000 gold and 20 contracts: the asserts below expect evolution to spend all of both.
        Play.Command("insert item -110100 -20");
        OpenHero(11010);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnEvolutionBtnClick");
        Yes();
        // The evolution dialog is nested in the hero state dialog and opens once the confirmation
        // reply arrives.
        Play.Until(() => UI.heroStateInfoDlg.heroEvolutionDlg.IsActive());
        Assert.Equal(2, User.userHeroDataList.dic[11010].star.value);
        Assert.Equal(0, User.gold.value);
        Assert.Equal(0, User.GetItemCount(110100));
        Assert.Equal(2, Account.Hero(11010).star);

        // the next hired hero is the leader
        Play.Tap("MainUIManager/heroStateInfoDlg/heroEvolutionDlg", "OnOkBtnClick");
        // Only 11010 and the leader are hired, so next from 11010 goes to the leader.
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnNextBtnClick");
        Assert.Equal(10000, UIHeroStateInfoDlg.heroId);
    }

    [Fact]
    public void SkillLevelUpPaysAndStopsAtTheHerosLevelWith867()
    {
        EnterMain("heroes-skill");
        // Skill level 19 with the leader at the default level 20: one level-up is allowed, and the
        // next is refused.
        Account.Hero(10000).skillLevel = 19;
        Play.Command("get user info");
        Play.Command("insert gold -100000");
        // The price is read from row 19 of the skill price table, the level being raised from.
        int price = Main.I.skillPriceTable.dic[19].price.value;
        OpenHero(10000);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnSkillUpBtnClick");
        // Waits on the client's skill level and the reply, since the tap returns before the server
        // answers.
        Play.Until(() => User.userHeroDataList.dic[10000].skillLevelArray[0].value == 20 && !NetworkManager.I.IsWaitingReply());
        Assert.Equal("20", UI.heroStateInfoDlg.skillLevelText.text);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnShowSkillTooltip", "0");
        // The tooltip's stat text begins with string 822.
        Assert.StartsWith(Text(822), UI.heroStateInfoDlg.heroSkillInfoWindow.statText.text);
        Assert.Equal(100000 - price, User.gold.value);
        Assert.Equal(20, Account.Hero(10000).skillLevel);
        // The server's daily mission 4 is waited for rather than asserted, since it may count
        // after the skill reply has been handled.
        Play.Until(() => Account.dailyMissions.Single(m => m.id == 4).value == 1);

        Play.Tap("MainUIManager/heroStateInfoDlg", "OnSkillUpBtnClick");
        // The skill now equals the hero's level 20, so the next tap is refused with 867 and the
        // skill level does not change.
        Assert.Equal(Text(867), Message());
        Assert.Equal(20, User.userHeroDataList.dic[10000].skillLevelArray[0].value);
    }

    [Fact]
    public void ExpPotionRaisesTheHeroUpToTheLeadersLevelThen1381()
    {
        // Leader level 2 sets the ceiling a potion may raise another hero to.
        EnterMain("heroes-potion", 2);
        Hired(11010);
        Hired(11050);
        Play.Command("insert item -820000 -3");
        OpenInventory(3);
        Play.Tap("MainUIManager/inventoryDlg", "OnUseBtnClick");
        UIUseExpPotionDlg potion = UI.useExpPotionDlg;
        // Both hired heroes are listed, so the wait is for two boxes.
        Play.Until(() => potion.IsActive() && potion.heroInfoBoxList.Count == 2);
        // One potion on each hero. Box 0 is expected to be 11010, which reaches level 2, and 3 − 2
        // leaves 1 potion.
        TapOn(potion.heroInfoBoxList[0], "OnBtnClick");
        TapOn(potion.heroInfoBoxList[1], "OnBtnClick");
        Assert.Equal(2, User.userHeroDataList.dic[11010].level.value);
        Assert.Equal(1, User.GetItemCount(820000));

        // 11010 is already at the leader's level 2, so this tap is refused and no potion is spent.
        TapOn(potion.heroInfoBoxList[0], "OnBtnClick");
        Assert.Equal(Text(1381), Message());
        Assert.Equal(1, User.GetItemCount(820000));

        // closed, the dialog reports the potions used
        Play.Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
        // The dialog is closed by calling its Enable handler with false, as its own close would.
        Play.Tap("MainUIManager/useExpPotionDlg", "Enable", "false");
        Play.Until(() => !potion.IsActive());
        Play.AssertKeptOverRestart("heroes-potion");
    }

    [Fact]
    public void HeldPotionReleasedUsesNoMoreThanTheHold()
    {
        EnterMain("heroes-potion-hold");
        Hired(11010);
        Play.Command("insert item -820000 -5");
        OpenInventory(3);
        Play.Tap("MainUIManager/inventoryDlg", "OnUseBtnClick");
        UIUseExpPotionDlg potion = UI.useExpPotionDlg;
        Play.Until(() => potion.IsActive() && potion.heroInfoBoxList.Count == 1);
        // held past the repeat delay, then released: the button's click comes after the release
        TapOn(potion.heroInfoBoxList[0], "OnPointerDown");
        EngineLoop.Run(0.3f);
        int held = User.GetItemCount(820000);
        Assert.Equal(4, held);
        TapOn(potion.heroInfoBoxList[0], "OnPointerUp");
        // The click that follows a release is what the button would receive. It must not use a
        // further potion on top of the hold.
        TapOn(potion.heroInfoBoxList[0], "OnBtnClick");
        Assert.Equal(held, User.GetItemCount(820000));
    }

    [Fact]
    public void CombineMakesTheRuneWithTheServersIdAndTooFewPiecesShow1292()
    {
        EnterMain("heroes-combine");
        Play.Command("insert gold -1000");
        // 15 pieces and 1000 gold: one combine leaves 5 pieces and 500 gold, so it costs 10 pieces
        // and 500 gold.
        Play.Command("insert item -811100 -15");
        OpenInventory(1);
        Play.Tap("MainUIManager/inventoryDlg", "OnCombineBtnClick");
        Play.Until(() => UI.runeCombineDlg.IsActive());
        Play.Tap("MainUIManager/runeCombineDlg", "OnCombineBtnClick");
        Play.Until(() => UI.runeCombineResultDlg.IsActive());
        UserInfo.UserRuneData rune = User.userRuneDataList.list.Single();
        // The new rune's client unique id must equal the one the server created, so it was not
        // assigned on the client.
        Assert.Equal(Account.runes.Single().uniqueId, rune.uniqueId);
        Assert.Equal(101001, rune.runeId);
        Assert.Equal(500, User.gold.value);
        Assert.Equal(5, User.GetItemCount(811100));

        // After the combine only the leftover piece stack is listed; it is selected again before
        // the second try.
        Play.Until(() => UI.inventoryDlg.itemSelectIconList.Count == 1);
        TapOn(UI.inventoryDlg.itemSelectIconList[0], "OnClick");
        Play.Tap("MainUIManager/inventoryDlg", "OnCombineBtnClick");
        Play.Tap("MainUIManager/runeCombineDlg", "OnCombineBtnClick");
        // Five pieces are too few, so the combine is refused with 1292 and still only one rune
        // exists.
        Assert.Equal(Text(1292), Message());
        Assert.Single(User.userRuneDataList.list);
    }

    [Fact]
    public void ItemSoldForItsPrice()
    {
        EnterMain("heroes-item-sell");
        // Three of one contract and one of another; Max sells the selected first stack, and 300
        // gold for three means 100 each.
        Play.Command("insert item -110100 -3");
        Play.Command("insert item -110500 -1");
        OpenInventory(2);
        Play.Tap("MainUIManager/inventoryDlg", "OnSellBtnClick");
        Play.Until(() => UI.itemSellDlg.IsActive());
        Play.Tap("MainUIManager/itemSellDlg", "OnMaxBtnClick");
        Play.Tap("MainUIManager/itemSellDlg", "SellBtnClick");
        // Waits for both the reply and the stack's count reaching 0, since the gold and item
        // updates can arrive apart.
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && User.GetItemCount(110100) == 0);
        Assert.Equal(300, User.gold.value);
        Assert.Equal(300, Account.gold);
        Assert.Equal(0, Account.items[110100]);

        // the other contract's icon, moved up to the sold one's place, selects it
        Play.Until(() => UI.inventoryDlg.itemSelectIconList.Count == 1);
        TapOn(UI.inventoryDlg.itemSelectIconList[0], "OnClick");
        Assert.Equal(0, UI.inventoryDlg.selectItemIndex);
        Assert.Equal(110500, UI.inventoryDlg.itemIcon.itemId);
    }

    [Fact]
    public void MeatItemIsUsed()
    {
        EnterMain("heroes-meat");
        // Two meat items: using one adds 10 meat and leaves one.
        Play.Command("insert item -871000 -2");
        int meat = User.meat.value;
        OpenInventory(3);
        Play.Tap("MainUIManager/inventoryDlg", "OnUseBtnClick");
        Assert.Equal(meat + 10, User.meat.value);
        Assert.Equal(1, User.GetItemCount(871000));
        // Play.AssertKeptOverRestart is called with this test's device id once the meat item has
        // been used.
        Play.AssertKeptOverRestart("heroes-meat");
    }

    [Fact]
    public void PieceSoldInTheRuneWindowLeavesTheOtherPieceSelectable()
    {
        EnterMain("heroes-equip-pieces");
        // With only rune pieces and no runes in stock, the equip dialog is expected to open on its
        // piece tab.
        Play.Command("insert item -811100 -10");
        Play.Command("insert item -811200 -10");
        UIRuneEquipDlg equip = UI.runeEquipDlg;
        OpenHero(10000);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnEquipRuneBtnClick", "0");
        Play.Until(() => equip.IsActive() && equip.itemSelectIconList.Count == 2);
        Assert.Equal(UIRuneEquipDlg.Tab.RUNE_PIECE, equip.currentTab);
        TapOn(equip.itemSelectIconList[0], "OnClick");
        Play.Tap("MainUIManager/runeEquipDlg", "OnSellBtnClick");
        Play.Until(() => UI.itemSellDlg.IsActive());
        Play.Tap("MainUIManager/itemSellDlg", "OnMaxBtnClick");
        Play.Tap("MainUIManager/itemSellDlg", "SellBtnClick");
        // Selling all of the first stack drops the list to one icon, so the wait is for the count
        // to change, not just for the reply.
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && equip.itemSelectIconList.Count == 1);
        TapOn(equip.itemSelectIconList[0], "OnClick");
        Assert.Equal(0, equip.selectItemIndex);
        Assert.Equal(811200, equip.currentItemindow.itemIcon.itemId);
    }

    [Fact]
    public void EquipBelowTheRunesLevelShows1241AndUnequipWithoutTheGoldShows1281()
    {
        // Leader level 10 is too low for rune 104001 but enough for 101001.
        EnterMain("heroes-equip-refused", 10);
        // No gold is inserted, so the account starts at 0. That lets the equip go through while
        // the unequip, which costs gold, is refused.
        Play.Command("insert rune -104001");
        Play.Command("insert rune -101001");
        UIRuneEquipDlg equip = UI.runeEquipDlg;
        OpenHero(10000);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnEquipRuneBtnClick", "0");
        Play.Until(() => equip.IsActive() && equip.itemSelectIconList.Count == 2);
        // The icon is found by the rune kind behind its id, since the list order is not fixed
        // here.
        TapOn(equip.itemSelectIconList.First(i => User.userRuneDataList.dic[i.id].runeId == 104001), "OnClick");
        Play.Tap("MainUIManager/runeEquipDlg", "OnEquipBtnClick");
        Assert.Equal(Text(1241), Message());
        Assert.Equal(0, Slot0());

        TapOn(equip.itemSelectIconList.First(i => User.userRuneDataList.dic[i.id].runeId == 101001), "OnClick");
        Play.Tap("MainUIManager/runeEquipDlg", "OnEquipBtnClick");
        Play.Until(() => !NetworkManager.I.IsWaitingReply() && Slot0() != 0);
        Play.Tap("MainUIManager/heroStateInfoDlg", "OnRuneBtnClick", "0");
        Play.Tap("MainUIManager/runeInfoDlg", "OnUnequipBtnClick");
        // Without gold for the unequip cost, the refusal 1281 shows and the rune stays in slot 0.
        Assert.Equal(Text(1281), Message());
        Assert.NotEqual(0, Slot0());
    }
}
