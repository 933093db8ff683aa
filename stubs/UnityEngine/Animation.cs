using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // ---------------- animation / particles / audio ----------------
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return false; }
        public float normalizedTime { get { return 0; } }
        public float length { get { return 0; } }
        public bool IsTag(string tag) { return false; }
        public bool loop { get { return false; } }
    }
    public sealed class Animator : Behaviour
    {
        public bool GetBool(string name) { return false; }
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public void Play(string stateName, int layer, float normalizedTime) { }
    }
    public sealed class ParticleSystem : Component
    {
        public float duration { get { return 0; } }
        public float startSize { get { return 0; } set { } }
        public void Play(bool withChildren) { }
        public void Pause(bool withChildren) { }
        public bool IsAlive() { return false; }
    }
    public sealed class AudioClip : Object
    {
    }
    public sealed class AudioSource : Behaviour
    {
        public float volume { get { return 0; } set { } }
        public AudioClip clip { get { return null; } set { } }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
