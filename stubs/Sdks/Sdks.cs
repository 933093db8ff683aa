using System;
namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    public class PlayGamesPlatform 
    {
        public static bool DebugLogEnabled { get { return false; } set { } }
        public static PlayGamesPlatform Instance { get { return null; } }
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
        public static PlayGamesPlatform Activate() { return null; }
        public void Authenticate(Action<bool> callback) { }
        public bool IsAuthenticated() { return false; }
        public string GetUserId() { return null; }
        public string GetUserImageUrl() { return null; }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { }
    }
}
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder() { }
            public PlayGamesClientConfiguration Build() { return default(PlayGamesClientConfiguration); }
        }
    }
}
// Vungle Unity plugin (2.x/3.x-era static API, global namespace)
public static class Vungle
{
    public static event Action onAdEndedEvent { add { } remove { } }
    public static void init(string androidAppId, string iosAppId) { }
    public static bool isAdvertAvailable() { return false; }
    public static void playAd(bool incentivized = false, string user = "", int orientation = 6) { }
}
// UnityAdsHelper (helper script shipped with the Unity Ads 1.x asset package, global namespace)
public class UnityAdsHelper : UnityEngine.MonoBehaviour
{
    public static bool isReady(string zoneID = null) { return false; }
}
// Cross-promotion module referenced by adItem.cs (not defined in src; global namespace)
public class csCrossShock : UnityEngine.MonoBehaviour
{
    public static csCrossShock I { get { return null; } }
    public void RevEventImage(string appKey, string iconName) { }
    public static UnityEngine.Texture2D LoadTextureFile(string filePath) { return null; }
}
