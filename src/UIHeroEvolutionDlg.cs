/*
 * Before-and-after dialog for a hero's star increase. The Enable overload that takes a hero id
 * opens through the base animation. It fills the old side with one star less and the new side with
 * the current star, taking HP and average attack from HeroTable. The effect and sound start once
 * the open completes. OK or Escape refresh the hero list and this hero's state dialog, then close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroEvolutionDlg : UIDialogBase
{
    public GameObject dialogEffect;

    [System.Serializable]
    public class HeroInfo
    {
        public UIHeroIcon heroIcon;
        public Text hpText;
        public Text atkText;
    }
    public HeroInfo oldHeroInfo;
    public HeroInfo newHeroInfo;

    public int heroId { get; private set; }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public void OnOkBtnClick()
    {
        MainUIManager.I.heroListDlg.UpdateHeroInfo();
        MainUIManager.I.heroStateInfoDlg.SetHeroInfo(heroId);

        Enable(false);
    }

    protected override void OnEscapeClick()
    {
        OnOkBtnClick();
    }

    protected override void EnableEndEvent()
    {
        // The effect and sound start before the base clears isAnimation.
        dialogEffect.SetActive(true);
        SoundManager.I.PlaySound("NewHero");

        base.EnableEndEvent();
    }

    protected override void DisableStartEvent()
    {
        dialogEffect.SetActive(false);
    }

    public void Enable(bool enable_, int hero_id)
    {
        // This goes through the virtual Enable(bool), so the dialog opens or closes animated.
        // heroId and the texts change only when opening.
        base.Enable(enable_);

        if (enable_)
        {
            heroId = hero_id;
            UserInfo.UserHeroData _user_hero_data = Main.I.userInfo.userHeroDataList.dic[heroId];

            oldHeroInfo.heroIcon.SetHero(_user_hero_data.id, _user_hero_data.level.value, _user_hero_data.star.value - 1, _user_hero_data.hire);
            // The format keeps at most one decimal, so 1234.56 shows as 1,234.6.
            oldHeroInfo.hpText.text = HeroTable.GetHeroHp(_user_hero_data.id, _user_hero_data.star.value -1, _user_hero_data.level.value).ToString("#,##0.#");
            oldHeroInfo.atkText.text = HeroTable.GetHeroAtkAverage(_user_hero_data.id, _user_hero_data.star.value -1, _user_hero_data.level.value).ToString("#,##0.#");

            newHeroInfo.heroIcon.SetHero(_user_hero_data.id, _user_hero_data.level.value, _user_hero_data.star.value, _user_hero_data.hire);
            newHeroInfo.hpText.text = HeroTable.GetHeroHp(_user_hero_data.id, _user_hero_data.star.value, _user_hero_data.level.value).ToString("#,##0.#");
            newHeroInfo.atkText.text = HeroTable.GetHeroAtkAverage(_user_hero_data.id, _user_hero_data.star.value, _user_hero_data.level.value).ToString("#,##0.#");
        }
    }
}
