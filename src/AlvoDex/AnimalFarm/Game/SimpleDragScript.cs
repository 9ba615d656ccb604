/*
 * Lets the player drag an object with one finger after a start delay. Missing Rigidbody2D,
 * Collider2D and Animator components are added in Start, and the body is set to ignore gravity and
 * rotation. A touch that begins on the object plays its sound, sets the Animator "Moving" flag and
 * disables every other SimpleDragScript. Moves then follow the pointer on the z = 0 plane. On
 * release or cancel the sound stops, "Moving" is cleared, the object can snap back to its start
 * position, and the other scripts are enabled again.
 */
using AlvoDex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace AlvoDex.AnimalFarm.Game
{

    [DisallowMultipleComponent]
    public class SimpleDragScript : MonoBehaviour
    {
        #region Variavbles

        [Header("Setting")]
        [Range(15, 30)]
        public float moveSpeed = 25f;
        public AudioClip soundClip;
        public bool getsBackWhereItWas;

        /// <summary>
        /// Seconds before input is accepted. The snap-back position is also taken at that moment,
        /// not in Start.
        /// </summary>
        public float timeBeforeStart = 4f;
        [HideInInspector]
        public bool hasStarted = false;

        private Rigidbody2D rigidBody;
        private Animator animator;
        private Collider2D m_Collider;

        private Vector3 touchPos;
        private Vector3 startPos;
        private bool dragStarted = false;
        List<SimpleDragScript> drags = new List<SimpleDragScript>();
        #endregion

        #region Unity callbacks
        void Start()
        {
            // Each missing component is added here, so the rest of the script can use rigidBody,
            // m_Collider and animator without null checks.
            rigidBody = GetComponent<Rigidbody2D>();
            if (rigidBody == null)
            {
                rigidBody = gameObject.AddComponent<Rigidbody2D>();
            }
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            }
            animator = GetComponent<Animator>();
            if (animator == null)
            {
                animator = gameObject.AddComponent<Animator>();
            }

            // Zero gravity keeps the object where it is dropped instead of letting it fall.
            rigidBody.gravityScale = 0f;
            rigidBody.freezeRotation = true;

            // Only objects present at Start are in this list, and it includes this instance.
            drags.AddRange(FindObjectsOfType<SimpleDragScript>());
            StartCoroutine(StartDrag());
        }
        IEnumerator StartDrag()
        {
            // startPos is taken after the wait, so any motion during the delay becomes part of the
            // snap-back target.
            yield return new WaitForSeconds(timeBeforeStart);
            startPos = gameObject.transform.position;
            hasStarted = true;

        }
        void Update()
        {
            // Only the first touch is read, and nothing happens before StartDrag has finished.
            if (hasStarted && Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                touchPos.z = 0;


                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // The drag starts only when Physics2D.OverlapPoint returns this object's
                        // own collider for the touch point.
                        if (m_Collider == Physics2D.OverlapPoint(touchPos) && !dragStarted)
                        {
                            if (soundClip != null)
                            {
                                AudioManager.instance.PlaySFXClip(soundClip);
                            }

                            if (animator != null)
                            {
                                animator.SetBool("Moving", true);
                            }
                            rigidBody.freezeRotation = true;
                            // Velocity is cleared so that movement left in the body does not carry
                            // it while it is being positioned directly.
                            rigidBody.velocity = new Vector2(0, 0);
                            dragStarted = true;
                            disableOtherDrags();
                        }
                        break;

                    case TouchPhase.Moved:
                        if (dragStarted)
                        {
                            // The position follows Input.mousePosition projected to world space,
                            // and the next line flattens z to 0 to keep the object in the 2D
                            // plane.
                            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            transform.position = new Vector3(transform.position.x, transform.position.y, 0);

                        }
                        break;

                    case TouchPhase.Ended:
                        if (dragStarted)
                        {
                            if (soundClip != null)
                            {
                                // The shared SFX audio source is stopped, which ends whatever clip
                                // it is playing at that moment.
                                AudioManager.instance.SFXAudioSource().Stop();
                            }
                            rigidBody.velocity = Vector2.zero;

                            if (animator != null)
                            {
                                animator.SetBool("Moving", false);
                            }

                            // When getsBackWhereItWas is set, every release returns the object to
                            // where it stood after the start delay.
                            if (getsBackWhereItWas)
                                gameObject.transform.position = startPos;

                            dragStarted = false;

                            enableOtherDrags();
                        }

                        break;

                    case TouchPhase.Canceled:
                        if (dragStarted)
                        {
                            if (soundClip != null)
                            {
                                AudioManager.instance.SFXAudioSource().Stop();
                            }
                            rigidBody.velocity = Vector2.zero;

                            if (animator != null)
                            {
                                animator.SetBool("Moving", false);
                            }

                            // A cancelled touch gets the same cleanup as a release, so "Moving"
                            // and the other scripts never stay locked.
                            if (getsBackWhereItWas)
                                gameObject.transform.position = startPos;

                            dragStarted = false;

                            enableOtherDrags();

                        }
                        break;
                }

            }
        }
        #endregion

        /// <summary>
        /// Disabled scripts get no Update, so only this one keeps handling touches until
        /// enableOtherDrags runs on release. The loop also disables this instance, hence the
        /// re-enable after it.
        /// </summary>
        void disableOtherDrags()
        {
            foreach (SimpleDragScript drag in drags)
            {
                drag.enabled = false;
            }
            gameObject.GetComponent<SimpleDragScript>().enabled = true;
        }

        void enableOtherDrags()
        {
            foreach (SimpleDragScript drag in drags)
            {
                drag.enabled = true;
            }
        }
    }
}
