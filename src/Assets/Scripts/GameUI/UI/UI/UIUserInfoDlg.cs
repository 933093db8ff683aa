/*
 * Account and option panel. Enable opens it on a tab, and SetTab shows that tab and reloads the
 * nickname, user id and every toggle from Main.I.userInfo. Each toggle handler flips the stored
 * option itself rather than reading the toggle. SaveOption then persists it and calls SetTab, so
 * the toggles match the stored values again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUserInfoDlg : UIDialogBase
{
    public enum Tab
    {
        ACCOUNT,
        OPTION
    }

    public GameObject accountTab;
    public GameObject optionTab;
    public Text nicknameText;
    public Text userIdText;
    public Toggle bgmToggle;
    public Toggle soundToggle;
    public Toggle eventAlarmToggle;
    public Toggle meatAlarmToggle;
    public Toggle koreanToggle;

    public Tab tab { get; private set; }

    public void Enable(bool enable_, Tab tab_)
    {
        base.Enable(enable_);
        if (enable_)
        {
            SetTab(tab_);
        }
    }

    public void SetTab(Tab tab_)
    {
        tab = tab_;
        accountTab.SetActive(tab == Tab.ACCOUNT);
        optionTab.SetActive(tab == Tab.OPTION);

        UserInfo user_info = Main.I.userInfo;
        nicknameText.text = user_info.nickname;
        userIdText.text = user_info.userUniqueId.ToString();
        bgmToggle.isOn = user_info.gameOption.playBgm;
        soundToggle.isOn = user_info.gameOption.playSound;
        eventAlarmToggle.isOn = user_info.gameOption.eventAlarm;
        meatAlarmToggle.isOn = user_info.gameOption.meatAlarm;
        koreanToggle.isOn = Main.I.languageCode == "ko";
    }

    public void OnAccountTabClick()
    {
        SetTab(Tab.ACCOUNT);
    }

    public void OnOptionTabClick()
    {
        SetTab(Tab.OPTION);
    }

    public void OnNicknameBtnClick()
    {
        MainUIManager.I.nicknameDlg.Enable(true);
    }

    public void OnAccountResetBtnClick()
    {
        MainUIManager.I.accountResetDlg.Enable(true);
    }

    public void OnBgmToggle()
    {
        Main.I.userInfo.gameOption.playBgm = !Main.I.userInfo.gameOption.playBgm;
        // Turning music off stops the current track at once; turning it on starts nothing here.
        if (Main.I.userInfo.gameOption.playBgm == false)
        {
            SoundManager.I.StopBgm();
        }
        SaveOption();
    }

    public void OnSoundToggle()
    {
        Main.I.userInfo.gameOption.playSound = !Main.I.userInfo.gameOption.playSound;
        SaveOption();
    }

    public void OnEventAlarmToggle()
    {
        Main.I.userInfo.gameOption.eventAlarm = !Main.I.userInfo.gameOption.eventAlarm;
        SaveOption();
    }

    public void OnMeatAlarmToggle()
    {
        Main.I.userInfo.gameOption.meatAlarm = !Main.I.userInfo.gameOption.meatAlarm;
        SaveOption();
    }

    // 다음 실행부터 적용
    public void OnLanguageToggle()
    {
        // Any code other than "ko" switches to "ko"; only "ko" switches to "en".
        Main.I.languageCode = (Main.I.languageCode == "ko") ? "en" : "ko";
        Main.I.SaveLanguageCode();
        SetTab(tab);
    }

    private void SaveOption()
    {
        // Resyncing through SetTab keeps the current tab and repaints the toggles.
        Main.I.userInfo.gameOption.SaveOption();
        SetTab(tab);
    }
}
