/*
 * Draws a hero portrait from the hero table, using either given values or the user's stored hero
 * record. Hired heroes get frames that follow their star count, a leader mark when their class is
 * LEADER, a level label and stars. Unhired heroes are grayed out, use frame 1, and have their
 * stars and level hidden. SetStar then lays out the active stars centered on the pivot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroIcon : MonoBehaviour
{
    public GameObject starPivot;
    public GameObject[] star = new GameObject[5];
    public SingleImage heroFrame;
    public SingleImage classIcon;
    public SingleImage classFrame;
    public Image leaderMark;
    public Image heroIcon;
    public Image levelBg;
    public Text levelText;
    public Material grayScaleMaterial;

    public int heroId { get; private set; }

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// hire_ decides between the colored, fully detailed look and the grayscale look.
    /// </summary>
    public void SetHero(int hero_id, int level_, int star_, bool hire_)
    {
        heroId = hero_id;

        HeroTable.HeroData _hero_data = Main.I.heroTable.dic[heroId];

        classIcon.SetImage((int)_hero_data.classType);
        classFrame.SetImage(star_);
        heroIcon.sprite = Main.I.heroIconDic[heroId];

        if (hire_)
        {
            heroFrame.SetImage(star_);
            classFrame.SetImage(star_);

            if (_hero_data.classType == ClassType.LEADER)
            {
                leaderMark.gameObject.SetActive(true);
            }
            else
            {
                leaderMark.gameObject.SetActive(false);
            }

            // Restores the default material, so an icon that an earlier call grayed out shows in
            // color again when reused.
            heroIcon.gameObject.GetComponent<Image>().material = heroIcon.gameObject.GetComponent<Image>().defaultMaterial;
            starPivot.SetActive(true);
            levelBg.gameObject.SetActive(true);
            levelText.text = level_.ToString();
        }
        else
        {
            heroFrame.SetImage(1);
            classFrame.SetImage(1);
            leaderMark.gameObject.SetActive(false);

            heroIcon.gameObject.GetComponent<Image>().material = grayScaleMaterial;
            starPivot.SetActive(false);
            levelBg.gameObject.SetActive(false);
        }

        // Runs in both cases; for unhired heroes the stars are laid out but stay hidden under the
        // inactive starPivot.
        SetStar(star_);
    }

    public void SetHero(int id_)
    {
        UserInfo.UserHeroData _user_hero_data = Main.I.userInfo.userHeroDataList.dic[id_];
        // Pulls level, star and hire state from the user's hero record for this id.
        SetHero(id_, _user_hero_data.level.value, _user_hero_data.star.value, _user_hero_data.hire);
    }

    private void SetStar(int star_)
    {
        float size = 14.0f;
        // Centers the row at 14-unit spacing. With 3 stars, x starts at -14, giving -14, 0 and 14;
        // a single star sits at 0. A star count of 0 hides every star, and counts above the array
        // length show only as many stars as the array holds.
        float x = -(star_ - 1) * (size / 2.0f);
        for (int i = 0; i < star.Length; ++i)
        {
            if (i < star_)
            {
                RectTransform trans = star[i].GetComponent<RectTransform>();
                trans.anchoredPosition = new Vector2(x, 0.0f);
                star[i].SetActive(true);
                x += size;
            }
            else
            {
                star[i].SetActive(false);
            }
        }
    }
}
