/*
 * Drags a 2D sprite with one finger and judges whether it is dropped close enough to one of up to
 * two target objects. Start sets up physics and a trigger collider, gathers all loaded DragScript
 * instances and starts a timer, and Update ignores touches until that timer sets hasStarted. On
 * touch-down over its own collider an item enlarges, draws on top and disables every other listed
 * DragScript so only it responds, then follows the pointer. On release or cancel it is either
 * snapped onto a slot, locked and made untouchable, or left where it was dropped with a
 * wrong-answer sound. Two items that share a pair of slots coordinate through duplicates[0], whose
 * second slot is rewritten when this item lands.
 */
using UnityEngine;
using System.Collections;
using System;


namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class DragScript : MonoBehaviour
    {
        /// <summary>
        /// Assigned in every Start, so with several items in the scene it refers to whichever item
        /// ran Start last.
        /// </summary>
        private static DragScript instance;
        public static DragScript Instance { get => instance; }

        [Header("Setting")]
        [Range(25f, 75f)]
        public float moveSpeed = 50f;
        /// <summary>
        /// Primary target. Its position is cached into rightPosition after the start delay and is
        /// also compared live on each drop, so it must be assigned for any drop to be judged.
        /// </summary>
        public GameObject rightPlace;
        /// <summary>
        /// Optional second slot, used while rightPlace3 is null. A twin item can rewrite this field
        /// at runtime.
        /// </summary>
        public GameObject rightPlace2;
        public GameObject rightPlace3;
        /// <summary>
        /// Only element 0 is used. It is the twin whose rightPlace2 is updated when this item lands
        /// in the two-slot case, so it must hold a DragScript whenever rightPlace2 is set.
        /// </summary>
        public GameObject[] duplicates;
        /// <summary>
        /// Seconds StartDrag waits before Update begins reacting to touches.
        /// </summary>
        public float timeBeforeStart = 4f;
        /// <summary>
        /// offsetX and offsetY are half-widths of an axis-aligned tolerance box around a slot, not
        /// a radius. With offsetX 0.5 and a slot at x 2.0, a drop at x 2.3 passes (0.3 ≤ 0.5) while
        /// a drop at x 2.6 fails.
        /// </summary>
        [Range(0f, 5f)]
        public float offsetX = 0.5f;
        [Range(0f, 5f)]
        public float offsetY = 0.5f;
        /// <summary>
        /// One clip is picked at random and played on the dialogue source when the item is grabbed,
        /// and that source is stopped on the drop. The array may be empty.
        /// </summary>
        public AudioClip[] soundClip;
        /// <summary>
        /// Played once when the item lands on a correct slot. It is skipped if null.
        /// </summary>
        public AudioClip letterClip;
        /// <summary>
        /// Snapshot taken once in Start. Instances created later aren't in it, so they are not
        /// disabled during a drag.
        /// </summary>
        object[] drags;

        Rigidbody2D rigidBody;
        Animator animator;
        Collider2D m_Collider;
        [HideInInspector]
        public Vector3 startPos;

        private Vector3 touchPos;
        private Vector3 direction;
        /// <summary>
        /// Cached snap target for rightPlace. It does not follow rightPlace if that object moves,
        /// unless GetRightPlace is called.
        /// </summary>
        private Vector3 rightPosition;

        /// <summary>
        /// Set true after a correct drop. Update then ignores this item entirely.
        /// </summary>
        [HideInInspector]
        public bool locked;
        [HideInInspector]
        public bool hasCounted;
        [HideInInspector]
        public bool hasStarted;
        [HideInInspector]
        public bool moving;

        /// <summary>
        /// Restored on every judged drop, so the item leaves the temporary sorting order 10 it gets
        /// while held.
        /// </summary>
        int startSortingOrder;
        SpriteRenderer spRenderer;

        /// <summary>
        /// True only on the item whose touch began over its own collider, so Moved, Ended and
        /// Canceled act on that item alone.
        /// </summary>
        private bool touchStarted;

        void Start()
        {
            instance = this;
            locked = false;
            hasCounted = false;
            hasStarted = false;
            rigidBody = GetComponent<Rigidbody2D>();
            // A missing Rigidbody2D or Collider2D is added, so the physics calls and the hit test
            // below always have a component to work with.
            if (rigidBody == null)
                rigidBody = gameObject.AddComponent<Rigidbody2D>();
            m_Collider = GetComponent<Collider2D>();
            if (m_Collider == null)
                m_Collider = gameObject.AddComponent<BoxCollider2D>();
            // The collider is made a trigger so items don't push each other physically.
            m_Collider.isTrigger = true;
            animator = GetComponent<Animator>();
            // No fallback is added here, so the item must already have a SpriteRenderer: its
            // sorting order is read just below.
            spRenderer = gameObject.GetComponent<SpriteRenderer>();

            // Zero gravity and frozen rotation keep the body from falling or spinning, so only the
            // drag code moves it.
            rigidBody.gravityScale = 0;
            rigidBody.freezeRotation = true;
            startSortingOrder = spRenderer.sortingOrder;
            StartCoroutine(StartDrag());

            drags = FindObjectsOfTypeAll(typeof(DragScript));
        }

        /// <summary>
        /// Delays input by timeBeforeStart, then records the start and target positions. A null
        /// rightPlace leaves rightPosition at its default of zero.
        /// </summary>
        IEnumerator StartDrag()
        {
            yield return new WaitForSeconds(timeBeforeStart);
            startPos = gameObject.transform.position;
            if(rightPlace != null)
            {
                rightPosition = rightPlace.transform.position;
            }
            hasStarted = true;
        }

        /// <summary>
        /// Re-reads rightPlace's current position into the snap target. rightPlace must be
        /// assigned.
        /// </summary>
        public void GetRightPlace()
        {
            rightPosition = rightPlace.transform.position;
        }

        void Update()
        {
            // Exactly one touch is required. A second finger suspends all handling for those
            // frames, and a locked item no longer reacts at all.
            if (hasStarted && Input.touchCount > 0 && Input.touchCount < 2 && !locked)
            {
                Touch touch = Input.GetTouch(0);
                // The screen point is converted to world space and z is zeroed, so the hit test
                // and offsets work on the 2D plane.
                touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                touchPos.z = 0;
                direction = touchPos - transform.position;

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // Integer Random.Range excludes its upper bound, so the index is valid
                        // whenever the array is non-empty. With an empty array it is 0 and is
                        // never used.
                        int soundNumber = UnityEngine.Random.Range(0, soundClip.Length);
                        // OverlapPoint returns a single collider, so the drag starts only if that
                        // collider is this item's own.
                        if (m_Collider == Physics2D.OverlapPoint(touchPos) && !locked)
                        {
                            touchStarted = true;
                            if(soundClip.Length > 0)
                            {
                                AudioManager.instance.DialogueSource().PlayOneShot(soundClip[soundNumber]);
                            }
                            if(animator!=null)
                            {
                                animator.SetBool("Moving", true);
                            }
                            // The item is enlarged by 1.5 while held, and each judged drop divides
                            // by the same factor.
                            gameObject.transform.localScale = gameObject.transform.localScale * 1.5f;
                            rigidBody.freezeRotation = true;
                            locked = false;
                            // The held item draws above the others until its drop restores
                            // startSortingOrder.
                            spRenderer.sortingOrder = 10;
                            rigidBody.velocity = new Vector2(0, 0);
                            // The loop disables every listed item, including this one, and
                            // re-enables this one on each pass. Afterwards only the held item
                            // keeps running Update.
                            foreach(DragScript script in drags)
                            {
                                script.enabled = false;
                                gameObject.GetComponent<DragScript>().enabled = true;
                            }
                            
                        }
                        break;
                    case TouchPhase.Moved:
                        if (touchStarted && !locked)
                        {
                            locked = false;
                            // The item follows Input.mousePosition rather than the touch position
                            // computed above, and z is then flattened to 0.
                            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                        }
                        break;
                    case TouchPhase.Ended:
                        // The release counts for the item whose drag began, whatever else lies
                        // under the finger; any other item only clears touchStarted.
                        if (touchStarted)
                        {
                            if(animator!=null)
                            {
                                animator.SetBool("Moving", false);
                            }
                            gameObject.transform.localScale = gameObject.transform.localScale / 1.5f;

                            // Single-slot case: only rightPlace can accept the item.
                            if(rightPlace2==null)
                            {
                                // The hit test uses rightPlace's live position, while the snap
                                // below uses the cached rightPosition.
                                if (Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY)
                                {
                                    if(soundClip.Length > 0)
                                    {
                                        AudioManager.instance.DialogueSource().Stop();
                                    }
                                    if (letterClip != null)
                                    {
                                        AudioManager.instance.DialogueSource().PlayOneShot(letterClip);
                                    }
                                    // The collider is disabled after the snap so OverlapPoint can
                                    // no longer pick this item, and locked stops its Update.
                                    transform.position = rightPosition;
                                    rigidBody.velocity = Vector2.zero;
                                    m_Collider.enabled = false;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    locked = true;
                                    AudioManager.instance.PlayCorrectSFX();
                                    // Re-enables every item that was disabled at grab.
                                    foreach (DragScript script in drags)
                                    {
                                        script.enabled = true;
                                    }
                                }
                                else
                                {
                                    // On a wrong drop the item stays where it was released. Only
                                    // its velocity, sorting order and sound change.
                                    if(soundClip.Length > 0)
                                    {
                                        AudioManager.instance.DialogueSource().Stop();
                                    }
                                    rigidBody.velocity = Vector2.zero;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    AudioManager.instance.PlayWrongSFX();
                                    foreach (DragScript script in drags)
                                    {
                                        script.enabled = true;
                                    }
                                }
                            }
                            else if(rightPlace2 !=null && rightPlace3==null)
                            {
                                // Two-slot case, used only while rightPlace3 is null. The first
                                // slot is tested before the second, so a drop within range of both
                                // lands on the first.
                                if (Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY)
                                {
                                    if(soundClip.Length > 0)
                                    {
                                        AudioManager.instance.DialogueSource().Stop();
                                    }
                                    if (letterClip != null)
                                    {
                                        AudioManager.instance.DialogueSource().PlayOneShot(letterClip);
                                    }
                                    transform.position = rightPosition;
                                    rigidBody.velocity = Vector2.zero;
                                    m_Collider.enabled = false;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    locked = true;
                                    AudioManager.instance.PlayCorrectSFX();
                                    foreach (DragScript script in drags)
                                    {
                                        script.enabled = true;
                                    }
                                    // Landing on the first slot clears the twin's second slot,
                                    // which leaves the twin only its own rightPlace.
                                    duplicates[0].GetComponent<DragScript>().rightPlace2 = null;
                                }
                                else if (Mathf.Abs(transform.position.x - rightPlace2.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace2.transform.position.y) <= offsetY)
                                {
                                    if(soundClip.Length > 0)
                                    {
                                        AudioManager.instance.DialogueSource().Stop();
                                    }
                                    if (letterClip != null)
                                    {
                                        AudioManager.instance.DialogueSource().PlayOneShot(letterClip);
                                    }
                                    // The second slot's live position is used, since no cached
                                    // copy exists for it.
                                    transform.position = rightPlace2.transform.position;
                                    rigidBody.velocity = Vector2.zero;
                                    m_Collider.enabled = false;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    locked = true;
                                    AudioManager.instance.PlayCorrectSFX();
                                    foreach (DragScript script in drags)
                                    {
                                        script.enabled = true;
                                    }
                                    // Landing on the second slot makes this item's first slot the
                                    // twin's second choice. If item A with slots S1 and S2 lands
                                    // on S2, its twin gets S1 as its rightPlace2.
                                    duplicates[0].GetComponent<DragScript>().rightPlace2 = rightPlace;
                                }
                                else
                                {
                                    if(soundClip.Length > 0)
                                    {
                                        AudioManager.instance.DialogueSource().Stop();
                                    }
                                    rigidBody.velocity = Vector2.zero;
                                    spRenderer.sortingOrder = startSortingOrder;
                                    AudioManager.instance.PlayWrongSFX();
                                    foreach (DragScript script in drags)
                                    {
                                        script.enabled = true;
                                    }
                                }
                            }
                        }
                        // Cleared on every release, whether or not this item was the one being
                        // held.
                        touchStarted = false;
                        break;
                    // Canceled, like Ended, counts only for the item whose drag began, and undoes
                    // the 1.5x scale.
                    case TouchPhase.Canceled:
                        if (!touchStarted)
                            break;
                        if (animator != null)
                        {
                            animator.SetBool("Moving", false);
                        }
                        gameObject.transform.localScale = gameObject.transform.localScale / 1.5f;
                        // Computed once up front and read by both branches. It reads rightPlace,
                        // so rightPlace must be set even when the touch is cancelled.
                        bool nearFirst = Mathf.Abs(transform.position.x - rightPlace.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace.transform.position.y) <= offsetY;
                        if(rightPlace2==null)
                        {
                            if (nearFirst)
                            {
                                if(soundClip.Length > 0)
                                {
                                    AudioManager.instance.DialogueSource().Stop();
                                }
                                if (letterClip != null)
                                {
                                    AudioManager.instance.DialogueSource().PlayOneShot(letterClip);
                                }
                                transform.position = rightPosition;
                                rigidBody.velocity = Vector2.zero;
                                m_Collider.enabled = false;
                                spRenderer.sortingOrder = startSortingOrder;
                                locked = true;
                                AudioManager.instance.PlayCorrectSFX();
                                foreach (DragScript script in drags)
                                {
                                    script.enabled = true;
                                }
                            }
                            else
                            {
                                    if(soundClip.Length > 0)
                                    {
                                        AudioManager.instance.DialogueSource().Stop();
                                    }
                                rigidBody.velocity = Vector2.zero;
                                spRenderer.sortingOrder = startSortingOrder;
                                AudioManager.instance.PlayWrongSFX();
                                foreach (DragScript script in drags)
                                {
                                    script.enabled = true;
                                }
                            }
                        }
                        else if(nearFirst ||
                            (Mathf.Abs(transform.position.x - rightPlace2.transform.position.x) <= offsetX && Mathf.Abs(transform.position.y - rightPlace2.transform.position.y) <= offsetY))
                        {
                            // Unlike the release path, this branch does not check rightPlace3. It
                            // accepts a drop near either slot in one test, and the first slot wins
                            // when both are in range.
                            if(soundClip.Length > 0)
                            {
                                AudioManager.instance.DialogueSource().Stop();
                            }
                            if (letterClip != null)
                            {
                                AudioManager.instance.DialogueSource().PlayOneShot(letterClip);
                            }
                            // As on release, the second slot takes the item and hands the twin this
                            // item's first slot.
                            transform.position = nearFirst ? rightPosition : rightPlace2.transform.position;
                            rigidBody.velocity = Vector2.zero;
                            m_Collider.enabled = false;
                            spRenderer.sortingOrder = startSortingOrder;
                            locked = true;
                            AudioManager.instance.PlayCorrectSFX();
                            foreach (DragScript script in drags)
                            {
                                script.enabled = true;
                            }
                            duplicates[0].GetComponent<DragScript>().rightPlace2 = nearFirst ? null : rightPlace;
                        }
                        else
                        {
                                if(soundClip.Length > 0)
                                {
                                    AudioManager.instance.DialogueSource().Stop();
                                }
                            rigidBody.velocity = Vector2.zero;
                            spRenderer.sortingOrder = startSortingOrder;
                            AudioManager.instance.PlayWrongSFX();
                            foreach (DragScript script in drags)
                            {
                                script.enabled = true;
                            }
                        }
                        // Cleared on every cancel that reaches this point, which leaves no item
                        // marked as held.
                        touchStarted = false;
                        break;
                }
            }
        }
    }
}
