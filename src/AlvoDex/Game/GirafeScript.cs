/*
 * Runs a timed reaction when the object is clicked. The Move trigger fires, every Collider2D on
 * the object is switched off, and the clip plays after a short delay unless the AudioManager is
 * muted. After the full wait the sound stops and the colliders come back on.
 */
using System.Collections;
using System.Collections.Generic;
using AlvoDex.Utility;
using UnityEngine;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class GirafeScript : MonoBehaviour
    {
        public AudioClip clip;
        AudioSource audioSource;
        Animator animator;
        Collider2D[] m_Colliders;
        private void Start()
        {
            animator = GetComponent<Animator>();
            // All colliders are collected, so every clickable area is switched off during the
            // reaction; none is added if the object has none.
            m_Colliders = GetComponents<Collider2D>();
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.volume = .5f;
        }
        private void OnMouseDown() {
            StartCoroutine(DoAnimation());    
        }
        IEnumerator DoAnimation()
        {
            animator.SetTrigger("Move");
            for (int i = 0; i < m_Colliders.Length; i++) {
                m_Colliders[i].enabled = false;
            }
            // The clip starts 0.85 s after the trigger; with the 6.65 s wait below, clicks stay
            // blocked for 7.5 s in all.
            yield return new WaitForSeconds(.85f);
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }
            yield return new WaitForSeconds(6.65f);
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }
            for (int i = 0; i < m_Colliders.Length; i++) {
                m_Colliders[i].enabled = true;
            }
        }
    }
}
