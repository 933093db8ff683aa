/*
 * Shows a hero that was just hired or contracted again. Enable fills the images, stars and the
 * attack, skill and hero-type lines from the hero and skill tables, then clears _correction. The
 * next Update stacks those text lines by their preferred heights and sets _correction so that the
 * layout runs once. EnableEndEvent reports hire-count achievements to Google Play Games, but only
 * for a first hire and only when signed in, then plays a sound. DisableStartEvent hides the
 * effect.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public class UINewHeroDlg : UIDialogBase
{
    public GameObject dialogEffect;
    public SingleImage heroClassImage;
    public SingleImage heroImage;
    public SingleImage attackTypeIcon;
    public SingleImage skillTypeIcon;
    public SingleImage heroTypeIcon;
    public UIStringTableText heroNameText;
    public Image titleText;
    public Image[] star;
    public Text infoText;
    public Text attackTypeText;
    public Text skillTypeText;
    public Text heroTypeText;
    public Text descriptionText;

    /// <summary>
    /// Static and set by Enable. Update uses it to look up the hero type for layout.
    /// </summary>
    public static int heroId { get; private set; }

    /// <summary>
    /// False means the text layout in Update is still pending.
    /// </summary>
    protected bool _correction = false;
    protected bool _newHeroFlag = true;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Each line is placed 5 units below the previous one and sized to its preferredHeight. For
        // example, heights 20 and 30 put the attack line at -5 and the skill line at -30, with the
        // next line at -65.
        if (!_correction)
        {
            HeroTable.HeroData heroData = Main.I.heroTable.dic[heroId];

            RectTransform rt;
            float positionY = 5f;

            rt = attackTypeText.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(0f, -positionY, 0f);
            rt.sizeDelta = new Vector3(rt.sizeDelta.x, attackTypeText.preferredHeight);
            positionY += attackTypeText.preferredHeight + 5f;

            rt = skillTypeText.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(0f, -positionY, 0f);
            rt.sizeDelta = new Vector3(rt.sizeDelta.x, skillTypeText.preferredHeight);
            positionY += skillTypeText.preferredHeight + 5f;

            // Heroes with heroType 0 have no hero-type line, so it takes no space.
            if (heroData.heroType != 0)
            {
                rt = heroTypeText.GetComponent<RectTransform>();
                rt.anchoredPosition3D = new Vector3(0f, -positionY, 0f);
                rt.sizeDelta = new Vector3(rt.sizeDelta.x, heroTypeText.preferredHeight);
                positionY += heroTypeText.preferredHeight + 5f;
            }

            rt = descriptionText.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(0f, -positionY, 0f);
            rt.sizeDelta = new Vector3(rt.sizeDelta.x, descriptionText.preferredHeight);
            positionY += descriptionText.preferredHeight + 5f;

            _correction = true;
        }
    }

    protected override void EnableEndEvent()
    {
        dialogEffect.SetActive(true);

        // 구글 플레이 게임에 로그인한 상태인경우에만 처리
        if (_newHeroFlag && PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // 업적상 고용한 영웅 숫자가 5,7,9,11,13,15,17 일 때 업적 완료

            int heroCount = Main.I.userInfo.GetHireHeroCount();

            // Every threshold is checked on its own, so reaching a higher count also reports all
            // lower achievements. A value of 100 reports them as complete.
            if (heroCount >= 5) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_5", 100, null); }
            if (heroCount >= 7) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_7", 100, null); }
            if (heroCount >= 9) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_9", 100, null); }
            if (heroCount >= 11) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_11", 100, null); }
            if (heroCount >= 13) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_13", 100, null); }
            if (heroCount >= 15) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_15", 100, null); }
            if (heroCount >= 17) { PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_HIRE_17", 100, null); }
        }

        SoundManager.I.PlaySound("NewHero");
        base.EnableEndEvent();
    }

    protected override void DisableStartEvent()
    {
        dialogEffect.SetActive(false);
    }

    /// <summary>
    /// A contract_count of 0 marks a first hire. The title is shown and the achievement reports in
    /// EnableEndEvent are allowed.
    /// </summary>
    public void Enable(bool enable_, int hero_id, int contract_count)
    {
        base.Enable(enable_);

        heroId = hero_id;
        string str;
        Vector2 stringSize;

        HeroTable.HeroData heroData = Main.I.heroTable.dic[heroId];                 // 히어로 데이터
        HeroSkillTable.SkillData skillData = Main.I.heroSkillTable.dic[heroData.skillId[0]];        // 스킬 데이터

        // 신생 영웅 표시 문구 or 계약 횟수 문구 표시
        // 영웅을 처음 고용하면 신생 영웅 표시 문구 표시
        if (contract_count == 0)
        {
            titleText.gameObject.SetActive(true);
            infoText.gameObject.SetActive(false);
            _newHeroFlag = true;
        }
        else
        {
            titleText.gameObject.SetActive(false);
            infoText.gameObject.SetActive(true);
            // The contract count replaces the "[aa]" placeholder in the table text.
            infoText.text = Main.I.stringTable.dic[129].text.Replace("[aa]", contract_count.ToString());
            _newHeroFlag = false;
        }

        // 영웅 이미지
        heroClassImage.SetImage((int)heroData.classType);
        heroImage.SetImage(heroId);
        heroImage.image.SetNativeSize();        // 기존 이미지 사이즈 적용
        heroNameText.SetString(heroData.nameId);

        // 영웅 등급 표시
        float starSpace = 32f;
        // Centers the visible stars by starting half their span left of zero. For example,
        // startStar 3 gives x values of -32, 0 and 32. Stars past startStar are hidden but are
        // still positioned.
        float starX = -((heroData.startStar - 1) * starSpace) * 0.5f;
        for (int i = 0; i < star.Length; i++)
        {
            if (i < heroData.startStar)
                star[i].gameObject.SetActive(true);
            else
                star[i].gameObject.SetActive(false);

            star[i].transform.localPosition = new Vector3(starX, 0f, 0f);
            starX += starSpace;
        }

        // 공격타입, 세부공격타입 표시
        attackTypeText.text = Main.I.stringTable.dic[902].text + " : " + "　　　" + Main.I.stringTable.dic[905 + ((int)heroData.atkMainType - 1)].text;
        str = Main.I.stringTable.dic[902].text + " : ";
        attackTypeText.gameObject.SetActive(true);
        // The full-width spaces leave a gap after the label for the icon. The main and sub types
        // are 1-based, hence the -1 offsets into consecutive string entries.
        attackTypeText.text = str + "　　" + Main.I.stringTable.dic[912 + ((int)heroData.atkSubType - 1)].text + " " + Main.I.stringTable.dic[905 + ((int)heroData.atkMainType - 1)].text;
        // Measures only the label so the icon can be placed 23 units past its end.
        stringSize = Util.GetStringSize(str, attackTypeText.font, attackTypeText.fontSize, attackTypeText.fontStyle);
        attackTypeIcon.gameObject.SetActive(true);
        attackTypeIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(stringSize.x + 23f, 2f, 0f);
        attackTypeIcon.SetImage((int)heroData.atkSubType);

        // 스킬타입 표시
        str = Main.I.stringTable.dic[903].text + " : ";
        skillTypeText.gameObject.SetActive(true);
        // The skill line describes the first entry of heroData.skillId.
        skillTypeText.text = str + "　　" + Main.I.stringTable.dic[912 + ((int)skillData.atkSubType - 1)].text + " " + Main.I.stringTable.dic[905 + ((int)skillData.atkMainType - 1)].text;
        stringSize = Util.GetStringSize(str, skillTypeText.font, skillTypeText.fontSize, skillTypeText.fontStyle);
        skillTypeIcon.gameObject.SetActive(true);
        skillTypeIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(stringSize.x + 23f, 2f, 0f);
        skillTypeIcon.SetImage((int)skillData.atkSubType);

        // 히어로 타입 표시
        if (heroData.heroType != 0)
        {
            str = Main.I.stringTable.dic[904].text + " : ";
            heroTypeText.gameObject.SetActive(true);
            heroTypeText.text = str + "　　" + Main.I.stringTable.dic[907 + ((int)heroData.heroType - 1)].text;
            stringSize = Util.GetStringSize(str, heroTypeText.font, heroTypeText.fontSize, heroTypeText.fontStyle);
            heroTypeIcon.gameObject.SetActive(true);
            heroTypeIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(stringSize.x + 23f, 2f, 0f);
            heroTypeIcon.SetImage((int)heroData.heroType);
        }
        else
        {
            heroTypeText.gameObject.SetActive(false);
        }

        // Description 표시
        descriptionText.text = Main.I.stringTable.dic[heroData.descriptionId].text;

        // Makes the next Update lay out the newly assigned texts.
        _correction = false;
    }
}
