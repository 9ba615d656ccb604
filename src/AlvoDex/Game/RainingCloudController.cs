using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlvoDex.Utility;

namespace AlvoDex.Game
{
    /// <summary>
    /// A tap starts a shower: the drops slide down and to the left for rainTime seconds, then
    /// return to their start, and the flower-growing animation plays for 5 s.
    /// </summary>
    [DisallowMultipleComponent]
    public class RainingCloudController : MonoBehaviour
    {
        public GameObject drops;
        public GameObject growingFlowers;
        public float rainSpeed = 2f;
        private float rainTime = 5f;
        public AudioClip clip;
        AudioSource audioSource;
        private Animator growingAnimator;
        private SpriteRenderer flowers;
        private bool itsRaining;
        private float timeStamp;
        private float defaultX;
        private float defaultY;
        int counter;

        // Start is called before the first frame update
        void Start()
        {
            // The start position of the drops is saved so they can be put back after each shower.
            defaultX = drops.transform.localPosition.x;
            defaultY = drops.transform.localPosition.y;
            growingAnimator = growingFlowers.GetComponent<Animator>();
            flowers = growingFlowers.GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.volume = .25f;
            counter = 0;
            // rainTime becomes 5 / rainSpeed, so the default speed of 2 gives 2.5 s. Movement per
            // second also scales with rainSpeed, so every shower travels 9 units left and 50 down.
            // rainSpeed must not be zero.
            rainTime /= rainSpeed;
        }

        // Update is called once per frame
        void Update()
        {
            if (itsRaining && timeStamp <= rainTime)
            {
                // counter counts the frames of the current shower. The sound plays only on the frame
                // where it becomes 1, and resetting it to 0 lets the next shower play again.
                counter++;
                timeStamp += Time.deltaTime;
                drops.transform.localPosition = new Vector3(drops.transform.localPosition.x - Time.deltaTime * 1.8f * rainSpeed, drops.transform.localPosition.y - Time.deltaTime * 10 * rainSpeed, drops.transform.localPosition.z);
                if (timeStamp > rainTime)
                {
                    counter = 0;
                    if(!AudioManager.instance.mute && clip != null)
                    {
                        audioSource.Stop();
                    }
                    itsRaining = false;
                    timeStamp = 0;
                    drops.transform.localPosition = new Vector3(defaultX, defaultY, drops.transform.localPosition.z);
                    // The coroutine is started by its name as a string, so renaming startGrowing
                    // breaks this call without a compile error. A growth still running from the
                    // last shower is stopped first, so it cannot end the new one midway.
                    StopCoroutine("startGrowing");
                    StartCoroutine("startGrowing");
                }
            }
            if(counter == 1)
            {
                if(!AudioManager.instance.mute && clip != null)
                {
                    audioSource.PlayOneShot(clip);
                }
            }
        }

        private void OnMouseDown()
        {
            // A tap during a shower does not restart it, because timeStamp keeps counting.
            itsRaining = true;
        }

        IEnumerator startGrowing()
        {
            flowers.enabled = true;
            growingAnimator.enabled = true;
            growingAnimator.Play("GrowingAnimation");
            yield return new WaitForSeconds(5);
            // Rebind returns the animator to its default pose so the next Play starts growth from
            // the beginning.
            growingAnimator.Rebind();
            growingAnimator.enabled = false;
            flowers.enabled = false;
        }
    }
}
