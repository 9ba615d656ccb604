using UnityEngine;
namespace AlvoDex.Utility
{

    /// <summary>
    /// While enabled, the hand shows its sprite and animation at handBlinkingPostition every
    /// helpingTimePeriod seconds. It does so only when the two stored positions lie within 1 unit
    /// of each other on x and y.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    public class HandHelper : MonoBehaviour
    {
        /// <summary>
        /// showHandEnable is being for enabling picture at parent class
        /// </summary>
        bool showHandEnable = false;

        /// <summary>
        /// showing hand period time 
        /// </summary>
        public float helpingTimePeriod = 5.0f;
        /// <summary>
        /// The timer starts equal to the default period, so with the defaults the first hint fires
        /// on the first Update after enableHand. The timer is not reset by disableHand.
        /// </summary>
        float showingHandTime = 5.0f;
        public float showAnimationTime = 3.0f;

        /// <summary>
        /// game object sprite handler
        /// </summary>
        SpriteRenderer goSprite;

        /// <summary>
        /// animating animator
        /// </summary>
        Animator handAnimator;

        /// <summary>
        /// to controll the position of animator
        /// </summary>
        public Vector3 handBlinkingPostition { get; set; }
        public Vector3 refObjPosition { get; set; }


        /// <summary>
        /// preparing the hand functon attrib
        /// </summary>
        private void Start()
        {
            // getting sprite renderer componenet as handler 
            goSprite = gameObject.GetComponent<SpriteRenderer>();

            // getting animator component as handler
            handAnimator = gameObject.GetComponent<Animator>();

            // disabling sprite renderer
            goSprite.enabled = false;

            // disabling the animator
            handAnimator.enabled = false;

            //disabling the hand help flag
            showHandEnable = false;
        }

        /// <summary>
        /// counting the helping period and showing the hand when the positions match
        /// </summary>
        private void Update()
        {
            if (showHandEnable)
            {
                // With a period of 5, the hint fires at frames where the accumulated time reaches
                // 5, and then again every 5 seconds or so.
                showingHandTime += Time.deltaTime;
                if (showingHandTime >= helpingTimePeriod)
                {
                    // The timer is reset even when the positions differ, so the next check waits a
                    // full period.
                    showingHandTime = 0;
                    if (checkPositionsEquality(handBlinkingPostition, refObjPosition))
                        StartCoroutine(handPointing());
                }
            }
            else
            {
                // This runs every frame while the hand is disabled. Rebind returns the animator to
                // its default pose.
                handEndPointing();
            }
        }

        /// <summary>
        /// toshow the animating of hand for guiding
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator handPointing()
        {
            gameObject.SetActive(true);

            goSprite.enabled = true;
            transform.position = handBlinkingPostition;


            handAnimator.enabled = true;
            // If showAnimationTime exceeds helpingTimePeriod, a new handPointing can start before
            // the previous one hides the sprite.
            yield return new WaitForSeconds(showAnimationTime);

            handAnimator.enabled = false;

            goSprite.enabled = false;
        }

        /// <summary>
        /// to end up the animation of the hand
        /// </summary>
        private void handEndPointing()
        {
            handAnimator.enabled = false;
            handAnimator.Rebind();
            goSprite.enabled = false;
        }

        /// <summary>
        /// checking the equality of positions
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        bool checkPositionsEquality(Vector3 p1, Vector3 p2)
        {
            bool retBool = true;

            // z is ignored and the bound is inclusive. For example, (0,0) and (1,0.5) count as
            // equal, while (1.2,0) and (0,0) do not.
            if (Mathf.Abs(p1.x - p2.x) > 1)
                retBool = false;
            if (Mathf.Abs(p1.y - p2.y) > 1)
                retBool = false;

            return retBool;
        }

        /// <summary>
        /// disable hand picture and animation
        /// </summary>
        public void disableHand()
        {
            showHandEnable = false;
        }

        /// <summary>
        /// enable hand picture and animation
        /// </summary>
        /// <param name="positionForBlink"></param>
        public void enableHand(Vector3 positionForBlink, Vector3 objectPosition)
        {
            handBlinkingPostition = positionForBlink;
            refObjPosition = objectPosition;
            showHandEnable = true;
        }
    }
}
