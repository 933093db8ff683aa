/*
 * Loads rune definitions from the Xml/Rune text resource into RuneData records, kept in dic by id
 * and in list in file order. Each rune has a grade, a slot type and five effect slots. Init reads
 * the XML node by node. An ID element opens a new record, and the following elements set its
 * grade, slot type, and the type and value of each effect slot. Errors are logged with the rune id
 * and element name, then rethrown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

public class RuneTable
{
    /// <summary>
    /// One rune effect, a type plus a value. Both are public fields that Init writes directly.
    /// </summary>
    public class EffectData
    {
        public RuneEffectType type;
        public float value;

        public override string ToString()
        {
            string strText = string.Empty;
            strText += "rune effect type : " + type + "\n";
            strText += "rune effect value : " + value + "\n";
            
            return strText;
        }
    }

    public class RuneData
    {
        /// <summary>
        /// Five effect slots: index 0 is the main effect and 1 to 4 are the sub effects.
        /// </summary>
        public RuneTable.EffectData [] effectData = new RuneTable.EffectData[5];
    
        /// <summary>
        /// Fills every slot up front so Init can assign into effectData[i] without null checks. A
        /// slot whose elements never appear keeps type 0 and value 0.
        /// </summary>
        public RuneData()
        {
            for (int i = 0; i < effectData.Length; ++i)
                effectData[i] = new RuneTable.EffectData();
        }
        public int       id { get; internal set; }
        public GradeType gradeType { get; internal set; }
        public RuneType  runeType { get; internal set; }
        public override string ToString()
        {
            string strText = string.Empty;
            strText += "id : " + id + "\n";
            strText += "grade type : " + gradeType + "\n";
            strText += "rune type : " + runeType + "\n";
            // Appends all five slots, including ones the row never set.
            for (int i = 0; i < effectData.Length; ++i)
            {
                strText += effectData[i].ToString();
            }
           
            return strText;
        }
    }

    /// <summary>
    /// dic and list share the same RuneData instances; list keeps the file order.
    /// </summary>
    public Dictionary<int, RuneData> dic = new Dictionary<int, RuneData>();
    public List<RuneData> list = new List<RuneData>();

    public RuneTable()
    {
    }
    /// <summary>
    /// Returns false, leaving earlier data in place, if the resource is missing or empty. Otherwise
    /// it clears both collections and parses, throwing on the first bad value.
    /// </summary>
    public bool Init()
    {
        string strText = string.Empty;
        
        TextAsset textAsset = (TextAsset)Resources.Load("Xml/Rune");
        
        if (textAsset == null)
            return false;
        
        strText = textAsset.text;
        
        if (strText.Length == 0)
            return false;

 
        dic.Clear();
        list.Clear();

        RuneData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(strText));

        while (reader.Read())
        {
            string nameNode = reader.Name;
            
            try
            {
                switch (nameNode)
                {
                    // Opens and registers a new rune; a repeated id throws from Dictionary.Add.
                    case "ID":
                        data = new RuneData();
                        data.id = int.Parse(reader.ReadString());
                        dic.Add(data.id, data);
                        list.Add(data);
                        break;
                    case "Class":
                        // The Class element feeds gradeType, and SlotType feeds runeType.
                        data.gradeType = (GradeType)int.Parse(reader.ReadString());
                        break;
                    case "SlotType":
                        data.runeType = (RuneType)int.Parse(reader.ReadString());
                        break;
                    case "Main":
                        // Main and MainValue fill slot 0, and SubN and SubValueN fill slot N. For
                        // example, Sub2 3 then SubValue2 1.5 gives effectData[2] the type
                        // (RuneEffectType)3 and the value 1.5. Values use the invariant culture.
                        data.effectData[0].type = (RuneEffectType)int.Parse(reader.ReadString());
                        break;
                    case "MainValue":
                        data.effectData[0].value = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Sub1":
                        data.effectData[1].type = (RuneEffectType)int.Parse(reader.ReadString());
                        break;
                    case "SubValue1":
                        data.effectData[1].value = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Sub2":
                        data.effectData[2].type = (RuneEffectType)int.Parse(reader.ReadString());
                        break;
                    case "SubValue2":
                        data.effectData[2].value = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Sub3":
                        data.effectData[3].type = (RuneEffectType)int.Parse(reader.ReadString());
                        break;
                    case "SubValue3":
                        data.effectData[3].value = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Sub4":
                        data.effectData[4].type = (RuneEffectType)int.Parse(reader.ReadString());
                        break;
                    case "SubValue4":
                        data.effectData[4].value = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Logs the rune id being filled and the element name, then rethrows the original
                // exception.
                Debug.Log("System.FormatException : " + data.id + " " + nameNode + " - " + e);
                throw;
            }
        }
        return true;
    }

}
