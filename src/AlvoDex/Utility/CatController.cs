/*
 * On a click, plays a cat animation, waits for it, then plays a sound, with clicks ignored until
 * it has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AlvoDex.Utility {
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public class CatController : MonoBehaviour
    {
        [Header("SoundClips")]
        public AudioClip[] clips;

        [Header("Mouse GameObject")]
        public GameObject mouse;

        private Animator m_Animator;
        /// <summary>
        /// Chosen once in Start, so every click plays the same clip.
        /// </summary>
        private int index;
        Collider2D myCollider;
        bool isAnimationPlaying;

        void Start()
        {
            isAnimationPlaying = false;
            m_Animator = GetComponent<Animator>();
            if (m_Animator == null) {
                // Added when missing so the triggers below always have an Animator to set.
                m_Animator = gameObject.AddComponent<Animator>();
            }
            myCollider = gameObject.GetComponent<Collider2D>();
            if (clips.Length > 0)
            {
                index = Random.Range(0, clips.Length);
            }
        }

        public void OnMouseDown()
        {
            StartCoroutine(handleMouseDown());
        }
        IEnumerator handleMouseDown() {
            // The flag and the disabled collider block a second click during the wait. No mouse
            // assigned means Moving for 3 s, an inactive mouse means Moving for 4 s, and an active
            // mouse means the Mouse trigger for 4 s.
            if (!isAnimationPlaying) {
                isAnimationPlaying = true;
                myCollider.enabled = false;
                if (mouse == null) {
                    m_Animator.SetTrigger("Moving");
                    yield return new WaitForSeconds(3.0f);
                }
                else if (mouse != null && !mouse.activeSelf) {
                    m_Animator.SetTrigger("Moving");
                    yield return new WaitForSeconds(4.0f);
                }
                else if (mouse != null && mouse.activeSelf) {
                    m_Animator.SetTrigger("Mouse");
                    yield return new WaitForSeconds(4.0f);
                }
                if (clips.Length != 0) {
                    AudioManager.instance.PlaySFXClip(clips[index], false);
                }
                myCollider.enabled = true;
                isAnimationPlaying = false;
            }
            
        }
    }
}
