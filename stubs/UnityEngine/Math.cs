using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- math ----------------
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) : this() { }
        public Vector2 normalized { get { return default(Vector2); } }
        public static float Distance(Vector2 a, Vector2 b) { return 0; }
        public static Vector2 operator *(Vector2 a, float d) { return default(Vector2); }
        public static implicit operator Vector2(Vector3 v) { return default(Vector2); }
        public static implicit operator Vector3(Vector2 v) { return default(Vector3); }
        public static Vector2 zero { get { return default(Vector2); } }
        public static Vector2 one { get { return default(Vector2); } }
    }
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) : this() { }
        public Vector3(float x, float y) : this() { }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return default(Vector3); }
        public Vector3 normalized { get { return default(Vector3); } }
        public static float Distance(Vector3 a, Vector3 b) { return 0; }
        public static Vector3 zero { get { return default(Vector3); } }
        public static Vector3 one { get { return default(Vector3); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return default(Vector3); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return default(Vector3); }
        public static Vector3 operator *(Vector3 a, float d) { return default(Vector3); }
        public static bool operator ==(Vector3 lhs, Vector3 rhs) { return false; }
        public static bool operator !=(Vector3 lhs, Vector3 rhs) { return false; }
    }
    public struct Quaternion
    {
        public static Quaternion identity { get { return default(Quaternion); } }
        public static Quaternion Euler(Vector3 euler) { return default(Quaternion); }
    }
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) : this() { }
        public Color(float r, float g, float b) : this() { }
        public static Color Lerp(Color a, Color b, float t) { return default(Color); }
        public static Color red { get { return default(Color); } }
        public static Color green { get { return default(Color); } }
        public static Color white { get { return default(Color); } }
        public static Color cyan { get { return default(Color); } }
    }
    public struct Color32
    {
        public Color32(byte r, byte g, byte b, byte a) : this() { }
        public static implicit operator Color(Color32 c) { return default(Color); }
    }
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
        public float width { get { return 0; } set { } }
        public float height { get { return 0; } set { } }
        public bool Contains(Vector3 point) { return false; }
        public bool Overlaps(Rect other) { return false; }
    }
    public struct Bounds
    {
        public Vector3 size { get { return default(Vector3); } set { } }
    }
    public struct Ray2D
    {
        public Ray2D(Vector2 origin, Vector2 direction) { }
        public Vector2 origin { get { return default(Vector2); } set { } }
        public Vector2 direction { get { return default(Vector2); } set { } }
    }
    public sealed class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Sin(float f) { return 0; }
        public static float Abs(float f) { return 0; }
        public static int Abs(int value) { return 0; }
        public static float Min(float a, float b) { return 0; }
        public static int Min(int a, int b) { return 0; }
        public static float Max(float a, float b) { return 0; }
        public static int Max(int a, int b) { return 0; }
        public static float Pow(float f, float p) { return 0; }
    }
    public sealed class Random
    {
        public static float Range(float min, float max) { return 0; }
        public static int Range(int min, int max) { return 0; }
    }
    public struct LayerMask
    {
        public static int NameToLayer(string layerName) { return 0; }
    }
}
