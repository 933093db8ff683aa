/*
 * Enabling opens the Google Play Games achievements screen; disabling does nothing.
 */
using UnityEngine;
using GooglePlayGames;

public class UIGooglePlayWindow : MonoBehaviour
{
    public void Enable(bool enable_)
    {
        if (enable_)
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }
}
