/*
 * Plays a five-second reaction when the object is clicked. The Animator's Move trigger fires, the
 * collider is switched off so clicks are ignored, and the clip plays unless the shared
 * AudioManager is muted. After the wait the sound is stopped and the collider turned back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlvoDex.Utility;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class GoatScript : MonoBehaviour
    {
        public AudioClip clip;
        AudioSource audioSource;
        Animator m_Animator;
        int index;
        Collider2D m_Collider;
        void Start()
        {
            m_Animator = GetComponent<Animator>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null)
            {
                // A BoxCollider2D is added when none exists, since OnMouseDown only reaches
                // objects with a collider.
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            }
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.volume = .5f;
        }
        private void OnMouseDown()
        {
            StartCoroutine(DoAnimation());    
        }
        IEnumerator DoAnimation()
        {
            m_Animator.SetTrigger("Move");
            m_Collider.enabled = false;
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }
            // WaitForSeconds counts scaled time, so a lowered Time.timeScale lengthens this wait.
            yield return new WaitForSeconds(5f);
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }
            m_Collider.enabled = true;
        }
    }
}
