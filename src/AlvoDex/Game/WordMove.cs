/*
 * Moves a horizontal world strip in two ways. While the pointer is held, the strip follows the
 * drag, kept between its start x and a left limit chosen from the screen aspect ratio. When
 * WorldTouch writes a target into X after the pointer is released, MoveToX slides the strip there
 * and snaps it. It then restarts the sun and shifts WorldTouch.WorldIndex by one. isSetingUp
 * blocks both paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class WordMove : MonoBehaviour
    {
        /// <summary>
        /// -100 means no target; MoveToX sets it back after arriving.
        /// </summary>
        public int X = -100;
        public GameObject sun;
        public GameObject musicSun;
        public GameObject sunBtn;
        public Animator sunAnime;
        /// <summary>
        /// Set on pointer release and cleared on arrival, so a slide only runs after the pointer
        /// lifts.
        /// </summary>
        public bool flag;
        public bool isSetingUp;
        public SunScript sunScript;
        float yfixed;
        float Rightpos;
        float Leftpos;
        bool left = false;
        Vector3 pressPoint, startPosition, pointerPoint;
        public Vector3 pos4;
        // Start is called before the first frame update
        void Start()
        {
            yfixed = transform.position.y;
            Rightpos = transform.position.x;
            // The exact matches need a resolution whose ratio rounds to the same float: 2560x1600
            // gives 1.6 and so -46.725, while ratios outside the listed ones keep -51.916.
            float aspect = (float)Screen.width / Screen.height;
            Leftpos = -51.916f;
            if (aspect == 1.6f)
                Leftpos = -46.725f; //ratio is 16:10

            if (aspect == 1.5f)  // 3:2 ratio
                Leftpos = -43.777f;
            if (aspect > 1.3f && aspect < 1.4f)  // 4:3 ratio
                Leftpos = -39;
            //-39 for 4:3
            //-43.777 for 3:2
            //-46.725 for 16:10
            //-51.916 for 16:9 AND 2:1
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                flag = true;
            }
            if (X != -100 && X != transform.localPosition.x && flag )
            {
                MoveToX(X);
            }

            #region camera
            if (Input.GetMouseButtonDown(0) && !isSetingUp)
            {
                pressPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                startPosition = transform.position;
            }

            if (Input.GetMouseButton(0) && !isSetingUp)
            {
                pointerPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pos4 = startPosition + (pointerPoint - pressPoint);
                // A drag beyond either limit is ignored rather than clamped, so the strip stays at
                // its last in-range x.
                if (pos4.x < Rightpos && pos4.x > Leftpos)
                {
                    transform.position = new Vector3(pos4.x, yfixed, 0);
                }
            }
            #endregion
        }

        void MoveToX(float x)
        {
            if (isSetingUp)
            {
                return;
            }
            // Beyond 100 units the strip moves 4000 units per second; at 60 fps that is about 67
            // per frame, so an 1869-unit jump takes about 27 moving frames before the snap.
            if (Mathf.Abs(x - transform.localPosition.x) > 100)
            {
                sun.SetActive(false);
                if (transform.localPosition.x > x)
                {
                    transform.localPosition -= new Vector3(Time.smoothDeltaTime * 4000, 0, 0);
                    left = true;
                }
                else if (transform.localPosition.x < x)
                {
                    transform.localPosition += new Vector3(Time.smoothDeltaTime * 4000, 0, 0);
                    left = false;
                }
            }
            else
            {
                transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
                X = -100;
                // The sun is toggled and rescaled to 50 while its Animator is disabled and
                // re-enabled, so Sun_Start_Fade plays from its start.
                sun.SetActive(true);
                musicSun.SetActive(false);
                sun.SetActive(false);
                sunAnime.enabled = false;
                sun.transform.localScale = new Vector3(50, 50, 50);
                sunAnime.enabled = true;
                sunScript.SkipAnimation();
                sunBtn.GetComponent<Button>().interactable = true;
                sun.SetActive(true);
                sun.GetComponent<Animator>().Play("Sun_Start_Fade");
                flag = false;
                
                // Moving toward smaller x counts as the next section, capped at 4; moving right
                // goes back, floored at 0.
                if (left && WorldTouch.WorldIndex < 4)
                {
                    WorldTouch.WorldIndex++;
                }
                if (!left && WorldTouch.WorldIndex > 0)
                {
                    WorldTouch.WorldIndex--;
                }
            }

        }
        IEnumerator SunAnim()
        {
            yield return new WaitForSeconds(1);
            sunAnime.Play("Sun_Idle");
        }
    }
}
