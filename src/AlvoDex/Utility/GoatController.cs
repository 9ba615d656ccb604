/*
 * Plays a move animation and one sound clip when the object is clicked, then ignores further
 * clicks for 12.5 seconds. Start finds or adds an Animator and picks one random clip index, which
 * every later click reuses. The isAnimationPlaying flag is the only gate between clicks, and
 * EnableAnimationPlaying can clear it early.
 */
using System.Collections;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class GoatController : MonoBehaviour
    {
        [Header("SoundClips")] public AudioClip[] clips;
        private Animator m_Animator;
        private int index;
        [HideInInspector]public bool isAnimationPlaying;

        void Start()
        {
            m_Animator = GetComponent<Animator>();
            if (m_Animator == null)
            {
                m_Animator = gameObject.AddComponent<Animator>();
            }
            if (clips.Length > 0)
            {
                // The int Random.Range excludes its max, so any clip, the last included, can be
                // chosen.
                index = Random.Range(0, clips.Length);
            }

        }

        private void OnMouseDown()
        {
            StartCoroutine(moveGoat());
        }
        IEnumerator moveGoat()
        {
            if (!isAnimationPlaying)
            {
                isAnimationPlaying = true;
                m_Animator.SetTrigger("Move");
                if (clips.Length > 0)
                {
                    AudioManager.instance.PlaySFXClip(clips[index], false);
                }
                // The flag is held for this fixed time whatever the clip or animation length. If
                // EnableAnimationPlaying clears it sooner, a new click starts a second coroutine
                // while this one is still waiting.
                yield return new WaitForSeconds(12.5f);
                isAnimationPlaying = false;
            }
        }
        public void EnableAnimationPlaying()
        {
            isAnimationPlaying = false;
        }
        public void PlayChewing()
        {
            // The chewing sound is always clips[1], so it plays only when there are two clips.
            if (clips.Length > 1)
            {
                AudioManager.instance.PlaySFXClip(clips[1], false);
            }

        }
    }
}
