using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- 2D physics ----------------
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get { return false; } set { } }
        public Bounds bounds { get { return default(Bounds); } }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get { return default(Vector2); } set { } }
        public Vector2 center { get { return default(Vector2); } set { } }
    }
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get { return default(Vector2); } set { } }
        public float angularVelocity { get { return 0; } set { } }
        public float gravityScale { get { return 0; } set { } }
        public bool isKinematic { get { return false; } set { } }
        public void Sleep() { }
        public void WakeUp() { }
        public void AddForce(Vector2 force) { }
        public void AddForce(Vector2 force, ForceMode2D mode) { }
    }
    public class Collision2D
    {
        public Collider2D collider { get { return null; } }
        public GameObject gameObject { get { return null; } }
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get { return null; } }
    }
    public class Physics2D
    {
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore) { }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) { return false; }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
    }
}
