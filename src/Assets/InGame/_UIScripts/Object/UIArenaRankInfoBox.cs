/*
 * Shows one ranker as a list row. SetUser stores the OpponentInfo and fills in rank, level, name,
 * wins, attack and hp, while Update refreshes the photo from UserImageManager every frame.
 * Pressing the photo opens the shared opponent info window, first fetching the ranker's heroes
 * from the server when none are held. Releasing the photo closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArenaRankInfoBox : MonoBehaviour
{
    public SingleImage bg;
    public SingleImage rankImage;
    public SingleImage photoFrame;
    public Image userPhoto;
    public Text rankText;
    public Text levelText;
    public Text nicknameText;
    public Text winText;
    public Text hpText;
    public Text attackText;
	public OpponentInfo userInfo;

	void Start()
	{

	}

	void Update()
	{
        userPhoto.sprite = UserImageManager.I.GetSprite(userInfo.uniqueId, userInfo.photoUrl);
    }

    public void OnPhotoPointerDown()
    {
		// 자신의 정보를 볼 때는 적의 히어로 정보를 요청하지 않도록 한다
		if (userInfo.uniqueId == Main.I.userInfo.userUniqueId)
			return;

		// An empty heroDataList means the ranker's heroes have not been received, so they are
		// requested instead of opening the window.
		if (userInfo.heroDataList.list.Count == 0)
        {
			// [Net]적의 정보를 요청하도록 한다
			NetworkManager.I.GetArenaRankerInfo(Main.I.userInfo.userKey, Main.I.userInfo.userUniqueId, userInfo.uniqueId, userInfo.rank);
        }
		// 이미 함께 정보를 보냈을 경우
        else
            ShowOpponentInfoWindow();
    }

    public void ShowOpponentInfoWindow()
    {
        MainUIManager.I.opponentInfoWindow.Enable(true, userInfo);
        // Places the window 50 units to the right of the photo.
        MainUIManager.I.opponentInfoWindow.transform.position = userPhoto.transform.position + new Vector3(50, 0, 0);
    }

    public void OnPhotoPointerUp()
    {
        MainUIManager.I.opponentInfoWindow.Enable(false);
    }

    public void SetUser(OpponentInfo opponent_info)
    {
        userInfo = opponent_info;

        // The user's own row swaps the bg and frame image indexes (0 and 1) relative to other
        // rankers.
        if (userInfo.uniqueId == Main.I.userInfo.userUniqueId)
        {
            bg.SetImage(0);
            photoFrame.SetImage(1);
        }
        else
        {
            bg.SetImage(1);
            photoFrame.SetImage(0);
        }

        // Ranks 1 to 3 use rankImage with the rank as the image index and leave the text blank;
        // higher rank numbers show the number itself, for example 1,234.
        if (userInfo.rank <= 3)
        {
            rankImage.gameObject.SetActive(true);
            rankImage.SetImage(userInfo.rank);
            rankText.text = string.Empty;
        }
        else
        {
            rankImage.gameObject.SetActive(false);
            rankText.text = userInfo.rank.ToString("#,##0");
        }

        levelText.text = userInfo.level.ToString();
        nicknameText.text = userInfo.nickname;
        winText.text = Main.I.stringTable.dic[1427].text + " : " + userInfo.winCount.ToString("#,##0");
        attackText.text = userInfo.attack.ToString("#,##0");
        hpText.text = userInfo.hp.ToString("#,##0");
    }

    /// <summary>
    /// Toggles only bg, leaving this row's own object active.
    /// </summary>
    public void Enable(bool enable_)
    {
        bg.gameObject.SetActive(enable_);
    }
}
