// Stand-in for UnityEngine's Animator (parameters and current state), AudioSource/AudioClip (clip and playing state) and ParticleSystem (alive for its duration).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal Dictionary<string, int> ints = new Dictionary<string, int>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal string currentState = "";
        internal bool inPlayback;
        // Every state lasts this long.
        internal const float StateLength = 1f;

        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0f;
        }

        internal int GetInteger(string name)
        {
            int v;
            return ints.TryGetValue(name, out v) ? v : 0;
        }

        /// <summary>
        /// CrossFade ignores transitionDuration and switches currentState at once, unlike Unity,
        /// which blends into the new state over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { currentState = stateName; }

        /// <summary>
        /// The state info here ignores layerIndex and always has a length of StateLength, unlike
        /// Unity, which reports the length of the layer's current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(StateLength); }

        public void StartPlayback() { inPlayback = true; }
        public void StopPlayback() { inPlayback = false; }

        internal override void OnEngineCloned(Component source)
        {
            ints = new Dictionary<string, int>(ints);
            floats = new Dictionary<string, float>(floats);
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float length) { this.length = length; }

        public float length { get; private set; }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        internal bool isPlaying;
        internal AudioClip lastOneShot;

        /// <summary>
        /// Play only sets a flag, and isPlaying stays true until Stop, unlike Unity, which also
        /// makes no sound here but clears isPlaying when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public class ParticleSystem : Component
    {
        internal float duration = 1f;
        internal float elapsed;
        int lastFrame = int.MinValue;

        // Alive until its duration has passed since it last became active; withChildren also asks the child systems.
        public bool IsAlive(bool withChildren)
        {
            if (elapsed < duration)
                return true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this && p.elapsed < p.duration)
                        return true;
            return false;
        }

        // A frame without a tick means the object was inactive: it plays again from the start.
        internal override void OnEngineFrame()
        {
            if (lastFrame != Time.frameCount - 1)
            {
                elapsed = 0f;
            }
            else
            {
                elapsed += Time.deltaTime;
            }
            lastFrame = Time.frameCount;
        }

        internal override void OnEngineCloned(Component source)
        {
            elapsed = 0f;
            lastFrame = int.MinValue;
        }
    }
}
