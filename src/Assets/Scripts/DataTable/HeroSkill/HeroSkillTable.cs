/*
 * Loads hero skill definitions from the PC_Skill XML resource into a dictionary keyed by skill id
 * and a list kept in file order. Init walks the XML nodes and starts a new SkillData at each ID
 * element. Every later recognised tag overwrites one property of that current record until the
 * next ID arrives. Integer columns are parsed with the current culture and decimal columns with
 * the invariant culture, and enum columns are cast from their integer values. A parse failure or
 * duplicate id is logged and rethrown, so callers get the exception rather than a false return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Globalization;

public class HeroSkillTable
{
	/// <summary>
	/// Has no constructor, so any column absent from a row keeps 0 or the enum's zero value.
	/// </summary>
	public class SkillData
	{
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

		/// <summary>
		/// Filled from the Type tag, while atkSubType below comes from the MainType tag.
		/// </summary>
		public AttackMainType atkMainType
		{
			get;
			internal set;
		}

		public AttackSubType atkSubType
		{
			get;
			internal set;
		}

		public SkillType skillType
		{
			get;
			internal set;
		}

		public float skillCount
		{
			get;
			internal set;
		}

		public float skillValue
		{
			get;
			internal set;
		}

		/// <summary>
		/// Filled from the TargetValue tag.
		/// </summary>
		public float skillDistance
		{
			get;
			internal set;
		}

		public float dotTime
		{
			get;
			internal set;
		}

		public float dotValue
		{
			get;
			internal set;
		}

		/// <summary>
		/// Filled from the StunCount tag.
		/// </summary>
		public float stunTime
		{
			get;
			internal set;
		}

		public float stunRate
		{
			get;
			internal set;
		}

		public KnockbackType knockbackType
		{
			get;
			internal set;
		}

		public HitEffect hitEffect
		{
			get;
			internal set;
		}

		public int height
		{
			get;
			internal set;
		}

		public int stunImmune
		{
			get;
			internal set;
		}

		public float coolDownTime
		{
			get;
			internal set;
		}

		/// <summary>
		/// Filled from LevelUpValue, while dotUpValue below comes from DotLevelUpValue.
		/// </summary>
		public float skillUpValue
		{
			get;
			internal set;
		}

		public float dotUpValue
		{
			get;
			internal set;
		}

		/// <summary>
		/// Fields print in an order that differs from both the declarations and the XML tags;
		/// skillDistance comes near the end.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			text = text + "id : " + this.id + "\n";
			text = text + "nameId : " + this.nameId + "\n";
			text = text + "descriptionId : " + this.descriptionId + "\n";
			text = text + "mainType : " + this.atkMainType + "\n";
			text = text + "subType : " + this.atkSubType + "\n";
			text = text + "skillType : " + this.skillType + "\n";
			text = text + "skillCount : " + this.skillCount + "\n";
			text = text + "skillValue : " + this.skillValue + "\n";
			text = text + "dotTime : " + this.dotTime + "\n";
			text = text + "dotValue : " + this.dotValue + "\n";
			text = text + "stunTime : " + this.stunTime + "\n";
			text = text + "stunRate : " + this.stunRate + "\n";
			text = text + "knockbackType : " + this.knockbackType + "\n";
			text = text + "hitEffect : " + this.hitEffect + "\n";
			text = text + "height : " + this.height + "\n";
			text = text + "stunImmune : " + this.stunImmune + "\n";
			text = text + "skillDistance : " + this.skillDistance + "\n";
			text = text + "coolDownTime : " + this.coolDownTime + "\n";
			text = text + "skillUpValue : " + this.skillUpValue + "\n";
			return text + "dotUpValue : " + this.dotUpValue + "\n";
		}
	}

	public Dictionary<int, HeroSkillTable.SkillData> dic = new Dictionary<int, HeroSkillTable.SkillData>();

	public List<HeroSkillTable.SkillData> list = new List<HeroSkillTable.SkillData>();

	private static Dictionary<string, int> tagIndexMap;

	public bool Init()
	{
		string xml = string.Empty;
		TextAsset textAsset = (TextAsset)Resources.Load("Xml/PC_Skill");
		if (textAsset == null)
		{
			return false;
		}
		xml = textAsset.text;
		if (xml.Length == 0)
		{
			return false;
		}
		this.dic.Clear();
		this.list.Clear();
		XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(xml));
		HeroSkillTable.SkillData skillData = null;
		while (xmlTextReader.Read())
		{
			string name = xmlTextReader.Name;
			try
			{
				if (name != null)
				{
					if (HeroSkillTable.tagIndexMap == null)
					{
						// Static and filled on the first named node, so it is shared by all
						// HeroSkillTable instances. Its twenty entries map tag names to the switch
						// cases below, and any name not listed is ignored.
						HeroSkillTable.tagIndexMap = new Dictionary<string, int>(20)
						{
							{
								"ID",
								0
							},
							{
								"SkillNameStringID",
								1
							},
							{
								"SkillDescriptionStringID",
								2
							},
							{
								"Type",
								3
							},
							{
								"MainType",
								4
							},
							{
								"SkillType",
								5
							},
							{
								"HitEffect",
								6
							},
							{
								"Height",
								7
							},
							{
								"DotTime",
								8
							},
							{
								"DotValue",
								9
							},
							{
								"DotLevelUpValue",
								10
							},
							{
								"StunCount",
								11
							},
							{
								"StunRate",
								12
							},
							{
								"Knockback",
								13
							},
							{
								"SkillCount",
								14
							},
							{
								"SkillValue",
								15
							},
							{
								"LevelUpValue",
								16
							},
							{
								"StunImmune",
								17
							},
							{
								"TargetValue",
								18
							},
							{
								"CoolDownTime",
								19
							}
						};
					}
					int tagIndex;
					if (HeroSkillTable.tagIndexMap.TryGetValue(name, out tagIndex))
					{
						switch (tagIndex)
						{
						// Only this case creates a record. Every other case writes into the one
						// created here, so a row's tags must come after its ID.
						case 0:
							skillData = new HeroSkillTable.SkillData();
							skillData.id = int.Parse(xmlTextReader.ReadString());
							this.dic.Add(skillData.id, skillData);
							this.list.Add(skillData);
							continue;
						case 1:
							skillData.nameId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 2:
							skillData.descriptionId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 3:
							// The enum casts do no range check: a value such as 7 is stored even
							// when the enum has no member 7.
							skillData.atkMainType = (AttackMainType)int.Parse(xmlTextReader.ReadString());
							continue;
						case 4:
							skillData.atkSubType = (AttackSubType)int.Parse(xmlTextReader.ReadString());
							continue;
						case 5:
							skillData.skillType = (SkillType)int.Parse(xmlTextReader.ReadString());
							continue;
						case 6:
							skillData.hitEffect = (HitEffect)int.Parse(xmlTextReader.ReadString());
							continue;
						case 7:
							skillData.height = int.Parse(xmlTextReader.ReadString());
							continue;
						case 8:
							// The invariant culture makes a value like 1.5 parse as one and a half
							// on every device locale, where a comma-decimal locale would otherwise
							// misread it.
							skillData.dotTime = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 9:
							skillData.dotValue = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 10:
							skillData.dotUpValue = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 11:
							skillData.stunTime = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 12:
							skillData.stunRate = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 13:
							skillData.knockbackType = (KnockbackType)int.Parse(xmlTextReader.ReadString());
							continue;
						case 14:
							skillData.skillCount = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 15:
							skillData.skillValue = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 16:
							skillData.skillUpValue = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 17:
							// Parsed as an integer, unlike the neighbouring float columns, so a
							// value written as 1.0 makes int.Parse throw.
							skillData.stunImmune = int.Parse(xmlTextReader.ReadString());
							continue;
						case 18:
							skillData.skillDistance = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 19:
							skillData.coolDownTime = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log("System.FormatException : " + skillData.id + " " + name + " - " + ex.ToString());
				throw;
			}
		}
		return true;
	}
}
