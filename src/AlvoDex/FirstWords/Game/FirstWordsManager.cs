/*
 * Runs a three-act word game: in Act 1 the player drags whole picture cards onto boards, in Act 2
 * right halves onto left halves, and in Act 3 the player taps the picture whose word clip was
 * played, over rounds with more and more cards. Start builds every random pairing for Acts 1 and 2
 * in advance. Update slides each card stack into place, enables drag scripts one card at a time
 * from the top of the stack down, and counts locked cards to start the Act2 and Act3 coroutines.
 * Those coroutines swap the act objects behind the blackArea transition and play the dialogues,
 * then per-round coroutines lay out Act 3 cards until the public WinAct3 reaches the last round.
 * The scene then reports its end, stores progress and loads a scene chosen by levelIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AlvoDex.Utility;
using AlvoDex.FireBase;
using AlvoDex.Game;

namespace AlvoDex.FirstWords.Game
{
    /// <summary>
    /// Only one manager fits on a GameObject, but Instance is simply overwritten in each Awake, so
    /// the manager that woke most recently is the one other scripts reach.
    /// </summary>
    [DisallowMultipleComponent]
    public class FirstWordsManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds EndGame waits after showing the closing balloon, before LoadNextScene adds its
        /// own timeToLoad delay.
        /// </summary>
        public const float START_WAIT = 1.5f;

        /// <summary>
        /// Set in Awake, so it is null for any script that reads Instance before this component has
        /// woken.
        /// </summary>
        private static FirstWordsManager instance;
        public static FirstWordsManager Instance
        {
            get { return instance; }
        }

        #region "Public Veriables"

        #region Viribles Settings

        [Header("UI Objects")]
        public GameObject act1;
        public GameObject act2;
        public GameObject act3;

        [Header("Act-1 Game Objects Refrences")]

        [Range(25f, 50f)]
        public float cardShuffleX = 35f;
        [Range(25f, 50f)]
        public float cardShuffleY = 35f;


        /// <summary>
        /// Act 1 targets: board i shows sprites[randomSelect[i]]. Start creates one card per board
        /// and indexes nine hatch objects and cardList[8], so the scene needs at least nine boards
        /// and at least as many sprites as boards.
        /// </summary>
        public GameObject[] boards;

        public GameObject cards;
        public GameObject card;

        public Sprite[] sprites;

        /// <summary>
        /// Indexed with the same numbers as sprites, so Clipes[k] must be the word for sprites[k],
        /// and Clipes needs at least as many entries as sprites.
        /// </summary>
        public AudioClip[] Clipes;

        /// <summary>
        /// Hatch overlays: Start and Act2 pick index 0 to 4, and 4 reuses HashurSp[0] flipped
        /// vertically, so HashurSp needs at least four sprites.
        /// </summary>
        public GameObject[] HashurObj;
        public Sprite[] HashurSp;

        public Transform cardPlace;
        public GameObject baloon;


        //mix cards
        int[] randomSelect;

        /// <summary>
        /// Per-card sprite index and target-board index for Act 1, kept paired by the parallel
        /// shuffle in Start.
        /// </summary>
        public int[] randomSelect2;
        public int[] randomSelect3;

        [Header("Act-2 Game Objects Refrences")]

        public GameObject[] halfCards;
        public Transform halfCardPlace;
        public Transform halfpos2;
        public Transform halfpos3;
        public GameObject monkey;
        public GameObject cardBoxAct2;
        public GameObject plane;
        public GameObject[] boardesObj;
        public GameObject[] rightPlaceObj;
        public GameObject[] HashurHalfobj;

        public Sprite[] rightHalfsp;
        public Sprite[] leftHallfsp;

        /// <summary>
        /// randomSelect4 is a permutation of the half-sprite indexes, randomSelect5 the three left
        /// halves shown on the Act 2 boards, and randomSelect6 the slot each half card must reach.
        /// </summary>
        public int[] randomSelect4;
        public int[] randomSelect5;
        public int[] randomSelect6;

        #region "private veriables"
        /// <summary>
        /// shuffle and shuffle2 switch on the Update slide of the Act 1 and Act 2 stacks; each
        /// turns itself off once a card lands.
        /// </summary>
        private bool shuffle;
        private bool shuffle2;
        private bool finish;
        /// <summary>
        /// Shared by both slides; the Act 1 slide resets it to zero when it ends, so the Act 2
        /// slide starts from zero as well.
        /// </summary>
        private float timer;
        /// <summary>
        /// Cards already counted as placed; the hasCounted flag on each drag script keeps a card
        /// from adding twice.
        /// </summary>
        private int cardCounter;
        private int halfCardCounter;
        #endregion


        #endregion

        #region Sound CLips

        [Header("Sound Clips")]
        public AudioClip firstDialogue;
        public AudioClip secondDialogue;
        public AudioClip thirdDialogue;
        public AudioClip fourthDialogue;
        public AudioClip fifthDialogue;
        /// <summary>
        /// Copied into every Act 1 card's drag script in Start, so later changes to these arrays do
        /// not reach existing cards.
        /// </summary>
        public AudioClip[] goodJobes;
        public AudioClip[] badJobes;



        #endregion

        #region Level2 BlackArea Settings

        [Header("Between BlackArea")]
        public GameObject blackArea;

        #endregion


        #region Act-3
        [Header("Act-3 Game Objects Refrences")]
        public GameObject correctCard;

        [Header("Act-3 Game Objects Refrences")]
        public GameObject buttonRepeadAct3;
        public GameObject dialogObg;
        public GameObject cardBalonAct3;
        /// <summary>
        /// Six Act 3 card slots; a round with n cards uses the first n, so a round can have at most
        /// six.
        /// </summary>
        public GameObject[] CardLeveles3 = new GameObject[6];
        public SpriteRenderer[] Card3Sprite = new SpriteRenderer[6];
        public DialogAct3 dialogAct3;
        /// <summary>
        /// Becomes 2 when round 1 starts and level[0] + 1 on each win.
        /// </summary>
        public int counterAct3 = 0;
        #endregion

        #region Home Buuton Settings

        [Header("Home Button Settings")]
        public float timeToLoad;
        public int levelIndex;
        [Header("Time Settings")]
        [Range(0f, 25f)]
        public float firstDialogueTime = 2f;
        [Range(0f, 25f)]
        public float secondDialogueTime = 2f;
        [Range(0f, 25f)]
        public float thirdDialogueTime = 2f;
        [Range(0f, 25f)]
        public float fourthDialogueTime = 2f;
        [Range(0f, 25f)]
        public float fifthDialogueTime = 2f;
        /// <summary>
        /// Used by LoadHomeScene and by LoadScene when levelIndex is 3; both return without loading
        /// if it is empty.
        /// </summary>
        private string HomeSceneName = "2-3- FirstWords";

        #endregion

        [Header("Music")]
        public AudioClip mainMusic;
        #endregion
        int randomNumber;

        #region Hidden Veriables
        [HideInInspector]
        public List<GameObject> cardList = new List<GameObject>();
        List<int> takeList = new List<int>();
        #endregion

        [Header("public ")]
        public int counterAnim = 0;

        public ParticleSystem flowerParticle;
        /// <summary>
        /// Only the Act 1 objects start visible; the act swaps later in Act2 and Act3 depend on
        /// this starting state.
        /// </summary>
        void Awake()
        {
            instance = this;
            //make Act-1 enable
            if (act1 != null)
                act1.SetActive(true);

            if (act2 != null)
                act2.SetActive(false);

            if (act3 != null)
                act3.SetActive(false);

            if (blackArea != null)
                blackArea.SetActive(false);

            if (baloon != null)
                baloon.SetActive(false);

            if (plane != null)
                plane.SetActive(false);

        }
        // Use this for initialization
        void Start()
        {
            #region "FireBase"
            // Analytics use 1-based level numbers, so levelIndex 0 is reported as level 1.
            FireBaseData.Instance.LevelStart("Firstwords", levelIndex + 1);

            #endregion

            #region "Music"
            if (!AudioManager.instance.mute && mainMusic != null)
                AudioManager.instance.PlayBackgroundMusic(mainMusic);
            #endregion
            GameManager.Instance.regularCounter++;
            GameManager.Instance.rewardedCounter++;
            // With nine boards this is 8, the same top card that StartFirstAnim animates.
            counterAnim = boards.Length - 1;
            randomSelect = new int[sprites.Length];
            randomSelect2 = new int[boards.Length];
            randomSelect3 = new int[boards.Length];
            // Random.Range with int bounds leaves out the maximum, so this gives 0 to 4, and 4
            // means a flipped copy of pattern 0.
            int hatchPattern = UnityEngine.Random.Range(0, 5);
            for (int i = 0; i < 9; i++)
            {
                if (hatchPattern != 4)
                    HashurObj[i].GetComponent<SpriteRenderer>().sprite = HashurSp[hatchPattern];
                else
                {
                    HashurObj[i].GetComponent<SpriteRenderer>().sprite = HashurSp[0];
                    HashurObj[i].GetComponent<SpriteRenderer>().flipY = true;
                }
            }
            // Starts as the identity 0..n-1 and is then changed only by swaps, so every sprite
            // index appears exactly once; each pass swaps two random slots, and a slot may be
            // swapped with itself.
            for (int i = 0; i < randomSelect.Length; i++)
            {
                randomSelect[i] = i;
            }

            int swapped = 0;
            for (int i = 0; i < randomSelect.Length; i++)
            {
                int one = UnityEngine.Random.Range(0, randomSelect.Length);
                int other = UnityEngine.Random.Range(0, randomSelect.Length);
                swapped = randomSelect[one];
                randomSelect[one] = randomSelect[other];
                randomSelect[other] = swapped;
            }
            // The first boards.Length entries of the permutation become the board sprites, so no
            // sprite is shown on two boards; randomSelect3 starts as the identity board order.
            for (int i = 0; i < boards.Length; i++)
            {
                randomSelect2[i] = randomSelect[i];
                randomSelect3[i] = i;
            }
            // randomSelect2 and randomSelect3 are swapped at the same two indexes, so the pairing
            // randomSelect2[k] == randomSelect[randomSelect3[k]] always holds. Card k shows that
            // sprite and targets board randomSelect3[k], which shows the same sprite, so every
            // card has exactly one matching board.
            for (int i = 0; i < randomSelect2.Length; i++)
            {
                int one = UnityEngine.Random.Range(0, randomSelect2.Length);
                int other = UnityEngine.Random.Range(0, randomSelect2.Length);
                swapped = randomSelect2[one];
                randomSelect2[one] = randomSelect2[other];
                randomSelect2[other] = swapped;
                swapped = randomSelect3[one];
                randomSelect3[one] = randomSelect3[other];
                randomSelect3[other] = swapped;
            }
            // Adds a SpriteRenderer to each board's first child and builds one card per board, so
            // both child objects must exist and must not already have a SpriteRenderer.
            for (int i = 0; i < boards.Length; i++)
            {
                GameObject boardPictureObj = boards[i].transform.GetChild(0).gameObject;
                SpriteRenderer boardPicture = boardPictureObj.AddComponent<SpriteRenderer>(); //   Add component
                boardPicture.sprite = sprites[randomSelect[i]];
                boardPicture.sortingOrder = 4;

                //Create GameObject Card 
                GameObject newCard = Instantiate(card, cards.transform); //Instantiant Card UI / Prefab
                // Each later card spawns cardShuffleX and cardShuffleY further down-left, so with
                // 35 the third card starts 70 units off the first. The prefab itself stays put.
                newCard.transform.position = new Vector3(newCard.transform.position.x - cardShuffleX * i, newCard.transform.position.y - cardShuffleY * i, newCard.transform.position.z);

                newCard.transform.eulerAngles = new Vector3(newCard.transform.eulerAngles.x, 0, UnityEngine.Random.Range(-10f, 10f));
                cardList.Add(newCard);  //Add newCard  in list
                newCard.layer = 8;
                // Each card sits above the one before and its picture sits one step above its
                // frame; with 10 sprites the step is 2, so card 0 gets 5 and 6, card 1 gets 8 and
                // 9, and card 2 gets 11 and 12.
                newCard.GetComponent<SpriteRenderer>().sortingOrder = i + 5 + ((sprites.Length / 5) * i);
                newCard.GetComponent<SpriteRenderer>().enabled = true;

                NoOrderDragScript cardDrag = newCard.AddComponent<NoOrderDragScript>();
                // The drag script waits this many seconds after being enabled, so the first card
                // stays still until the first dialogue ends.
                if (firstDialogue != null)
                    cardDrag.timeBeforeStart = firstDialogue.length;
                else
                    cardDrag.timeBeforeStart = 1f;
                cardDrag.goodJobes = new AudioClip[goodJobes.Length];
                cardDrag.BadJobes = new AudioClip[badJobes.Length];
                for (int j = 0; j < goodJobes.Length; j++)
                {
                    cardDrag.goodJobes[j] = goodJobes[j];
                }
                for (int j = 0; j < badJobes.Length; j++)
                {
                    cardDrag.BadJobes[j] = badJobes[j];
                }
                // cardList[i] is newCard here, since it was just added as element i.
                cardDrag.setlayer = cardList[i].GetComponent<SetLayer>();
                // Index randomSelect3[i] is the board that shows sprites[randomSelect2[i]], the
                // same picture as this card, by the pairing set up above.
                cardDrag.rightPlace = boards[randomSelect3[i]];
                // Starts disabled; Update enables cards one at a time from the top of the stack.
                cardDrag.enabled = false;
                cardDrag.soundClip = Clipes[randomSelect2[i]];


                GameObject cardPictureObj = newCard.transform.GetChild(0).gameObject;
                SpriteRenderer cardPicture = cardPictureObj.AddComponent<SpriteRenderer>();
                cardPicture.sprite = sprites[randomSelect2[i]];
                cardPicture.sortingOrder = i + 6 + ((sprites.Length / 5) * i);
                // Turns on the Update slide that gathers the fanned-out cards onto cardPlace.
                shuffle = true;
            }

            #region "Act2"
            // Builds the Act 2 halves the same way: a permutation of leftHallfsp indexes, of which
            // Act2 uses the first three for the right halves on halfCards 0 to 2.
            randomSelect4 = new int[leftHallfsp.Length];
            randomSelect5 = new int[3];
            randomSelect6 = new int[3];
            for (int i = 0; i < randomSelect4.Length; i++)
            {
                randomSelect4[i] = i;
            }

            for (int i = 0; i < randomSelect4.Length; i++)
            {
                int one = UnityEngine.Random.Range(0, randomSelect4.Length);
                int other = UnityEngine.Random.Range(0, randomSelect4.Length);
                swapped = randomSelect4[one];
                randomSelect4[one] = randomSelect4[other];
                randomSelect4[other] = swapped;
            }
            // randSelect6 starts as 0, 1, 2 and is swapped in step with randomSelect5, so board k
            // shows the left half of half card randSelect6[k].
            int[] randSelect6 = new int[3];
            for (int i = 0; i < 3; i++)
            {
                randomSelect5[i] = randomSelect4[i];
                randSelect6[i] = i;
            }
            for (int i = 0; i < 3; i++)
            {
                int one = UnityEngine.Random.Range(0, randomSelect5.Length);
                int other = UnityEngine.Random.Range(0, randomSelect5.Length);
                swapped = randomSelect5[one];
                randomSelect5[one] = randomSelect5[other];
                randomSelect5[other] = swapped;
                swapped = randSelect6[one];
                randSelect6[one] = randSelect6[other];
                randSelect6[other] = swapped;
            }

            // Inverts randSelect6: randomSelect6[c] is the board that matches half card c. For
            // example, randSelect6 = 2, 0, 1 gives randomSelect6 = 1, 2, 0, and half card 0 goes
            // to board 1, whose randSelect6 entry is 0.
            for (int i = 0; i < 3; i++)
            {
                if (randSelect6[i] == 0)
                    randomSelect6[0] = i;
                if (randSelect6[i] == 1)
                    randomSelect6[1] = i;
                if (randSelect6[i] == 2)
                    randomSelect6[2] = i;
            }
            #endregion
            // Starts the top card's animation after a second while the first dialogue plays.
            StartCoroutine(StartFirstAnim());
            if (firstDialogue != null)
            {
                AudioManager.instance.DialogueSource().PlayOneShot(firstDialogue);
            }
        }
        /// <summary>
        /// Uses cardList[8], the top card when there are nine boards.
        /// </summary>
        private IEnumerator StartFirstAnim()
        {
            yield return new WaitForSeconds(1f);
            cardList[8].GetComponent<SetLayer>().StartAnime();
        }
        // Update is called once per frame
        void Update()
        {
            if (shuffle)
            {
                timer += Time.deltaTime;
                foreach (var item in cardList)
                {
                    // Lerp starts from the current position each frame with t = timer * 0.35, so
                    // cards ease in and land exactly once t reaches 1, about 2.9 seconds in; the
                    // first card found at cardPlace ends the slide and resets timer.
                    item.transform.position = Vector3.Lerp(item.transform.position, cardPlace.position, timer * 0.35f);
                    if (item.transform.position == cardPlace.position)
                    {
                        shuffle = false;
                        timer = 0f;
                    }
                }
            }
            // Going from the top card down, the top card is enabled first with its starting delay,
            // and each lower card is enabled with no delay once the card above it is enabled and
            // locked, so cards become draggable one at a time.
            for (int i = cardList.Count - 1; i >= 0; i--)
            {
                if (i == cardList.Count - 1 && !cardList[i].GetComponent<NoOrderDragScript>().enabled)
                {
                    cardList[i].GetComponent<NoOrderDragScript>().enabled = true;
                }
                else if (i < cardList.Count - 1 && cardList[i + 1].GetComponent<NoOrderDragScript>().enabled && cardList[i + 1].GetComponent<NoOrderDragScript>().locked)
                {
                    cardList[i].GetComponent<NoOrderDragScript>().timeBeforeStart = 0f;
                    cardList[i].GetComponent<NoOrderDragScript>().enabled = true;
                }
            }

            // A locked card is one the drag script has placed; it counts once and drops to sorting
            // orders 3 and 4, which puts its picture level with the board picture.
            foreach (var item in cardList)
            {
                NoOrderDragScript cardDrag = item.GetComponent<NoOrderDragScript>();
                if (cardDrag.locked && !cardDrag.hasCounted)
                {
                    cardDrag.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    cardDrag.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;
                    cardCounter++;
                    cardDrag.hasCounted = true;
                }
            }
            // When every card has been placed, Act2 starts once; resetting the counter and the
            // hasCounted flags keeps it from starting again.
            if (cardCounter == cardList.Count)
            {
                StartCoroutine(Act2());
                cardCounter = 0;
            }
            //Act-2
            #region "Act 2"
            if (shuffle2)
            {
                timer += Time.deltaTime;
                // Each half card is matched by its GameObject name to its own resting point, so
                // renaming these objects stops them from moving.
                foreach (var item in halfCards)
                {
                    if (item.name == "Cards_88")
                    {
                        item.transform.position = Vector3.Lerp(item.transform.position, halfCardPlace.position, timer * 0.35f);
                        if (item.transform.position == halfCardPlace.position)
                        {
                            shuffle2 = false;
                            timer = 0f;
                        }
                    }
                    if (item.name == "Cards_90")
                    {
                        item.transform.position = Vector3.Lerp(item.transform.position, halfpos2.position, timer * 0.35f);
                        if (item.transform.position == halfpos2.position)
                        {
                            shuffle2 = false;
                            timer = 0f;
                        }
                    }
                    if (item.name == "Cards_92")
                    {
                        item.transform.position = Vector3.Lerp(item.transform.position, halfpos3.position, timer * 0.35f);
                        if (item.transform.position == halfpos3.position)
                        {
                            shuffle2 = false;
                            timer = 0f;
                        }
                    }
                }
            }

            // Same top-down unlock as Act 1, but the top half card always waits 1 second. This
            // loop runs every frame from the start of the scene, not only during Act 2.
            for (int i = halfCards.Length - 1; i >= 0; i--)
            {
                if (i == halfCards.Length - 1 && !halfCards[i].GetComponent<NoOrderDragScript>().enabled)
                {
                    halfCards[i].GetComponent<NoOrderDragScript>().timeBeforeStart = 1f;
                    halfCards[i].GetComponent<NoOrderDragScript>().enabled = true;
                }
                else if (i < halfCards.Length - 1 && halfCards[i + 1].GetComponent<NoOrderDragScript>().enabled && halfCards[i + 1].GetComponent<NoOrderDragScript>().locked)
                {
                    halfCards[i].GetComponent<NoOrderDragScript>().timeBeforeStart = 0f;
                    halfCards[i].GetComponent<NoOrderDragScript>().enabled = true;
                }
            }

            // Each placed half card counts once, drops to sorting order 3 and makes the monkey
            // jump; once all of them are placed, Act3 starts.
            foreach (var item in halfCards)
            {
                NoOrderDragScript halfCardDrag = item.GetComponent<NoOrderDragScript>();
                if (halfCardDrag.locked && !halfCardDrag.hasCounted)
                {
                    halfCardDrag.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    halfCardCounter++;
                    halfCardDrag.hasCounted = true;
                    monkey.GetComponent<Animator>().SetTrigger("Jump");
                }
            }
            if (halfCardCounter == halfCards.Length)
            {
                halfCardCounter = 0;
                StartCoroutine(Act3());
            }
            #endregion
        }
        #region "Act 2 Coroutine"

        /// <summary>
        /// Runs after Act 1 ends: it fills in the Act 2 cards, boards and targets, shows the
        /// balloon, fades in blackArea, plays the second dialogue and then swaps Act 1 for Act 2
        /// and starts the half-card slide.
        /// </summary>
        private IEnumerator Act2()
        {
            counterAnim = 2;
            int hatchPattern = UnityEngine.Random.Range(0, 5);
            for (int i = 0; i < 3; i++)
            {
                // Card i, its sound and the board halves all index the same half-sprite order, so
                // rightHalfsp, leftHallfsp and Clipes must use matching indexes.
                halfCards[i].GetComponent<SpriteRenderer>().sprite = rightHalfsp[randomSelect4[i]];
                halfCards[i].GetComponent<NoOrderDragScript>().soundClip = Clipes[randomSelect4[i]];
                boardesObj[i].GetComponent<SpriteRenderer>().sprite = leftHallfsp[randomSelect5[i]];
                // Assumes rightPlaceObj[j] is the drop point for boardesObj[j], since
                // randomSelect6 gives a board index.
                halfCards[i].GetComponent<NoOrderDragScript>().rightPlace = rightPlaceObj[randomSelect6[i]];
                if (hatchPattern != 4)
                    HashurHalfobj[i].GetComponent<SpriteRenderer>().sprite = HashurSp[hatchPattern];
                else
                {
                    HashurHalfobj[i].GetComponent<SpriteRenderer>().sprite = HashurSp[0];
                    HashurHalfobj[i].GetComponent<SpriteRenderer>().flipY = true;
                }
            }
            baloon.SetActive(true);
            yield return new WaitForSeconds(4f);
            blackArea.SetActive(true);
            // With a second dialogue, it first waits that clip's length and then plays it, so the
            // transition finishes while the clip starts; without one, it waits secondDialogueTime.
            if (secondDialogue != null)
            {
                yield return new WaitForSeconds(secondDialogue.length);
                AudioManager.instance.DialogueSource().PlayOneShot(secondDialogue);
            }
            else
                yield return new WaitForSeconds(secondDialogueTime);
            // The blackArea Animator's Off flag plays the reveal: true uncovers the next act and
            // false covers it again in Act3.
            blackArea.GetComponent<Animator>().SetBool("Off", true);
            baloon.SetActive(false);
            act1.SetActive(false);
            act2.SetActive(true);
            shuffle2 = true;
        }

        /// <summary>
        /// Runs after every half card is placed: the monkey leaves, the plane shows, the screen is
        /// covered, the third dialogue plays, and Act 3 is shown with all six slots hidden before
        /// round 1.
        /// </summary>
        private IEnumerator Act3()
        {
            monkey.GetComponent<Animator>().SetTrigger("Exit");
            cardBoxAct2.SetActive(false);
            plane.SetActive(true);
            yield return new WaitForSeconds(4f);
            blackArea.GetComponent<Animator>().SetBool("Off", false);
            yield return new WaitForSeconds(3f);
            if (thirdDialogue != null)
            {
                AudioManager.instance.DialogueSource().PlayOneShot(thirdDialogue);
            }
            // Waits for the clip if there is one, otherwise for thirdDialogueTime.
            yield return new WaitForSeconds(thirdDialogue != null ? thirdDialogue.length : thirdDialogueTime);
            plane.SetActive(false);
            act2.SetActive(false);
            act3.SetActive(true);
            blackArea.GetComponent<Animator>().SetBool("Off", true);
            for (int i = 0; i < 6; i++)
            {
                CardLeveles3[i].SetActive(false);
            }
            // Act 3 starts with a single card; each later round comes from WinAct3.
            StartCoroutine(Act3(1));
            counterAct3 = 2;
        }

        /// <summary>
        /// Lays out one Act 3 round of level cards: it picks level different pictures, chooses one
        /// as the answer, plays its word, points the repeat button at that word, and marks each
        /// card as right or wrong.
        /// </summary>
        private IEnumerator Act3(int level)
        {
            // Holds level positions followed by the card scale at index level; for level 3 that is
            // three positions and a scale of 200.
            Vector3[] posAct = SetLevelAct3(level);
            yield return new WaitForSeconds(1f);
            blackArea.SetActive(false);
            int[] select = RandomiseAct3(level);
            // Index into select, so the word played is Clipes[select[correct]], and the card at
            // that slot is the one marked correct.
            int correct = UnityEngine.Random.Range(0, select.Length);


            // Clears the listener from the previous round first; otherwise a press would play
            // every earlier round's word too.
            buttonRepeadAct3.GetComponent<Button>().onClick.RemoveAllListeners();
            buttonRepeadAct3.GetComponent<Button>().onClick.AddListener(() =>
            {
                AudioManager.instance.DialogueSource().clip = null;
                AudioManager.instance.DialogueSource().Stop();
                AudioManager.instance.DialogueSource().PlayOneShot(Clipes[select[correct]]);
            });

            AudioManager.instance.DialogueSource().clip = null;
            AudioManager.instance.DialogueSource().Stop();
            // Clearing the clip and stopping the source before PlayOneShot cuts off any dialogue
            // still playing, so the new word is heard alone.
            AudioManager.instance.DialogueSource().PlayOneShot(Clipes[select[correct]]);
            for (int i = 0; i < select.Length; i++)
            {
                CardLeveles3[i].SetActive(true);
                CardLeveles3[i].GetComponent<BoxCollider2D>().enabled = true;
                CardLeveles3[i].GetComponent<ChooseTheCorrectWord>().theCorrectPicture = sprites[select[correct]];
                CardLeveles3[i].transform.localPosition = posAct[i];
                // Every card in the round gets the same scale, stored after the positions.
                CardLeveles3[i].transform.localScale = posAct[level];
                Card3Sprite[i].sprite = sprites[select[i]];
                if (i == correct)
                {
                    CardLeveles3[i].GetComponent<ChooseTheCorrectWord>().isTheCorrectOne = true;
                }
                else
                {
                    CardLeveles3[i].GetComponent<ChooseTheCorrectWord>().isTheCorrectOne = false;
                }
            }
        }

        /// <summary>
        /// Returns the card layout for rounds 1 to 6; for any other level only entry 0 is set, to
        /// zero, and no scale is set.
        /// </summary>
        private Vector3[] SetLevelAct3(int level)
        {
            Vector3[] cardsPos = new Vector3[level + 1];
            cardsPos[0] = new Vector3(0f, 0f, 0);
            if (level == 1)
            {
                cardsPos[level] = new Vector3(250f, 250f, 250f);
                cardsPos[0] = new Vector3(258f, -33, -97f);
            }
            if (level == 2)
            {
                cardsPos[level] = new Vector3(220f, 220f, 220f);
                cardsPos[0] = new Vector3(441f, -71, -97f);
                cardsPos[1] = new Vector3(-441f, 229, -97f);
            }
            if (level == 3)
            {
                cardsPos[level] = new Vector3(200f, 200f, 200f);
                cardsPos[0] = new Vector3(266f, -245, -97f);
                cardsPos[1] = new Vector3(266f, 232, -97f);
                cardsPos[2] = new Vector3(-266f, 232, -97f);
            }
            if (level == 4)
            {
                cardsPos[level] = new Vector3(200f, 200f, 200f);
                cardsPos[0] = new Vector3(095f, -247, -97f);
                cardsPos[1] = new Vector3(617f, -247, -97f);
                cardsPos[2] = new Vector3(357f, 232, -97f);
                cardsPos[3] = new Vector3(-166f, 232, -97f);
            }
            if (level == 5)
            {
                cardsPos[level] = new Vector3(190f, 190f, 190f);
                cardsPos[0] = new Vector3(095f, -288, -97f);
                cardsPos[1] = new Vector3(617f, -288, -97f);
                cardsPos[2] = new Vector3(617f, 191, -97f);
                cardsPos[3] = new Vector3(095f, 191, -97f);
                cardsPos[4] = new Vector3(-424f, 271, -97f);
            }
            if (level == 6)
            {
                cardsPos[level] = new Vector3(160f, 160f, 160f);
                cardsPos[0] = new Vector3(195f, -288, -97f);
                cardsPos[1] = new Vector3(607f, -288, -97f);
                cardsPos[2] = new Vector3(607f, 191, -97f);
                cardsPos[3] = new Vector3(195f, 191, -97f);
                cardsPos[4] = new Vector3(-218f, 191, -97f);
                cardsPos[5] = new Vector3(-631f, 191, -97f);
            }
            return cardsPos;
        }

        /// <summary>
        /// Returns level different sprite indexes: the first level entries of a swapped permutation
        /// of all sprite indexes, so level must not be larger than sprites.Length.
        /// </summary>
        private int[] RandomiseAct3(int level)
        {
            int randomAct3;
            int swapped;
            int[] shuffled = new int[sprites.Length];
            int[] chosen = new int[level];
            for (int i = 0; i < shuffled.Length; i++)
            {
                shuffled[i] = i;
            }

            for (int i = 0; i < shuffled.Length; i++)
            {
                randomAct3 = UnityEngine.Random.Range(0, shuffled.Length);
                int other = UnityEngine.Random.Range(0, shuffled.Length);
                swapped = shuffled[randomAct3];
                shuffled[randomAct3] = shuffled[other];
                shuffled[other] = swapped;
            }
            for (int i = 0; i < chosen.Length; i++)
            {
                chosen[i] = shuffled[i];

            }
            return chosen;
        }

        /// <summary>
        /// Ends an Act 3 round: level[0] is taken as the next round's card count and level[1] as
        /// the index of the card that was chosen. The flowers play on that card, the other cards
        /// hide, and every collider is turned off so no card can be tapped again until the next
        /// round.
        /// </summary>
        public void WinAct3(int[] level)
        {

            dialogObg.SetActive(false);

            counterAct3 = level[0] + 1;
            flowerParticle.transform.position = CardLeveles3[level[1]].transform.position;
            flowerParticle.Play();
            for (int i = 0; i < 6; i++)
            {
                if (i != level[1])
                    CardLeveles3[i].SetActive(false);
                CardLeveles3[i].GetComponent<BoxCollider2D>().enabled = false;
            }
            // A value of 7 ends the game, so after six rounds the game ends instead of going to
            // another round.
            if (level[0] == 7)
            {
                StartCoroutine(EndGame());
            }
            else
            {
                StartCoroutine(WaitingForNewLevelAct3(level));
            }
        }

        /// <summary>
        /// Leaves the chosen card on screen for half a second, hides it, then waits another half
        /// second before starting the next round.
        /// </summary>
        private IEnumerator WaitingForNewLevelAct3(int[] level)
        {
            yield return new WaitForSeconds(0.5f);
            CardLeveles3[level[1]].SetActive(false);
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(Act3(level[0]));
        }

        /// <summary>
        /// Shows the closing balloon after a second, then waits START_WAIT before loading the next
        /// scene.
        /// </summary>
        private IEnumerator EndGame()
        {
            yield return new WaitForSeconds(1f);
            cardBalonAct3.SetActive(true);
            yield return new WaitForSeconds(START_WAIT);
            LoadNextScene();
        }

        #endregion

        /// <summary>
        /// Invoke finds LoadScene by its name as a string, so renaming that method stops this call
        /// from working, with no compiler error.
        /// </summary>
        public void LoadNextScene()
        {
            Invoke("LoadScene", timeToLoad);
        }

        /// <summary>
        /// Reports leaving the level with the same 1-based number used for LevelStart, then
        /// replaces the scene.
        /// </summary>
        public void LoadHomeScene()
        {
            if (string.IsNullOrEmpty(HomeSceneName))
                return;

            FireBaseData.Instance.LevelExit("Firstwords", levelIndex + 1);
            SceneManager.LoadScene(HomeSceneName);
        }

        /// <summary>
        /// Saves progress, reports the end of the level and moves on: levelIndex 0, 1 and 2 go to
        /// the next level's scene, 3 goes home, and any other value loads no scene.
        /// </summary>
        private void LoadScene()
        {
            // Saves levelIndex + 2, the 1-based number of the next level, under key 3; levelIndex
            // 3 has no next level, so nothing is saved.
            if (levelIndex < 3)
            {
                GameManager.Instance.SaveUnlockData(3, levelIndex + 2);
            }
            FireBaseData.Instance.LevelEnd("Firstwords", levelIndex + 1);

            Resources.UnloadUnusedAssets();

            // The async unload of the active scene is started and not awaited; the single-mode
            // LoadScene that follows replaces the scene anyway.
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
            if (levelIndex == 0)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/4-First_Words/2-Animals.unity");
                return;
            }
            if (levelIndex == 1)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/4-First_Words/3-Shapes.unity");
                return;
            }
            if (levelIndex == 2)
            {
                SceneManager.LoadScene("Assets/Scenes/AlvoDex/4-First_Words/4-Toys.unity");
                return;
            }
            if (levelIndex == 3)
            {
                if (string.IsNullOrEmpty(HomeSceneName))
                    return;

                SceneManager.LoadScene(HomeSceneName);
                return;
            }
        }
    }
}
