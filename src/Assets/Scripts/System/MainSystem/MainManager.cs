/*
 * Runs the main map scene. On start it centres the camera, loads the current chapter into MainMap,
 * plays the background music and frees memory. Each frame a step machine then shows the nickname
 * dialog if needed, refreshes user data, and requests sign-in rewards, mail and arena records in
 * turn, waiting for each network reply before it settles in an idle step. In the idle step, flags
 * set from elsewhere are turned into dialogs or server requests, one per frame, in a fixed
 * priority order. CheckTutorial can move the machine to step 100, which this switch does not
 * handle, so nothing more runs until SetStep is called again.
 */
using UnityEngine;

public class MainManager : MonoBehaviour
{
    public MainMap mainMap;

    /// <summary>
    /// Level from before a leader level-up. It is passed to the level-up dialog and reset to 0 when
    /// that dialog is shown, together with leaderLevelUpFlag.
    /// </summary>
    [HideInInspector] public int leaderOldLevel;
    [HideInInspector] public bool leaderLevelUpFlag;
    /// <summary>
    /// When set, the idle step requests the ment list once dlgLogDic is empty, then clears the
    /// flag.
    /// </summary>
    [HideInInspector] public bool updateMentFlag;
    /// <summary>
    /// Starts true so the arena defence check runs once after the scene loads. It is cleared after
    /// the check whether or not a request was sent.
    /// </summary>
    [HideInInspector] public bool checkArenaDefenceFlag = true;
    /// <summary>
    /// Each unlock flag opens the unlock dialog of its own type once in the idle step, then clears
    /// itself.
    /// </summary>
    [HideInInspector] public bool unlockSkillUpgradeFlag;
    [HideInInspector] public bool unlockArenaFlag;
    [HideInInspector] public bool unlockRuneEnhanceFlag;

    /// <summary>
    /// Current step of the Update machine: 0 to 4, 99 for idle, or 100 once a tutorial has started.
    /// _stepTime holds the seconds spent since the last SetStep.
    /// </summary>
    int _step;
    float _stepTime;

    static MainManager _instance;

    /// <summary>
    /// Starts at float.MaxValue so the first idle frame runs CheckNewValue at once. After that the
    /// timer counts up from 0 to the 2 second interval.
    /// </summary>
    float _checkNewValueTime = float.MaxValue;

    // ------------------------------------------------------------------------
    // 프로퍼티
    // ------------------------------------------------------------------------

    // 싱글턴 인스턴스 반환
    public static MainManager I
    {
        get { return GetInstance(); }
    }



    // ------------------------------------------------------------------------
    // 시스템
    // ------------------------------------------------------------------------

    // 싱글턴 인스턴스 반환
    static MainManager GetInstance()
    {
        // Looks the object up by name on every access and overwrites _instance each time. If no
        // object named MainManager exists, a new object with this component is created.
        GameObject obj = GameObject.Find("MainManager");
        if (null != obj)
        {
            _instance = obj.GetComponent<MainManager>();
        }
        else
        {
            _instance = new GameObject("MainManager").AddComponent<MainManager>();
        }
        return _instance;
    }



    // ------------------------------------------------------------------------
    // 기능
    // ------------------------------------------------------------------------
    
    void Start()
    {
        // Puts the camera centre half a screen from the map origin, which shows the first screen
        // of the chapter. For example, if SCREEN_WIDTH were 1280, the camera x would become 640.
        float center_x = Util.SCREEN_WIDTH / 2.0f;
        Vector3 camera_pos = Camera.main.transform.position;
        camera_pos.x = center_x;
        Camera.main.transform.position = camera_pos;

        // A chapter whose open value is 0 is replaced by the chapter 1000 ids below it, with no
        // stage focus (for example 3000 shows 2000). Otherwise the camera is scrolled to the stage
        // being played.
        if (Main.I.chapterTable.dic[Main.I.currentChapterId].open == 0)
        {
            mainMap.SetChapter(Main.I.currentChapterId - 1000);
        }
        else
        {
            mainMap.SetChapter(Main.I.currentChapterId, Main.I.playStageId);
        }

        SoundManager.I.PlayBgm("TitleBgm01");
        // Forces a garbage collection and unloads assets that are no longer referenced, at scene
        // start.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    void Update()
    {
        _stepTime += Time.deltaTime;
        switch (_step)
        {
            case 0: // 닉네임 설정 다이얼로그 출력
                // Waits one second in the scene, opens the nickname dialog only if setNickname is
                // 0, and moves on in either case.
                if (_stepTime >= 1.0f)
                {
                    if (Main.I.userInfo.clientOption.setNickname == 0)
                    {
                        MainUIManager.I.nicknameDlg.Enable(true);
                    }
                    SetStep(1);
                }
                break;

            case 1: // 유저 정보 확인
                // Goes on only when no reply is pending and the nickname dialog is closed. If
                // CheckTutorial starts a tutorial, it has already set step 100, so step 2 is
                // skipped.
                if (!NetworkManager.I.IsWaitingReply() && !MainUIManager.I.nicknameDlg.IsActive())
                {
                    Main.I.userInfo.CheckNewValue();
                    if (!CheckTutorial())
                    {
                        SetStep(2);
                    }
                }
                break;

            case 2: // 출석 보상 목록 확인
                // Asks for sign-in rewards only when none are cached. Step 3 then waits for the
                // reply.
                if (0 == Main.I.signInRewardInfoList.list.Count)
                {
                    NetworkManager.I.CheckSignInReward(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId);
                }
                SetStep(3);
                break;

            case 3: // 출석 보상 확인
                // Waits for both the reply and the sign-in reward dialog to close before asking
                // for the first mail list.
                if (!NetworkManager.I.IsWaitingReply() && !MainUIManager.I.signInRewardDlg.IsActive())
                {
                    NetworkManager.I.GetMailList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 0);
                    SetStep(4);
                }
                break;

            case 4: // 우편함 목록 확인
                // After the mail reply arrives, requests arena records and enters the idle step
                // without waiting. The idle step's own guard waits for that reply.
                if (!NetworkManager.I.IsWaitingReply())
                {
                    NetworkManager.I.GetArenaRecordList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, 0, 0);
                    SetStep(99);
                }
                break;

            case 99: // 대기
                // Nothing in the idle step runs while a reply is pending or the level-up or unlock
                // dialog is open. This makes queued flags show their dialogs one at a time.
                if (!NetworkManager.I.IsWaitingReply() && !MainUIManager.I.leaderLevelUpDlg.IsActive() && !MainUIManager.I.unlockDlg.IsActive())
                {
                    _checkNewValueTime += Time.deltaTime;
                    if (_checkNewValueTime >= 2.0f) // 2초에 한번씩 체크한다
                    {
                        Main.I.userInfo.CheckNewValue();
                        _checkNewValueTime = 0.0f;
                    }

                    // Shows the chapter name banner only on the first visit to the main scene,
                    // then clears that shared flag.
                    if (Main.I.firstMainScene)
                    {
                        MainUIManager.I.chapterName.Enable(true);
                        Main.I.firstMainScene = false;
                    }

                    // This else-if chain handles at most one flag per frame, starting with the
                    // level-up. The others wait for later frames, and an opened dialog holds them
                    // back through the guard above until it closes.
                    if (leaderLevelUpFlag)
                    {
                        MainUIManager.I.leaderLevelUpDlg.Enable(true, leaderOldLevel);
                        leaderOldLevel = 0;
                        leaderLevelUpFlag = false;
                    }
                    else if (unlockSkillUpgradeFlag)
                    {
                        MainUIManager.I.unlockDlg.Enable(true, UIUnlockDlg.Type.SKILL_UPGRADE);
                        unlockSkillUpgradeFlag = false;
                    }
                    else if (unlockArenaFlag)
                    {
                        MainUIManager.I.unlockDlg.Enable(true, UIUnlockDlg.Type.ARENA);
                        unlockArenaFlag = false;
                    }
                    else if (unlockRuneEnhanceFlag)
                    {
                        MainUIManager.I.unlockDlg.Enable(true, UIUnlockDlg.Type.RUNE_ENHANCE);
                        unlockRuneEnhanceFlag = false;
                    }
                    else if (checkArenaDefenceFlag && Main.I.dlgLogDic.Count == 0) // 아레나 방어 영웅 초기화 체크
                    {
                        int defenceAttack = Main.I.userInfo.userArenaInfo.defenceAttack;
                        int defenceHp = Main.I.userInfo.userArenaInfo.defenceHp;
                        if (defenceAttack != Main.I.userInfo.userArenaInfo.oldDefenceAttack ||
                            defenceHp != Main.I.userInfo.userArenaInfo.oldDefenceHp)
                        {
                            // Always sends five slots. Selected hero ids fill the front and empty
                            // slots get 0, so three selections give [a, b, c, 0, 0]. Any selection
                            // past the fifth is left out.
                            int[] defenceHeroId = new int[5];
                            for (int i = 0; i < defenceHeroId.Length; ++i)
                            {
                                if (i < Main.I.userInfo.userArenaInfo.defenceSelectHeroId.Count)
                                {
                                    defenceHeroId[i] = Main.I.userInfo.userArenaInfo.defenceSelectHeroId[i];
                                }
                                else
                                {
                                    defenceHeroId[i] = 0;
                                }
                            }
                            NetworkManager.I.SetArenaUserDefenceHero(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, defenceHeroId, defenceAttack, defenceHp, 0);
                        }
                        checkArenaDefenceFlag = false;
                    }
                    else if (updateMentFlag && Main.I.dlgLogDic.Count == 0)
                    {
                        // Language index 0 is used for "ko" and 1 for every other language code.
                        NetworkManager.I.GetMentList(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, Main.I.languageCode == "ko" ? 0 : 1, 0);
                        updateMentFlag = false;
                    }

                    // Checked on every idle frame, so a tutorial condition reached later, such as
                    // hero level 5, moves the machine to step 100 here.
                    CheckTutorial();
                }
                break;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Starts at most one tutorial per call, and only when dlgLogDic is empty. It checks the basic
    /// steps 0, 100, 200, 300 and 400, then the level tutorial (0 at hero level 5 or more, 100 or
    /// 200 at 15 or more), then hero hire. Each match adds one to its step (for example 200 becomes
    /// 201), so the next call does not start it again. It then sets step 100 and returns true.
    /// </summary>
    public bool CheckTutorial() // true가 반환되면 튜토리얼 시작 한 것임
    {
        if (Main.I.dlgLogDic.Count == 0)
        {
            if (Main.I.userInfo.clientOption.basicTutorialStep == 0) // 기본 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 1;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.basicTutorialStep == 100) // 기본 튜토리얼 끝
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 101;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.basicTutorialStep == 200) // 아레나 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 201;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.basicTutorialStep == 300) // 강화 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 301;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.basicTutorialStep == 400) // 초월 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.basicTutorialStep = 401;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.levelTutorialStep == 0 &&
                     Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value >= 5) // 레벨 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.levelTutorialStep = 1;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.levelTutorialStep == 100 &&
                     Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value >= 15) // 레벨 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.levelTutorialStep = 101;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.levelTutorialStep == 200 &&
                     Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO].level.value >= 15) // 레벨 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.levelTutorialStep = 201;
                SetStep(100);
                return true;
            }
            else if (Main.I.userInfo.clientOption.heroHireTutorialStep == 0 &&
                     Main.I.userInfo.newHeroHire) // 영웅 고용 튜토리얼 시작
            {
                Main.I.userInfo.clientOption.heroHireTutorialStep = 1;
                SetStep(100);
                return true;
            }
        }

        return false;
    }

    public void GameExit()
    {
        Main.I.GameExit();
    }

    public void SetStep(int step_)
    {
        // Each step change also resets the step timer.
        _step  = step_;
        _stepTime = 0.0f;
    }
}
