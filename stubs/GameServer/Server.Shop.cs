// The game's server stand-in, shop: hero treasures (the server picks the heroes and contracts), gold for diamonds,
// meat, sweep tickets, elite play-count resets and the store's diamonds. Prices and amounts are the ones the request
// reports (the client's tables); the server pays them, counts the daily purchases and keeps the result.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // Daily caps (the client's UserInfo: meat 15, sweep tickets 10, normal/premium treasure 10), starter package 3.
        private static readonly Dictionary<string, int> DailyCaps = new Dictionary<string, int>
        {
            ["meat"] = 15, ["sweep_ticket"] = 10, ["normal_hero"] = 10, ["premium_hero"] = 10,
        };
        // The heroes a treasure may give: normal ones start at 1-2 stars, premium ones at 2-3.
        public static readonly int[] NormalTreasureHeroes = { 11010, 11050, 11060, 11080, 11090, 12010, 12050, 12080, 13020, 13050, 13080, 14020, 14050, 14080 };
        public static readonly int[] PremiumTreasureHeroes = { 11080, 11090, 12050, 12080, 12090, 13050, 13080, 13090, 14050, 14080, 14090 };
        public static readonly TimeSpan NormalFreeInterval = TimeSpan.FromHours(6);
        public static readonly TimeSpan PremiumFreeInterval = TimeSpan.FromHours(48);
        public const int StarterPackageMax = 3;
        public const int StarterPackageContracts = 20;

        private Dictionary<string, object> PurchaseSweepTicket(Account a, Form form)
        {
            return DailyPurchase(a, form, "sweep_ticket", () => a.AddItem(830000, form.Int("count")));
        }

        private Dictionary<string, object> PurchaseMeat(Account a, Form form)
        {
            return DailyPurchase(a, form, "meat", () => a.meat += form.Int("count"));
        }

        private Dictionary<string, object> PurchaseFirstBuyDiamond(Account a, Form form)
        {
            a.firstBuyFlag = 1;
            return PurchaseInApp(a, form);
        }

        // A daily-capped purchase paid in diamonds: the price and what it gives are the request's.
        private Dictionary<string, object> DailyPurchase(Account a, Form form, string kind, Action give)
        {
            if (a.PurchaseCount(kind, clock()) >= DailyCaps[kind])
                return Error("You have reached today's purchase limit.");
            if (a.diamond < form.Int("price"))
                return Error("Not enough diamonds.");
            a.diamond -= form.Int("price");
            give();
            return Purchase(a, kind);
        }

        private Dictionary<string, object> InitEliteStagePlayCount(Account a, Form form)
        {
            StageRecord stage = a.Stage(form.Int("stage_id"));
            if (stage.initCount >= 10)
                return Error("You have reached today's purchase limit.");
            if (a.diamond < form.Int("price"))
                return Error("Not enough diamonds.");
            a.diamond -= form.Int("price");
            stage.playCount = 0;
            stage.initCount++;
            return Ok("stage_id", form.Int("stage_id"));
        }

        private Dictionary<string, object> PurchaseGold(Account a, Form form)
        {
            if (a.diamond < form.Int("price"))
                return Error("Not enough diamonds.");
            a.diamond -= form.Int("price");
            a.gold += form.Int("gold");
            return Ok("index", form.Int("index"));
        }

        // open_type 1 normal, 4 normal again, 2 premium, 3 premium again; price_type 1 free, 2 ticket, 3 paid.
        private Dictionary<string, object> HeroTreasureOpen(Account a, Form form)
        {
            DateTime now = clock();
            int openType = form.Int("open_type"), priceType = form.Int("price_type"), price = form.Int("price");
            bool normal = openType == 1 || openType == 4;
            string kind = normal ? "normal_hero" : "premium_hero";
            DateTime freeTime = normal ? a.normalHeroFreeTime : a.premiumHeroFreeTime;
            if (priceType == 1)
            {
                if (freeTime > now)
                    return Error("The free treasure is not ready yet.");
                freeTime = now + (normal ? NormalFreeInterval : PremiumFreeInterval);
                if (normal) a.normalHeroFreeTime = freeTime; else a.premiumHeroFreeTime = freeTime;
            }
            else if (priceType == 2)
            {
                if ((normal ? a.normalHeroTicket : a.premiumHeroTicket) <= 0)
                    return Error("No treasure ticket.");
                if (normal) a.normalHeroTicket--; else a.premiumHeroTicket--;
            }
            else
            {
                if (a.PurchaseCount(kind, now) >= DailyCaps[kind])
                    return Error("You have reached today's purchase limit.");
                if ((normal ? a.gold : a.diamond) < price)
                    return Error(normal ? "Not enough gold." : "Not enough diamonds.");
                if (normal) a.gold -= price; else a.diamond -= price;
                Purchase(a, kind);
            }
            if (form.Int("tutorial_flag") == 1)
            {
                if (normal) a.tutorialNormalTreasureFlag = 1;
                else a.tutorialPremiumTreasureFlag = 1;
            }
            int[] pool = normal ? NormalTreasureHeroes : PremiumTreasureHeroes;
            // the tutorial's treasure always gives a new hero
            int[] fresh = pool.Where(id => a.Hero(id).hire == 0).ToArray();
            int heroId = form.Int("tutorial_flag") == 1 && fresh.Length > 0 ? fresh[random.Next(fresh.Length)] : pool[random.Next(pool.Length)];
            HeroRecord hero = a.Hero(heroId);
            int contracts = 0;
            if (hero.hire == 0)
            {
                Hire(hero);
            }
            else
            {
                contracts = normal ? 1 + random.Next(3) : 5 + random.Next(6);
                a.AddItem(heroId * 10, contracts);
            }
            return Ok("open_type", openType, "price_type", priceType, "price", price, "tutorial_flag", form.Int("tutorial_flag"),
                "free_time", Time(priceType == 1 ? freeTime : DateTime.MinValue),
                "hero_id", heroId, "unique_id", hero.uniqueId, "contract_count", contracts);
        }

        // The starter package: three heroes of the normal pool, each with enough contracts to hire it.
        private Dictionary<string, object> HeroStarterPackageTreasureOpen(Account a, Form form)
        {
            if (a.heroStarterPackagePurchaseCount >= StarterPackageMax)
                return Error("You have reached the purchase limit.");
            if (a.diamond < form.Int("price"))
                return Error("Not enough diamonds.");
            a.diamond -= form.Int("price");
            a.heroStarterPackagePurchaseCount++;
            List<int> heroes = NormalTreasureHeroes.OrderBy(id => random.Next()).Take(3).ToList();
            foreach (int id in heroes)
                a.AddItem(id * 10, StarterPackageContracts);
            return Ok("price", form.Int("price"), "purchase_count", a.heroStarterPackagePurchaseCount,
                "rewards", heroes.Select(id => new Dictionary<string, object> { ["item_id"] = id * 10, ["item_count"] = StarterPackageContracts }).ToList());
        }

        // A store purchase the client verified: the diamonds the product gives (its count and bonus).
        private Dictionary<string, object> PurchaseInApp(Account a, Form form)
        {
            a.diamond += form.Int("count");
            a.logs.Add("purchase " + form.Str("in_app_id") + " " + form.Str("order_id"));
            return Ok("in_app_id", form.Str("in_app_id"), "count", form.Int("count"));
        }

        private Dictionary<string, object> PurchaseMonthly108Mon(Account a, Form form)
        {
            DateTime now = clock();
            a.monthlyEndTime = (a.monthlyEndTime > now ? a.monthlyEndTime : now.Date).AddDays(30);
            a.logs.Add("purchase " + form.Str("in_app_id") + " " + form.Str("order_id"));
            return Ok("in_app_id", form.Str("in_app_id"), "monthly_end_time", Time(a.monthlyEndTime));
        }
    }
}
