/*
 * Shows one arena battle record as a list row. SetRecord first decides whether the local user
 * attacked or defended. It then fills in the win image, the rank change, the other player's level
 * and name, and the time elapsed since the battle. attackFlag keeps that choice, so Update shows
 * the other player's photo every frame. The info button opens the record detail dialog for the
 * stored record.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIArenaRecordInfoBox : MonoBehaviour
{
    public SingleImage winImage;
    public SingleImage changeRankIcon;
    public Image bg;
    public Image opponentPhoto;
    public Text levelText;
    public Text nicknameText;
    public Text changeRankText;
    public Text timeText;

    public ArenaRecordInfo arenaRecordInfo { get; private set; }
    /// <summary>
    /// True when the local user was the attacker, which makes the defender the other player.
    /// </summary>
    public bool attackFlag { get; private set; }

	void Start()
	{
        
    }
    
	void Update()
	{
        if (attackFlag)
            opponentPhoto.sprite = UserImageManager.I.GetSprite(arenaRecordInfo.defender.uniqueId, arenaRecordInfo.defender.photoUrl);
        else
            opponentPhoto.sprite = UserImageManager.I.GetSprite(arenaRecordInfo.attacker.uniqueId, arenaRecordInfo.attacker.photoUrl);
    }
    
    public void OnInfoBtnClick()
    {
        MainUIManager.I.arenaRecordInfoDlg.Enable(true, arenaRecordInfo);

        SoundManager.I.PlaySound("Button01");
    }
    
    public void SetRecord(ArenaRecordInfo arena_record_info)
    {
        arenaRecordInfo = arena_record_info;

        // 내가 공격한 입장일 때
        if (arenaRecordInfo.attacker.uniqueId == Main.I.userInfo.userUniqueId)
        {
            // 이긴 경우
            if (arenaRecordInfo.win == 1)
            {
                winImage.SetImage(1);
                changeRankIcon.SetImage(1);
                // Rank change when the user attacked and won: attacker rank minus defender rank,
                // for example 120 - 80 = 40, shown in green.
                int rankDifference = arenaRecordInfo.attacker.rank - arenaRecordInfo.defender.rank;
                changeRankText.color = Color.green;
                changeRankText.text = rankDifference.ToString("#,##0");
            }
            // 진 경우
            else
            {
                // Any win value other than 1 counts as a loss: rank icon 0 and no rank change
                // text.
                winImage.SetImage(2);
                changeRankIcon.SetImage(0);
                changeRankText.text = string.Empty;
            }

            // 적의 level, nickname
            levelText.text = arenaRecordInfo.defender.level.ToString();
            nicknameText.text = arenaRecordInfo.defender.nickname;

            attackFlag = true;
        }
        else
        {
            // 이긴 경우
            if (arenaRecordInfo.win == 1)
            {
                winImage.SetImage(4);
                changeRankIcon.SetImage(2);
                // When the user defended and the record's win is 1, the value is defender rank
                // minus attacker rank, shown in cyan; for example, defender 30 and attacker 45
                // give -15.
                int rankDifference = arenaRecordInfo.defender.rank - arenaRecordInfo.attacker.rank;
                changeRankText.color = Color.cyan;
                changeRankText.text = rankDifference.ToString("#,##0");
            }
            // 진 경우
            else
            {
                winImage.SetImage(3);
                changeRankIcon.SetImage(0);
                changeRankText.text = string.Empty;
            }

            // 적의 level, nickname
            levelText.text = arenaRecordInfo.attacker.level.ToString();
            nicknameText.text = arenaRecordInfo.attacker.nickname;

            attackFlag = false;
        }

        // Time since the battle on the server clock, shown only in its largest nonzero unit: 1 day
        // 3 hours shows the day count, 2 hours 40 minutes shows the hour count, and under an hour
        // shows the minutes.
        TimeSpan timeSpan = Main.I.serverTime.Subtract(arenaRecordInfo.startTime);

        if (timeSpan.Days > 0)
        {
            timeText.text = timeSpan.Days.ToString() + Main.I.stringTable.dic[1430].text;
        }
        else if (timeSpan.Hours > 0)
        {
            timeText.text = timeSpan.Hours.ToString() + Main.I.stringTable.dic[1423].text;
        }
        else
        {
            timeText.text = timeSpan.Minutes.ToString() + Main.I.stringTable.dic[1422].text;
        }
    }
    
    /// <summary>
    /// Toggles only bg, leaving the row's own object active.
    /// </summary>
    public void Enable(bool enable_)
    {
        bg.gameObject.SetActive(enable_);
    }
}
