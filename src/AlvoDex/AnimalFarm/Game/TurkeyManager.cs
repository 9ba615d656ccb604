/*
 * Runs the turkey colouring scene as three acts behind a curtain. Awake sets the starting UI, and
 * Start caches the colour swatch positions and begins the intro. The Act1 button then plays a rain
 * sequence that chains into Act2, where the child colours the pieces. Each frame, Update counts
 * pieces as their ColoringTurkey reports them coloured and starts Act3 once all are done. It also
 * plays a reminder if the turkey is unfinished 15 seconds after Act2's dialogue, and keeps the
 * help target and help flag current. The colour in use arrives through choosenColor, which the
 * swatches set.
 */
using AlvoDex.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace AlvoDex.AnimalFarm.Game {
    [DisallowMultipleComponent]
    public class TurkeyManager : ManagersParent {

        //Const Values
        public const float START_WAIT = 1.50f;

        /// <summary>
        /// Overwritten in Awake by each new manager, so Instance is the manager of the scene that
        /// loaded last; BrushColors reads it.
        /// </summary>
        private static TurkeyManager instance;

        [Header("Home Scene Name")]
        public string homeSceneName = "2-2- AnimalFarm";

        [Header("UI Objects")]
        public GameObject act1;
        public GameObject act2;
        public GameObject act3;
        public Button act1Button;
        public Button nextAnimalButton;


        [Header("Game Object Refrences")]
        public GameObject turkeyWhole;
        public GameObject turkeyNoColor;
        public GameObject sun;
        public GameObject clouds;
        public ParticleSystem rain;
        public GameObject shadow;

        [Header("Turkey Pieces")]
        public GameObject[] turkyPieces;
        [HideInInspector]
        public int toHelpTurkeyIndex;

        [Header("Sound Clips")]
        public AudioClip firstDialogue;
        public AudioClip secondDialogue;
        public AudioClip thirdDialogue;
        public AudioClip fourthDialogue;
        public AudioClip fifthDialogue;
        public AudioClip SixthDialogue;

        [Header("Between Curtains")]
        public GameObject curtains;

        [Header("Music")]
        public AudioClip mainMusic;
        public AudioClip rainSfx;
        
        [HideInInspector]
        public Colors choosenColor;

        /// <summary>
        /// A piece adds one only the first frame it is seen coloured, because its hasCounted flag
        /// is set at the same time.
        /// </summary>
        private int pieceColoredCount;
        private bool completeColor;
        /// <summary>
        /// Time of the last counted progress; the help delay is measured from it.
        /// </summary>
        private float lastTryTime;
        /// <summary>
        /// Value of pieceColoredCount at the last counted progress, so a rise can be detected.
        /// </summary>
        private int lastCompletedPieces;
        /// <summary>
        /// Start of the 15-second reminder wait; float.MaxValue means no reminder is pending,
        /// because Time.time minus it is hugely negative.
        /// </summary>
        private float coloringTurkeyTime;

        [Header("Helping System")]
        public GameObject[]  colorsObjects = new GameObject[6];
        [HideInInspector]
        public Vector3[] colorsPosition = new Vector3[6];

        //Denotes The Object To Help The user To Color...
        [HideInInspector]
        public GameObject toHelpObject;
        [HideInInspector]
        public bool enableHelpUser;

        public static TurkeyManager Instance {
            get {
                return instance;
            }
        }

        void Awake() {
            instance = this;
            // Only the act1 panel is visible at load; buttons, uncoloured turkey, shadow, clouds
            // and rain appear later. The null checks let any of these be left unset except
            // act1Button, whose position is read unconditionally below.
            if(act1 != null) {
                act1.SetActive(true);
            }
            if(act2 != null) {
                act2.SetActive(false);
            }
            if(act3 != null) {
                act3.SetActive(false);
            }
            if(act1Button != null) {
                act1Button.gameObject.SetActive(false);
            }
            if(nextAnimalButton != null) {
                nextAnimalButton.gameObject.SetActive(false);
            }
            if(turkeyNoColor != null) {
                turkeyNoColor.SetActive(false);
            }
            if(shadow != null) {
                shadow.SetActive(false);
            }
            if(clouds != null) {
                clouds.SetActive(false);
            }
            if(rain != null) {
                rain.enableEmission = false;
            }
            // Keeps the reminder off until Act2 stores a real start time.
            coloringTurkeyTime = float.MaxValue;
            choosenColor = Colors.Red;
            nextSceneBtnPositoin = act1Button.gameObject.transform.position;
        }

        void Start() {
            SettingScript.Instance.Reset();
            if(!AudioManager.instance.mute && mainMusic != null) {
                AudioManager.instance.resetAllAudio();
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }

            //Setting ToHelpObject
            toHelpObject = turkyPieces[0];
            for(int i = 0; i < colorsObjects.Length; i++) {
                // The loop runs over colorsObjects, so a null entry there stops Start before the
                // intro coroutine begins.
                colorsPosition[i] = colorsObjects[i].transform.position;
            }
            StartCoroutine(Act1Helper());
        }

        IEnumerator Act1Helper() {
            DisableNextSceneHelp();

            // The turkey can't be clicked while the curtain opens and the first dialogue plays;
            // the Act1 button only appears afterwards.
            curtains.GetComponent<Animator>().SetTrigger("Open");
            turkeyWhole.GetComponent<Collider2D>().enabled = false;
            yield return new WaitForSeconds(START_WAIT);

            // Yielding on the started coroutine waits for the whole dialogue, or not at all if it
            // is muted or another dialogue is already playing.
            yield return StartCoroutine(AudioManager.instance.playDialog(firstDialogue));
            turkeyWhole.GetComponent<Collider2D>().enabled = true;
            act1Button.gameObject.SetActive(true);

            sceneStart = Time.time;
        }


        //Scene 1
        IEnumerator StartRainingScenario() {

            // Each stage waits for its animation or dialogue before the next: sun, clouds, rain,
            // then the uncoloured turkey, ending by starting Act2 as its own coroutine.
            DisableNextSceneHelp();

            if(!AudioManager.instance.mute && mainMusic != null) {
                AudioManager.instance.resetAllAudio();
            }
            // Hidden first, so the button can't start a second run of the sequence.
            act1Button.gameObject.SetActive(false);
            SettingScript.Instance.Reset();
            ChangeVolumeSetting(false);

            if (shadow != null) {
                shadow.SetActive(true);
            }
            if(sun != null) {
                sun.GetComponent<Animator>().Play("Term_2_Sun_p");
            }
            yield return new WaitForSeconds(1.0f);
            yield return StartCoroutine(AudioManager.instance.playDialog(secondDialogue));

            if(clouds != null) {
                clouds.SetActive(true);
                clouds.GetComponent<Animator>().enabled = true;
                yield return new WaitForSeconds(START_WAIT);
            }
            if (!AudioManager.instance.mute && rainSfx != null) {
                // The rain sound goes out on the music source, so it replaces mainMusic until Act2
                // starts that again.
                AudioManager.instance.PlayBackgroundMusic(rainSfx);
            }
            rain.gameObject.SetActive(true);
            // Emission was switched off in Awake; both the object and its emission are turned on
            // here.
            rain.enableEmission = true;
            yield return new WaitForSeconds(START_WAIT);

            if(turkeyNoColor != null) {
                turkeyNoColor.SetActive(true);
            }
            if(turkeyWhole != null) {
                turkeyWhole.GetComponent<Animator>().SetTrigger("Color");
            }
            yield return StartCoroutine(AudioManager.instance.playDialog(thirdDialogue));

            yield return new WaitForSeconds(1.0F);
            StartCoroutine(Act2());
        }
        //Button Scene 1 PLAY
        public void Act1() {
            // Button handler; the work runs as a coroutine so the sequence can pause between
            // stages.
            StartCoroutine(StartRainingScenario());
        }


        //Scene 2
        public IEnumerator Act2() {
            // Swaps the act1 panel for act2 while the curtain is closed, using the 1-second wait
            // for the closing animation.
            if (!AudioManager.instance.mute && mainMusic != null) {
                AudioManager.instance.resetAllAudio();
            }
            curtains.GetComponent<Animator>().SetTrigger("Close");

            yield return new WaitForSeconds(1.0f);
            act1.SetActive(false);
            // Resetting the help timer here starts the help delay when the colouring panel
            // appears.
            lastTryTime = Time.time;
            enableHelpUser = false;
            act2.SetActive(true);
            if (!AudioManager.instance.mute && mainMusic != null) {
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }

            yield return new WaitForSeconds(0.5f);
            SettingScript.Instance.Reset();
            curtains.GetComponent<Animator>().SetTrigger("Open");
            yield return StartCoroutine(AudioManager.instance.playDialog(fourthDialogue));
            // Set only after the fourth dialogue, so the dialogue's length doesn't count toward
            // the 15 seconds.
            coloringTurkeyTime = Time.time;
        }

        void Update() {

            // Runs every frame in every act, so the turkey pieces and their ColoringTurkey
            // components must exist from the start.
            foreach (GameObject piece in turkyPieces) {
                ColoringTurkey coloringTurkey = piece.GetComponent<ColoringTurkey>();
                if (coloringTurkey.colored && !coloringTurkey.hasCounted) {
                    pieceColoredCount++;
                    coloringTurkey.hasCounted = true;
                }
            }

            // Example: with 6 pieces, the frame the sixth is counted, the count equals Length and
            // completeColor turns true.
            if (turkyPieces != null && pieceColoredCount == turkyPieces.Length) {
                completeColor = true;
            }
            
            if (completeColor) {
                // The counter returns to 0 but every piece keeps hasCounted, so the count never
                // reaches Length again and Act3 starts only once.
                pieceColoredCount = 0;
                completeColor = false;
                StartCoroutine(Act3());
            }
            else if(Time.time - coloringTurkeyTime >= 15.0f) {
                // Example: coloringTurkeyTime 20 makes the reminder play at Time.time 35; setting
                // MaxValue again makes it play only once.
                coloringTurkeyTime = float.MaxValue;
                StartCoroutine(playColorSound());
            }

            checkForHelpingSystem();
            CheckForNextSceneHelp();

        }

        IEnumerator playColorSound() {
            yield return StartCoroutine(AudioManager.instance.playDialog(fifthDialogue));
        }


        /// <summary>
        /// The help target is the first uncoloured piece in array order; when all are coloured the
        /// previous target stays. Help turns on after startHelpTime seconds without a newly counted
        /// piece and off when one is counted.
        /// </summary>
        void checkForHelpingSystem() {
            //Setting the toHelpTurkey Piece
            int i = 0;
            foreach(GameObject turkeyPiece in turkyPieces) {
                if(!turkeyPiece.GetComponent<ColoringTurkey>().colored) {
                    toHelpObject = turkeyPiece;
                    toHelpTurkeyIndex = i;
                    break;
                }
                i++;
            }

            //Checking if User Has Colored something...
            if(pieceColoredCount > lastCompletedPieces) {
                lastTryTime = Time.time;
                enableHelpUser = false;
                lastCompletedPieces = pieceColoredCount;
            }

            //Checking if startHelpTime has passed...
            if(Time.time - lastTryTime >= startHelpTime) {
                enableHelpUser = true;
            }
        }


        //Scene 3
        IEnumerator Act3() {
            // The reminder is cancelled first; the 2-second wait keeps the finished turkey visible
            // before the curtain closes.
            coloringTurkeyTime = float.MaxValue;
            yield return new WaitForSeconds(2.0f);
            curtains.GetComponent<Animator>().SetTrigger("Close");
            // Passing false stops SFX and dialogue but leaves the music playing into Act3.
            AlvoDex.Utility.AudioManager.instance.resetAllAudio(false);

            yield return new WaitForSeconds(1.0f);
            act2.SetActive(false);
            // Kept hidden during the closing dialogue and shown after it ends.
            nextAnimalButton.gameObject.SetActive(false);
            act3.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            SettingScript.Instance.Reset();
            curtains.GetComponent<Animator>().SetTrigger("Open");

            yield return StartCoroutine(AudioManager.instance.playDialog(SixthDialogue));

            nextAnimalButton.gameObject.SetActive(true);
            sceneStart = Time.time;
        }

        public void nextAnimalDo( string sceneName ) {
            // Button handler; the caller supplies the scene to load.
            StartCoroutine( goNextAnimal( sceneName ) );
        }

        public IEnumerator goNextAnimal(string sceneName) {
            // Closes the curtain and waits a second for it, then stops all audio including music
            // before the next scene loads.
            curtains.GetComponent<Animator>().SetTrigger("Close");
            yield return new WaitForSeconds(1.0f);

            AlvoDex.Utility.AudioManager.instance.resetAllAudio();
            SceneManager.LoadScene( sceneName );
        }

        private void LoadHomeScene() {
            if (!string.IsNullOrEmpty(homeSceneName)) {
                SceneManager.LoadScene(homeSceneName);
            }
            
        }
    }
}
