// The tests' side of the host: the game server stand-in started in-process on a free port, and a fresh
// program (engine stand-in reset, its own PlayerPrefs file and device id) loaded at the Title scene.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The server and the game's statics are process-wide, which is why the assembly turns off parallel
/// tests.
/// </summary>
public static class Play
{
    static GameServer.Server _server;

    public static GameServer.Server Server
    {
        get
        {
            if (_server == null)
            {
                // Port 0 lets the system choose a free port; the listener is stopped so the server
                // can bind it.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                _server = new GameServer.Server();
                _server.Start(port);
                // The program reads the server's address from this variable.
                Environment.SetEnvironmentVariable("SERVER_ADDRESS", "http://127.0.0.1:" + port + "/");
            }
            return _server;
        }
    }

    // What the program wrote to standard error since its start (the engine's "Exception in ..." lines).
    public static StringWriter Errors { get; private set; }

    // Starts the program as a new install on a device with that id (or restarts it, keeping its PlayerPrefs).
    public static void Start(string deviceId, bool keepPrefs = false, int seed = 1)
    {
        // A new writer each start, so Errors holds only this run's output.
        Console.SetError(Errors = new StringWriter());
        GameServer.Server server = Server;
        // One prefs file per device id keeps tests' PlayerPrefs apart.
        string prefs = Path.Combine(Path.GetTempPath(), "108monsters-test-" + deviceId + ".prefs");
        // A new install starts without prefs; a restart keeps them.
        if (!keepPrefs && File.Exists(prefs)) File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYER_PREFS_PATH", prefs);
        Environment.SetEnvironmentVariable("DEVICE_ID", deviceId);
        Environment.SetEnvironmentVariable("GOOGLE_PLAYER_ID", "google-" + deviceId);
        Environment.SetEnvironmentVariable("RANDOM_SEED", seed.ToString());   // runs repeat
        // The server's random draws repeat too.
        server.random = new System.Random(seed);
        EngineLoop.Reset();
        RestartGameStatics();
        EngineLoop.LoadScene("Title");
    }

    // The user's state now and after a restart (read again from the server) are the same: meat and its charge time,
    // gold, diamonds, the heroes' levels and exp, the items.
    public static void AssertKeptOverRestart(string deviceId)
    {
        // Waits for any pending reply, so the server holds the last change before the restart.
        Until(() => !NetworkManager.I.IsWaitingReply());
        string before = Kept();
        Start(deviceId, true);
        // After the restart, the state comes from the server's user info at Title.
        Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        Assert.Equal(before, Kept());
    }

    static string Kept()
    {
        UserInfo user = Main.I.userInfo;
        // Charge time is compared to the second, e.g. 12:00:05.7 and 12:00:05.2 both give
        // "12:00:05".
        return user.meat.value + " " + user.meatChargeTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + user.gold.value + " " + user.diamond.value
            + string.Concat(user.userHeroDataList.list.OrderBy(h => h.id).Select(h => " " + h.level.value + "/" + h.exp.value))
            + string.Concat(user.userItemDataList.list.OrderBy(i => i.id).Select(i => " " + i.id + ":" + i.count.value));
    }

    // A new process starts the game's static fields anew: their first values, taken before any game code ran.
    static List<KeyValuePair<FieldInfo, object>> _firstStatics;

    static void RestartGameStatics()
    {
        // Recorded once, on the first start, before any game code has run.
        if (_firstStatics == null)
        {
            _firstStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in typeof(Main).Assembly.GetTypes())
            {
                // Static fields of open generic types cannot be read or set.
                if (type.ContainsGenericParameters) continue;
                // The class constructor is run first, so the initialised values are recorded, not
                // the type defaults.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                // DeclaredOnly records each field once, on its declaring type. Constants and
                // readonly fields cannot be set and are skipped.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly) _firstStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
            }
        }
        // A copy is set each time, so a run does not change the recorded first value.
        foreach (KeyValuePair<FieldInfo, object> first in _firstStatics) first.Key.SetValue(null, Copy(first.Value));
    }

    static object Copy(object value)
    {
        // Lists other than arrays are copied through their type's constructor taking a collection.
        // Every other value is returned as it is.
        return value is IList && !(value is Array) ? Activator.CreateInstance(value.GetType(), value) : value;
    }

    // A new player: signs up as a guest on that device, then taps start and waits for Main. A veteran's account
    // (nickname set, tutorials done) skips the first-visit dialogs, so Main reaches its idle step.
    // A veteran's server state may be set further by `setup`, read by a restart of the program.
    public static void EnterMain(string deviceId, bool veteran = true, Action<GameServer.Account> setup = null, int seed = 1)
    {
        Start(deviceId, false, seed);
        Until(() => TitleUIManager.I.signUpDlg.IsActive());
        Tap("TitleUIManager/signUpDlg", "OnGuestBtnClick");
        Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
        if (veteran)
        {
            GameServer.Account account = Server.accounts.Find(a => a.userUniqueId == Main.I.userInfo.userUniqueId);
            // The same option string goes to the server and the client, so they agree without a
            // restart.
            account.clientOption = "!1!700!300!100";
            Main.I.userInfo.clientOption.SetOption("!1!700!300!100");
            if (setup != null)
            {
                setup(account);
                // A restart keeping prefs makes the client read the changed account from the
                // server.
                Start(deviceId, true);
                Until(() => TitleUIManager.I.startButton.interactable && !NetworkManager.I.IsWaitingReply());
            }
        }
        Tap("TitleUIManager", "OnStartBtnClick");
        Until(() => Application.loadedLevelName == "Main");
    }

    // A veteran on the world map at Main's idle step: the sign-in reward's notice closed, then the reward dialog.
    public static void EnterMap(string deviceId, Action<GameServer.Account> setup = null)
    {
        EnterMain(deviceId, true, setup);
        Until(() => MainUIManager.I.messageBoxDlg.IsActive() && !MainUIManager.I.messageBoxDlg.isAnimation);
        Tap("MainUIManager/messageBoxDlg", "OnOkBtnClick");
        Until(() => !MainUIManager.I.messageBoxDlg.IsActive());
        // Escape closes the reward dialog left under the notice.
        EngineLoop.Key(KeyCode.Escape);
        Until(() => MainUIManager.I.chapterName.gameObject.activeSelf && !NetworkManager.I.IsWaitingReply());
    }

    // Drags the map till the stage's icon shows, touches it and waits for its info dialog.
    public static void OpenStageInfo(int stageId)
    {
        GameObject icon = MainManager.I.mainMap.chapter.stageIconList.dic[stageId].gameObject;
        // Each drag moves 300 pixels to the left, until the icon lies at least 100 pixels from the
        // right edge. Two seconds let the map settle.
        while (Camera.main.WorldToScreenPoint(icon.transform.position).x > Screen.width - 100)
        {
            EngineLoop.Drag(900, 600, 600, 600);
            EngineLoop.Run(2);
        }
        Touch(icon);
        Until(() => MainUIManager.I.stageInfoDlg.IsActive() && !MainUIManager.I.stageInfoDlg.isAnimation);
    }

    // A finger on the screen where the object shows; it must show inside the screen.
    public static void Touch(GameObject target)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
        // A touch outside the screen fails the test rather than missing silently.
        Assert.InRange(screen.x, 0, Screen.width);
        Assert.InRange(screen.y, 0, Screen.height);
        EngineLoop.Touch(screen.x, screen.y);
        EngineLoop.Step();
    }

    // Stage info → next → the team dialog (the saved team) → start; waits for the battle to be played.
    public static void StartStage(int stageId)
    {
        OpenStageInfo(stageId);
        Tap("MainUIManager/stageInfoDlg", "OnNextBtnClick");
        Until(() => MainUIManager.I.stageStartDlg.IsActive() && !MainUIManager.I.stageStartDlg.isAnimation);
        Tap("MainUIManager/stageStartDlg", "OnStartButtonClick");
        // Loading the stage and starting play can take longer than the default 30 seconds.
        Until(() => Application.loadedLevelName == "Stage" && GameManager.I.gameState == GameManager.GameState.PLAY, 60);
    }

    public static void Until(Func<bool> condition, float seconds = 30f)
    {
        // The failure message carries a dump of the screen.
        Assert.True(EngineLoop.RunUntil(condition, seconds), "not reached in " + seconds + " s; screen:\n" + EngineLoop.Show());
    }

    // The tap path of an object: "name#n" picks the n-th of the active children sharing its name (clones are named alike).
    public static string PathOf(Component c)
    {
        Transform t = c.transform;
        if (t.parent == null) return t.name;
        int n = 0;
        // Counts active siblings of the same name up to and including this one. The third active
        // clone gets "#3"; the first gets no suffix.
        for (int i = 0; i <= t.GetSiblingIndex(); i++)
            if (t.parent.GetChild(i).gameObject.activeSelf && t.parent.GetChild(i).name == t.name) n++;
        return PathOf(t.parent) + "/" + t.name + (n > 1 ? "#" + n : "");
    }

    // Types a line into the developer console (MainUIManager's commandDlg) and enters it.
    public static void Command(string line)
    {
        Tap("MainUIManager", "OnCommandBtnClick");
        Until(() => MainUIManager.I.commandDlg.IsActive() && !MainUIManager.I.commandDlg.isAnimation);
        Tap("MainUIManager/commandDlg/inputField", "set_text", line);
        Tap("MainUIManager/commandDlg", "OnEnterBtnClick");
        // Done once the reply has arrived and the console has closed.
        Until(() => !NetworkManager.I.IsWaitingReply() && !MainUIManager.I.commandDlg.IsActive());
    }

    public static void Tap(string objectPath, string handler, string argument = null)
    {
        EngineLoop.Tap(objectPath, handler, argument);
        // One frame, so the handler's effects show before the next check.
        EngineLoop.Step();
    }
}
