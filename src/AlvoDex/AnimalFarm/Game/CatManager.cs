/*
 * Runs a three-act cat scene. Act1 plays an opening dialogue and shows a button; Act2 and Act3
 * switch behind the curtains to a drag stage; finishing each stage returns to the act1 view with
 * the cat in a new pose. During a stage, Update reveals the yarn pieces (then the mouse pieces)
 * one at a time, each only after the previous one is locked and counted, and tracks the newest as
 * activePart. A separate counting pass marks each locked piece counted once, and reaching the
 * array length starts that stage's completion coroutine. Help timing comes from tryStartTime,
 * which UpdateActivePart sets once per piece and CheckForHelpingSystem compares with the inherited
 * startHelpTime.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AlvoDex.Utility;
using System.Collections;

namespace AlvoDex.AnimalFarm.Game
{
    [DisallowMultipleComponent]
    public class CatManager : ManagersParent
    {
        /// <summary>
        /// Seconds to wait after Start before the first dialogue plays.
        /// </summary>
        public const float START_WAIT = 1.5f;
        /// <summary>
        /// Index of the current piece in the combined numbering used by UpdateActivePart: 0–2 are
        /// yarn and 3–9 are mouse; it is -1 before any stage begins.
        /// </summary>
        [HideInInspector]
        public int activePartIndex = -1;

        [Header("UI Objects")]
        public GameObject act1;
        public GameObject act2;
        public Button act2Button;
        public Button act3Button;
        public Button nextAnimalButton;

        [Header("Game Object Refrences")]
        public GameObject[] yarn;
        public GameObject catYarn;
        public GameObject completeYarn;
        public GameObject[] mouse;
        public GameObject catMouse;
        public GameObject completeMouse;
        [Space(0.5f)]
        public GameObject cat1;
        public GameObject cat2;
        [HideInInspector]
        public GameObject activePart;
        /// <summary>
        /// Time the current piece first became active; it is -1 after a stage ends.
        /// </summary>
        [HideInInspector]
        private float tryStartTime;
        /// <summary>
        /// Start positions of the pieces in the same combined numbering: yarn at 0–2 and mouse from
        /// 3 onward.
        /// </summary>
        [HideInInspector]
        public Vector3[] firstPositions;
        /// <summary>
        /// Recomputed every frame by CheckForHelpingSystem; it is true only while the active piece
        /// has stayed unlocked for startHelpTime seconds.
        /// </summary>
        [HideInInspector]
        public bool enableHelpUser;
        /// <summary>
        /// One flag per combined piece index, so tryStartTime is set only the first time a piece
        /// becomes active.
        /// </summary>
        private bool[] startSet;

        [Header("Sound Clips")]
        public AudioClip firstDialogue;
        public AudioClip secondDialogue;
        public AudioClip thirdDialogue;
        public AudioClip fourthDialogue;
        public AudioClip fifthDialogue;

        [Header("Between Curtains")]
        public GameObject curtains;

        [Header("Home Scene Name")]
        public string homeSceneName = "2-2- AnimalFarm";

        [Header("Music")]
        public AudioClip mainMusic;

        /// <summary>
        /// Number of yarn pieces counted so far; it is reset to 0 once it reaches yarn.Length.
        /// </summary>
        private int yarnCount = 0;
        private int mouseCount = 0;

        /// <summary>
        /// Set by the act coroutines once their dialogue ends; while a flag is true, Update runs
        /// the reveal cascade for that stage.
        /// </summary>
        private bool act2Begin = false;
        /// <summary>
        /// Completion flags are set and cleared within the same Update, so each completion
        /// coroutine starts once.
        /// </summary>
        private bool act2Complete = false;
        private bool act3Begin = false;
        private bool act3Complete = false;

        private void Awake()
        {
            if (act1 != null)
                act1.SetActive(true);
            if (act2 != null)
                act2.SetActive(false);
            // The finished mouse stays hidden until the yarn stage ends.
            completeMouse.SetActive(false);
            activePart = null;
            tryStartTime = Time.time;
            // make startSet false for all of them
            startSet = new bool[10];
            for (var i = 0; i < startSet.Length; i++)
            {
                startSet[i] = false;
            }
            // Stores the next-animal button's starting position in the field inherited from
            // ManagersParent.
            nextSceneBtnPositoin = nextAnimalButton.gameObject.transform.position;
        }

        // Use this for initialization
        void Start()
        {
            // assign the firstPositions
            firstPositions = new Vector3[10];
            // Pieces start hidden and are revealed one by one in Update; yarn positions go to
            // their own index.
            for (var i = 0; i < yarn.Length; i++)
            {
                yarn[i].SetActive(false);
                firstPositions[i] = yarn[i].transform.position;
            }
            for (var i = 0; i < mouse.Length; i++)
            {
                mouse[i].SetActive(false);
                // Mouse positions are offset by 3 to match UpdateActivePart's mapping, so mouse[0]
                // goes to slot 3; the 10 slots fit three yarn pieces and up to seven mice.
                firstPositions[i + 3] = mouse[i].transform.position;
            }
            SettingScript.Instance.Reset();

            // Play background music
            if (!AudioManager.instance.mute && mainMusic != null)
            {
                AudioManager.instance.resetAllAudio(true);
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }
            act2.SetActive(false);
            act2Button.gameObject.SetActive(false);
            act3Button.gameObject.SetActive(false);
            cat1.SetActive(true);
            cat2.SetActive(false);
            nextAnimalButton.gameObject.SetActive(false);
            // now start the dialogue
            StartCoroutine(StartHelper());
        }

        private IEnumerator StartHelper()
        {
            // wait
            yield return new WaitForSeconds(START_WAIT);
            // play the first scene dialogue
            yield return StartCoroutine(AudioManager.instance.playDialog(firstDialogue));
            // Enable the next act button
            act2Button.gameObject.SetActive(true);
            // Records the time the act2 button appeared in the inherited sceneStart; each later
            // button reveal does the same.
            sceneStart = Time.time;
        }

        /// <summary>
        /// Runs in this order each frame: the reveal cascade for the active stage, once-per-piece
        /// counting, the completion checks, then the two help checks.
        /// </summary>
        private void Update()
        {
            // helps the user next act
            if (act2Begin)
            {
                // Each frame the cascade re-enables yarn[0] and walks down the chain, showing a
                // piece only when the one before it is locked and counted, so the deepest unlocked
                // piece ends up as activePart.
                yarn[0].SetActive(true);
                // active part is yarn[0]
                UpdateActivePart(0);
                // hasCounted is set only by the counting loop further down, so the next piece
                // appears one frame after the previous one locks.
                if (yarn[0].GetComponent<DragScriptInCat>().locked && yarn[0].GetComponent<DragScriptInCat>().hasCounted)
                {
                    yarn[1].SetActive(true);
                    // active part is yarn[1]
                    UpdateActivePart(1);
                    if (yarn[1].GetComponent<DragScriptInCat>().locked && yarn[1].GetComponent<DragScriptInCat>().hasCounted)
                    {
                        yarn[2].SetActive(true);
                        // active part is yarn[2]
                        UpdateActivePart(2);
                        if (yarn[2].GetComponent<DragScriptInCat>().locked && yarn[2].GetComponent<DragScriptInCat>().hasCounted)
                        {
                            // After the last yarn piece locks, the cascade stops and activePart is
                            // cleared so help is no longer offered.
                            act2Begin = false;
                            DisableActivePart();
                        }
                    }
                }
            }
            // helps the user next act
            if (act3Begin)
            {
                // The same cascade for the seven mouse pieces, using combined indexes 3–9.
                mouse[0].SetActive(true);
                // active part is mouse[0]
                UpdateActivePart(3);
                if (mouse[0].GetComponent<DragScriptInCat>().locked && mouse[0].GetComponent<DragScriptInCat>().hasCounted)
                {
                    mouse[1].SetActive(true);
                    // active part is mouse[1]
                    UpdateActivePart(4);
                    if (mouse[1].GetComponent<DragScriptInCat>().locked && mouse[1].GetComponent<DragScriptInCat>().hasCounted)
                    {
                        mouse[2].SetActive(true);
                        // active part is mouse[2]
                        UpdateActivePart(5);
                        if (mouse[2].GetComponent<DragScriptInCat>().locked && mouse[2].GetComponent<DragScriptInCat>().hasCounted)
                        {
                            mouse[3].SetActive(true);
                            // active part is mouse[3]
                            UpdateActivePart(6);
                            if (mouse[3].GetComponent<DragScriptInCat>().locked && mouse[3].GetComponent<DragScriptInCat>().hasCounted)
                            {
                                mouse[4].SetActive(true);
                                // active part is mouse[4]
                                UpdateActivePart(7);
                                if (mouse[4].GetComponent<DragScriptInCat>().locked && mouse[4].GetComponent<DragScriptInCat>().hasCounted)
                                {
                                    mouse[5].SetActive(true);
                                    // active part is mouse[5]
                                    UpdateActivePart(8);
                                    if (mouse[5].GetComponent<DragScriptInCat>().locked && mouse[5].GetComponent<DragScriptInCat>().hasCounted)
                                    {
                                        mouse[6].SetActive(true);
                                        // active part is mouse[6]
                                        UpdateActivePart(9);
                                        if (mouse[6].GetComponent<DragScriptInCat>().locked && mouse[6].GetComponent<DragScriptInCat>().hasCounted)
                                        {
                                            // After the last mouse piece locks, the cascade stops
                                            // and help turns off.
                                            act3Begin = false;
                                            DisableActivePart();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //count for yarn
            foreach (GameObject yarnPiece in yarn)
            {
                // A locked piece adds to the count once, and hasCounted keeps it from adding
                // again; with three yarn pieces, the third lock makes yarnCount 3 and ends the
                // stage.
                DragScriptInCat yarnDrag = yarnPiece.GetComponent<DragScriptInCat>();
                if (yarnDrag.locked && !yarnDrag.hasCounted)
                {
                    yarnCount++;
                    yarnDrag.hasCounted = true;
                }
            }
            if (yarnCount == yarn.Length)
            {
                // Resetting makes the completion fire only once; the pieces stay counted, so the
                // count cannot rise again.
                yarnCount = 0;
                act2Complete = true;
            }
            // if act2 complete is true begin the playingwithYarn scene changes
            if (act2Complete)
            {
                // Starts the return to the act1 view; the flag is cleared in the same frame so the
                // coroutine starts once.
                StartCoroutine(PlayingWithYarn());
                act2Complete = false;
            }

            //count for mouse
            foreach (GameObject mousePiece in mouse)
            {
                DragScriptInCat mouseDrag = mousePiece.GetComponent<DragScriptInCat>();
                if (mouseDrag.locked && !mouseDrag.hasCounted)
                {
                    mouseCount++;
                    mouseDrag.hasCounted = true;
                }
            }
            // The same completion rule for the mouse stage, which leads to the final coroutine.
            if (mouseCount == mouse.Length)
            {
                mouseCount = 0;
                act3Complete = true;
            }
            if (act3Complete)
            {
                StartCoroutine(PlayingWithMouse());
                act3Complete = false;
            }

            // user is slow and needs help
            CheckForHelpingSystem();
            CheckForNextSceneHelp();
        }

        /// <summary>
        /// Sets enableHelpUser to true when there is an active piece, at least startHelpTime
        /// seconds have passed since it first became active, and it is still unlocked; otherwise
        /// sets it to false. For example, with startHelpTime 10, a piece activated at 4 s gets help
        /// from 14 s on.
        /// </summary>
        void CheckForHelpingSystem()
        {
            if (activePart != null && Time.time - tryStartTime >= startHelpTime && !activePart.GetComponent<DragScriptInCat>().locked)
            {
                print("Help Enabled");
                enableHelpUser = true;
                return;
            }
            else
            {
                enableHelpUser = false;
            }
        }

        /// <summary>
        /// Called from the act2 button; the transition runs as a coroutine.
        /// </summary>
        public void Act2()
        {
            StartCoroutine(Act2Helper());
        }

        /// <summary>
        /// Maps the combined index to a piece: 0–2 pick yarn[counter] and larger values pick
        /// mouse[counter - 3], so 5 gives mouse[2]. Update calls this every frame, so startSet
        /// keeps tryStartTime at the first activation; resetting it every frame would keep help
        /// from ever turning on.
        /// </summary>
        void UpdateActivePart(int counter)
        {
            if (counter <= 2)
            {
                activePart = yarn[counter];
            }
            else
            {
                activePart = mouse[counter - 3];
            }
            if (!startSet[counter])
            {
                tryStartTime = Time.time;
                startSet[counter] = true;
            }
            activePartIndex = counter;
        }

        /// <summary>
        /// Clearing activePart makes CheckForHelpingSystem turn help off; a tryStartTime of -1
        /// means no piece is being timed.
        /// </summary>
        void DisableActivePart()
        {
            activePart = null;
            tryStartTime = -1;
        }

        /// <summary>
        /// Swaps act1 for act2 while the curtains are closed, waits for the second dialogue, then
        /// sets act2Begin so Update starts revealing yarn pieces; the waits give the curtain
        /// animations time to play.
        /// </summary>
        IEnumerator Act2Helper()
        {
            DisableNextSceneHelp();
            // play curtains close animation
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // wait a sec
            yield return new WaitForSeconds(1);
            // disable the act1
            act1.SetActive(false);
            // enable the act 2
            act2.SetActive(true);
            // disable background music and SFX
            AudioManager.instance.resetAllAudio(false);
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // play curtains open animation
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // now play the second act dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(secondDialogue));
            // now act2 hasbegin
            act2Begin = true;
        }

        /// <summary>
        /// Started from Update once every yarn piece is counted. Behind the curtains it returns to
        /// the act1 view, swaps cat1 for cat2 holding the yarn, shows completeMouse and hides
        /// completeYarn, then plays the third dialogue and shows the act3 button.
        /// </summary>
        IEnumerator PlayingWithYarn()
        {
            // disable act2 button
            act2Button.gameObject.SetActive(false);
            // catMouse is hidden so only the yarn pose shows.
            catMouse.SetActive(false);
            // play curtains close animation
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // wait a sec
            yield return new WaitForSeconds(1);
            // disable the act2
            act2.SetActive(false);
            // enable the act1
            act1.SetActive(true);
            // disable background music and SFX
            AudioManager.instance.resetAllAudio(false);
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // disable stuff for next act
            completeYarn.SetActive(false);
            completeMouse.SetActive(true);
            cat1.SetActive(false);
            cat2.SetActive(true);
            catYarn.SetActive(true);
            // play curtains open animation
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // now play the first scene dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(thirdDialogue));
            // Enable the next act button
            act3Button.gameObject.SetActive(true);
            sceneStart = Time.time;
        }

        /// <summary>
        /// Final transition after the mouse stage: it shows cat2 with the mouse instead of the
        /// yarn, plays the fifth dialogue, then shows the next-animal button.
        /// </summary>
        IEnumerator PlayingWithMouse()
        {
            // disable act3 button
            act3Button.gameObject.SetActive(false);
            nextAnimalButton.gameObject.SetActive(false);
            // play curtains close animation
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // wait a sec
            yield return new WaitForSeconds(1);
            // disable the act2
            act2.SetActive(false);
            // enable the act1
            act1.SetActive(true);
            // disable background music and SFX
            AudioManager.instance.resetAllAudio(false);
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // disable stuff for next act
            completeYarn.SetActive(false);
            completeMouse.SetActive(false);
            cat2.SetActive(true);
            catYarn.SetActive(false);
            catMouse.SetActive(true);
            // OnMouseDown is called directly as a method here, not triggered by a click.
            cat2.GetComponent<CatController>().OnMouseDown();
            // play curtains open animation
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // now play the first scene dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(fifthDialogue));
            // Keeps a minimum delay before the button appears. With no clip it waits 5 s; a clip
            // of 5 s or less waits the rest, so a 3.2 s clip waits 1.8 s more; a longer clip adds
            // no wait.
            if (fifthDialogue == null)
            {
                yield return new WaitForSeconds(5);
            }
            else if (fifthDialogue.length <= 5f)
            {
                yield return new WaitForSeconds(5 - fifthDialogue.length);
            }
            // Enable the next act button
            nextAnimalButton.gameObject.SetActive(true);
            sceneStart = Time.time;
        }

        // Next act button
        public void nextAnimalDo(string sceneName)
        {
            StartCoroutine(goNextAnimal(sceneName));
        }

        /// <summary>
        /// Closes the curtains and waits 1 s so the close animation plays before the new scene
        /// loads; audio is reset with true before loading.
        /// </summary>
        public IEnumerator goNextAnimal(string sceneName)
        {
            curtains.GetComponent<Animator>().SetTrigger("Close");
            yield return new WaitForSeconds(1);
            AudioManager.instance.resetAllAudio(true);
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// Called from the act3 button.
        /// </summary>
        public void Act3()
        {
            StartCoroutine(Act3Helper());
        }

        /// <summary>
        /// Mirrors Act2Helper, but plays the fourth dialogue and sets act3Begin so the mouse
        /// cascade starts.
        /// </summary>
        IEnumerator Act3Helper()
        {
            DisableNextSceneHelp();
            // play curtains close animation
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // wait a sec
            yield return new WaitForSeconds(1);
            // disable the act1
            act1.SetActive(false);
            // enable the act 2
            act2.SetActive(true);
            // disable background music and SFX
            AudioManager.instance.resetAllAudio(false);
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // play curtains open animation
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // wait half a sec
            yield return new WaitForSeconds(0.5f);
            // now play the fourth dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(fourthDialogue));
            // now act3 has begun
            act3Begin = true;
        }

        public void LoadHomeScene()
        {
            // An empty name leaves the current scene in place.
            if (!string.IsNullOrEmpty(homeSceneName))
            {
                SceneManager.LoadScene(homeSceneName);
            }
        }
    }
}
