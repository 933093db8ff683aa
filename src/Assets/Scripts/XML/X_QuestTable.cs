/*
 * Reads quest definitions from the Xml/Quest text resource into QuestData records, held in dic by
 * id and in list in file order. Init scans the XML node by node. A QuestID element starts a new
 * record, and the elements after it fill that record's fields, including two reward slots kept in
 * parallel arrays. Every value is parsed as an int. Parse failures and repeated ids are logged
 * with the current quest id and element name, then rethrown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class QuestTable
{
    /// <summary>
    /// One quest row. Properties have internal setters, and any element absent from a row leaves
    /// its value at 0.
    /// </summary>
    public class QuestData
    {
        public     int         id { get; internal set; }
        public     int         nameId { get; internal set; }
        public     int         descriptionId { get; internal set; }
        public     QuestType  questType { get; internal set; }
        public     int         stageId { get; internal set; }
        public     int         questValue { get; internal set; }
        public     int         exp { get; internal set; }
        public     int         gold { get; internal set; }
        public     int         diamond { get; internal set; }

        /// <summary>
        /// Reward slots: index 0 comes from Reward1ID and Reward1Value, index 1 from Reward2ID and
        /// Reward2Value, so itemId[i] pairs with itemValue[i]. Unlike the properties, these are
        /// public fields, and any code can write into the arrays.
        /// </summary>
        public int[] itemId = new int[2];
        public int[] itemValue = new int[2];
        public int runeId { get; internal set; }

        public override string ToString()
        {
            string strText = string.Empty;
            strText += "id : " + id + "\n";
            strText += "nameId : " + nameId + "\n";
            strText += "descriptionId : " + descriptionId + "\n";
            strText += "questType : " + questType + "\n";
            strText += "stageId : " + stageId + "\n";
            strText += "questValue : " + questValue + "\n";
            strText += "exp : " + exp + "\n";
            strText += "gold : " + gold + "\n";
            strText += "diamond : " + diamond + "\n";
            strText += "item1Id : " + itemId[0] + "\n";
            strText += "item1Value : " + itemValue[0] + "\n";
            strText += "item2Id : " + itemId[1] + "\n";
            strText += "item2Value : " + itemValue[1] + "\n";
            strText += "runeId : " + runeId + "\n";

            return strText;
        }
    }

    /// <summary>
    /// Both collections reference the same QuestData objects; list keeps the file order.
    /// </summary>
    public Dictionary<int, QuestData> dic = new Dictionary<int, QuestData>();
    public List<QuestData> list = new List<QuestData>();

    public QuestTable()
    {
    }
    /// <summary>
    /// Returns false, leaving dic and list untouched, if the resource is absent or empty. After
    /// that point the collections are cleared, and any error throws rather than returning false.
    /// </summary>
    public bool Init()
    {
        string strText = string.Empty;

        TextAsset textAsset = (TextAsset)Resources.Load("Xml/Quest");

        if (textAsset == null)
            return false;

        strText = textAsset.text;

        if (strText.Length == 0)
            return false;

        dic.Clear();
        list.Clear();

        // Null until the first QuestID; all later cases write into the latest record.
        QuestData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(strText));

        while (reader.Read())
        {
            string nameNode = reader.Name;

            try
            {
                switch (nameNode)
                {
                    // Here the record-opening element is QuestID, not ID. A repeated quest id
                    // makes Dictionary.Add throw, and the catch logs and rethrows it.
                    case "QuestID":
                        data = new QuestData();
                        data.id = int.Parse(reader.ReadString());
                        dic.Add(data.id, data);
                        list.Add(data);
                        break;
                    case "NameStringID":
                        data.nameId = int.Parse(reader.ReadString());
                        break;
                    case "DescriptionStringID":
                        data.descriptionId = int.Parse(reader.ReadString());
                        break;
                    case "QuestType":
                        // The integer is cast to QuestType without a range check.
                        data.questType = (QuestType)int.Parse(reader.ReadString());
                        break;
                    case "StageID":
                        data.stageId = int.Parse(reader.ReadString());
                        break;
                    case "QuestValue":
                        data.questValue = int.Parse(reader.ReadString());
                        break;
                    case "RewardExp":
                        data.exp = int.Parse(reader.ReadString());
                        break;
                    case "RewardGold":
                        data.gold = int.Parse(reader.ReadString());
                        break;
                    case "RewardDiamond":
                        data.diamond = int.Parse(reader.ReadString());
                        break;
                    case "Reward1ID" :
                        // For example, Reward1ID 2001 then Reward1Value 3 sets itemId[0] = 2001
                        // and itemValue[0] = 3.
                        data.itemId[0] = int.Parse(reader.ReadString());
                        break;
                    case "Reward1Value" :
                        data.itemValue[0] = int.Parse(reader.ReadString());
                        break;
                    case "Reward2ID":
                        data.itemId[1] = int.Parse(reader.ReadString());
                        break;
                    case "Reward2Value":
                        data.itemValue[1] = int.Parse(reader.ReadString());
                        break;
                    case "RuneID":
                        data.runeId = int.Parse(reader.ReadString());
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Reports the quest id being filled and the element name, then rethrows so the
                // caller of Init sees the error.
                Debug.Log("System.FormatException : " + data.id + " " + nameNode + " - " + e);
                throw;
            }
        }

        return true;
    }
}
