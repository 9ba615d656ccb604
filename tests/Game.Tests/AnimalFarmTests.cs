/*
 * Lays out four farm scenes in code and plays each one through. The turkey is rained on and
 * coloured back piece by piece, the donkey is groomed with a blower and a comb, the goat's fruit
 * goes into baskets and is eaten, and the farm's toy animals react to taps and drags. Each test
 * passes a scene-building callback to Host.Layout, takes one step, then drives taps, drags and the
 * clock. It asserts on animator triggers and flags, logged clips, active objects and the active
 * scene's name. Two tests share the turkey layout through the turkey, pieces, swatches and hand
 * fields, which LayOutTurkey sets. Scene changes are awaited by name with Host.RunUntil.
 */
using System.Linq;
using AlvoDex.AnimalFarm.Game;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J22–J26: the turkey, donkey and goat scenes, the helper hand and the animal toys.</summary>
public class AnimalFarmTests : GameTest
{
    /// <summary>
    /// Every manager in these scenes gets a curtains object that carries only an Animator.
    /// </summary>
    static GameObject Curtains()
    {
        GameObject curtains = Obj("Curtains");
        curtains.AddComponent<Animator>();
        return curtains;
    }

    /// <summary>
    /// True once any clip with this name is in the log. It says nothing about how many times the
    /// clip played.
    /// </summary>
    static bool Played(string clip) => AudioSource.Log.Any(e => e.clip == clip);
    /// <summary>
    /// Reads the active scene's name again on every access, so RunUntil polls see each scene
    /// change.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Set by LayOutTurkey and shared by J22 and J25.
    /// </summary>
    TurkeyManager turkey;
    ColoringTurkey[] pieces;
    BrushColors[] swatches;
    HandHelper hand;

    void LayOutTurkey()
    {
        Host.Layout("2-Turkey", () =>
        {
            GameScene();
            turkey = Obj("Manager").AddComponent<TurkeyManager>();
            // The manager's startHelpTime of 4, together with the hand's helpingTimePeriod of 2,
            // sets the timings that J25 waits against.
            turkey.startHelpTime = 4f;
            turkey.act1 = Obj("Act1");
            turkey.act2 = Obj("Act2");
            turkey.act3 = Obj("Act3");
            turkey.curtains = Curtains();
            turkey.act1Button = Btn("Act1Button", null, turkey.Act1);
            turkey.nextAnimalButton = Btn("NextAnimal");
            // The next-animal button leads to 3-Donkey, which J22 waits for by name.
            turkey.nextAnimalButton.onClick.AddListener(() => turkey.nextAnimalDo("3-Donkey"));
            turkey.turkeyWhole = Sprite("Turkey", Vector3.zero, turkey.act1.transform, collider: true);
            turkey.turkeyWhole.AddComponent<Animator>();
            turkey.turkeyNoColor = Obj("TurkeyNoColor", turkey.act1.transform);
            turkey.sun = Obj("Sun", turkey.act1.transform);
            turkey.sun.AddComponent<Animator>();
            turkey.clouds = Obj("Clouds", turkey.act1.transform);
            // The clouds' Animator starts disabled.
            turkey.clouds.AddComponent<Animator>().enabled = false;
            // The rain starts inactive; J22 waits for its emission to be enabled.
            turkey.rain = Obj("Rain", turkey.act1.transform, false).AddComponent<ParticleSystem>();
            turkey.shadow = Obj("Shadow", turkey.act1.transform);
            turkey.firstDialogue = Clip("hello");
            turkey.secondDialogue = Clip("itsRaining");
            turkey.thirdDialogue = Clip("colorsGone");
            turkey.fourthDialogue = Clip("pickAColor");
            turkey.fifthDialogue = Clip("colorHint");
            turkey.SixthDialogue = Clip("beautiful");
            turkey.rainSfx = Clip("rain", 20f);
            GameObject brush = Obj("Brush", turkey.act2.transform);
            // Six swatches sit along y = -4 at x = -7, -4.5, -2, 0.5, 3 and 5.5, and swatch i gets
            // colour (Colors)i. Indexing swatches by (int)Colors therefore picks that colour's
            // swatch; J22's comparison with swatches[3] shows Green is 3. All swatches share one
            // brush.
            swatches = Enumerable.Range(0, 6).Select(i =>
            {
                BrushColors swatch = Sprite("Swatch" + i, new Vector3(-7 + 2.5f * i, -4, 0), turkey.act2.transform, collider: true).AddComponent<BrushColors>();
                swatch.colors = (Colors)i;
                swatch.brush = brush;
                return swatch;
            }).ToArray();
            turkey.colorsObjects = swatches.Select(s => s.gameObject).ToArray();
            // Pieces 0 and 2 need green and piece 1 needs red. One green choice colours two
            // pieces, and red is then needed for the last one.
            Colors[] pieceColors = { Colors.Green, Colors.Red, Colors.Green };
            pieces = Enumerable.Range(0, 3).Select(i =>
            {
                // The pieces sit at x = -2, 0 and 2, y = 1. Each has a Colored child that J22
                // expects active once the piece is coloured.
                ColoringTurkey piece = Sprite("Piece" + i, new Vector3(-2 + 2 * i, 1, 0), turkey.act2.transform, collider: true).AddComponent<ColoringTurkey>();
                piece.color = pieceColors[i];
                piece.coloredObject = Obj("Colored" + i, piece.transform);
                return piece;
            }).ToArray();
            turkey.turkyPieces = pieces.Select(p => p.gameObject).ToArray();
            // A HelpingSystem in turkey mode connects the manager with the hand it moves.
            GameObject helper = Obj("Helper");
            HelpingSystem help = helper.AddComponent<HelpingSystem>();
            help.myManager = turkey;
            help.functionalityType = HelperFunctionality.Turkey;
            GameObject handObj = Sprite("Hand", Vector3.zero);
            handObj.AddComponent<Animator>();
            help.myHandHelper = hand = handObj.AddComponent<HandHelper>();
            hand.helpingTimePeriod = 2f;
        });
        Host.Step();
    }

    [Fact]
    public void J22_TheRainWashesTheTurkeyAndTheChildColoursItBack()
    {
        LayOutTurkey();
        // The whole turkey's collider starts disabled.
        Assert.False(turkey.turkeyWhole.GetComponent<Collider2D>().enabled);
        Assert.True(Host.RunUntil(() => turkey.act1Button.gameObject.activeSelf, 5f));
        // Clicking act 1 starts the rain sequence. The sun animator enters Term_2_Sun_p and the
        // settings root hides, then rain emission, clouds and rain music follow within six
        // seconds.
        Host.Click(turkey.act1Button);
        Assert.Equal("Term_2_Sun_p", turkey.sun.GetComponent<Animator>().CurrentState);
        Assert.False(SettingScript.Instance.rootSetting.activeSelf);
        Assert.True(Host.RunUntil(() => turkey.rain.emission.enabled, 6f));
        Assert.True(turkey.clouds.activeSelf);
        Assert.Equal("rain", AudioManager.instance.MusicAudioSource().clip.name);
        // Next the uncoloured turkey appears, the whole turkey gets a Color trigger, and act 2
        // replaces act 1.
        Assert.True(Host.RunUntil(() => turkey.turkeyNoColor.activeSelf, 3f));
        Assert.Contains("Color", turkey.turkeyWhole.GetComponent<Animator>().Triggers);
        Assert.True(Host.RunUntil(() => turkey.act2.activeSelf, 5f));
        Assert.False(turkey.act1.activeSelf);
        Assert.True(Host.RunUntil(() => Played("pickAColor"), 3f));

        // Tapping a piece before any colour is chosen leaves it uncoloured and keeps its collider
        // on.
        Host.TapWorld(pieces[0].transform.position);
        Assert.False(pieces[0].colored);
        Assert.True(pieces[0].GetComponent<Collider2D>().enabled);
        // Choosing green moves the shared brush onto the green swatch, index 3.
        Host.TapWorld(swatches[(int)Colors.Green].transform.position);
        Assert.Equal(Colors.Green, turkey.choosenColor);
        Assert.Equal(swatches[3].transform.position, swatches[0].brush.transform.position);
        // Counts are taken first so the checks measure only the new clips. Green on the red piece
        // adds one wrong; green on pieces 0 and 2 adds two correct and turns piece 2's collider
        // off.
        int wrong = AudioSource.Log.Count(e => e.clip == "wrong");
        Host.TapWorld(pieces[1].transform.position);
        Assert.False(pieces[1].colored);
        Assert.Equal(wrong + 1, AudioSource.Log.Count(e => e.clip == "wrong"));
        int correct = AudioSource.Log.Count(e => e.clip == "correct");
        Host.TapWorld(pieces[0].transform.position);
        Host.TapWorld(pieces[2].transform.position);
        Assert.True(pieces[0].colored && pieces[2].colored);
        Assert.True(pieces[0].coloredObject.activeSelf);
        Assert.False(pieces[2].GetComponent<Collider2D>().enabled);
        Assert.Equal(correct + 2, AudioSource.Log.Count(e => e.clip == "correct"));
        Host.TapWorld(swatches[(int)Colors.Red].transform.position);
        Host.TapWorld(pieces[1].transform.position);
        Assert.True(pieces[1].colored);

        // With all three pieces coloured, act 3 shows, the beautiful line plays and the
        // next-animal button appears within six seconds.
        Assert.True(Host.RunUntil(() => turkey.nextAnimalButton.gameObject.activeSelf, 6f));
        Assert.True(turkey.act3.activeSelf);
        Assert.True(Played("beautiful"));
        Host.Click(turkey.nextAnimalButton);
        Assert.True(Host.RunUntil(() => Scene == "3-Donkey", 2f));
    }

    [Fact]
    public void J23_TheBlowerAndTheCombGroomTheDonkeyThenItMovesOn()
    {
        // These locals are set inside the layout callback and read once it has run.
        DonkeyManager donkey = null;
        GameObject blower = null, comb = null;
        OnTriggerAnimation ears = null, mane = null;
        Host.Layout("3-Donkey", () =>
        {
            GameScene();
            donkey = Obj("Manager").AddComponent<DonkeyManager>();
            donkey.curtains = Curtains();
            donkey.donkeyAnimator = Obj("Donkey").AddComponent<Animator>();
            donkey.donkeyLegsAnimator = Obj("Legs", donkey.donkeyAnimator.transform).AddComponent<Animator>();
            donkey.donkeyEarsAnimator = Obj("Ears", donkey.donkeyAnimator.transform).AddComponent<Animator>();
            donkey.actButton = Btn("ActButton", null, donkey.Act2);
            donkey.nextAnimalButton = Btn("NextAnimal");
            donkey.nextAnimalButton.onClick.AddListener(() => donkey.nextAnimalDo("4-Goat"));
            donkey.utilityButton = Btn("Utilities", null, donkey.utilityBtnAct);
            donkey.firstDialogue = Clip("heyDonkey", 2f);
            donkey.secondDialogue = Clip("helpMe");
            donkey.thirdDialogue = Clip("useTheComb");
            donkey.fourthDialogue = Clip("useTheBlower");
            donkey.fifthDialogue = Clip("groomMe");
            // Each grooming part is a trigger collider under the donkey. Its OnTriggerAnimation is
            // named after the tool that animates it: Wind for the ears, Comb for the mane.
            OnTriggerAnimation Part(string name, string tool, Vector3 at)
            {
                GameObject part = Sprite(name, at, donkey.donkeyAnimator.transform, collider: true);
                part.GetComponent<BoxCollider2D>().isTrigger = true;
                part.AddComponent<Animator>();
                OnTriggerAnimation trigger = part.AddComponent<OnTriggerAnimation>();
                trigger.TriggerObjectName = tool;
                trigger.myDonkeyManager = donkey;
                return trigger;
            }
            ears = Part("EarsPart", "Wind", new Vector3(0, 3, 0));
            mane = Part("ManePart", "Comb", new Vector3(3, 3, 0));
            // The head's collider is disabled. Both tools get the head as donkeyHead.
            GameObject head = Sprite("Head", new Vector3(0, 3, 0), donkey.donkeyAnimator.transform);
            head.AddComponent<BoxCollider2D>().enabled = false;
            donkey.utils = Obj("Utils");
            GameObject Tool(string name, Vector3 at, GameObject place)
            {
                GameObject tool = Sprite(name, at, donkey.utils.transform, collider: true);
                DragScriptInDonkey drag = tool.AddComponent<DragScriptInDonkey>();
                drag.rightPlace = place;
                drag.donkeyHead = head;
                return tool;
            }
            // The blower's right place is the ears, and the comb's right place is the mane.
            blower = Tool("Wind", new Vector3(-6, -3, 0), ears.gameObject);
            comb = Tool("Comb", new Vector3(-3, -3, 0), mane.gameObject);
        });
        Host.Step();
        // The tools stay hidden until the utilities button is clicked. That button shows within 15
        // seconds, after the donkey has received a blink trigger.
        Assert.False(donkey.utils.activeSelf);
        Assert.True(Host.RunUntil(() => donkey.utilityButton.gameObject.activeSelf, 15f));
        Assert.Contains("Donkey_Blink", donkey.donkeyAnimator.Triggers);
        Host.Click(donkey.utilityButton);
        Assert.True(donkey.utils.activeSelf);
        Assert.True(donkey.donkeyLegsAnimator.enabled);

        Assert.True(Host.RunUntil(() => blower.GetComponent<DragScriptInDonkey>().hasStarted, 5f));
        // The blower is dragged by hand, step by step. This lets the test check
        // DragParent.partInMove mid-drag, and the ears' Move flag while the blower is still held
        // over them.
        Host.Press(Host.ToScreen(blower.transform.position));
        Host.Step();
        Assert.True(DragParent.partInMove);
        foreach (Vector3 at in new[] { new Vector3(-3, 0, 0), ears.transform.position })
        {
            Host.Move(Host.ToScreen(at));
            Host.Step();
        }
        // One extra step is taken before the ears' Move flag is read.
        Host.Step();
        Assert.True(ears.GetComponent<Animator>().GetBool("Move"));
        Host.Release();
        Host.Step();
        Assert.True(blower.GetComponent<DragScriptInDonkey>().itisInRightPlace);
        // Dropping the comb on the mane sets the mane's Move flag. Dragging the comb on to (5, -3)
        // clears that flag and its itisInRightPlace.
        Host.Drag(comb.transform.position, mane.transform.position);
        Host.Step();
        Assert.True(mane.GetComponent<Animator>().GetBool("Move"));
        Host.Drag(comb.transform.position, new Vector3(5, -3, 0));
        Host.Step();
        Assert.False(mane.GetComponent<Animator>().GetBool("Move"));
        Assert.False(comb.GetComponent<DragScriptInDonkey>().itisInRightPlace);

        // The act button shows within 13 seconds. 1.1 seconds after the click the blower is still
        // active but the comb is not, and 0.5 seconds later the legs' Move flag is set.
        Assert.True(Host.RunUntil(() => donkey.actButton.gameObject.activeSelf, 13f));
        Host.Click(donkey.actButton);
        Host.Run(1.1f);
        Assert.True(blower.activeSelf);
        Assert.False(comb.activeSelf);
        Host.Run(0.5f);
        Assert.True(donkey.donkeyLegsAnimator.GetBool("Move"));
        Assert.True(Host.RunUntil(() => donkey.nextAnimalButton.gameObject.activeSelf, 8f));
        // Neither tool hint is in the log at this point.
        Assert.False(Played("useTheBlower") || Played("useTheComb"));
        Host.Click(donkey.nextAnimalButton);
        Assert.True(Host.RunUntil(() => Scene == "4-Goat", 2f));
    }

    [Fact]
    public void J24_TheFruitGoesIntoTheBasketsAndTheGoatEats()
    {
        GoatManager goat = null;
        GameObject[] fruits = null, fruitBaskets = null;
        Host.Layout("4-Goat", () =>
        {
            GameScene();
            goat = Obj("Manager").AddComponent<GoatManager>();
            goat.act1 = Obj("Act1");
            goat.act2 = Obj("Act2");
            goat.curtains = Curtains();
            goat.act2Button = Btn("Act2Button", null, goat.Act2);
            goat.nextAnimalButton = Btn("NextAnimal");
            // nextAnimalDo gets an empty scene name here. After a step the test finds 2-2-
            // AnimalFarm active.
            goat.nextAnimalButton.onClick.AddListener(() => goat.nextAnimalDo(""));
            goat.prevSceneButton = Btn("Replay", null, goat.resetAct2);
            goat.goat = Sprite("Goat", new Vector3(0, 0, 0), goat.act1.transform, collider: true);
            goat.goat.AddComponent<Animator>();
            goat.goat.AddComponent<GoatController>().clips = new[] { Clip("maa"), Clip("chew") };
            // Act 1 holds one full basket and three apples for the goat to eat. Act 2 holds three
            // trees, two baskets and three fruits.
            goat.baskets = new[] { Obj("FullBasket", goat.act1.transform) };
            goat.applesToEat = Enumerable.Range(0, 3).Select(i => Obj("Apple" + i, goat.act1.transform)).ToArray();
            goat.trees = Enumerable.Range(0, 3).Select(i => Obj("Tree" + i, goat.act2.transform)).ToArray();
            fruitBaskets = Enumerable.Range(0, 2).Select(i => Obj("Basket" + i, goat.act2.transform)).ToArray();
            fruitBaskets[0].transform.position = new Vector3(-3, -3, 0);
            fruitBaskets[1].transform.position = new Vector3(3, -3, 0);
            // The fruits sit at x = -4, 0 and 4 along y = 3. Fruit i belongs in basket i % 2, so
            // fruits 0 and 2 go in the left basket at (-3, -3) and fruit 1 in the right basket at
            // (3, -3).
            fruits = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject fruit = Sprite("Fruit" + i, new Vector3(-4 + 4 * i, 3, 0), goat.act2.transform, collider: true);
                fruit.AddComponent<DragScriptInGoat>().rightPlace = fruitBaskets[i % 2];
                return fruit;
            }).ToArray();
            goat.fruits = fruits;
            goat.dlg_enterance = Clip("hiGoat");
            goat.dlg_pleaseHelp = Clip("pleaseHelp");
            goat.dlg_EnterTrees = Clip("trees");
            goat.dlg_GetFruits = Clip("pickFruit");
            goat.dlg_Hurray = Clip("hurrah");
            goat.dlg_GiveFruits = Clip("feedMe");
            goat.dlg_HowHungary = Clip("soHungry");
            goat.dlg_AgainFruit = Clip("again");
        });
        Host.Step();
        Assert.True(Host.RunUntil(() => goat.act2Button.gameObject.activeSelf, 5f));
        Host.Click(goat.act2Button);
        // The test waits until act 2 is active and every fruit's drag script has started, so no
        // drag is sent too early.
        Assert.True(Host.RunUntil(() => goat.act2.activeSelf && fruits.All(f => f.GetComponent<DragScriptInGoat>().hasStarted), 5f));
        Vector3 home = fruits[0].transform.position;
        // (0, -3) lies between the baskets, so the first fruit goes back home and its wrongCounter
        // becomes 1.
        Host.Drag(home, new Vector3(0, -3, 0));
        Assert.Equal(home, fruits[0].transform.position);
        Assert.Equal(1, fruits[0].GetComponent<DragScriptInGoat>().wrongCounter);
        foreach (GameObject fruit in fruits)
        {
            Host.Drag(fruit.transform.position, fruit.GetComponent<DragScriptInGoat>().rightPlace.transform.position);
            Assert.True(fruit.GetComponent<DragScriptInGoat>().locked);
        }

        // After all three fruits lock, act 1 returns with the full basket and the goat gets an Eat
        // trigger. 2.5 seconds later only the last apple is left, and every apple is gone once the
        // next button shows.
        Assert.True(Host.RunUntil(() => goat.act1.activeSelf, 8f));
        Assert.True(goat.baskets[0].activeSelf);
        Assert.True(Host.RunUntil(() => goat.goat.GetComponent<Animator>().Triggers.Contains("Eat"), 2f));
        Host.Run(2.5f);
        Assert.Equal(new[] { false, false, true }, goat.applesToEat.Select(a => a.activeSelf));
        Assert.True(Host.RunUntil(() => goat.nextAnimalButton.gameObject.activeSelf, 10f));
        Assert.All(goat.applesToEat, a => Assert.False(a.activeSelf));

        // Replay returns to act 2 with every fruit unlocked and fruit 0 back at its start
        // position.
        Host.Click(goat.prevSceneButton);
        Assert.True(Host.RunUntil(() => goat.act2.activeSelf, 2f));
        Assert.All(fruits, f => Assert.False(f.GetComponent<DragScriptInGoat>().locked));
        Assert.Equal(home, fruits[0].transform.position);
        Host.Click(goat.nextAnimalButton);
        Host.Step();
        Assert.Equal("2-2- AnimalFarm", Scene);
    }

    [Fact]
    public void J25_InTheTurkeySceneTheHandPointsAtTheColourOfTheNextPiece()
    {
        LayOutTurkey();
        Assert.True(Host.RunUntil(() => turkey.act1Button.gameObject.activeSelf, 5f));
        Host.Click(turkey.act1Button);
        // Act 2 may take up to 15 seconds to appear after the click.
        Assert.True(Host.RunUntil(() => turkey.act2.activeSelf, 15f));
        SpriteRenderer handSprite = hand.GetComponent<SpriteRenderer>();
        // Three seconds into act 2, help is still off. The hand then appears within four more
        // seconds over the green swatch, the colour piece 0 needs.
        Host.Run(3f);
        Assert.False(turkey.enableHelpUser);
        Assert.True(Host.RunUntil(() => handSprite.enabled, 4f));
        Assert.Equal(swatches[(int)Colors.Green].transform.position, hand.transform.position);

        // Setting the static DragParent.partInMove directly hides the hand within two steps. The
        // flag is cleared again because it is shared static state.
        DragParent.partInMove = true;
        Host.Step();
        Host.Step();
        Assert.False(handSprite.enabled);
        DragParent.partInMove = false;
        // Colouring piece 0 makes piece 1 the object to help with, so the hand must reach the red
        // swatch within eight seconds.
        Host.TapWorld(swatches[(int)Colors.Green].transform.position);
        Host.TapWorld(pieces[0].transform.position);
        Host.Step();
        Assert.False(turkey.enableHelpUser);
        Assert.Equal(pieces[1].gameObject, turkey.toHelpObject);
        Assert.True(Host.RunUntil(() => handSprite.enabled && hand.transform.position == swatches[(int)Colors.Red].transform.position, 8f));
    }

    [Fact]
    public void J26_AnimalsAnswerATapAndRestThenFreeDragsGoWhereTheyAreLeft()
    {
        GameObject cat = null, turkeyToy = null, donkey = null;
        GameObject[] goats = null;
        SimpleDragScript ball = null, bone = null;
        // The toy scene: a cat, a turkey, a donkey and four goats react to taps. A ball and a bone
        // can be dragged freely, and the bone is set to go back where it was.
        Host.Layout("2-2- AnimalFarm", () =>
        {
            MainCamera();
            AudioHub();
            cat = Sprite("Cat", new Vector3(-6, 3, 0), collider: true);
            cat.AddComponent<Animator>();
            cat.AddComponent<CatController>().clips = new[] { Clip("meow") };
            goats = Enumerable.Range(0, 4).Select(i =>
            {
                GameObject g = Sprite("Goat" + i, new Vector3(-6 + 2.5f * i, -3, 0), collider: true);
                g.AddComponent<GoatController>().clips = new[] { Clip("maa"), Clip("baa") };
                return g;
            }).ToArray();
            turkeyToy = Sprite("Turkey", new Vector3(0, 3, 0), collider: true);
            turkeyToy.AddComponent<TurkeyController>().clips = new[] { Clip("gobble") };
            donkey = Sprite("Donkey", new Vector3(4, 3, 0), collider: true);
            donkey.AddComponent<Animator>();
            donkeyOnClick onClick = donkey.AddComponent<donkeyOnClick>();
            onClick.clip = Clip("heehaw");
            onClick.DonkeyEars = Obj("Ears").AddComponent<Animator>();
            onClick.DonkeyLegs = Obj("Legs").AddComponent<Animator>();
            ball = Sprite("Ball", new Vector3(6, -3, 0), collider: true).AddComponent<SimpleDragScript>();
            ball.timeBeforeStart = 0.5f;
            bone = Sprite("Bone", new Vector3(6, 0, 0), collider: true).AddComponent<SimpleDragScript>();
            bone.timeBeforeStart = 0.5f;
            bone.getsBackWhereItWas = true;
        });
        Host.Step();
        string[] Triggers(GameObject go) => go.GetComponent<Animator>().Triggers.ToArray();
        // Every toy is tapped once. Each animator then holds exactly one trigger, and the gobble
        // and heehaw sounds are logged.
        foreach (GameObject toy in new[] { cat, turkeyToy, donkey }.Concat(goats)) Host.TapWorld(toy.transform.position);
        Assert.Equal(new[] { "Moving" }, Triggers(cat));
        Assert.Equal(new[] { "Move" }, Triggers(turkeyToy));
        Assert.Equal(new[] { "Donkey_Enterance" }, Triggers(donkey));
        Assert.All(goats, g => Assert.Equal(new[] { "Move" }, Triggers(g)));
        Assert.True(Played("gobble") && Played("heehaw"));
        // Of the goats' two clips, only baa is checked.
        Assert.True(Played("baa"));
        // Tapped toys rest: the cat's collider and the donkey's ears animator are off.
        Assert.False(cat.GetComponent<Collider2D>().enabled);
        Assert.False(donkey.GetComponent<donkeyOnClick>().DonkeyEars.enabled);

        // Tapping goat 0 again straight away adds no second trigger.
        Host.TapWorld(goats[0].transform.position);
        Assert.Single(Triggers(goats[0]));
        // Rest times differ. The cat meows and its collider is back by 3.1 seconds, the turkey's
        // collider by 4.1, the donkey's collider and legs by 11.1, and goat 0 takes a second
        // trigger at 12.6.
        Host.Run(3.1f);
        Assert.True(Played("meow"));
        Assert.True(cat.GetComponent<Collider2D>().enabled);
        Host.Run(1f);
        Assert.True(turkeyToy.GetComponent<Collider2D>().enabled);
        Host.Run(7f);
        Assert.True(donkey.GetComponent<Collider2D>().enabled);
        Assert.True(donkey.GetComponent<donkeyOnClick>().DonkeyLegs.enabled);
        Host.Run(1.5f);
        Host.TapWorld(goats[0].transform.position);
        Assert.Equal(2, Triggers(goats[0]).Length);

        // The ball stays where it is dropped, at (2, 0). The bone, with getsBackWhereItWas set,
        // returns to (6, 0).
        Host.Drag(ball.transform.position, new Vector3(2, 0, 0));
        Assert.Equal(new Vector3(2, 0, 0), ball.transform.position);
        Host.Drag(bone.transform.position, new Vector3(-2, 0, 0));
        Assert.Equal(new Vector3(6, 0, 0), bone.transform.position);
    }
}
