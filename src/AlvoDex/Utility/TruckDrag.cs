/*
 * Makes a sprite a touch-draggable truck part that must be dropped on a target slot. Awake and
 * Start record the local start position and scale, and resetOnStart puts the piece back there,
 * re-reads the target and opens input. A touch that begins on the piece's BoxCollider2D picks it
 * up, disables every other TruckDrag, raises its sorting order and grows it to rightScale. On
 * release, checkPieceInRightPlace tests it against rightPlace or the first free slot in
 * multipleRightPlaces. A fit snaps and locks the piece and spawns a star effect; a miss sends it
 * home and shrinks it, and either way all pieces are re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class TruckDrag : DragParent
    {
        [HeaderAttribute("Setting")]
        [Range(15, 100)]
        public float moveSpeed = 75;
        /// <summary>
        /// Uniform scale the piece grows to while held; 1 means a local scale of (1,1,1).
        /// </summary>
        public float rightScale = 1;
        public float timeBeforeStart = .5f;
        [Range(0, 5)]
        public float offsetX = .5f;
        [Range(0, 5)]
        public float offsetY = .5f;
        
        public GameObject rightPlace;
        /// <summary>
        /// When non-empty, this replaces rightPlace: each entry needs a rightPlaceController whose
        /// locked flag marks the slot as taken for every piece that uses it.
        /// </summary>
        public GameObject[] multipleRightPlaces;
        
        [HeaderAttribute("Effect")]
        public GameObject starEffect;
        Rigidbody2D rigidBody;
        /// <summary>
        /// Puzzle piece's collider
        /// </summary>
        [HideInInspector]
        public BoxCollider2D m_Collider;

        Vector3 touchPos;
        Vector3 direction;

        /// <summary>
        /// Where the piece should be gathered
        /// </summary>
        [HideInInspector]
        public Vector3 startPos;
        Vector3 rightPosition;
        [HideInInspector]
        public bool locked;
        [HideInInspector]
        public bool hasCounted;
        [HideInInspector]
        public bool hasStarted;

        /// <summary>
        /// Elapsed time of the running scale animation, shared by growing and shrinking and reset
        /// to 0 when either ends.
        /// </summary>
        float timer;
        bool scaleItUp, scaleItDown;
        Vector3 startScale;

        int startSortingOrder;
        SpriteRenderer spRenderer;

        bool dragStarted;

        private void Awake() {
            // Captured in Awake, before any Start runs, so the start pose is known before
            // resetOnStart first restores it.
            startPos = gameObject.transform.localPosition;
            startScale = gameObject.transform.localScale;
        }

        void Start()
        {
            startPos = gameObject.transform.localPosition;
            startScale = gameObject.transform.localScale;
            hasStarted = false;
            locked = false;
            hasCounted = false;
            resetOnStart();
            // Every TruckDrag on an active object at this moment, this one included, is collected
            // so a grab can disable them all; pieces created later are not in the list.
            drags.AddRange(FindObjectsOfType<TruckDrag>());
            StartCoroutine(StartDrag());
        }

        /// <summary>
        /// A reset that can be called again later: hides starEffect, unlocks, ensures a Rigidbody2D
        /// and a trigger BoxCollider2D, re-reads the sorting order, and moves the piece back to
        /// startPos in local space.
        /// </summary>
        public void resetOnStart()
        {
            starEffect.SetActive(false);
            locked = false;
            hasCounted = false;

            rigidBody = GetComponent<Rigidbody2D>();
            if (rigidBody == null)
            {
                rigidBody = gameObject.AddComponent<Rigidbody2D>();
            }
            m_Collider = GetComponent<BoxCollider2D>();
            if (m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            }

            m_Collider.enabled = true;
            // As a trigger, the collider raises no physical collisions, yet OverlapPoint still
            // finds it for grabbing.
            m_Collider.isTrigger = true;
            spRenderer = gameObject.GetComponent<SpriteRenderer>();
            rigidBody.gravityScale = 0f;
            rigidBody.freezeRotation = true;

            startSortingOrder = spRenderer.sortingOrder;
            gameObject.transform.localPosition = startPos;
            // The right place is read here too, so a piece dropped on it before StartDrag's wait
            // ends snaps onto it rather than onto the world origin.
            if (rightPlace != null)
            {
                rightPosition = rightPlace.transform.position;
            }
            hasStarted = true;
        }

        IEnumerator StartDrag()
        {
            // start game after a timeBeforeStart
            yield return new WaitForSeconds(timeBeforeStart);

            // assign the game right place position such as vector3(0,5.2f,-1)
            if (rightPlace != null)
            {
                rightPosition = rightPlace.transform.position;
            }

            yield return new WaitForSeconds(1.5f);

            hasStarted = true;
        }

        /// <summary>
        /// Call by other scripts to update right position with current right puzzle place
        /// </summary>
        public void GetRightPlace()
        {
            rightPosition = rightPlace.transform.position;
        }

        void Update()
        {
            if (hasStarted)
            {
                // change scale to better ui dragging ux
                if (scaleItUp)
                {
                    timer += Time.deltaTime;
                    // Growing lerps from a fixed start, so t = timer × 2 reaches 1 after 0.5 s.
                    // With startScale 0.6 and rightScale 1, the scale is 0.8 after 0.25 s.
                    gameObject.transform.localScale = Vector3.Lerp(startScale, Vector3.one * rightScale, timer * 2);
                    if (gameObject.transform.localScale == Vector3.one * rightScale)
                    {
                        timer = 0f;
                        scaleItUp = false;
                    }
                }

                if (scaleItDown)
                {
                    timer += Time.deltaTime;
                    // Lerps from the current scale, so it eases toward startScale.
                    gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, startScale, timer * 4);
                    // Because Lerp clamps t at 1, after 0.25 s the scale equals startScale exactly
                    // and the flag clears.
                    if (gameObject.transform.localScale == startScale)
                    {
                        timer = 0f;
                        scaleItDown = false;
                    }
                }

                if (Input.touchCount > 0  && !locked)
                {
                    // track player input
                    Touch touch = Input.GetTouch(0);
                    touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                    touchPos.z = 0f;
                    direction = touchPos - transform.position;
                    switch (touch.phase)
                    {
                        // check for start touch and collider enabled
                        case TouchPhase.Began:
                            // Grab only if the single collider OverlapPoint returns at the touch
                            // is this piece's, and no drag of this piece is running.
                            if (m_Collider == Physics2D.OverlapPoint(touchPos) && !dragStarted)
                            {
                                locked = false;
                                rigidBody.freezeRotation = true;
                                spRenderer.sortingOrder = 50;
                                rigidBody.velocity = new Vector2(0, 0);
                                // A piece already at its drag size, rightScale, is not scaled.
                                if (gameObject.transform.localScale != Vector3.one * rightScale)
                                {
                                    scaleItUp = true;
                                }
                                // Disables every collected piece and then re-enables this one, so
                                // while it is held only its Update handles touches; the others'
                                // scaling also pauses.
                                disableOtherDrags();
                            }

                            break;
                        // Drag state!!!!
                        case TouchPhase.Moved:
                            if (dragStarted)
                            {
                                locked = false;
                                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                                if (gameObject.transform.localScale != Vector3.one * rightScale)
                                {
                                    scaleItUp = true;
                                }

                                if (locked)
                                {
                                    m_Collider.enabled = false;
                                    rigidBody.velocity = Vector2.zero;
                                }
                            }

                            break;
                        // player left the game !! only once!
                        // also (Stationary)for this game case is useless
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            if (dragStarted)
                            {
                            
                                // On success, checkPieceInRightPlace may have claimed a slot and
                                // updated rightPosition, which the snap then uses.
                                if (checkPieceInRightPlace())
                                {
                                    transform.position = rightPosition;
                                    rigidBody.velocity = Vector2.zero;
                                    // With the collider off and locked set, this piece cannot be
                                    // grabbed again until resetOnStart.
                                    m_Collider.enabled = false;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    locked = true;
                                    // The starEffect object itself stays hidden; an active copy is
                                    // spawned at the snapped position.
                                    Instantiate(starEffect, gameObject.transform.position, Quaternion.identity).SetActive(true);
                                    playHurraySound();
                                }
                                else
                                {
                                    rigidBody.velocity = Vector2.zero;
                                    // A miss returns the piece at once to its local start
                                    // position, and it shrinks back over the next frames.
                                    transform.localPosition = startPos;
                                    scaleItDown = true;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    playNoNoSound();
                                }

                                // Runs after both outcomes; placed pieces are re-enabled too but
                                // ignore touches because they are locked.
                                enableOtherDrags();
                            }

                            break;
                    }
                }
            }
        }
        
        private List<TruckDrag> drags = new List<TruckDrag>();
        private void disableOtherDrags()
        {
            dragStarted = true;
            // partInMove comes from DragParent and follows dragStarted.
            partInMove = true;
            foreach (var drag in drags)
            {
                drag.enabled = false;
            }
            gameObject.GetComponent<TruckDrag>().enabled = true;
        }

        private void enableOtherDrags()
        {
            dragStarted = false;
            partInMove = false;
            foreach (var drag in drags)
            {
                drag.enabled = true;
            }
        }

        /// <summary>
        /// Without multiple slots, this passes when the piece is within offsetX and offsetY of
        /// rightPlace's live position on each axis. Otherwise the first unlocked slot in range is
        /// claimed and becomes the snap target. Example: with two identical wheels and slots A and
        /// B, the first wheel dropped on A locks A, so a second wheel dropped on A fails and must
        /// go to B.
        /// </summary>
        bool checkPieceInRightPlace()
        {
            if (multipleRightPlaces.Length == 0)
                return Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX &&
                       Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY;
            for (int i = 0; i < multipleRightPlaces.Length; i++)
            {
                if (!multipleRightPlaces[i].GetComponent<rightPlaceController>().locked && 
                    Mathf.Abs(transform.position.x - multipleRightPlaces[i].transform.position.x) <= offsetX &&
                    Mathf.Abs(transform.position.y - multipleRightPlaces[i].transform.position.y) <= offsetY)
                {
                    multipleRightPlaces[i].GetComponent<rightPlaceController>().locked = true;
                    rightPosition = multipleRightPlaces[i].transform.position;
                    return true;
                }
            }

            return false;
        }
    }
}
