/*
 * Plays one First Words level end to end through its three acts. LayOutLevel builds the scene by
 * hand and fills the manager's fields, and each test must call it first because it sets `words`
 * and `repeat`. The first test deals nine picture cards onto boards, drops three half cards onto
 * their left halves, and answers six rounds of picking the named picture. It then checks the load
 * of the next scene, the saved unlock and the analytics events. Sounds are detected through the
 * shared AudioSource log, which keeps every clip played during the test.
 */
using System.Linq;
using AlvoDex.FirstWords.Game;
using AlvoDex.Game;
using AlvoDex.Utility;
using Engine;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J20: a First Words level.</summary>
public class FirstWordsTests : GameTest
{
    /// <summary>
    /// The level's manager, built by LayOutLevel; it is null until that call.
    /// </summary>
    FirstWordsManager words;
    /// <summary>
    /// Act 3's repeat button, kept so round 2 can click it.
    /// </summary>
    Button repeat;

    /// <summary>
    /// Builds `count` sprites named by suffixing the index, so Sprites("hatch", 4) gives hatch0 to
    /// hatch3.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();

    /// <summary>
    /// Registers the scene builder, then runs one engine step. The first test expects `cardList` to
    /// already hold nine cards right after that step.
    /// </summary>
    void LayOutLevel()
    {
        Host.Layout("Assets/Scenes/AlvoDex/4-First_Words/1-Fruits.unity", () =>
        {
            // The camera, audio hub and settings panel come first, so the manager finds them when
            // it starts.
            GameScene();
            words = Obj("Manager").AddComponent<FirstWordsManager>();
            words.levelIndex = 0;
            words.timeToLoad = 1f;
            words.act1 = Obj("Act1");
            words.act2 = Obj("Act2");
            words.act3 = Obj("Act3");
            words.blackArea = Obj("BlackArea");
            words.blackArea.AddComponent<Animator>();
            words.baloon = Obj("Balloon");
            words.plane = Obj("Plane");
            words.flowerParticle = Obj("Flowers").AddComponent<ParticleSystem>();
            words.sprites = Sprites("picture", 10);
            // Word clips are named word0 to word9; round 2 of act 3 finds the last spoken word by
            // that prefix.
            words.Clipes = Enumerable.Range(0, 10).Select(i => Clip("word" + i)).ToArray();
            words.HashurSp = Sprites("hatch", 4);
            words.boards = Enumerable.Range(0, 9).Select(i =>
            {
                GameObject board = Obj("Board" + i, words.act1.transform);
                // Lays the nine boards on a 3×3 grid two units apart: column i % 3 and row i / 3.
                // Board 4 sits at (-4, 0, 0) and board 8 at (-2, -2, 0).
                board.transform.position = new Vector3(-6 + 2 * (i % 3), 2 - 2 * (i / 3), 0);
                // The picture sits at child index 0, which the card loop compares against the
                // card's own child 0.
                Obj("BoardPicture", board.transform);
                return board;
            }).ToArray();
            words.HashurObj = words.boards.Select(b => Sprite("Hatch", b.transform.position, b.transform)).ToArray();
            words.cards = Obj("Cards", words.act1.transform);
            // The card template sits under an inactive parent, so the template never takes part
            // itself. The dealt cards in cardList carry a NoOrderDragScript as well.
            GameObject prefabs = Obj("Prefabs", null, false);
            words.card = Sprite("Card", new Vector3(0, -4, 0), prefabs.transform);
            words.card.AddComponent<Animator>();
            words.card.AddComponent<SetLayer>();
            Obj("CardPicture", words.card.transform);
            words.cardPlace = Obj("CardPlace", words.act1.transform).transform;
            // The deck gathers here; a card dropped in the wrong place comes back to this point
            // with z set to 100.
            words.cardPlace.position = new Vector3(5.490705f, 3.064781f, 0);
            words.firstDialogue = Clip("firstLine");
            words.secondDialogue = Clip("secondLine");
            words.thirdDialogue = Clip("thirdLine");
            words.goodJobes = new[] { Clip("goodJob") };
            words.badJobes = new[] { Clip("tryAgain") };

            GameObject halves = Obj("HalfCards", words.act2.transform);
            string[] halfNames = { "Cards_88", "Cards_90", "Cards_92" };
            words.halfCards = halfNames.Select(n =>
            {
                // All three half cards start at the same spot and are parented to act 2's
                // HalfCards object.
                GameObject half = Sprite(n, new Vector3(7, -4, 0), halves.transform);
                NoOrderDragScript drag = half.AddComponent<NoOrderDragScript>();
                drag.goodJobes = new[] { Clip("goodJob") };
                // Halves start with dragging off; Drag waits until the level turns it on.
                drag.enabled = false;
                return half;
            }).ToArray();
            words.halfCardPlace = Obj("HalfPlace1").transform;
            words.halfCardPlace.position = new Vector3(5, 2, 0);
            words.halfpos2 = Obj("HalfPlace2").transform;
            words.halfpos2.position = new Vector3(5, 0, 0);
            words.halfpos3 = Obj("HalfPlace3").transform;
            words.halfpos3.position = new Vector3(5, -2, 0);
            words.monkey = Obj("Monkey", words.act2.transform);
            words.monkey.AddComponent<Animator>();
            words.cardBoxAct2 = Obj("CardBox", words.act2.transform);
            // Three left halves at y = 2, 0 and -2 (i = 0, 1, 2). Each gets a right-half place
            // offset 1.5 units to its right.
            words.boardesObj = Enumerable.Range(0, 3).Select(i => Sprite("LeftHalf" + i, new Vector3(-4, 2 - 2 * i, 0), words.act2.transform)).ToArray();
            words.rightPlaceObj = words.boardesObj.Select(b => Obj("RightHalfPlace", b.transform)).ToArray();
            foreach (GameObject place in words.rightPlaceObj) place.transform.localPosition = new Vector3(1.5f, 0, 0);
            words.HashurHalfobj = words.boardesObj.Select(b => Sprite("HalfHatch", b.transform.position, b.transform)).ToArray();
            words.rightHalfsp = Sprites("right", 4);
            words.leftHallfsp = Sprites("left", 4);

            repeat = Btn("Repeat", words.act3.transform);
            words.buttonRepeadAct3 = repeat.gameObject;
            words.dialogObg = Obj("Dialog", words.act3.transform);
            // Starts inactive; the first test waits for it to show at the end of act 3.
            words.cardBalonAct3 = Obj("EndBalloons", words.act3.transform, false);
            GameObject act3Cards = Obj("Act3Cards", words.act3.transform);
            act3Cards.transform.localScale = Vector3.one / 100f;
            // Six choices, each with a collider and a ChooseTheCorrectWord. Round r of act 3
            // expects the first r of them to be active and touchable.
            words.CardLeveles3 = Enumerable.Range(0, 6).Select(i =>
            {
                GameObject c = Obj("Choice" + i, act3Cards.transform);
                c.AddComponent<BoxCollider2D>();
                c.AddComponent<ChooseTheCorrectWord>();
                return c;
            }).ToArray();
            words.Card3Sprite = words.CardLeveles3.Select(c => Sprite("ChoicePicture", c.transform.position, c.transform).GetComponent<SpriteRenderer>()).ToArray();
        });
        Host.Step();
    }

    /// <summary>
    /// Waits up to 15 seconds of game time until the piece is enabled, has started and is active,
    /// failing with the piece's name. It then drags from the piece's current world position to the
    /// target.
    /// </summary>
    static void Drag(GameObject piece, Vector3 to)
    {
        NoOrderDragScript drag = piece.GetComponent<NoOrderDragScript>();
        Assert.True(Host.RunUntil(() => drag.enabled && drag.hasStarted && piece.activeInHierarchy, 15f), piece.name + " never became draggable");
        Host.Drag(piece.transform.position, to);
    }

    /// <summary>
    /// Looks through the whole test's audio log, so it cannot tell how many times or when a clip
    /// played.
    /// </summary>
    bool Played(string clip) => AudioSource.Log.Any(e => e.clip == clip);

    [Fact]
    public void J20_CardsHalvesAndTheNamedPictureCompleteTheLevel()
    {
        LayOutLevel();
        Assert.Equal(9, words.cardList.Count);
        // Within 5 seconds, all nine cards must reach the deck point within 0.01 units.
        Assert.True(Host.RunUntil(() => words.cardList.All(c => (c.transform.position - words.cardPlace.position).magnitude < 0.01f), 5f));

        // Only the last dealt card (index 8) is draggable; the one below it still has dragging
        // off.
        GameObject top = words.cardList[8];
        Assert.False(words.cardList[7].GetComponent<NoOrderDragScript>().enabled);
        // Picks a board that is surely wrong: board 1 if the card belongs on board 0, otherwise
        // board 0.
        Drag(top, top.GetComponent<NoOrderDragScript>().rightPlace == words.boards[0] ? words.boards[1].transform.position : words.boards[0].transform.position);
        Assert.False(top.GetComponent<NoOrderDragScript>().locked);
        Assert.True(Played("wrong"));
        Host.Run(0.5f);
        // Half a second after the miss, the card is back at the deck point with z = 100.
        Assert.Equal(new Vector3(5.490705f, 3.064781f, 100), top.transform.position);
        Assert.False(top.GetComponent<SetLayer>().isCancel);
        // A tap on empty space is no drop.
        int misses = AudioSource.Log.Count(e => e.clip == "wrong");
        Host.TapWorld(new Vector3(0, -2, 0));
        Assert.Equal(misses, AudioSource.Log.Count(e => e.clip == "wrong"));
        // Runs from index 8 down, so each card is the top of the deck when it is dragged. Each
        // card must show the same sprite as its right board and lock exactly on that board's
        // position.
        for (int i = 8; i >= 0; i--)
        {
            GameObject card = words.cardList[i];
            GameObject board = card.GetComponent<NoOrderDragScript>().rightPlace;
            Assert.Equal(card.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite, board.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
            Drag(card, board.transform.position);
            Assert.True(card.GetComponent<NoOrderDragScript>().locked);
            Assert.Equal(board.transform.position, card.transform.position);
        }
        // Nine matches give exactly nine "correct" sounds, so the earlier miss added none.
        Assert.Equal(9, AudioSource.Log.Count(e => e.clip == "correct"));

        Assert.True(Host.RunUntil(() => words.act2.activeSelf, 10f));
        Assert.False(words.act1.activeSelf);
        // Halves are dragged from index 2 down. The Jump count then equals 3 - i: 1 after half 2,
        // 2 after half 1, 3 after half 0.
        for (int i = 2; i >= 0; i--)
        {
            GameObject half = words.halfCards[i];
            Drag(half, half.GetComponent<NoOrderDragScript>().rightPlace.transform.position);
            Assert.True(half.GetComponent<NoOrderDragScript>().locked);
            // One step lets the monkey's trigger land before it is counted.
            Host.Step();
            Assert.Equal(3 - i, words.monkey.GetComponent<Animator>().Triggers.Count(t => t == "Jump"));
        }

        Assert.True(Host.RunUntil(() => words.act3.activeSelf, 15f));
        for (int round = 1; round <= 6; round++)
        {
            // Round r waits for exactly r active choices with colliders on. Exactly one of the
            // first r must be marked correct.
            Assert.True(Host.RunUntil(() => words.CardLeveles3.Count(c => c.activeSelf && c.GetComponent<BoxCollider2D>().enabled) == round, 5f), "round " + round);
            GameObject[] shown = words.CardLeveles3.Take(round).ToArray();
            GameObject named = shown.Single(c => c.GetComponent<ChooseTheCorrectWord>().isTheCorrectOne);
            // Round 2 also checks that a wrong tap plays "wrong" once. It also checks that the
            // repeat button replays the last spoken word clip once more.
            if (round == 2)
            {
                int wrongs = AudioSource.Log.Count(e => e.clip == "wrong");
                Host.TapWorld(shown.First(c => c != named).transform.position);
                Assert.Equal(wrongs + 1, AudioSource.Log.Count(e => e.clip == "wrong"));
                string spoken = AudioSource.Log.Last(e => e.clip.StartsWith("word")).clip;
                int said = AudioSource.Log.Count(e => e.clip == spoken);
                Host.Click(repeat);
                Assert.Equal(said + 1, AudioSource.Log.Count(e => e.clip == spoken));
            }
            Host.TapWorld(named.transform.position);
            // The counter starts two ahead of the round: 3 after round 1 and 8 after round 6.
            Assert.Equal(round + 2, words.counterAct3);
        }

        Assert.True(Host.RunUntil(() => words.cardBalonAct3.activeSelf, 3f));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "2-Animals", 5f));
        Assert.Equal("Assets/Scenes/AlvoDex/4-First_Words/2-Animals.unity", SceneManager.GetActiveScene().path);
        Assert.Equal("2", GameManager.Instance.levelUnlocked[2]);
        // The unlock is saved as JSON naming package 3 and level 2.
        Assert.Equal("[{\"package_id\":3,\"level_id\":2}]", PlayerPrefs.GetString("levelUnlocked"));
        Assert.Contains(FirebaseAnalytics.Events, e => e.name == "level_start" && e.parameter == "Firstwords");
        Assert.Contains(FirebaseAnalytics.Events, e => e.name == "level_end" && e.parameter == "Firstwords");

        // Clears the unlock array and reads the saved string back through NewRestAppCheck. This
        // shows that the stored form alone restores the same entry.
        GameManager.Instance.levelUnlocked = new string[4];
        Obj("AppCheck").AddComponent<NewRestAppCheck>().SetLevelUnlock(PlayerPrefs.GetString("levelUnlocked"));
        Assert.Equal("2", GameManager.Instance.levelUnlocked[2]);
    }

    [Fact]
    public void J20_TheHomeButtonLeavesForTheMenu()
    {
        LayOutLevel();
        // Wires a Home button straight to LoadHomeScene. One step later, the First Words menu
        // scene is active and a level_exit event was logged.
        Btn("Home", null, words.LoadHomeScene).onClick.Invoke();
        Host.Step();
        Assert.Equal("2-3- FirstWords", SceneManager.GetActiveScene().name);
        Assert.Contains(FirebaseAnalytics.Events, e => e.name == "level_exit" && e.parameter == "Firstwords");
    }
}
