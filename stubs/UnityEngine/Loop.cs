// Stand-in for the host program that runs Unity's player: scenes, frames on simulated time and the user's input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
namespace UnityEngine
{
    // Stand-in only (not Unity API): the host's side of the engine, used by stubs/Player and the tests.
    // One Step() is one frame of Unity's player loop on simulated time.
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame moves time and deltaTime forward by exactly this value, whatever real time
        /// passed, whereas Unity measures deltaTime from the real clock.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static bool quitRequested { get; internal set; }

        internal sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<WWW> webRequests = new List<WWW>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;
        internal static int frameCount;
        internal static float time, deltaTime;

        // Destroys everything (DontDestroyOnLoad objects too) and resets time, input and the stand-in's state.
        public static void Reset()
        {
            Quit();
            roots.Clear(); components.Clear(); scripts.Clear(); pendingDestroy.Clear(); invokes.Clear();
            coroutines.Clear(); webRequests.Clear(); nextFrame.Clear();
            pendingScene = null; pendingSceneOperation = null;
            frameCount = 0; time = 0; deltaTime = 0;
            quitRequested = false;
            Application.loadedLevel = null;
            AndroidJavaObject.purchaseAnswer = null;
            Input.Reset();
            Camera.all.Clear();
            Prefabs.Reset();
            PlayerPrefs.Reload();
            Physics2D.Reset();
            Random.Reset();
        }

        // As Unity when the application quits: every object is destroyed.
        public static void Quit()
        {
            // Objects are only destroyed here and no OnApplicationQuit message is sent first,
            // unlike Unity, which sends it to scripts before the application shuts down.
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
        }

        // Drops the scene's objects (not DontDestroyOnLoad ones) and builds the scene at once.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject root in roots.ToArray()) if (!root.dontDestroyOnLoad) DestroyNow(root);
            Prefabs.BuildScene(sceneName);
        }

        public static void Step()
        {
            // The frame waits here up to 15 seconds for outstanding web requests, unlike Unity,
            // where a WWW download runs in the background and never holds back a frame.
            WaitForWeb();
            frameCount++;
            deltaTime = FrameTime;
            time += FrameTime;
            Input.BeginFrame();
            Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in actions) action();

            MonoBehaviour[] all = scripts.ToArray();
            foreach (MonoBehaviour s in all)
                if (Runs(s) && !s.started) { s.started = true; Messages.Send(s, "Start", null); }
            // FixedUpdate is sent exactly once per frame here, whereas Unity may run it zero, one
            // or several times a frame to keep a fixed physics timestep.
            SendAll(all, "FixedUpdate");
            Input.SendMouseEvents();
            SendAll(all, "Update");
            RunInvokes();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.Ready()) c.Advance();
                if (c.done) coroutines.Remove(c);
            }
            SendAll(all, "LateUpdate");
            // The 2D physics step runs once per frame, after LateUpdate, with the frame's
            // deltaTime; in Unity the physics step follows each FixedUpdate and comes before
            // Update.
            Physics2D.Step(deltaTime);
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) c.OnEngineFrame(deltaTime);

            DestroyPending();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation operation = pendingSceneOperation;
                pendingScene = null;
                LoadScene(scene);
                operation.isDone = true;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        // Steps until the condition holds or maxSeconds of simulated time have passed; returns the condition.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; !condition() && t < maxSeconds; t += FrameTime) Step();
            return condition();
        }

        // What a button wired in a scene does: calls the handler on the scripts of the active object at the path.
        public static void Tap(string objectPath, string handler, string argument)
        {
            GameObject target = FindPath(objectPath);
            if (target == null) throw new InvalidOperationException("Tap: no active object '" + objectPath + "'");
            // a button is part of a scene: what is kept across scenes (Main, NetworkManager, ...) has none
            if (target.transform.root.gameObject.dontDestroyOnLoad) throw new InvalidOperationException("Tap: '" + objectPath + "' is not on the screen");
            if (!target.SendMessageToScripts(handler, argument, true))
                throw new InvalidOperationException("Tap: no script on '" + target.path + "' has a public method '" + handler + "'" + (argument == null ? "" : " taking an argument"));
        }

        public static void Touch(float x, float y) { Input.pendingTouches.Enqueue(new UnityEngine.Touch { position = new Vector2(x, y), phase = TouchPhase.Began }); }

        // A finger put down at (x1, y1) and moved to (x2, y2), at most 50 px a frame.
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Touch(x1, y1);
            Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2);
            int frames = Math.Max(1, (int)Math.Ceiling(Vector2.Distance(from, to) / 50f));
            for (int i = 1; i <= frames; i++)
            {
                Vector2 at = new Vector2(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
                Input.pendingTouches.Enqueue(new UnityEngine.Touch { position = at, deltaPosition = new Vector2(at.x - from.x, at.y - from.y), phase = TouchPhase.Moved });
                from = at;
            }
        }
        public static void Key(KeyCode key) { Input.pendingKeys.Add(key); }

        // The stand-in renderer: the scene, the open dialogs and every active, enabled Text with a text.
        public static string Show()
        {
            var text = new StringBuilder();
            text.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
            if (Camera.main != null) text.Append("camera: ").Append(Camera.main.transform.position).Append('\n');
            var dialogs = new List<string>();
            var texts = new List<string>();
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour && IsDialog(c.GetType())) { dialogs.Add(go.path); break; }
                }
                var label = go.GetComponent<UI.Text>();
                if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) texts.Add(go.path + ": " + label.text);
            }
            text.Append("dialogs: ").Append(string.Join(", ", dialogs)).Append('\n');
            foreach (string line in texts) text.Append(line).Append('\n');
            return text.ToString();
        }

        internal static bool IsDialog(Type type)
        {
            for (; type != null; type = type.BaseType) if (type.Name == "UIDialogBase") return true;
            return false;
        }

        // ---------------- the object model's part of the loop ----------------
        internal static void LogException(Exception e, Object source, string message)
        {
            Console.Error.WriteLine("Exception in " + (source != null ? source.GetType().Name + "." : "") + message + ": " + e);
        }

        private static bool Runs(MonoBehaviour s)
        {
            return !s.destroyed && s.awoken && s.enabled && s.gameObject.activeInHierarchy;
        }

        private static void SendAll(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour s in all) if (s.started && Runs(s)) Messages.Send(s, message, null);
        }

        private static void RunInvokes()
        {
            InvokeEntry[] due = invokes.Where(i => i.due <= time).ToArray();
            foreach (InvokeEntry entry in due)
            {
                invokes.Remove(entry);
                if (entry.target.destroyed) continue;
                if (!Messages.Send(entry.target, entry.method, null))
                    Console.Error.WriteLine("Trying to Invoke method: " + entry.target.GetType().Name + "." + entry.method + " couldn't be called.");
            }
        }

        private static void WaitForWeb()
        {
            webRequests.RemoveAll(w => w.isDone);
            if (webRequests.Count == 0) return;
            try { Task.WaitAll(webRequests.Select(w => w.task).ToArray(), 15000); }
            catch (AggregateException) { }
            webRequests.RemoveAll(w => w.isDone);
        }

        // Awake once, then OnEnable if enabled (for a component whose object is active in the hierarchy).
        internal static void Activate(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                var script = component as MonoBehaviour;
                if (script != null) Messages.Send(script, "Awake", null);
            }
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && !behaviour.destroyed && component.gameObject.activeInHierarchy) SendEnable(behaviour);
        }

        internal static void SendEnable(Behaviour behaviour)
        {
            if (behaviour.enabledSent) return;
            behaviour.enabledSent = true;
            var script = behaviour as MonoBehaviour;
            if (script != null) Messages.Send(script, "OnEnable", null);
        }

        internal static void SendDisable(Behaviour behaviour)
        {
            if (!behaviour.enabledSent) return;
            behaviour.enabledSent = false;
            behaviour.OnEngineDisabled();
            var script = behaviour as MonoBehaviour;
            if (script != null) Messages.Send(script, "OnDisable", null);
        }

        // After a change of activeSelf or parent: Awake/OnEnable or OnDisable down the hierarchy.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activated(go); else Deactivated(go);
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activated(child.gameObject);
        }

        private static void Deactivated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var behaviour = c as Behaviour;
                if (behaviour != null) SendDisable(behaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivated(child.gameObject);
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    var go = o as GameObject;
                    var component = o as Component;
                    if (go != null) DestroyNow(go);
                    else if (component != null && !(component is Transform)) DestroyNow(component, component.gameObject.activeInHierarchy);
                    else o.destroyed = true;
                }
            }
        }

        // Destroys at once: children first, then OnDisable and OnDestroy of each script, then the object.
        internal static void DestroyNow(GameObject go)
        {
            if ((object)go == null || go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            bool wasActive = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray()) DestroyNow(c, wasActive);
            Transform parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            roots.Remove(go);
            go.destroyed = true;
        }

        private static void DestroyNow(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            var behaviour = c as Behaviour;
            if (behaviour != null && wasActive) SendDisable(behaviour);
            var script = c as MonoBehaviour;
            if (script != null && script.awoken) Messages.Send(script, "OnDestroy", null);
            c.OnEngineDestroyed();
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            components.Remove(c);
            if (script != null) scripts.Remove(script);
        }

        // ---------------- look-ups ----------------
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.destroyed || !go.activeSelf) continue;
                yield return go;
                List<Transform> children = go.transform.children;
                for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i].gameObject);
            }
        }

        // An active object by name or by path "A/B/C": the first name may be any object, the rest are its children.
        // A name may end in "#n" for the n-th (from 1) of the children that share it, e.g. "StageIcon(Clone)#2".
        internal static GameObject FindPath(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject go in ActiveObjects().ToArray())
            {
                if (go.name != names[0]) continue;
                GameObject found = Walk(go, names, 1);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject Walk(GameObject go, string[] names, int index)
        {
            if (index == names.Length) return go;
            string name = names[index];
            int hash = name.LastIndexOf('#'), nth = 0;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            foreach (Transform child in go.transform.children)
            {
                if (child.gameObject.destroyed || !child.gameObject.activeSelf || child.gameObject.name != name) continue;
                if (nth > 1) { nth--; continue; }
                GameObject found = Walk(child.gameObject, names, index + 1);
                if (found != null || nth == 1) return found;
            }
            return null;
        }
    }
}
