/*
 * Runs one alphabet-puzzle level as a chain of timed phases, each switched on by a bool flag that
 * Update checks every frame. Letters scatter to shuffled slots, and the player drags them back
 * until every DragScript reports locked. The letters then fade out, the complete word fades in, is
 * spoken and flies to an upper slot, and the sentence slides in so the word and any other words
 * can be dragged into place. After the sentence is read, the scene switches to a second camera for
 * a balloon round that fills stars, ending in a victory panel or the pause menu. Most phases share
 * m_Timer and reset it to 0 when they end, so the next phase's lerp starts from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlvoDex.AlphabetPuzzle.Game
{
    [DisallowMultipleComponent]
    public class AlphabetPuzzleManager : MonoBehaviour
    {
        #region Consts
        /// <summary>
        /// Seconds after Start before Update does anything and before StartLevel lets the letters
        /// scatter.
        /// </summary>
        public const float TIME_BEFORE_START = 3.0f;
        /// <summary>
        /// Number of stars that ends the balloon round: when starsCurrentCount reaches this value,
        /// Update starts Victory once.
        /// </summary>
        public const int STARS_TOTAL_COUNT = 10;
        #endregion Consts

        #region Fields

        /// <summary>
        /// Assigned in Start, so code that reads Instance before this Start runs does not see this
        /// object.
        /// </summary>
        private static AlphabetPuzzleManager instance;

        [Header("Level Settings")]
        public int levelIndex;
        
        [Header("Letters and Words Refrences")]
        //Students Letters References
        [Range(0.5f, 2f)] public float wordDelay = 0.5f;
        /// <summary>
        /// Wait in seconds in ReadTheScentence before sentenceSoundClip plays.
        /// </summary>
        [Range(1f, 2f)] public float sentenceDelay = 1f;
        /// <summary>
        /// Letters the player scatters and drags back; their count must not exceed the seven slots
        /// in lettersNewPos, because the scatter indexes that list with the same index.
        /// </summary>
        public GameObject[] letters;
        /// <summary>
        /// If set and not empty, these are faded out when the letters are placed; otherwise the
        /// letters array itself is faded.
        /// </summary>
        public GameObject[] allLetters;
        /// <summary>
        /// Parent that the faded letters are moved under; deactivating it hides them all at once.
        /// </summary>
        public GameObject emptyWord;

        //Show Primery Word
        public bool scaleIsfifty;
        /// <summary>
        /// The complete word that fades in after the letters and is later dragged to
        /// completeWordRightPlace.
        /// </summary>
        public GameObject CompleteWord;

        //Other Words
        public GameObject[] otherWords;
        /// <summary>
        /// Target for each entry of otherWords by index, so it needs at least as many entries as
        /// otherWords.
        /// </summary>
        public GameObject[] otherWordsPlace;

        //Sentence
        public GameObject scentence;
        /// <summary>
        /// Target handed to the complete word's DragScript in GetWordRightPlace.
        /// </summary>
        public GameObject completeWordRightPlace;

        [Header("Animation Refrences")]
        //Monsters
        [Tooltip("Monsters after show the abc word")]
        public GameObject monsters1;
        /// <summary>
        /// Gets its "Moving" bool set when the other words start to scatter.
        /// </summary>
        public Animator monsters2;//Monsters in the game
        //Title in between the scene animation
        public GameObject titleAnimation;
        //Black area object refrence
        public GameObject blackArea;
        //Baloons object refrence
        public GameObject BaloonsParent;

        [Header("Camera's Refrences")]
        public Camera mainCam;
        /// <summary>
        /// Turned on, with an added AudioListener, when GoToBaloons leaves the main camera.
        /// </summary>
        public Camera secondCam;

        //To save the letters start positions
        List<Vector3> lettersStartPos = new List<Vector3>();
        /// <summary>
        /// Seven fixed slots built in Awake: three on the upper row at y 4.5 and four on the lower
        /// row at y -4.1.
        /// </summary>
        List<Vector3> lettersRandomPos = new List<Vector3>();
        /// <summary>
        /// The same slots in shuffled order; letters, the complete word and the other words all
        /// take their targets from here.
        /// </summary>
        List<Vector3> lettersNewPos = new List<Vector3>();
        List<Vector3> otherWordsStartPos = new List<Vector3>();
        List<Vector3> otherWordsNewPos = new List<Vector3>();
        /// <summary>
        /// Shuffled indices into lettersRandomPos, used once in Awake to build lettersNewPos.
        /// </summary>
        int[] randomSelect;
        /// <summary>
        /// Number of letters whose DragScript has locked; each letter is counted once through its
        /// hasCounted flag.
        /// </summary>
        int letterCount;
        /// <summary>
        /// Locked words counted in Update; the complete word is counted alongside the other words.
        /// </summary>
        int otherWordCount;
        /// <summary>
        /// Index into lettersNewPos chosen for the complete word by RandomPosForPrimeryWord.
        /// </summary>
        int rand;

        //Trigger  Move
        bool scatterLetters;
        /// <summary>
        /// Phase flags: each is set by the phase before it and cleared by its own block in Update
        /// when its target is reached.
        /// </summary>
        bool scatterWords;
        bool moveTitleAnimation;
        bool moveScentence;
        bool changeLettersColor;
        bool changeWordColor;
        bool changeWordScale;
        bool lettersHasBeenPlaced;
        bool allWordsBeenPlaced;
        bool scaleScentence;

        [Header("UI Refrences")]
        //Pause Menu Refrence
        public GameObject pauseMenu;
        public GameObject pauseButton;

        //Stars
        public GameObject starsPanel;
        public GameObject[] stars;
        public GameObject victoryPanel;
        public GameObject starsEffect;
        public string MenuSceneName;

        /// <summary>
        /// Multiplier for every lerp; t = m_Timer * lerpSpeed, so with lerpSpeed 2 a plain scatter
        /// reaches its slot after 0.5 seconds.
        /// </summary>
        public float lerpSpeed;
        /// <summary>
        /// Shared phase timer; each phase resets it to 0 when it finishes so the next lerp starts
        /// from its own start point.
        /// </summary>
        float m_Timer;

        //Times
        float startTime;
        /// <summary>
        /// Stars earned in the balloon round; this class only reads it, apart from one increment
        /// past STARS_TOTAL_COUNT that stops Victory from starting again.
        /// </summary>
        [HideInInspector] public int starsCurrentCount;
        bool counter;
        /// <summary>
        /// Seconds spent in the balloon round, counted while counter is true; at 60 with too few
        /// stars the pause menu opens.
        /// </summary>
        float timer;

        [Header("Music Settings")]
        public AudioClip backgroundMusic;
        public AudioClip wordClip;
        public AudioClip baloonsMusic;

        [Header("Sound Clips")]
        public AudioClip wordSoundClip;
        public AudioClip sentenceSoundClip;

        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns the manager assigned in Start.
        /// </summary>
        public static AlphabetPuzzleManager Instance
        {
            get { return instance; }
        }
        #endregion Properties

        #region Methods

        #region Unity
        /// <summary>
        /// Wires the UI buttons and builds the shuffled target slots. It must run before Update
        /// reads lettersNewPos and lettersStartPos, which Awake does.
        /// </summary>
        void Awake() {

            //Add Listeneres to buttons 

            pauseButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                TogglePauseMenu();
            });

            // Child 0 of the pause menu leads to the menu scene and child 1 restarts the level, so
            // the hierarchy order of those buttons matters.
            pauseMenu.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                ToMenu();
            });

            pauseMenu.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                RestartLevel();
            });

            // Child 3 of the victory panel is the button that leads back to the menu.
            victoryPanel.transform.GetChild(3).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                ToMenu();
            });

            // Upper-row slots share y 4.5; RandomPosForPrimeryWord only accepts slots with y of 0
            // or more, which means these three.
            Vector3 posUpRight = new Vector3(5.5f,4.5f, 0);
            Vector3 posUpMiddle = new Vector3(1.7f, 4.5f, 0);
            Vector3 posUpLeft = new Vector3(-2.85f, 4.5f, 0);

            // Lower-row slots share y -4.1 and are never chosen for the complete word.
            Vector3 posDownRight = new Vector3(6.62f, -4.1f, 0);
            Vector3 posDownMiddle = new Vector3(1.79f, -4.1f, 0);
            Vector3 posDownLeft = new Vector3(-2.85f, -4.1f, 0);
            Vector3 posDownFarLeft = new Vector3(-6.45f, -4.1f, 0);

            lettersRandomPos.Add(posUpRight);
            lettersRandomPos.Add(posUpMiddle);
            lettersRandomPos.Add(posUpLeft);
            lettersRandomPos.Add(posDownRight);
            lettersRandomPos.Add(posDownMiddle);
            lettersRandomPos.Add(posDownLeft);
            lettersRandomPos.Add(posDownFarLeft);

            //For Letters Pos-------------------------------------

            randomSelect = new int[lettersRandomPos.Count];

            // Starts from the identity order 0..6 before swapping.
            for (int i = 0; i < randomSelect.Length; i++)
            {
                randomSelect[i] = i;
            }

            int swapped = 0;
            // Makes seven swaps of two randomly picked indices, which may be the same index, so
            // some slots can stay in place.
            for (int i = 0; i < randomSelect.Length; i++)
            {
                int randomA = UnityEngine.Random.Range(0, randomSelect.Length);

                int randomB = UnityEngine.Random.Range(0, randomSelect.Length);

                swapped = randomSelect[randomA];

                randomSelect[randomA] = randomSelect[randomB];
                randomSelect[randomB] = swapped;
            }

            // lettersNewPos[i] is the slot at the shuffled index; for example, if randomSelect is
            // {3,0,…}, letter 0 goes to the lower-right slot.
            for (int i = 0; i < lettersRandomPos.Count; i++)
            {
                lettersNewPos.Add(lettersRandomPos[randomSelect[i]]);
            }

            // Records each letter's scene position as the start of its scatter lerp.
            foreach (GameObject letter in letters)
            {
                Vector3 pos = letter.transform.position;
                lettersStartPos.Add(pos);
            }

            letterCount = 0;
        }

        /// <summary>
        /// Resets the shared settings UI, stops any music still playing, publishes the instance and
        /// starts the delay before the letters scatter.
        /// </summary>
        void Start()
        {
            counter = false;

            SettingScript.Instance.Reset();

            StopMusic();

            instance = this;

            // Update compares against this time to stay idle for the first TIME_BEFORE_START
            // seconds.
            startTime = Time.time;

            StartCoroutine(StartLevel());
        }

        /// <summary>
        /// Waits TIME_BEFORE_START seconds and then starts the letter scatter phase.
        /// </summary>
        IEnumerator StartLevel()
        {
            yield return new WaitForSeconds(TIME_BEFORE_START);
           
            scatterLetters = true;
        }

        void Update()
        {
            // Nothing runs during the opening delay, including drag setup and star checks.
            if (Time.time - startTime < TIME_BEFORE_START) return;

            #region Scatter Letters
            if (scatterLetters)
            {
                // t grows with time, and Lerp clamps it at 1, so each letter lands exactly on its
                // slot once m_Timer * lerpSpeed reaches 1.
                m_Timer += Time.deltaTime;
                for (int i = 0; i < letters.Length; i++)
                {
                    

                    // Lerps from the recorded start, not from the current position, so the motion
                    // is linear over time.
                    letters[i].transform.position = Vector3.Lerp(lettersStartPos[i], lettersNewPos[i], m_Timer * lerpSpeed);

                    // The phase ends when the last letter arrives; all letters share the same t,
                    // so they arrive together.
                    if(letters[letters.Length - 1].transform.position == lettersNewPos[letters.Length - 1])
                    {
                        scatterLetters = false;
                     
                        m_Timer = 0f;
                    }
                }
            }
            #endregion Scatter Letters

            #region Letters Drag Script
            // Checked before this frame's counting, so the sentence phase begins on the frame
            // after the last letter locks.
            if (letterCount == letters.Length)
            {
                lettersHasBeenPlaced = true;
            }
            // Makes sure every letter has a DragScript and sets its speed and offsets each frame,
            // then counts newly locked letters.
            foreach (GameObject letter in letters)
            {
                var dragScript = letter.GetComponent<AlvoDex.Utility.DragScript>();
                if (dragScript == null) dragScript = letter.AddComponent<AlvoDex.Utility.DragScript>();

                dragScript.moveSpeed = 50;
                dragScript.offsetX = 1;
                dragScript.offsetY = 1;

                // hasCounted keeps a letter that stays locked from being counted again on later
                // frames.
                if (dragScript.locked && !dragScript.hasCounted)
                {
                    letterCount++;
                    dragScript.hasCounted = true;
                }
            }
            #endregion Letters Drag Script

            #region ShowScentence
            // Runs once: the flag and counter are cleared right after the fade is started.
            if (lettersHasBeenPlaced)
            {
                ShowScentence();

                lettersHasBeenPlaced = false;

                letterCount = 0;
            }
            #endregion ShowScentence

            #region Moving Scentence
            if (moveScentence)
            { 
                // m_Timer is reset every frame, so t stays one frame's delta times lerpSpeed * 5
                // and each frame covers that fraction of the remaining distance.
                m_Timer = 0;
                m_Timer += Time.deltaTime;

                Vector3 presentPosScentence = scentence.transform.position;
                // Target keeps x and z and only moves y to -0.6.
                Vector3 newPosScentence = new Vector3(scentence.transform.position.x, -0.6f,scentence.transform.position.z);

                scentence.transform.position = Vector3.Lerp(presentPosScentence, newPosScentence, m_Timer * lerpSpeed * 5);

                // Ends within 0.2 of the target, at y -0.8 or above; a sentence that starts above
                // that ends on the first frame.
                if (scentence.transform.position.y >= newPosScentence.y - 0.2f)
                {
                    moveScentence = false;

                    ActiveWords();

                    m_Timer = 0;
                }
            }
            #endregion Moving Scentence
            
            #region Get Right Place
            // Runs once when all words are locked, then resets the word counter.
            if (allWordsBeenPlaced)
            {
                ScaleScentence();

                allWordsBeenPlaced = false;

                otherWordCount = 0;
            }
            #endregion Get Right Place

            #region Active Word
            // Fades the letters to transparent white and, when one reaches it, hides the group and
            // starts the complete word's fade-in.
            if (changeLettersColor)
            {
                m_Timer += Time.deltaTime;
                // Uses allLetters when it has entries and falls back to letters otherwise.
                if(allLetters!=null && allLetters.Length > 0)
                {
                    foreach (GameObject letter in allLetters)
                    {
                        // Moving each letter under emptyWord lets the single SetActive(false)
                        // below hide them all.
                        letter.transform.SetParent(emptyWord.transform);
                        Color pastColor = letter.GetComponent<SpriteRenderer>().color;
                        // Dividing by 256 gives (1, 1, 1, 0): white with zero alpha.
                        Color newColor1 = new Color(256, 256, 256, 0) / 256;

                        letter.GetComponent<SpriteRenderer>().color = Color.Lerp(pastColor, newColor1, m_Timer * lerpSpeed);


                        // The color equals the target only once t reaches 1, since Lerp clamps t.
                        if (letter.GetComponent<SpriteRenderer>().color == newColor1)
                        {
                            letter.SetActive(false);
                            //Active Words
                            changeWordColor = true;

                            // Hides every letter that was reparented under emptyWord.
                            emptyWord.SetActive(false);

                            changeLettersColor = false;

                            m_Timer = 0f;
                        }
                    }
                }
                else
                {
                    foreach (GameObject letter in letters)
                    {
                        letter.transform.SetParent(emptyWord.transform);
                        Color pastColor = letter.GetComponent<SpriteRenderer>().color;
                        Color newColor1 = new Color(256, 256, 256, 0) / 256;

                        letter.GetComponent<SpriteRenderer>().color = Color.Lerp(pastColor, newColor1, m_Timer * lerpSpeed);


                        if (letter.GetComponent<SpriteRenderer>().color == newColor1)
                        {
                            letter.SetActive(false);
                            //Active Words
                            changeWordColor = true;

                            emptyWord.SetActive(false);

                            changeLettersColor = false;

                            m_Timer = 0f;
                        }
                    }
                }
                
            }
            #endregion Active Word

            #region Other Words Drag Script
            // With other words, the complete word plus every other word must lock, so the target
            // count is otherWords.Length + 1.
            if (otherWords.Length > 0)
            {
                foreach (GameObject word in otherWords)
                {
                    //Drag
                    var dragScript = word.GetComponent<AlvoDex.Utility.DragScript>();
                    if (dragScript == null) dragScript = word.AddComponent<AlvoDex.Utility.DragScript>();

                    dragScript.moveSpeed = 50f;
                    dragScript.offsetX = 1f;
                    dragScript.offsetY = 1f;

                    if (dragScript.locked && !dragScript.hasCounted)
                    {
                        otherWordCount++;
                        dragScript.hasCounted = true;
                    }
                }

         
                {
                    // The complete word gets a DragScript and the same settings as the other
                    // words, and its lock is counted with theirs.
                    var dragScript = CompleteWord.GetComponent<AlvoDex.Utility.DragScript>();
                    if (dragScript == null) dragScript = CompleteWord.AddComponent<AlvoDex.Utility.DragScript>();

                    dragScript.moveSpeed = 50f;
                    dragScript.offsetX = 1;
                    dragScript.offsetY = 1;

                    if (dragScript.locked && !dragScript.hasCounted)
                    { 

                        otherWordCount++;
                        dragScript.hasCounted = true;
                    }

                    // For example, two other words need a count of 3 before the sentence phase can
                    // start.
                    if (otherWordCount == otherWords.Length + 1)
                    {
                        allWordsBeenPlaced = true;
                    }
                }
            }
            else
            {
                // Without other words only the complete word counts, so the counter is set
                // straight to 1 on its lock.
                var dragScript = CompleteWord.GetComponent<AlvoDex.Utility.DragScript>();
                if (dragScript == null) dragScript = CompleteWord.AddComponent<AlvoDex.Utility.DragScript>();

                dragScript.moveSpeed = 50;
                dragScript.offsetX = 1;
                dragScript.offsetY = 1;

                if ((dragScript.locked && !dragScript.hasCounted))
                {
                    
                    dragScript.hasCounted = true;
                    otherWordCount = 1;
                }

                if (otherWordCount == 1)
                {
                    allWordsBeenPlaced = true;
                }
            }
            #endregion Other Words Drag Script

            #region ActiveWord
            // Fades the complete word in to opaque white, with gravity off and dragging disabled
            // while it shows.
            if (changeWordColor)
            {
                m_Timer += Time.deltaTime;
                // Gravity off keeps the word's Rigidbody2D from pulling it down while it is shown
                // and moved.
                CompleteWord.GetComponent<Rigidbody2D>().gravityScale = 0;

                CompleteWord.GetComponent<AlvoDex.Utility.DragScript>().enabled = false;

                CompleteWord.SetActive(true);

                Color pastColor = CompleteWord.GetComponent<SpriteRenderer>().color;
                // Dividing by 256 gives (1, 1, 1, 1): fully opaque white.
                Color newColor = new Color(256, 256, 256, 256) / 256;

                CompleteWord.GetComponent<SpriteRenderer>().color = Color.Lerp(pastColor, newColor, m_Timer * lerpSpeed);

                // Once fully opaque the fade stops and SayTheWord starts, which later leads to the
                // scale-and-move phase.
                if (CompleteWord.GetComponent<SpriteRenderer>().color == newColor)
                {
                    changeWordColor = false;

                    StartCoroutine(SayTheWord());
                    
                    m_Timer = 0f;
                }
            }
            #endregion ActiveWord

            #region Scale and Move Word
            // Shrinks or keeps the complete word's scale and carries it to the chosen upper slot.
            if (changeWordScale)
            {
               
                m_Timer += Time.deltaTime;
                Vector3 pastScale = CompleteWord.transform.localScale;
                Vector3 newScale;

                Vector3 pastPos = CompleteWord.transform.position;

                // scaleIsfifty picks a final scale of 0.5 instead of 1.
                if (scaleIsfifty)
                {
                    newScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
                else
                {
                    newScale = new Vector3(1f, 1f, 1f);
                }

                CompleteWord.transform.localScale = Vector3.Lerp(pastScale, newScale, m_Timer * lerpSpeed);

       

                // Slerp runs at half the scale speed, so the position settles last; the phase
                // needs both scale and position to match before it ends.
                CompleteWord.transform.position = Vector3.Slerp(pastPos, lettersNewPos[rand], m_Timer * lerpSpeed /2);

                // Both checks must match together; when they do, the sentence is shown and starts
                // sliding in.
                if (CompleteWord.transform.localScale == newScale && CompleteWord.transform.position == lettersNewPos[rand])
                {
                    changeWordScale = false;
                    
                    GoScentence();
                    
                    m_Timer = 0f;
                }
            }
            #endregion Scale and Move Word

            #region Scatter Other Words
            // Moves the other words from their recorded starts to the shuffled slots, after the
            // complete word's slot has been removed from lettersNewPos.
            if (otherWords.Length > 0 && scatterWords)
            {
                m_Timer += Time.deltaTime;
                for (int i = 0; i < otherWords.Length; i++)
                {
                    // Word i takes lettersNewPos[i], so otherWords must not have more entries than
                    // the slots left there (six).
                    otherWords[i].transform.position = Vector3.Lerp(otherWordsStartPos[i], lettersNewPos[i], m_Timer * lerpSpeed);

                    if (otherWords[otherWords.Length - 1].transform.position == lettersNewPos[otherWords.Length - 1])
                    {
                        scatterWords = false;

                        m_Timer = 0;
                    }
                }
            }

            #endregion Scatter Other Words

            #region Scale Scentence
            // Slides the sentence down to y -4.74 and shrinks it to 0.6, then starts reading it.
            if (scaleScentence)
            {
                if(scentence != null)
                {
                    // Reset every frame like the sentence slide-in, so each frame covers lerpSpeed
                    // * 5 * delta of the remaining distance; while it runs, the title move below
                    // gets only this frame's time.
                    m_Timer = 0;
                    m_Timer += Time.deltaTime;

                    Vector3 pastPos = scentence.transform.position;
                    Vector3 pastScale = scentence.transform.localScale;

                    Vector3 newPos = new Vector3(scentence.transform.position.x, -4.74f, scentence.transform.position.z);
                    Vector3 newScale = new Vector3(0.6f, 0.6f, 0.6f);

                    scentence.transform.position = Vector3.Lerp(pastPos, newPos, m_Timer * lerpSpeed * 5);
                    scentence.transform.localScale = Vector3.Lerp(pastScale, newScale, m_Timer * lerpSpeed * 5);

                    // Ends within 0.2 of the target, at y -4.54 or below.
                    if (scentence.transform.position.y <= newPos.y + 0.2f)
                    {
                        StartCoroutine(ReadTheScentence());

                        m_Timer = 0;
                        
                        scaleScentence = false;
                    }
                }
                             
            }
            #endregion Scale Scentence

            #region Move Animation
            // Grows the title to 1.5 and moves it to (0, 1.65) over a long lerp while the scene
            // heads to the balloon round.
            if (moveTitleAnimation)
            {
                if(titleAnimation!= null)
                {
                    m_Timer += Time.deltaTime;

                    // Music is stopped every frame while the title moves; the move ends where
                    // GoToBaloons hides the title, before the balloon music starts.
                    StopMusic();

                    Vector3 pastPos = titleAnimation.transform.position;
                    Vector3 newPos = new Vector3(0f, 1.65f, 0);

                    // Dividing by 100 makes this the slowest lerp: with lerpSpeed 2 it needs 50
                    // seconds of m_Timer to reach t = 1.
                    titleAnimation.transform.position = Vector3.Lerp(pastPos, newPos, m_Timer * lerpSpeed / 100);

                    Vector3 pastScale = titleAnimation.transform.localScale;
                    Vector3 newScale = new Vector3(1.5f, 1.5f, 1.5f);

                    titleAnimation.transform.localScale = Vector3.Lerp(pastScale, newScale, m_Timer * lerpSpeed / 100);

                    // When the title reaches its spot the phase ends; GoToBaloons also ends it by
                    // hiding the title.
                    if (titleAnimation.transform.position == newPos)
                    {
                        moveTitleAnimation = false;

                        m_Timer = 0;
                    }
                }
                else
                {
                    StopMusic();

                    moveTitleAnimation = false;
                }
            }
            #endregion

            #region Active Stars
            // Lights child 1 of the star at index starsCurrentCount - 1; stars lit earlier stay
            // lit, since nothing here turns them off.
            for (int i = 0; i < stars.Length; i++)
            {
                if (starsCurrentCount > 0)
                {
                    if (i == starsCurrentCount - 1)
                    {
                        stars[i].transform.GetChild(1).gameObject.SetActive(true);
                    }
                }
            }

            // timer uses Time.deltaTime, so it stops while the pause menu sets timeScale to 0.
            if (counter)
            {
                timer += Time.deltaTime;
            }

            // The increment after starting Victory moves the count past the total, so Victory
            // starts only once.
            if(starsCurrentCount == STARS_TOTAL_COUNT)
            {
                StartCoroutine(Victory());

                starsCurrentCount++;
            }
            else if (starsCurrentCount<STARS_TOTAL_COUNT)
            {
                // If the total is not reached within 60 seconds, the timer stops and resets and
                // the pause menu opens.
                if (timer >= 60)
                {
                    counter = false;
                    timer = 0;

                    TogglePauseMenu();
                }
            }
            #endregion


        }

        #endregion Unity

        #region Coroutines

        /// <summary>
        /// Starts the letter fade with a fresh timer.
        /// </summary>
        void ShowScentence()
        {
            m_Timer = 0f;

            changeLettersColor = true;
        }

        /// <summary>
        /// Plays the word with its talking animation, then picks an upper slot and starts the
        /// scale-and-move phase.
        /// </summary>
        IEnumerator SayTheWord()
        {
            if(wordSoundClip != null)
            {            
                // With a clip, the animation runs for the clip's length after wordDelay; without
                // one it runs for a fixed 2 seconds.
                yield return new WaitForSeconds(wordDelay);

                CompleteWord.GetComponent<Animator>().SetBool("Moving", true);

                Utility.AudioManager.instance.PlayAlphabetClip(wordSoundClip);

                yield return new WaitForSeconds(wordSoundClip.length);

                CompleteWord.GetComponent<Animator>().SetBool("Moving", false);
                
            }
            else
            {
                CompleteWord.GetComponent<Animator>().SetBool("Moving", true);

                yield return new WaitForSeconds(2f);

                CompleteWord.GetComponent<Animator>().SetBool("Moving", false);
            }

            // Chosen in one call, so the wait below passes at once.
            RandomPosForPrimeryWord();

            yield return new WaitUntil(()=>hasChoosenTheRightPos);

            changeWordScale = true;

        }
        /// <summary>
        /// Set once an upper-row slot has been picked; it is never cleared within the scene.
        /// </summary>
        bool hasChoosenTheRightPos;
        /// <summary>
        /// Retries at random until the slot has y of 0 or more; three of the seven slots qualify,
        /// so each try has a 3-in-7 chance.
        /// </summary>
        void RandomPosForPrimeryWord()
        {
            rand = UnityEngine.Random.Range(0, lettersNewPos.Count);
            if (lettersNewPos[rand].y < 0f)
            {
                RandomPosForPrimeryWord();
                return;
            }
            else
            {
                hasChoosenTheRightPos = true;
                return;
            }
        }

        /// <summary>
        /// With a title, attaches the complete word to the sentence so they scale together and
        /// starts the title move; without one, reads the sentence at once.
        /// </summary>
        void ScaleScentence()
        {
            if(titleAnimation != null)
            {
                // Reparenting makes the sentence's scale and slide in the next phase carry the
                // complete word too.
                CompleteWord.transform.SetParent(scentence.transform);

                scaleScentence = true;

                titleAnimation.SetActive(true);

                moveTitleAnimation = true;
            }
            else
            {
                StartCoroutine(ReadTheScentence());
            }
        }

        /// <summary>
        /// Shows the sentence and starts its slide up from below.
        /// </summary>
        void GoScentence()
        {
            scentence.SetActive(true);

            moveScentence = true;
        }

        /// <summary>
        /// Turns dragging back on for the complete word and the other words, then sends them toward
        /// their places.
        /// </summary>
        void ActiveWords()
        {
            CompleteWord.GetComponent<AlvoDex.Utility.DragScript>().enabled = true;

            if (otherWords.Length > 0)
            {
               foreach (GameObject word in otherWords)
                {
                    word.GetComponent<AlvoDex.Utility.DragScript>().enabled = true;
                }
            }
            StartCoroutine(GetWordRightPlace());
        }

        /// <summary>
        /// Frees the complete word's slot, sends the complete word to its target and, with other
        /// words, sets them up and scatters them.
        /// </summary>
        IEnumerator GetWordRightPlace()
        {
            // Remove takes out the first slot equal to the chosen one, leaving the rest in
            // shuffled order for the other words.
            if (lettersNewPos.Contains(lettersNewPos[rand]))
            {
                lettersNewPos.Remove(lettersNewPos[rand]);
            }

            // Both branches wait 2 seconds before the complete word is sent to
            // completeWordRightPlace through its DragScript.
            if (otherWords.Length > 0)
            {
                yield return new WaitForSeconds(2f);

                var drag = CompleteWord.GetComponent<AlvoDex.Utility.DragScript>();

                drag.rightPlace = completeWordRightPlace;

                drag.GetRightPlace();
               
                foreach (GameObject word in otherWords)
                {
                    // Records each word's current spot as its scatter start, plus a random point
                    // within 8 to either side and 2 below to 5 above.
                    Vector3 pos = word.transform.position,

                    WordPos;

                    float randX = UnityEngine.Random.Range(word.transform.position.x - 8, word.transform.position.x + 8);
                    float randY = UnityEngine.Random.Range(word.transform.position.y - 2, word.transform.position.y + 5);

                    WordPos = new Vector3(randX, randY, word.transform.position.z);

                    otherWordsStartPos.Add(pos);
                    otherWordsNewPos.Add(WordPos);
                }

                // Word i is given otherWordsPlace[i] as its place, so the two arrays must line up
                // by index.
                for (int i = 0; i < otherWords.Length; i++)
                {
                    var dragC = otherWords[i].GetComponent<AlvoDex.Utility.DragScript>();

                    dragC.rightPlace = otherWordsPlace[i];

                    dragC.GetRightPlace();
                }

                // Cleared so locks counted before this point do not count toward the sentence.
                otherWordCount = 0;

                monsters2.SetBool("Moving", true);

                // The words start scattering 1.1 seconds after the monsters start moving, with a
                // fresh timer.
                yield return new WaitForSeconds(1.1f);

                m_Timer = 0f;

                scatterWords = true;

            }
            else
            {
                yield return new WaitForSeconds(2f);

                var drag = CompleteWord.GetComponent<AlvoDex.Utility.DragScript>();

                drag.rightPlace = completeWordRightPlace;

                drag.GetRightPlace();
            }

            
        }

        /// <summary>
        /// Reads the sentence if it has a clip, hides the sentence and all words, plays wordClip if
        /// set, then moves to the balloon round.
        /// </summary>
        IEnumerator ReadTheScentence()
        {
            if (sentenceSoundClip != null)
            {
                yield return new WaitForSeconds(sentenceDelay);

                Utility.AudioManager.instance.PlayAlphabetClip(sentenceSoundClip);
                
                yield return new WaitForSeconds(sentenceSoundClip.length);

                // The SFX source is stopped and cleared after the sentence so the clip cannot play
                // again later.
                Utility.AudioManager.instance.SFXAudioSource().Stop();
                Utility.AudioManager.instance.SFXAudioSource().clip = null;
                
            }

            // Hides the sentence and every word before the closing word clip plays.
            scentence.SetActive(false);

            if (otherWords.Length > 0)
            {              
                foreach (GameObject otherWord in otherWords)
                {
                    otherWord.SetActive(false);
                }
            }
            CompleteWord.SetActive(false);

            if (wordClip != null)
            {
                yield return new WaitForSeconds(wordDelay);

                // Plays on the dialogue source, and the coroutine waits the clip's length before
                // the scene change.
                Utility.AudioManager.instance.DialogueSource().PlayOneShot(wordClip);

                yield return new WaitForSeconds(wordClip.length);
            }
            StartCoroutine(GoToBaloons());
        }

        //Go to another platform and count baloons
        IEnumerator GoToBaloons()
        {
            // Starts the 60-second balloon timer in Update.
            counter = true;

            // The black area's "Running" animation covers the switch: it starts after 1 second and
            // stops 1 second later, once the new view is set up.
            var anim = blackArea.GetComponent<Animator>();

            yield return new WaitForSeconds(1f);

            anim.SetBool("Running", true);

            yield return new WaitForSeconds(0.5f);

            // Camera swap happens 0.5 seconds into the animation.
            mainCam.gameObject.SetActive(false);

            if(titleAnimation != null)
            {
                titleAnimation.SetActive(false);
                moveTitleAnimation = false;
            }
            secondCam.gameObject.SetActive(true);
            // The new camera gets an AudioListener because the main camera, now inactive, no
            // longer provides one.
            secondCam.gameObject.AddComponent<AudioListener>();

            // Hidden for the balloon round; RestartLevel, ToMenu and LoadNextScene turn it back
            // on.
            SettingScript.Instance.rootSetting.SetActive(false);

            starsPanel.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            // Balloon music starts only after the title move has been ended above, so the
            // per-frame StopMusic no longer cuts it off.
            PlayMusic(baloonsMusic);

            anim.SetBool("Running", false);

            BaloonsParent.SetActive(true);
        }

        /// <summary>
        /// Clears the balloon round's UI, shows the victory panel and effect, plays the completion
        /// sound after 1 second and loads the next level 5 seconds after that.
        /// </summary>
        IEnumerator Victory()
        {
            StopMusic();

            BaloonsParent.SetActive(false);

            pauseMenu.SetActive(false);

            pauseButton.SetActive(false);

            starsPanel.SetActive(false);

            victoryPanel.SetActive(true);

            starsEffect.SetActive(true);

            yield return new WaitForSeconds(1f);

            Utility.AudioManager.instance.PlayCompletedSFX();

            yield return new WaitForSeconds(5f);

            // Loads the next scene 6 seconds after Victory starts, unless a button on the victory
            // panel leaves first.
            LoadNextScene();
             
        }
        #endregion Coroutines

        #region helper functions
        /// <summary>
        /// Plays nothing when the clip is null or audio is muted.
        /// </summary>
        void PlayMusic(AudioClip clip) 
        { 
            if (clip != null && !Utility.AudioManager.instance.mute)     
                Utility.AudioManager.instance.PlayBackgroundMusic(clip);
        }
        /// <summary>
        /// Stops only the music source; sound effects and dialogue go on.
        /// </summary>
        void StopMusic() { Utility.AudioManager.instance.MusicAudioSource().Stop(); }
        #endregion helper functions

        #region Buttons

        /// <summary>
        /// Flips the pause menu and freezes game time while it is open; WaitForSeconds uses scaled
        /// time, so running coroutines freeze too.
        /// </summary>
        public void TogglePauseMenu()
        {
            pauseMenu.SetActive(!pauseMenu.activeSelf);
            // timeScale 0 also stops Time.deltaTime, which halts every lerp and the balloon timer.
            Time.timeScale= pauseMenu.activeSelf ? 0 : 1;

            if (pauseMenu.activeSelf)
            {
                Utility.AudioManager.instance.PauseAll();
            }
            else
            {
                Utility.AudioManager.instance.UnpauseAll();
            }
        }

        /// <summary>
        /// Time.timeScale is global and outlives scene loads, so it is reset to 1 before reloading
        /// in case the pause menu left it at 0.
        /// </summary>
        public void RestartLevel()
        {
            Time.timeScale =1;

            Utility.AudioManager.instance.StopAll(true);

            // The settings root may have been hidden by GoToBaloons, so it is shown again before
            // the reload.
            SettingScript.Instance.rootSetting.SetActive(true);

            SettingScript.Instance.Reset();

            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Same cleanup as RestartLevel, then loads the puzzle menu scene by name.
        /// </summary>
        public void ToMenu()
        {
            Time.timeScale = 1;

            Utility.AudioManager.instance.StopAll(true);

            SettingScript.Instance.rootSetting.SetActive(true);

            SettingScript.Instance.Reset();

            SceneManager.LoadScene("2-1- AlphabetPuzzles");
        }

        /// <summary>
        /// Restores the settings UI and loads the scene for the next level by levelIndex.
        /// </summary>
        public void LoadNextScene()
        {
            SettingScript.Instance.rootSetting.SetActive(true);

            SettingScript.Instance.Reset();

            // levelIndex 0 to 30 each map to one scene path; 31 returns to the menu, and any other
            // value loads nothing.
            if (levelIndex == 0)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-12.unity");
                return;
            }
            else if (levelIndex == 1)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-13.unity");
                return;
            }
            else if (levelIndex == 2)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-14.unity");
                return;
            }
            else if (levelIndex == 3)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-15.unity");
                return;
            }
            else if (levelIndex == 4)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-16.unity");
                return;
            }
            else if (levelIndex == 5)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-17.unity");
                return;
            }
            else if (levelIndex == 6)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-18.unity");
                return;
            }
            else if (levelIndex == 7)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-19.unity");
                return;
            }
            else if (levelIndex == 8)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-191.unity");
                return;
            }
            else if (levelIndex == 9)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-192.unity");
                return;
            }
            else if (levelIndex == 10)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-193.unity");
                return;
            }
            else if (levelIndex == 11)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-194.unity");
                return;
            }
            else if (levelIndex == 12)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-195.unity");
                return;
            }
            else if (levelIndex == 13)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-196.unity");
                return;
            }
            else if (levelIndex == 14)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-197.unity");
                return;
            }
            else if (levelIndex == 15)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-198.unity");
                return;
            }
            else if (levelIndex == 16)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-199.unity");
                return;
            }
            else if (levelIndex == 17)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1991.unity");
                return;
            }
            else if (levelIndex == 18)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1992.unity");
                return;
            }
            else if (levelIndex == 19)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1993.unity");
                return;
            }
            else if (levelIndex == 20)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1994.unity");
                return;
            }
            else if (levelIndex == 21)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1995.unity");
                return;
            }
            else if (levelIndex == 22)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1996.unity");
                return;
            }
            else if (levelIndex == 23)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1997.unity");
                return;
            }
            else if (levelIndex == 24)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1998.unity");
                return;
            }
            else if (levelIndex == 25)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-1999.unity");
                return;
            }
            else if (levelIndex == 26)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-19991.unity");
                return;
            }
            else if (levelIndex == 27)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-19992.unity");
                return;
            }
            else if (levelIndex == 28)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-19993.unity");
                return;
            }
            else if (levelIndex == 29)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-19994.unity");
                return;
            }
            else if (levelIndex == 30)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-19995.unity");
                return;
            }
            else if (levelIndex == 31)
            {
                // The last index leads back to the menu through the same cleanup as the menu
                // button.
                ToMenu();
            }
        }
        #endregion Buttons
        #endregion Methods
    }

}
