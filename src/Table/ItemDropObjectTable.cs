/*
 * Loads drop-object records from the Xml/Object text asset into dic and list. Each ID tag starts a
 * new ObjectData that is registered at once, with no filter. The tags that follow fill that same
 * object, so ID must come first in every record. Fractional numbers are parsed with the invariant
 * culture. Any parse failure or duplicate id is logged and rethrown, which stops the load.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class ItemDropObjectTable
{
    /// <summary>
    /// Keyed by id. A duplicate id makes Add throw and aborts Init.
    /// </summary>
    public Dictionary<int, ObjectData> dic = new Dictionary<int, ObjectData>();
    public List<ObjectData> list = new List<ObjectData>();

    /// <summary>
    /// Returns false and keeps the previous contents if the asset is missing or empty. Otherwise it
    /// clears and rebuilds both collections and returns true.
    /// </summary>
    public bool Init()
    {
        string xml = string.Empty;
        TextAsset ta = Resources.Load("Xml/Object") as TextAsset;
        if (ta == null) {
            return false;
        }
        xml = ta.text;
        if (xml.Length == 0) {
            return false;
        }

        dic.Clear();
        list.Clear();

        ObjectData f = null;
        XmlTextReader reader = new XmlTextReader(new StringReader(xml));
        // With no resolver, the reader fetches no external DTDs or entities.
        reader.XmlResolver = null;
        while (reader.Read())
        {
            string name = reader.Name;
            try
            {
                switch (name)
                {
                    case "ID":
                        f = new ObjectData();
                        f.id = int.Parse(reader.ReadString());
                        // The object is registered before its other fields are read; later tags
                        // update it through the same reference.
                        dic.Add(f.id, f);
                        list.Add(f);
                        break;

                    case "NameStringID":
                        f.nameId = int.Parse(reader.ReadString());
                        break;

                    case "Point":
                        f.point = int.Parse(reader.ReadString());
                        break;

                    case "GoldMin":
                        f.goldMin = int.Parse(reader.ReadString());
                        break;

                    case "GoldMax":
                        f.goldMax = int.Parse(reader.ReadString());
                        break;

                    case "GoldTouchBonus":
                        // The invariant culture keeps '.' as the decimal separator whatever the
                        // device locale.
                        f.goldTouchBonus = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "PotionMin":
                        f.potionMin = int.Parse(reader.ReadString());
                        break;

                    case "PotionMax":
                        f.potionMax = int.Parse(reader.ReadString());
                        break;

                    case "PotionRate":
                        f.potionRate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "DiamondMin":
                        f.diamondMin = int.Parse(reader.ReadString());
                        break;

                    case "DiamondMax":
                        f.diamondMax = int.Parse(reader.ReadString());
                        break;

                    case "DiamondDropRate":
                        // The DiamondDropRate tag feeds diamondRate.
                        f.diamondRate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;

                    case "UpValue":
                        f.upValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the current id and tag name, then rethrows. Objects already added remain in
                // dic and list.
                Debug.Log("System.FormatException : " + f.id + " " + name + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }

    /// <summary>
    /// One object's drop settings. The Min/Max pairs, the rates and upValue are stored exactly as
    /// read from the file.
    /// </summary>
    public class ObjectData
    {
        public ObjectData()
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

        public int point
        {
            get;
            internal set;
        }

        public int goldMin
        {
            get;
            internal set;
        }

        public int goldMax
        {
            get;
            internal set;
        }

        public float goldTouchBonus
        {
            get;
            internal set;
        }

        public int potionMin
        {
            get;
            internal set;
        }

        public int potionMax
        {
            get;
            internal set;
        }

        public float potionRate
        {
            get;
            internal set;
        }

        public int diamondMin
        {
            get;
            internal set;
        }

        public int diamondMax
        {
            get;
            internal set;
        }

        public float diamondRate
        {
            get;
            internal set;
        }

        public float upValue
        {
            get;
            internal set;
        }

        /// <summary>
        /// Debug dump with one "name : value" line per field.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            str += "id : " + id + "\n";
            str += "nameId : " + nameId + "\n";
            str += "point : " + point + "\n";
            str += "goldMin : " + goldMin + "\n";
            str += "goldMax : " + goldMax + "\n";
            str += "goldTouchBones : " + goldTouchBonus + "\n";
            str += "potionMin : " + potionMin + "\n";
            str += "potionMax : " + potionMax + "\n";
            str += "potionRate : " + potionRate + "\n";
            str += "diamondMin : " + diamondMin + "\n";
            str += "diamondMax : " + diamondMax + "\n";
            str += "diamondRate : " + diamondRate + "\n";
            str += "upValue : " + upValue + "\n";
            return str;
        }
    }
}
