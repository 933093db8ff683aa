using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

// Google Play Games: signs in when not yet signed in, otherwise lists the achievements reported so far.
public class UIGooglePlayWindow : MonoBehaviour
{
    public GameObject signInButton;
    public Text achievementText;

    public void Enable(bool enable_)
    {
        gameObject.SetActive(enable_);
        if (enable_)
        {
            bool authenticated = PlayGamesPlatform.Instance.IsAuthenticated();
            signInButton.SetActive(!authenticated);

            string text = string.Empty;
            foreach (var achievement in PlayGamesPlatform.achievementProgress)
            {
                text += achievement.Key + " " + achievement.Value + "%\n";
            }
            achievementText.text = text;
        }
    }

    public void OnSignInBtnClick()
    {
        PlayGamesPlatform.Instance.Authenticate((bool success_) => { Enable(true); });
    }

    public void OnCloseBtnClick()
    {
        Enable(false);
    }
}
