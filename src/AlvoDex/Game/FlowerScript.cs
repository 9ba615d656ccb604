/*
 * Plays a short tap reaction on a clickable sprite. A click starts a coroutine that fires the
 * Animator's Move trigger and plays the assigned clip unless the shared AudioManager is muted. It
 * also switches the collider off for 2.5 seconds, so further clicks are ignored until the reaction
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using AlvoDex.Utility;
using UnityEngine;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class FlowerScript : MonoBehaviour
    {
        public AudioClip clip;
        AudioSource audioSource;
        Animator animator;
        Collider2D m_Collider;
        private void Start()
        {
            animator = GetComponent<Animator>();
            m_Collider = GetComponent<Collider2D>();
            // OnMouseDown needs a collider on this object, so a CircleCollider2D is added when
            // none exists.
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<CircleCollider2D>();
            }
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
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }
            m_Collider.enabled = false;
            yield return new WaitForSeconds(2.5f);
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }
            m_Collider.enabled = true;
        }
    }
}
