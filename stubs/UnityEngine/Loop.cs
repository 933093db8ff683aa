using System;
namespace UnityEngine
{
    // Stand-in only (not Unity API): the host's side of the engine, used by stubs/Player and the tests.
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;
        public static bool quitRequested { get { return false; } }
        public static void Reset() { }
        public static void LoadScene(string sceneName) { }
        public static void Step() { }
        public static void Run(float seconds) { }
        public static bool RunUntil(Func<bool> condition, float maxSeconds) { return false; }
        public static void Tap(string objectPath, string handler, string argument) { }
        public static void Touch(float x, float y) { }
        public static void Key(KeyCode key) { }
        public static string Show() { return null; }
    }
}
