/*
 * Runs the arena victory result screen as a timed step machine driven from Update. Enable fills
 * the hero icons and rank texts, clears all pending flags and starts step 0. The steps then run
 * the hero experience animation, the level comparison, the high-rank check and a final delay, and
 * SetStep resets the shared step timer. Alongside the steps, a small queue shows at most one
 * pending popup each frame while the unlock and new-rank dialogs are both closed. The exit button
 * stays disabled until step 2 completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIArenaClearDlg : UIDialogBase
{
    public Button exitButton;
    public UIHeroResultIcon[] heroResultIcon = new UIHeroResultIcon[5];
    public Text prevRankText;
    public Text currentRankText;
    public Text upRankText;

    /// <summary>
    /// These pending popups are set during step 1 or 2 and used up one at a time by the queue at
    /// the end of Update.
    /// </summary>
    private bool _leaderLevelUpFlag = false;
    private bool _unlockSkillUpgradeFlag = false;
    private bool _unlockArenaFlag = false;
    private bool _unlockRuneEnhanceFlag = false;
    private bool _newhighRank = false;

    /// <summary>
    /// Holds the current step and the seconds spent in it; step 99 has no case, so the machine sits
    /// idle there.
    /// </summary>
    private int _step = 0;
    private float _stepTime = 0.0f;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        ArenaUIManager uiMgr_ = GameUIManager.I.GetComponent<ArenaUIManager>();

        _stepTime += Time.deltaTime;

        switch (_step)
        {
            case 0:
                {
                    if (_stepTime >= 1.0f)
                    {
                        for (int i = 0; i < GameManager.I.userData.heroList.list.Count; i++)
                        {
                            heroResultIcon[i].PlayAnimation();
                        }

                        SoundManager.I.PlaySound("ExpUp");

                        SetStep(1);
                    }
                }
                break;

            case 1:
                {
                    var heroIcon = heroResultIcon[0];

                    // Only the first icon is polled; once its animation stops, the level held by
                    // GameManager's hero list is compared with the updated level in userInfo.
                    if (heroIcon.isAnimation == false)
                    {
                        int playerBeforeLevel = GameManager.I.userData.heroList.dic[(int)CharacterIndex.HERO].level;
                        var playerData = Main.I.userInfo.userHeroDataList.dic[(int)CharacterIndex.HERO];

                        if (playerBeforeLevel < playerData.level.value)
                        {
                            _leaderLevelUpFlag = true;

                            // Each threshold fires only when it is crossed in this result, e.g.
                            // going from level 4 to 11 sets the level-5 and level-10 unlocks but
                            // not level 15.
                            if (playerBeforeLevel < 5 &&
                                playerData.level.value >= 5)
                            {
                                _unlockSkillUpgradeFlag = true;
                            }

                            if (playerBeforeLevel < 10 &&
                                playerData.level.value >= 10)
                            {
                                _unlockArenaFlag = true;
                            }

                            if (playerBeforeLevel < 15 &&
                                playerData.level.value >= 15)
                            {
                                _unlockRuneEnhanceFlag = true;
                            }
                        }

                        SetStep(2);
                    }
                } 
                break;

            case 2:
                {
                    // Waits until any leader level-up popup shown by the queue below has been
                    // closed.
                    if (uiMgr_.leaderLevelUpDlg.IsActive() == false )
                    {
                        if (ArenaManager.arenaHighRank > Main.I.userInfo.userArenaInfo.highRank)
                        {
                            _newhighRank = true;
                        }

                        exitButton.interactable = true;

                        SetStep(3);
                    }
                }
                break;

            case 3:
                {
                    if (_stepTime >= 1.0f)
                    {
                        SetStep(99);
                    }
                }
                break;
        }

        // The popup queue runs every frame, and the else-if chain shows only the first pending
        // flag in this priority order, clearing it so it is not shown again.
        if (uiMgr_.unlockDlg.IsActive() == false &&
            uiMgr_.newArenaRankDlg.IsActive() == false)
        {
            if (_leaderLevelUpFlag == true)
            {
                // The level shown comes from the same GameManager hero list that step 1 treats as
                // the before-level.
                uiMgr_.leaderLevelUpDlg.Enable(true, GameManager.I.userData.heroList.dic[(int)CharacterIndex.HERO].level);

                _leaderLevelUpFlag = false;
            }
            else if (_unlockSkillUpgradeFlag == true)
            {
                uiMgr_.unlockDlg.Enable(true, UIUnlockDlg.Type.SKILL_UPGRADE);

                _unlockSkillUpgradeFlag = false;
            }
            else if (_unlockArenaFlag == true)
            {
                uiMgr_.unlockDlg.Enable(true, UIUnlockDlg.Type.ARENA);

                _unlockArenaFlag = false;
            }
            else if (_unlockRuneEnhanceFlag == true)
            {
                uiMgr_.unlockDlg.Enable(true, UIUnlockDlg.Type.RUNE_ENHANCE);

                _unlockRuneEnhanceFlag = false;
            }
            else if (_newhighRank == true)
            {
                uiMgr_.newArenaRankDlg.Enable(true);

                _newhighRank = false;
            }
        }
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_ == true)
        {
            // Experience per hero is taken from the stage table entry for the player's current
            // normal-chapter progress stage.
            int stageExp = Main.I.stageTable.dic[Main.I.userInfo.userStageInfo.progressStageId[ChapterType.NORMAL]].exp;
            List<HeroBase> list = GameManager.I.userData.heroList.list;

            for (int i = 0; i < heroResultIcon.Length; i++)
            {
                if (i < list.Count)
                {
                    HeroBase hero = list[i];

                    heroResultIcon[i].Init(hero.id, hero.level, hero.exp, stageExp);
                }
                else
                {
                    heroResultIcon[i].Init();
                }
            }

            _leaderLevelUpFlag = false;
            _unlockSkillUpgradeFlag = false;
            _unlockArenaFlag = false;
            _unlockRuneEnhanceFlag = false;
            _newhighRank = false;

            exitButton.interactable = false;

            // Previous rank minus new rank, so a climb from 120 to 95 gives 25 and displays as
            // (▲25); the #,##0 format adds thousands separators, e.g. 1234 becomes 1,234.
            int arenaUpRank = ArenaManager.arenaRank - Main.I.userInfo.userArenaInfo.rank; //up

            prevRankText.text = ArenaManager.arenaRank.ToString("#,##0");
            currentRankText.text = Main.I.userInfo.userArenaInfo.rank.ToString("#,##0");
            upRankText.text = "(▲" + arenaUpRank.ToString("#,##0") + ")";


            SetStep(0);
        }
    }

    public void OnExitButtonClick()
    {
        Main.I.LoadLevelBridge("Main");
    }

    protected override void OnEscapeClick()
    {
        OnExitButtonClick();
    }

    /// <summary>
    /// Resetting the timer here makes the one-second waits in steps 0 and 3 count from entry into
    /// the step.
    /// </summary>
    public void SetStep(int step_)
    {
        _step = step_;
        _stepTime = 0.0f;
    }
}
