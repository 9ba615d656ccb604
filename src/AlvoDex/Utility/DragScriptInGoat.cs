/*
 * Drags goat pieces onto their targets with the first touch, one piece at a time. Awake sets up
 * physics, records the starting sorting order, gathers every DragScriptInGoat in the scene and
 * launches StartDrag, which waits and then fixes the start and target positions. Claiming a piece
 * disables the scripts and colliders of all pieces and re-enables only its own script. A drop
 * within offsetX and offsetY of the target snaps and locks the piece; any other drop sends it back
 * and counts a wrong drop. Either way, every unlocked piece is then re-enabled.
 * resetDragAndPositions puts a piece back for another round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]

    public class DragScriptInGoat : DragParent
    {
        public GameObject rightPlace;
        [Header("Setting")]
        [Range(25f, 75f)]
        public float moveSpeed = 45f;

        public float timeBeforeStart = 1f;

        [Range(0f, 5f)]
        public float offsetX = 0.5f;
        [Range(0f, 5f)]
        public float offsetY = 0.5f;

        public AudioClip soundClip;
        Rigidbody2D rigidBody;
        Animator animator;
        Collider2D m_Collider;
        Vector3 touchPos;
        [HideInInspector]
        public Vector3 startPos; //startPosition
        Vector3 rightPosition;
        /// <summary>
        /// Built in Awake from the objects present at that moment, this one included.
        /// </summary>
        List<DragScriptInGoat> drags = new List<DragScriptInGoat>();

        public GameObject animalManager;
        [HideInInspector]
        public bool locked; //Is Assigned in the right place
        [HideInInspector]
        public bool hasCounted; //to increment score once
        [HideInInspector]
        public bool hasStarted; //enables drag once start of the game

        [HideInInspector]
        public bool moving; //If the object is in move

        [HideInInspector]
        public int wrongCounter; //Number of wrong drops

        int startSortingOrder;


        //Sprite Components
        SpriteRenderer spRenderer;

        /// <summary>
        /// Missing Rigidbody2D or collider components are added; zero gravity and frozen rotation
        /// keep the body still except where the code moves it.
        /// </summary>
        void Awake()
        {
            locked = false;
            hasCounted = false;
            hasStarted = false;
            //collider and rigidbody components
            rigidBody = GetComponent<Rigidbody2D>();
            if (rigidBody == null) rigidBody = this.gameObject.AddComponent<Rigidbody2D>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null) m_Collider = this.gameObject.AddComponent<BoxCollider2D>();

            spRenderer = this.gameObject.GetComponent<SpriteRenderer>();

            //disable gravity

            rigidBody.gravityScale = 0;
            rigidBody.freezeRotation = true;

            startSortingOrder = spRenderer.sortingOrder;
            drags.AddRange(FindObjectsOfType<DragScriptInGoat>());
            StartCoroutine(StartDrag());
        }

        /// <summary>
        /// True only for the piece currently held; the Moved and Ended handlers act only when it is
        /// set.
        /// </summary>
        private bool dragStarted = false;

        /// <summary>
        /// Returns the piece to startPos, unlocks it and leaves input enabled; wrongCounter is not
        /// cleared. locked is false by the time the enableOtherDrags loop runs, and that loop
        /// includes this piece, so it turns this piece's collider back on after a correct drop had
        /// disabled it.
        /// </summary>
        public void resetDragAndPositions()
        {
            rigidBody.gravityScale = 0;
            rigidBody.freezeRotation = true;
            // Every finished drop restores sortingOrder, so this normally re-reads the same
            // starting order.
            startSortingOrder = spRenderer.sortingOrder;

            transform.position = startPos;
            locked = false;
            dragStarted = false;
            hasCounted = false;
            hasStarted = true;
            enableOtherDrags();
        }

        IEnumerator StartDrag()
        {
            yield return new WaitForSeconds(timeBeforeStart);
            startPos = transform.position;
            if (rightPlace != null) rightPosition = rightPlace.transform.position;
            hasStarted = true;
        }

        public void GetRightPlace()
        {
            rightPosition = rightPlace.transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            if (hasStarted)
            {
                // Locked pieces ignore touches, and only the first touch is ever read.
                if (Input.touchCount > 0 && !locked)
                {
                    Touch touch = Input.GetTouch(0);

                    touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                    touchPos.z = 0f;
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            // Only this piece's own dragStarted is checked. During a drag the
                            // other pieces' scripts are disabled, so they cannot claim the touch.
                            if (m_Collider == Physics2D.OverlapPoint(touchPos) && !dragStarted)//Check the touch in the collider
                            {
                                locked = false;

                                rigidBody.freezeRotation = true;
                                spRenderer.sortingOrder = 10;
                                rigidBody.velocity = new Vector2(0f, 0f); //Prevence Moving if it is already moving before the touch began.
                                disableOtherDrags();
                            }
                            break;
                        case TouchPhase.Moved:
                            if (dragStarted)
                            {
                                locked = false;
                                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
                                if (locked)
                                {
                                    m_Collider.enabled = false;
                                    rigidBody.velocity = Vector2.zero;
                                    break;
                                }
                            }
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            if (dragStarted)
                            {
                                // Example with offsets of 0.5: a target at (0, 2) and a drop at
                                // (0.3, 2.6) leave a y gap of 0.6, so the piece returns to
                                // startPos and wrongCounter rises.
                                if (Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY)
                                {
                                    transform.position = rightPosition;
                                    rigidBody.velocity = Vector2.zero;
                                    // The collider stays off for a placed piece because
                                    // enableOtherDrags skips locked pieces.
                                    m_Collider.enabled = false;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    locked = true;
                                    playHurraySound();
                                }
                                else
                                {
                                    rigidBody.velocity = Vector2.zero;
                                    transform.position = startPos;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    wrongCounter++;
                                    playNoNoSound();
                                }

                                // Runs after locked is set, so a piece placed just now is left out
                                // of the re-enabling.
                                enableOtherDrags();
                            }
                            break;
                    }
                }
            }
        }

        void disableOtherDrags()
        {
            dragStarted = true;
            partInMove = true;
            foreach (DragScriptInGoat drag in drags)
            {
                drag.enabled = false;
                // This piece's own collider is switched off too; it stays off until
                // enableOtherDrags re-enables it for an unlocked piece.
                drag.GetComponent<Collider2D>().enabled = false;
            }
            // The loop disabled this script as well, so it is re-enabled to keep handling the
            // drag.
            this.gameObject.GetComponent<DragScriptInGoat>().enabled = true;
        }
        void enableOtherDrags()
        {
            dragStarted = false;
            partInMove = false;
            foreach (DragScriptInGoat drag in drags)
            {
                // Locked pieces keep their collider off so they cannot be picked up again.
                if (!drag.locked)
                {
                    drag.enabled = true;
                    drag.GetComponent<Collider2D>().enabled = true;
                }
            }
        }
    }
}
