/*
 * Loads item definitions from the Xml/Item text asset into dic and list. Each ID tag creates and
 * registers a new ItemData. Later tags such as ItemType, Class, Value and Sell fill that most
 * recent item, so every record must start with ID. Parse errors and duplicate ids are logged with
 * the current id and rethrown.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class ItemTable
{
    public Dictionary<int, ItemData> dic = new Dictionary<int, ItemData>();
    public List<ItemData> list = new List<ItemData>();

    /// <summary>
    /// Returns false and keeps the previous contents when the asset is missing or empty. Otherwise
    /// both collections are cleared and rebuilt.
    /// </summary>
    public bool Init()
    {
        string xml = string.Empty;
        TextAsset ta = Resources.Load("Xml/Item") as TextAsset;
        if (ta == null) {
            return false;
        }
        xml = ta.text;
        if (xml.Length == 0) {
            return false;
        }

        dic.Clear();
        list.Clear();

        ItemData f = null;
        XmlTextReader reader = new XmlTextReader(new StringReader(xml));
        // A null resolver keeps the reader from fetching external DTDs or entities.
        reader.XmlResolver = null;
        while (reader.Read())
        {
            string name = reader.Name;
            try
            {
                switch (name)
                {
                    case "ID":
                        f = new ItemData();
                        f.id = int.Parse(reader.ReadString());
                        // A duplicate id makes Add throw, which the catch below logs and rethrows.
                        dic.Add(f.id, f);
                        list.Add(f);
                        break;

                    case "NameStringID":
                        f.nameId = int.Parse(reader.ReadString());
                        break;

                    case "DescriptionStringID":
                        f.descriptionId = int.Parse(reader.ReadString());
                        break;

                    case "ItemType":
                        // The cast does not check that the number names a defined ItemType.
                        f.itemType = (ItemType)int.Parse(reader.ReadString());
                        break;

                    case "Class":
                        // Class is kept as a plain integer, unlike the enum-typed itemType.
                        f.itemClass = int.Parse(reader.ReadString());
                        break;

                    case "Value":
                        // Parsed with the invariant culture, so '.' is the decimal point on any
                        // locale.
                        f.itemValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "Sell":
                        f.sellPrice = int.Parse(reader.ReadString());
                        break;
                }
            }
            catch (Exception e)
            {
                // Init stops here. Items already added stay in dic and list.
                Debug.Log("System.FormatException : " + f.id + " " + name + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }

    public class ItemData
    {
        public ItemData()
        {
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

        public ItemType itemType
        {
            get;
            internal set;
        }

        public int itemClass
        {
            get;
            internal set;
        }

        public float itemValue
        {
            get;
            internal set;
        }

        public int sellPrice
        {
            get;
            internal set;
        }

        public override string ToString()
        {
            string str = string.Empty;
            str += "id : " + id + "\n";
            str += "nameId : " + nameId + "\n";
            str += "descriptionId : " + descriptionId + "\n";
            str += "itemType : " + itemType + "\n";
            str += "itemClass : " + itemClass + "\n";
            str += "itemValue : " + itemValue + "\n";
            str += "sellPrice : " + sellPrice + "\n";
            return str;
        }
    }
}
