/*
 * Runs a two-stage truck puzzle scene. In the first stage the player locks truck pieces into place
 * while a scroll slides down to reveal more wood pieces. After a blacked-out transition, the
 * player empties recycle bins through a red and green button sequence, and then the truck drives
 * off and the home scene loads. Update counts newly locked TruckDrag pieces, moves the scroll and
 * starts Act2 once every truck piece is counted, then runs the bin state machine and two idle-help
 * checks each frame. The bin stage is driven by emptyingState, which changes here and through
 * setEmptyingState, and dialogue clips are picked by fixed positions in dialogues.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace AlvoDex.TruckPuzzles
{
    [DisallowMultipleComponent]
    public class GarbageTruckManager : AlvoDex.Utility.ManagersParent
    {
        /// <summary>
        /// Pause in seconds in TruckGoHome between the last dialogue and the engine starting.
        /// </summary>
        public const float START_WAIT = 1.5f;
        [Header("UI Objects")]
        public GameObject factory;
        public GameObject act1;
        public GameObject Scroll;
        public GameObject truck;
        public GameObject truckBody;
        public GameObject truckWood;
        public GameObject animTruck;
        public GameObject engine;
        public GameObject windowGO;
        public GameObject doorGO;
        public GameObject[] recyleBins;
        public GameObject emptyBin;
        public GameObject[] rightPlaceBins;
        public GameObject redButtonHalo;
        public GameObject greenButtonHalo;

        [Header("Game Object Refrences")]
        public GameObject[] woodPieces;
        public GameObject[] truckPieces;
        /// <summary>
        /// Cumulative piece counts that end each scroll step; FactoryHelper reveals the first
        /// partcount[0] wood pieces, and Update compares partCounter against partcount[j] + j.
        /// </summary>
        public int[] partcount;

        [Range(2, 5)]
        public float lerpVelocity = 2;
        /// <summary>
        /// Distance the scroll moves down per step; Start scales it down for some aspect ratios.
        /// </summary>
        public float scrollHeight;
        [Header("Sound Clips")]
        public AudioClip[] dialogues;
        [Header("Between BlackArea")]
        public GameObject blackArea;
        
        [Header("Home Scene Name")]
        public string homeSceneName = "2-4- TruckPuzzles";
        [Header("SoundEffects")]
        public AudioClip mainMusic;
        public AudioSource ASource;
        public AudioClip rollerSfx;
        public AudioClip engineSound;

        /// <summary>
        /// partCounter counts placed pieces plus one per finished scroll step, while totalCount
        /// counts only placed pieces and triggers Act2.
        /// </summary>
        int partCounter = 0;
        int totalCount = 0;
        /// <summary>
        /// Origin of the current scroll slide; after each slide it moves to that slide's end, so
        /// steps add up.
        /// </summary>
        private Vector3 scrollPositon;

        [HideInInspector] public int limberCount = 0;
        private bool moveScroll = false;
        float timer = 0;
        bool nextPhase = false;
        /// <summary>
        /// Bin being emptied, or -1 when the last scan in the None state found none.
        /// </summary>
        private int emptyingIndex = -1;

        [HideInInspector]
        public Vector3[] tractorPartsPostions;
        /// <summary>
        /// Wood piece positions captured at Start, index-aligned with woodPieces.
        /// </summary>
        [HideInInspector]
        public Vector3[] tractorTruckCorrectPositions;
        /// <summary>
        /// Time the player began waiting in a bin step; float.MaxValue while no wait is running.
        /// </summary>
        [HideInInspector] public float lastAct1HelpTime = float.MaxValue;


        //Helping System
        float lastFactorySetTime;
        /// <summary>
        /// Locked pieces this frame versus the count at the last increase; a rise resets the
        /// factory idle timer.
        /// </summary>
        int hasSetCount;
        int lastSetCount;
        [HideInInspector]
        public bool helpUserInFactory = false;

        [HideInInspector]
        public bool enableHelpForAct1 = false;
        [HideInInspector]
        public bool act1TimerStarted = false;

        [HideInInspector]
        public int toHelpIndex;

        /// <summary>
        /// Sets the starting visibility: factory shown, act stage and animated truck hidden, and
        /// every wood piece hidden until FactoryHelper reveals the first batch.
        /// </summary>
        private void Awake()
        {
            // Both arrays have 13 slots, so SetPositionsForHelpingSystem needs at most 13 wood
            // pieces.
            tractorPartsPostions = new Vector3[13];
            tractorTruckCorrectPositions = new Vector3[13];

            lastFactorySetTime = Time.time;
            if (factory != null)
            {
                factory.SetActive(true);
            }
            if (act1 != null)
            {
                act1.SetActive(false);
            }
            if (animTruck != null)
            {
                animTruck.SetActive(false);
            }
            if (blackArea != null)
                blackArea.SetActive(false);

            if (woodPieces != null || woodPieces.Length != 0)
            {
                
                foreach(GameObject wood in woodPieces)
                {
                    wood.SetActive(false);
                }
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            SetPositionsForHelpingSystem();
            SettingScript.Instance.Reset();
            // The scroll's start position becomes the origin of its first slide.
            scrollPositon = Scroll.transform.position;
            StartCoroutine(FactoryHelper());
            // Background music is restarted only when audio is not muted.
            if (!Utility.AudioManager.instance.mute && mainMusic != null)
            {
                Utility.AudioManager.instance.resetAllAudio(true);
                Utility.AudioManager.instance.PlayBackgroundMusic(mainMusic);
                Utility.AudioManager.instance.StopSFXClip();
            }
            // Screens near 3:2 (1.45 to 1.55) get 0.85 of the height, near 16:10 get 0.92, and
            // near 4:3 (1.3 to 1.4) get 0.8; for example 16:9, about 1.78, keeps the full height.
            float aspect = (float)Screen.width / Screen.height;
            if (aspect >= 1.45 && aspect <= 1.55)
            {
                scrollHeight *= 0.85f;
            }
            if (aspect > 1.55 && aspect <= 1.65)
            {
                scrollHeight *= 0.92f;
            }
            if (aspect > 1.3 && aspect <= 1.4)
            {
                scrollHeight *= 0.8f;
            }
            ChangeVolumeSetting(false);
        }
        /// <summary>
        /// Intro sequence: first dialogue, then the roller sound and a scroll slide through
        /// moveScroll, then the first batch of wood pieces and the second dialogue.
        /// </summary>
        IEnumerator FactoryHelper()
        {
            yield return new WaitForSeconds(1);
            yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[0]));
            yield return new WaitForSeconds(.5f);
            StartCoroutine(PlaySFX());
            yield return new WaitForSeconds(.5f);
            moveScroll = true;
            for (int i = 0; i < partcount[0]; i++)
            {
                woodPieces[i].SetActive(true);
            }
            yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[1]));
        }

        // Update is called once per frame
        void Update()
        {
            // hasCounted makes each locked piece count once; reparenting to truck keeps it with
            // the truck body.
            foreach (GameObject truckPiece in truckPieces)
            {
                if (truckPiece.GetComponent<Utility.TruckDrag>().locked && truckPiece.GetComponent<Utility.TruckDrag>().hasCounted == false)
                {
                    partCounter += 1;
                    totalCount += 1;
                    truckPiece.GetComponent<Utility.TruckDrag>().hasCounted = true;
                    truckPiece.transform.SetParent(truck.transform);
                }
            }
            for (int i = 0; i < partcount.Length; i++)
            {
                for (int j = 0; j < partcount.Length; j++)
                {
                    // The + j covers the extra increment made after each earlier step, so entries
                    // are cumulative piece counts. With partcount {3, 4}: 3 placed pieces give
                    // partCounter 3 = 3 + 0, step 0 fires and partCounter becomes 4; one more
                    // piece gives 5 = 4 + 1 and step 1 fires. The increment also stops a step
                    // firing twice.
                    if (partCounter == partcount[j] + j)
                    {
                        moveScroll = true;
                        StartCoroutine(PlaySFX());
                        partCounter++;
                        // Reveals wood pieces 0 to partcount[j + 1] - 1 for the next step; the j
                        // bound skips this on the last step.
                        for (int x = 0; j < partcount.Length - 1 && x < partcount[j + 1]; x++)
                        {
                            woodPieces[x].SetActive(true);
                        } 
                        // On the last step, one wood piece is revealed per truck piece.
                        if (j == partcount.Length - 1)
                        {
                            for (int y = 0; y < truckPieces.Length; y++)
                            {
                                woodPieces[y].SetActive(true);
                            }
                        }
                    }
                }
            }
            // Vector3.Lerp clamps its parameter, so the scroll sits exactly on endPosition once
            // timer * lerpVelocity reaches 1, and that ends the slide.
            if (moveScroll == true)
            {
                timer += Time.deltaTime;
                Vector3 endPosition = new Vector3(scrollPositon.x, scrollPositon.y - scrollHeight, scrollPositon.z);
                Scroll.transform.position = Vector3.Lerp(scrollPositon, endPosition, timer * lerpVelocity);
                if (Scroll.transform.position == endPosition) 
                {
                    timer = 0;
                    scrollPositon = endPosition;
                    moveScroll = false;
                }
            }
         
            // Resetting totalCount makes Act2 start only once.
            if (totalCount == truckPieces.Length)
            {
                nextPhase = true;
                totalCount = 0;
            }
            if(nextPhase == true)
            {
                StartCoroutine(Act2());
                nextPhase = false;
            }
            checkBinsState();
            checkForHelpingSystem();
            checkForAct1HelpingSystem();

        }
        /// <summary>
        /// Turns on hand help after 3 seconds of waiting in a state that needs player input (red
        /// button, green button or dragging the bin back); every other state clears the timer so
        /// the next wait starts fresh.
        /// </summary>
        void checkForAct1HelpingSystem()
        {
            switch (emptyingState)
            {
                case emptyBinTypes.None:
                case emptyBinTypes.GoingUp:
                case emptyBinTypes.GoingDown:
                case emptyBinTypes.Finish:
                case emptyBinTypes.WaitForWindow:
                    enableHelpForAct1 = false;
                    act1TimerStarted = false;
                    lastAct1HelpTime = float.MaxValue;
                    break;
                case emptyBinTypes.WaitForRed:
                case emptyBinTypes.WaitForGreen:
                case emptyBinTypes.binTowardrightPlace:
                    if (!act1TimerStarted)
                    {
                        act1TimerStarted = true;
                        lastAct1HelpTime = Time.time;
                    }

                    if (Time.time - lastAct1HelpTime > 3f && !enableHelpForAct1)
                    {
                        enableHelpForAct1 = true;
                    }
                    break;

            }
        }
        /// <summary>
        /// Advances the bin state machine each frame.
        /// </summary>
        void checkBinsState()
        {
            // A bin being dragged back is done when it is not emptying, its rightPlaceIndex is 2
            // and logicEnd is unset; logicEnd makes this run once per bin before returning to
            // None.
            if (emptyingState == emptyBinTypes.binTowardrightPlace)
            {
                for (int i = 0; i < recyleBins.Length; i++)
                {
                    if (!recyleBins[i].GetComponent<binDrag>().doEmpty && recyleBins[i].GetComponent<binDrag>().rightPlaceIndex == 2 && !recyleBins[i].GetComponent<binDrag>().logicEnd)
                    {
                        recyleBins[i].GetComponent<binDrag>().logicEnd = true;
                        emptyingState = emptyBinTypes.None;
                        emptyBin.SetActive(true);
                        if (!firstBinPositioned)
                        {
                            firstBinPositioned = true;
                            StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[5]));
                        }
                    }
                }

            }
            // Sums rightPlaceIndex and picks the last bin that wants emptying and is not done;
            // finding one enters WaitForRed and shows its red button.
            if (emptyingState == emptyBinTypes.None)
            {
                int totalBinRightPlaceIndex = 0;
                emptyingIndex = -1;
                for (int i = 0; i < recyleBins.Length; i++)
                {
                    totalBinRightPlaceIndex += recyleBins[i].GetComponent<binDrag>().rightPlaceIndex;
                    if (recyleBins[i].GetComponent<binDrag>().doEmpty && !recyleBins[i].GetComponent<binDrag>().logicEnd)
                    {
                        emptyingIndex = i;
                    }
                }
                if (emptyingIndex != -1)
                {
                    emptyingState = emptyBinTypes.WaitForRed;
                    StartCoroutine(doEmptyBin(emptyingIndex));
                }
                // A total of 6 means the bins are back, for example three bins each at 2; the
                // state checks keep TruckGoHome from starting again.
                bool allBinsBack = totalBinRightPlaceIndex == 6;
                if (allBinsBack && emptyingState != emptyBinTypes.Finish && emptyingState != emptyBinTypes.WaitForWindow)
                {
                    emptyBin.SetActive(false);
                    emptyingState = emptyBinTypes.Finish;
                    StartCoroutine(TruckGoHome());
                }
            }
            // Once window and door are both closed, finishing resumes without repeating the first
            // dialogue.
            if (emptyingState == emptyBinTypes.WaitForWindow && !windowGO.GetComponent<OpenDoorAnimation>().isWindowOpen() && !doorGO.GetComponent<OpenDoorAnimation>().isWindowOpen())
            {
                emptyingState = emptyBinTypes.Finish;
                StartCoroutine(TruckGoHome(false));
            }
        }
        /// <summary>
        /// Runs the step for the current state: WaitForRed shows the red halo; GoingUp raises and
        /// empties the bin then waits for green; GoingDown lowers it, unlocks dragging and shows
        /// its target spot. Other states only wait.
        /// </summary>
        IEnumerator doEmptyBin(int binIndex)
        {
            switch (emptyingState)
            {
                case emptyBinTypes.WaitForRed:
                    redButtonHalo.SetActive(true);
                    greenButtonHalo.SetActive(false);
                    emptyBin.SetActive(false);
                    break;
                case emptyBinTypes.GoingUp:
                    redButtonHalo.SetActive(false);
                    greenButtonHalo.SetActive(false);
                    yield return StartCoroutine(playEmptyingAnimation(binIndex));

                    greenButtonHalo.SetActive(true);
                    emptyingState = emptyBinTypes.WaitForGreen;
                    if (!greenBtnSoundPlayed)
                    {
                        greenBtnSoundPlayed = true;
                        yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[6]));
                    }
                    break;
                case emptyBinTypes.GoingDown:
                    redButtonHalo.SetActive(false);
                    greenButtonHalo.SetActive(false);
                    yield return StartCoroutine(upDownBin(binIndex, false));
                    recyleBins[emptyingIndex].GetComponent<binDrag>().unlockDrag();
                    rightPlaceBins[emptyingIndex].SetActive(true);
                    emptyingState = emptyBinTypes.binTowardrightPlace;
                    break;

            }
            yield return new WaitForSeconds(1);
        }
        /// <summary>
        /// Each flag makes its dialogue (6 and 5) play only once per scene.
        /// </summary>
        private bool greenBtnSoundPlayed = false;
        private bool firstBinPositioned = false;

        /// <summary>
        /// Raises the bin, then enables its Animator and gives the animation 4 seconds.
        /// </summary>
        IEnumerator playEmptyingAnimation(int binIndex)
        {
            yield return StartCoroutine(upDownBin(binIndex, true));
            recyleBins[binIndex].GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(4);

        }
        /// <summary>
        /// Moves the bin 236 local units in 50 steps of 4.72, 0.07 seconds apart, so about 3.5
        /// seconds plus a 1 second pause; the move is relative, so lowering after raising returns
        /// the bin to its start.
        /// </summary>
        IEnumerator upDownBin(int binIndex, bool goup)
        {
            GameObject bin = recyleBins[binIndex];
            float distance = 236;
            int frameCount = 50;
            float direction = 1;
            if (!goup)
            {
                direction = -1;
            }
            for (int i = 0; i < frameCount; i++)
            {
                bin.transform.localPosition = new Vector3(bin.transform.localPosition.x,
                     bin.transform.localPosition.y + distance / frameCount * direction,
                     bin.transform.localPosition.z);
                yield return new WaitForSeconds(3.5f / frameCount);
            }
            yield return new WaitForSeconds(1);
        }
        /// <summary>
        /// Usual order: None, WaitForRed, GoingUp, WaitForGreen, GoingDown, binTowardrightPlace,
        /// back to None; Finish or WaitForWindow end the stage. This class sets GoingUp and
        /// GoingDown only through setEmptyingState.
        /// </summary>
        public enum emptyBinTypes
        {
            None, WaitForRed, GoingUp, WaitForGreen, GoingDown, binTowardrightPlace, Finish, WaitForWindow
        }

        [HideInInspector]
        public emptyBinTypes emptyingState;
        /// <summary>
        /// Runs the new state's step at once for the bin in emptyingIndex.
        /// </summary>
        public void setEmptyingState(emptyBinTypes myType)
        {
            emptyingState = myType;
            StartCoroutine(doEmptyBin(emptyingIndex));
        }
        /// <summary>
        /// With window and door closed, plays dialogue 8 or 9 (Range(0, 2) on ints never returns
        /// 2), then 11, starts the engine and loads home. Otherwise it waits in WaitForWindow after
        /// dialogue 10.
        /// </summary>
        IEnumerator TruckGoHome(bool playFirstDialoge = true)
        {
            if (playFirstDialoge)
            {
                yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[7]));
            }
            if (!windowGO.GetComponent<OpenDoorAnimation>().isWindowOpen() && !doorGO.GetComponent<OpenDoorAnimation>().isWindowOpen())
            {
                emptyingState = emptyBinTypes.Finish;
                int rnd = UnityEngine.Random.Range(0, 2);
                yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[8 + rnd]));
                yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[11]));
                yield return new WaitForSeconds(START_WAIT);
                //play Engine Sound And Animation
                yield return StartCoroutine(engine.GetComponent<EngineOnScript>().garbageTruckGoHome());
                yield return new WaitForSeconds(4.5f);
                //Go To Home Scene
                ChangeVolumeSetting(true);
                LoadHomeScene();
            }
            else
            {
                emptyingState = emptyBinTypes.WaitForWindow;
                yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[10]));
            }
        }
        /// <summary>
        /// A rise in locked pieces turns help off and restarts the idle timer; when the player
        /// idles past the help delay with pieces left, help points at the first unlocked piece.
        /// With all pieces locked, toHelpIndex keeps its last value.
        /// </summary>
        void checkForHelpingSystem()
        {
            hasSetCount = 0;
            for (int i = 0; i < truckPieces.Length; i++)
            {
                if (truckPieces[i].GetComponent<Utility.TruckDrag>().locked)
                    hasSetCount++;
            }
            
            if (lastSetCount < hasSetCount)
            {
                helpUserInFactory = false;
                lastSetCount = hasSetCount;
                lastFactorySetTime = Time.time;
            }
            for (int i = 0; i < truckPieces.Length; i++)
            {
                if (!truckPieces[i].GetComponent<Utility.TruckDrag>().locked)
                {
                    toHelpIndex = i;
                    break;
                }
            }
            if (Time.time - lastFactorySetTime >= startHelpTime && hasSetCount != truckPieces.Length)
            {
                tractorPartsPostions[toHelpIndex] = truckPieces[toHelpIndex].transform.position;
                helpUserInFactory = true;
            }
        }
        /// <summary>
        /// Transition between stages: dialogues 2 and 3, the static truck swapped for the animated
        /// one with engine sound, a black cover after 5 seconds, the bin stage set up behind it,
        /// then the cover animated off and dialogue 4 after 8 seconds.
        /// </summary>
        IEnumerator Act2()
        {
            yield return new WaitForSeconds(2);
            Utility.AudioManager.instance.resetAllAudio(false); 
            yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[2]));
            yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[3]));
            truck.SetActive(false);
            truckWood.SetActive(false);
            playTruckEngineSound();
            animTruck.SetActive(true);
            yield return new WaitForSeconds(5);
            blackArea.SetActive(true);
            yield return new WaitForSeconds(1.1f);
            ChangeVolumeSetting(true);
            for (int i = 0; i < recyleBins.Length; i++)
            {
                recyleBins[i].SetActive(true);
            }
            for (int i = 0; i < rightPlaceBins.Length; i++)
            {
                rightPlaceBins[i].SetActive(false);
            }
            emptyBin.SetActive(false);
            factory.SetActive(false);
            act1.SetActive(true);

            blackArea.GetComponent<Animator>().SetBool("Off", true);
            yield return new WaitForSeconds(8);
            emptyBin.SetActive(true);
            yield return StartCoroutine(Utility.AudioManager.instance.playDialog(dialogues[4]));
            //Act1 Starts
        }
        /// <summary>
        /// Audio is reset before the scene name is checked, so an empty name still silences the
        /// scene.
        /// </summary>
        public void LoadHomeScene()
        {
            Utility.AudioManager.instance.resetAllAudio(true);
            if (!string.IsNullOrEmpty(homeSceneName))
            {
                ChangeVolumeSetting(true);
                SceneManager.LoadScene(homeSceneName);
            }
        }
        /// <summary>
        /// The roller clip is cut off after one second.
        /// </summary>
        IEnumerator PlaySFX()
        {
            ASource.PlayOneShot(rollerSfx);
            yield return new WaitForSeconds(1);
            ASource.Stop();
        }
        void playTruckEngineSound()
        {
            Utility.AudioManager.instance.PlaySFXClip(engineSound, false);
        }
        private void SetPositionsForHelpingSystem()
        {
            for (int i = 0; i < woodPieces.Length; i++)
            {
                tractorTruckCorrectPositions[i] = woodPieces[i].transform.position;
            }
        }

        /// <summary>
        /// Target for the help hand: one unit left of and below the bin's target spot, or the red
        /// or green halo; Vector3.one when no target applies.
        /// </summary>
        public Vector3 getHandHelperPosition()
        {
            if (emptyingState == emptyBinTypes.binTowardrightPlace)
            {
                return new Vector3(rightPlaceBins[emptyingIndex].transform.position.x -1, rightPlaceBins[emptyingIndex].transform.position.y - 1, rightPlaceBins[emptyingIndex].transform.position.z);
            }
            if (emptyingState == emptyBinTypes.WaitForRed)
            {
                return redButtonHalo.transform.position;
            }
            if (emptyingState == emptyBinTypes.WaitForGreen)
            {
                return greenButtonHalo.transform.position;
            }
            return Vector3.one;
        }
    }
}
