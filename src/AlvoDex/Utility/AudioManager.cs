/*
 * Central audio player with three AudioSources for music, sound effects and dialogue, kept on one
 * persistent object reached through the static instance. Every public call does nothing while mute
 * is true. Dialogue goes through playDialog, which lets one dialogue run at a time and halves the
 * music for its length. It also waits a second if a cheer or no-no sound is playing, while those
 * sounds stay silent during a dialogue or another of their own. Pause, stop and play calls are
 * passed on to a PlayOneShotSfx when one is in the scene.
 */
using System.Collections;
using UnityEngine;

namespace AlvoDex.Utility {
    [DisallowMultipleComponent]
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// True for the whole run of playDialog; while set, further dialogue and cheer or no-no
        /// calls return without sound.
        /// </summary>
        private bool isDialogPlaying;
        /// <summary>
        /// True while a random cheer or no-no clip is playing.
        /// </summary>
        private bool isCongPunishPlaying;

        public AudioClip[] HurraySounds;
        public AudioClip[] NoNoSounds;
        public AudioClip OpenCurtainSound;
        public AudioClip CloseCurtainSound;

        public bool mute;
        private readonly object DialogLock = new object();
        /// <summary>
        /// Filled in Start in the order GetComponents returns them: 0 music, 1 SFX, 2 dialogue, so
        /// the object needs at least three AudioSources.
        /// </summary>
        private AudioSource[] audioSources;

        public AudioClip buttonClickSFX;
        public AudioClip bubbleSFX;
        public AudioClip completedSFX;
        public AudioClip correctSFX;
        public AudioClip wrongSFX;
        public AudioClip lockedSFX;
        public AudioClip starSFX;
        public AudioClip dropStarSFX;


        public static AudioManager instance;

        private void Start()
        {
            // The first AudioManager keeps itself, survives scene loads and is the one instance
            // points to; any later copy destroys its own GameObject.
            if (instance == null)
            {
                instance = this;
                audioSources = GetComponents<AudioSource>();
                DontDestroyOnLoad(gameObject);
                isDialogPlaying = false;
                isCongPunishPlaying = false;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public AudioSource MusicAudioSource() {
            return audioSources[0];
        }
        public AudioSource SFXAudioSource() {
            return audioSources[1];
        }
        public AudioSource DialogueSource() {
            return audioSources[2];
        }

        public void PlaySFXClip(AudioClip clip, bool stopCurrentClip = false) {
            if (!mute) {
                if (clip == null) {
                    return;
                }
                // With stopCurrentClip set to true, the current clip stops before this one plays.
                if (stopCurrentClip) {
                    SFXAudioSource().Stop();
                }
                SFXAudioSource().PlayOneShot(clip);
            }
        }

        public void StopSFXClip() {
            if (!mute) {
                SFXAudioSource().Stop();
            }
        }

        public void PauseAll() {
            if (!mute) {
                if (MusicAudioSource() != null) {
                    MusicAudioSource().Pause();
                }

                if (SFXAudioSource() != null) {
                    SFXAudioSource().Pause();
                }

                if (DialogueSource() != null) {
                    DialogueSource().Pause();
                }
                // FindObjectOfType searches the loaded objects on each call; the call is forwarded
                // only when a PlayOneShotSfx exists.
                if (FindObjectOfType<PlayOneShotSfx>() != null) {
                    PlayOneShotSfx.Instance.PauseAll();
                }
            }
        }
        public void UnpauseAll() {
            if (!mute) {
                MusicAudioSource().UnPause();
                SFXAudioSource().UnPause();
                DialogueSource().UnPause();
                if (FindObjectOfType<PlayOneShotSfx>() != null) {
                    PlayOneShotSfx.Instance.UnPauseAll();
                }
            }
        }
        public void StopAll(bool disableBackground = true) {
            if (!mute) {
                // With false the music keeps playing while SFX and dialogue stop.
                if (disableBackground) {
                    MusicAudioSource().Stop();
                }
                SFXAudioSource().Stop();
                DialogueSource().Stop();
                if (FindObjectOfType<PlayOneShotSfx>() != null) {
                    PlayOneShotSfx.Instance.StopAll();
                }
            }
            
        }

        public void PlayAll() {
            if (!mute) {
                MusicAudioSource().Play();
                SFXAudioSource().Play();
                DialogueSource().Play();
                if (FindObjectOfType<PlayOneShotSfx>() != null) {
                    PlayOneShotSfx.Instance.PlayAll();
                }
            }
        }

        public void resetAllAudio(bool resetBackground = true) {
            if (!mute) {
                // Clearing both busy flags lets new dialogue and cheer calls play at once, even if
                // an earlier coroutine is still waiting.
                StopAll(resetBackground);
                isDialogPlaying = false;
                isCongPunishPlaying = false;
            }
        }

        public void PlayButtonClickSFX() {
            if (!mute) {
                PlaySFXClip(buttonClickSFX, false);
            }
        }

        public void PlayBackgroundMusic(AudioClip clip) {
            if (!mute) {
                // Replaces the music clip and restarts it from the beginning.
                MusicAudioSource().clip = clip;
                MusicAudioSource().Play();
            }
        }
        public void PlayAlphabetClip(AudioClip clip) {
            if (!mute) {
                // Unlike PlaySFXClip, this sets the clip on the SFX source and uses Play, so it
                // replaces the previous clip and a Stop on the SFX source ends it.
                SFXAudioSource().clip = clip;
                SFXAudioSource().Play();
            }
        }
        public void StopAlphabetClip(AudioClip clip) {
            if (!mute) {
                SFXAudioSource().Stop();
            }
        }

        public void PlayBubbleSFX() {
            if (!mute) {
                PlaySFXClip(bubbleSFX, false);
            }
        }
        public void PlayCompletedSFX() {
            if (!mute) {
                PlaySFXClip(completedSFX, false);
            }
        }
        public void PlayCorrectSFX() {
            if (!mute) {
                PlaySFXClip(correctSFX, false);
            }
        }
        public void PlayWrong() {
            if (!mute) {
                PlaySFXClip(wrongSFX, false);
            }
        }
        /// <summary>
        /// Unlike PlayWrong, this one stops the current SFX clip before the wrong sound plays.
        /// </summary>
        public void PlayWrongSFX() {
            if (!mute) {
                PlaySFXClip(wrongSFX, true);
            }
        }
        public void PlayLockedSFX() {
            if (!mute) {
                PlaySFXClip(lockedSFX, false);
            }
        }
        public void PlayStarSFX() {
            if (!mute) {
                PlaySFXClip(starSFX, false);
            }
        }
        public void PlayDropStarSFX() {
            if (!mute) {
                PlaySFXClip(dropStarSFX, false);
            }
        }

        public void PlayDialogue(AudioClip clip, bool stopCurrentClip) {
            if (!mute) {
                if (clip == null) {
                    return;
                }
                // With true this only stops the dialogue source and returns without playing;
                // playDialog uses it to end its clip.
                if (stopCurrentClip) {
                    DialogueSource().Stop();
                    return;
                }
                DialogueSource().PlayOneShot(clip);
            }
        }

        public IEnumerator PlayRandomHurraySound() {
            if (!mute && !isCongPunishPlaying && !isDialogPlaying) {
                lock (DialogLock) {
                    isCongPunishPlaying = true;
                    // The int overload excludes the upper bound: with 3 clips the index is 0, 1 or
                    // 2. The flag stays set for the clip's length, so only a caller that runs this
                    // as a coroutine keeps it that long.
                    int index = Random.Range(0, HurraySounds.Length);
                    PlaySFXClip(HurraySounds[index], false);
                    yield return new WaitForSeconds(HurraySounds[index].length);
                    isCongPunishPlaying = false;
                }
            }
        }

        public IEnumerator PlayRandomNoNoSound() {
            if (!mute && !isCongPunishPlaying && !isDialogPlaying) {
                lock (DialogLock) {
                    isCongPunishPlaying = true;
                    int index = UnityEngine.Random.Range(0, NoNoSounds.Length);
                    PlaySFXClip(NoNoSounds[index], false);
                    yield return new WaitForSeconds(NoNoSounds[index].length);
                    isCongPunishPlaying = false;
                }
            }
        }

        public IEnumerator setBackMusicVolumeOnDialog(float dialogLength) {
            if (!mute) {
                // Example: music at 0.8 drops to 0.4 for dialogLength seconds, then the saved 0.8
                // is written back.
                float savedVolume = MusicAudioSource().volume;
                MusicAudioSource().volume = savedVolume / 2;
                yield return new WaitForSeconds(dialogLength);
                MusicAudioSource().volume = savedVolume;
            }
        }

        //To avoid overlapping of sounds always use this in a coroutine
        public IEnumerator playDialog(AudioClip dialog) {
            // A call made while another dialogue plays returns at once; its clip is dropped, not
            // queued.
            if (!mute && !isDialogPlaying) {
                lock (DialogLock) {
                    isDialogPlaying = true;
                    if (isCongPunishPlaying) {
                        yield return new WaitForSeconds(1.0f);
                    }
                    // A dialogue source at volume 0 skips the clip and its wait, so callers
                    // yielding on this move on at once.
                    if (dialog != null && !mute && DialogueSource().volume != 0) {
                        StartCoroutine(setBackMusicVolumeOnDialog(dialog.length));
                        PlayDialogue(dialog, false);
                        yield return new WaitForSeconds(dialog.length);
                        PlayDialogue(dialog, true);
                    }
                    isDialogPlaying = false;
                }
            }
        }

        public bool getIsDialogPlaying() {
            return isDialogPlaying;
        }
    }
}
