/*
 * Loads monster skill definitions from the Xml/Monster_Skill text resource into SkillData records,
 * kept both in dic by id and in list in file order. Init walks the XML with a forward-only reader.
 * Each ID element starts a new record, and every later recognised element writes one field of that
 * latest record, so an ID must come before its fields. Numbers are parsed as they are read and
 * enum values are cast straight from integers. A parse failure or a duplicate id is logged with
 * the record id and element name, then rethrown to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

public class MonsterSkillTable
{
    /// <summary>
    /// One row of the skill table. The setters are internal, so only code in the same assembly,
    /// such as Init, assigns them. A field whose element is absent from a row keeps its default of
    /// 0.
    /// </summary>
    public class SkillData
    {
        public int id { get; internal set; }
        public int nameId { get; internal set; }
        public AttackMainType atkMainType { get; internal set; }
        public AttackSubType atkSubType { get; internal set; }
        public SkillType skillType { get; internal set; }

        public float skillCount { get; internal set; }
        public float skillValue { get; internal set; }
        public float skillDistance { get; internal set; }
        public float dotTime { get; internal set; }
        public float dotValue { get; internal set; }
        public float stunTime { get; internal set; }
        public float stunRate { get; internal set; }
        public KnockbackType knockbackType { get; internal set; }
        public HitEffect hitEffect { get; internal set; }
        public int height { get; internal set; }

        public int stunImmune { get; internal set; }

        public float coolDownTime { get; internal set; }
        public float blockLimitTime { get; internal set; }

        public float skillUpValue { get; internal set; }
        public float dotUpValue { get; internal set; }
        public float childHp { get; internal set; }
        public int childCount { get; internal set; }

        /// <summary>
        /// Builds a multi-line "name : value" dump of every field for logging. The printed order
        /// differs from the declaration order; for example, skillDistance comes near the end.
        /// </summary>
        public override string ToString()
        {
            string strText = string.Empty;
            strText += "id : " + id + "\n";
            strText += "nameId : " + nameId + "\n";
            strText += "mainType : " + atkMainType.ToString() + "\n";
            strText += "subType : " + atkSubType.ToString() + "\n";
            strText += "skillType : " + skillType.ToString() + "\n";
            strText += "skillCount : " + skillCount.ToString() + "\n";
            strText += "skillValue : " + skillValue.ToString() + "\n";
            strText += "dotTime : " + dotTime.ToString() + "\n";
            strText += "dotValue : " + dotValue.ToString() + "\n";
            strText += "stunTime : " + stunTime + "\n";
            strText += "stunRate : " + stunRate + "\n";
            strText += "knockbackType : " + knockbackType + "\n";
            strText += "hitEffect : " + hitEffect + "\n";
            strText += "height : " + height + "\n";
            strText += "stunImmune : " + stunImmune + "\n";
            strText += "skillDistance : " + skillDistance + "\n";           
            strText += "blockLimitTime : " + blockLimitTime + "\n";            
            strText += "coolDownTime : " + coolDownTime + "\n";
            strText += "skillUpValue : " + skillUpValue + "\n";
            strText += "dotUpValue : " + dotUpValue + "\n";
            strText += "childHp : " + childHp + "\n";
            strText += "childCount : " + childCount + "\n";

            return strText;
        }
    }

    /// <summary>
    /// Both collections hold the same SkillData instances: dic gives lookup by id, and list keeps
    /// the order the rows appear in the file.
    /// </summary>
    public Dictionary<int, SkillData> dic = new Dictionary<int, SkillData>();
    public List<SkillData> list = new List<SkillData>();

    public MonsterSkillTable()
    {
    }
    /// <summary>
    /// Returns false without touching dic or list when the resource is missing or its text is
    /// empty, so earlier contents survive. Once parsing starts, both collections are cleared and a
    /// bad value throws instead of returning false. That can leave them holding only the rows read
    /// before the failure.
    /// </summary>
    public bool Init()
    {
        string strText = string.Empty;

        TextAsset textAsset = (TextAsset)Resources.Load("Xml/Monster_Skill");

        if (textAsset == null)
            return false;

        strText = textAsset.text;

        if (strText.Length == 0)
            return false;

        dic.Clear();
        list.Clear();

        // Holds the record being filled. It stays null until the first ID element, so a field
        // element met before any ID has no record to go into.
        SkillData data = null;

        XmlTextReader reader = new XmlTextReader(new StringReader(strText));

        // Any node whose name matches no case in the switch is skipped.
        while (reader.Read())
        {
            string nameNode = reader.Name;

            try
            {
                switch (nameNode)
                {
                    // An ID element opens a new record and registers it at once, and later
                    // elements fill it in place. For example, ID 101 followed by SkillNameStringID
                    // 7 gives dic[101].nameId == 7. A repeated id makes Dictionary.Add throw
                    // ArgumentException, which the catch below logs and rethrows.
                    case "ID":
                        data = new SkillData();
                        data.id = int.Parse(reader.ReadString());
                        dic.Add(data.id, data);
                        list.Add(data);
                        break;
                    case "SkillNameStringID":
                        data.nameId = int.Parse(reader.ReadString());
                        break;
                    case "Type":
                        // The Type element feeds atkMainType and MainType feeds atkSubType. The
                        // cast does no range check, so an integer with no named enum member is
                        // stored as is.
                        data.atkMainType = (AttackMainType)int.Parse(reader.ReadString());
                        break;
                    case "MainType":
                        data.atkSubType = (AttackSubType)int.Parse(reader.ReadString());
                        break;
                    case "SkillType":
                        data.skillType = (SkillType)int.Parse(reader.ReadString());
                        break;
                    case "HitEffect":
                        data.hitEffect = (HitEffect)int.Parse(reader.ReadString());
                        break;
                    case "Height":
                        data.height = int.Parse(reader.ReadString());
                        break;
                    case "DotTime":
                        // Floats are parsed with the invariant culture, so a value such as 0.5
                        // reads the same under any device locale. The int fields use int.Parse
                        // with the current culture.
                        data.dotTime = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "DotValue":
                        data.dotValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "DotLevelUpValue":
                        data.dotUpValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "StunCount":
                        // The StunCount element is stored as stunTime.
                        data.stunTime = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "StunRate":
                        data.stunRate = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "Knockback":
                        data.knockbackType = (KnockbackType)int.Parse(reader.ReadString());
                        break;
                    case "SkillCount":
                        data.skillCount = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "SkillValue":
                        data.skillValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "LevelUpValue":
                        data.skillUpValue = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "StunImmune":
                        data.stunImmune = int.Parse(reader.ReadString());
                        break;
                    case "TargetValue":
                        // TargetValue is stored as skillDistance, and TimeLimit further down as
                        // blockLimitTime.
                        data.skillDistance = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "CoolDownTime":
                        data.coolDownTime = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "TimeLimit":
                        data.blockLimitTime = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "ChildHP":
                        data.childHp = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
                        break;
                    case "ChildCount":
                        data.childCount = int.Parse(reader.ReadString());
                        break;
                }
            }
            catch (System.Exception e)
            {
                // data.id names the record that was being filled. The bare throw rethrows the
                // original exception with its stack trace, so the caller of Init sees the failure.
                Debug.Log("System.FormatException : " + data.id + " " + nameNode + " - " + e);
                throw;
            }
        }

        return true;
    }
}
