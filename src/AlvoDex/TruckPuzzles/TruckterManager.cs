using System.Collections;
using UnityEngine;
using AlvoDex.Utility;
using UnityEngine.SceneManagement;

namespace AlvoDex.TruckPuzzles {
    [DisallowMultipleComponent]
    public class TruckterManager : ManagersParent {
        public const float START_WAIT = 1.5f;
        [HideInInspector]
        public int limberCount;
        [Header("UI Objects")]
        public GameObject factory;
        public GameObject act1;
        public GameObject Scroll;
        public GameObject truck, truckBody, truckWood, animTruck, engine;

        [Header("Game Object Refrences")]
        public GameObject[] woodPieces;
        public GameObject[] truckPieces;
        public int[] partcount;
        public float scrollHeight;
        public GameObject[] limbers;
        public Transform[] limberRightPlaces;
        public GameObject resetButton, _base;

        [Header("Sound Clips")]
        public AudioClip[] dialogues;
        [Header("Between BlackArea")]
        public GameObject blackArea;
        [Header("Lerp Velocity")]
        [Range(2f, 5f)]
        public float lerpVelocity = 2f;
        [Header("Home Scene Name")]
        public string homeSceneName = "2-4- TruckPuzzles";
        [Header("SoundEffects")]
        public AudioClip mainMusic;
        public AudioSource ASource;
        public AudioClip rollerSfx;

        private int partCounter, totalCount;
        private Vector3 scrollPositon;
        private bool placeLimber, resetLimbers,moveScroll;

        private float timer, limberTimer;

        private bool nextPhase;
        [HideInInspector]
        public Vector3[] tractorPartsPostions;
        [HideInInspector]
        public Vector3[] tractorTruckCorrectPositions;

        private float lastFactorySetTime;
        private int hasSetCount;
        private int lastSetCount;
        [HideInInspector]
        public bool helpUserInFactory;
        [HideInInspector]
        public int toHelpIndex;
        bool truckLeft;
        private void Awake() {
            tractorPartsPostions = new Vector3[13];
            tractorTruckCorrectPositions = new Vector3[13];
            lastFactorySetTime = Time.time;
            truckLeft = false;

            if (factory != null) {
                factory.SetActive(true);
            }

            if (act1 != null) {
                act1.SetActive(false);
            }

            if (woodPieces != null || woodPieces.Length != 0) {
                foreach (GameObject wood in woodPieces) {
                    wood.SetActive(false);
                }
            }

            if (animTruck != null) {
                animTruck.SetActive(false);
            }

            if (blackArea != null) {
                blackArea.SetActive(false);
            }

            if (resetButton != null) {
                resetButton.SetActive(false);
            }
        }

        private void Start() {
            SetPositionsForHelpingSystem();
            SettingScript.Instance.Reset();
            scrollPositon = Scroll.transform.position;
            StartCoroutine(FactoryHelper());

            if (!AudioManager.instance.mute && mainMusic != null) {
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            }

            ChangeVolumeSetting(false);
        }

        /// <summary>
        /// در ابتدای ماموریت خودشان بریدن چوب های ماشین را انجام می دهند
        /// </summary>
        /// <returns></returns>
        private IEnumerator FactoryHelper() {
            yield return new WaitForSeconds(1f);
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[0]));
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(PlaySFX());
            yield return new WaitForSeconds(0.5f);
            //پیشروی اسکرول   مرحله با صحبت در  بعداز
            moveScroll = true;
            for (int x = 0; x < partcount[0]; x++) {
                woodPieces[x].SetActive(true);
            }
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[1]));
        }

        private void Update() {
            // Each locked truck piece is counted once, guarded by hasCounted, and reparented under
            // the truck so the truck carries it once assembled.
            foreach (GameObject truckPart in truckPieces) {
                var partDrag = truckPart.GetComponent<TruckDrag>();
                if (partDrag.locked && !partDrag.hasCounted) {
                    partCounter++;
                    totalCount++;
                    partDrag.hasCounted = true;
                    truckPart.transform.SetParent(truck.transform);
                }
            }
            //if and for loop decribe in each phase active which parts

            for (int j = 0; j < partcount.Length; j++) {
                for (int i = 0; i < partcount.Length; i++) {
                    // A phase ends when partCounter equals that phase's part count plus i, since
                    // each finished phase adds one extra increment to partCounter. With partcount
                    // {3,4}, phase 0 ends at 3, then the counter becomes 4 and phase 1 ends at
                    // 4+1=5.
                    if (partCounter == partcount[i] + i) {
                        moveScroll = true;
                        StartCoroutine(PlaySFX());
                        // This extra increment stops the same phase from matching again on the
                        // next frame, and it is why later phase thresholds are offset by i.
                        partCounter++;
                        // The next phase's wood pieces are shown from index 0. The i bound stops
                        // partcount[i + 1] from being read past the end in the last phase.
                        for (int k = 0; i < partcount.Length - 1 && k < partcount[i + 1]; k++) {
                            woodPieces[k].SetActive(true);
                        }

                        // After the last phase every wood piece up to the truck piece count is
                        // shown. This assumes woodPieces holds at least as many entries as
                        // truckPieces.
                        if (i == partcount.Length - 1) {

                            for (int k = 0; k < truckPieces.Length; k++) {
                                woodPieces[k].SetActive(true);
                            }
                        }
                    }
                }
            }
            // The scroll lerps down by scrollHeight from its stored start. It stops only once the
            // position equals the target exactly, then that target becomes the new start for the
            // next phase.
            if (moveScroll) {
                timer += Time.deltaTime;
                Vector3 scrollTarget = new Vector3(scrollPositon.x, scrollPositon.y - scrollHeight, scrollPositon.z);
                // timer times lerpVelocity reaches 1 after 1/lerpVelocity seconds. With
                // lerpVelocity 2 each move takes 0.5 s.
                Scroll.transform.position = Vector3.Lerp(scrollPositon, scrollTarget, timer * lerpVelocity);

                if (Scroll.transform.position == scrollTarget) {
                    timer = 0;
                    moveScroll = false;
                    scrollPositon = scrollTarget;
                }
            }

            // Once every truck piece is locked, the flag starts Act2 once. totalCount is cleared
            // so the flag is not raised again by the same count.
            if (totalCount == truckPieces.Length) {
                nextPhase = true;
                totalCount = 0;
            }

            #region Limbers fncs

            if (nextPhase) {
                StartCoroutine(Act2());
                nextPhase = false;
            }

            // placeLimber is set by one limber and consumed in the same pass. The snap then
            // applies to whichever limber is being visited at that moment, and it uses the slot
            // for the current limberCount.
            foreach (GameObject limber in limbers) {
                LimberDrag limberDrag = limber.GetComponent<LimberDrag>();
                if (limberDrag.locked && !limberDrag.hasCounted) {
                    limberCount++;
                    limberDrag.hasCounted = true;
                    placeLimber = true;
                }

                if (placeLimber) {
                    // Only x is snapped to the slot, so y and z keep the dropped position.
                    // limberCount is at least 1 here, which keeps the index in range.
                    limberDrag.transform.position = new Vector3(limberRightPlaces[limberCount - 1].position.x,
                        limberDrag.transform.position.y, limberDrag.transform.position.z);
                    limberDrag.gameObject.layer = 10;
                    limberDrag.GetComponent<SpriteRenderer>().sortingOrder = 2;

                    placeLimber = false;
                }
            }

            // truckLeft is set as the first statement of TruckGoHome, so the coroutine starts only
            // once even though the count stays at 4.
            if (limberCount == 4 && truckLeft == false) {
                StartCoroutine(TruckGoHome());
            }

            // Reset glides every limber back to startPos over about 2 s of limberTimer, with
            // gravity off. Counters and lock flags are cleared once every limber is back on its
            // start.
            if (resetLimbers) {
                limberTimer += Time.deltaTime;
                foreach (GameObject limber in limbers) {
                    LimberDrag limberDrag = limber.GetComponent<LimberDrag>();
                    limberDrag.GetComponent<Rigidbody2D>().gravityScale = 0;
                    limberDrag.gameObject.layer = 8;
                    limberDrag.GetComponent<SpriteRenderer>().sortingOrder = 8;
                    limberDrag.transform.position = Vector3.Lerp(limberDrag.transform.position, limberDrag.startPos,
                        limberTimer * 0.5f);

                    if (System.Array.TrueForAll(limbers, l => l.transform.position == l.GetComponent<LimberDrag>().startPos)) {
                        foreach (GameObject placedLimber in limbers) {
                            LimberDrag placedDrag = placedLimber.GetComponent<LimberDrag>();
                            resetLimbers = false;
                            placedDrag.locked = false;
                            placedDrag.hasCounted = false;
                            limberCount = 0;
                            limberTimer = 0;
                        }
                    }
                }
            }

            #endregion

            checkForHelpingSystem();
        }

        IEnumerator TruckGoHome() {
            truckLeft = true;
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[3]));
            yield return new WaitForSeconds(3f);
            for (int i = 0; i < limbers.Length; i++) {
                limbers[i].transform.parent = truckBody.transform;
                limbers[i].transform.localScale = new Vector3(1, 1, 1);
            }
            engine.GetComponent<EngineOnScript>().trucktorGoHome();
            yield return new WaitForSeconds(4.5f);
            LoadHomeScene();
        }

        /// <summary>
        /// با استفاده از ااین فنکتشن بررسی می کنیم که بازیکن تا چه اندازه کار لرا بجز
        /// این کار در متد های بالا به این صورت هست که ما هر دفعه پارت چوب هارا ست می کنیم 
        /// متغیر سبدی را افزایش می دهیم بعد از هر حرکت با بررسی حالت قبلی اگر تعداد حرکاتمان افزایش نداشت به این معنی هست که کاربر هدفش را پیدا نکرده بعد از گذشت یک زمان مشخص به او در پیدا کردن هدف استارت هلپ بدهیم
        /// در اینجا ما بررسی می کنیم که پارت مرحله حاضر که نباید ست شده باشد را پیدا کرده و برابر نقطه مشخص شده می کنیم تا انیمیت کارکنگ نیز ان قسمت را نشان بدهد
        /// </summary>
        private void checkForHelpingSystem() {
            // Help state restarts the idle timer whenever the locked count grows. After
            // startHelpTime seconds without progress, help is switched on for the first unlocked
            // piece.
            hasSetCount = 0;
            for (int i = 0; i < truckPieces.Length; i++) {
                if (truckPieces[i].GetComponent<TruckDrag>().locked) {
                    hasSetCount++;
                }
            }
            if (lastSetCount < hasSetCount) {
                helpUserInFactory = false;
                lastSetCount = hasSetCount;
                lastFactorySetTime = Time.time;
            }
            // If every piece is locked, the loop finds none and toHelpIndex keeps its last value.
            // The hasSetCount check below keeps help off in that case.
            for (int i = 0; i < truckPieces.Length; i++) {
                if (truckPieces[i].GetComponent<TruckDrag>().locked == false) {
                    toHelpIndex = i;
                    break;
                }
            }
            if (Time.time - lastFactorySetTime >= startHelpTime && hasSetCount != truckPieces.Length) {
                tractorPartsPostions[toHelpIndex] = truckPieces[toHelpIndex].transform.position;
                helpUserInFactory = true;
            }
        }

        public void ResetLimbers() {
            resetLimbers = true;
            // The LimbersDragManager is looked up through the first limber's parent, so all
            // limbers are expected to share that parent.
            limbers[0].transform.parent.GetComponent<LimbersDragManager>().Reset();
        }

        /// <summary>
        /// در این قسمت با اتمام بخش اول یعنی مونتاژ کردن ماشین چوبی ما یک صحنه ای از ترکتوری نشان می دهیم که دارد چوب ها را به سمت ماشین میبرد
        /// و در همین حین قطعات لاستیک ماشین را نشان میدهیم که بیاییم با در گوشه نمایش ظاهر می شوند
        /// </summary>
        /// <returns></returns>
        private IEnumerator Act2() {
            yield return new WaitForSeconds(1f);
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[4]));
            truck.SetActive(false);
            truckWood.SetActive(false);
            animTruck.SetActive(true);
            // The waits follow the tractor animation and the black-area transition. Factory and
            // act1 are swapped while the black area covers the screen, 1.1 s after it appears.
            yield return new WaitForSeconds(6f);
            blackArea.SetActive(true);
            yield return new WaitForSeconds(1.1f);
            ChangeVolumeSetting(true);
            factory.SetActive(false);
            act1.SetActive(true);
            blackArea.GetComponent<Animator>().SetBool("Off", true);
            yield return new WaitForSeconds(2f); // Desc: for black area disappear animation
            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[7]));
            yield return new WaitForSeconds(7f);
            //چینش دوتایر ها
            if (Random.Range(0, 2) == 0) {
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[2]));
            } else {
                yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[5]));
            }

            yield return StartCoroutine(AudioManager.instance.playDialog(dialogues[6]));
        }

        public void LoadHomeScene() {
            if (!string.IsNullOrEmpty(homeSceneName)) {
                ChangeVolumeSetting(true);
                SceneManager.LoadScene(homeSceneName);
            }
        }


        private IEnumerator PlaySFX() {
            // Stop after 1 s also cuts any other clip playing on ASource.
            ASource.PlayOneShot(rollerSfx);
            yield return new WaitForSeconds(1f);
            ASource.Stop();
        }

        /// <summary>
        /// این قسمت باعث می شود ما جایگاه واقعی اشیا را روی صحنه پیدا کنیم
        /// </summary>
        private void SetPositionsForHelpingSystem() {
            // Correct positions are captured in Start, before any piece can move. The arrays hold
            // 13 entries, so woodPieces must not exceed 13.
            for (int i = 0; i < woodPieces.Length; i++) {
                tractorTruckCorrectPositions[i] = woodPieces[i].transform.position;
            }
        }
    }
}
