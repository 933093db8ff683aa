/*
 * Loads the gold price of each skill level from the Xml/PC_Skill_Level text resource, keyed by
 * level in dic and kept in file order in list. A Level element opens a new record, and a following
 * Gold element sets its price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class SkillPriceTable
{
    public class SkillPriceData
    {
        /// <summary>
        /// Each record gets its own ProtectInt, so Init can write price.value straight away without
        /// checking for null.
        /// </summary>
        public SkillPriceData()
        {
            price = new ProtectInt("spt.spd.prc");
        }

        public int	level { get; internal set; }
        public ProtectInt price { get; internal set; }
    
        public override string ToString()
        {
            string strText = string.Empty;
            strText += "level : " + level + "\n";
            strText += "price : " + price.value + "\n";
            return strText;
        }
    }

    public Dictionary<int, SkillPriceData> dic = new Dictionary<int, SkillPriceData>();
    public List<SkillPriceData> list = new List<SkillPriceData>();

    public SkillPriceTable()
    {
    }
    public bool Init()
    {
        string strText = string.Empty;
        
        TextAsset textAsset = (TextAsset)Resources.Load("Xml/PC_Skill_Level");
        
        if (textAsset == null)
            return false;
        
        strText = textAsset.text;
        
        if (strText.Length == 0)
            return false;

 
        // Reached only after the resource loaded with non-empty text; otherwise Init has already
        // returned false.
        dic.Clear();
        list.Clear();

        SkillPriceData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(strText));

        while (reader.Read())
        {
            string nameNode = reader.Name;
            
            try
            {
                switch (nameNode)
                {
                    // Level serves as the key, so a repeated level makes Dictionary.Add throw.
                    case "Level":
                        data = new SkillPriceData();
                        data.level = int.Parse(reader.ReadString());
                        dic.Add(data.level, data);
                        list.Add(data);
                        break;
                    case "Gold":
                        // Gold is written into the latest Level record, so it must follow its
                        // Level element.
                        data.price.value = int.Parse(reader.ReadString());
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Logs the level of the record in progress and the element name, then rethrows.
                Debug.Log("System.Exception : " + data.level + " " + nameNode + " - " + e);
                throw;
            }
        }
        return true;
    }

}
