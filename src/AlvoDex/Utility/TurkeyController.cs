using UnityEngine;
namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public class TurkeyController : MonoBehaviour
    {
        [Header("SoundClips")]
        public AudioClip[] clips;

        /// <summary>
        /// animator for animating of the turkey
        /// </summary>
        Animator m_Animator;

        /// <summary>
        /// Chosen once in Start, so every tap on this turkey plays the same clip.
        /// </summary>
        int index;
        /// <summary>
        /// preparing the animator for animating the turkey
        /// </summary>
        private void Start()
        {
            //get the animator
            m_Animator = GetComponent<Animator>();

            // checking if there is no animator existed
            if (m_Animator == null)
                m_Animator = gameObject.AddComponent<Animator>(); // adding and animator for game object
           
            // An empty clip array leaves index at 0 and skips the sound on tap.
            if (clips.Length!=0)
            {
                index = Random.Range(0, clips.Length);
            }
        }

        /// <summary>
        /// checking the condition of the anchor for moving the turkey object
        /// after setting the coloring colors on it
        /// </summary>
        private void OnMouseDown()
        {
            // OnMouseDown depends on the Collider2D. The coroutine disables that collider, which
            // stops repeat taps while the animation runs.
            StartCoroutine(movingTurkey());

            if (clips.Length != 0)
            {
                // AudioManager.instance must exist when the turkey is tapped.
                AudioManager.instance.PlaySFXClip(clips[index], false);
            }
        }

        /// <summary>
        /// toanimate the turkey for complete the coloring lavel
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator movingTurkey(){
            gameObject.GetComponent<Collider2D>().enabled = false;
            m_Animator.SetTrigger("Move");
            // This is a fixed 4-second lockout, independent of the animation or clip length.
            yield return new WaitForSeconds(4f);
            gameObject.GetComponent<Collider2D>().enabled = true;
        }
    }
}
