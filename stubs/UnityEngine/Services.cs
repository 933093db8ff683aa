// Stand-in for Unity's static services (Time, Debug, Application, PlayerPrefs, Input, Screen, SystemInfo), the camera,
// WWW/WWWForm over real HTTP, and the app's Java side on Android (AndroidJavaObject). Settings are environment variables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
namespace UnityEngine
{
    // ---------------- static services ----------------
    public sealed class Time
    {
        public static float time { get { return EngineLoop.time; } }
        public static float deltaTime { get { return EngineLoop.deltaTime; } }
        /// <summary>
        /// Reading gives the loop's frame time and setting does nothing. Unity stores the value as
        /// its fixed physics step.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineLoop.FrameTime; } set { } }
    }
    public sealed class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
    public sealed class Application
    {
        internal static string loadedLevel;
        public static void Quit() { EngineLoop.quitRequested = true; }
        public static string loadedLevelName { get { return loadedLevel; } }
        // The scene is swapped at the end of the frame; the operation is done from then on.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            EngineLoop.pendingScene = levelName;
            EngineLoop.pendingSceneOperation = new AsyncOperation();
            return EngineLoop.pendingSceneOperation;
        }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Android here, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "108monsters-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only prints the address; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }
    // Kept in a file (setting PLAYER_PREFS_PATH, default <persistentDataPath>/playerprefs.txt), one "key<TAB>value" a line.
    public sealed class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYER_PREFS_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Application.persistentDataPath, "playerprefs.txt") : path;
            }
        }
        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return _values;
            }
        }
        internal static void Reload() { _values = null; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue)
        {
            string text;
            int value;
            return Values.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
        /// <summary>
        /// Each set writes the whole file at once, whereas Unity writes only on Save or on quit.
        /// Newlines in values become spaces when the file is written.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static string GetString(string key, string defaultValue)
        {
            string text;
            return Values.TryGetValue(key, out text) ? text : defaultValue;
        }
        public static void Save()
        {
            string path = FilePath;
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", " ")));
        }
    }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    // Fed by EngineLoop.Touch/Key: a touch is Began for one frame and Ended the next; a key is down for one frame.
    public sealed class Input
    {
        // The finger's frames to come: a touch begins, may move, and ends on the frame after its last one.
        internal static readonly Queue<Touch> pendingTouches = new Queue<Touch>();
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        private static readonly List<KeyCode> _keysDown = new List<KeyCode>();
        private static Touch? _touch;
        private static Vector3 _mousePosition;
        private static GameObject _pressed;   // the object under the first touch when it began

        internal static void BeginFrame()
        {
            if (pendingTouches.Count > 0)
            {
                _touch = pendingTouches.Dequeue();
                _mousePosition = Transform.Make(_touch.Value.position.x, _touch.Value.position.y, 0);
            }
            else if (_touch.HasValue && _touch.Value.phase != TouchPhase.Ended) _touch = new Touch { position = _touch.Value.position, phase = TouchPhase.Ended };
            else _touch = null;
            _keysDown.Clear();
            _keysDown.AddRange(pendingKeys);
            pendingKeys.Clear();
        }
        internal static void Reset()
        {
            pendingTouches.Clear(); pendingKeys.Clear(); _keysDown.Clear(); _touch = null; _mousePosition = default(Vector3); _pressed = null;
        }
        // As Unity's mouse from the first touch: OnMouseDown to the collider under it, OnMouseUp to that one at the end,
        // and OnMouseUpAsButton when it ends over the same one.
        internal static void SendMouseEvents()
        {
            if (!_touch.HasValue || Camera.main == null) return;
            Collider2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(_mousePosition), Vector2.zero, 0, -1).collider;
            GameObject under = hit != null ? hit.gameObject : null, pressed = _pressed;
            if (_touch.Value.phase == TouchPhase.Began && under != null)
            {
                _pressed = under;
                under.SendMessageToScripts("OnMouseDown", null);
            }
            else if (_touch.Value.phase == TouchPhase.Ended && pressed != null)
            {
                _pressed = null;
                pressed.SendMessageToScripts("OnMouseUp", null);
                if (under == pressed) pressed.SendMessageToScripts("OnMouseUpAsButton", null);
            }
        }
        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !_touch.HasValue) throw new ArgumentOutOfRangeException("index");
            return _touch.Value;
        }
        public static int touchCount { get { return _touch.HasValue ? 1 : 0; } }
    }
    public sealed class Screen
    {
        /// <summary>
        /// Screen width and height are fixed here, whereas Unity reports the real display.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }
    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("DEVICE_ID");
                return string.IsNullOrEmpty(id) ? "stand-in-device-0001" : id;
            }
        }
    }
    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset() { }
        internal TextAsset(string name, string text) { this.name = name; _text = text; }
        public string text { get { return _text; } }
    }
    // Orthographic, 360 world units half-height over the 720 px screen (the game's world is in pixels), centred on the camera.
    public sealed class Camera : Behaviour
    {
        internal const float PixelsPerUnit = 1f;
        internal static readonly List<Camera> all = new List<Camera>();
        internal override void OnEngineAdded() { all.Add(this); }
        internal override void OnEngineDestroyed() { all.Remove(this); }
        public static Camera main
        {
            get
            {
                foreach (Camera c in all)
                    if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return Transform.Make((position.x - c.x) * PixelsPerUnit + Screen.width / 2f, (position.y - c.y) * PixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return Transform.Make(c.x + (position.x - Screen.width / 2f) / PixelsPerUnit, c.y + (position.y - Screen.height / 2f) / PixelsPerUnit, c.z + position.z);
        }
    }
    // ---------------- networking ----------------
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
    }
    // Real HTTP: GET, or POST with the form's fields url-encoded. The frame loop waits (in real time) for requests in flight.
    public sealed class WWW
    {
        // a kept-alive connection is dropped before the server (HttpListener) closes it, 15 s after its last answer
        private static readonly HttpClient _http = new HttpClient(new SocketsHttpHandler { PooledConnectionIdleTimeout = TimeSpan.FromSeconds(10) });
        internal readonly Task task;
        private string _text, _error;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            task = Send(url, form);
            EngineLoop.webRequests.Add(this);
        }
        private async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await _http.GetAsync(url).ConfigureAwait(false)
                    : await _http.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                _text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }
        public bool isDone { get { return task.IsCompleted; } }
        public void Dispose() { EngineLoop.webRequests.Remove(this); }
        public string text { get { return isDone ? _text : null; } }
        public string error { get { return isDone ? _error : null; } }
        /// <summary>
        /// Always a new blank 2 x 2 texture, because the response is read only as text. Unity
        /// decodes the downloaded image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2, TextureFormat.RGB24, false, false); } }
    }
    // ---------------- Android ----------------
    // "com.unity3d.player.UnityPlayer".currentActivity is the app's Java side: country, language, version, log,
    // and in-app purchase, which answers through UnitySendMessage("Main", "OnConsumeFinished", answer) next frame.
    public class AndroidJavaObject
    {
        // The purchase answer; unpaid ("0") unless a test's own call sets it.
        public static string purchaseAnswer;
        private readonly string _className;

        /// <summary>
        /// The arguments are ignored and no Java object is made.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { _className = className; }
        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = null;
            switch (methodName)
            {
                case "GetCountry":
                    // COUNTRY_CODE set to empty: a phone that answers no country
                    result = Environment.GetEnvironmentVariable("COUNTRY_CODE") ?? Setting("COUNTRY_CODE", () => new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName, "US");
                    break;
                case "GetLanguage":
                    result = Setting("LANGUAGE_CODE", () => CultureInfo.CurrentCulture.Name.Length == 0 ? null : CultureInfo.CurrentCulture.TwoLetterISOLanguageName, "en");
                    break;
                case "GetBundleVersion":
                    result = Setting("BUNDLE_VERSION", () => null, "1.0.0");
                    break;
                case "Log":
                    Console.WriteLine(string.Join(": ", args));
                    break;
                case "PurchaseInApp":
                    string answer = purchaseAnswer ?? "0";
                    EngineLoop.nextFrame.Add(() =>
                    {
                        GameObject main = GameObject.Find("Main");
                        if (main != null) main.SendMessageToScripts("OnConsumeFinished", answer);
                    });
                    break;
                // Any other method only prints its name and gives the return type's default, where
                // the real call would run on the Java side.
                default:
                    Console.WriteLine("AndroidJavaObject " + _className + "." + methodName + " (not supplied)");
                    break;
            }
            return result == null ? default(ReturnType) : (ReturnType)result;
        }
        public void CallStatic(string methodName, params object[] args) { Call<object>(methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Call<ReturnType>(methodName, args); }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object value = new AndroidJavaObject(_className + "." + fieldName);
            return value is FieldType ? (FieldType)value : default(FieldType);
        }
        private static string Setting(string name, Func<string> fromMachine, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (!string.IsNullOrEmpty(value)) return value;
            try { value = fromMachine(); } catch (ArgumentException) { value = null; }
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
