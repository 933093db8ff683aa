/*
 * Fills a rune icon widget from a rune id and an enhance level. The frame image comes from the
 * rune's grade in the rune table, the sprite comes from a shared icon dictionary, and the "+N"
 * label shows only when the level is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuneIcon : MonoBehaviour
{
    public SingleImage runeFrame;
    public Image runeIcon;
    public Text enhanceLevelText;
    
    public int runeId
    {
        get;
        private set;
    }

    public int enhanceLevel
    {
        get;
        private set;
    }

    void Start()
    {
    
    }

    void Update()
    {
    
    }

    public void SetRune(int rune_id, int enhance_level)
    {
        runeId = rune_id;
        enhanceLevel = enhance_level;

        RuneTable.RuneData runeData = Main.I.runeTable.dic[runeId];
        runeFrame.SetImage((int)runeData.gradeType);
        // Icons are keyed by the thousands part of the id, so rune 12003 uses icon 12.
        int rune_icon_index = runeId / 1000;
        runeIcon.sprite = Main.I.runeIconDic[rune_icon_index];
        enhanceLevelText.text = "+" + enhanceLevel;
        if (enhanceLevel > 0)
        {
            enhanceLevelText.gameObject.SetActive(true);
        }
        else
        {
            enhanceLevelText.gameObject.SetActive(false);
        }                
    }
}
