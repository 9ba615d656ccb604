// Stand-in for Unity's audio: clips have only a length (AudioClip.Create makes one); an
// AudioSource plays for the clip's length on unscaled time, pauses, resumes and stops, and every
// clip started is written to AudioSource.Log for tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip started by any source, in order: (source object, clip).</summary>
        public static readonly List<(string source, string clip)> Log = new List<(string, string)>();

        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool mute, loop;
        readonly List<(AudioClip clip, float left)> voices = new List<(AudioClip, float)>();
        bool paused;
        float mainLeft, lastSeen;
        bool mainOn;

        void Tick()
        {
            // Time runs down at the same rate whatever pitch is, so a clip always lasts its own
            // length in this stub, unlike Unity, where pitch changes playback speed and so how
            // long a clip plays.
            float now = Time.unscaledTime, dt = now - lastSeen;
            lastSeen = now;
            if (paused || dt <= 0) return;
            for (int i = voices.Count - 1; i >= 0; i--)
            {
                float left = voices[i].left - dt;
                if (left <= 0) voices.RemoveAt(i);
                else voices[i] = (voices[i].clip, left);
            }
            if (mainOn && !loop && (mainLeft -= dt) <= 0) mainOn = false;
        }

        public bool isPlaying
        {
            get
            {
                Tick();
                return !paused && (mainOn || voices.Count > 0);
            }
        }

        public float time => mainOn && clip != null ? clip.length - mainLeft : 0f;

        public void Play()
        {
            Tick();
            paused = false;
            if (clip == null) return;
            mainOn = true;
            mainLeft = clip.length;
            Log.Add((name, clip.name));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Tick();
            if (oneShot == null) return;
            voices.Add((oneShot, oneShot.length));
            Log.Add((name, oneShot.name));
        }

        public void Stop()
        {
            Tick();
            mainOn = false;
            voices.Clear();
            paused = false;
        }

        public void Pause() { Tick(); paused = true; }
        public void UnPause() { Tick(); paused = false; }
    }
}
