using UnityEngine;

namespace AlvoDex.Utility
{
    /// <summary>
    /// Layers a First Words card and its picture (the first child) and carries a missed card back.
    /// parentLayer and childlayer start as the orders the card was given and are raised while the
    /// card is dragged. While isCancel is set the card moves from cancelPos back to pos, turning
    /// upright while isRotation is set.
    /// </summary>
    [DisallowMultipleComponent]
    public class SetLayer : MonoBehaviour
    {
        private const int DRAG_LAYER = 50;
        private const float RETURN_SPEED = 3f;

        public int parentLayer;
        public int childlayer;
        [HideInInspector]
        public bool isDraged;
        [HideInInspector]
        public bool isCancel;
        [HideInInspector]
        public bool isRotation;
        [HideInInspector]
        public Vector3 pos;
        [HideInInspector]
        public Vector3 cancelPos;
        SpriteRenderer parentRenderer;
        SpriteRenderer childRenderer;
        float returnTimer;

        void Start()
        {
            parentRenderer = GetComponent<SpriteRenderer>();
            childRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
            parentLayer = parentRenderer.sortingOrder;
            childlayer = childRenderer.sortingOrder;
        }

        void Update()
        {
            int raise = isDraged ? DRAG_LAYER : 0;
            parentRenderer.sortingOrder = parentLayer + raise;
            childRenderer.sortingOrder = childlayer + raise;

            if (isCancel)
            {
                returnTimer += Time.deltaTime * RETURN_SPEED;
                transform.position = Vector3.Lerp(cancelPos, pos, returnTimer);
                if (isRotation)
                {
                    float z = transform.eulerAngles.z > 180f ? transform.eulerAngles.z - 360f : transform.eulerAngles.z;
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Lerp(z, 0f, returnTimer));
                }
                if (returnTimer >= 1f)
                {
                    returnTimer = 0f;
                    isCancel = false;
                    isRotation = false;
                }
            }
            else
            {
                returnTimer = 0f;
            }
        }

        /// <summary>
        /// Plays the card's intro when it comes to the top of the pile.
        /// </summary>
        public void StartAnime()
        {
            GetComponent<Animator>().SetBool("Start", true);
        }
    }
}
