/*
 * Fills one stat row for a hero: an icon chosen by stat type, the stat name from the string table,
 * and the base value followed by any equipment bonus in cyan. Rate-type stats get a "%" on both
 * parts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatInfoBox : MonoBehaviour
{
    public SingleImage icon;
    public UIStringTableText nameText;
    public Text statText;
    public Image lineImage;
    public int heroId {get; private set;}
    public StatType statType {get; private set;}

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetStat(int hero_id, StatType stat_type)
    {
        heroId = hero_id;
        statType = stat_type;

        icon.SetImage((int)stat_type);

        int nameStringId = 0;
        // Stat types not listed here leave the id at 0.
        switch (stat_type)
        {
            case StatType.HP: 
                nameStringId = 811;
                break;
            
            case StatType.ATK: 
                nameStringId = 812;
                break;

            case StatType.HEAL: 
                nameStringId = 814;
                break;

            case StatType.ATK_SPD: 
                nameStringId = 813;
                break;

            case StatType.CRT: 
                nameStringId = 815;
                break;

            case StatType.CRT_RATE: 
                nameStringId = 816;
                break;

            case StatType.BLEEDING_RES: 
                nameStringId = 817;
                break;

            case StatType.ICE_RES: 
                nameStringId = 818;
                break;

            case StatType.FIRE_RES: 
                nameStringId = 819;
                break;

            case StatType.POISON_RES: 
                nameStringId = 820;
                break;

            case StatType.LIGHTNING_RES: 
                nameStringId = 821;
                break;
        }
        nameText.SetString(nameStringId);

        var userHeroData = Main.I.userInfo.userHeroDataList.dic[heroId];

        ValueType statValueType = HeroTable.StatData.GetValueType(statType);
        // The base value is taken from the hero's current star and level.
        float statValue = HeroTable.GetStatValue(statType, heroId, userHeroData.star.value, userHeroData.level.value);
        // The equipment bonus is computed from the user's rune list.
        float equipValue = userHeroData.GetEquipValue(statType, Main.I.userInfo.userRuneDataList);

        // "#,##0.#" keeps at most one decimal: 1234.56 becomes "1,234.6" and 50 becomes "50".
        string statValueString = statValue.ToString("#,##0.#");
        if (statValueType == ValueType.RATE)
        {
            statValueString += "%";
        }

        string equipValueString = string.Empty;
        // A zero or negative bonus is left out; a base of 1200 with a bonus of 150 shows as
        // "1,200<color=cyan> +150</color>".
        if (equipValue > 0f)
        {
            equipValueString += "<color=cyan>";
            equipValueString += " +" + equipValue.ToString("#,##0.#");
            if (statValueType == ValueType.RATE)
            {
                equipValueString += "%";
            }
            equipValueString += "</color>";
        }

        statText.text = statValueString + equipValueString;
    }
}
