/*
 * Lets the player drag a card with the first touch and judges the drop against a target object.
 * After timeBeforeStart seconds, a touch that begins on the card's collider starts a drag and
 * moves follow the pointer. On release or cancel, the card either snaps into place, locks and
 * reports to the FirstWordsManager, or hands its positions to SetLayer and plays the wrong sound.
 * Cards under a parent named HalfCards skip EndTask and the resting tilt. Each correct drop
 * decrements the manager's shared counterAnim once, which indexes boards and cardList.
 */
using System;
using System.Collections;
using AlvoDex.FirstWords.Game;
using UnityEngine;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class NoOrderDragScript : MonoBehaviour
    {
        [Header("Setting")]
        [Range(25f, 75f)] public float moveSpeed = 45f;
        private Rigidbody2D rigidBody;
        private Animator animator;
        private Collider2D m_Collider;
        private Vector3 touchPos;
        private Vector3 direction;

        /// <summary>
        /// Drop target. The release test uses its live position, while the snap uses rightPosition
        /// cached from it.
        /// </summary>
        public GameObject rightPlace;
        /// <summary>
        /// Where SetLayer is told to return a rejected card. Start overwrites it for non-HalfCards
        /// cards, and StartDrag overwrites it for HalfCards cards.
        /// </summary>
        public Vector3 startPos;
        public float timeBeforeStart = 4f;
        /// <summary>
        /// Together with offsetY, this gives the half-width and half-height of the accepted drop
        /// area, a rectangle around rightPlace rather than a circle.
        /// </summary>
        [Range(0f, 5f)] public float offsetX = 0.5f;
        private Vector3 rightPosition;
        [Range(0f, 5f)] public float offsetY = 0.5f;
        /// <summary>
        /// Each card's Start overwrites this, so with several cards Instance refers to whichever
        /// card started last.
        /// </summary>
        private static NoOrderDragScript instance;
        public static NoOrderDragScript Instance => instance;
        /// <summary>
        /// Set by a correct drop; after that, Update ignores all touches for this card.
        /// </summary>
        [HideInInspector] public bool locked;
        [HideInInspector] public bool hasCounted;
        public AudioClip soundClip;
        public AudioClip [] goodJobes;
        public AudioClip [] BadJobes;
        [HideInInspector]public bool hasStarted;
        [HideInInspector] public bool moving;
        public SetLayer setlayer;
        private int startSortingOrder;
        /// <summary>
        /// True only between a Began on this card's collider and the next Ended or Canceled. Moved,
        /// Ended and Canceled act only while it is set, which keeps other cards from reacting to
        /// the same touch.
        /// </summary>
        private bool touchStarted;
        void Start()
        {
            // Cards outside HalfCards get a fixed start position here in place of the Inspector
            // value. HalfCards cards instead record their own position when StartDrag finishes
            // waiting.
            if(this.transform.parent.name != "HalfCards")
            {
                startPos = new Vector3(5.490705f, 3.064781f, 100);
           
            }
            touchStarted = false;
            // Requires a scene object named Manager that carries a FirstWordsManager. Otherwise
            // Find returns null and GetComponent throws a NullReferenceException.
            firstwordmanager = GameObject.Find("Manager").GetComponent<FirstWordsManager>();
            instance = this;
            locked = false;
            hasCounted = false;
            hasStarted = false;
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

            // With zero gravity the card stays where it is dropped instead of falling.
            rigidBody.gravityScale = 0;
            rigidBody.freezeRotation = true;

            // Update ignores touches until this coroutine sets hasStarted.
            StartCoroutine(StartDrag());
        }
        /// <summary>
        /// Waits timeBeforeStart seconds, then captures the start position for HalfCards cards and
        /// caches the snap target. The capture happens after the wait, so it reflects where the
        /// card sits at that moment.
        /// </summary>
        IEnumerator StartDrag()
        {
            yield return new WaitForSeconds(timeBeforeStart);
            if (this.transform.parent.name == "HalfCards")
            {
                startPos = gameObject.transform.position;
            }
            if (rightPlace != null)
            {
                rightPosition = rightPlace.transform.position;
            }
            hasStarted = true;
        }

        /// <summary>
        /// Refreshes the cached snap target after rightPlace moves. Unlike StartDrag, it does not
        /// check rightPlace for null.
        /// </summary>
        public void GetRightPlace()
        {
            rightPosition = rightPlace.transform.position;
        }
        FirstWordsManager firstwordmanager;
        void Update()
        {

            if (hasStarted)
            {
                // Only touch 0 is read. Every started, unlocked card runs this block each frame,
                // and each tests the touch against its own collider.
                if (Input.touchCount > 0 && !locked)
                {
                    Touch screenTouch = Input.GetTouch(0);
                    // z is zeroed so the point lies in the plane that the 2D overlap test uses.
                    touchPos = Camera.main.ScreenToWorldPoint(screenTouch.position);
                    touchPos.z = 0;
                    direction = touchPos - transform.position;
                    switch (screenTouch.phase)
                    {
                        case TouchPhase.Began:


                            // OverlapPoint returns a single collider, so where cards overlap, only
                            // the card whose collider it returns starts a drag.
                            if (m_Collider == Physics2D.OverlapPoint(touchPos))
                            {

                                touchStarted = true;


                                if (animator != null)
                                    animator.SetBool("Moving", true);
                                if (setlayer != null)
                                {
                                    // HalfCards cards never set isDraged. Every card with a
                                    // SetLayer clears isCancel when grabbed.
                                    if (this.transform.parent.name != "HalfCards")
                                    {
                                        setlayer.isDraged = true;
                                    }
                                   setlayer.isCancel = false;
                                }
                                locked = false;

                                rigidBody.freezeRotation = true;
                                rigidBody.velocity = new Vector2(0, 0);
                                break;
                            }
                            break;
                        case TouchPhase.Moved:
                            if (touchStarted && !locked)
                            {
                                locked = false;
                                // No offset between the touch and the card's pivot is kept, so on
                                // the first move the card's pivot jumps under the pointer.
                                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                this.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                            }

                            if (locked)
                            {
                                if (setlayer != null)
                                {
                                    setlayer.isDraged = false;
                                }
                                if (soundClip != null)
                                {
                                    AudioManager.instance.DialogueSource().Stop();
                                }
                                if (animator != null)
                                    animator.SetBool("Moving", false);
                                m_Collider.enabled = false;

                                rigidBody.velocity = Vector2.zero;
                            }
                            break;
                        case TouchPhase.Ended:
                            // Only the card whose drag began takes the release.
                            if (!touchStarted)
                                break;
                            if (animator != null)
                                animator.SetBool("Moving", false);

                            // Box test against rightPlace's live position. With both offsets at
                            // 0.5 and rightPlace at (2.0, 1.4), a card at (2.3, 1.0) passes (0.3
                            // and 0.4), but one at (2.6, 1.0) fails because 0.6 exceeds 0.5.
                            if (Mathf.Abs(this.transform.position.x - rightPlace.transform.position.x) <= offsetX
                                && Mathf.Abs(this.transform.position.y - rightPlace.transform.position.y) <= offsetY)
                            {
                                // Any running dialogue is cut off so that soundClip plays on its
                                // own.
                                if (soundClip != null)
                                {
                                    AudioManager.instance.DialogueSource().Stop();
                                }
                                if (soundClip != null)
                                {
                                    AudioManager.instance.DialogueSource().PlayOneShot(soundClip);
                                }
                                // Started before the snap. It may play a praise clip after
                                // soundClip ends.
                                StartCoroutine(PointJobes(true));

                                // Snaps to the cached position, which can differ from the live
                                // position tested above if rightPlace moved without a call to
                                // GetRightPlace.
                                this.transform.position = rightPosition;

                                rigidBody.velocity = Vector2.zero;
                                // With its collider off and locked set, the placed card can no
                                // longer be picked up.
                                m_Collider.enabled = false;
                                locked = true;
                                if (this.transform.parent.name != "HalfCards")
                                {
                          // The particle goes to the board picked by the current counterAnim,
                          // which EndTask then decrements. For example, counterAnim 3 uses
                          // boards[randomSelect3[3]] and leaves counterAnim at 2.
                          firstwordmanager.flowerParticle.transform.position = firstwordmanager.boards[firstwordmanager.randomSelect3[firstwordmanager.counterAnim]].transform.position;
                    
                                }
                                else
                                {
                                    firstwordmanager.flowerParticle.transform.position = firstwordmanager.boardesObj[firstwordmanager.randomSelect6[firstwordmanager.counterAnim]].transform.position;
                                    // HalfCards cards skip EndTask, so counterAnim is decremented
                                    // here instead, once per correct drop.
                                    firstwordmanager.counterAnim -= 1;
                                    
                                }
                                firstwordmanager.flowerParticle.Play();
                                if (setlayer != null && this.transform.parent.name != "HalfCards")
                                {

                                    // Only non-HalfCards cards with a SetLayer get a resting tilt
                                    // of -10 to 10 degrees. The Animator is turned off first,
                                    // because an active Animator that drives rotation would
                                    // overwrite the tilt.
                                    gameObject.GetComponent<Animator>().enabled = false;
                                    this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, UnityEngine.Random.Range(-10f, 10f));
                                }


                                // EndTask reads counterAnim for layering before decrementing it,
                                // so it runs after the particle has used the same value.
                                if (this.transform.parent.name != "HalfCards")
                                {
                                    EndTask();
                                }
                                AudioManager.instance.PlayCorrectSFX();
                            }
                            else
                            {
                                // The card is not moved back here; SetLayer only receives the
                                // return position, the current position as cancelPos, and the
                                // cancel and rotation flags.
                                if (setlayer != null)
                                {
                                    setlayer.isDraged = false;
                                    setlayer.pos = startPos;
                                    setlayer.isCancel = true;
                                    setlayer.isRotation = true;
                                    setlayer.cancelPos = this.transform.position;

                                }
                                rigidBody.velocity = Vector2.zero;
                                AudioManager.instance.PlayWrong();
                            }
                            // Cleared so that the next drag needs a new Began on this card.
                            touchStarted = false;
                            break;

                        // Mirrors Ended, so a touch cancelled mid-drag is judged the same way as a
                        // release.
                        case TouchPhase.Canceled:
                            if (!touchStarted)
                                break;
                            if (animator != null)
                                animator.SetBool("Moving", false);

                            if (Mathf.Abs(this.transform.position.x - rightPlace.transform.position.x) <= offsetX
                                && Mathf.Abs(this.transform.position.y - rightPlace.transform.position.y) <= offsetY)
                            {
                                if (soundClip != null)
                                {
                                    AudioManager.instance.DialogueSource().Stop();
                                }
                                if (soundClip != null)
                                {
                                    AudioManager.instance.DialogueSource().PlayOneShot(soundClip);
                                }
                                this.transform.position = rightPosition;
                                rigidBody.velocity = Vector2.zero;
                                m_Collider.enabled = false;
                                locked = true;
                                StartCoroutine(PointJobes(true));
                                if (this.transform.parent.name != "HalfCards")
                                {
                                 firstwordmanager.flowerParticle.transform.position = firstwordmanager.boards[firstwordmanager.randomSelect3[firstwordmanager.counterAnim]].transform.position;
                                 
                                }
                                else
                                {
                                    firstwordmanager.flowerParticle.transform.position = firstwordmanager.boardesObj[firstwordmanager.randomSelect6[firstwordmanager.counterAnim]].transform.position;
                                    firstwordmanager.counterAnim -= 1;
                                    
                                }
                                firstwordmanager.flowerParticle.Play();
                                if (setlayer != null && this.transform.parent.name != "HalfCards")
                                {

                                    gameObject.GetComponent<Animator>().enabled = false;
                                    this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, UnityEngine.Random.Range(-10f, 10f));
                                }



                                if (this.transform.parent.name != "HalfCards")
                                {
                                    EndTask();
                                }
                                AudioManager.instance.PlayCorrectSFX();


                            }
                            else
                            {
                                if (setlayer != null)
                                {
                                    setlayer.isDraged = false;
                                    setlayer.pos = startPos;
                                    setlayer.isCancel = true;
                                    setlayer.isRotation = true;
                                    setlayer.cancelPos = this.transform.position;

                                }
                                if (soundClip != null)
                                {
                                    rigidBody.velocity = Vector2.zero;
                                }
                                AudioManager.instance.PlayWrong();
                            }
                            touchStarted = false;
                            break;
                    }

                }

            }
               
        }

        /// <summary>
        /// Reorders sorting layers after a correct drop, treating counterAnim as the cardList index
        /// of the card just placed. The index counts down toward 0, and counterAnim is decremented
        /// only at the end, so every step here uses the value from before the drop.
        /// </summary>
        public void EndTask()
        {
                // Index 8 has no successor to copy from, so it gets fixed layers 4 and 5. Every
                // other index reads the entry at counterAnim + 1, so cardList must reach that far.
                if(firstwordmanager.counterAnim == 8)
           {
             firstwordmanager.cardList[firstwordmanager.counterAnim].GetComponent<SetLayer>().parentLayer = 4;
             firstwordmanager.cardList[firstwordmanager.counterAnim].GetComponent<SetLayer>().childlayer = 5;

           }
           else
            {
            // The placed card is put two layers above its successor. For example, with counterAnim
            // 5 and cardList[6] at parentLayer 10, cardList[5] gets parentLayer 12, and its
            // childlayer becomes cardList[6]'s plus 2.
            firstwordmanager.cardList[firstwordmanager.counterAnim].GetComponent<SetLayer>().parentLayer = firstwordmanager.cardList[firstwordmanager.counterAnim+1].GetComponent<SetLayer>().parentLayer + 2;
            firstwordmanager.cardList[firstwordmanager.counterAnim].GetComponent<SetLayer>().childlayer = firstwordmanager.cardList[firstwordmanager.counterAnim+1].GetComponent<SetLayer>().childlayer + 2;
            }
                // When counterAnim reaches 4, cards 0 to 3 are moved to parent layers 16, 18, 20
                // and 22, with child layers 17, 19, 21 and 23.
                if(firstwordmanager.counterAnim == 4)
           {
            for(int i=0;i<4;i++)
            {
                   firstwordmanager.cardList[i].GetComponent<SetLayer>().parentLayer = 16+2*i;
                   firstwordmanager.cardList[i].GetComponent<SetLayer>().childlayer = 16+2*i+1;
     
            }
            
           }
           // Starts the animation of the next card down. At counterAnim 0 there is none, so
           // nothing starts.
           if(firstwordmanager.counterAnim>0)
           {
  firstwordmanager.cardList[firstwordmanager.counterAnim-1].GetComponent<SetLayer>().StartAnime();

           }
             // At counterAnim 1, card 0 is set two layers above card 1, after its animation was
             // started above.
             if(firstwordmanager.counterAnim == 1)
           {
            firstwordmanager.cardList[0].GetComponent<SetLayer>().parentLayer = firstwordmanager.cardList[1].GetComponent<SetLayer>().parentLayer + 2;
             firstwordmanager.cardList[0].GetComponent<SetLayer>().childlayer = firstwordmanager.cardList[1].GetComponent<SetLayer>().childlayer + 2;

           }

           firstwordmanager.counterAnim--;
                

        }
        /// <summary>
        /// Praises a good drop half the time: the integer Random.Range(0, 2) gives 0 or 1, and only
        /// 0 goes on. Calls with isGood false end without playing anything.
        /// </summary>
        IEnumerator PointJobes(bool isGood)
        {
            int rand = UnityEngine.Random.Range(0, 2);
            if (rand == 0)
            {
                if (isGood)
                {
                    // goodJobes needs at least one clip whenever this path is taken, because an
                    // empty array gives rand 0 and the index below throws.
                    rand = UnityEngine.Random.Range(0, goodJobes.Length);
                    if (soundClip != null)
                    {
                        // Delays the praise until soundClip has finished. A 1.3-second soundClip,
                        // for example, makes the praise start 1.5 seconds after the drop.
                        yield return new WaitForSeconds(soundClip.length + 0.2f);
                    }

                    AudioManager.instance.SFXAudioSource().Stop();
                    AudioManager.instance.SFXAudioSource().PlayOneShot(goodJobes[rand]);
                }
            }
            yield return null;
        }
    }
}
