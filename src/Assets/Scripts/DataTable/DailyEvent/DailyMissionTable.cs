/*
 * Loads daily mission definitions from the DailyEvent XML resource into a dictionary keyed by id
 * and a list kept in file order. Init reads the XML as a stream of nodes. A DailyEventID element
 * creates a new DailyMissionData and registers it in both collections, and each recognised tag
 * after it sets one field of that record. Both collections are cleared only once the resource is
 * found and non-empty, so a repeated Init replaces the earlier contents. A missing or empty
 * resource returns false and leaves them untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class DailyMissionTable
{
	public class DailyMissionData
	{
		/// <summary>
		/// Both arrays have two slots. Reward1ID and Reward1Value fill index 0, Reward2ID and
		/// Reward2Value fill index 1, and a slot whose tag is absent stays 0.
		/// </summary>
		public int[] itemId;

		public int[] itemValue;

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
		/// Has no tag of its own; Init sets it by casting the id, so the id doubles as the mission
		/// type.
		/// </summary>
		public DailyMissionType missionType
		{
			get;
			internal set;
		}

		public int missionValue
		{
			get;
			internal set;
		}

		public int exp
		{
			get;
			internal set;
		}

		public int gold
		{
			get;
			internal set;
		}

		public int diamond
		{
			get;
			internal set;
		}

		/// <summary>
		/// Filled from the RewardStamina tag.
		/// </summary>
		public int meat
		{
			get;
			internal set;
		}

		public DailyMissionData()
		{
			this.itemId = new int[2];
			this.itemValue = new int[2];
		}

		public override string ToString()
		{
			// Prints every field except missionType, which Init derives from the id.
			string text = string.Empty;
			text = text + "id : " + this.id + "\n";
			text = text + "nameId : " + this.nameId + "\n";
			text = text + "descriptionId : " + this.descriptionId + "\n";
			text = text + "missionValue : " + this.missionValue + "\n";
			text = text + "exp : " + this.exp + "\n";
			text = text + "gold : " + this.gold + "\n";
			text = text + "diamond : " + this.diamond + "\n";
			text = text + "meat : " + this.meat + "\n";
			text = text + "item1Id : " + this.itemId[0] + "\n";
			text = text + "item1Value : " + this.itemValue[0] + "\n";
			text = text + "item2Id : " + this.itemId[1] + "\n";
			return text + "item2Value : " + this.itemValue[1] + "\n";
		}
	}

	public Dictionary<int, DailyMissionTable.DailyMissionData> dic = new Dictionary<int, DailyMissionTable.DailyMissionData>();

	public List<DailyMissionTable.DailyMissionData> list = new List<DailyMissionTable.DailyMissionData>();

	private static Dictionary<string, int> tagIndexMap;

	public bool Init()
	{
		string xml = string.Empty;
		TextAsset textAsset = (TextAsset)Resources.Load("Xml/DailyEvent");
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
		DailyMissionTable.DailyMissionData dailyMissionData = null;
		while (xmlTextReader.Read())
		{
			string name = xmlTextReader.Name;
			try
			{
				if (name != null)
				{
					if (DailyMissionTable.tagIndexMap == null)
					{
						// Built on the first named node and kept in a static, so every instance
						// shares the same twelve entries. Element names missing from it are
						// skipped.
						DailyMissionTable.tagIndexMap = new Dictionary<string, int>(12)
						{
							{
								"DailyEventID",
								0
							},
							{
								"NameStringID",
								1
							},
							{
								"DescriptionStringID",
								2
							},
							{
								"DailyEventValue",
								3
							},
							{
								"RewardExp",
								4
							},
							{
								"RewardGold",
								5
							},
							{
								"RewardDiamond",
								6
							},
							{
								"RewardStamina",
								7
							},
							{
								"Reward1ID",
								8
							},
							{
								"Reward1Value",
								9
							},
							{
								"Reward2ID",
								10
							},
							{
								"Reward2Value",
								11
							}
						};
					}
					int tagIndex;
					if (DailyMissionTable.tagIndexMap.TryGetValue(name, out tagIndex))
					{
						switch (tagIndex)
						{
						case 0:
							dailyMissionData = new DailyMissionTable.DailyMissionData();
							dailyMissionData.id = int.Parse(xmlTextReader.ReadString());
							// The enum value is the numeric id, for example DailyEventID 3 gives
							// (DailyMissionType)3. The cast does no range check, so an id with no
							// named member still loads.
							dailyMissionData.missionType = (DailyMissionType)dailyMissionData.id;
							// Add throws on a duplicate id. The exception reaches the catch below,
							// is logged and rethrown, and Init ends without returning true.
							this.dic.Add(dailyMissionData.id, dailyMissionData);
							this.list.Add(dailyMissionData);
							continue;
						case 1:
							dailyMissionData.nameId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 2:
							dailyMissionData.descriptionId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 3:
							dailyMissionData.missionValue = int.Parse(xmlTextReader.ReadString());
							continue;
						case 4:
							dailyMissionData.exp = int.Parse(xmlTextReader.ReadString());
							continue;
						case 5:
							dailyMissionData.gold = int.Parse(xmlTextReader.ReadString());
							continue;
						case 6:
							dailyMissionData.diamond = int.Parse(xmlTextReader.ReadString());
							continue;
						case 7:
							dailyMissionData.meat = int.Parse(xmlTextReader.ReadString());
							continue;
						case 8:
							dailyMissionData.itemId[0] = int.Parse(xmlTextReader.ReadString());
							continue;
						case 9:
							dailyMissionData.itemValue[0] = int.Parse(xmlTextReader.ReadString());
							continue;
						case 10:
							dailyMissionData.itemId[1] = int.Parse(xmlTextReader.ReadString());
							continue;
						case 11:
							dailyMissionData.itemValue[1] = int.Parse(xmlTextReader.ReadString());
							continue;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The log text starts with the same prefix whatever the exception type. The bare
				// throw passes the original exception and its stack on to the caller.
				Debug.Log("System.FormatException : " + dailyMissionData.id + " " + name + " - " + ex.ToString());
				throw;
			}
		}
		return true;
	}
}
