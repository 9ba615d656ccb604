using UnityEngine;
using AlvoDex.Utility;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

namespace AlvoDex.AnimalFarm.Game
{
    /// <summary>
    /// Drives the donkey scene: an intro, then grooming with the tools, and reminder dialogues if a
    /// tool goes unused.
    /// </summary>
    [DisallowMultipleComponent]
    public class DonkeyManager : ManagersParent
    {
        private static DonkeyManager instance;

        [Header("UI Objects")]
        public Button actButton;
        public Button nextAnimalButton;

        [Header("Game Object Refrences")]
        public GameObject utils;
        public Animator donkeyAnimator;
        public Animator donkeyLegsAnimator;
        public Animator donkeyEarsAnimator;
        public Button utilityButton;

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
        /// float.MaxValue keeps Time.time minus this value negative, so the reminder timers in
        /// Update stay off until the tools are shown.
        /// </summary>
        public float act2StartTime = float.MaxValue;

        private bool blowerUsed;
        private bool combUsed;
        private List<DragScriptInDonkey> drags = new List<DragScriptInDonkey>();
        private bool dialogIsPlaying;

        public static DonkeyManager Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            // Last Awake wins; there is no duplicate check, so only one DonkeyManager should exist
            // in a scene.
            instance = this;
            if (actButton != null)
            {
                actButton.gameObject.SetActive(false);
            }
            if (nextAnimalButton != null)
            {
                nextAnimalButton.gameObject.SetActive(false);
            }
            // has to be disabled initially
            act2StartTime = float.MaxValue;
            // The tools are enabled briefly because FindObjectsOfType returns only active objects.
            // Without this, drags would miss them.
            if (utils != null)
            {
                utils.SetActive(true);
            }
            drags.AddRange(FindObjectsOfType<DragScriptInDonkey>());
            if (utils != null)
            {
                utils.SetActive(false);
            }
            utilityButton.gameObject.SetActive(false);
            nextSceneBtnPositoin = actButton.gameObject.transform.position;
        }

        void Start()
        {
            SettingScript.Instance.Reset();
            // Play background music
            if (!AudioManager.instance.mute && mainMusic != null)
            {
                AudioManager.instance.resetAllAudio(true);
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }
            StartCoroutine(Act1Helper());
        }

        public void utilityUsed(string name)
        {
            // Names must match exactly: "Wind" marks the blower and "Comb" marks the comb. Other
            // names are ignored.
            if (name == "Wind")
            {
                blowerUsed = true;
            }
            if (name == "Comb")
            {
                combUsed = true;
            }
        }

        void Update()
        {
            // A reminder waits while another dialogue plays rather than being skipped by it.
            dialogIsPlaying = AudioManager.instance.getIsDialogPlaying();
            if (!dialogIsPlaying)
            {
                // Reminders come 20 s (blower) and 30 s (comb) after the tools appear. Each one
                // plays once, because the used flag is set to true even without real use.
                if (!blowerUsed && Time.time - act2StartTime >= 20)
                {
                    StartCoroutine(AudioManager.instance.playDialog(fourthDialogue));
                    blowerUsed = true;
                }
                if (!combUsed && Time.time - act2StartTime >= 30)
                {
                    StartCoroutine(AudioManager.instance.playDialog(thirdDialogue));
                    combUsed = true;
                }
            }
            CheckForNextSceneHelp();
        }

        IEnumerator Act1Helper()
        {
            DisableNextSceneHelp();
            // open the curtains
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // disable the ear and leg animations
            donkeyLegsAnimator.enabled = false;
            donkeyEarsAnimator.enabled = false;
            // play the animations
            donkeyAnimator.SetTrigger("Donkey_Enterance");
            // play the first dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(firstDialogue));
            // wait for the rest of 11 sec
            yield return new WaitForSeconds(11 - firstDialogue.length);
            // play donkey blink animation
            donkeyAnimator.SetTrigger("Donkey_Blink");
            // now play the second dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(secondDialogue));
            //activate utilityButton
            utilityButton.gameObject.SetActive(true);
            sceneStart = Time.time;
        }

        public void utilityBtnAct()
        {
            StartCoroutine(Act1());
        }

        IEnumerator Act1()
        {
            DisableNextSceneHelp();
            // stop playing background music and SFX
            AudioManager.instance.resetAllAudio(false);
            // activate the utils
            utils.SetActive(true);
            // unable the utility button
            utilityButton.gameObject.SetActive(false);
            // start the Act2
            act2StartTime = Time.time;
            // enable the ear and leg animations
            donkeyEarsAnimator.enabled = true;
            donkeyLegsAnimator.enabled = true;
            // wait for 1 sec
            yield return new WaitForSeconds(1);
            // now play the fifth dialog
            yield return StartCoroutine(AudioManager.instance.playDialog(fifthDialogue));
            // wait for 10 sec
            yield return new WaitForSeconds(10);
            //activate the next act button
            actButton.gameObject.SetActive(true);
        }

        // Next act button
        public void Act2()
        {
            StartCoroutine(Act2Helper());
        }

        IEnumerator Act2Helper()
        {
            // enable the leg animations
            donkeyLegsAnimator.enabled = true;
            // deactivate nextAnimalButton
            nextAnimalButton.gameObject.SetActive(false);
            // change the act2StartTime
            act2StartTime = float.MaxValue;
            // close the curtains
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // stop background music and SFX
            AudioManager.instance.resetAllAudio(false);
            // wait a sec
            yield return new WaitForSeconds(1);
            // update utils visibility
            updateUtilsVisibility();
            // disable the actButton
            actButton.gameObject.SetActive(false);
            // wait a sec
            yield return new WaitForSeconds(0.5f);
            // open the curtains
            curtains.GetComponent<Animator>().SetTrigger("Open");
            // play the entrance animation and move the legs
            donkeyAnimator.SetTrigger("Donkey_Enterance");
            donkeyLegsAnimator.SetBool("Move", true);
            // wait for 2 sec
            yield return new WaitForSeconds(2);
            // freeze the leg animation
            donkeyLegsAnimator.SetBool("Move", false);
            // wait for 5 sec
            yield return new WaitForSeconds(5);
            //activate the next act button
            nextAnimalButton.gameObject.SetActive(true);
            sceneStart = Time.time;
        }

        void updateUtilsVisibility()
        {
            // Only tools dropped in their right place stay visible for the final look. hasStarted
            // is cleared so those shown tools begin fresh.
            foreach (DragScriptInDonkey drag in drags)
            {
                if (!drag.itisInRightPlace)
                {
                    drag.gameObject.SetActive(false);
                }
                else
                {
                    drag.gameObject.SetActive(true);
                    drag.hasStarted = false;
                }
            }
        }

        // Next act button
        public void nextAnimalDo(string sceneName)
        {
            StartCoroutine(goNextAnimal(sceneName));
        }

        public IEnumerator goNextAnimal(string sceneName)
        {
            // close curtains
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // wait a sec
            yield return new WaitForSeconds(1);
            //enable background sound and disable SFX
            AudioManager.instance.resetAllAudio(true);
            SceneManager.LoadScene(sceneName);
        }

        public void LoadHomeScene()
        {
            if (!string.IsNullOrEmpty(homeSceneName))
            {
                SceneManager.LoadScene(homeSceneName);
            }
        }
    }
}
