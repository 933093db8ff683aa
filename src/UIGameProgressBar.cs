/*
 * Drives the stage progress bar and the boss panel. Start marks each mini boss at its share of the
 * stage distance and fills in the stage and boss names. LateUpdate moves the hero marker and gauge
 * along with StageManager's distance. It also refreshes boss HP and skill gauges from
 * GameManager.I.nearMonster when that monster is a boss. The public ShowBossHp and ShowBossSkill
 * switch the panel's display modes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameProgressBar : MonoBehaviour
{
    public GameObject miniBossIconPrefab;
    public GameObject bossSkillObject;
    public UIStringTableText stageNameText;
    public UIStringTableText bossNameText;
    public Image heroIcon;
    public Image progressGauge;
    public Image bossHpGauge;
    public Image bossSkillGauge;
    public Image bossSkillLimitTime;
    public Text bossHpText;
    public Text bossSkillLimitTimeText;

    /// <summary>
    /// _bossHp is reset to 0 every frame. _bossMaxHp comes from the first boss seen and is then
    /// kept, so later bosses do not replace it.
    /// </summary>
    protected float _bossHp;
    protected float _bossMaxHp;

    public bool showBossHp { get; private set; }
    public bool showBossSkill { get; private set; }

    // Use this for initialization
    void Start()
    {
        StageManager stage_manager = GameManager.I.GetComponent<StageManager>();

        for (int i = 0; i < stage_manager.monsterDataList.Count; i++)
        {
            StageManager.MonsterData monster_data = stage_manager.monsterDataList[i];

            if (monster_data.type == MonsterType.MINI_BOSS)
            {
                // Example: a mini boss at distance 3000 in a 12000 stage gives 0.25, a marker at a
                // quarter of the gauge width.
                float distance_ratio = monster_data.distance / stage_manager.totalStageDistance;
                CreateMiniBossIcon(distance_ratio);
            }
        }

        StageTable.StageData _stage_data = Main.I.stageTable.dic[Main.I.playStageId];
        stageNameText.SetString(_stage_data.stageNameId);

        // Beginner stages look the boss id up in the monster table, while every other stage type
        // uses the boss table.
        if (_stage_data.stageType == StageType.BEGINNER)
        {
            MonsterTable.MonsterData _monster_data = Main.I.monsterTable.dic[_stage_data.bossId];
            bossNameText.SetString(_monster_data.nameId);
        }
        else
        {
            BossTable.BossData _boss_data = Main.I.bossTable.dic[_stage_data.bossId];
            bossNameText.SetString(_boss_data.nameId);
        }

        bossSkillObject.SetActive(false);
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    void LateUpdate()
    {
        LateUpdate_Progress();
        LateUpdate_BossInfo();
    }

    void LateUpdate_Progress()
    {
        StageManager stage_manager = GameManager.I.GetComponent<StageManager>();
        // The denominator is the total distance minus 640, so a total of 10640 with 5000 covered
        // gives 0.5. The clamp keeps the gauge and marker from passing the end.
        float progress = stage_manager.currentStageDistance / (stage_manager.totalStageDistance - 640.0f);
        progress = Mathf.Min(progress, 1.0f);
        progressGauge.fillAmount = progress;

        Vector2 icon_pos = heroIcon.rectTransform.anchoredPosition;
        icon_pos.x = progressGauge.preferredWidth * progress;
        heroIcon.rectTransform.anchoredPosition = icon_pos;
    }

    void LateUpdate_BossInfo()
    {
        _bossHp = 0;

        if (GameManager.I.GetComponent<StageManager>().isCreateBoss && GameManager.I.nearMonster != null) {
            Monster _monster = GameManager.I.nearMonster.GetComponent<Monster>();

            if (_monster.monsterType == MonsterType.BOSS)
            {
                if (_bossMaxHp == 0) {
                    _bossMaxHp = _monster.maxHp;
                }
                _bossHp = _monster.hp;

                if (showBossSkill)
                {
                    BossBase boss = _monster.GetComponent<BossBase>();
                    bossSkillGauge.fillAmount = 1.0f - boss.skillBlockProgress;
                    // Limit time is scaled against 5, so 2.5 fills half. The text shows one
                    // decimal, for example 2.5.
                    bossSkillLimitTime.fillAmount = boss.skillBlockLimitTime / 5.0f;
                    bossSkillLimitTimeText.text = boss.skillBlockLimitTime.ToString("#0.0");
                }
            }
        }

        // If no boss has been seen, the panel is blank. Once max HP is known, an absent boss shows
        // 0 over the max, for example 0/12,345.
        if (_bossMaxHp > 0)
        {
            bossHpGauge.fillAmount = _bossHp / _bossMaxHp;
            bossHpText.text = _bossHp.ToString("#,##0") + "/" + _bossMaxHp.ToString("#,##0");
        }
        else
        {
            bossHpGauge.fillAmount = 0;
            bossHpText.text = string.Empty;
        }
    }

    void CreateMiniBossIcon(float t)
    {
        GameObject icon_go = (GameObject)Instantiate(miniBossIconPrefab, heroIcon.transform.position, Quaternion.identity);
        RectTransform icon_trans = icon_go.GetComponent<RectTransform>();
        icon_trans.SetParent(heroIcon.rectTransform.parent);
        icon_trans.anchoredPosition = heroIcon.rectTransform.anchoredPosition;
        icon_trans.localScale = Vector3.one;
        // Taking the hero marker's sibling index pushes the hero one slot later, so the hero
        // marker draws over the mini boss icons.
        icon_trans.SetSiblingIndex(heroIcon.transform.GetSiblingIndex());

        Vector2 icon_pos = icon_trans.anchoredPosition;
        icon_pos.x = progressGauge.preferredWidth * t;
        icon_trans.anchoredPosition = icon_pos;
    }

    public void ShowBossHp() {
        showBossHp = true;
        GetComponent<Animator>().SetBool("BossHp", true);
    }

    public void ShowBossSkill(bool show_boss_skill)
    {
        showBossSkill = show_boss_skill;
        bossSkillObject.SetActive(showBossSkill);

        bossNameText.gameObject.SetActive(!showBossSkill);
        // Both skill gauges start full and the timer text empty until LateUpdate fills them. While
        // shown, the skill panel takes the place of the boss name.
        bossSkillGauge.fillAmount = 1;
        bossSkillLimitTime.fillAmount = 1;
        bossSkillLimitTimeText.text = string.Empty;
    }
}
