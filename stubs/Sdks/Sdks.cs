// Plain stand-ins of the outside SDKs the game's scripts name. Nothing here reaches a network or a device.
using System;
using System.Collections.Generic;

// Stands in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): sign-in always succeeds
// as the local player, whose id is the setting GOOGLE_PLAYER_ID (environment variable); the achievements view
// prints the progress reported.
namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public const string DefaultPlayerId = "g00000000000000000001";

        private static PlayGamesPlatform _instance;
        private bool _authenticated;
        private readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            _authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public string GetUserId()
        {
            string id = Environment.GetEnvironmentVariable("GOOGLE_PLAYER_ID");
            return string.IsNullOrEmpty(id) ? DefaultPlayerId : id;
        }

        public string GetUserImageUrl()
        {
            return string.Empty;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            _achievements[achievementID] = progress;
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowAchievementsUI()
        {
            List<string> shown = new List<string>();
            foreach (KeyValuePair<string, double> achievement in _achievements)
            {
                shown.Add(achievement.Key + " " + achievement.Value + "%");
            }
            UnityEngine.Debug.Log("Google Play achievements: " + string.Join(", ", shown));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

// Stands in for the Vungle ads plugin: an ad is always available and, when played, ends on the next frame
// (as a real ad's end arrives after playAd has returned).
public static class Vungle
{
    public static event Action onAdEndedEvent;

    private class ShownAd : UnityEngine.MonoBehaviour
    {
        void Update()
        {
            if (onAdEndedEvent != null)
            {
                onAdEndedEvent();
            }
            Destroy(gameObject);
        }
    }

    public static void init(string androidAppId, string iosAppId)
    {
    }

    public static bool isAdvertAvailable()
    {
        return true;
    }

    public static void playAd(bool incentivized = false, string user = "", int orientation = 6)
    {
        new UnityEngine.GameObject("VungleAd").AddComponent<ShownAd>();
    }
}

// Stands in for the helper script of the Unity Ads package: a rewarded video is always ready.
public static class UnityAdsHelper
{
    public static bool isReady(string zoneID = null)
    {
        return true;
    }
}

// Stands in for the cross-promotion SDK (used only by adItem): no event images to fetch.
public class csCrossShock : UnityEngine.MonoBehaviour
{
    private static csCrossShock _instance;

    public static csCrossShock I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnityEngine.GameObject("csCrossShock").AddComponent<csCrossShock>();
            }
            return _instance;
        }
    }

    public void RevEventImage(string appKey, string iconName)
    {
    }

    public static UnityEngine.Texture2D LoadTextureFile(string filePath)
    {
        return null;
    }
}
