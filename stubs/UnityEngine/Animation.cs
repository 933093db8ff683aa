// Stand-in for Unity's Animator (a tiny state machine read from a plain controller file), ParticleSystem and audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private string _name, _tag;
        private float _normalizedTime, _length;
        private bool _loop;
        internal AnimatorStateInfo(string name, string tag, float normalizedTime, float length, bool loop)
        {
            _name = name; _tag = tag; _normalizedTime = normalizedTime; _length = length; _loop = loop;
        }
        public bool IsName(string name) { return name == _name || name == "Base Layer." + _name; }
        public float normalizedTime { get { return _normalizedTime; } }
        public float length { get { return _length; } }
        public bool IsTag(string tag) { return tag == _tag; }
        public bool loop { get { return _loop; } }
    }

    // A controller file, Resources/Animators/<ScriptClass>.txt, one statement a line ('#' starts a comment):
    //   state <name> <length> [loop] [tag <tag>]          the first state is the default one
    //   event <state> <time> <method> [argument]          sent to the object's scripts when the clip passes <time>
    //   transition <from|any> <to> [trigger <p>] [bool <p> true|false] [int <p> <n>] [exit]
    //   active <state> <from> <to> <field>                the object in that script field is active only while
    //                                                     <state> plays between <from> and <to> seconds
    //   include <controller>                              the statements of another controller file
    // A transition is taken when all its conditions hold (and, with 'exit', once the clip has played to its end);
    // the triggers it tests are consumed. 'any' does not re-enter the current state; a trigger stays set till taken.
    internal sealed class AnimatorController
    {
        internal sealed class State
        {
            public string name, tag;
            public float length;
            public bool loop;
            public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        }
        internal sealed class AnimationEvent
        {
            public float time;
            public string method;
            public object argument;
        }
        internal sealed class Condition
        {
            public string kind, parameter;
            public bool boolValue;
            public int intValue;
        }
        internal sealed class Transition
        {
            public string from, to;
            public bool exit;
            public readonly List<Condition> conditions = new List<Condition>();
        }
        internal sealed class ActiveRule
        {
            public string state, field;
            public float from, to;
        }
        public readonly List<State> states = new List<State>();
        public readonly List<ActiveRule> actives = new List<ActiveRule>();
        public readonly List<Transition> transitions = new List<Transition>();

        private static readonly Dictionary<string, AnimatorController> _loaded = new Dictionary<string, AnimatorController>();

        // The parsed file Resources/Animators/<name>.txt, or null when there is none.
        public static AnimatorController Load(string name)
        {
            AnimatorController controller;
            if (_loaded.TryGetValue(name, out controller)) return controller;
            TextAsset asset = Resources.Load<TextAsset>("Animators/" + name);
            controller = asset == null || asset.text == null ? null : Parse(asset.text, new AnimatorController());
            _loaded[name] = controller;
            return controller;
        }

        public static AnimatorController Parse(string text, AnimatorController controller)
        {
            foreach (string rawLine in text.Split('\n'))
            {
                int comment = rawLine.IndexOf('#');
                string[] w = (comment >= 0 ? rawLine.Substring(0, comment) : rawLine).Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                if (w[0] == "state")
                {
                    var state = new State { name = w[1], length = ParseFloat(w[2]) };
                    for (int i = 3; i < w.Length; i++)
                    {
                        if (w[i] == "loop") state.loop = true;
                        else if (w[i] == "tag") state.tag = w[++i];
                    }
                    controller.states.Add(state);
                }
                else if (w[0] == "event")
                {
                    var animationEvent = new AnimationEvent { time = ParseFloat(w[2]), method = w[3], argument = w.Length > 4 ? ParseArgument(w[4]) : null };
                    controller.Find(w[1]).events.Add(animationEvent);
                }
                else if (w[0] == "transition")
                {
                    var transition = new Transition { from = w[1] == "any" ? null : w[1], to = w[2] };
                    for (int i = 3; i < w.Length; i++)
                    {
                        if (w[i] == "exit") { transition.exit = true; continue; }
                        var condition = new Condition { kind = w[i], parameter = w[i + 1] };
                        if (w[i] == "bool") condition.boolValue = w[i + 2] == "true";
                        if (w[i] == "int") condition.intValue = int.Parse(w[i + 2], CultureInfo.InvariantCulture);
                        i += w[i] == "trigger" ? 1 : 2;
                        transition.conditions.Add(condition);
                    }
                    controller.transitions.Add(transition);
                }
                else if (w[0] == "active")
                {
                    controller.actives.Add(new ActiveRule { state = w[1], from = ParseFloat(w[2]), to = ParseFloat(w[3]), field = w[4] });
                }
                else if (w[0] == "include")
                {
                    TextAsset included = Resources.Load<TextAsset>("Animators/" + w[1]);
                    if (included == null) throw new FormatException("Animator controller: no file to include '" + w[1] + "'");
                    Parse(included.text, controller);
                }
                else throw new FormatException("Animator controller: unknown statement '" + w[0] + "'");
            }
            return controller;
        }
        private static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        private static object ParseArgument(string s)
        {
            int i;
            float f;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
            return s;
        }
        public State Find(string name) { return states.Find(s => s.name == name); }
    }

    public sealed class Animator : Behaviour
    {
        private AnimatorController _controller;
        private GameObject _eventTarget;  // the object whose scripts get the animation events
        private AnimatorController.State _state;
        private float _time;          // seconds in the current state (keeps growing past the clip's end)
        private float _eventsFrom;    // events after this time (in seconds) are still to fire
        private int _entries;         // counts state entries, so events stop when one of them changes the state
        private int _lastFrame = -1;  // the physics frame of the last OnEngineFrame, to see a reactivation
        private int _playFrame = -1;  // the physics frame of the last Play
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();   // bools and triggers
        private Dictionary<string, int> _ints = new Dictionary<string, int>();
        private Dictionary<string, GameObject> _activeFields = new Dictionary<string, GameObject>();

        // A new or cloned Animator starts in the default state, with parameters of its own.
        internal override void OnEngineAdded()
        {
            _controller = null;
            _lastFrame = -1;
            _bools = new Dictionary<string, bool>(_bools);
            _ints = new Dictionary<string, int>(_ints);
            _activeFields = new Dictionary<string, GameObject>();
        }

        // As Unity's, a disabled Animator forgets its parameters (a trigger left untaken too).
        internal override void OnEngineDisabled() { _bools.Clear(); _ints.Clear(); }

        public bool GetBool(string name) { bool value; return _bools.TryGetValue(name, out value) && value; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public void SetTrigger(string name) { _bools[name] = true; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureController();
            float length = _state.length;
            return new AnimatorStateInfo(_state.name, _state.tag, length > 0 ? _time / length : 1, length, _state.loop);
        }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            EnsureController();
            AnimatorController.State state = _controller.Find(stateName);
            if (state == null)
            {
                state = new AnimatorController.State { name = stateName, length = 1 };
                _controller.states.Add(state);
            }
            Enter(state, normalizedTime * state.length);
            _playFrame = Physics2D.frameCount;
        }

        private void Enter(AnimatorController.State state, float time)
        {
            _state = state;
            _time = time;
            _eventsFrom = time > 0 ? time : -1;
            _entries++;
        }

        // The file named after the object (a prefab's own controller, "(Clone)" left out), else the controller of the
        // first script on this object whose class (or nearest base class) has a file; an object without one (a child
        // carrying only the Animator) takes its nearest ancestor's, whose scripts then get the events. With none, one
        // state of length 1 that does not loop.
        private void EnsureController()
        {
            if (_controller != null) return;
            _eventTarget = gameObject;
            if (gameObject.name != null) _controller = AnimatorController.Load(gameObject.name.Replace("(Clone)", "").Trim());
            for (Transform owner = transform; owner != null && _controller == null; owner = owner.parent)
            {
                _eventTarget = owner.gameObject;
                foreach (MonoBehaviour script in _eventTarget.GetComponentsInChildren<MonoBehaviour>())
                {
                    if (script.gameObject != _eventTarget) continue;
                    for (Type type = script.GetType(); _controller == null && type != typeof(MonoBehaviour); type = type.BaseType)
                        _controller = AnimatorController.Load(type.Name);
                    if (_controller != null) break;
                }
            }
            if (_controller == null)
            {
                _eventTarget = gameObject;
                _controller = AnimatorController.Parse("state Default 1", new AnimatorController());
            }
            Enter(_controller.states[0], 0);
        }

        internal override void OnEngineFrame(float deltaTime)
        {
            // An object that was inactive restarts in the default state, as Unity's Animator does on enable
            // (the parameters set meanwhile stay, and so does a Play since the last frame).
            bool reactivated = _lastFrame >= 0 && Physics2D.frameCount != _lastFrame + 1 && _playFrame < _lastFrame;
            _lastFrame = Physics2D.frameCount;
            if (!enabled) return;
            EnsureController();
            if (reactivated) Enter(_controller.states[0], 0);
            FollowTransition();
            _time += deltaTime;
            FireEvents();
            ApplyActives();
        }

        // Each 'active' field's object is active exactly while one of its rules' windows is playing.
        private void ApplyActives()
        {
            var wanted = new Dictionary<string, bool>();
            float clipTime = _state.loop && _state.length > 0 ? _time % _state.length : _time;
            foreach (AnimatorController.ActiveRule rule in _controller.actives)
            {
                bool on = rule.state == _state.name && clipTime >= rule.from && clipTime < rule.to;
                wanted[rule.field] = on || (wanted.ContainsKey(rule.field) && wanted[rule.field]);
            }
            foreach (KeyValuePair<string, bool> field in wanted)
            {
                GameObject target = FieldObject(field.Key);
                if (target != null && target.activeSelf != field.Value) target.SetActive(field.Value);
            }
        }
        private GameObject FieldObject(string name)
        {
            GameObject found;
            if (_activeFields.TryGetValue(name, out found)) return found;
            foreach (MonoBehaviour script in _eventTarget.GetComponentsInChildren<MonoBehaviour>())
            {
                if (script.gameObject != _eventTarget) continue;
                for (Type type = script.GetType(); found == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    object value = field == null ? null : field.GetValue(script);
                    found = value is Component ? ((Component)value).gameObject : value as GameObject;
                }
                if (found != null) break;
            }
            _activeFields[name] = found;
            return found;
        }

        private void FollowTransition()
        {
            foreach (AnimatorController.Transition transition in _controller.transitions)
            {
                if (transition.from != null && transition.from != _state.name) continue;
                if (transition.exit && _time < _state.length) continue;
                if (transition.from == null && transition.to == _state.name) continue;
                if (!transition.conditions.TrueForAll(Holds)) continue;
                foreach (AnimatorController.Condition condition in transition.conditions)
                {
                    if (condition.kind == "trigger") _bools[condition.parameter] = false;
                }
                AnimatorController.State next = _controller.Find(transition.to);
                if (next == null) throw new InvalidOperationException("Animator controller: no state '" + transition.to + "'");
                Enter(next, 0);
                return;
            }
        }

        private bool Holds(AnimatorController.Condition condition)
        {
            int value;
            if (condition.kind == "trigger") return GetBool(condition.parameter);
            if (condition.kind == "bool") return GetBool(condition.parameter) == condition.boolValue;
            _ints.TryGetValue(condition.parameter, out value);
            return value == condition.intValue;
        }

        // Fires the events whose time the clip passed since the last frame (every pass for a looping clip).
        private void FireEvents()
        {
            float length = _state.length;
            var due = new List<AnimationEventCall>();
            int passes = _state.loop && length > 0 ? (int)(_time / length) : 0;
            for (int pass = (_state.loop && length > 0 && _eventsFrom > 0 ? (int)(_eventsFrom / length) : 0); pass <= passes; pass++)
            {
                foreach (AnimatorController.AnimationEvent animationEvent in _state.events)
                {
                    float at = pass * length + animationEvent.time;
                    if (at > _eventsFrom && at <= _time) due.Add(new AnimationEventCall { at = at, animationEvent = animationEvent });
                }
            }
            _eventsFrom = _time;
            due.Sort((x, y) => x.at.CompareTo(y.at));
            int entries = _entries;
            foreach (AnimationEventCall call in due)
            {
                if (_entries != entries) break;
                _eventTarget.SendMessageToScripts(call.animationEvent.method, call.animationEvent.argument);
            }
        }
        private struct AnimationEventCall
        {
            public float at;
            public AnimatorController.AnimationEvent animationEvent;
        }
    }

    public sealed class ParticleSystem : Component
    {
        private float _duration = 1;
        private float _startSize = 1;
        private float _playedTime;
        private bool _playing;
        public float duration { get { return _duration; } }
        public float startSize { get { return _startSize; } set { _startSize = value; } }
        public void Play(bool withChildren) { _playing = true; _playedTime = 0; }
        public void Pause(bool withChildren) { _playing = false; }
        // Alive for 'duration' seconds of play after Play (a system plays on awake).
        public bool IsAlive() { return _playedTime < _duration; }
        internal override void OnEngineAdded() { Play(true); }
        private int _lastFrame = -1;
        internal override void OnEngineFrame(float deltaTime)
        {
            if (_lastFrame >= 0 && Physics2D.frameCount != _lastFrame + 1) Play(true);   // plays again on enable
            _lastFrame = Physics2D.frameCount;
            if (_playing) _playedTime += deltaTime;
        }
    }
    public sealed class AudioClip : Object
    {
    }
    public sealed class AudioSource : Behaviour
    {
        private float _volume = 1;
        private AudioClip _clip;
        public float volume { get { return _volume; } set { _volume = value; } }
        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
