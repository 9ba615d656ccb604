/*
 * Sets up a scene whose first visit plays an intro, while later visits go straight to free play.
 * Start begins the background music unless muted. On a first visit it resets counters, locks the
 * swipe controls, sun and buttons, and plays three dialogue lines, while FixedUpdate glides
 * termsContainer to finishTransform and then unlocks everything. On later visits it enables the
 * controls and plays a rabbit prompt once while the rabbit is still unfound. LoadHomeScene marks
 * the next entry as a first visit.
 */
using System.Collections;
using AlvoDex.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class TermsManager : MonoBehaviour
    {
        [HeaderAttribute("Sound Settings")]
        public AudioClip mainMusic;
        public AudioClip[] dialogue1;
        public AudioClip[] dialogue2;
        public AudioClip[] dialogue3;
        public GameObject rabbit;
        public AudioClip didYouFindRabbit;
        public AudioClip[] findRabbit;
        [HeaderAttribute("Game Settings")]
        public GameObject termsContainer;
        public Button[] termsButtons;
        public GameObject sun;
        public Vector3 finishTransform;
        private float timer;
        private bool moveCamera;
        void Start()
        {
            if(!AudioManager.instance.mute)
            {
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }
            if(GameManager.Instance.isFirstTime)
            {
                GameManager.Instance.firstTimeDoorInt = 0;
                GameManager.Instance.findRabbitCounter = 0;
                // moveCamera hands the rest of the intro to FixedUpdate; the controls stay locked
                // until the container arrives.
                moveCamera = true;
                termsContainer.GetComponent<WordMove>().enabled = false;
                termsContainer.GetComponent<WorldTouch>().enabled = false;
                sun.SetActive(false);
                foreach(Button btn in termsButtons)
                {
                    btn.interactable = false;
                }
                StartCoroutine(PlayDialogues());
            }
            else
            {
                termsContainer.GetComponent<WordMove>().enabled = true;
                termsContainer.GetComponent<WorldTouch>().enabled = true;
                if (GameManager.Instance.findRabbitCounter == 0 && rabbit.GetComponent<RabitScript>().hasBeenFound == false)
                {
                    StartCoroutine(PlayRabbit());
                    // The counter keeps the prompt to one play; only the first-visit branch resets
                    // it to 0.
                    GameManager.Instance.findRabbitCounter++;
                }
            }

        }

        IEnumerator PlayDialogues()
        {
            // Each array must hold at least one clip; one is picked at random from each.
            int index = Random.Range(0, dialogue1.Length);
            int index2 = Random.Range(0, dialogue2.Length);
            int index3 = Random.Range(0, dialogue3.Length);
            AudioClip clip = dialogue1[index];
            AudioClip clip2 = dialogue2[index2];
            AudioClip clip3 = dialogue3[index3];
            AudioManager.instance.DialogueSource().PlayOneShot(clip);
            // Waiting for each clip's length keeps the three lines from overlapping.
            yield return new WaitForSeconds(clip.length);
            AudioManager.instance.DialogueSource().PlayOneShot(clip2);
            yield return new WaitForSeconds(clip2.length);
            AudioManager.instance.DialogueSource().PlayOneShot(clip3);
            yield return new WaitForSeconds(clip3.length);
        }
        IEnumerator PlayRabbit()
        {
            int index = Random.Range(0, findRabbit.Length);
            AudioClip clip = findRabbit[index];
            AudioManager.instance.DialogueSource().PlayOneShot(didYouFindRabbit);
            // The follow-up starts 4 s after the question ends; a 3 s question puts it at 7 s.
            yield return new WaitForSeconds(didYouFindRabbit.length + 4f);
            AudioManager.instance.DialogueSource().PlayOneShot(clip);
        }
        void FixedUpdate()
        {
            if(moveCamera)
            {
                timer += Time.fixedDeltaTime;
                // The blend factor is timer/20, so with a 0.02 s fixed step it is 0.05 after one
                // second and reaches 1 after 20 s, when Lerp lands on finishTransform exactly.
                termsContainer.transform.position = Vector3.Lerp(termsContainer.transform.position, finishTransform, timer/ 20f);
                // Vector3 == allows a tiny tolerance, so this can succeed before the factor
                // reaches 1.
                if (termsContainer.transform.position == finishTransform)
                {
                    sun.SetActive(true);
                    foreach(Button btn in termsButtons)
                    {
                        btn.interactable = true;
                    }
                    termsContainer.GetComponent<WordMove>().enabled = true;
                    termsContainer.GetComponent<WorldTouch>().enabled = true;
                    // Swipe targets are computed from this index, so it is zeroed here.
                    WorldTouch.WorldIndex = 0;
                    GameManager.Instance.firstTimeDoorInt ++;
                    moveCamera = false;
                }
            }
        }

        /// <summary>
        /// Method for load home Scene.
        /// </summary>
        public void LoadHomeScene()
        {
            // Setting isFirstTime here makes the next load of this scene replay the intro.
            GameManager.Instance.isFirstTime = true;
            Resources.UnloadUnusedAssets();
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
            SceneManager.LoadScene("1- Home");
        }
    }
}
