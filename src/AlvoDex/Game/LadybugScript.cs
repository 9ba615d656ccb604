/*
 * Reacts to a click with a 4.5-second sequence: the Move trigger fires and the clip plays unless
 * the AudioManager is muted. The collider stays off, so repeat clicks cannot restart the coroutine
 * midway. When the wait ends the clip is stopped and clicks are accepted again.
 */
using System.Collections;
using System.Collections.Generic;
using AlvoDex.Utility;
using UnityEngine;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class LadybugScript : MonoBehaviour
    {
        public AudioClip clip;
        AudioSource audioSource;
        Animator animator;
        Collider2D m_Collider;
        private void Start()
        {
            animator = GetComponent<Animator>();
            m_Collider = GetComponent<Collider2D>();
            // OnMouseDown requires a collider, so a CircleCollider2D is added if the object has
            // none.
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<CircleCollider2D>();
            }
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            // PlayOneShot plays relative to this source volume, so the clip sounds at half level.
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
            yield return new WaitForSeconds(4.5f);
            if(!AudioManager.instance.mute && clip != null)
            {
                audioSource.Stop();
            }
            m_Collider.enabled = true;
        }
    }
}
