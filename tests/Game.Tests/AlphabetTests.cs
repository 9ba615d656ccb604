/*
 * Builds a two-letter alphabet puzzle level in code and plays it through its stages: letters onto
 * slots, then the finished word and another word into a sentence, then a balloon round that fills
 * stars. LayOutLevel hands a scene-building callback to Host.Layout and then takes one Host step.
 * PlayToTheBalloons drives drags and the clock up to the point where the balloon camera and
 * balloon music take over. Both tests read the fields that LayOutLevel sets, so it must run before
 * PlayToTheBalloons or before any field is read. One test wins by popping ten alphabet balloons;
 * the other lets the balloon time run out and exercises the pause menu.
 */
using System.Linq;
using AlvoDex.AlphabetPuzzle.Game;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J19: an alphabet puzzle level.</summary>
public class AlphabetTests : GameTest
{
    /// <summary>
    /// The manager under test. It is reassigned each time LayOutLevel runs, so after a scene reload
    /// it refers to the destroyed manager until the level is laid out again.
    /// </summary>
    AlphabetPuzzleManager level;
    /// <summary>
    /// outline holds the two slots under the empty-word outline, matched by index to level.letters.
    /// balloons holds all four balloons, and only the first three are alphabet balloons.
    /// </summary>
    GameObject[] outline, balloons;
    /// <summary>
    /// The sentence's second word and the spot it must be dropped on. Both are children of the
    /// sentence object.
    /// </summary>
    GameObject word, wordPlace;

    /// <summary>
    /// title adds a Title object to the manager; only the second test uses this variant.
    /// </summary>
    void LayOutLevel(bool title = false)
    {
        Host.Layout("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-11.unity", () =>
        {
            Camera main = MainCamera();
            AudioHub();
            Settings();
            level = Obj("Manager").AddComponent<AlphabetPuzzleManager>();
            level.mainCam = main;
            // The balloon camera starts inactive and is tagged MainCamera so that Camera.main
            // resolves to it once the balloon round switches cameras. It sits at x = 51, over the
            // balloons laid out from x = 45 to x = 57.
            level.secondCam = Obj("BalloonCamera", null, false).AddComponent<Camera>();
            level.secondCam.tag = "MainCamera";
            level.secondCam.transform.position = new Vector3(51, 0, -10);
            level.secondCam.orthographicSize = 25;
            level.lerpSpeed = 0.5f;
            level.emptyWord = Obj("Outline");
            // The slots are at x = -1 and x = 1. Letter i's DragScript targets outline[i], so
            // letter 0 belongs on the left slot.
            outline = new[] { Obj("Slot0", level.emptyWord.transform), Obj("Slot1", level.emptyWord.transform) };
            outline[0].transform.position = new Vector3(-1, 0, 0);
            outline[1].transform.position = new Vector3(1, 0, 0);
            level.letters = Enumerable.Range(0, 2).Select(i =>
            {
                // The letters start at (-6, 1) and (-4, 1), away from both slots.
                GameObject letter = Sprite("Letter" + i, new Vector3(-6 + 2 * i, 1, 0), collider: true);
                letter.AddComponent<Animator>();
                letter.AddComponent<DragScript>().rightPlace = outline[i];
                return letter;
            }).ToArray();
            level.allLetters = new GameObject[0];

            level.CompleteWord = Sprite("Word", new Vector3(0, 0, 0), collider: true);
            // The complete word starts fully transparent and inactive. The test later waits for it
            // to become active once both letters are locked.
            level.CompleteWord.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            level.CompleteWord.AddComponent<Rigidbody2D>();
            level.CompleteWord.AddComponent<Animator>();
            level.CompleteWord.SetActive(false);
            level.scentence = Obj("Sentence", null, false);
            level.scentence.transform.position = new Vector3(0, -7, 0);
            // The sentence starts at y = -7, and its two word spots sit 1.5 to either side of its
            // origin. The complete word goes on the left spot and OtherWord on the right.
            level.completeWordRightPlace = Obj("WordPlace", level.scentence.transform);
            level.completeWordRightPlace.transform.localPosition = new Vector3(-1.5f, 0, 0);
            wordPlace = Obj("OtherWordPlace", level.scentence.transform);
            wordPlace.transform.localPosition = new Vector3(1.5f, 0, 0);
            // OtherWord is placed at world position (0, -2, 0) but is parented to the sentence, so
            // it moves when the sentence rises.
            word = Sprite("OtherWord", new Vector3(0, -2, 0), level.scentence.transform, collider: true);
            level.otherWords = new[] { word };
            level.otherWordsPlace = new[] { wordPlace };
            level.monsters2 = Obj("Monsters").AddComponent<Animator>();
            level.blackArea = Obj("BlackArea");
            level.blackArea.AddComponent<Animator>();

            level.BaloonsParent = Obj("Balloons", null, false);
            // Four balloons sit at x = 45, 49, 53 and 57, all at y = -20. isAlphabet is true for i
            // = 0, 1 and 2 and false for balloon 3, which the first test taps to show that a
            // non-alphabet balloon earns no star.
            balloons = Enumerable.Range(0, 4).Select(i =>
            {
                GameObject b = Sprite("Balloon" + i, new Vector3(45 + 4 * i, -20, 0), level.BaloonsParent.transform);
                b.AddComponent<CircleCollider2D>().radius = 1.5f;
                b.AddComponent<Rigidbody2D>();
                b.AddComponent<ParticleSystem>();
                b.AddComponent<ParticleSystemRenderer>();
                Sprite("Tie", b.transform.position, b.transform);
                Sprite("Icon", b.transform.position, b.transform);
                AlphabetBaloons balloon = b.AddComponent<AlphabetBaloons>();
                balloon.isAlphabet = i < 3;
                balloon.m_Texture = new[] { new Texture() };
                // The whoosh clip given to each balloon is the one the first test expects in the
                // log after its ten taps.
                balloon.clips = new[] { Clip("pop"), Clip("whoosh") };
                return b;
            }).ToArray();

            level.pauseButton = Btn("PauseButton").gameObject;
            level.pauseMenu = Obj("PauseMenu", null, false);
            Btn("MenuButton", level.pauseMenu.transform);
            Btn("RestartButton", level.pauseMenu.transform);
            level.starsPanel = Obj("StarsPanel", null, false);
            // There are ten stars. Each has an Empty child at index 0 and an inactive Full child
            // at index 1; the first test checks child 1 of star n after the n-th counted tap.
            level.stars = Enumerable.Range(0, 10).Select(i =>
            {
                GameObject star = Obj("Star" + i, level.starsPanel.transform);
                Obj("Empty", star.transform);
                Obj("Full", star.transform, false);
                return star;
            }).ToArray();
            level.victoryPanel = Obj("Victory", null, false);
            // Three art children are created before the VictoryMenu button under the victory
            // panel.
            for (int i = 0; i < 3; i++) Obj("VictoryArt" + i, level.victoryPanel.transform);
            Btn("VictoryMenu", level.victoryPanel.transform);
            level.starsEffect = Obj("StarsEffect", null, false);
            level.wordSoundClip = Clip("wordSound");
            level.sentenceSoundClip = Clip("sentenceSound");
            level.wordClip = Clip("wordLine");
            // The balloon music is made with 60f as its second argument. The second test allows up
            // to 61 seconds for the balloon time to run out.
            level.baloonsMusic = Clip("balloonMusic", 60f);
            if (title) level.titleAnimation = Obj("Title", null, false);
        });
        Host.Step();
    }

    /// <summary>
    /// Polls for up to 15 seconds until the piece's DragScript exists and reports hasStarted, so
    /// the drag is never sent before that. On timeout the assertion fails and names the piece.
    /// </summary>
    static void DragOnto(GameObject piece, Vector3 to)
    {
        Assert.True(Host.RunUntil(() => piece.GetComponent<DragScript>() && piece.GetComponent<DragScript>().hasStarted, 15f), piece.name + " never became draggable");
        Host.Drag(piece.transform.position, to);
    }

    /// <summary>
    /// Plays every stage up to the balloon round and asserts each transition on the way. It leaves
    /// the balloon music playing and the balloon camera as Camera.main.
    /// </summary>
    void PlayToTheBalloons()
    {
        // After 5.1 seconds the first letter must be within 0.01 of one of two heights, 4.5 or
        // -4.1. Both differ from its laid-out y of 1.
        Host.Run(5.1f);
        float y = level.letters[0].transform.position.y;
        Assert.True(Mathf.Abs(y - 4.5f) < 0.01f || Mathf.Abs(y + 4.1f) < 0.01f);
        // A touch that starts off the letters and lifts over one leaves it as it was; a letter
        // dropped onto another that lies nearer the camera is sent back like any wrong drop.
        Vector3 size = level.letters[1].transform.localScale;
        Host.Drag(level.letters[1].transform.position + new Vector3(0, 3, 0), level.letters[1].transform.position);
        Assert.Equal(size, level.letters[1].transform.localScale);
        // Shifting letter 0 by -0.1 in z makes it the nearer letter for the drop that follows.
        level.letters[0].transform.position += new Vector3(0, 0, -0.1f);
        DragOnto(level.letters[1], level.letters[0].transform.position);
        Assert.Equal(size, level.letters[1].transform.localScale);
        Assert.True(level.letters[0].GetComponent<DragScript>().enabled);
        // (0, 2.5) is not a slot, so this drop is wrong: the letter stays unlocked and the wrong
        // clip is logged.
        DragOnto(level.letters[0], new Vector3(0, 2.5f, 0));
        Assert.False(level.letters[0].GetComponent<DragScript>().locked);
        Assert.Contains(AudioSource.Log, e => e.clip == "wrong");
        // Each letter dropped on its own slot locks and snaps exactly onto the slot's position.
        foreach (int i in new[] { 0, 1 })
        {
            DragOnto(level.letters[i], outline[i].transform.position);
            Assert.True(level.letters[i].GetComponent<DragScript>().locked);
            Assert.Equal(outline[i].transform.position, level.letters[i].transform.position);
        }

        // Once both letters are locked, the outline hides and the complete word shows. The next
        // waits follow the word sound, the sentence appearing, and the sentence rising from y = -7
        // past y = -0.9.
        Assert.True(Host.RunUntil(() => !level.emptyWord.activeSelf && level.CompleteWord.activeSelf, 5f));
        Assert.True(Host.RunUntil(() => AudioSource.Log.Any(e => e.clip == "wordSound"), 5f));
        Assert.True(Host.RunUntil(() => level.scentence.activeSelf, 10f));
        Assert.True(Host.RunUntil(() => level.scentence.transform.position.y > -0.9f, 3f));
        // Six more seconds pass before the monsters' Moving flag is checked and the sentence words
        // are dragged.
        Host.Run(6f);
        Assert.True(level.monsters2.GetBool("Moving"));
        DragOnto(level.CompleteWord, level.completeWordRightPlace.transform.position);
        DragOnto(word, wordPlace.transform.position);
        Assert.True(word.GetComponent<DragScript>().locked);
        Assert.True(Host.RunUntil(() => AudioSource.Log.Any(e => e.clip == "sentenceSound"), 5f));
        // Completing the sentence starts the balloon round. The main camera's object goes
        // inactive, the stars panel shows, and Camera.main becomes the balloon camera through its
        // tag.
        Assert.True(Host.RunUntil(() => level.BaloonsParent.activeSelf, 10f));
        Assert.False(level.mainCam.gameObject.activeSelf);
        Assert.True(level.starsPanel.activeSelf);
        Assert.Equal(level.secondCam, Camera.main);
        Assert.Equal("balloonMusic", AudioManager.instance.MusicAudioSource().clip.name);
        // The music is checked as playing only after a further 0.1 seconds.
        Host.Run(0.1f);
        Assert.True(AudioManager.instance.MusicAudioSource().isPlaying);
    }

    [Fact]
    public void J19_LettersWordAndSentenceThenTenBalloonStarsWinTheLevel()
    {
        LayOutLevel();
        PlayToTheBalloons();
        // Balloon 3 is the non-alphabet balloon, so tapping it leaves the star count at 0.
        Host.TapWorld(balloons[3].transform.position);
        Assert.Equal(0, level.starsCurrentCount);
        // The ten taps cycle through balloons 0, 1, 2 (tap % 3). Each time the test waits up to 3
        // seconds for that balloon's collider to be enabled again, and tap n must fill star n.
        for (int tap = 0; tap < 10; tap++)
        {
            GameObject balloon = balloons[tap % 3];
            Assert.True(Host.RunUntil(() => balloon.GetComponent<Collider2D>().enabled, 3f));
            Host.TapWorld(balloon.transform.position);
            Assert.True(level.stars[tap].transform.GetChild(1).gameObject.activeSelf);
        }
        Assert.Contains(AudioSource.Log, e => e.clip == "whoosh");
        Assert.True(level.victoryPanel.activeSelf);
        Assert.False(level.BaloonsParent.activeSelf);
        // The scene is still 1-11 after 5.5 seconds, and it must switch to the 1-12 path within
        // one more second.
        Host.Run(5.5f);
        Assert.Equal("1-11", SceneManager.GetActiveScene().name);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().path == "Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-12.unity", 1f));
    }

    [Fact]
    public void J19_WhenTheBalloonTimeRunsOutOnATitledLevelThePauseMenuOpensAndOffersRestartOrMenu()
    {
        LayOutLevel(title: true);
        PlayToTheBalloons();
        // One balloon is popped and then there are no more taps, so the balloon time runs out.
        Host.TapWorld(balloons[0].transform.position);
        // The log length is saved so a later check can show that resuming plays no new clip.
        int played = AudioSource.Log.Count;
        Assert.True(Host.RunUntil(() => level.pauseMenu.activeSelf, 61f));
        Assert.Equal(0f, Time.timeScale);
        AudioSource music = AudioManager.instance.MusicAudioSource();
        Assert.False(music.isPlaying);
        // With timeScale at 0, the balloons must not move over one second of host time.
        float y = balloons[1].transform.position.y;
        Host.Run(1f);
        Assert.Equal(y, balloons[1].transform.position.y);

        // The pause button toggles. The first click restores the time scale and the music without
        // logging a clip; the second pauses again before restart is pressed.
        Host.Click(level.pauseButton.GetComponent<Button>());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.Equal(played, AudioSource.Log.Count);
        Host.Click(level.pauseButton.GetComponent<Button>());

        string reloaded = null;
        // This handler records the name of the next scene loaded, and it stays subscribed for the
        // rest of the test.
        SceneManager.sceneLoaded += (scene, mode) => reloaded = scene.name;
        // Children follow creation order: index 1 is RestartButton and index 0 is MenuButton.
        Host.Click(level.pauseMenu.transform.GetChild(1).GetComponent<Button>());
        Host.Step();
        Assert.Equal("1-11", reloaded);
        Assert.Equal(1f, Time.timeScale);
        // The old manager reads as false here, which shows the reload destroyed it.
        Assert.False(level);

        // A fresh layout, without a title, checks that the Menu button leads to the 2-1-
        // AlphabetPuzzles scene and restores a time scale of 1.
        LayOutLevel();
        Host.Click(level.pauseButton.GetComponent<Button>());
        Host.Click(level.pauseMenu.transform.GetChild(0).GetComponent<Button>());
        Host.Step();
        Assert.Equal("2-1- AlphabetPuzzles", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }
}
