/*
 * Lets the player drag one cat piece with the first touch and drop it onto its target. Start sets
 * up the physics components and launches StartDrag, which waits, records the start and target
 * positions, and then enables input. Update handles the touch phases. It claims the piece only
 * when the touch lands on this piece's collider and the static partInMove flag from DragParent
 * shows that no other piece is held. A drop within offsetX and offsetY of the target snaps and
 * locks the piece and plays a cheer. Any other drop sends the piece back and increments
 * wrongCounter, which DragHelper reads to decide when to flash a hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class DragScriptInCat : DragParent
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
        Vector3 direction;
        [HideInInspector]
        public Vector3 startPos; //startPosition
        Vector3 rightPosition;
        /// <summary>
        /// Set in every Start, so when there are several cat pieces it refers to whichever started
        /// last.
        /// </summary>
        static DragScriptInCat instance;
        public static DragScriptInCat Instance => instance;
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

        /// <summary>
        /// Sorting order before a drag; every drop restores it after the piece was raised to 10.
        /// </summary>
        int startSortingOrder;


        //Sprite Components
        SpriteRenderer spRenderer;
        // Start is called before the first frame update
        void Start()
        {
            instance = this;
            locked = false;
            hasCounted = false;
            hasStarted = false;
            //collider and rigidbody components
            rigidBody = GetComponent<Rigidbody2D>();
            // Missing physics components are added so the body and the OverlapPoint hit test work;
            // zero gravity stops the body from falling.
            if (rigidBody == null) rigidBody = this.gameObject.AddComponent<Rigidbody2D>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null) m_Collider = this.gameObject.AddComponent<BoxCollider2D>();

            spRenderer = this.gameObject.GetComponent<SpriteRenderer>();

            //disable gravity

            rigidBody.gravityScale = 0;
            rigidBody.freezeRotation = true;

            startSortingOrder = spRenderer.sortingOrder;
            StartCoroutine(StartDrag());
        }
        /// <summary>
        /// Position capture waits timeBeforeStart seconds, so startPos is wherever the piece sits
        /// after that delay.
        /// </summary>
        IEnumerator StartDrag()
        {
            yield return new WaitForSeconds(timeBeforeStart);
            startPos = transform.position;
            if (rightPlace != null) rightPosition = rightPlace.transform.position;
            hasStarted = true;
        }

        /// <summary>
        /// Refreshes the cached snap target. The drop test reads the live rightPlace position, but
        /// the snap uses this cache, so call this when rightPlace moves after StartDrag.
        /// </summary>
        public void GetRightPlace()
        {
            rightPosition = rightPlace.transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            if (hasStarted)
            {
                // Only touch 0 is read.
                if (Input.touchCount > 0 && !locked)
                {
                   
                        Touch touch = Input.GetTouch(0);

                        touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                        touchPos.z = 0f;
                        direction = touchPos - transform.position;
                        switch (touch.phase)
                        {
                            case TouchPhase.Began:
                                // OverlapPoint returns a single collider, so the piece is claimed
                                // only if its own collider is the one found there. partInMove
                                // keeps a second piece from being claimed while one is held.
                                if (m_Collider == Physics2D.OverlapPoint(touchPos) && !partInMove)//Check the touch in the collider
                                {
                                    locked = false;

                                    rigidBody.freezeRotation = true;
                                    spRenderer.sortingOrder = 10;
                                    rigidBody.velocity = new Vector2(0f, 0f); //Prevence Moving if it is already moving before the touch began.
                                    partInMove = true;
                                }
                                break;
                            case TouchPhase.Moved:
                                if (partInMove)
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
                                if (partInMove)
                                {
                                    // Example with offsets of 0.5: target at (3, 1) and a drop at
                                    // (3.4, 1.2) give gaps of 0.4 and 0.2, both within range, so
                                    // the piece snaps. A drop at (3.6, 1.2) sends it back to
                                    // startPos.
                                    if (Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY)
                                    {
                                        transform.position = rightPosition;
                                        // With the collider off, later touches cannot pick up the
                                        // placed piece.
                                        m_Collider.enabled = false;
                                        spRenderer.sortingOrder = startSortingOrder;
                                        locked = true;
                                        playHurraySound();
                                    }
                                    else
                                    {
                                        transform.position = startPos;
                                        spRenderer.sortingOrder = startSortingOrder;
                                        // After two wrong drops, DragHelper starts the hint blink.
                                        wrongCounter++;
                                        playNoNoSound();
                                    }
                                    // Cleared after either outcome, so another piece can be
                                    // claimed.
                                    partInMove = false;
                                }
                                break;
                        }
                    
                }
            }
        }
    }
}
