/*
 * Builds the hero catalogue from XML text assets. Init reads the list file and starts a HeroData
 * at each ID tag. It loads that hero's per-level stat file through InitStat at once, and keeps
 * only records whose Open value is 1, in both dic and list. Every other tag writes into the most
 * recently started record, so element order in the files matters. The static getters read the
 * loaded table through Main.I.heroTable and combine a level's base stats with star percentage
 * bonuses. Init must run before any getter.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class HeroTable
{
    /// <summary>
    /// Open heroes keyed by id. A duplicate id makes Add throw, which aborts Init.
    /// </summary>
    public Dictionary<int, HeroData> dic = new Dictionary<int, HeroData>();
    /// <summary>
    /// The same HeroData objects as dic, in file order.
    /// </summary>
    public List<HeroData> list = new List<HeroData>();

    /// <summary>
    /// Returns false without touching dic or list when the asset is missing or its text is empty.
    /// Otherwise it clears both, parses, and returns true, so calling it again rebuilds both
    /// collections from scratch.
    /// </summary>
    public bool Init()
    {
        string xml = string.Empty;
        TextAsset ta = Resources.Load("Xml/PC_List") as TextAsset;
        if (ta == null) {
            return false;
        }
        xml = ta.text;
        if (xml.Length == 0) {
            return false;
        }

        dic.Clear();
        list.Clear();

        // Current record. It stays null until the first ID tag is read.
        HeroData f = null;
        XmlTextReader reader = new XmlTextReader(new StringReader(xml));
        // A null resolver keeps the reader from fetching external DTDs or entities while parsing.
        reader.XmlResolver = null;
        while (reader.Read())
        {
            // Whitespace and text nodes have an empty Name and fall through the switch. Each
            // matching element has its text read with ReadString.
            string name = reader.Name;
            try
            {
                switch (name)
                {
                    case "ID":
                        // ID begins a new record, so every other tag of a hero must follow its ID.
                        f = new HeroData();
                        f.id = int.Parse(reader.ReadString());
                        // Stats load as soon as the id is known. InitStat's result is ignored
                        // here, so a hero without a stat file keeps an empty statDic and still
                        // loads, and any later getter call for it throws KeyNotFoundException.
                        InitStat(f);
                        break;

                    case "NameStringID":
                        f.nameId = int.Parse(reader.ReadString());
                        break;

                    case "DescriptionStringID":
                        f.descriptionId = int.Parse(reader.ReadString());
                        break;

                    case "Open":
                        f.open = int.Parse(reader.ReadString());
                        // Only Open = 1 registers the hero. Any other value leaves it fully
                        // parsed, stats included, but not reachable through dic or list. The
                        // object is stored by reference, so tags after Open still fill it.
                        if (f.open == 1) {
                            dic.Add(f.id, f);
                            list.Add(f);
                        }
                        break;

                    case "Class":
                        // Casting an int to an enum does not validate it, so an undefined number
                        // is stored as is.
                        f.classType = (ClassType)int.Parse(reader.ReadString());
                        break;

                    case "High":
                        f.high = int.Parse(reader.ReadString());
                        break;

                    case "Weight":
                        f.weight = (Weight)int.Parse(reader.ReadString());
                        break;

                    case "Type":
                        f.heroType = (HeroType)int.Parse(reader.ReadString());
                        break;

                    case "MainType":
                        f.atkMainType = (AttackMainType)int.Parse(reader.ReadString());
                        break;

                    case "SubType":
                        f.atkSubType = (AttackSubType)int.Parse(reader.ReadString());
                        break;

                    case "HitEffect":
                        f.hitEffect = (HitEffect)int.Parse(reader.ReadString());
                        break;

                    case "AtkRange":
                        // InvariantCulture makes '.' the decimal separator on any device locale,
                        // so "1.5" parses as 1.5 even where the system uses commas.
                        f.atkRange = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "StartStar":
                        f.startStar = int.Parse(reader.ReadString());
                        break;

                    case "ItemID":
                        f.contractId = int.Parse(reader.ReadString());
                        break;

                    // Star2 to Star5 fill indexes 1 to 4. Index 0, the one-star entry, keeps the
                    // constructor's 0 and 0, so one star adds no bonus.
                    case "Star2Atk":
                        f.starData[1].atk = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star2Hp":
                        f.starData[1].hp = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star3Atk":
                        f.starData[2].atk = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star3Hp":
                        f.starData[2].hp = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star4Atk":
                        f.starData[3].atk = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star4Hp":
                        f.starData[3].hp = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star5Atk":
                        f.starData[4].atk = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Star5Hp":
                        f.starData[4].hp = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Skill1":
                        // skillId has length 1, so only this one slot is filled.
                        f.skillId[0] = int.Parse(reader.ReadString());
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the current hero id and tag name, then rethrows, so Init stops. Heroes
                // already added stay in dic and list.
                Debug.Log("System.FormatException : " + f.id + " " + name + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }

    /// <summary>
    /// Loads Xml/Hero/&lt;id&gt; and fills hero_data.statDic with one StatData per Level tag. It
    /// returns false and leaves statDic untouched if that asset is missing or empty.
    /// </summary>
    private bool InitStat(HeroData hero_data)
    {
        string xml = string.Empty;
        TextAsset ta = Resources.Load("Xml/Hero/" + hero_data.id.ToString()) as TextAsset;
        if (ta == null) {
            return false;
        }
        xml = ta.text;
        if (xml.Length == 0) {
            return false;
        }
        hero_data.statDic.Clear();

        StatData f = null;
        XmlTextReader reader = new XmlTextReader(new StringReader(xml));
        reader.XmlResolver = null;
        while (reader.Read())
        {
            string name = reader.Name;
            try
            {
                switch (name)
                {
                    case "Level":
                        // Level starts a new record and stores it under its level at once; later
                        // tags fill it by reference. A repeated level makes Add throw, which the
                        // catch rethrows.
                        f = new StatData();
                        f.level = int.Parse(reader.ReadString());
                        hero_data.statDic.Add(f.level, f);
                        break;

                    case "Exp":
                        f.exp = int.Parse(reader.ReadString());
                        break;

                    case "AtkMin":
                        f.atkMin = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "AtkMax":
                        f.atkMax = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "AtkSpeed":
                        f.atkSpeed = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Heal":
                        f.heal = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Critical":
                        f.critical = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "CriticalRate":
                        f.criticalRate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "VampireR":
                        // The VampireR tag feeds bleedingResistance.
                        f.bleedingResistance = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "IceR":
                        f.iceResistance = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "FireR":
                        f.fireResistance = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "PoisonR":
                        f.poisonResistance = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "LightningR":
                        f.lightningResistance = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Hp":
                        // Parsed as an integer, so a fractional Hp text fails to parse, although
                        // the property is a float.
                        f.hp = int.Parse(reader.ReadString());
                        break;
                }
            }
            catch (Exception e)
            {
                // The same log-and-rethrow as in Init, reporting the current level. The exception
                // also propagates out through Init.
                Debug.Log("System.FormatException : " + f.level + " " + name + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }

    /// <summary>
    /// Base hp for the level, raised by the star's hp percentage. hero_star is 1-based, and 1 to 5
    /// are valid. For example, base 1000 at star 3 with starData[2].hp = 20 gives 1000 + 1000 * 0.2
    /// = 1200. An unknown or unopened id, or a level without stats, throws KeyNotFoundException; a
    /// star outside 1 to 5 throws IndexOutOfRangeException.
    /// </summary>
    public static float GetHeroHp(int hero_id, int hero_star, int hero_level)
    {
        HeroData hero_data = Main.I.heroTable.dic[hero_id];
        StatData stat_data = hero_data.statDic[hero_level];
        StarData star_data = hero_data.starData[hero_star - 1];
        return stat_data.hp + (stat_data.hp * (star_data.hp * 0.01f));
    }

    /// <summary>
    /// Same scaling as GetHeroHp but with the star's atk percentage. For example, atkMin 100 with a
    /// bonus of 10 gives 110.
    /// </summary>
    public static float GetHeroAtkMin(int hero_id, int hero_star, int hero_level)
    {
        HeroData hero_data = Main.I.heroTable.dic[hero_id];
        StatData stat_data = hero_data.statDic[hero_level];
        StarData star_data = hero_data.starData[hero_star - 1];
        return stat_data.atkMin + (stat_data.atkMin * (star_data.atk * 0.01f));
    }

    /// <summary>
    /// Uses the same atk percentage as the minimum, so both ends of the range scale together. For
    /// example, atkMax 140 with a bonus of 10 gives 154.
    /// </summary>
    public static float GetHeroAtkMax(int hero_id, int hero_star, int hero_level)
    {
        HeroData hero_data = Main.I.heroTable.dic[hero_id];
        StatData stat_data = hero_data.statDic[hero_level];
        StarData star_data = hero_data.starData[hero_star - 1];
        return stat_data.atkMax + (stat_data.atkMax * (star_data.atk * 0.01f));
    }

    /// <summary>
    /// Midpoint of the scaled range, so 110 and 154 give 132. Each helper repeats the dictionary
    /// lookups.
    /// </summary>
    public static float GetHeroAtkAverage(int hero_id, int hero_star, int hero_level)
    {
        float minAtk = GetHeroAtkMin(hero_id, hero_star, hero_level);
        float maxAtk = GetHeroAtkMax(hero_id, hero_star, hero_level);
        return (minAtk + maxAtk) / 2f;
    }

    /// <summary>
    /// Only HP and ATK include the star bonus. The other listed stats are the level's raw values,
    /// and a stat type with no case returns 0. The level lookup runs first, so a missing level
    /// throws even for HP or ATK.
    /// </summary>
    public static float GetStatValue(StatType stat_type, int hero_id, int hero_star, int hero_level)
    {
        HeroData hero_data = Main.I.heroTable.dic[hero_id];
        StatData stat_data = hero_data.statDic[hero_level];

        float value = 0f;
        switch (stat_type) {
            case StatType.HP:
                value = GetHeroHp(hero_id, hero_star, hero_level);
                break;

            case StatType.ATK:
                value = GetHeroAtkAverage(hero_id, hero_star, hero_level);
                break;

            case StatType.HEAL:
                value = stat_data.heal;
                break;

            case StatType.ATK_SPD:
                value = stat_data.atkSpeed;
                break;

            case StatType.CRT_RATE:
                value = stat_data.criticalRate;
                break;

            case StatType.CRT:
                value = stat_data.critical;
                break;

            case StatType.BLEEDING_RES:
                value = stat_data.bleedingResistance;
                break;

            case StatType.ICE_RES:
                value = stat_data.iceResistance;
                break;

            case StatType.FIRE_RES:
                value = stat_data.fireResistance;
                break;

            case StatType.LIGHTNING_RES:
                value = stat_data.lightningResistance;
                break;

            case StatType.POISON_RES:
                value = stat_data.poisonResistance;
                break;
        }
        return value;
    }

    /// <summary>
    /// Percentage bonuses for one star tier. The getters multiply them by 0.01, so 20 means +20%.
    /// </summary>
    public class StarData
    {
        public StarData()
        {
            atk = 0.0f;
            hp = 0.0f;
        }

        /// <summary>
        /// The setters are internal, so only code in this assembly can change the loaded values.
        /// </summary>
        public float atk
        {
            get;
            internal set;
        }

        public float hp
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// Base stats for one level of one hero, as read from that hero's stat file.
    /// </summary>
    public class StatData
    {
        public StatData()
        {
        }

        public int level
        {
            get;
            internal set;
        }

        public int exp
        {
            get;
            internal set;
        }

        public float atkMin
        {
            get;
            internal set;
        }

        public float atkMax
        {
            get;
            internal set;
        }

        public float atkSpeed
        {
            get;
            internal set;
        }

        public float heal
        {
            get;
            internal set;
        }

        public float critical
        {
            get;
            internal set;
        }

        public float criticalRate
        {
            get;
            internal set;
        }

        public float bleedingResistance
        {
            get;
            internal set;
        }

        public float iceResistance
        {
            get;
            internal set;
        }

        public float fireResistance
        {
            get;
            internal set;
        }

        public float poisonResistance
        {
            get;
            internal set;
        }

        public float lightningResistance
        {
            get;
            internal set;
        }

        public float hp
        {
            get;
            internal set;
        }

        /// <summary>
        /// Multi-line dump with one "name : value" line per stat.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            str += "level : " + level + "\n";
            str += "exp : " + exp + "\n";
            str += "atkMin : " + atkMin + "\n";
            str += "atkMax : " + atkMax + "\n";
            str += "atkSpeed : " + atkSpeed + "\n";
            str += "heal : " + heal + "\n";
            str += "critical : " + critical + "\n";
            str += "criticalRate : " + criticalRate + "\n";
            str += "bleedingResistance : " + bleedingResistance + "\n";
            str += "iceResistance : " + iceResistance + "\n";
            str += "fireResistance : " + fireResistance + "\n";
            str += "poisonResistance : " + poisonResistance + "\n";
            str += "lightningResistance : " + lightningResistance + "\n";
            str += "hp : " + hp + "\n";
            return str;
        }

        /// <summary>
        /// Maps a stat to its ValueType. CRT and all five resistances are RATE, and CRT_RATE is
        /// PERCENT. Any other stat, including HP, ATK, HEAL and ATK_SPD, falls to VALUE.
        /// </summary>
        public static ValueType GetValueType(StatType stat_type)
        {
            ValueType vo;
            switch (stat_type) {
                case StatType.CRT:
                    vo = ValueType.RATE;
                    break;

                case StatType.CRT_RATE:
                    vo = ValueType.PERCENT;
                    break;

                case StatType.BLEEDING_RES:
                    vo = ValueType.RATE;
                    break;

                case StatType.ICE_RES:
                    vo = ValueType.RATE;
                    break;

                case StatType.FIRE_RES:
                    vo = ValueType.RATE;
                    break;

                case StatType.LIGHTNING_RES:
                    vo = ValueType.RATE;
                    break;

                case StatType.POISON_RES:
                    vo = ValueType.RATE;
                    break;

                default:
                    vo = ValueType.VALUE;
                    break;
            }
            return vo;
        }
    }

    /// <summary>
    /// One hero's row from the list file, plus its per-level stats keyed by level.
    /// </summary>
    public class HeroData
    {
        public HeroData()
        {
            // Field initializers run before this body, so starData already has 5 slots. Filling
            // them means every star index reads 0 until the file sets it.
            for (int i = 0; i < starData.Length; ++i)
            {
                starData[i] = new StarData();
            }
        }

        public int id
        {
            get;
            internal set;
        }

        public int nameId
        {
            get;
            internal set;
        }

        public int descriptionId
        {
            get;
            internal set;
        }

        public int open
        {
            get;
            internal set;
        }

        public ClassType classType
        {
            get;
            internal set;
        }

        public int high
        {
            get;
            internal set;
        }

        public Weight weight
        {
            get;
            internal set;
        }

        public HeroType heroType
        {
            get;
            internal set;
        }

        public AttackMainType atkMainType
        {
            get;
            internal set;
        }

        public AttackSubType atkSubType
        {
            get;
            internal set;
        }

        public HitEffect hitEffect
        {
            get;
            internal set;
        }

        public float atkRange
        {
            get;
            internal set;
        }

        public int startStar
        {
            get;
            internal set;
        }

        /// <summary>
        /// Indexed by star minus 1, covering five tiers.
        /// </summary>
        public StarData[] starData = new StarData[5];

        public int contractId
        {
            get;
            internal set;
        }

        public int[] skillId = new int[1];
        /// <summary>
        /// Filled by InitStat, keyed by level.
        /// </summary>
        public Dictionary<int, StatData> statDic = new Dictionary<int, StatData>();
        public List<int> contractStageList = new List<int>();

        /// <summary>
        /// Stat records are appended in the dictionary's enumeration order, which is not a sort by
        /// level.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            str += "id : " + id + "\n";
            str += "nameId : " + nameId + "\n";
            str += "descriptionId : " + descriptionId + "\n";
            str += "open : " + open + "\n";
            str += "classType : " + classType + "\n";
            str += "high : " + high + "\n";
            str += "weight : " + weight + "\n";
            str += "heroType : " + heroType + "\n";
            str += "atkMainType : " + atkMainType + "\n";
            str += "atkSubType : " + atkSubType + "\n";
            str += "hitEffect : " + hitEffect + "\n";
            str += "atkRange : " + atkRange + "\n";
            str += "startStar : " + startStar + "\n";
            str += "contractId : " + contractId + "\n";
            str += "Star1 : " + starData[0].atk + " / " + starData[0].hp + "\n";
            str += "Star2 : " + starData[1].atk + " / " + starData[1].hp + "\n";
            str += "Star3 : " + starData[2].atk + " / " + starData[2].hp + "\n";
            str += "Star4 : " + starData[3].atk + " / " + starData[3].hp + "\n";
            str += "Star5 : " + starData[4].atk + " / " + starData[4].hp + "\n";
            for (int i = 0; i < skillId.Length; ++i)
            {
                str += "skill" + i.ToString() + " Id : " + skillId[i] + "\n";
            }
            str += "\n";
            foreach (KeyValuePair<int, StatData> pair in statDic)
            {
                str += pair.Value.ToString() + "\n";
            }

            for (int i = 0; i < contractStageList.Count; ++i)
            {
                str += "contractStage" + i.ToString() + " : " + contractStageList[i].ToString() + "\n";
            }
            return str;
        }
    }
}
