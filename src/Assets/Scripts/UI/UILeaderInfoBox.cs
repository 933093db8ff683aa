/*
 * Fills a leader summary panel for one hero from the user's hero record and from the hero table's
 * stats for its current level. The panel shows an icon, name, level, experience text and gauge, a
 * new marker and the equipped rune icons. SetHero can be called again and again: icons are created
 * on first use and reused, and a rune icon is destroyed when its slot no longer holds a known
 * rune. ShowHeroInfo opens the hero state dialog for the stored hero id and plays a button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderInfoBox : MonoBehaviour {

    public GameObject heroIconPrefab;
    public GameObject runeIconPrefab;
    public UIHeroIcon heroIcon { get; private set; }
    public GameObject heroIconSlot;
    public UIStringTableText nameText;
    public GameObject runePivot;
    public Image expGauge;
    public Image newIcon;
    public Text levelText;
    public Text expText;
    public Text maxLevelText;
    public GameObject[] runeSlot = new GameObject[7];
    public UIRuneIcon[] runeIcon = new UIRuneIcon[7];

    public int heroId { get; private set; }

    void Start() {

    }

    void Update() {

    }

    public void SetHero(int hero_id) {
        heroId = hero_id;
        UserInfo.UserHeroData user_hero_data = Main.I.userInfo.userHeroDataList.dic[heroId];
        HeroTable.HeroData hero_data = Main.I.heroTable.dic[heroId];
        // Stat rows are keyed by level, so the record's current level must exist in the hero's
        // stat dictionary.
        HeroTable.StatData stat_data = hero_data.statDic[user_hero_data.level.value];

        if (heroIcon == null) {
            GameObject hero_icon_prefab_convert = GameObject.Instantiate(heroIconPrefab);
            RectTransform hero_icon_rect_transform = hero_icon_prefab_convert.GetComponent<RectTransform>();
            hero_icon_rect_transform.SetParent(heroIconSlot.transform);
            hero_icon_rect_transform.anchoredPosition = Vector2.zero;
            hero_icon_rect_transform.localScale = Vector3.one;
            heroIcon = hero_icon_prefab_convert.GetComponent<UIHeroIcon>();
        }
        heroIcon.SetHero(heroId);
        nameText.SetString(hero_data.nameId);
        levelText.text = user_hero_data.level.value.ToString();
        // At level 30 with experience equal to that level's requirement, string table entry 40
        // replaces the numbers; otherwise the text reads, for example, 1,250/3,000.
        if (user_hero_data.level.value == 30 && user_hero_data.exp.value == stat_data.exp) {
            expText.text = Main.I.stringTable.dic[40].text;
        } else {
            expText.text = user_hero_data.exp.value.ToString("#,##0") + "/" + stat_data.exp.ToString("#,##0");
        }
        // With 1,250 of 3,000 the gauge fills to about 0.42.
        expGauge.fillAmount = (float)user_hero_data.exp.value / (float)stat_data.exp;
        // The marker is shown when the hire rate equals 1 or evolution is possible, and hidden
        // only when neither holds.
        newIcon.enabled = user_hero_data.GetHireRate() != 1.0f && user_hero_data.IsEnableEvolution() == false ? false : true;
        maxLevelText.text = user_hero_data.level.value.ToString();
        for (int i = 0; i < user_hero_data.equipRuneDataArray.Length; i++) {
            UserInfo.UserHeroData.EquipRuneData equip_rune_data = user_hero_data.equipRuneDataArray[i];
            // A unique id that is not in the rune dictionary counts as an empty slot.
            if (Main.I.userInfo.userRuneDataList.dic.ContainsKey(equip_rune_data.uniqueId) == true) {
                UserInfo.UserRuneData user_rune_data = Main.I.userInfo.userRuneDataList.dic[equip_rune_data.uniqueId];

                if (runeIcon[i] == null) {
                    GameObject rune_icon_prefab_convert = GameObject.Instantiate(runeIconPrefab);
                    RectTransform rune_icon_rect_transform = rune_icon_prefab_convert.GetComponent<RectTransform>();
                    rune_icon_rect_transform.SetParent(runeSlot[i].transform);
                    rune_icon_rect_transform.anchoredPosition3D = Vector3.zero;
                    rune_icon_rect_transform.localScale = Vector3.one;
                    runeIcon[i] = rune_icon_prefab_convert.GetComponent<UIRuneIcon>();
                }
                runeIcon[i].SetRune(user_rune_data.runeId, 0);

            } else {
                if (runeIcon[i] != null) {
                    Destroy(runeIcon[i].gameObject);
                    runeIcon[i] = null;
                }
            }
        }
    }

    public void ShowHeroInfo() {
        MainUIManager.I.heroStateInfoDlg.Enable(true, false, heroId);
        SoundManager.I.PlaySound("Button01");
    }
}
