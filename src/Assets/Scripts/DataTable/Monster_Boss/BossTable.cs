/*
 * Loads boss monster definitions from the Boss_Monster XML resource into a dictionary keyed by id
 * and a list kept in file order. Init reads the XML one node at a time. An ID element starts a new
 * BossData, and each recognised tag after it sets a field of that record. The Atk and Armor
 * columns hold comma-separated numbers that are split into the fixed-size synastry arrays. A
 * missing or empty resource returns false before anything is cleared, while a bad value or
 * duplicate id is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Globalization;

public class BossTable
{
	/// <summary>
	/// Members count from 0, so COUNT has the value 21. That equals the number of named members and
	/// the length given to defSynastry.
	/// </summary>
	public enum Synastry
	{
		FLIGHT,
		MACHINE,
		SUMMONER,
		WILD_BEAST,
		TRAINER,
		PHYSICAL,
		MAGIC,
		SWORD,
		AXE,
		MACE,
		BOW,
		FIREARM,
		FIGHT,
		SPEAR,
		ENERGY,
		FIRE,
		ICE,
		LIGHTNING,
		POISON,
		BLEEDING,
		SUMMON,
		COUNT
	}

	public class BossData
	{
		/// <summary>
		/// Fixed at 5 entries, filled from the Atk column.
		/// </summary>
		public float[] atkSynastry;

		/// <summary>
		/// Fixed at 21 entries, filled from the Armor column.
		/// </summary>
		public float[] defSynastry;

		/// <summary>
		/// SkillID1 to SkillID3 fill indices 0 to 2, and a missing tag leaves its slot at 0.
		/// </summary>
		public int[] skillId;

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

		public int iconId
		{
			get;
			internal set;
		}

		public int bossNumber
		{
			get;
			internal set;
		}

		public float atkMin
		{
			get;
			internal set;
		}

		public float atkMax
		{
			get;
			internal set;
		}

		public float hp
		{
			get;
			internal set;
		}

		public int point
		{
			get;
			internal set;
		}

		public float upValue
		{
			get;
			internal set;
		}

		public BossData()
		{
			this.atkSynastry = new float[5];
			this.defSynastry = new float[21];
			this.skillId = new int[3];
		}

		public override string ToString()
		{
			string text = string.Empty;
			text = text + "id : " + this.id + "\n";
			text = text + "nameId : " + this.nameId + "\n";
			text = text + "iconId : " + this.iconId + "\n";
			text = text + "bossNumber : " + this.bossNumber + "\n";
			text = text + "atkMin : " + this.atkMin + "\n";
			text = text + "atkMax : " + this.atkMax + "\n";
			// Each array prints on one line, with values joined by ", " and the newline added
			// after the last value.
			text += "atkSynastry : ";
			for (int i = 0; i < this.atkSynastry.Length; i++)
			{
				text += this.atkSynastry[i];
				if (i < this.atkSynastry.Length - 1)
				{
					text += ", ";
				}
				else
				{
					text += "\n";
				}
			}
			text += "defSynastry : ";
			for (int j = 0; j < this.defSynastry.Length; j++)
			{
				text += this.defSynastry[j];
				if (j < this.defSynastry.Length - 1)
				{
					text += ", ";
				}
				else
				{
					text += "\n";
				}
			}
			text = text + "hp : " + this.hp + "\n";
			for (int k = 0; k < this.skillId.Length; k++)
			{
				// Skill labels count from 1 while the array indices count from 0.
				text = text + "skillId" + (k + 1) + ": " + this.skillId[k] + "\n";
			}
			text = text + "point : " + this.point + "\n";
			return text + "upValue : " + this.upValue + "\n";
		}
	}

	public Dictionary<int, BossTable.BossData> dic = new Dictionary<int, BossTable.BossData>();

	public List<BossTable.BossData> list = new List<BossTable.BossData>();

	private static Dictionary<string, int> tagIndexMap;

	public bool Init()
	{
		string xml = string.Empty;
		TextAsset textAsset = (TextAsset)Resources.Load("Xml/Boss_Monster");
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
		BossTable.BossData bossData = null;
		while (xmlTextReader.Read())
		{
			string name = xmlTextReader.Name;
			try
			{
				if (name != null)
				{
					if (BossTable.tagIndexMap == null)
					{
						// Static map built on first use and shared by all instances. Tag names not
						// listed are skipped.
						BossTable.tagIndexMap = new Dictionary<string, int>(14)
						{
							{
								"ID",
								0
							},
							{
								"StringID",
								1
							},
							{
								"Icon",
								2
							},
							{
								"Boss",
								3
							},
							{
								"AttackMin",
								4
							},
							{
								"AttackMax",
								5
							},
							{
								"Atk",
								6
							},
							{
								"Armor",
								7
							},
							{
								"Hp",
								8
							},
							{
								"SkillID1",
								9
							},
							{
								"SkillID2",
								10
							},
							{
								"SkillID3",
								11
							},
							{
								"Point",
								12
							},
							{
								"UpValue",
								13
							}
						};
					}
					int tagIndex;
					if (BossTable.tagIndexMap.TryGetValue(name, out tagIndex))
					{
						switch (tagIndex)
						{
						case 0:
							bossData = new BossTable.BossData();
							bossData.id = int.Parse(xmlTextReader.ReadString());
							this.dic.Add(bossData.id, bossData);
							this.list.Add(bossData);
							continue;
						case 1:
							bossData.nameId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 2:
							bossData.iconId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 3:
							bossData.bossNumber = int.Parse(xmlTextReader.ReadString());
							continue;
						case 4:
							bossData.atkMin = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 5:
							bossData.atkMax = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 6:
						{
							// Values are assigned by position: "1.2,0.8" gives atkSynastry {1.2,
							// 0.8, 0, 0, 0}. More than five values throws
							// IndexOutOfRangeException. An empty text splits into one empty
							// string, which float.Parse rejects with a FormatException.
							string[] array = xmlTextReader.ReadString().Split(new char[]
							{
								','
							});
							for (int i = 0; i < array.Length; i++)
							{
								bossData.atkSynastry[i] = float.Parse(array[i], CultureInfo.InvariantCulture);
							}
							continue;
						}
						case 7:
						{
							// Same positional fill for the 21 defence values. More than 21 values
							// throws, and fewer leave the remaining entries at 0.
							string[] array2 = xmlTextReader.ReadString().Split(new char[]
							{
								','
							});
							for (int j = 0; j < array2.Length; j++)
							{
								bossData.defSynastry[j] = float.Parse(array2[j], CultureInfo.InvariantCulture);
							}
							continue;
						}
						case 8:
							bossData.hp = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						case 9:
							bossData.skillId[0] = int.Parse(xmlTextReader.ReadString());
							continue;
						case 10:
							bossData.skillId[1] = int.Parse(xmlTextReader.ReadString());
							continue;
						case 11:
							bossData.skillId[2] = int.Parse(xmlTextReader.ReadString());
							continue;
						case 12:
							bossData.point = int.Parse(xmlTextReader.ReadString());
							continue;
						case 13:
							// Like the other decimal columns, this is parsed with the invariant
							// culture, so "1.5" reads the same on every locale.
							bossData.upValue = float.Parse(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
							continue;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log("System.FormatException : " + bossData.id + " " + name + " - " + ex.ToString());
				throw;
			}
		}
		return true;
	}
}
