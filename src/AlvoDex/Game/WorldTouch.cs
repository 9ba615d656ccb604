using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.Game
{
    /// <summary>
    /// Turns a horizontal swipe into a target x for WordMove. The static WorldIndex1 records the
    /// current section.
    /// </summary>
    [DisallowMultipleComponent]
    public class WorldTouch : MonoBehaviour
    {
        /// <summary>
        /// Section i sits at local x = i * Offset. For example, section 2 is at -3738.
        /// </summary>
        public int Offset = -1869;
        public static int WorldIndex1;
        Vector3 previuosPosition;
        private bool isHold;
        void Start()
        {
            if(GameManager.Instance.isFirstTime)
            {
                // On a first visit the section resets to 0. Otherwise the static value from the
                // previous load is kept, and Start moves there.
                WorldIndex1 = 0;
            }
            setposistion(WorldIndex1);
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
                previuosPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isHold = false;
            }
            if (isHold)
            {
                // A new coroutine starts every held frame, and each one refreshes previuosPosition
                // 0.4 s later. The swipe is therefore measured against where the pointer was a
                // short time ago.
                StartCoroutine(refreshPreMousePosition());
                // A horizontal movement of more than 20 pixels counts as a swipe. Left targets the
                // next section (up to index 3) and right targets the previous one. For example,
                // from section 1 a left swipe sets X to -3738.
                if (Mathf.Abs(Input.mousePosition.x - previuosPosition.x) > 20)
                {
                    if (Input.mousePosition.x - previuosPosition.x < 0 && WorldIndex1 < 3)
                    {
                        GetComponent<WordMove>().X = Offset * (WorldIndex1 + 1);
                    }
                    else if (Input.mousePosition.x - previuosPosition.x > 0 && WorldIndex1 > 0)
                    {
                        GetComponent<WordMove>().X = Offset * (WorldIndex1 - 1);
                    }
                }
            }

        }

        IEnumerator refreshPreMousePosition()
        {
            yield return new WaitForSeconds(.4f);
            previuosPosition = Input.mousePosition;
        }

        GameObject TouchChecker(Vector3 mouseposition)
        {
            Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(mouseposition.x,
                mouseposition.y, mouseposition.z));
            Vector2 tp = new Vector2(temp.x, temp.y);

            if (Physics2D.OverlapPoint(tp))
            {
                return Physics2D.OverlapPoint(tp).gameObject;
            }
            else
                return null;
        }
        void setposistion(int index)
        {
            transform.localPosition = new Vector3(index * Offset, 0, 0);
        }
    }
}
