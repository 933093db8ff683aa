/*
 * Loads monster stat rows from the Xml/Monster text resource into MonsterData records, kept in dic
 * by id and in list in file order. Init reads the XML node by node. An ID element creates and
 * registers a record, and each later recognised element sets one field on it, so fields must
 * follow their ID. Parse errors and duplicate ids are logged with the current id and element name,
 * then rethrown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

public class MonsterTable
{
    /// <summary>
    /// Stats for one monster kind. The setters are internal, and an element missing from a row
    /// leaves its field at 0. The min/max pairs for attack and gold are stored exactly as given,
    /// with no check on their order.
    /// </summary>
    public class MonsterData
    {
        public int       id { get; internal set; }
        public int       nameId { get; internal set; }
        public float     moveSpeed { get; internal set; }
        public int       high { get; internal set; }
        public Weight    weight { get; internal set; }
        public float     attackMin { get; internal set; }
        public float     attackMax { get; internal set; }
        public float     hp { get; internal set; }
        public int       point { get; internal set; }
        public int       goldMin { get; internal set; }
        public int       goldMax { get; internal set; }
        public float     upValue { get; internal set; }

        public override string ToString()
        {
            string strText = string.Empty;
            strText += "id : " + id + "\n";
            strText += "nameId : " + nameId + "\n";
            strText += "moveSpeed : " + moveSpeed + "\n";
            strText += "high : " + high + "\n";
            strText += "weight : " + weight + "\n";
            strText += "attackMin : " + attackMin + "\n";
            strText += "attackMax : " + attackMax + "\n";
            strText += "hp : " + hp + "\n";
            strText += "point : " + point + "\n";
            strText += "goldMin : " + goldMin + "\n";
            strText += "goldMax : " + goldMax + "\n";
            strText += "upValue : " + upValue + "\n";

            return strText;
        }
    }

    /// <summary>
    /// dic and list share the same MonsterData instances; list preserves file order.
    /// </summary>
    public Dictionary<int, MonsterData> dic = new Dictionary<int, MonsterData>();
    public List<MonsterData> list = new List<MonsterData>();

    public MonsterTable()
    {
    }
    /// <summary>
    /// Returns false only when the resource is missing or its text is empty, and then leaves
    /// earlier data in place. Otherwise it clears both collections and either finishes with true or
    /// throws part way through.
    /// </summary>
    public bool Init()
    {
        string strText = string.Empty;

        TextAsset textAsset = (TextAsset)Resources.Load("Xml/Monster");

        if (textAsset == null)
            return false;

        strText = textAsset.text;

        if (strText.Length == 0)
            return false;

        dic.Clear();
        list.Clear();

        // Stays null until the first ID element; every field case writes through it.
        MonsterData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(strText));

        while (reader.Read())
        {
            string nameNode = reader.Name;

            try
            {
                switch (nameNode)
                {
                    // Creates a new record for each ID and adds it to both collections before its
                    // fields are read. A duplicate id throws from Dictionary.Add.
                    case "ID":
                        data = new MonsterData();
                        data.id = int.Parse(reader.ReadString());
                        dic.Add(data.id, data);
                        list.Add(data);
                        break;
                    case "NameStringID":
                        data.nameId = int.Parse(reader.ReadString());
                        break;
                    case "MoveSpeed":
                        // Decimal fields use the invariant culture, so 1.25 reads as one and a
                        // quarter whatever the device locale.
                        data.moveSpeed = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "High":
                        data.high = int.Parse(reader.ReadString());
                        break;
                    case "Weight":
                        // Cast without validation, so an integer outside Weight's named members is
                        // stored unchanged.
                        data.weight = (Weight)int.Parse(reader.ReadString());
                        break;
                    case "AtkMin":
                        data.attackMin = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "AtkMax":
                        data.attackMax = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Hp":
                        data.hp = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Point":
                        data.point = int.Parse(reader.ReadString());
                        break;
                    case "GoldMin" :
                        data.goldMin = int.Parse(reader.ReadString());
                        break;
                    case "GoldMax":
                        data.goldMax = int.Parse(reader.ReadString());
                        break;
                    case "UpValue":
                        data.upValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Logs the id of the record in progress and the element name, then rethrows the
                // original exception.
                Debug.Log("System.FormatException : " + data.id + " " + nameNode + " - " + e);
                throw;
            }
        }

        return true;
    }
}
