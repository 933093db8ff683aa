/*
 * Loads rows of up to sixteen numeric values from the XML resource Xml/Base_Value, keyed by ID in
 * a dictionary and also kept in a list in file order. Init walks the XML element by element. An ID
 * element starts a new row and registers it at once, and each following ValueN element stores its
 * parsed float in slot N of that row. Every slot is a ProtectFloat created when the row is built,
 * so parsing only assigns its value. Init returns false when the resource is missing or empty, and
 * it logs and then rethrows any parse error or duplicate-ID error.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

public class BaseValueTable
{
#region enum Type
    /// <summary>
    /// Every member has an explicit number, so adding members never shifts the others. The numbers
    /// are grouped by hundreds: hire in the 100s, rune in the 200s, stage in the 300s and
    /// calculation in the 400s.
    /// </summary>
    public enum Type
    {
        NONE = 0,

        // hire
        HIRE_CONTRACT = 100,
        HIRE_PRICE = 101,
        EVOLUTION_CONTRACT = 102,
        EVOLUTION_PRICE = 103,
        HERO_CONTRACT = 104,

        // rune
        RUNE_EQUIP_LEVEL = 200,
        RUNE_COMBINE_PIECE = 201,
        RUNE_PIECE_SELL_PRICE = 202,
        RUNE_COMBINE_PRICE = 203,
        RUNE_NORMAL_SELL_PRICE = 204,
        RUNE_MAGIC_SELL_PRICE = 205,
        RUNE_RARE_SELL_PRICE = 206,
        RUNE_HERO_SELL_PRICE = 207,
        RUNE_LEGEND_SELL_PRICE = 208,
        RUNE_NORMAL_UNEQUIP_PRICE = 209,
        RUNE_MAGIC_UNEQUIP_PRICE = 210,
        RUNE_RARE_UNEQUIP_PRICE = 211,
        RUNE_HERO_UNEQUIP_PRICE = 212,
        RUNE_LEGEND_UNEQUIP_PRICE = 213,
        RUNE_NORMAL_ENHANCE_RATE = 214,
        RUNE_MAGIC_ENHANCE_RATE = 215,
        RUNE_RARE_ENHANCE_RATE = 216,
        RUNE_HERO_ENHANCE_RATE = 217,
        RUNE_LEGEND_ENHANCE_RATE = 218,
        RUNE_NORMAL_ENHANCE_GOLD_PRICE = 219,
        RUNE_MAGIC_ENHANCE_GOLD_PRICE = 220,
        RUNE_RARE_ENHANCE_GOLD_PRICE = 221,
        RUNE_HERO_ENHANCE_GOLD_PRICE = 222,
        RUNE_LEGEND_ENHANCE_GOLD_PRICE = 223,
        RUNE_NORMAL_ENHANCE_DIAMOND_PRICE = 224,
        RUNE_MAGIC_ENHANCE_DIAMOND_PRICE = 225,
        RUNE_RARE_ENHANCE_DIAMOND_PRICE = 226,
        RUNE_HERO_ENHANCE_DIAMOND_PRICE = 227,
        RUNE_LEGEND_ENHANCE_DIAMOND_PRICE = 228,

        // stage
        MEAT_CHARGE_PRICE = 300,
        MEAT_CHARGE_COUNT = 301,
        SWEEP_CHARGE_PRICE = 302,
        SWEEP_CHARGE_COUNT = 303,

        // Calc
        ATK_SPEED_VALUE = 400,
        SKILL_ATK_DIVISION_TIME = 401,
        STUN_RESISTANCE_VALUE = 402,

        ELITE_STAGE_PLAY_MAX_COUNT = 600,
        INIT_PLAY_COUNT_PRICE = 601,
        HP_POTION_VALUE = 700,
        MEAT_BASE_MAX_COUNT = 701,
        LEVELUP_MEAT_BONUS_COUNT = 702,

        RUNE_ENHANCE_VALUE = 5000,
    }
#endregion

    public class BaseValueData
    {
        /// <summary>
        /// Sixteen slots, matching the Value0 to Value15 elements that Init reads.
        /// </summary>
        public ProtectFloat[] value = new ProtectFloat[16];

        public BaseValueData()
        {
            // Each slot gets its own key, from bv.bvd.val00 to bv.bvd.val15, through the two-digit
            // format "00".
            for( int i = 0 ; i < value.Length ; i++ )
                value[i] = new ProtectFloat( "bv.bvd.val" + i.ToString("00") );
        }

        public int id { get; internal set; }

        public override string ToString()
        {
            string text = string.Empty;
            text = "id : " + id + "\n";
            // The "#,##0" format rounds to a whole number with group separators, so 12345.4 prints
            // as 12,345 in a culture that uses commas.
            for(int i = 0 ; i < value.Length ; i++)
                text = text + "value" + i.ToString("00") + " : " + value[i].value.ToString("#,##0") + "\n";
            return text;
        }
    }

	public  Dictionary<int,BaseValueData> dic = new Dictionary<int,BaseValueData>();
	public List<BaseValueData> list = new List<BaseValueData>();

    public bool	 Init() 
    {
        string	text	= string.Empty;

        UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Xml/Base_Value");
        if(textAsset == null)
        {
            return false;
        }

        text = textAsset.text;
        if(text.Length == 0) 
        {
            return false;
        }

        // Clearing first lets Init reload the table; otherwise dic.Add would throw on IDs already
        // present.
        dic.Clear();
        list.Clear();
        
        BaseValueData	obj	= null;

        XmlTextReader reader = new XmlTextReader(new StringReader(text));
        reader.XmlResolver = null;
        while(reader.Read())
        {
            string	name	= reader.Name;

            try
            {
                switch(name)
                {
				// Each row is registered as soon as its ID is read, so every ID must be unique and
				// must come before its values. A repeated ID makes dic.Add throw, and the catch
				// below logs and rethrows it.
				case "ID":    obj = new BaseValueData();	obj.id=int.Parse(reader.ReadString());dic.Add(obj.id,obj);list.Add(obj);break;
				// InvariantCulture makes "0.5" parse as one half even on devices whose locale uses
				// a comma as the decimal separator. A slot whose element is absent keeps whatever
				// value its ProtectFloat constructor gave it.
				case "Value0":     obj.value[0].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value1":     obj.value[1].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value2":     obj.value[2].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value3":     obj.value[3].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value4":     obj.value[4].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value5":     obj.value[5].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value6":     obj.value[6].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value7":     obj.value[7].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value8":     obj.value[8].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value9":     obj.value[9].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value10":     obj.value[10].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value11":     obj.value[11].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value12":     obj.value[12].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value13":     obj.value[13].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value14":     obj.value[14].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
				case "Value15":     obj.value[15].value=float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);break;
                }
            }
            catch(System.Exception e)
            {
                // Logging the current ID and element name before rethrowing points to the row and
                // field that failed.
                UnityEngine.Debug.Log("System.FormatException : " + obj.id + " " + name + " - " + e.ToString());
                throw;
            }
        }
        return true;
    }
}
