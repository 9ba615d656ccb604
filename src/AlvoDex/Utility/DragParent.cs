/*
 * Base class for the drag scripts. It holds the static partInMove flag, which every subclass
 * shares. It also picks the feedback audio for correct and wrong drops, using decideDialogOrSFX to
 * choose between a short sound effect and a spoken phrase coroutine.
 */
using System;
using UnityEngine;

namespace AlvoDex.Utility
{
    public class DragParent : MonoBehaviour
    {
        public static bool partInMove;
        public void playHurraySound()
        {
            int rand = decideDialogOrSFX();
            if (rand <= 1)
            {
                AudioManager.instance.PlayCorrectSFX();
            }
            else
            {
                StartCoroutine(AudioManager.instance.PlayRandomHurraySound());
            }
        }
        public void playNoNoSound()
        {
            int rand = decideDialogOrSFX();
            if (rand <= 1)
            {
                AudioManager.instance.PlayWrongSFX(); ;
            }
            else
            {
                StartCoroutine(AudioManager.instance.PlayRandomNoNoSound());
            }
        }
        int decideDialogOrSFX()
        {
            int rand;
            if (!AudioManager.instance.getIsDialogPlaying())
            {
                // Range(0, 5) yields 0 to 4, so 0 or 1 (two chances in five) gives the short
                // effect. While dialog is playing rand is 0, which always picks the short effect
                // instead of a phrase.
                rand = UnityEngine.Random.Range(0, 5);
            }
            else
            {
                rand = 0;
            }
            return rand;
        }
    }
}
