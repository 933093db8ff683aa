/*
 * Shop purchases sent to the game server, each on the same path. A public method reads the price
 * or amount from the base value table, the shop dialog or the in-app list. It packs that with the
 * user key and unique id into a form and queues it with Send. The matching On callback runs only
 * after the reply arrives with code zero. It then updates the shared Main.I.userInfo by deducting
 * currency, granting items or recording the purchase time, and refreshes the affected dialogs.
 * Nothing changes locally before the reply, so a failed or rejected request leaves client state as
 * it was.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

public partial class NetworkManager
{
    public void PurchaseSweepTicket(int user_key, int user_unique_id)
    {
        // The price is base value row 302 indexed by the current purchase count, so each purchase
        // moves to the next entry: with purchaseCount 2 the third value is charged. The granted
        // amount is always the first value of row 303.
        int price = (int)Main.I.baseValueTable.dic[302].value[Main.I.userInfo.sweepTicketPurchaseData.purchaseCount].value;
        int count = (int)Main.I.baseValueTable.dic[303].value[0].value;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", price);
        form.AddField("count", count);
        // The lambda captures price and count, so the callback deducts and grants exactly what was
        // sent and ignores the reply body.
        Send("PurchaseSweepTicket", form, (JsonElement reply_) => OnPurchaseSweepTicket(price, count));
    }

    private void OnPurchaseSweepTicket(int price, int count)
    {
        UserInfo userInfo = Main.I.userInfo;
        userInfo.diamond.value -= price;
        userInfo.AddItem(830000, count);
        // The purchase is recorded at the server time, not the device clock.
        userInfo.sweepTicketPurchaseData.Purchase(Main.I.serverTime);
        MainUIManager.I.sweepTicketShopDlg.UpdateValue();
        MainUIManager.I.stageInfoDlg.UpdateValue();
    }

    public void InitEliteStagePlayCount(int user_key, int user_unique_id, int stage_id)
    {
        // The reset price is row 601 indexed by how many times this stage has already been reset:
        // initCount 0 charges the first entry and the next reset the second. The stage must
        // already be a key of userStageDataList.
        int price = (int)Main.I.baseValueTable.dic[601].value[Main.I.userInfo.userStageDataList.dic[stage_id].initCount].value;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("stage_id", stage_id);
        form.AddField("price", price);
        Send("InitEliteStagePlayCount", form, (JsonElement reply_) => OnInitEliteStagePlayCount(reply_, price));
    }

    private void OnInitEliteStagePlayCount(JsonElement reply_, int price)
    {
        // The stage is taken from the stage_id the server echoes, not from the request argument.
        UserInfo.UserStageData stageData = Main.I.userInfo.userStageDataList.dic[GetInt(reply_, "stage_id")];
        Main.I.userInfo.diamond.value -= price;
        stageData.playCount = 0;
        // Raising initCount here is what makes the next InitEliteStagePlayCount call read the next
        // price entry.
        stageData.initCount++;
        stageData.lastInitTime = Main.I.serverTime;
        MainUIManager.I.initPlayCountDlg.Enable(false);
        MainUIManager.I.stageInfoDlg.UpdateValue();
    }

    public void PurchaseMeat(int user_key, int user_unique_id)
    {
        // This uses the same scheme as the sweep ticket: row 300 indexed by the meat purchase
        // count gives the price, and the first value of row 301 gives the amount.
        int price = (int)Main.I.baseValueTable.dic[300].value[Main.I.userInfo.meatPurchaseData.purchaseCount].value;
        int count = (int)Main.I.baseValueTable.dic[301].value[0].value;
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", price);
        form.AddField("count", count);
        Send("PurchaseMeat", form, (JsonElement reply_) => OnPurchaseMeat(price, count));
    }

    private void OnPurchaseMeat(int price, int count)
    {
        UserInfo userInfo = Main.I.userInfo;
        userInfo.diamond.value -= price;
        userInfo.AddMeat(count, false);
        userInfo.meatPurchaseData.Purchase(Main.I.serverTime);
        MainUIManager.I.meatShopDlg.UpdateValue();
    }

    public void HeroTreasureOpen(int user_key, int user_unique_id, int open_type, int price_type, int tutorial_flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("open_type", open_type);
        form.AddField("price_type", price_type);
        form.AddField("tutorial_flag", tutorial_flag);
        // The charged price is whatever the treasure dialog holds when the request is built.
        form.AddField("price", MainUIManager.I.heroTreasureDlg.price);
        Send("HeroTreasureOpen", form, OnHeroTreasureOpen);
    }

    // 새 영웅은 고용, 이미 고용한 영웅이면 계약서
    private void OnHeroTreasureOpen(JsonElement reply_)
    {
        UserInfo userInfo = Main.I.userInfo;
        int openType = GetInt(reply_, "open_type");
        int priceType = GetInt(reply_, "price_type");
        // Open types 1 and 4 belong to the normal pool; every other value is treated as premium.
        bool normal = openType == 1 || openType == 4;

        // Price type 1 is a free open that stores the next free time from the reply, and 2 spends
        // one ticket of the matching pool. Any other value pays with the reply's price, in gold
        // for normal or diamonds for premium, and records the purchase time.
        if (priceType == 1)
        {
            if (normal) userInfo.normalHeroFreeTime = GetTime(reply_, "free_time");
            else userInfo.premiumHeroFreeTime = GetTime(reply_, "free_time");
        }
        else if (priceType == 2)
        {
            if (normal) userInfo.normalHeroTicket.value--;
            else userInfo.premiumHeroTicket.value--;
        }
        else if (normal)
        {
            userInfo.gold.value -= GetInt(reply_, "price");
            userInfo.normalHeroPurchaseData.Purchase(Main.I.serverTime);
        }
        else
        {
            userInfo.diamond.value -= GetInt(reply_, "price");
            userInfo.premiumHeroPurchaseData.Purchase(Main.I.serverTime);
        }

        // The tutorial flag is only ever set to 1 when the server echoes it; it is never cleared
        // here.
        if (GetInt(reply_, "tutorial_flag") == 1)
        {
            if (normal) userInfo.tutorialNormalTreasureFlag = 1;
            else userInfo.tutorialPremiumTreasureFlag = 1;
        }

        // The dialog's own counter rises on every successful open, whatever the price type.
        MainUIManager.I.heroTreasureDlg.purchaseCount++;
        MainUIManager.I.heroTreasureDlg.UpdateValue();
        MainUIManager.I.shopDlg.UpdateTreasureBox();

        int heroId = GetInt(reply_, "hero_id");
        int contractCount = GetInt(reply_, "contract_count");
        if (contractCount == 0)
        {
            // The hero must already be a key of userHeroDataList; its unique id comes from the
            // reply.
            UserInfo.UserHeroData heroData = userInfo.userHeroDataList.dic[heroId];
            heroData.hire = true;
            heroData.SetUniqueId(GetInt(reply_, "unique_id"));
            MainUIManager.I.newHeroDlg.Enable(true, heroId, 0);
        }
        else
        {
            // The reward shown is contractCount copies of the hero's contract item from heroTable.
            int contractId = Main.I.heroTable.dic[heroId].contractId;
            MainUIManager.I.heroTreasureResultDlg.Enable(true, new RewardInfo[] { new RewardInfo(Main.I.GetItemType(contractId), 0, contractId, contractCount) });
        }
    }

    public void HeroStarterPackageTreasureOpen(int user_key, int user_unique_id)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", MainUIManager.I.heroTreasureDlg.price);
        Send("HeroStarterPackageTreasureOpen", form, OnHeroStarterPackageTreasureOpen);
    }

    private void OnHeroStarterPackageTreasureOpen(JsonElement reply_)
    {
        Main.I.userInfo.diamond.value -= GetInt(reply_, "price");
        // The purchase count is overwritten with the server's value rather than incremented
        // locally.
        Main.I.userInfo.heroStarterPackagePurchaseCount = GetInt(reply_, "purchase_count");
        MainUIManager.I.shopDlg.UpdateTreasureBox();

        List<RewardInfo> rewards = new List<RewardInfo>();
        // Each element of the reply's rewards array carries item_id and item_count; a reply
        // without rewards makes GetProperty throw.
        foreach (JsonElement reward in reply_.GetProperty("rewards").EnumerateArray())
        {
            int itemId = GetInt(reward, "item_id");
            rewards.Add(new RewardInfo(Main.I.GetItemType(itemId), 0, itemId, GetInt(reward, "item_count")));
        }
        MainUIManager.I.heroTreasureResultDlg.Enable(true, rewards.ToArray());
    }

    public void PurchaseGold(int user_key, int user_unique_id, int price, int index)
    {
        UIShopDlg.GoldData goldData = MainUIManager.I.shopDlg.gold.goldDataList.dic[index];
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", price);
        form.AddField("index", index);
        // The gold field is the entry's base count plus its bonus: 1000 plus 100 sends 1100.
        form.AddField("gold", goldData.count + goldData.bonusCount);
        Send("PurchaseGold", form, OnPurchaseGold);
    }

    private void OnPurchaseGold(JsonElement reply_)
    {
        // The entry is found again by the index the server echoes. The diamonds deducted are that
        // entry's price, and the gold added repeats the count plus bonus sum.
        UIShopDlg.GoldData goldData = MainUIManager.I.shopDlg.gold.goldDataList.dic[GetInt(reply_, "index")];
        Main.I.userInfo.diamond.value -= goldData.price;
        Main.I.userInfo.gold.value += goldData.count + goldData.bonusCount;
        MainUIManager.I.shopDlg.UpdateGoldBox();
    }

    // 영수증 확인 후 (Main.OnConsumeFinished)
    public void PurchaseDiamond(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        Send("PurchaseDiamond", InAppForm(user_key, user_unique_id, price, order_id, in_app_id, flag), OnPurchaseDiamond);
    }

    public void PurchaseFirstBuyDiamond(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        Send("PurchaseFirstBuyDiamond", InAppForm(user_key, user_unique_id, price, order_id, in_app_id, flag), OnPurchaseFirstBuyDiamond);
    }

    public void PurchaseMonthly108Mon(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        Send("PurchaseMonthly108Mon", InAppForm(user_key, user_unique_id, price, order_id, in_app_id, flag), OnPurchaseMonthly108Mon);
    }

    /// <summary>
    /// This builds the shared form for the three in-app purchases. The count field is the in-app
    /// entry's totalCount, so in_app_id must be a key of inAppInfoList or the lookup throws.
    /// </summary>
    private WWWForm InAppForm(int user_key, int user_unique_id, int price, string order_id, string in_app_id, int flag)
    {
        WWWForm form = UserForm(user_key, user_unique_id);
        form.AddField("price", price);
        form.AddField("order_id", order_id);
        form.AddField("in_app_id", in_app_id);
        form.AddField("flag", flag);
        form.AddField("count", Main.I.inAppInfoList.dic[in_app_id].totalCount);
        return form;
    }

    private void OnPurchaseDiamond(JsonElement reply_)
    {
        // The credited diamonds are looked up again from inAppInfoList by the in_app_id the server
        // echoes.
        Main.I.userInfo.diamond.value += Main.I.inAppInfoList.dic[GetString(reply_, "in_app_id")].totalCount;
        MainUIManager.I.shopDlg.UpdateDiamondBox();
    }

    private void OnPurchaseFirstBuyDiamond(JsonElement reply_)
    {
        // The first-buy flag is set, then the ordinary diamond credit runs.
        Main.I.userInfo.firstBuyFlag = 1;
        OnPurchaseDiamond(reply_);
    }

    private void OnPurchaseMonthly108Mon(JsonElement reply_)
    {
        // Only the monthly end time changes; a missing or empty value becomes DateTime.MinValue
        // through GetTime.
        Main.I.userInfo.monthly108MonData.endTime = GetTime(reply_, "monthly_end_time");
        MainUIManager.I.shopDlg.UpdateDiamondBox();
    }
}
