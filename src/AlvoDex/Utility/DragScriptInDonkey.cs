/*
 * Drags donkey accessory pieces with the first touch and keeps a shared static count of how many
 * sit in their target areas. When a touch starts over its own collider, a piece plays its optional
 * clip and disables the drag script of every other piece found at Start, so only it reacts to
 * input. On release it stops the clip and either returns to its start position or settles on or
 * off the donkey head. It then re-checks its target and re-enables every piece and its collider.
 * utilityCounter rises and falls through addToRightPlace and removeFromRightPlace, which
 * itisInRightPlace guards so that each piece counts at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]

    public class DragScriptInDonkey : DragParent
    {
        [Header("Setting")]
        [Range(15f, 30f)]
        public float moveSpeed = 25f;

        public float timeBeforeStart = 4f;

        //Utility Request Variables
        public bool getsBackWhereItWas = false;

        Rigidbody2D rigidBody;

        public bool itisInRightPlace = false;
        public GameObject rightPlace;
        Vector3 rightPosition;

        /// <summary>
        /// Static, so it is shared by every donkey piece and is not reset by this class. It holds
        /// the number of pieces currently within their target offsets.
        /// </summary>
        public static int utilityCounter = 0;

        /// <summary>
        /// Fixed tolerances: a piece counts as placed within 2 units horizontally and 1.7 units
        /// vertically of rightPosition.
        /// </summary>
        readonly float offsetX = 2f;
        readonly float offsetY = 1.7f;
        Collider2D m_Collider;

        public GameObject donkeyHead;
        public AudioClip soundClip;


        Vector3 touchPos;
        Vector3 startPos; //startPosition
        [HideInInspector]
        public bool hasStarted;
        /// <summary>
        /// Filled once in Start with every DragScriptInDonkey present at that moment, this one
        /// included.
        /// </summary>
        List<DragScriptInDonkey> drags = new List<DragScriptInDonkey>();
        /// <summary>
        /// Per-piece flag that is true while this piece is held; the Moved and Ended handlers act
        /// only when it is set.
        /// </summary>
        bool dragStarted = false;
        // Start is called before the first frame update
        void Start()
        {

            if (rightPlace == null)
            {
                Debug.LogError("Please Set rightPlace object in settingDonkeyUtitlies script");
            }
            else
            {
                rightPosition = rightPlace.transform.position;
            }
            rigidBody = GetComponent<Rigidbody2D>();
            if (rigidBody == null) rigidBody = this.gameObject.AddComponent<Rigidbody2D>();
            // No collider is added here, so the object needs its own Collider2D for the hit test
            // and the head overlap.
            m_Collider = GetComponent<Collider2D>();

            //disable gravity

            rigidBody.gravityScale = 0;
            rigidBody.freezeRotation = true;
            drags.AddRange(FindObjectsOfType<DragScriptInDonkey>());
            StartCoroutine(StartDrag());

        }

        IEnumerator StartDrag()
        {
            yield return new WaitForSeconds(timeBeforeStart);
            startPos = transform.position;
            hasStarted = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (hasStarted)
            {
                if (Input.touchCount > 0)
                {
                    Touch touch = Input.GetTouch(0);
                    touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                    touchPos.z = 0f;
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            // The touch must hit this collider. During a drag the other pieces'
                            // scripts are disabled, so their Update does not run.
                            if (m_Collider == Physics2D.OverlapPoint(touchPos) && !dragStarted) //Check the touch in the collider
                            {
                                rigidBody.freezeRotation = true;
                                rigidBody.velocity = new Vector2(0f, 0f); //Prevent Moving if it is already moving before the touch began.
                                if (soundClip != null)
                                {
                                    AudioManager.instance.PlaySFXClip(soundClip, false);
                                }
                                disableOtherDrags();
                            }
                            break;
                        case TouchPhase.Moved:
                            if (dragStarted)
                            {
                                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
                            }
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            if (dragStarted)
                            {
                                rigidBody.velocity = Vector2.zero;
                                if (soundClip != null)
                                {
                                    AudioManager.instance.StopSFXClip();
                                }

                                if (getsBackWhereItWas)
                                {
                                    this.gameObject.transform.position = startPos;
                                }
                                else
                                {
                                    // The test compares axis-aligned bounds, so any overlap with
                                    // the head's box counts. A piece on the head draws at order 6,
                                    // otherwise at 20.
                                    if (m_Collider.bounds.Intersects(donkeyHead.GetComponent<Collider2D>().bounds))
                                    {
                                        UpdatePositionOnHead();
                                        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 6;
                                    }
                                    else
                                    {
                                        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
                                    }
                                }

                                // Runs after any move-back or nudge, so the count reflects the
                                // final position.
                                checkInRightPlace();
                                enableOtherDrags();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Nudges the piece 0.3 on each axis, and the second test on an axis overrides the first.
        /// With the head at x 1, a piece at x 2 or x 1.2 gets +0.3 and a piece at x 0 gets -0.3; y
        /// works the same way.
        /// </summary>
        void UpdatePositionOnHead()
        {
            float SetXpos = 0f;
            float SetYpos = 0f;
            if (transform.position.x - donkeyHead.transform.position.x < 0.5f)
            {
                SetXpos = -0.3f;
            }
            if (donkeyHead.transform.position.x - transform.position.x < 0.5f)
            {
                SetXpos = 0.3f;
            }
            if (transform.position.y - donkeyHead.transform.position.y < 0.5f)
            {
                SetYpos = -0.3f;
            }
            if (donkeyHead.transform.position.y - transform.position.y < 0.5f)
            {
                SetYpos = 0.3f;
            }
            transform.position = new Vector3(transform.position.x + SetXpos, transform.position.y + SetYpos, transform.position.z);

        }

        void checkInRightPlace()
        {
            if (Mathf.Abs(transform.position.x - rightPosition.x) <= offsetX && Mathf.Abs(transform.position.y - rightPosition.y) <= offsetY)
            {

                addToRightPlace();
            }
            else
            {
                removeFromRightPlace();
            }
        }

        void disableOtherDrags()
        {
            dragStarted = true;
            partInMove = true;
            foreach (DragScriptInDonkey drag in drags)
            {
                drag.enabled = false;
            }
            // The loop also disabled this script, so it is switched back on to keep receiving
            // touches.
            this.gameObject.GetComponent<DragScriptInDonkey>().enabled = true;
        }
        void enableOtherDrags()
        {
            dragStarted = false;
            partInMove = false;
            foreach (DragScriptInDonkey drag in drags)
            {
                drag.enabled = true;
                // Every collider is turned back on, including those of pieces already in place.
                drag.GetComponent<Collider2D>().enabled = true;
            }
        }

        void addToRightPlace()
        {
            // Because of the flag guard, repeated drops inside the area leave the count unchanged.
            if (!itisInRightPlace)
            {
                utilityCounter++;
                itisInRightPlace = true;
            }
        }
        void removeFromRightPlace()
        {
            // Moving a counted piece out decrements the count once; an uncounted piece leaves it
            // alone.
            if (itisInRightPlace)
            {
                utilityCounter--;
                itisInRightPlace = false;
            }
        }

    }
}
