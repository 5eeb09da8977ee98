// Stand-in for Unity's sound, animator and particle components: no sound is made and nothing is
// animated; what was played, set or emitted is stored, and sounds are recorded for Host.Sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        private double _endsAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>Playing until the clip's length has passed in real time, or for ever when looping.</summary>
        public bool isPlaying { get { return clip != null && (_endsAt < 0 || Host.RealTime < _endsAt); } }

        public void Play()
        {
            if (clip == null) return;
            _endsAt = loop ? -1 : Host.RealTime + clip.length;
            Host.RecordSound("song", clip);
        }

        public void Stop() { _endsAt = 0; }
        public void PlayOneShot(AudioClip clip) { Host.RecordSound("sound", clip); }
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public sealed class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool isPlaying { get; private set; }
        /// <summary>Particles emitted so far (none die in the stand-in).</summary>
        public int particleCount { get; private set; }

        public void Emit(int count) { particleCount += count; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
