/*
 * Loads the arena reward rows from the XML resource Xml/ArenaReward into a dictionary keyed by
 * Rank and into a list in file order. Init reads the XML node by node, and each element name picks
 * which field of the current row to fill. A Rank element starts a new row, and only rows whose
 * Show value is 1 are kept. Call Init before reading dic or list. It returns false when the
 * resource is missing or empty, and it logs and then rethrows any parse error.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class ArenaRewardTable
{
    public class RewardData
    {
        public int	           rank { get; internal set; }
		public int	           rankEnd { get; internal set; }
		public int	           show { get; internal set; }
		public int	           diamond { get; internal set; }
		public int	           gold { get; internal set; }
		/// <summary>
		/// The XML elements ExpPotion1, ExpPotion2 and ExpPotion3 fill indices 0, 1 and 2.
		/// </summary>
		public int[]	       expPotion = new int[3];
		public int	           highRankValue { get; internal set; }
		public int	           highRankDiamond { get; internal set; }
		public int	           sectionDiamond { get; internal set; }
        public override string ToString()
        {
            string text = string.Empty;
            text += "rank : " + rank + "\n";
            text += "rankEnd : " + rankEnd + "\n";
            text += "show : " + show + "\n";
            text += "diamond : " + diamond + "\n";
            text += "expPotion0 : " + expPotion[0] + "\n";
            text += "expPotion1 : " + expPotion[1] + "\n";
            text += "expPotion2 : " + expPotion[2] + "\n";
            text += "highRankValue : " + highRankValue + "\n";
            text += "highRankDiamond : " + highRankDiamond + "\n";
            text += "sectionDiamond : " + sectionDiamond + "\n";
            return text;
        }
    }

	public  Dictionary<int,RewardData> dic = new Dictionary<int,RewardData>();
	public List<RewardData> list = new List<RewardData>();

    public bool	 Init() 
    {
        string	text	= string.Empty;

        UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Xml/ArenaReward");
        if(textAsset == null)
        {
            return false;
        }

        text = textAsset.text;
        if(text.Length == 0) 
        {
            return false;
        }

        // Clearing first lets Init run again to reload the table without duplicate-key errors.
        dic.Clear();
        list.Clear();
        
        RewardData	obj	= null;

        XmlTextReader reader = new XmlTextReader(new StringReader(text));
        // With no resolver, the reader does not fetch external resources that the XML refers to.
        reader.XmlResolver = null;
        while(reader.Read())
        {
            string	name	= reader.Name;

            try
            {
                switch(name)
                {
				case "Rank":            obj = new RewardData();	obj.rank=int.Parse(reader.ReadString());break;
				case "RankEnd":         obj.rankEnd=int.Parse(reader.ReadString());break;
				// The row is stored when Show is read, so Rank must come before Show. Fields that
				// come after Show still reach the stored row because it is the same object. For
				// example, <Rank>1</Rank><RankEnd>10</RankEnd><Show>1</Show> makes dic[1] a row
				// with rankEnd 10. A row with Show 0 is dropped when the next Rank arrives. Two
				// shown rows with the same Rank make dic.Add throw.
				case "Show":            obj.show=int.Parse(reader.ReadString()); if(obj.show == 1){dic.Add(obj.rank,obj);list.Add(obj);} break;
				case "Diamond":         obj.diamond=int.Parse(reader.ReadString());break;
				case "Gold":            obj.gold=int.Parse(reader.ReadString());break;
				case "ExpPotion1":      obj.expPotion[0]=int.Parse(reader.ReadString());break;
				case "ExpPotion2":      obj.expPotion[1]=int.Parse(reader.ReadString());break;
				case "ExpPotion3":      obj.expPotion[2]=int.Parse(reader.ReadString());break;
				case "HighRankValue":   obj.highRankValue=int.Parse(reader.ReadString());break;
				case "HighRankDia":     obj.highRankDiamond=int.Parse(reader.ReadString());break;
				case "SumDia":          obj.sectionDiamond=int.Parse(reader.ReadString());break;
                }
            }
            catch(System.Exception e)
            {
                UnityEngine.Debug.Log("System.FormatException : " + obj.rank + " " + name + " - " + e.ToString());
                throw;
            }
        }
        return true;
    }
}
