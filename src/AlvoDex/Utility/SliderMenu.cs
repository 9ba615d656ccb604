/*
 * Snaps a scrollbar toward one of three fixed positions whenever no finger is on the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlvoDex.Utility
{
    [DisallowMultipleComponent]
    public class SliderMenu : MonoBehaviour
    {
        public Scrollbar myScrollBar;
        public GameObject sun;
        public List<GameObject> levelThumbnails = new List<GameObject>();
        
        float ratio;

        // Start is called before the first frame update
        void Start()
        {
           
        }

        // Update is called once per frame
        void Update()
        {
            // Each frame moves the value a quarter of the way to its band's snap point: below 0.32
            // to 0, up to 0.64 to 0.34, below 1 to 0.67, and exactly 1 is left as is. Example: 0.5
            // becomes 0.5 + (0.34 − 0.5) × 0.25 = 0.46.
            if (Input.touchCount == 0)
            {
                if(myScrollBar.value < 0.32f)
                {
                    myScrollBar.value = Mathf.Lerp(myScrollBar.value, 0f, 0.25f);
                }
                else if(myScrollBar.value >= 0.32f && myScrollBar.value < 0.64f)
                {
                    myScrollBar.value = Mathf.Lerp(myScrollBar.value, 0.34f, 0.25f);
                }
                else if (myScrollBar.value >= 0.64 && myScrollBar.value < 1)
                {
                    myScrollBar.value = Mathf.Lerp(myScrollBar.value, 0.67f, 0.25f);
                }
                
            }
        }
    }
}
