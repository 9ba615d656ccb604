/*
 * Runs a three-act goat scene driven by coroutines and curtain animations. Start resets settings,
 * starts the background music and runs Act1Helper, which plays two dialogs and shows the act 2
 * button. Act2 or resetAct2 swaps to the act 2 view, repositions two trees and plays instructions.
 * Update then counts fruits whose DragScriptInGoat has become locked. When all are counted,
 * Act3Helper returns to the act 1 view with baskets and apples shown, lets the goat eat, and
 * finally shows the navigation buttons. The curtain animator, the goat's GoatController and the
 * counters are shared by these coroutines.
 */
using AlvoDex.Utility;
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections.Generic;

namespace AlvoDex.AnimalFarm.Game
{
    [DisallowMultipleComponent]
    public class GoatManager : ManagersParent
    {
        /// <summary>
        /// Seconds Act1Helper waits after triggering the curtain "Open" animation before the first
        /// dialog starts.
        /// </summary>
        public const float START_WAIT = 1.5f;

        [Header("Home Scene Name")]
        public string homeSceneName = "2-2- AnimalFarm";


        #region SingleTonMaintaining

        // Static singleton instance
        private static GoatManager instance;

        // Static singleton property
        public static GoatManager Instance
        {
            // Awake sets the instance with no duplicate check, so the last GoatManager to wake is
            // the one returned, and it is null before any Awake has run.
            get
            {
                return instance;
            }
        }

        #endregion

        [Header("UI Objects")]
        public GameObject act1;
        public GameObject act2;

        public Button act2Button;
        public Button nextAnimalButton;
        public Button prevSceneButton;

        [Header("Game Object Refrences")]
        public GameObject[] baskets;
        public GameObject goat;

        [Header("Fruits")]

        public GameObject[] fruits;
        /// <summary>
        /// Shown again in Act3Helper, then hidden one at a time by eatApples while the goat eats.
        /// </summary>
        public GameObject[] applesToEat;
        /// <summary>
        /// SetApplesPosition reads indices 0 and 2, so this array needs at least three entries.
        /// </summary>
        public GameObject[] trees;


        [Header("Sound Clips")]
        public AudioClip dlg_enterance;
        public AudioClip dlg_pleaseHelp;
        public AudioClip dlg_EnterTrees;
        public AudioClip dlg_GetFruits;
        public AudioClip dlg_Hurray;
        public AudioClip dlg_GiveFruits;
        public AudioClip dlg_HowHungary;
        public AudioClip dlg_AgainFruit;
        public AudioClip goatSound;

        [Header("Between Curtains")]
        public GameObject curtains;

        [Header("Music")]
        public AudioClip mainMusic;

        //Counter
        private int fruitCount;

        /// <summary>
        /// Set by Update once every fruit is counted and cleared in the same frame after Act3Helper
        /// is started, so act 3 starts only once per completion.
        /// </summary>
        private bool act2Completed = false;

        /// <summary>
        /// Filled only in resetAct2, from every DragScriptInGoat in the scene, so each one can be
        /// returned to its start.
        /// </summary>
        List<DragScriptInGoat> drags = new List<DragScriptInGoat>();
        #region Unity callbacks
        /// <summary>
        /// Puts the scene in its act 1 state before Start: only act1 is visible, and the act 2
        /// button, the navigation buttons and the baskets are hidden until the coroutines show
        /// them.
        /// </summary>
        void Awake()
        {
            instance = this;

            if (act1 != null) { act1.SetActive(true); }

            if (act2 != null) { act2.SetActive(false); }

            if (act2Button != null) { act2Button.gameObject.SetActive(false); }
            if (nextAnimalButton != null) { nextAnimalButton.gameObject.SetActive(false); }
            if (prevSceneButton != null) { prevSceneButton.gameObject.SetActive(false); }


            if (baskets != null)
            {
                foreach (GameObject basket in baskets)
                {
                    basket.SetActive(false);
                }
            }

            // Stores the act 2 button's world position in the inherited nextSceneBtnPositoin
            // field; this line does not check act2Button for null.
            nextSceneBtnPositoin = act2Button.gameObject.transform.position;
        }


        // Use this for initialization
        void Start()
        {

            // Settings are reset on entry and again in Act3Helper, before the goat eats.
            SettingScript.Instance.Reset();

            //Playing background music
            if (!AudioManager.instance.mute && mainMusic != null)
            {
                AudioManager.instance.resetAllAudio(resetBackground: true);
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }

            // Start leaves the opening sequence to Act1Helper, so the curtains and dialogs are
            // timed with yields and do not block the frame.
            StartCoroutine(Act1Helper());


        }
        #endregion

        IEnumerator Act1Helper()
        {
            curtains.GetComponent<Animator>().SetTrigger("Open");

            yield return new WaitForSeconds(START_WAIT);

            //Entrance Dialog 
            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_enterance));


            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_pleaseHelp));


            //Showing Go to Act2 Button 
            act2Button.gameObject.SetActive(true);
            // Time.time is recorded in the inherited sceneStart when the act 2 button appears, and
            // again in Act3Helper when the navigation buttons appear.
            sceneStart = Time.time;


        }


        public void Act2()
        {
            StartCoroutine(Act2Helper());
        }

        /// <summary>
        /// Replays act 2 from a finished state by running Act2Helper with inReset, which hides the
        /// back button, clears act2Completed and resets every DragScriptInGoat.
        /// </summary>
        public void resetAct2()
        {
            StartCoroutine(Act2Helper(inReset: true));
        }
        /// <summary>
        /// Order matters: the curtains close and the code waits one second before the acts are
        /// swapped, so the swap happens out of view. The view opens again only after
        /// SetApplesPosition and a further half second.
        /// </summary>
        IEnumerator Act2Helper(bool inReset = false)
        {

            DisableNextSceneHelp();
            //curtains Close
            curtains.GetComponent<Animator>().SetTrigger("Close");
            yield return new WaitForSeconds(1.0f);

            act1.SetActive(false);
            act2.SetActive(true);

            AudioManager.instance.resetAllAudio(resetBackground: false);
            if (inReset)
            {
                prevSceneButton.gameObject.SetActive(false);
                act2Completed = false;
                // The list is appended to on each call rather than cleared first.
                drags.AddRange(FindObjectsOfType<DragScriptInGoat>());
                foreach (DragScriptInGoat drag in drags)
                {
                    drag.resetDragAndPositions();
                }
            }

            SetApplesPosition();

            yield return new WaitForSeconds(.5f);

            //curtains Open
            curtains.GetComponent<Animator>().SetTrigger("Open");


            //Entrance Dialog 
            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_EnterTrees));


            //Pleace Help Dialog 
            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_GetFruits));

            // Goat input is enabled only after both instruction dialogs have finished playing.
            goat.GetComponent<GoatController>().EnableAnimationPlaying();
        }
        /// <summary>
        /// Picks fixed local x positions for trees[0] and trees[2] from the screen's
        /// width-to-height ratio and keeps their y and z. For example, 1920x1080 gives about 1.78
        /// and uses -5.65 and 6.93, 2340x1080 gives about 2.17 and uses -6.96 and 8.2, and 1024x768
        /// gives about 1.33 and uses -5.73 and 7.15.
        /// </summary>
        void SetApplesPosition()
        {
            float ratio = (float)Screen.width / Screen.height;
            Transform leftTree = trees[0].transform;
            Transform rightTree = trees[2].transform;

            float leftX = leftTree.localPosition.x;
            float rightX = rightTree.localPosition.x;

            // The exact value 2 is tested before the ranges. The remaining branches cover
            // everything below 2, so the trees' current x values are kept only when the ratio is
            // not a number.
            if (ratio == 2f)
            {
                leftX = -6.5f;
                rightX = 8f;
            }
            else if (ratio > 2f)
            {
                leftX = -6.96f;
                rightX = 8.2f;
            }
            else if (ratio < 1.4)
            {
                leftX = -5.73f;
                rightX = 7.15f;
            }
            else if (ratio <= 1.6 && ratio >= 1.4)
            {
                leftX = -5.62f;
                rightX = 7.0f;
            }
            else if (ratio > 1.6 && ratio < 2f)
            {
                leftX = -5.65f;
                rightX = 6.93f;
            }

            leftTree.localPosition = new Vector3(leftX, leftTree.localPosition.y, leftTree.localPosition.z);
            rightTree.localPosition = new Vector3(rightX, rightTree.localPosition.y, rightTree.localPosition.z);

        }
        // Update is called once per frame
        void Update()
        {

            // hasCounted makes each locked fruit add to fruitCount once, even though this loop
            // runs every frame.
            foreach (GameObject fruit in fruits)
            {
                DragScriptInGoat script = fruit.GetComponent<DragScriptInGoat>();
                if (script.locked && !script.hasCounted)
                {
                    fruitCount++;
                    script.hasCounted = true;

                }
            }

            // With three fruits, the third lock brings the count to 3 and act 2 completes. With an
            // empty fruits array, 0 equals 0 on every frame.
            if (fruitCount == fruits.Length)
            {
                act2Completed = true;
                fruitCount = 0;
            }

            if (act2Completed)
            {
                StartCoroutine(Act3Helper());
                act2Completed = false;
            }

            //NextSceneHelpEnabler
            CheckForNextSceneHelp();
        }

        /// <summary>
        /// Ends act 2: after two dialogs the curtains close. The act 1 view is restored behind them
        /// with the baskets and apples shown and the act 2 and next buttons hidden, then the
        /// curtains reopen on the goat eating. Dialogs, the goat sound and the navigation buttons
        /// follow.
        /// </summary>
        IEnumerator Act3Helper()
        {
            AudioManager.instance.resetAllAudio(resetBackground: false);

            yield return new WaitForSeconds(1.0f);

            //Entrance Dialog 
            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_Hurray));


            //Delevered Dialog 
            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_GiveFruits));
            yield return new WaitForSeconds(2.0f);


            //curtains Close
            curtains.GetComponent<Animator>().SetTrigger("Close");
            yield return new WaitForSeconds(1.0f);

            act2.SetActive(false);
            nextAnimalButton.gameObject.SetActive(false);

            act1.SetActive(true);

            if (baskets != null)
            {
                foreach (GameObject basket in baskets)
                {
                    basket.SetActive(true);
                }
            }
            act2Button.gameObject.SetActive(false);

            setApplesActive();

            yield return new WaitForSeconds(.5f);

            SettingScript.Instance.Reset();

            //curtains Open
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // The "Eat" trigger fires as the curtains open, and apple hiding begins one second
            // later so the two line up.
            goat.GetComponent<Animator>().SetTrigger("Eat");

            yield return new WaitForSeconds(1f);

            // Started without waiting on it, so the hungry dialog plays while the apples are still
            // disappearing.
            gaotEatingProcedure();

            //How know Dialog 
            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_HowHungary));

            yield return new WaitForSeconds(2f);

            if (goatSound != null)
            {
                AudioManager.instance.PlaySFXClip(goatSound);
            }

            yield return new WaitForSeconds(3f);

            yield return StartCoroutine(AudioManager.instance.playDialog(dlg_AgainFruit));


            // Both navigation buttons appear only after the last dialog has finished.
            nextAnimalButton.gameObject.SetActive(true);
            prevSceneButton.gameObject.SetActive(true);
            sceneStart = Time.time;

        }

        /// <summary>
        /// Does nothing when homeSceneName is null or empty.
        /// </summary>
        public void LoadHomeScene()
        {
            if (!string.IsNullOrEmpty(homeSceneName))
            {
                SceneManager.LoadScene(homeSceneName);
            }
        }

        /// <summary>
        /// Only an exact empty string is replaced by the default scene name. All audio, including
        /// the background music, is reset before loading.
        /// </summary>
        public void nextAnimalDo(string sceneName)
        {
            if (sceneName == "")
            {
                sceneName = "2-2- AnimalFarm";
            }

            AudioManager.instance.resetAllAudio(resetBackground: true);
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// Runs apple hiding and the goat input lock in parallel.
        /// </summary>
        void gaotEatingProcedure()
        {
            StartCoroutine(eatApples());
            StartCoroutine(disableClickInEating());
        }

        /// <summary>
        /// Hides one apple every 0.7 seconds, so four apples are all gone 2.8 seconds after the
        /// start.
        /// </summary>
        IEnumerator eatApples()
        {
            for (int i = 0; i < applesToEat.Length; i++)
            {
                yield return new WaitForSeconds(0.7f);
                applesToEat[i].SetActive(false);
            }
        }


        void setApplesActive()
        {
            for (int i = 0; i < applesToEat.Length; i++)
            {
                applesToEat[i].SetActive(true);
            }
        }

        /// <summary>
        /// Blocks goat interaction for 3.25 seconds through the same GoatController flag that
        /// Act2Helper enables at the end of act 2.
        /// </summary>
        IEnumerator disableClickInEating()
        {
            goat.GetComponent<GoatController>().isAnimationPlaying = true;
            yield return new WaitForSeconds(3.25f);
            goat.GetComponent<GoatController>().isAnimationPlaying = false;
        }
    }
}
