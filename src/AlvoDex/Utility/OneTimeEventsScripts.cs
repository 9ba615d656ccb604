/*
 * Scene props that each react to a tap, plus a sound helper for trucks. AligatorScript, OwlScript
 * and RabitScript each add a BoxCollider2D if none exists, since OnMouseDown needs a collider. On
 * a tap each fires an Animator trigger, plays its clip unless AudioManager.instance.mute is set,
 * and switches the collider off for a fixed span so a new tap cannot restart the run. playTruckSFX
 * plays its clips through AudioManager.instance and keeps the first clip from overlapping itself.
 */
using System.Collections;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class AligatorScript : MonoBehaviour
    {
        public GameObject pSystem;
        public AudioClip clip;
        
        AudioSource audioSource;
        Animator animator;
        Collider2D m_Collider;

        /// <summary>
        /// A copy of the emission module; setting enabled on it still switches the particle
        /// system's emission, which Start turns off until GoDown.
        /// </summary>
        ParticleSystem.EmissionModule em;
        void Start()
        {
            animator = GetComponent<Animator>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            }
            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }

            em = pSystem.GetComponent<ParticleSystem>().emission;
            em.enabled = false;
        }

        void OnMouseDown()
        {
            StartCoroutine(GoDown());
        }


        /// <summary>
        /// An object tagged Apple that hits the alligator is parented to it and loses its collider,
        /// so it moves with the animation and cannot collide again; then the same run as a tap
        /// starts.
        /// </summary>
        void OnCollisionEnter2D(Collision2D other)
        {
            if (other.transform.tag == "Apple")
            {
                other.transform.SetParent(gameObject.transform);
                other.transform.GetComponent<Collider2D>().enabled = false;
                StartCoroutine(GoDown());
            }
        }

        IEnumerator GoDown()
        {
            animator.SetTrigger("GoDown");
            if (!AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }

            em.enabled = true;
            // The collider goes off at once, so a tap cannot start an overlapping run.
            m_Collider.enabled = false;
            yield return new WaitForSeconds(1f);

            yield return new WaitForSeconds(1.5f);
            // After 2.5 s the clip is stopped when sound is on, and the particle emission ends
            // either way.
            if (!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }

            em.enabled = false;

            // Tapping stays disabled for 4.5 s after the effect stops, 7 s from the start in all.
            yield return new WaitForSeconds(4.5f);
            m_Collider.enabled = true;
        }
    }

    [DisallowMultipleComponent]
    public class OwlScript : MonoBehaviour
    {
        
        public GameObject prefab;
        public AudioClip clip;

        AudioSource audioSource;
        Animator animator;
        Collider2D m_Collider;
        GameObject clone;

        void Start()
        {
            // The prefab is cloned as a child and shown; the Animator is taken from the clone's
            // first child, so the prefab needs at least one child carrying an Animator.
            clone = Instantiate(prefab, gameObject.transform);
            clone.SetActive(true);
            animator = clone.transform.GetChild(0).GetComponent<Animator>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            }
            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        void OnMouseDown()
        {
            StartCoroutine(DoAnimation());
        }

        /// <summary>
        /// The collider stays off for 2.89 s plus 2.5 s, 5.39 s in all, and the clone is hidden
        /// during the second wait.
        /// </summary>
        IEnumerator DoAnimation()
        {
            animator.SetTrigger("Owl");
            if (!AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }

            m_Collider.enabled = false;
            yield return new WaitForSeconds(2.89f);
            if (!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }


            // The clone is hidden, re-aligned to this object and shown again.
            clone.SetActive(false);
            clone.transform.position = transform.position;
            clone.transform.rotation = transform.rotation;
            
            yield return new WaitForSeconds(2.5f);
            clone.SetActive(true);
            m_Collider.enabled = true;
        }

    }
    
    [DisallowMultipleComponent]
    public class RabitScript : MonoBehaviour
    {
        [HeaderAttribute("Sound Clip")]
        public AudioClip clip;
        /// <summary>
        /// set animator
        /// </summary>
        Animator animator;
        /// <summary>
        /// set collider
        /// </summary>
        Collider2D m_Collider;
        AudioSource audioSource;
        
        /// <summary>
        /// check if rabit has been founded
        /// </summary>
        [HideInInspector]
        public bool hasBeenFound;
        void Start()
        {
            animator = GetComponent<Animator>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            }
            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        void OnMouseDown()
        {
            StartCoroutine(DoAnimation());
        }

        IEnumerator DoAnimation()
        {
            // Set on the first tap and never cleared here, so it records that the rabbit was found
            // at least once.
            hasBeenFound = true;
            animator.SetTrigger("Rabbit");
            if (!AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }

            m_Collider.enabled = false;
            // Taps stay blocked for 4.284 s, then the clip is stopped if sound is on.
            yield return new WaitForSeconds(4.284f);
            if (!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }
            m_Collider.enabled = true;
        }
    }
    
    [HideInInspector]
    public class playTruckSFX : MonoBehaviour {

        /// <summary>
        /// Guards PlayFirstClip: while clip1 is sounding, further calls do nothing, so rapid calls
        /// never stack the first clip.
        /// </summary>
        bool clip1Playing = false;

        [HeaderAttribute("First SFX")]
        public AudioClip clip1;
        public float playTime1;

        [HeaderAttribute("Second SFX")]
        public AudioClip clip2;
        public float playTime2;

        /// <summary>
        /// Starts clip1, subject to its guard, and clip2 at the same moment when it is set; clip2
        /// has no guard, so repeated calls can overlap it.
        /// </summary>
        public void PlayClip()
        {
            StartCoroutine(PlayFirstClip());
            if (clip2 != null)
            {
                StartCoroutine(SecondClip());
            }
        }

        public void playEngineSound()
        {
            StartCoroutine(PlayFirstClip());
        }
        
        IEnumerator PlayFirstClip()
        {
            if (!clip1Playing)
            {
                clip1Playing = true;
                AudioManager.instance.PlaySFXClip(clip1, false);
                // The flag clears only after clip1's full length, so clip1 must be set.
                yield return new WaitForSeconds(clip1.length);
                clip1Playing = false;
            }
        }

        IEnumerator SecondClip()
        {
            AudioManager.instance.PlaySFXClip(clip2,false);
            yield return new WaitForSeconds(playTime2);
        }
    }
}
