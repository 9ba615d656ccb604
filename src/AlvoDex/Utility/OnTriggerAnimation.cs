/*
 * Sets the Animator's "Move" bool while the object named in TriggerObjectName is inside this 2D
 * trigger, and reports that name to the assigned DonkeyManager on each entry.
 */
using AlvoDex.AnimalFarm.Game;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class OnTriggerAnimation : MonoBehaviour
    {
        /// <summary>
        /// Matched by exact string equality with the colliding GameObject's name, so an
        /// instantiated copy named with a "(Clone)" suffix does not match.
        /// </summary>
        public string TriggerObjectName;
        public DonkeyManager myDonkeyManager;
        private Animator animator;
        void Start()
        {
            animator = GetComponent<Animator>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.name == TriggerObjectName)
            {
                animator.SetBool("Move", true);
                // Runs on every matching entry, so leaving and re-entering reports the use again.
                myDonkeyManager.utilityUsed(TriggerObjectName);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.name == TriggerObjectName)
            {
                // Exit only resets the animation and does not notify the manager.
                animator.SetBool("Move", false);
            }
        }
    }
}
