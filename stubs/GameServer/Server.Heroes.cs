// The game's server stand-in, heroes, runes and items: it stores what the requests report
// (the costs and gains the client reads from its tables), hands out unique ids, and decides what is random: whether
// an enhance succeeds (against the rate the client shows) and which of the piece's runes a combine makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // Tests may set it: 1 every enhance succeeds, 0 every enhance fails, -1 rolls against the rate.
        public int enhanceOutcome = -1;

        private static void Pay(Account a, int gold)
        {
            a.gold = Math.Max(0, a.gold - gold);
        }

        private Dictionary<string, object> HireHero(Account a, Form form)
        {
            HeroRecord hero = a.Hero(form.Int("hero_id"));
            Pay(a, form.Int("gold"));
            a.AddItem(form.Int("contract_id"), -form.Int("contract_count"));
            Hire(hero);
            return Ok("hero_id", hero.id, "unique_id", hero.uniqueId);
        }

        // A hired hero keeps the unique id it got when first hired.
        private void Hire(HeroRecord hero)
        {
            hero.hire = 1;
            if (hero.uniqueId == 0)
                hero.uniqueId = _nextRuneUniqueId++;
        }

        private Dictionary<string, object> EvolutionHero(Account a, Form form)
        {
            HeroRecord hero = a.Hero(form.Int("hero_id"));
            Pay(a, form.Int("gold"));
            a.AddItem(form.Int("contract_id"), -form.Int("contract_count"));
            hero.star = form.Int("star") + 1;
            return Ok("hero_id", hero.id, "star", hero.star);
        }

        private Dictionary<string, object> HeroSkillLevelUp(Account a, Form form)
        {
            HeroRecord hero = a.Hero(form.Int("hero_id"));
            Pay(a, form.Int("gold"));
            hero.skillLevel++;
            return Ok("hero_id", hero.id, "skill_level", hero.skillLevel);
        }

        private Dictionary<string, object> UseExpPotion(Account a, Form form)
        {
            a.AddItem(form.Int("item_id"), -form.Ints("counts").Sum());
            StoreTeam(a, form);
            return Ok();
        }

        private Dictionary<string, object> UseMeatItem(Account a, Form form)
        {
            a.AddItem(form.Int("item_id"), -1);
            StoreTeam(a, form);
            return Ok();
        }

        private Dictionary<string, object> RuneEnhance(Account a, Form form)
        {
            RuneRecord rune = a.runes.FirstOrDefault(r => r.uniqueId == form.Int("rune_unique_id"));
            if (rune == null)
                return Error("unknown rune");
            bool success = enhanceOutcome < 0 ? random.Next(100) < form.Int("enhance_rate") : enhanceOutcome == 1;
            Pay(a, form.Int("gold"));
            if (success)
                rune.enhanceLevel++;
            return Ok("rune_unique_id", rune.uniqueId, "success", success ? 1 : 0, "enhance_level", rune.enhanceLevel);
        }

        // slot 1..7 puts the rune in that slot of the hero; 0 takes it off.
        private Dictionary<string, object> RuneEquip(Account a, Form form)
        {
            RuneRecord rune = a.runes.FirstOrDefault(r => r.uniqueId == form.Int("rune_unique_id"));
            int slot = form.Int("slot");
            if (rune == null || slot < 0 || slot > 7)
                return Error("unknown rune");
            Unequip(a, rune);
            if (slot > 0)
            {
                a.Hero(form.Int("hero_id")).runes[slot - 1] = rune.uniqueId;
                rune.heroId = form.Int("hero_id");
            }
            else
            {
                Pay(a, form.Int("gold"));
            }
            return Ok("rune_unique_id", rune.uniqueId, "hero_id", form.Int("hero_id"), "slot", slot);
        }

        // The old rune comes off (for the unequip price) and stays the player's; the new one takes its slot.
        private Dictionary<string, object> RuneChange(Account a, Form form)
        {
            RuneRecord oldRune = a.runes.FirstOrDefault(r => r.uniqueId == form.Int("old_rune_unique_id"));
            RuneRecord newRune = a.runes.FirstOrDefault(r => r.uniqueId == form.Int("new_rune_unique_id"));
            int slot = form.Int("slot");
            if (oldRune == null || newRune == null || slot < 1 || slot > 7)
                return Error("unknown rune");
            Unequip(a, oldRune);
            Unequip(a, newRune);
            Pay(a, form.Int("gold"));
            a.Hero(form.Int("hero_id")).runes[slot - 1] = newRune.uniqueId;
            newRune.heroId = form.Int("hero_id");
            return Ok("hero_id", form.Int("hero_id"), "slot", slot);
        }

        private static void Unequip(Account a, RuneRecord rune)
        {
            foreach (HeroRecord hero in a.heroes)
                for (int i = 0; i < hero.runes.Length; i++)
                    if (hero.runes[i] == rune.uniqueId)
                        hero.runes[i] = 0;
            rune.heroId = 0;
        }

        // The client names the runes its table has for the piece; the server picks one and gives it a unique id.
        private Dictionary<string, object> RuneCombine(Account a, Form form)
        {
            int[] runeIds = form.Ints("rune_ids");
            if (runeIds.Length == 0)
                return Error("unknown rune piece");
            RuneRecord rune = new RuneRecord { uniqueId = _nextRuneUniqueId++, runeId = runeIds[random.Next(runeIds.Length)] };
            a.runes.Add(rune);
            a.AddItem(form.Int("rune_piece_id"), -form.Int("piece_count"));
            Pay(a, form.Int("gold"));
            return Ok("rune_piece_id", form.Int("rune_piece_id"), "unique_id", rune.uniqueId, "rune_id", rune.runeId);
        }

        private Dictionary<string, object> RuneSell(Account a, Form form)
        {
            a.runes.RemoveAll(r => r.uniqueId == form.Int("rune_unique_id"));
            a.gold += form.Int("gold");
            return Ok();
        }

        private Dictionary<string, object> MultiRuneSell(Account a, Form form)
        {
            int[] ids = form.Ints("unique_ids");
            a.runes.RemoveAll(r => ids.Contains(r.uniqueId));
            a.gold += form.Int("gold");
            return Ok();
        }

        private Dictionary<string, object> ItemSell(Account a, Form form)
        {
            a.AddItem(form.Int("item_id"), -form.Int("count"));
            a.gold += form.Int("gold");
            return Ok();
        }
    }
}
