using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.Game
{
    /// <summary>
    /// Turns a horizontal swipe into a target x for WordMove. The static WorldIndex records the
    /// current section.
    /// </summary>
    [DisallowMultipleComponent]
    public class WorldTouch : MonoBehaviour
    {
        /// <summary>
        /// Section i sits at local x = i * Offset. For example, section 2 is at -3738.
        /// </summary>
        public int Offset = -1869;
        public static int WorldIndex;
        Vector3 previousPosition;
        private bool isHold;
        void Start()
        {
            if(GameManager.Instance.isFirstTime)
            {
                // On a first visit the section resets to 0. Otherwise the static value from the
                // previous load is kept, and Start moves there.
                WorldIndex = 0;
            }
            setPosition(WorldIndex);
        }

        // Update is called once per frame
        void Update()
        {
            TouchProcess();
        }

        void TouchProcess()
        {
            if (GetComponent<WordMove>().isSetingUp)
                return;
            if (Input.GetMouseButtonDown(0))
            {
                isHold = true;
                previousPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isHold = false;
            }
            if (isHold)
            {
                // A new coroutine starts every held frame, and each one refreshes previousPosition
                // 0.4 s later. The swipe is therefore measured against where the pointer was a
                // short time ago.
                StartCoroutine(refreshPreMousePosition());
                // A horizontal movement of more than 20 pixels counts as a swipe. Left targets the
                // next section (up to index 3) and right targets the previous one. For example,
                // from section 1 a left swipe sets X to -3738.
                if (Mathf.Abs(Input.mousePosition.x - previousPosition.x) > 20)
                {
                    if (Input.mousePosition.x - previousPosition.x < 0 && WorldIndex < 3)
                    {
                        GetComponent<WordMove>().X = Offset * (WorldIndex + 1);
                    }
                    else if (Input.mousePosition.x - previousPosition.x > 0 && WorldIndex > 0)
                    {
                        GetComponent<WordMove>().X = Offset * (WorldIndex - 1);
                    }
                }
            }

        }

        IEnumerator refreshPreMousePosition()
        {
            yield return new WaitForSeconds(.4f);
            previousPosition = Input.mousePosition;
        }

        GameObject TouchChecker(Vector3 mouseposition)
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(mouseposition);
            Vector2 point = new Vector2(worldPoint.x, worldPoint.y);

            if (Physics2D.OverlapPoint(point))
            {
                return Physics2D.OverlapPoint(point).gameObject;
            }
            else
                return null;
        }
        void setPosition(int index)
        {
            transform.localPosition = new Vector3(index * Offset, 0, 0);
        }
    }
}
