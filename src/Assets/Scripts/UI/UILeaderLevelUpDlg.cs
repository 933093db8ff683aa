/*
 * Shows the leader level-up dialog: Enable fills four old-to-new rows and the level label, then
 * plays a sound. Once the base dialog finishes opening, EnableEndEvent shows the effect object and
 * reports level achievements to Google Play Games if the player is signed in. The old values are
 * not stored anywhere; Enable rebuilds them from the previous level and the current user data.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class UILeaderLevelUpDlg : UIDialogBase {

    [System.Serializable]
    public class StateInfo {
        public Text nameText;
        public Text oldValueText;
        public Text newValueText;
        public Image arrowImage;

        /// <summary>
        /// Lays the row out left to right as name, old value, arrow and new value, each starting at
        /// the previous element's measured width plus 10. For example, a name 80 wide puts the old
        /// value at 90; an old value 20 wide puts the arrow at 120; an arrow 24 wide at scale 1
        /// puts the new value at 154.
        /// </summary>
        public void SetValue(string name_, int old_value, int new_value) {
            nameText.text = name_ + " :";
            oldValueText.text = old_value.ToString();
            newValueText.text = new_value.ToString();

            float space = 10.0f;
            float nameTextEndPadding = 0;
            float oldTextEndPadding = 0;
            float arrowTextEndPadding = 0;

            Vector2 string_size = Util.GetStringSize(nameText.text, nameText.font, nameText.fontSize, nameText.fontStyle);
            nameTextEndPadding = string_size.x + space;
            string_size = Util.GetStringSize(oldValueText.text, oldValueText.font, oldValueText.fontSize, oldValueText.fontStyle);
            oldTextEndPadding = string_size.x + space;
            // The arrow width is its size times its scale, since it is an image rather than
            // measured text.
            arrowTextEndPadding = (arrowImage.rectTransform.sizeDelta.x * arrowImage.rectTransform.localScale.x) + space;

            oldValueText.rectTransform.anchoredPosition3D = new Vector3(nameTextEndPadding, 0.0f);
            arrowImage.rectTransform.anchoredPosition3D = new Vector3(nameTextEndPadding + oldTextEndPadding, 0.0f);
            newValueText.rectTransform.anchoredPosition3D = new Vector3(nameTextEndPadding + oldTextEndPadding + arrowTextEndPadding , 0.0f);
        }
    }

    public GameObject dialogEffect;
    public StateInfo leaderLevelInfo;
    public StateInfo heroMaxLevelInfo;
    public StateInfo maxMeatInfo;
    public StateInfo meatInfo;
    public Text levelText;
    
    protected override void Start() {
        base.Start();

    }

    protected override void Update() {
        base.Update();
    }

    protected override void EnableEndEvent() {

        dialogEffect.SetActive(true);

        // Every threshold the current level has reached is reported at 100 percent, not only the
        // one just crossed, so earlier achievements get sent again on each level-up.
        if (PlayGamesPlatform.Instance.IsAuthenticated() == true) {
            UserInfo.UserHeroData user_hero_data = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
            if (user_hero_data.level.value >= 5) {
                PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_5", 100.0f, null);
            }
            if (user_hero_data.level.value >= 10) {
                PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_10", 100.0f, null);
            }
            if (user_hero_data.level.value >= 15) {
                PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_15", 100.0f, null);
            }
            if (user_hero_data.level.value >= 20) {
                PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_20", 100.0f, null);
            }
            if (user_hero_data.level.value >= 25) {
                PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_25", 100.0f, null);
            }
            if (user_hero_data.level.value >= 30) {
                PlayGamesPlatform.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL_30", 100.0f, null);
            }
        }

        // The base end event runs after the effect and the achievement reports.
        base.EnableEndEvent();
    }

    protected override void DisableStartEvent() {
        dialogEffect.SetActive(false);
    }

    public void Enable(bool enable_, int old_level) {
        base.Enable(enable_);
        if (enable_ == true) {
            UserInfo.UserHeroData user_hero_data = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];
            // The previous maximum is the base maximum plus one per level above 1, at the old
            // level. For example, a base of 30 and old level 4 give 33.
            int maxMeat = (int)Main.I.baseValueTable.dic[(int)BaseValueTable.Type.MEAT_BASE_MAX_COUNT].value[0].value + (old_level - 1);
            // The previous meat is current meat minus the level-up bonus, whose row is chosen by
            // new level / 10. For example, level 12 uses index 1.
            int meat = Main.I.userInfo.meat.value - (int)(Main.I.baseValueTable.dic[(int)BaseValueTable.Type.LEVELUP_MEAT_BONUS_COUNT].value[user_hero_data.level.value / 10].value);

            leaderLevelInfo.SetValue(Main.I.stringTable.dic[701].text, old_level, user_hero_data.level.value);
            // The hero-max-level row shows the same old and new leader levels as the first row.
            heroMaxLevelInfo.SetValue(Main.I.stringTable.dic[702].text, old_level, user_hero_data.level.value);
            maxMeatInfo.SetValue(Main.I.stringTable.dic[703].text, maxMeat, Main.I.userInfo.maxMeat.value);
            meatInfo.SetValue(Main.I.stringTable.dic[704].text, meat, Main.I.userInfo.meat.value);
            levelText.text = user_hero_data.level.value.ToString();

            SoundManager.I.PlaySound("LevelUp");
        }
    }
}
