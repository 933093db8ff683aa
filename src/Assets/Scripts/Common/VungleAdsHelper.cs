/*
 * Plays Vungle ads and reports their end to a callback. Start initializes Vungle once via a static
 * flag; Awake and OnDestroy manage the ad-ended subscription, whose handler calls the action
 * PlayAd stored.
 */
using UnityEngine.Advertisements;
using System;
using UnityEngine;

public class VungleAdsHelper : MonoBehaviour
{
    public string androidAppId = string.Empty;
    public string iosAppId = string.Empty;
    
    static System.Action<ShowResult> _adEndAction = null;

    static public bool isInitialized { get; private set; }

    // Use this for initialization
    void Awake()
    {
        Vungle.onAdEndedEvent += OnAdEndedEvent;
    }

    // Use this for initialization
    void Start()
    {
        if (false == isInitialized)
        {
            Vungle.init(androidAppId, iosAppId);
            isInitialized = true;
        }
    }

    private void OnDestroy()
    {
        Vungle.onAdEndedEvent -= OnAdEndedEvent;
    }

    /// <summary>
    /// Always reports Finished; the action is not cleared, so later ad ends call it again until
    /// PlayAd replaces it.
    /// </summary>
    void OnAdEndedEvent()
    {
        if (null != _adEndAction)
            _adEndAction(ShowResult.Finished);
    }

    // Update is called once per frame
    void Update()
    {
    }

    static public void PlayAd(System.Action<ShowResult> ad_end_action)
    {
        // With no ad available, the action is neither stored nor ever invoked.
        if (false == IsReady())
            return;

        Vungle.playAd(true, string.Empty, 6);
        _adEndAction = ad_end_action;
    }

    static public bool IsReady()
    {
        return Vungle.isAdvertAvailable();
    }
}
