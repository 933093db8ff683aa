using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- attributes ----------------
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    public enum ForceMode2D { Impulse = 1 }
    public enum TouchPhase { Began = 0, Moved = 1}
    public enum RuntimePlatform { Android = 11}
    public enum TextureFormat { RGB24 = 3}
    public enum KeyCode { Escape = 27}
    public sealed class SleepTimeout { public const int NeverSleep = -1; }
    // ---------------- core objects ----------------
    public class Object
    {
        public string name { get { return null; } set { } }
        public int GetInstanceID() { return 0; }
        public override bool Equals(object other) { return false; }
        public static bool operator ==(Object x, Object y) { return false; }
        public static bool operator !=(Object x, Object y) { return false; }
        public static T Instantiate<T>(T original) where T : Object { return null; }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return null; }
        public static void Destroy(Object obj) { }
        public static void DontDestroyOnLoad(Object target) { }
    }
    public class Component : Object
    {
        public Transform transform { get { return null; } }
        public GameObject gameObject { get { return null; } }
        // Unity 4 quick-access properties (typed as in Unity 4.x)
        public Rigidbody2D rigidbody2D { get { return null; } }
        public Collider2D collider2D { get { return null; } }
        public Renderer renderer { get { return null; } }
        public AudioSource audio { get { return null; } }
        public ParticleSystem particleSystem { get { return null; } }
        public T GetComponent<T>() { return default(T); }
        public T GetComponentInChildren<T>() { return default(T); }
        // Stand-in hooks: the object model calls these for the engine's own parts (physics, animator).
        internal virtual void OnEngineAdded() { }
        internal virtual void OnEngineFrame(float deltaTime) { }
        internal virtual void OnEngineDestroyed() { }
    }
    public class Behaviour : Component
    {
        public bool enabled { get { return false; } set { } }
    }
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
    }
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { }
        public Coroutine StartCoroutine(IEnumerator routine) { return null; }
        public Coroutine StartCoroutine(string methodName, object value) { return null; }
    }
    public sealed class GameObject : Object
    {
        public GameObject(string name) { }
        public T GetComponent<T>() { return default(T); }
        public T GetComponentInChildren<T>() { return default(T); }
        public T[] GetComponentsInChildren<T>() { return null; }
        public T AddComponent<T>() where T : Component { return null; }
        public Transform transform { get { return null; } }
        public int layer { get { return 0; } set { } }
        public void SetActive(bool value) { }
        public bool activeSelf { get { return false; } }
        public string tag { get { return null; } set { } }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return null; }
        public GameObject gameObject { get { return null; } }
        public static GameObject Find(string name) { return null; }
        // Unity 4 quick-access properties
        public Rigidbody2D rigidbody2D { get { return null; } }
        // Stand-in: active in the hierarchy, and a message to every script on this object (private and inherited methods too).
        internal bool activeInHierarchy { get { return false; } }
        internal void SendMessageToScripts(string methodName, object argument) { }
    }
    public class Transform : Component
    {
        public Vector3 position { get { return default(Vector3); } set { } }
        public Vector3 localPosition { get { return default(Vector3); } set { } }
        public Quaternion localRotation { get { return default(Quaternion); } set { } }
        public Vector3 localScale { get { return default(Vector3); } set { } }
        public Transform parent { get { return null; } set { } }
        public void SetParent(Transform parent) { }
        public void SetAsLastSibling() { }
        public void SetSiblingIndex(int index) { }
        public int GetSiblingIndex() { return 0; }
        public Transform GetChild(int index) { return null; }
    }
    public sealed class RectTransform : Transform
    {
        public Rect rect { get { return default(Rect); } }
        public Vector3 anchoredPosition3D { get { return default(Vector3); } set { } }
        public Vector2 anchoredPosition { get { return default(Vector2); } set { } }
        public Vector2 sizeDelta { get { return default(Vector2); } set { } }
        public Vector2 pivot { get { return default(Vector2); } set { } }
    }
    // ---------------- static services ----------------
    public sealed class Time
    {
        public static float time { get { return 0; } }
        public static float deltaTime { get { return 0; } }
        public static float fixedDeltaTime { get { return 0; } set { } }
    }
    public sealed class Debug
    {
        public static void Log(object message) { }
    }
    public sealed class Application
    {
        public static void Quit() { }
        public static string loadedLevelName { get { return null; } }
        public static AsyncOperation LoadLevelAsync(string levelName) { return null; }
        public static bool isPlaying { get { return false; } }
        public static RuntimePlatform platform { get { return default(RuntimePlatform); } }
        public static string persistentDataPath { get { return null; } }
        public static void OpenURL(string url) { }
    }
    public sealed class PlayerPrefs
    {
        public static void SetInt(string key, int value) { }
        public static int GetInt(string key, int defaultValue) { return 0; }
        public static void SetString(string key, string value) { }
        public static string GetString(string key, string defaultValue) { return null; }
        public static void Save() { }
    }
    public struct Touch
    {
        public Vector2 position { get { return default(Vector2); } set { } }
        public Vector2 deltaPosition { get { return default(Vector2); } set { } }
        public TouchPhase phase { get { return default(TouchPhase); } set { } }
    }
    public sealed class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static Vector3 mousePosition { get { return default(Vector3); } }
        public static Touch GetTouch(int index) { return default(Touch); }
        public static int touchCount { get { return 0; } }
    }
    public sealed class Screen
    {
        public static int width { get { return 0; } }
        public static int height { get { return 0; } }
        public static int sleepTimeout { get { return 0; } set { } }
    }
    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return null; } }
    }
    public sealed class Resources
    {
        public static Object Load(string path) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }
        public static Object Load(string path, Type systemTypeInstance) { return null; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return null; }
    }
    public class TextAsset : Object
    {
        public string text { get { return null; } }
    }
    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return null; } }
        public Vector3 WorldToScreenPoint(Vector3 position) { return default(Vector3); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return default(Vector3); }
    }
    // ---------------- networking ----------------
    public sealed class WWWForm
    {
    }
    public sealed class WWW 
    {
        public WWW(string url) { }
        public WWW(string url, WWWForm form) { }
        public void Dispose() { }
        public string text { get { return null; } }
        public string error { get { return null; } }
        public Texture2D texture { get { return null; } }
    }
    // ---------------- Android ----------------
    public class AndroidJavaObject 
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
