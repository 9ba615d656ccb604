/*
 * Plays out bites of an ice cream: each click hides the visible frame and shows the next, and the
 * last frame stays visible. The first click and the click before the last frame disable clicking
 * while a dialogue plays. After the second dialogue only the last frame is clickable, and its
 * TruckDrag is enabled so it can be dragged.
 */
using System.Collections;
using UnityEngine;

namespace AlvoDex.TruckPuzzles
{
    [DisallowMultipleComponent]
    public class IcecreamBites : MonoBehaviour
    {
        public GameObject[] frames;
        public AudioClip clip;
        public AudioClip[] dialogues;
        private void Awake()
        {
            resetIcecreamBites();
        }
        /// <summary>
        /// The last frame can be neither clicked nor dragged until dialogue 1 finishes.
        /// </summary>
        void Start()
        {
            frames[frames.Length - 1].GetComponent<Collider2D>().enabled = false;
            frames[frames.Length - 1].GetComponent<Utility.TruckDrag>().enabled = false;
        }
        void OnMouseDown()
        {

            for (int i = 0; i < frames.Length; i++)
            {
                if (frames[i].activeSelf == true)
                {
                    Utility.AudioManager.instance.PlaySFXClip(clip, false);
                    // The first bite blocks clicks until dialogue 0 ends, then both colliders come
                    // back.
                    if (i == 0)
                    {
                        UpdateColliders(false, false);
                        StartCoroutine(playDialogUpdateColliders(0));
                    }
                    // This click reveals the last frame, so the ice cream stops taking clicks.
                    if (i == frames.Length - 2)
                    {
                        UpdateColliders(false, false);
                        StartCoroutine(playDialogUpdateColliders(1));
                    }
                    if(i != frames.Length - 1)
                    {
                        frames[i].SetActive(false);
                    }
                    if(i >= frames.Length - 1)
                    {
                        break;
                    }
                    frames[i + 1].SetActive(true);
                    break;
                }
            }
        }
        IEnumerator playDialogUpdateColliders(int index)
        {
            yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[index]));
            if (index == 0)
            {
                UpdateColliders(true, true);
            }
            if (index == 1)
            {
                UpdateColliders(false, true);
                frames[frames.Length - 1].GetComponent<Utility.TruckDrag>().enabled = true;
            }
        }
        /// <summary>
        /// Toggles the ice cream's own collider and the last frame's collider.
        /// </summary>
        void UpdateColliders(bool isActiveIcecream, bool isActiveLastFrame)
        {
            gameObject.GetComponent<Collider2D>().enabled = isActiveIcecream;
            frames[frames.Length - 1].GetComponent<Collider2D>().enabled = isActiveLastFrame;
        }
        /// <summary>
        /// Public, so the sequence can restart from frame 0 with the last frame's drag reset and
        /// disabled.
        /// </summary>
        public void resetIcecreamBites()
        {
            frames[0].SetActive(true);
            for (int i = 1; i < frames.Length; i++)
            {
                frames[i].SetActive(false);
            }
            frames[frames.Length - 1].GetComponent<Utility.TruckDrag>().resetOnStart();
            frames[frames.Length - 1].GetComponent<Utility.TruckDrag>().enabled = false;
        }
    }
}
