/*
 * Plays a nine-second show when the object is clicked. This object's Animator and the musicBandGo
 * Animator are enabled and particle emission starts; unless the AudioManager is muted, the music
 * drops to 0.2 while the clip plays at 0.6. At the end the music returns to full volume, emission
 * stops and both Animators are rebound and disabled, so the next click starts from their first
 * pose. The collider is off throughout, so clicks during the show are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlvoDex.Utility;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    public class UpTruckAnimationsTruck : MonoBehaviour
    {
        [HeaderAttribute("Refrences")]
        public Animator musicBandGo;
        public ParticleSystem m_ParticleSystem;
        public AudioClip clip;
        AudioSource audioSource;
        Animator yellowICAnimator;
        ParticleSystem.EmissionModule em;
        Collider2D m_Collider;

        void Start()
        {
            yellowICAnimator = gameObject.GetComponent<Animator>();
            m_Collider = gameObject.GetComponent<Collider2D>();
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<CircleCollider2D>();
            }
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            // This starting volume is replaced by 0.6 when the clip plays.
            audioSource.volume = .15f;
            // EmissionModule is a struct, but it refers to the particle system, so setting enabled
            // on this stored copy changes the live emission.
            em = m_ParticleSystem.emission;
            // Emission stays off until the first click.
            em.enabled = false;
        }
        void OnMouseDown()
        {
            StartCoroutine(MoveUpTruck());
        }

        IEnumerator MoveUpTruck()
        {
            if (yellowICAnimator != null)
            {
                yellowICAnimator.enabled = true;
            }
            else
            {
                Debug.LogError("Please set an Animator on this Object first!");
            }

            if (musicBandGo != null)
            {
                musicBandGo.enabled = true;
            }
            else
            {
                Debug.LogError("Assign the MusicBand Object first!");
            }
            m_Collider.enabled = false;
            em.enabled = true;
            if(!AudioManager.instance.mute && clip != null)
            {
                AudioManager.instance.MusicAudioSource().volume = .2f;
                audioSource.volume = .6f;
                audioSource.PlayOneShot(clip);
            }
            yield return new WaitForSeconds(9);
            if(!AudioManager.instance.mute && clip != null)
            {
                AudioManager.instance.MusicAudioSource().volume = 1f;
                audioSource.Stop();
            }
            m_Collider.enabled = true;
            em.enabled = false;
            yellowICAnimator.Rebind();
            yellowICAnimator.enabled = false;
            musicBandGo.Rebind();
            musicBandGo.enabled = false;
        }
    }
}
