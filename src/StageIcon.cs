/*
 * Sets up one stage's map icon and handles taps on it. SetStage reads the chapter and stage tables
 * and the user's progress, then picks the sprite, shows the earned stars, and sets two flags:
 * disableStage and enablePlay. Mouse presses and releases are passed on to the owning chapter. A
 * tap opens the stage info dialog only when the shared enableButton flag and both per-icon flags
 * allow it. SetStage must run before any mouse event, because chapter stays null until then.
 */
using UnityEngine;

public class StageIcon : MonoBehaviour
{
    public SingleSprite icon;
    public GameObject starRoot;
    public GameObject[] star;
    public GameObject[] particleEffect;
    public Chapter chapter { get; private set; }
    /// <summary>
    /// Static, so it is shared by every icon; setting it false blocks taps on all of them at once.
    /// </summary>
    public static bool enableButton = true;
    bool _disableStage = false;
    public bool disableStage
    {
        get { return _disableStage; }
        private set { _disableStage = value; }
    }
    bool _enablePlay = false;
    public bool enablePlay
    {
        get { return _enablePlay; }
        private set { _enablePlay = value; }
    }
    public int stageId;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnMouseDown()
    {
        chapter.OnMouseDown();
    }

    public void OnMouseUp()
    {
        chapter.OnMouseUp();
    }

    public void OnMouseUpAsButton()
    {
        // All three checks must pass before the dialog opens: the shared flag, then the two
        // per-icon flags set by SetStage.
        if (!enableButton)
        {
            return;
        }
        if (disableStage)
        {
            return;
        }
        if (!enablePlay)
        {
            return;
        }
        MainUIManager.I.stageInfoDlg.Enable(true, false, stageId);
        SoundManager.I.PlaySound("Button01");
    }

    public void SetStage(Chapter chapter_, int stage_id)
    {
        chapter = chapter_;
        stageId = stage_id;

        ChapterTable.ChapterData chapter_data = Main.I.chapterTable.dic[chapter.chapterId];
        StageTable.StageData stage_data = Main.I.stageTable.dic[stage_id];
        // Progress is looked up by the chapter's type, so normal and elite chapters each keep
        // their own progress stage.
        int progress_stage_id = Main.I.userInfo.userStageInfo.progressStageId[chapter_data.type];
        if (stage_data.stageType == StageType.NORMAL)
        {   // 通常ステージ
            if (chapter_data.type == ChapterType.NORMAL)
            {
                UserInfo.UserStageData user_stage_data = Main.I.userInfo.userStageDataList.dic[stageId];
                if (user_stage_data.clear)
                {   // クリア済み
                    icon.SetSprite(3);  // ★のイメージに変更
                    starRoot.transform.localPosition = new UnityEngine.Vector3(0, -23f, 0);
                    starRoot.transform.localScale = new UnityEngine.Vector3(0.6f, 0.6f, 1);
                    // The earned star count is used as an index into star, so it must not exceed
                    // star.Length.
                    for (int i = 0; i < user_stage_data.star; i++)
                    {
                        star[i].SetActive(true);
                    }
                }
                else
                {   // 未クリア
                    icon.SetSprite(1);  // ★無しのイメージに変更
                }
                disableStage = false;
            }
            else
            {   // エリートの場合はステージの表示は無効
                icon.SetSprite(0);
                // Normal stages in an elite chapter are marked disabled, so taps on them are
                // ignored even if enablePlay becomes true.
                disableStage = true;
            }
        }
        else
        {   // ボスステージ
            UserInfo.UserStageData user_stage_data = Main.I.userInfo.userStageDataList.dic[stageId];
            BossTable.BossData boss_data = Main.I.bossTable.dic[stage_data.bossId];
            // Boss stages take their sprite index from the boss table instead of a fixed index.
            icon.SetSprite(boss_data.iconId);
            if (user_stage_data.clear)
            {   // クリア済み
                starRoot.transform.localPosition = new UnityEngine.Vector3(0, -14f, 0);
                starRoot.transform.localScale = UnityEngine.Vector3.one;
                for (int i = 0; i < user_stage_data.star; i++)
                {
                    star[i].SetActive(true);
                }
            }
            // Boss icons get a taller collider shifted upward; this requires a BoxCollider2D on
            // the same object.
            BoxCollider2D collider2d = GetComponent<BoxCollider2D>();
            collider2d.center = new Vector2(0, 35f);
            collider2d.size = new Vector2(100f, 120f);
            disableStage = false;
        }
        // Reset on every call; only an open chapter (open == 1) can turn it back on.
        enablePlay = false;
        if (chapter_data.open == 1)
        {
            if (chapter_data.type == ChapterType.NORMAL)
            {
                // For example, a progress stage of 12 makes stage 12 playable and leaves stage 13
                // locked.
                if (progress_stage_id >= stageId)
                {
                    enablePlay = true;
                }
            } else if (chapter_data.type == ChapterType.ELITE)
            {   // normalが全部クリア
                int normal_progress_id = Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL];
                // An elite stage also needs normal progress to have reached this stage's chapter.
                // For example, normal progress in chapter 3 allows elite stages in chapters 1 to
                // 3.
                if (progress_stage_id >= stageId && Main.I.stageTable.dic[normal_progress_id].chapterId >= Main.I.stageTable.dic[stageId].chapterId)
                {
                    enablePlay = true;
                }
            }
        }
        if (enablePlay)
        {   // 開放されている
            if (stage_data.stageType == StageType.NAMED)
            {   // ネームドステージ
                // Only named stages with bgType 5 or 7 turn on particle effects; any other value
                // shows none.
                if (stage_data.bgType == 5)
                {
                    particleEffect[2].SetActive(true);
                }
                else if (stage_data.bgType == 7)
                {
                    particleEffect[0].SetActive(true);
                    particleEffect[1].SetActive(true);
                }
            }
        }
        else
        {   // 未開放
            // Locked icons are tinted 70% grey. Nothing in this class restores the colour
            // afterwards.
            icon.spriteRenderer.color = new Color(0.7f, 0.7f, 0.7f);
        }
    }

    /// <summary>
    /// Changes only the flag. The sprite, tint and effects chosen by SetStage stay as they are.
    /// </summary>
    public void SetEnablePlay(bool enable_play)
    {
        enablePlay = enable_play;
    }
}
