/*
 * A single-connection request queue for the game server. Send only enqueues. Update starts the
 * next request whenever none is in flight, hands it to WebManager and routes the result to
 * OnSuccess or OnFailure, which clear the in-flight slot so the queue can advance. OnSuccess
 * parses the JSON reply, stores its code in lastErrorCode and runs the callback only when the code
 * is zero; otherwise, and on transport failure, a message box is shown instead. The static Get
 * helpers read reply fields with defaults, and the Set helpers copy hero, arena and mission data
 * into Main.I.userInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public partial class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// One queued call: the server path appended to the base address, its form, and the callback
    /// for a successful reply.
    /// </summary>
    private class Request
    {
        public string name;
        public WWWForm form;
        public Action<JsonElement> onReply;
    }

    /// <summary>
    /// This is resolved once, when the class is first used, so later changes to the environment
    /// have no effect.
    /// </summary>
    public static string serverAdress = GetServerAdress();

    public ErrorCode lastErrorCode { get; private set; }

    private WebManager _webManager;
    private Queue<Request> _requestQueue = new Queue<Request>();
    /// <summary>
    /// This holds the request now in flight; null means idle, and at most one is sent at a time.
    /// </summary>
    private Request _request;

    private static NetworkManager _instance = null;

    public static NetworkManager I
    {
        get
        {
            return GetInstance();
        }
    }

    /// <summary>
    /// The object is looked up by name on every access, and one is created if none exists, so the
    /// instance lives on a GameObject named NetworkManager.
    /// </summary>
    private static NetworkManager GetInstance()
    {
        GameObject obj = GameObject.Find("NetworkManager");

        if (obj != null)
        {
            _instance = obj.GetComponent<NetworkManager>();
        }
        else
        {
            _instance = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        }

        return _instance;
    }

    private static string GetServerAdress()
    {
        string address = Environment.GetEnvironmentVariable("SERVER_ADDRESS");

        if (string.IsNullOrEmpty(address))
        {
            return "http://203.0.113.10/";
        }

        return address.EndsWith("/") ? address : address + "/";
    }

    void Awake()
    {
        // This keeps the object across scene loads, so queued requests and their callbacks outlive
        // scene changes.
        DontDestroyOnLoad(gameObject);
        _webManager = gameObject.AddComponent<WebManager>();
        gameObject.AddComponent<VungleAdsHelper>();
    }

    void Update()
    {
        if (_request != null)
        {
            // While a request is in flight, WebManager's error flag is treated as a timeout and
            // fails the request; nothing new starts until the slot is cleared.
            if (_webManager.error)
            {
                OnFailure(_request, "Time out");
            }
        }
        else if (_requestQueue.Count > 0)
        {
            Request request = _requestQueue.Dequeue();
            _request = request;
            // Both callbacks capture the request, so OnSuccess and OnFailure can tell whether it
            // is still the current one.
            _webManager.ConnectWebData(serverAdress + request.name, request.form, (string text_) => OnSuccess(request, text_), (string error_) => OnFailure(request, error_));
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public bool IsWaitingReply()
    {
        // Returns true while a request is in flight or any are still queued.
        return _request != null || _requestQueue.Count > 0;
    }

    private void Send(string name_, WWWForm form_, Action<JsonElement> on_reply)
    {
        Request request = new Request();
        request.name = name_;
        request.form = form_;
        request.onReply = on_reply;
        _requestQueue.Enqueue(request);
    }

    private WWWForm UserForm(int user_key, int user_unique_id)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_key", user_key);
        form.AddField("user_unique_id", user_unique_id);
        return form;
    }

    private void OnSuccess(Request request_, string text_)
    {
        // A reply for a request that is no longer current is dropped.
        if (request_ != _request)
            return;

        _request = null;

        using (JsonDocument document = JsonDocument.Parse(text_))
        {
            JsonElement reply = document.RootElement;

            // A reply without a code reads as 0 and counts as success.
            lastErrorCode = (ErrorCode)GetInt(reply, "code");

            if (lastErrorCode != ErrorCode.NONE)
            {
                Main.I.MessageBox(Main.I.stringTable.dic[39].text, GetString(reply, "message"), null);
            }
            else if (request_.onReply != null)
            {
                request_.onReply(reply);
            }
        }
    }

    private void OnFailure(Request request_, string error_)
    {
        // A failure is ignored only when a different request is current; with none current it
        // still disconnects and reports. The failed request is not retried, and the queue resumes
        // on the next Update.
        if (request_ != _request && _request != null)
            return;

        _webManager.DisconnectWebData(_webManager.www);
        _request = null;
        lastErrorCode = ErrorCode.NETWORK_ERROR;

        Main.I.MessageBox(Main.I.stringTable.dic[39].text, error_, null);
    }

    private static int GetInt(JsonElement element_, string name_)
    {
        JsonElement value;
        // A missing field gives 0; a present non-integer value makes GetInt32 throw.
        return element_.TryGetProperty(name_, out value) ? value.GetInt32() : 0;
    }

    private static string GetString(JsonElement element_, string name_)
    {
        JsonElement value;
        // A missing field gives an empty string, and a JSON null gives null.
        return element_.TryGetProperty(name_, out value) ? value.GetString() : string.Empty;
    }

    private static DateTime GetTime(JsonElement element_, string name_)
    {
        string text = GetString(element_, name_);
        // Missing or empty text gives DateTime.MinValue; any other text must match the format
        // exactly, or ParseExact throws.
        return text.Length == 0 ? DateTime.MinValue : DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    private static string Join(int[] values_)
    {
        // For example, {3, 5, 8} becomes "3,5,8".
        return string.Join(",", values_);
    }

    // 서버가 보내는 영웅 (룬 포함)
    private void SetHeroData(JsonElement hero_, UserInfo.UserHeroData hero_data, ListEx<int, UserInfo.UserRuneData> rune_data_list)
    {
        hero_data.SetUniqueId(GetInt(hero_, "unique_id"));
        // A star of 0 leaves the current star untouched; only the first skill level slot is
        // written.
        if (GetInt(hero_, "star") != 0)
            hero_data.star.value = GetInt(hero_, "star");
        hero_data.level.value = GetInt(hero_, "level");
        hero_data.exp.value = GetInt(hero_, "exp");
        hero_data.skillLevelArray[0].value = GetInt(hero_, "skill_level");

        int slot = 0;
        // The position in the runes array is the equip slot. A zero or unknown rune id leaves that
        // slot unchanged but still advances the slot, so [0, 57] equips only slot 1.
        foreach (JsonElement runeUid in hero_.GetProperty("runes").EnumerateArray())
        {
            if (runeUid.GetInt32() != 0 && rune_data_list.dic.ContainsKey(runeUid.GetInt32()))
            {
                hero_data.equipRuneDataArray[slot].uniqueId = runeUid.GetInt32();
                rune_data_list.dic[runeUid.GetInt32()].Equip(hero_data.id, slot);
            }
            slot++;
        }
    }

    private void SetArenaInfo(JsonElement arena_)
    {
        UserInfo.UserArenaInfo arenaInfo = Main.I.userInfo.userArenaInfo;
        arenaInfo.rank = GetInt(arena_, "rank");
        arenaInfo.highRank = GetInt(arena_, "high_rank");
        arenaInfo.winCount.value = GetInt(arena_, "win_count");
        arenaInfo.playCount.value = GetInt(arena_, "play_count");
        arenaInfo.enablePlayTime = GetTime(arena_, "enable_play_time");
        // The defence lineup is rebuilt from scratch, skipping zero entries.
        arenaInfo.defenceSelectHeroId.Clear();
        foreach (JsonElement heroId in arena_.GetProperty("defence").EnumerateArray())
        {
            if (heroId.GetInt32() != 0)
                arenaInfo.defenceSelectHeroId.Add(heroId.GetInt32());
        }
        arenaInfo.oldDefenceAttack = GetInt(arena_, "defence_attack");
        arenaInfo.oldDefenceHp = GetInt(arena_, "defence_hp");
    }

    private UserInfo.UserDailyMissionData SetDailyMissionData(JsonElement mission_)
    {
        DailyMissionType missionType = (DailyMissionType)GetInt(mission_, "id");
        UserInfo.UserDailyMissionData missionData;
        // Missions are keyed by the id cast to DailyMissionType; an unseen id creates and
        // registers a new entry before the fields are overwritten.
        if (!Main.I.userInfo.userDailyMissionDataList.dic.TryGetValue(missionType, out missionData))
        {
            missionData = new UserInfo.UserDailyMissionData(missionType, GetInt(mission_, "id"));
            Main.I.userInfo.userDailyMissionDataList.Add(missionType, missionData);
        }
        missionData.value = GetInt(mission_, "value");
        missionData.acceptFlag = GetInt(mission_, "accept_flag");
        missionData.updateTime = GetTime(mission_, "update_time");
        missionData.endTime = GetTime(mission_, "end_time");
        return missionData;
    }
}
