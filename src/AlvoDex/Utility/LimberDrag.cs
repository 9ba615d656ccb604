/*
 * Makes a sprite a touch-draggable puzzle piece that a LimbersDragManager coordinates by index.
 * Start makes sure a Rigidbody2D and a collider exist. After timeBeforeStart seconds, StartDrag
 * records the home and target positions and opens input. While the manager's ismashinStart is
 * false, a first touch that begins on the piece's collider grabs it and reports SetColider(index),
 * and moves drag it. A release within offsetX and offsetY of rightPlace snaps and locks the piece
 * and reports GetPos(index); otherwise FallLimber glides it home. SetColiderActive is called after
 * every release.
 */
using System.Collections;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class LimberDrag : DragParent
    {
        public int index;
        public LimbersDragManager limberDragManager;
        [HeaderAttribute("Setting")]
        [Range(15, 100)]
        public float moveSpeed = 75;
        public float timeBeforeStart = 4;
        [Range(0, 5)]
        public float offsetX = .5f;
        [Range(0, 5)]
        public float offsetY = .5f;
        /// <summary>
        /// Set true once the piece is placed; Update then ignores all touches for this piece, and
        /// nothing here clears it.
        /// </summary>
        public bool locked;
        [HideInInspector]
        public bool hasCounted;
        [HideInInspector]
        public bool hasStarted;
        /// <summary>
        /// True only from a Began that hit this piece until the next Ended or Canceled; gates the
        /// Moved and release branches so other touches do not move it.
        /// </summary>
        bool touchStarted;

        private Rigidbody2D rigidBody;
        /// <summary>
        /// Puzzle piece's collider
        /// </summary>
        [HideInInspector]
        public Collider2D m_Collider;

        private Vector3 touchPos;

        /// <summary>
        /// Where the piece should be gathered 
        /// </summary>
        [HideInInspector]
        public Vector3 startPos;
        /// <summary>
        /// Snap target copied from rightPlace at the end of StartDrag or by GetRightPlace; the
        /// release test reads rightPlace's live position, but snapping uses this copy.
        /// </summary>
        private Vector3 rightPosition;

        public GameObject rightPlace;
        [HideInInspector]
        public int startSortingOrder;
        [HideInInspector]
        public SpriteRenderer spRenderer;
        void Start()
        {
            locked = false;
            hasCounted = false;
            hasStarted = false;
            touchStarted = false;
            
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
            spRenderer = gameObject.GetComponent<SpriteRenderer>();

            // Gravity is off and rotation frozen so the body only moves where Update or FallLimber
            // put it.
            rigidBody.gravityScale = 0f;
            rigidBody.freezeRotation = true;

            // Remembered so the raised order set on grab (50) can be restored on release.
            startSortingOrder = spRenderer.sortingOrder;
            StartCoroutine(StartDrag());
        }

        /// <summary>
        /// The home position is read only after the wait, so wherever the piece sits at that moment
        /// is where failed drops return.
        /// </summary>
        IEnumerator StartDrag()
        {
            // start game after a timeBeforeStart
            yield return new WaitForSeconds(timeBeforeStart);


            // assign the piece's correct position such as: vector3(0,0,0)
            startPos = gameObject.transform.position;
            
            // assign the game right place position such as vector3(0,5.2f,-1)
            if (rightPlace != null)
            {
                rightPosition = rightPlace.transform.position;
            }
            hasStarted = true;
        }
        
        /// <summary>
        /// Call by other scripts to update right position with current right puzzle place
        /// </summary>
        public void GetRightPlace()
        {
            // Unlike StartDrag, this requires rightPlace to be set.
            rightPosition = rightPlace.transform.position;
        }

        void Update()
        {
            // if (hasStarted) then lets worktk on player got to play this level!
            if (hasStarted && !limberDragManager.ismashinStart )
            {
                // Only the first touch is read, and a locked piece ignores input.
                if (Input.touchCount > 0 && !locked)
                {
                    // track player input
                    Touch touch = Input.GetTouch(0);
                    touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                    touchPos.z = 0f;

                    switch (touch.phase)
                    {
                        // check for start touch and collider enabled
                        case TouchPhase.Began:
                            // OverlapPoint returns one collider at the point; the piece is grabbed
                            // only if that collider is its own, so overlapping pieces are not
                            // picked up together.
                            if (m_Collider == Physics2D.OverlapPoint(touchPos) && !touchStarted)
                            {
                                limberDragManager.SetColider(index);
                                spRenderer.sortingOrder = 50;
                                // true physical drag
                                rigidBody.freezeRotation = true;
                                rigidBody.velocity = new Vector2(0, 0);
                                touchStarted = true;
                            }
                            break;
                        // Drag state!!!!
                        case TouchPhase.Moved:
                            if (touchStarted)
                            {
                                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                            }
                            break;
                        // player left the game !! only once!
                        // also (Stationary)for this game case is useless
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            // Placement tolerance is per axis: with offsetX 0.5, a piece at x 3.3
                            // over a place at x 3.0 passes (0.3), while one at x 3.6 fails (0.6).
                            if (touchStarted)
                            {
                                // Check if has been really placed
                                if (Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX &&
                                    Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY)
                                {
                                    transform.position = rightPosition;
                                    limberDragManager.GetPos(index);
                                    spRenderer.sortingOrder = startSortingOrder;
                                    rigidBody.velocity = Vector2.zero;
                                    // With the collider off, OverlapPoint can no longer return it,
                                    // so together with locked the piece stays placed.
                                    m_Collider.enabled = false;
                                    locked = true;
                                    playHurraySound();
                                }
                                else
                                {
                                    // Returns to the home position at 500 units per second, while
                                    // the sorting order drops back at once.
                                    StartCoroutine(FallLimber(500, startPos));
                                    spRenderer.sortingOrder = startSortingOrder;
                                    playNoNoSound();
                                }

                                limberDragManager.SetColiderActive();
                                touchStarted = false;
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Moves toward endPos each frame by speed times deltaTime until within closeEnough (2
        /// units), then snaps the rest. Example: 10 units away at speed 500 with a 0.016 s frame
        /// moves 8 units, leaving exactly 2, so the loop runs once more and reaches endPos.
        /// </summary>
        IEnumerator FallLimber(float speed, Vector3 endPos)
        {
            float closeEnough = 2.0f;
            // Calculate initial vector to travel (we will need this later)
            var vectorToTarget = transform.position - endPos;
            var dist = vectorToTarget.magnitude;
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            while (dist >= closeEnough)
            {
                transform.position = Vector3.MoveTowards(transform.position, endPos, speed * Time.deltaTime);
                yield return wait;
                vectorToTarget = transform.position - endPos;
                dist = vectorToTarget.magnitude;
            }
            transform.position = endPos;
        }

        
    }
}
