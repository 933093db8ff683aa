/*
 * Loads localized strings from a Resources XML asset chosen by Main.I.languageCode into a
 * dictionary keyed by string id and a list in file order. It also offers static helpers that turn
 * grade, rune and rune-effect enums into display text. In Init, an ID element opens a record, and
 * later Name and FontSize elements fill it. The static helpers read Main.I.stringTable, so that
 * instance's Init must have run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Globalization;

public class StringTable
{
    public Dictionary<int, StringData> dic = new Dictionary<int, StringData>();
    public List<StringData> list = new List<StringData>();

    public bool Init()
    {
        string filename = string.Empty;
        // Only the exact code "ko" picks the Korean file. Every other code falls back to the
        // English file.
        if (Main.I.languageCode == "ko")
        {
            filename = "Xml/String/String_Kr";
        }
        else
        {
            filename = "Xml/String/String_Eng";
        }

        string xml      = string.Empty;
        TextAsset textAsset = Resources.Load(filename) as TextAsset;
        
        if (textAsset == null)
        {
            return false;
        }
        
        xml = textAsset.text;
        
        if (xml.Length == 0)
        {
            return false;
        }

        // Cleared before parsing so a second Init replaces the entries rather than adding to them.
        dic.Clear();
        list.Clear();
        
        StringData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(xml));
        
        while (reader.Read())
        {
            string type = reader.Name;

            try
            {
                switch (type)
                {
                    case "ID":
                        {
                            data = new StringData();
                            // A repeated ID makes dic.Add throw, which the catch below logs and
                            // rethrows.
                            data.id = int.Parse(reader.ReadString());
                            dic.Add(data.id, data);
                            list.Add(data);
                        }
                        break;

                    case "Name":
                        {
                            // The XML stores line breaks as the two characters backslash and n,
                            // and they become real newlines here.
                            data.text = reader.ReadString().Replace("\\n", "\n");
                        }
                        break;
                    case "FontSize":
                        {
                            // Parsed with the invariant culture so the decimal separator does not
                            // depend on the device locale.
                            data.fontSize = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the current string id, the element name and the exception, then rethrows it
                // unchanged.
                Debug.Log("System.Exception : " + data.id + " " + type + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }
    
    public class StringData
    {
        public int id { get; internal set; }
        public string text { get; internal set; }
        public float fontSize { get; internal set; }

        public override string ToString()
        {
            string str = string.Empty;
            str += "id : " + id + "\n"
                    + "text : " + text + "\n"
                    + "fontSize : " + fontSize + "\n";
            
            return str;
        }
    }

    public static string GetGradeName(GradeType grade_type)
    {
        // Grade text lives at the key one below the enum's integer value; for example, a grade
        // whose value is 3 reads key 2. A missing key makes the Dictionary indexer throw
        // KeyNotFoundException.
        return Main.I.stringTable.dic[((int)grade_type - 1)].text;
    }

    public static string GetRuneName(RuneType rune_type)
    {
        // Each rune type maps to a fixed string id. A rune type with no case returns the empty
        // string rather than throwing.
        string rune_name = string.Empty;

        switch (rune_type)
        {
            case RuneType.BRAVE:
                rune_name = Main.I.stringTable.dic[850010].text; break;
            case RuneType.DEFEND:
                rune_name = Main.I.stringTable.dic[850020].text; break;
            case RuneType.WISDOM:
                rune_name = Main.I.stringTable.dic[850030].text; break;
            case RuneType.KING:
                rune_name = Main.I.stringTable.dic[850040].text; break;
        }

        return rune_name;
    }

    public static string GetRuneEffectName(RuneEffectType rune_effect_type)
    {
        // Each effect type maps to its own string id in the consecutive block 1208 to 1229.
        // Unmatched types return the empty string, while a listed id missing from the table makes
        // the indexer throw.
        string rune_name = string.Empty;

        switch (rune_effect_type)
        {
            case RuneEffectType.ATK_UP:
                rune_name = Main.I.stringTable.dic[1208].text; break;
            case RuneEffectType.ATK_SPD:
                rune_name = Main.I.stringTable.dic[1209].text; break;
            case RuneEffectType.CRT_UP:
                rune_name = Main.I.stringTable.dic[1210].text; break;
            case RuneEffectType.CRT_RATE:
                rune_name = Main.I.stringTable.dic[1211].text; break;
            case RuneEffectType.HP_UP:
                rune_name = Main.I.stringTable.dic[1212].text; break;
            case RuneEffectType.HEAL:
                rune_name = Main.I.stringTable.dic[1213].text; break;
            case RuneEffectType.STUN_RES:
                rune_name = Main.I.stringTable.dic[1214].text; break;
            case RuneEffectType.BLEEDING_RES:
                rune_name = Main.I.stringTable.dic[1215].text; break;
            case RuneEffectType.ICE_RES:
                rune_name = Main.I.stringTable.dic[1216].text; break;
            case RuneEffectType.FIRE_RES:
                rune_name = Main.I.stringTable.dic[1217].text; break;
            case RuneEffectType.POISON_RES:
                rune_name = Main.I.stringTable.dic[1218].text; break;
            case RuneEffectType.LIGHTNING_RES:
                rune_name = Main.I.stringTable.dic[1219].text; break;
            case RuneEffectType.SKILL_UP:
                rune_name = Main.I.stringTable.dic[1220].text; break;
            case RuneEffectType.SKILL_COOL:
                rune_name = Main.I.stringTable.dic[1221].text; break;
            case RuneEffectType.STUN_UP:
                rune_name = Main.I.stringTable.dic[1222].text; break;
            case RuneEffectType.BLEEDING_UP:
                rune_name = Main.I.stringTable.dic[1223].text; break;
            case RuneEffectType.ICE_UP:
                rune_name = Main.I.stringTable.dic[1224].text; break;
            case RuneEffectType.FIRE_UP:
                rune_name = Main.I.stringTable.dic[1225].text; break;
            case RuneEffectType.POISON_UP:
                rune_name = Main.I.stringTable.dic[1226].text; break;
            case RuneEffectType.LIGHTNING_UP:
                rune_name = Main.I.stringTable.dic[1227].text; break;
            case RuneEffectType.DEF_UP:
                rune_name = Main.I.stringTable.dic[1228].text; break;
            case RuneEffectType.ALL_RES:
                rune_name = Main.I.stringTable.dic[1229].text; break;
        }

        return rune_name;
    }
}
