/*
 * Makes a hint sprite fade in and out over a draggable piece that needs help. Every frame, Update
 * asks checkBlinking whether the attached cat drag component or the turkey coloring state calls
 * for a hint, and if so it starts the blink coroutine. The isBlinking flag, shared by
 * checkBlinking and the coroutine, stops a second blink from running while one is in progress. A
 * cat piece triggers the hint after two or more wrong drops while it is still unplaced. A turkey
 * piece triggers it when the turkey manager names this object for help while it is still
 * uncolored.
 */
using AlvoDex.AnimalFarm.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlvoDex.Utility
{
    public class DragHelper : MonoBehaviour
    {
        public GameObject inRightPlace;
        public HelperFunctionality functionalityType;
        [Header("Turkey Variables")]
        public TurkeyManager myTurkeyManager;

        // Update is called once per frame
        void Update()
        {
            if (checkBlinking())
            {
                StartCoroutine(rightObjectBlinking());
            }
        }
        bool isBlinking = false;
        IEnumerator rightObjectBlinking()
        {
            // In the turkey case checkBlinking does not test isBlinking, so Update can start this
            // coroutine every frame; those extra starts end here at once.
            if (isBlinking) yield break;
            else isBlinking = true;

            inRightPlace.SetActive(true);
            SpriteRenderer blinkSprite = inRightPlace.GetComponent<SpriteRenderer>();
            Color blinkColor = blinkSprite.color;

            // Alpha climbs 0, 0.2, 0.4, 0.6, 0.8, 1.0 in 0.1 s steps, then the second loop falls
            // from 1.0 back to 0, so one blink lasts about 1.2 s.
            for (int i = 0; i < 6; i++)
            {
                blinkColor = blinkSprite.color;
                blinkColor.a = (i * 50f) / 250f;
                blinkSprite.color = blinkColor;
                yield return new WaitForSeconds(0.1f);
            }

            for (int i = 5; i >= 0; i--)
            {
                blinkColor = blinkSprite.color;
                blinkColor.a = (i * 50f) / 250f;
                blinkSprite.color = blinkColor;
                yield return new WaitForSeconds(0.1f);
            }

            // A turkey hint ends at full alpha and is hidden again unless the piece is colored; a
            // cat hint stays active at alpha 0.
            if (functionalityType == HelperFunctionality.Turkey)
            {
                blinkColor.a = 1f;
                blinkSprite.color = blinkColor;
                if (!this.gameObject.GetComponent<ColoringTurkey>().colored) inRightPlace.SetActive(false);
            }
            isBlinking = false;
        }
        bool checkBlinking()
        {
            if (functionalityType == HelperFunctionality.Cat)
            {
                if (
                    this.gameObject.GetComponent<DragScriptInCat>().wrongCounter >= 2
                    && !this.gameObject.GetComponent<DragScriptInCat>().locked && !isBlinking
                    ) return true;
                else return false;
            }
            else if (functionalityType == HelperFunctionality.Turkey)
            {
                if (
                    !this.gameObject.GetComponent<ColoringTurkey>().colored
                    && myTurkeyManager.toHelpObject != null
                    && myTurkeyManager.enableHelpUser
                    && myTurkeyManager.toHelpObject.name == this.gameObject.name
                    )
                    return true;
                else return false;
            }
            return false;
        }
    }
}
