/*
 * Counts how many items lie close enough to their target object, using a static counter shared by
 * all instances. Each instance watches the first touch. A touch that begins on its trigger
 * collider claims the drag and disables every other instance. On release or cancel, the item's
 * current position is compared with its target within fixed x and y offsets, the shared counter is
 * updated, and the other instances are enabled again.
 */
using AlvoDex.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.AnimalFarm.Game
{
    [RequireComponent(typeof(Collider2D))]
    public class SettingDonkeyUtilities : MonoBehaviour
    {
        /// <summary>
        /// Number of instances currently marked in place. Being static, it is shared by every
        /// instance and is not reset by this class.
        /// </summary>
        public static int utilityCounter = 0;

        public GameObject rightPlace;
        public GameObject animalManager;

        /// <summary>
        /// Half-widths of the target box: a release within 1.5 units on both axes counts as in
        /// place.
        /// </summary>
        private float offsetX = 1.5f;
        private float offsetY = 1.5f;

        /// <summary>
        /// Prevents double counting: the counter changes only when this flag flips.
        /// </summary>
        private bool itisInRightPlace;

        private Vector3 rightPosition;
        private Vector3 touchPos;

        private Collider2D m_Collider;
        bool dragStarted = false;

        List<SettingDonkeyUtilities> drags = new List<SettingDonkeyUtilities>();


        // Use this for initialization
        void Start()
        {

            if (rightPlace == null)
            {
                Debug.LogError("Please Set rightPlace object in settingDonkeyUtitlies script");
            }
            else
            {
                // The target position is captured once here, so later movement of rightPlace is
                // not followed.
                rightPosition = rightPlace.transform.position;
            }

            m_Collider = gameObject.GetComponent<Collider2D>();
            m_Collider.isTrigger = true;

            // The list includes this instance itself and only the objects found at Start.
            drags.AddRange(FindObjectsOfType<SettingDonkeyUtilities>());
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                touchPos.z = 0;


                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // The drag is claimed only when Physics2D.OverlapPoint returns this exact
                        // collider, so among overlapping colliders only the one returned can
                        // start.
                        if (m_Collider == Physics2D.OverlapPoint(touchPos) && !dragStarted)
                        {
                            dragStarted = true;
                            disableOtherDrags();
                        }
                        break;

                    case TouchPhase.Ended:
                        if (dragStarted)
                        {

                            // For example, with the target at (2, 1), a release at (3.2, 0.4)
                            // counts as in place (dx 1.2, dy 0.6), but a release at (3.6, 1) does
                            // not (dx 1.6).
                            if (Mathf.Abs(this.transform.position.x - rightPosition.x) <= offsetX
                            && Mathf.Abs(this.transform.position.y - rightPosition.y) <= offsetY)
                            {
                                addToRightPlace();

                            }
                            else
                            {
                                removeFromRightPlace();
                            }

                            dragStarted = false;
                            enableOtherDrags();
                        }

                        break;

                    case TouchPhase.Canceled:
                        if (dragStarted)
                        {

                            // A cancelled touch is judged like a release, so the counter still
                            // reflects where the item ended up.
                            if (Mathf.Abs(this.transform.position.x - rightPosition.x) <= offsetX
                            && Mathf.Abs(this.transform.position.y - rightPosition.y) <= offsetY)
                            {
                                addToRightPlace();

                            }
                            else
                            {
                                removeFromRightPlace();
                            }

                            dragStarted = false;
                            enableOtherDrags();

                        }
                        break;
                }

            }
        }


        void addToRightPlace()
        {
            if (!itisInRightPlace)
            {
                utilityCounter++;
                itisInRightPlace = true;
            }
        }

        void removeFromRightPlace()
        {
            if (itisInRightPlace)
            {
                utilityCounter--;
                itisInRightPlace = false;
            }
        }

        /// <summary>
        /// Disabled components stop getting Update, so after this only the dragging instance reacts
        /// to touches. This instance is switched back on because the loop also disabled it.
        /// </summary>
        void disableOtherDrags()
        {
            foreach (SettingDonkeyUtilities drag in drags)
            {
                drag.enabled = false;
            }
            gameObject.GetComponent<SettingDonkeyUtilities>().enabled = true;
        }

        void enableOtherDrags()
        {
            foreach (SettingDonkeyUtilities drag in drags)
            {
                drag.enabled = true;
            }
        }
    }
}
