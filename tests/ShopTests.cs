/*
 * Drives the shop's dialogs with taps on named UI paths and checks each purchase on both the
 * client's UserInfo and the test server's account record. EnterShop puts a fresh account on the
 * map and writes the same gold and diamonds to both sides, so every expected sum starts from known
 * values. BuyTreasure and BuyDiamondBox open a dialog, tap its buy button and wait for the network
 * reply before the tests assert. Open and Reply are the two waits the steps rely on: Open waits
 * for a dialog to be shown and settled, and Reply waits until no reply is pending.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Shop and stamina: the taps of the shop's, meat's, sweep ticket's and elite reset's dialogs.
public class ShopTests
{
    /// <summary>
    /// Root object name. Tap paths are this name, or this name followed by "/dialog/child".
    /// </summary>
    const string Ui = "MainUIManager";

    // A veteran in Main's idle step, holding that much gold and diamonds (on the server and on the client).
    static GameServer.Account EnterShop(string deviceId, int gold, int diamond)
    {
        Play.EnterMap("shop-" + deviceId);
        // The server account is found by the client's userUniqueId, so the client must already be
        // signed in by Play.EnterMap.
        GameServer.Account account = Play.Server.accounts.Find(a => a.userUniqueId == Main.I.userInfo.userUniqueId);
        account.gold = gold;
        account.diamond = diamond;
        // Both sides are set because the tests compare the client's numbers with the server's, and
        // a mismatch here would show up in every later assertion.
        Main.I.userInfo.gold.value = gold;
        Main.I.userInfo.diamond.value = diamond;
        return account;
    }

    static void Open(UIDialogBase dialog)
    {
        // Waits until the dialog is active and its opening animation has ended, so a tap does not
        // land on a dialog that is still moving in.
        Play.Until(() => dialog.IsActive() && !dialog.isAnimation);
    }

    static void Reply()
    {
        // Assertions on the server's account only mean something once the client's request has
        // been answered.
        Play.Until(() => !NetworkManager.I.IsWaitingReply());
    }

    // Confirms the open message box (an OK box or the yes of a yes/no box).
    static void Confirm(bool yes)
    {
        Open(MainUIManager.I.messageBoxDlg);
        // A true argument taps the yes button of a yes/no box, and false taps the OK of a plain
        // box. The reply wait afterwards covers a purchase that the box sends.
        Play.Tap(Ui + "/messageBoxDlg", yes ? "OnYesBtnClick" : "OnOkBtnClick");
        Reply();
    }

    // The shop's treasure box of that index bought with its dialog's buy button.
    static void BuyTreasure(int box)
    {
        Play.Tap(Ui, "OnShopBtnClick");
        Open(MainUIManager.I.shopDlg);
        // Index 0 is the starter package, 1 the normal treasure and 2 the premium treasure, as the
        // tests below use them.
        Play.Tap(Ui + "/shopDlg/treasureBoxArray_" + box, "OnBuyBtnClick");
        Open(MainUIManager.I.heroTreasureDlg);
        Play.Tap(Ui + "/heroTreasureDlg", "OnBuyButtonClick");
        Reply();
    }

    // The shop's second diamond product bought in the store (whose answer the test set).
    static void BuyDiamondBox()
    {
        Play.Tap(Ui, "OnDiamondPurchaseBtnClick");
        Open(MainUIManager.I.shopDlg);
        Play.Tap(Ui + "/shopDlg/diamondBoxArray_1", "OnBuyBtnClick");
        // Runs the engine before waiting for the reply, which gives the store's answer time to
        // come back. With no answer set, the test below expects a cancel.
        EngineLoop.Run(1);
        Reply();
    }

    static string Message(int id)
    {
        return Main.I.stringTable.dic[id].text;
    }

    [Fact]
    public void NormalTreasureBoughtWithGoldShowsTheNewHeroAndTakesTheGold()
    {
        GameServer.Account account = EnterShop("treasure", 25000, 0);
        // The free time is set an hour past the server time on both sides, and the test then
        // expects gold to be paid: 25000 - 15000 = 10000.
        account.normalHeroFreeTime = Main.I.userInfo.normalHeroFreeTime = Main.I.serverTime.AddHours(1);

        BuyTreasure(1);
        Open(MainUIManager.I.newHeroDlg);

        int heroId = UINewHeroDlg.heroId;
        // The drawn hero must come from the server's normal treasure list and must be hired on
        // both sides.
        Assert.Contains(heroId, GameServer.Server.NormalTreasureHeroes);
        Assert.True(Main.I.userInfo.userHeroDataList.dic[heroId].hire);
        Assert.Equal(1, account.Hero(heroId).hire);
        Assert.Equal(15000, Main.I.userInfo.gold.value);
        Assert.Equal(15000, account.gold);
        Assert.Equal(1, Main.I.userInfo.normalHeroPurchaseData.purchaseCount);
        // After one purchase, the dialog is expected to show a price of 9000, not the 10000 just
        // paid.
        Assert.Equal(9000, MainUIManager.I.heroTreasureDlg.price);
    }

    [Fact]
    public void TreasureOfAHiredHeroGivesItsContractsOnOk()
    {
        GameServer.Account account = EnterShop("contracts", 0, 1000);
        account.premiumHeroFreeTime = Main.I.userInfo.premiumHeroFreeTime = Main.I.serverTime.AddHours(1);
        // Every premium treasure hero is hired beforehand, so whichever hero is drawn arrives as
        // one contract reward instead of a new hero.
        foreach (int id in GameServer.Server.PremiumTreasureHeroes)
        {
            account.Hero(id).hire = 1;
            Main.I.userInfo.userHeroDataList.dic[id].hire = true;
        }

        BuyTreasure(2);
        Open(MainUIManager.I.heroTreasureResultDlg);
        RewardInfo reward = MainUIManager.I.heroTreasureResultDlg.rewardInfoList.list.Single();
        // Diamonds go from 1000 to 700. The item count is still 0 here because the contracts reach
        // the client only when OK is tapped.
        Assert.Equal(700, Main.I.userInfo.diamond.value);
        Assert.Equal(0, Main.I.userInfo.GetItemCount(reward.id));

        Play.Tap(Ui + "/heroTreasureResultDlg", "OnOkBtnClick");
        // After OK, the client's count matches the reward, and the server's record holds the same
        // count.
        Assert.Equal(reward.count, Main.I.userInfo.GetItemCount(reward.id));
        Assert.Equal(account.items[reward.id], reward.count);
    }

    [Fact]
    public void StarterPackageGivesThreeHeroesContracts()
    {
        GameServer.Account account = EnterShop("starter", 0, 5000);

        BuyTreasure(0);
        Open(MainUIManager.I.heroTreasureResultDlg);
        Play.Tap(Ui + "/heroTreasureResultDlg", "OnOkBtnClick");

        // Diamonds go from 5000 to 200 on both sides, so the package costs 4800.
        Assert.Equal(200, Main.I.userInfo.diamond.value);
        Assert.Equal(200, account.diamond);
        Assert.Equal(1, Main.I.userInfo.heroStarterPackagePurchaseCount);
        // Exactly three server items carry the starter package's contract count, and every server
        // item count must match the client's.
        Assert.Equal(3, account.items.Count(i => i.Value == GameServer.Server.StarterPackageContracts));
        foreach (int itemId in account.items.Keys)
            Assert.Equal(account.items[itemId], Main.I.userInfo.GetItemCount(itemId));
    }

    [Fact]
    public void GoldPurchaseTakesDiamondsAndGivesGoldPlusBonus()
    {
        GameServer.Account account = EnterShop("gold", 1000, 500);

        Play.Tap(Ui, "OnGoldPurchaseBtnClick");
        Open(MainUIManager.I.shopDlg);
        Play.Tap(Ui + "/shopDlg/goldBoxArray_1", "OnBuyBtnClick");
        // Confirm(false) taps the OK of a plain box. Diamonds go from 500 to 400, and gold gains
        // 10000 plus a 1000 bonus, reaching 12000.
        Confirm(false);

        Assert.Equal(400, Main.I.userInfo.diamond.value);
        Assert.Equal(1000 + 10000 + 1000, Main.I.userInfo.gold.value);
        Assert.Equal(400, account.diamond);
        Assert.Equal(12000, account.gold);
    }

    [Fact]
    public void MeatIsBoughtFifteenTimesADayAndTheSixteenthIsRefused()
    {
        GameServer.Account account = EnterShop("meat", 0, 5000);
        int meat = Main.I.userInfo.meat.value;

        Play.Tap(Ui, "OnMeatPurchaseBtnClick");
        Open(MainUIManager.I.meatShopDlg);
        // Fifteen buys, each confirmed with yes. The test waits for the box to close each time so
        // that the next tap reaches the meat dialog and not the box.
        for (int i = 0; i < 15; i++)
        {
            Play.Tap(Ui + "/meatShopDlg", "OnBuyBtnClick");
            Confirm(true);
            Play.Until(() => !MainUIManager.I.messageBoxDlg.IsActive());
        }
        // Each buy gives 30 meat, the fifteen together cost 2750 diamonds, and the server counts
        // 15 purchases for its clock's current day.
        Assert.Equal(meat + 15 * 30, Main.I.userInfo.meat.value);
        Assert.Equal(5000 - 2750, Main.I.userInfo.diamond.value);
        Assert.Equal(5000 - 2750, account.diamond);
        Assert.Equal(15, account.PurchaseCount("meat", Play.Server.clock()));

        // The sixteenth tap is refused on the client: message 21 shows, no request is pending and
        // the meat total is unchanged.
        Play.Tap(Ui + "/meatShopDlg", "OnBuyBtnClick");
        Open(MainUIManager.I.messageBoxDlg);
        Assert.Equal(Message(21), MainUIManager.I.messageBoxDlg.messageText.text);
        Assert.False(NetworkManager.I.IsWaitingReply());
        Assert.Equal(meat + 15 * 30, Main.I.userInfo.meat.value);
    }

    [Fact]
    public void SweepTicketsAreBoughtFromTheStageInfo()
    {
        GameServer.Account account = EnterShop("sweep", 0, 100);

        // Stage 700000's info dialog is the way into the sweep ticket shop.
        Play.OpenStageInfo(700000);
        Play.Tap(Ui + "/stageInfoDlg", "OnPurchaseSweepTicketBtnClick");
        Open(MainUIManager.I.sweepTicketShopDlg);
        Play.Tap(Ui + "/sweepTicketShopDlg", "OnBuyButtonClick");
        Confirm(true);

        // Diamonds go from 100 to 80, both sides get ten of item 830000, and one purchase is
        // counted.
        Assert.Equal(80, Main.I.userInfo.diamond.value);
        Assert.Equal(10, Main.I.userInfo.GetItemCount(830000));
        Assert.Equal(80, account.diamond);
        Assert.Equal(10, account.items[830000]);
        Assert.Equal(1, Main.I.userInfo.sweepTicketPurchaseData.purchaseCount);
    }

    [Fact]
    public void EliteStagePlayCountIsResetForDiamonds()
    {
        // Elite stage 700021 (where hero 14050's contract drops), cleared and played 3 times today.
        GameServer.Account account = EnterShop("elite", 0, 100);
        // The server's stage record and the client's stage data are set alike: three stars and
        // three plays.
        account.stages[700021] = new GameServer.StageRecord { id = 700021, star = 3, playCount = 3 };
        Main.I.userInfo.userStageDataList.dic[700021].star = 3;
        Main.I.userInfo.userStageDataList.dic[700021].playCount = 3;

        Play.Tap(Ui, "OnHeroBtnClick");
        // The hero list fills over several frames, so the test waits for hero 14050's box before
        // tapping it by its scene path.
        Play.Until(() => MainUIManager.I.heroListDlg.heroInfoBoxList.Any(b => b.heroId == 14050));
        Play.Tap(Play.PathOf(MainUIManager.I.heroListDlg.heroInfoBoxList.First(b => b.heroId == 14050)), "OnBtnClick");
        Open(MainUIManager.I.heroInfoDlg);
        // Among the hero's contract routes, the one for stage 700021 leads to that stage's info
        // dialog, which offers the reset.
        UIContractObtainRouteBox route = MainUIManager.I.heroInfoDlg.contractObtainRouteBox.First(b => b.stageId == 700021);
        Play.Tap(Play.PathOf(route), "OnContractObtainRouteBtnClick");
        Open(MainUIManager.I.stageInfoDlg);
        Play.Tap(Ui + "/stageInfoDlg", "InitPlayCountBtnClick");
        Open(MainUIManager.I.initPlayCountDlg);
        Play.Tap(Ui + "/initPlayCountDlg", "OnBuyButtonClick");
        Reply();

        // Diamonds go from 100 to 90, the play count returns to 0 on both sides, and one reset is
        // counted.
        Assert.Equal(90, Main.I.userInfo.diamond.value);
        Assert.Equal(0, Main.I.userInfo.userStageDataList.dic[700021].playCount);
        Assert.Equal(1, Main.I.userInfo.userStageDataList.dic[700021].initCount);
        Assert.Equal(90, account.diamond);
        Assert.Equal(0, account.stages[700021].playCount);
        // The reset dialog is expected to close on its own after the purchase.
        Play.Until(() => !MainUIManager.I.initPlayCountDlg.IsActive());
    }

    [Fact]
    public void DiamondPurchaseCancelledInTheStoreGivesNothing()
    {
        GameServer.Account account = EnterShop("diamond", 0, 0);

        BuyDiamondBox();

        // No purchase answer was set, so the store step ends as cancelled: neither side gets
        // diamonds, and the account's log gets a cancel line.
        Assert.Equal(0, Main.I.userInfo.diamond.value);
        Assert.Equal(0, account.diamond);
        Assert.Contains(account.logs, l => l.Contains("In-App canceled"));
    }

    [Fact]
    public void PaidAnswerWithABadSignatureGivesNothing()
    {
        GameServer.Account account = EnterShop("signature", 0, 0);
        string data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"orderId\":\"shop-order-1\",\"productId\":\"ohemonsters_dia_id_300\"}"));
        string signature = Convert.ToBase64String(new byte[256]);
        // The purchase answer is set before the buy. Its fields are joined by '!', and it carries
        // base64 order data and a base64 signature.
        AndroidJavaObject.purchaseAnswer = "1!ohemonsters_dia_id_300!shop-order-1!" + signature + "!" + data;

        BuyDiamondBox();

        // The server is expected to refuse the answer: no diamonds on either side, an "In-App
        // hacking2" log line, and no log line starting with "purchase ".
        Assert.Equal(0, Main.I.userInfo.diamond.value);
        Assert.Equal(0, account.diamond);
        Assert.Contains(account.logs, l => l.Contains("In-App hacking2"));
        Assert.DoesNotContain(account.logs, l => l.StartsWith("purchase "));
    }
}
