/*
 * Loads stage-section rows from an XML text asset in Resources into two collections that share the
 * same objects: a dictionary keyed by section id and a list in file order. Init streams the
 * document element by element. A Section element opens a new SectionData, and every later
 * recognised element fills that same record until the next Section, so field elements must follow
 * their Section. Each SectionData carries five ObjectData slots filled from the numbered ID, Level
 * and Rate elements. Init must run before dic or list are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Globalization;

public class StageSectionTable
{
    /// <summary>
    /// Holds the same SectionData objects as list, keyed by id. A repeated id makes Init throw when
    /// dic.Add rejects it.
    /// </summary>
    public Dictionary<int, SectionData> dic = new Dictionary<int, SectionData>();
    /// <summary>
    /// Keeps sections in the order their Section elements appear in the XML.
    /// </summary>
    public List<SectionData> list = new List<SectionData>();

    /// <summary>
    /// Read from the SectionType element as a raw integer. The enum cast accepts any int, so a
    /// value outside 0 to 2 is stored without a named member.
    /// </summary>
    public enum SectionType
    {
        NORMAL      = 0,
        MINI_BOSS   = 1,
        BOSS        = 2,
    }

    /// <summary>
    /// One object entry of a section, holding the id, level and rate parsed from an IDn, Leveln and
    /// Raten element triple.
    /// </summary>
    public class ObjectData
    {
        public int   id     { get; internal set; }
        public int   level  { get; internal set; }
        public float rate   { get; internal set; }

        public override string ToString()
        {
            string str = string.Empty;
            return str + "id : "    + id    + "\n"
                    + "level : "    + level + "\n"
                    + "rate : "     + rate  + "\n";
        }
    }

    public class SectionData
    {
        /// <summary>
        /// Fills all five slots up front so Init can assign objectData[i] fields directly. Slots
        /// whose elements are absent keep id 0, level 0 and rate 0.
        /// </summary>
        public SectionData()
        {
            for (int i = 0; i < objectData.Length; ++i)
            {
                objectData[i] = new ObjectData();
            }
        }

        public int          id              { get; internal set; }
        public float        range           { get; internal set; }
        public float        interval        { get; internal set; }
        public SectionType  type            { get; internal set; }
        public int          minCount        { get; internal set; }
        public int          maxCount        { get; internal set; }
        /// <summary>
        /// Fixed at five entries, matching the suffixes 1 to 5 that Init maps to indexes 0 to 4.
        /// </summary>
        public ObjectData[] objectData      = new ObjectData[5];

        /// <summary>
        /// Returns the section fields followed by the dump of every object slot, one name and value
        /// per line.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            
            str += "id : "          + id        + "\n"
                    + "range : "    + range     + "\n"
                    + "interval : " + interval  + "\n"
                    + "type : "     + type      + "\n"
                    + "minCount : " + minCount  + "\n"
                    + "maxCount : " + maxCount  + "\n";

            for (int i = 0; i < objectData.Length; ++i)
            {
                str += objectData[i].ToString();
            }

            return str;
        }
    }

    /// <summary>
    /// Returns false only when the asset at path is missing or its text is empty. Otherwise it
    /// clears both collections, parses, and returns true, or throws on malformed content.
    /// </summary>
    public bool Init(string path)
    {
        string xml = string.Empty;
        TextAsset textAsset = Resources.Load(path) as TextAsset;

        if (textAsset == null)
        {
            return false;
        }

        xml = textAsset.text;
        
        if (xml.Length == 0)
        {
            return false;
        }

        // Clearing first lets Init be called again to reload without keeping old sections or
        // tripping dic.Add on ids already present.
        dic.Clear();
        list.Clear();

        SectionData data = null;

        // Each Read advances one node. ReadString returns the element's text and leaves the reader
        // on its end tag, so the next Read moves past that tag and it never reaches the switch.
        XmlTextReader reader = new XmlTextReader(new StringReader(xml));

        while (reader.Read())
        {
            // Element names not listed in the switch, such as the root, fall through and are
            // skipped.
            string type = reader.Name;

            try
            {
                switch (type)
                {
                    case "Section" :
                    {
                        // Starts a new record. data stays pointed at it until the next Section
                        // element, so the following field elements all land in this section.
                        data    = new SectionData();
                        data.id = int.Parse(reader.ReadString());
                        dic.Add(data.id, data);
                        list.Add(data);
                    }
                    break;

                    case "SectionRange" :
                    {
                        // Floats are parsed with the invariant culture so a value such as 0.5
                        // reads the same on devices whose locale uses a comma decimal separator.
                        // The int parses use the current culture.
                        data.range  = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "Interval" :
                    {
                        data.interval  = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "SectionType" :
                    {
                        data.type  = (SectionType)int.Parse(reader.ReadString());
                    }
                    break;

                    case "Min" :
                    {
                        data.minCount   = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Max" :
                    {
                        data.maxCount   = int.Parse(reader.ReadString());
                    }
                    break;

                    // IDn, Leveln and Raten map to objectData[n - 1]; for example, Rate3 writes
                    // objectData[2].rate.
                    case "ID1" :
                    {
                        data.objectData[0].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Level1" :
                    {
                        data.objectData[0].level = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Rate1" :
                    {
                        data.objectData[0].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "ID2" :
                    {
                        data.objectData[1].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Level2" :
                    {
                        data.objectData[1].level = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Rate2" :
                    {
                        data.objectData[1].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "ID3" :
                    {
                        data.objectData[2].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Level3" :
                    {
                        data.objectData[2].level = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Rate3" :
                    {
                        data.objectData[2].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "ID4" :
                    {
                        data.objectData[3].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Level4" :
                    {
                        data.objectData[3].level = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Rate4" :
                    {
                        data.objectData[3].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;

                    case "ID5" :
                    {
                        data.objectData[4].id = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Level5" :
                    {
                        data.objectData[4].level = int.Parse(reader.ReadString());
                    }
                    break;

                    case "Rate5" :
                    {
                        data.objectData[4].rate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                // Logs the section id, the element name and the exception, then rethrows so the
                // caller sees the original failure, such as a FormatException from an unparsable
                // value or an ArgumentException from a repeated Section id.
                Debug.Log("System.FormatException : " + data.id + " " + type + " - " + e.ToString());
                throw;
            }
        }

        return true;
    }
}
