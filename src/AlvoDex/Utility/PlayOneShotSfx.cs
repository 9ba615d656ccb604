/*
 * Per-scene sound player with one source for soundClip and an optional second source for
 * secondClip. Instance points to the most recent one to run Awake, and AudioManager forwards its
 * pause, unpause, stop and play calls here when one exists. Each method reads
 * AudioManager.instance.mute, so an AudioManager must exist first.
 */
using UnityEngine;

namespace AlvoDex.Utility {
    public class PlayOneShotSfx : MonoBehaviour
    {
        private static PlayOneShotSfx instance;

        [Header("Clips")]
        public AudioClip soundClip;
        public AudioClip secondClip;


        public AudioSource[] audioSources;

        public static PlayOneShotSfx Instance {
            get {
                return instance;
            }
        }

        private void Awake() {
            instance = this;
        }

        void Start()
        {
            // AudioSources already on the object are used as they are. Only when there are none
            // does Start add one at half volume, or two when secondClip is set.
            audioSources = GetComponents<AudioSource>();

            if (audioSources.Length == 0) {
                if (secondClip == null) {
                    audioSources = new AudioSource[1];
                    audioSources[0] = gameObject.AddComponent<AudioSource>();
                    audioSources[0].volume = 0.5f;
                }
                if (secondClip != null) {
                    audioSources = new AudioSource[2];
                    audioSources[0] = gameObject.AddComponent<AudioSource>();
                    audioSources[1] = gameObject.AddComponent<AudioSource>();
                    audioSources[0].volume = 0.5f;
                    audioSources[1].volume = 0.5f;
                }
            }
        }
        public AudioSource SFXAudioSource() {
            return audioSources[0];
        }
        public AudioSource SecondaryAudioSource() {
            // Null when there is only one source; PauseAll, StopAll, UnPauseAll and PlayAll check
            // for that before using it.
            if (audioSources.Length == 1) {
                return null;
            }
            return audioSources[1];
        }

        public void PauseAll() {
            if (!AudioManager.instance.mute) {
                if (SecondaryAudioSource() != null) {
                    SecondaryAudioSource().Pause();
                }
                SFXAudioSource().Pause();
            }
        }
        public void StopAll() {
            if (!AudioManager.instance.mute) {
                if (SecondaryAudioSource() != null) {
                    SecondaryAudioSource().Stop();
                }
                SFXAudioSource().Stop();
            }
            
        }
        public void UnPauseAll() {
            if (!AudioManager.instance.mute) {
                if (SecondaryAudioSource() != null) {
                    SecondaryAudioSource().UnPause();
                }
                SFXAudioSource().UnPause();
            }
        }
        public void PlayAll() {
            if (!AudioManager.instance.mute) {
                if (SecondaryAudioSource() != null) {
                    SecondaryAudioSource().Play();
                }
                SFXAudioSource().Play();
            }
        }

        public void PlayClip()
        {
            if (!AudioManager.instance.mute) {
                // PlayOneShot lets repeated calls overlap on the main source; StopClip stops the
                // whole source.
                SFXAudioSource().PlayOneShot(soundClip);
            }
        }

        public void StopClip()
        {
            if (!AudioManager.instance.mute) {
                SFXAudioSource().Stop();
            }
        }

        public void PlaySecondClip()
        {
            if (!AudioManager.instance.mute) {
                // The second source exists only when there are at least two AudioSources, for
                // example when Start created them because secondClip was set.
                SecondaryAudioSource().PlayOneShot(secondClip);
            }
        }

        public void StopSecondClip()
        {
            if (!AudioManager.instance.mute) {
                SecondaryAudioSource().Stop();
            }
        }
    }
}
