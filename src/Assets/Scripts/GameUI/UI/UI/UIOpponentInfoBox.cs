/*
 * Shows one arena opponent's summary and lets the player start a battle against it. Enable fills
 * the texts from an OpponentInfo and stores its id and photo URL. Update asks UserImageManager for
 * the photo sprite every frame using those two values. The battle button checks the play count and
 * the allowed time before it opens the arena start dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOpponentInfoBox : MonoBehaviour
{
    public Image photo;
    public Text nicknameText;
    public Text levelText;
    public Text rankText;
    public Text attackText;

    public int uniqueId { get; private set; }
    public string photoUrl { get; private set; }

    private void Start()
    {
    }

    private void Update()
    {
        photo.sprite = UserImageManager.I.GetSprite(uniqueId, photoUrl);
    }

    public void Enable(bool enable_)
    {
        Enable(enable_, null);
    }

    public void Enable(bool enable_, OpponentInfo opponent_info)
    {
        // 상대 정보 박스는 활성화/비활성화 여부에 상관 없이 정보를 받기만 하면 즉시 설정한다.
        gameObject.SetActive(enable_);

        if (enable_ && opponent_info != null)
        {
            uniqueId = opponent_info.uniqueId;
            photoUrl = opponent_info.photoUrl;
            nicknameText.text = opponent_info.nickname;
            // The level shown is that of the CharacterIndex.HERO entry in heroDataList.
            levelText.text = opponent_info.heroDataList.dic[(int)CharacterIndex.HERO].level.value.ToString();
            rankText.text = opponent_info.rank.ToString("#,##0");
            attackText.text = opponent_info.attack.ToString("#,##0");
        }
    }

    public void OnBattleBtnClick()
    {
        // Blocked once playCount reaches 5, or while enablePlayTime is still after serverTime,
        // which gives a positive tick difference.
        if(Main.I.userInfo.userArenaInfo.playCount.value >= 5)
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1435].text);        // 전투 횟수가 초과되었습니다.
        else if(Main.I.userInfo.userArenaInfo.enablePlayTime.Subtract(Main.I.serverTime).Ticks > 0)
            Main.I.MessageBox(Main.I.stringTable.dic[39].text, Main.I.stringTable.dic[1436].text);        // 전투 가능한 시간이 아닙니다.
        else
            MainUIManager.I.arenaStartDlg.Enable(true, uniqueId);
    }
}
