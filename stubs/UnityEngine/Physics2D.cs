// Stand-in for Unity's 2D physics: axis-aligned boxes overlap-tested each frame, bodies moved by velocity,
// gravity and forces, collision/trigger messages, the layer matrix and per-pair ignores, and Raycast.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        private bool _isTrigger;
        public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }
        internal virtual Vector2 localSize { get { return Vector2.zero; } }
        internal virtual Vector2 localOffset { get { return Vector2.zero; } }
        // World-space box: the transform's position plus the offset, the size times the lossy scale.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = Vector3.one;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Vector3 s = t.localScale;
                    scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
                }
                Vector2 offset = localOffset, size = localSize;
                Vector3 position = transform.position;
                Vector3 center = new Vector3(position.x + offset.x * scale.x, position.y + offset.y * scale.y, position.z);
                return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
        /// <summary>
        /// Only a Rigidbody2D on the collider's own object counts here. Unity also attaches a
        /// collider to a Rigidbody2D on a parent object.
        /// </summary>
        internal Rigidbody2D body { get { return gameObject.GetComponent<Rigidbody2D>(); } }
        internal bool isLive { get { return enabled && gameObject.activeInHierarchy; } }
        internal override void OnEngineAdded() { Physics2D.colliders.Add(this); }
        internal override void OnEngineDestroyed() { Physics2D.colliders.Remove(this); }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        private Vector2 _size = Vector2.one;
        private Vector2 _center;
        public Vector2 size { get { return _size; } set { _size = value; } }
        public Vector2 center { get { return _center; } set { _center = value; } }
        public Vector2 offset { get { return _center; } set { _center = value; } }
        internal override Vector2 localSize { get { return _size; } }
        internal override Vector2 localOffset { get { return _center; } }
    }
    public sealed class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private Vector2 _force;
        private float _angularVelocity;
        private float _gravityScale = 1;
        private bool _isKinematic;
        private bool _sleeping;
        public float mass = 1;
        public float drag;   // linear drag: slows the velocity each step, as Unity's does
        public Vector2 velocity { get { return _velocity; } set { _velocity = value; _sleeping = false; } }
        /// <summary>
        /// Stored only: Move never turns the transform, whereas Unity rotates the body by this each
        /// step.
        /// </summary>
        public float angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
        public float gravityScale { get { return _gravityScale; } set { _gravityScale = value; } }
        public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
        /// <summary>
        /// A body sleeps here only when this is called, and it wakes when a velocity is set or a
        /// force is added. Unity also puts resting bodies to sleep on its own.
        /// </summary>
        public void Sleep() { _sleeping = true; }
        public void WakeUp() { _sleeping = false; }
        public void AddForce(Vector2 force) { AddForce(force, (ForceMode2D)0); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) _velocity += force / mass;
            else _force += force;
            _sleeping = false;
        }
        /// <summary>
        /// A kinematic body never moves here. In Unity a kinematic Rigidbody2D still moves by its
        /// velocity, untouched only by gravity and forces.
        /// </summary>
        internal bool isMoving { get { return !_isKinematic && !_sleeping && gameObject.activeInHierarchy; } }
        // Gravity and the forces of this step change the velocity, the velocity moves the transform.
        internal void Move(float deltaTime)
        {
            _velocity += (_force / mass + new Vector2(0, Physics2D.gravityY * _gravityScale)) * deltaTime;
            _force = Vector2.zero;
            _velocity *= 1f / (1f + drag * deltaTime);
            Vector3 position = transform.position;
            transform.position = new Vector3(position.x + _velocity.x * deltaTime, position.y + _velocity.y * deltaTime, position.z);
        }
        internal void Push(Vector2 delta, bool alongX)
        {
            Vector3 position = transform.position;
            transform.position = new Vector3(position.x + delta.x, position.y + delta.y, position.z);
            // Stop the motion into the other body along the pushed axis.
            if (alongX && _velocity.x * delta.x < 0) _velocity.x = 0;
            if (!alongX && _velocity.y * delta.y < 0) _velocity.y = 0;
        }
        internal override void OnEngineAdded() { Physics2D.bodies.Add(this); }
        internal override void OnEngineDestroyed() { Physics2D.bodies.Remove(this); }
    }
    public class Collision2D
    {
        private Collider2D _collider;
        internal Collision2D(Collider2D collider) { _collider = collider; }
        public Collider2D collider { get { return _collider; } }
        public GameObject gameObject { get { return _collider.gameObject; } }
    }
    public struct RaycastHit2D
    {
        private Collider2D _collider;
        private float _distance;
        private Vector2 _point;
        internal RaycastHit2D(Collider2D collider, float distance, Vector2 point) { _collider = collider; _distance = distance; _point = point; }
        public Collider2D collider { get { return _collider; } }
        public float distance { get { return _distance; } }
        public Vector2 point { get { return _point; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit._collider != null; }
    }
    public class Physics2D
    {
        internal const float gravityY = -9.81f;
        // Boxes closer than this still count as touching, so a body resting on the ground stays in contact.
        private const float ContactSlop = 0.01f;
        internal static int frameCount;   // frames stepped so far
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly bool[,] _ignoredLayers = new bool[32, 32];
        private static readonly HashSet<Pair> _ignoredPairs = new HashSet<Pair>();
        private static Dictionary<Pair, bool> _contacts = new Dictionary<Pair, bool>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore) _ignoredPairs.Add(new Pair(collider1, collider2));
            else _ignoredPairs.Remove(new Pair(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) { return _ignoredPairs.Contains(new Pair(collider1, collider2)); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            _ignoredLayers[layer1, layer2] = ignore;
            _ignoredLayers[layer2, layer1] = ignore;
        }

        // Nearest box of an enabled collider on an active object in the mask that the segment meets.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity;
            Vector2 d = direction.normalized;
            foreach (Collider2D c in colliders)
            {
                if (!c.isLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float tMin = 0, tMax = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
                if (tMin < bestT || (tMin == bestT && c.transform.position.z < best.collider.transform.position.z))  // a tie: the one in front (lower z)
                {
                    bestT = tMin;
                    best = new RaycastHit2D(c, tMin, origin + d * tMin);
                }
            }
            return best;
        }
        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-7f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        // Stand-in: the loop calls this once per frame after Update/LateUpdate.
        internal static void Step(float deltaTime)
        {
            frameCount++;
            foreach (Rigidbody2D body in bodies.ToArray())
            {
                if (body.isMoving) body.Move(deltaTime);
            }
            List<Collider2D> live = colliders.FindAll(c => c.isLive);
            _ignoredPairs.RemoveWhere(p => !p.a.isLive || !p.b.isLive);   // as in Unity, a collider switched off loses its IgnoreCollision pairs
            var contacts = new Dictionary<Pair, bool>();
            var messages = new List<KeyValuePair<Pair, string>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || _ignoredLayers[a.gameObject.layer, b.gameObject.layer]) continue;
                    var pair = new Pair(a, b);
                    if (_ignoredPairs.Contains(pair)) continue;
                    Rigidbody2D bodyA = a.body, bodyB = b.body;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? bodyA == null && bodyB == null : !IsDynamic(bodyA) && !IsDynamic(bodyB)) continue;
                    if (!Touch(a.bounds, b.bounds, trigger ? 0 : ContactSlop)) continue;
                    if (!trigger) Resolve(a, b, IsDynamic(bodyA) ? bodyA : null, IsDynamic(bodyB) ? bodyB : null);
                    contacts[pair] = trigger;
                    messages.Add(new KeyValuePair<Pair, string>(pair, (_contacts.ContainsKey(pair) && _contacts[pair] == trigger ? "Stay" : "Enter")));
                }
            }
            foreach (KeyValuePair<Pair, bool> old in _contacts)
            {
                if (!contacts.ContainsKey(old.Key) && colliders.Contains(old.Key.a) && colliders.Contains(old.Key.b))
                    messages.Add(new KeyValuePair<Pair, string>(old.Key, "Exit"));
            }
            Dictionary<Pair, bool> previous = _contacts;
            _contacts = contacts;
            foreach (KeyValuePair<Pair, string> message in messages)
            {
                Pair pair = message.Key;
                bool trigger = message.Value == "Exit" ? previous[pair] : contacts[pair];
                if (trigger)
                {
                    Send(pair.a, "OnTrigger" + message.Value + "2D", pair.b);
                    Send(pair.b, "OnTrigger" + message.Value + "2D", pair.a);
                }
                else
                {
                    Send(pair.a, "OnCollision" + message.Value + "2D", new Collision2D(pair.b));
                    Send(pair.b, "OnCollision" + message.Value + "2D", new Collision2D(pair.a));
                }
            }
        }
        private static void Send(Collider2D receiver, string method, object argument)
        {
            // Messages go only to scripts on the collider's own object. Unity also sends them to
            // the object holding the Rigidbody2D the collider is attached to.
            if (colliders.Contains(receiver)) receiver.gameObject.SendMessageToScripts(method, argument);
        }
        private static bool IsDynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }
        private static bool Touch(Bounds a, Bounds b, float slop)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x < bMax.x + slop && bMin.x < aMax.x + slop && aMin.y < bMax.y + slop && bMin.y < aMax.y + slop;
        }
        // Push the moving body (or both, half each) out along the axis of least penetration.
        private static void Resolve(Collider2D a, Collider2D b, Rigidbody2D bodyA, Rigidbody2D bodyB)
        {
            Bounds boundsA = a.bounds, boundsB = b.bounds;
            float overlapX = Math.Min(boundsA.max.x, boundsB.max.x) - Math.Max(boundsA.min.x, boundsB.min.x);
            float overlapY = Math.Min(boundsA.max.y, boundsB.max.y) - Math.Max(boundsA.min.y, boundsB.min.y);
            if (overlapX <= 0 || overlapY <= 0) return;
            bool alongX = overlapX < overlapY;
            float sign = alongX ? Math.Sign(boundsA.center.x - boundsB.center.x) : Math.Sign(boundsA.center.y - boundsB.center.y);
            if (sign == 0) sign = 1;
            // The contact is settled by moving positions and stopping the inward velocity, with no
            // bounce or friction. Unity's solver applies the physics materials.
            Vector2 push = alongX ? new Vector2(overlapX * sign, 0) : new Vector2(0, overlapY * sign);
            if (bodyA != null && bodyB != null)
            {
                bodyA.Push(push * 0.5f, alongX);
                bodyB.Push(push * -0.5f, alongX);
            }
            else if (bodyA != null) bodyA.Push(push, alongX);
            else bodyB.Push(-push, alongX);
        }
        // Stand-in: forget every collider, body, ignore and contact (a fresh engine).
        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            _ignoredPairs.Clear();
            _contacts.Clear();
            Array.Clear(_ignoredLayers, 0, _ignoredLayers.Length);
        }
        // An unordered pair of colliders, compared by reference.
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D a, b;
            public Pair(Collider2D x, Collider2D y) { a = x; b = y; }
            public bool Equals(Pair other)
            {
                return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b) || ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a);
            }
            public override bool Equals(object obj) { return obj is Pair && Equals((Pair)obj); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) + RuntimeHelpers.GetHashCode(b); }
        }
    }
}
