/*
 * Loads stage definitions from the Xml/Stage_List text asset and indexes them three ways: by stage
 * id in dic, in file order in list, and grouped per chapter in chapterStageList. Init walks the
 * XML element by element. An ID element opens a new StageData, and each later recognised element
 * fills it until the next ID, so every field, ChapterID included, must follow its ID. Each stage
 * holds three experience-potion values and twenty reward slots filled from numbered elements.
 * IRewardDataComparer orders rewards for display by querying item, rune and item tables through
 * Main.I, and GetLastChapterStageId reads the chapter grouping that Init builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Globalization;

public class StageTable
{
    /// <summary>
    /// Same StageData objects as list, keyed by stage id. Init throws if the XML repeats an ID.
    /// </summary>
    public Dictionary<int, StageData>       dic = new Dictionary<int, StageData>();
    /// <summary>
    /// Stages in the order their ID elements appear in the XML.
    /// </summary>
    public List<StageData>                  list = new List<StageData>();
    /// <summary>
    /// Maps a chapter id to that chapter's stages keyed by stage id. It is filled while parsing
    /// ChapterID elements.
    /// </summary>
    public ListEx<int, ListEx<int, StageData>>  chapterStageList = new ListEx<int, ListEx<int, StageData>>();

    /// <summary>
    /// One reward slot of a stage. Init fills only id and rate from the RewardN and RewardNRate
    /// elements; count is not read from the XML here.
    /// </summary>
    public class RewardData
    {
        public int      id      { get; internal set; }
        public int      count   { get; internal set; }
        public float    rate    { get; internal set; }

        public override string ToString()
        {
            string str = string.Empty;

            return str + "id : "    + id    + "\n"
                        + "count : "  + count    + "\n"
                        + "rate : "     + rate  + "\n";
        }
    }

    /// <summary>
    /// Orders rewards for display: contract items first, then runes and rune pieces, then other
    /// items, with potions last.
    /// </summary>
    public class IRewardDataComparer : IComparer<RewardData>
    {
        /// <summary>
        /// Returns a negative value when data1 goes first. For example, a contract against a rune
        /// returns -1 from the type branch, while two potions fall through to the id comparison, so
        /// id 300 comes before id 400.
        /// </summary>
        public int Compare(RewardData data1, RewardData data2)
        {
            // Reference-equality shortcut: the same object compares as 0 without any table
            // lookups.
            if (data1 == data2)
            {
                return 0;
            }

            // Both item types come from Main.I, so the tables behind it must be loaded before any
            // sort that uses this comparer.
            ItemType type1 = Main.I.GetItemType(data1.id);
            ItemType type2 = Main.I.GetItemType(data2.id);

            // Two contracts order by ascending id. Equal ids drop through to the final return 0.
            if (type1 == ItemType.CONTRACT && type2 == ItemType.CONTRACT)
            {
                if (data1.id < data2.id)
                {
                    return -1;
                }
                else if (data1.id > data2.id)
                {
                    return 1;
                }
            }
            else
            {
                // From here at most one side is a contract, and that side goes first.
                if (type1 == ItemType.CONTRACT)
                {
                    return -1;
                }
                else if (type2 == ItemType.CONTRACT)
                {
                    return 1;
                }
                else if (type1 == ItemType.RUNE || type1 == ItemType.RUNE_PIECE)
                {
                    if (type2 == ItemType.RUNE || type2 == ItemType.RUNE_PIECE)
                    {
                        // Runes take their grade from the rune table and pieces take it from the
                        // item table's itemClass cast to GradeType, so both kinds compare on one
                        // scale.
                        GradeType grade1 = GradeType.NONE;
                        GradeType grade2 = GradeType.NONE;

                        if (type1 == ItemType.RUNE)
                        {
                            grade1 = Main.I.runeTable.dic[data1.id].gradeType;
                        }
                        else
                        {
                            grade1 = (GradeType)Main.I.itemTable.dic[data1.id].itemClass;
                        }

                        if (type2 == ItemType.RUNE)
                        {
                            grade2 = Main.I.runeTable.dic[data2.id].gradeType;
                        }
                        else
                        {
                            grade2 = (GradeType)Main.I.itemTable.dic[data2.id].itemClass;
                        }

                        // A higher grade sorts first, comparing the enums' underlying values. On
                        // equal grades a whole rune precedes a piece, and two of the same kind
                        // order by ascending id; for instance, rune 1001 against rune 1005 of one
                        // grade gives -1.
                        if (grade1 > grade2)
                        {
                            return -1;
                        }
                        else if (grade1 < grade2)
                        {
                            return 1;
                        }
                        else if (type1 == ItemType.RUNE && type2 == ItemType.RUNE_PIECE)
                        {
                            return -1;
                        }
                        else if (type1 == ItemType.RUNE_PIECE && type2 == ItemType.RUNE)
                        {
                            return 1;
                        }
                        else if (data1.id < data2.id)
                        {
                            return -1;
                        }
                        else if (data1.id > data2.id)
                        {
                            return 1;
                        }
                    }
                    else 
                    {
                        // A rune or piece is placed before any non-contract item that is neither.
                        return -1;
                    }
                }
                else if (type2 == ItemType.RUNE || type2 == ItemType.RUNE_PIECE)
                {
                    // Mirror of the case above: a non-rune data1 goes after a rune or piece data2.
                    return 1;
                }
                else if (type1 == ItemType.POTION && type2 != ItemType.POTION)
                {
                    return 1;
                }
                else if (type2 == ItemType.POTION && type1 != ItemType.POTION)
                {
                    return -1;
                }
                else if (data1.id < data2.id)
                {
                    return -1;
                    
                }
                else if (data1.id > data2.id)
                {
                    return 1;
                }
            }

            // Reached when every applicable test ties, such as two entries with the same id in the
            // same ordering group.
            return 0;
        }
    }

    /// <summary>
    /// Property names differ from the XML element names in places. Stamina fills meat, the
    /// MonsterID, MonsterLevel and MonsterDescriptionStringID elements fill the boss fields, and
    /// RewardGold and RewardDiamond fill gold and diamond.
    /// </summary>
    public class StageData
    {
        /// <summary>
        /// Fills all twenty reward slots up front so Init can write reward[i] fields directly.
        /// Slots with no RewardN elements keep id 0 and rate 0.
        /// </summary>
        public StageData()
        {
            for (int i = 0; i < reward.Length; ++i)
            {
                reward[i] = new RewardData();
            }
        }
        
        public int          number                  { get; internal set; }
        public int          id                      { get; internal set; }
        public int          nextStageId             { get; internal set; }
        public int          chapterId               { get; internal set; }
        public StageType    stageType               { get; internal set; }
        public int          bgType                  { get; internal set; }
        public string       bgmName                 { get; internal set; }
        public int          meat                    { get; internal set; }
        public int          stageNameId             { get; internal set; }
        public int          bossId                  { get; internal set; }
        public int          bossLevel               { get; internal set; }
        public int          bossDescriptionId       { get; internal set; }
        public int          exp                     { get; internal set; }
        /// <summary>
        /// Three entries, set from ExpPotion1 to ExpPotion3, which map to indexes 0 to 2.
        /// </summary>
        public int[]        expPotion               = new int[3];
        public int          gold                    { get; internal set; }
        public int          diamond                 { get; internal set; }
        public float        diamondRate             { get; internal set; }
        /// <summary>
        /// Twenty slots. RewardN and RewardNRate map to index N - 1, so Reward20Rate writes
        /// reward[19].rate.
        /// </summary>
        public RewardData[] reward                  = new RewardData[20];

        /// <summary>
        /// Dumps every scalar field and the three potion values, then each reward slot under a
        /// header numbered from 0, so the slot shown as reward0 comes from the Reward1 elements.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;

            str += "number : "              + number                + "\n"
                    + "id : "               + id                    + "\n"
                    + "nextStageId : "      + nextStageId           + "\n"
                    + "chapterId : "        + chapterId             + "\n"
                    + "stageType : "        + stageType             + "\n"
                    + "bgType : "           + bgType                + "\n"
                    + "bgmName : "          + bgmName               + "\n"
                    + "meat : "             + meat                  + "\n"
                    + "stageNameId : "      + stageNameId           + "\n"
                    + "bossId : "           + bossId                + "\n"
                    + "bossLevel : "        + bossLevel             + "\n"
                    + "bossDescriptionId : "+ bossDescriptionId     + "\n"
                    + "exp : "              + exp                   + "\n"
                    + "expPotion1 : "       + expPotion[0]          + "\n"
                    + "expPotion2 : "       + expPotion[1]          + "\n"
                    + "expPotion3 : "       + expPotion[2]          + "\n"
                    + "gold : "             + gold                  + "\n"
                    + "diamond : "          + diamond               + "\n"
                    + "diamondRate : "      + diamondRate           + "\n";

            for (int i = 0; i < reward.Length; ++i)
            {
                str += "= reward" + i.ToString() + "=\n";
                str += reward[i].ToString();
            }

            return str;
        }
    }

    /// <summary>
    /// Returns false only when the asset is missing or its text is empty. Otherwise it returns true
    /// after a full parse, or logs and throws on malformed content.
    /// </summary>
    public bool Init()
    {
        string xml      = string.Empty;
        TextAsset textAsset = Resources.Load("Xml/Stage_List") as TextAsset;

        if (textAsset == null)
        {
            return false;
        }
        
        xml = textAsset.text;

        if (xml.Length == 0)
        {
            return false;
        }

        // Clearing keeps a reload from mixing old stages into dic and list.
        dic.Clear();
        list.Clear();

        StageData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(xml));

        // Each Read moves one node. ReadString returns an element's text and leaves the reader on
        // its end tag, which the next Read skips. Unlisted element names, such as the root, are
        // ignored.
        while (reader.Read())
        {
            string type = reader.Name;

            try
            {
                switch (type)
                {
                    case "ID" :
                    {
                        // Starts a new stage. data stays on it until the next ID element, so later
                        // fields attach to this stage.
                        data    = new StageData();
                        data.id = int.Parse(reader.ReadString());
                        dic.Add(data.id, data);
                        list.Add(data);
                    }
                    break;

                    case "NextID" :
                    {
                        // Only stored. Nothing in Init checks that nextStageId names a loaded
                        // stage.
                        data.nextStageId = int.Parse(reader.ReadString());
                    }
                    break;

                    case "ChapterID" :
                    {
                        // Grouping happens here, so the stage's id must already be set, which
                        // holds when ID precedes ChapterID within the record. The first stage of a
                        // chapter creates that chapter's ListEx; later stages are added to the
                        // existing one under their own ids.
                        data.chapterId = int.Parse(reader.ReadString());
                        
                        if (this.chapterStageList.dic.ContainsKey(data.chapterId))
                        {
                            this.chapterStageList.dic[data.chapterId].Add(data.id, data);
                        }
                        else
                        {
                            ListEx<int, StageData> stageList = new ListEx<int, StageData>();
                            stageList.Add(data.id, data);
                            this.chapterStageList.Add(data.chapterId, stageList);
                        }
                    }
                    break;
                    
                    case "StageType" :
                    {
                        // Any integer is accepted by the enum cast.
                        data.stageType = (StageType)int.Parse(reader.ReadString());
                    }
                    break;

                    case "BgType" :
                    {
                        data.bgType = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Bgm" :
                    {
                        // Taken as raw text with no parsing, so an empty element gives an empty
                        // name.
                        data.bgmName = reader.ReadString();
                    }
                    break;

                    case "Stamina" :
                    {
                        data.meat = int.Parse(reader.ReadString());
                    }
                    break;

                    case "StageNameStringID" :
                    {
                        data.stageNameId = int.Parse(reader.ReadString());
                    }
                    break;

                    case "MonsterID" :
                    {
                        data.bossId = int.Parse(reader.ReadString());
                    }
                    break;

                    case "MonsterLevel" :
                    {
                        data.bossLevel = int.Parse(reader.ReadString());
                    }
                    break;

                    case "MonsterDescriptionStringID" :
                    {
                        data.bossDescriptionId = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Exp" :
                    {
                        data.exp = int.Parse(reader.ReadString());
                    }
                    break;

                    case "ExpPotion1" :
                    {
                        data.expPotion[0] = int.Parse(reader.ReadString());
                    }
                    break;

                    case "ExpPotion2" :
                    {
                        data.expPotion[1] = int.Parse(reader.ReadString());
                    }
                    break;

                    case "ExpPotion3" :
                    {
                        data.expPotion[2] = int.Parse(reader.ReadString());
                    }
                    break;

                    case "RewardGold" :
                    {
                        data.gold = int.Parse(reader.ReadString());
                    }
                    break;

                    case "RewardDiamond" :
                    {
                        data.diamond = int.Parse(reader.ReadString());
                    }
                    break;

                    case "DiamondRate" :
                    {
                        // Floats use the invariant culture so a value like 0.25 parses the same
                        // under any device locale. The int fields use the current culture.
                        data.diamondRate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    // Reward ids and rates are separate elements. A RewardN with no matching
                    // RewardNRate leaves that slot's rate at 0, and a rate with no id leaves id at
                    // 0.
                    case "Reward1" :
                    {
                        data.reward[0].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward1Rate" :
                    {
                        data.reward[0].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward2" :
                    {
                        data.reward[1].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward2Rate" :
                    {
                        data.reward[1].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward3" :
                    {
                        data.reward[2].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward3Rate" :
                    {
                        data.reward[2].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward4" :
                    {
                        data.reward[3].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward4Rate" :
                    {
                        data.reward[3].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward5" :
                    {
                        data.reward[4].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward5Rate" :
                    {
                        data.reward[4].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward6" :
                    {
                        data.reward[5].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward6Rate" :
                    {
                        data.reward[5].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward7" :
                    {
                        data.reward[6].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward7Rate" :
                    {
                        data.reward[6].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward8" :
                    {
                        data.reward[7].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward8Rate" :
                    {
                        data.reward[7].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward9" :
                    {
                        data.reward[8].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward9Rate" :
                    {
                        data.reward[8].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward10" :
                    {
                        data.reward[9].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward10Rate" :
                    {
                        data.reward[9].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward11" :
                    {
                        data.reward[10].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward11Rate" :
                    {
                        data.reward[10].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward12" :
                    {
                        data.reward[11].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward12Rate" :
                    {
                        data.reward[11].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward13" :
                    {
                        data.reward[12].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward13Rate" :
                    {
                        data.reward[12].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward14" :
                    {
                        data.reward[13].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward14Rate" :
                    {
                        data.reward[13].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward15" :
                    {
                        data.reward[14].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward15Rate" :
                    {
                        data.reward[14].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward16" :
                    {
                        data.reward[15].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward16Rate" :
                    {
                        data.reward[15].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward17" :
                    {
                        data.reward[16].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward17Rate" :
                    {
                        data.reward[16].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward18" :
                    {
                        data.reward[17].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward18Rate" :
                    {
                        data.reward[17].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward19" :
                    {
                        data.reward[18].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward19Rate" :
                    {
                        data.reward[18].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Reward20" :
                    {
                        data.reward[19].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Reward20Rate" :
                    {
                        data.reward[19].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                // Logs the stage id, the element name and the exception, then rethrows the
                // original exception to the caller.
                Debug.Log("System.FormatException : " + data.id + " " + type + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Takes the final element of the chapter's list built by Init. The chapter must have been
    /// grouped and hold at least one stage, since a count of 0 would make the index -1.
    /// </summary>
    public int GetLastChapterStageId(int chapter_id)
    {
        int last = this.chapterStageList.dic[chapter_id].list.Count - 1;
        return this.chapterStageList.dic[chapter_id].list[last].id;
    }
}
