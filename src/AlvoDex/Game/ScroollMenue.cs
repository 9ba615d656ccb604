/*
 * Drives a horizontal level-select strip that snaps to the nearest item. GetInfo must run once
 * UpperLevelController's clone list is ready; it spaces the items levelOffcet apart and stores,
 * for each one, the content position that puts it where item 0 sits. Each Update after hasLoaded
 * picks the item nearest the content's x and resizes items by distance when isScale is set. It
 * also eases the content toward that item unless a drag is under way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class ScroollMenue : MonoBehaviour
    {
        public RectTransform levelposCenter;
        public List<GameObject> levels = new List<GameObject>();
        public GameObject panel;
        [Range(1, 2000)]
        public int levelOffcet;
        public int levelcount = 31;
        [Range(0, 20)]
        public int snapSpeed;
        [Range(0, 50)]
        public float ScaleOffset;
        [Range(0, 20)]
        public int SpeedScale;
        public Vector2[] levelpos;
        Vector2[] levelUIScale;
        Vector2 countentVector;
        public RectTransform contentRect;
        public int selectLevelId = 0;
        public bool isScrooling = false;
        public bool isScale;

        private static ScroollMenue instance;
        public static ScroollMenue Instance
        {
            get { return instance; }
        }
        private void Awake()
        {
            instance = this;
        }

        public void GetInfo()
        {
            levels = UpperLevelController.main.cloneList;
            levelpos = new Vector2[levelcount];
            levelUIScale = new Vector2[levelcount];
            for (int i = 0; i < levelcount; i++)
            {
                // The anchored position is cleared so each item's x comes only from its left
                // neighbour.
                levels[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if (i != 0)
                {
                    // With levelOffcet 400 the items sit at x 0, 400, 800 and so on; the loop
                    // needs levels to hold at least levelcount entries.
                    levels[i].transform.localPosition = new Vector2(levels[i - 1].transform.localPosition.x + levelOffcet, levels[i].transform.localPosition.y);
                    levelpos[i] = -levels[i].GetComponent<RectTransform>().anchoredPosition;
                }
            }

            // Item 0 is skipped by the loop, so its entry is filled here.
            levelpos[0] = -levels[0].GetComponent<RectTransform>().anchoredPosition;

            if (isScale)
            {
                levels[1].transform.localScale = new Vector2(0.5f, 0.5f);
            }

            countentVector.x = levelpos[0].x;
            Debug.Log(countentVector);
        }
        void Update()
        {
            if (UpperLevelController.main.hasLoaded)
            {
                float minvalue = float.MaxValue;
                for (int i = 0; i < levelcount; i++)
                {
                    float distance = Mathf.Abs(contentRect.anchoredPosition.x - levelpos[i].x);
                    if (distance < minvalue)
                    {
                        minvalue = distance;
                        selectLevelId = i;
                    }

                    if (isScale)
                    {
                        // Scale is ScaleOffset / (1 + distance / levelOffcet), held between 0.5
                        // and 1; with ScaleOffset 1 and levelOffcet 500, an item 500 away gets 0.5
                        // and the centred one 1.
                        float scale = Mathf.Clamp(1 / ((distance + levelOffcet) / levelOffcet) * ScaleOffset, 0.5f, 1f);
                        levelUIScale[i].x = Mathf.SmoothStep(levels[i].transform.localScale.x, scale, SpeedScale * Time.deltaTime);
                        levelUIScale[i].y = Mathf.SmoothStep(levels[i].transform.localScale.y, scale, SpeedScale * Time.deltaTime);
                        levels[i].transform.localScale = levelUIScale[i];
                    }
                }

                if (isScrooling)
                {
                    // While dragging, the selection and scaling keep updating but the snap below
                    // is skipped.
                    return;
                }

                // SmoothStep clamps its third argument to 0..1, so each frame closes a share of
                // the gap set by snapSpeed and frame time.
                countentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, levelpos[selectLevelId].x, snapSpeed * Time.deltaTime);
                contentRect.anchoredPosition = countentVector;
            }
        }
        public void Scrooling(bool scrool)
        {
            isScrooling = scrool;
        }
        public void Reset()
        {
            if (selectLevelId != 0)
            {
                if (isScale)
                {
                    levels[1].transform.localScale = new Vector2(0.5f, 0.5f);
                    levels[0].transform.localScale = new Vector2(1f, 1f);
                }
                countentVector.x = levelpos[0].x;
                contentRect.anchoredPosition = countentVector;
                selectLevelId = 0;
            }
        }
    }
}
