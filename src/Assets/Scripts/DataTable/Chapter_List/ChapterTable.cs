/*
 * Loads the chapter table from the Chapter_List XML resource into a dictionary keyed by chapter id
 * and a list kept in file order. Callers read both through the public fields once Init has filled
 * them. Init walks the XML node by node. An ID element starts a new ChapterData, and the StringID,
 * Type and Open elements after it write into that most recent record. GetIndex then maps an id
 * back to its position in the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class ChapterTable
{
	public class ChapterData
	{
		public List<int> stageList;

		public int number
		{
			get;
			internal set;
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

		public ChapterType type
		{
			get;
			internal set;
		}

		public int open
		{
			get;
			internal set;
		}

		public ChapterData()
		{
			this.stageList = new List<int>();
		}

		public override string ToString()
		{
			string text = string.Empty;
			text = text + "number : " + this.number + "\n";
			text = text + "id : " + this.id + "\n";
			text = text + "nameId : " + this.nameId + "\n";
			text = text + "type : " + this.type + "\n";
			text = text + "open : " + this.open + "\n";
			// Stage lines are labelled from 0, matching their index in stageList.
			for (int i = 0; i < this.stageList.Count; i++)
			{
				text = text + "stage" + i + " : " + this.stageList[i] + "\n";
			}
			return text;
		}
	}

	public Dictionary<int, ChapterTable.ChapterData> dic = new Dictionary<int, ChapterTable.ChapterData>();

	public List<ChapterTable.ChapterData> list = new List<ChapterTable.ChapterData>();

	/// <summary>
	/// Static and built on the first named node, so one map is shared by every ChapterTable
	/// instance. Element names not in it fall through the switch and are ignored.
	/// </summary>
	private static Dictionary<string, int> tagIndexMap;

	public bool Init()
	{
		string xml = string.Empty;
		TextAsset textAsset = (TextAsset)Resources.Load("Xml/Chapter_List");
		if (textAsset == null)
		{
			return false;
		}
		xml = textAsset.text;
		if (xml.Length == 0)
		{
			return false;
		}
		// Cleared only after both resource checks pass, so a false return leaves earlier data in
		// place. A second successful call rebuilds the collections rather than appending to them.
		this.dic.Clear();
		this.list.Clear();
		XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(xml));
		ChapterTable.ChapterData chapterData = null;
		while (xmlTextReader.Read())
		{
			string name = xmlTextReader.Name;
			try
			{
				if (name != null)
				{
					if (ChapterTable.tagIndexMap == null)
					{
						ChapterTable.tagIndexMap = new Dictionary<string, int>(4)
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
								"Type",
								2
							},
							{
								"Open",
								3
							}
						};
					}
					int tagIndex;
					if (ChapterTable.tagIndexMap.TryGetValue(name, out tagIndex))
					{
						switch (tagIndex)
						{
						case 0:
							chapterData = new ChapterTable.ChapterData();
							// Computed before the Add, so entries pair up. List counts 0 and 1
							// give number 1, counts 2 and 3 give number 2, and so on.
							chapterData.number = this.list.Count / 2 + 1;
							chapterData.id = int.Parse(xmlTextReader.ReadString());
							// A repeated ID makes Add throw; the catch below logs the exception
							// and rethrows it.
							this.dic.Add(chapterData.id, chapterData);
							this.list.Add(chapterData);
							continue;
						case 1:
							chapterData.nameId = int.Parse(xmlTextReader.ReadString());
							continue;
						case 2:
							chapterData.type = (ChapterType)int.Parse(xmlTextReader.ReadString());
							continue;
						case 3:
							chapterData.open = int.Parse(xmlTextReader.ReadString());
							continue;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log("System.FormatException : " + chapterData.id + " " + name + " - " + ex.ToString());
				throw;
			}
		}
		return true;
	}

	/// <summary>
	/// Linear scan over the list in file order. Returns -1 when no chapter has the id.
	/// </summary>
	public int GetIndex(int chapter_id)
	{
		for (int i = 0; i < this.list.Count; i++)
		{
			if (this.list[i].id == chapter_id)
			{
				return i;
			}
		}
		return -1;
	}
}
