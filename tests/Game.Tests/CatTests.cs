/*
 * Builds the farm's cat scene in code and plays it: yarn pieces and then mouse pieces are dragged
 * onto their places, after which the next-animal button leads to the turkey scene. LayOutCatScene
 * passes the scene to Host.Layout and keeps the manager, the target places, the hand helper and a
 * blinking yarn spot in fields. Unlike the other layouts it takes no step itself, so each test
 * steps or runs next. Pieces builds matching rows of draggable pieces and their places.
 * DragEachOntoItsPlace drops the pieces in order, with one optional wrong drop.
 */
using System.Linq;
using AlvoDex.AnimalFarm.Game;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J21: the cat scene of the animal farm.</summary>
public class CatTests : GameTest
{
    CatManager cat;
    GameObject[] yarnPlaces, mousePlaces;
    HandHelper hand;
    GameObject yarnSpot;

    void LayOutCatScene()
    {
        Host.Layout("1-Cat", () =>
        {
            GameScene();
            GameObject act1 = Obj("Act1"), act2 = Obj("Act2");
            GameObject catObj = Obj("Manager");
            cat = catObj.AddComponent<CatManager>();
            cat.act1 = act1;
            cat.act2 = act2;
            cat.curtains = Obj("Curtains");
            cat.curtains.AddComponent<Animator>();
            cat.act2Button = Btn("act2Button", null, cat.Act2);
            cat.act3Button = Btn("act3Button", null, cat.Act3);
            cat.nextAnimalButton = Btn("nextAnimalButton");
            cat.nextAnimalButton.onClick.AddListener(() => cat.nextAnimalDo("2-Turkey"));
            cat.cat1 = Sprite("cat1", new Vector3(0, 0, 1), act1.transform);
            cat.cat2 = Sprite("cat2", new Vector3(0, 0, 1), act1.transform, collider: true);
            cat.cat2.AddComponent<Animator>();
            cat.catYarn = Obj("catYarn", act1.transform);
            cat.catMouse = Obj("catMouse", act1.transform);
            CatController controller = cat.cat2.AddComponent<CatController>();
            controller.clips = new[] { Clip("meow") };
            controller.mouse = cat.catMouse;
            cat.completeYarn = Obj("completeYarn", act2.transform);
            cat.completeMouse = Obj("completeMouse", act2.transform);
            // Three yarn pieces start at y = -3 with places at y = 2. Seven mouse pieces start at
            // y = -4 with places at y = 3.5.
            cat.yarn = Pieces("yarn", 3, -3f, act2.transform, out yarnPlaces, 2f);
            cat.mouse = Pieces("mouse", 7, -4f, act2.transform, out mousePlaces, 3.5f);
            cat.firstDialogue = Clip("first");
            cat.secondDialogue = Clip("second");
            cat.thirdDialogue = Clip("third");
            cat.fourthDialogue = Clip("fourth");
            cat.fifthDialogue = Clip("fifth", 2f);
            HelpingSystem help = Obj("Helper").AddComponent<HelpingSystem>();
            help.myManager = cat;
            help.functionalityType = HelperFunctionality.Cat;
            GameObject handObj = Sprite("Hand", Vector3.zero);
            handObj.AddComponent<Animator>();
            help.myHandHelper = hand = handObj.AddComponent<HandHelper>();
            // The yarn spot sits on the first yarn place, and the first yarn's DragHelper is given
            // the spot to blink.
            yarnSpot = Sprite("YarnSpot", yarnPlaces[0].transform.position, act2.transform);
            DragHelper blink = cat.yarn[0].AddComponent<DragHelper>();
            blink.inRightPlace = yarnSpot;
            blink.functionalityType = HelperFunctionality.Cat;
        });
    }

    /// <summary>
    /// Piece i sits at x = -7 + 2i and its place at x = -6 + 2i, one unit to the right. For count 3
    /// the pieces are at -7, -5 and -3 and the places at -6, -4 and -2. The places are built in a
    /// local array first, because the Select lambda cannot write to an out parameter.
    /// </summary>
    static GameObject[] Pieces(string name, int count, float y, Transform parent, out GameObject[] places, float placeY)
    {
        var placesMade = new GameObject[count];
        GameObject[] pieces = Enumerable.Range(0, count).Select(i =>
        {
            GameObject piece = Sprite(name + i, new Vector3(-7f + 2f * i, y, 0), parent, collider: true);
            placesMade[i] = Obj(name + "Place" + i, parent);
            placesMade[i].transform.position = new Vector3(-6f + 2f * i, placeY, 0);
            piece.AddComponent<DragScriptInCat>().rightPlace = placesMade[i];
            return piece;
        }).ToArray();
        places = placesMade;
        return pieces;
    }

    /// <summary>
    /// Each piece is awaited for up to 30 seconds until it is active in the hierarchy and started.
    /// Any wrongDropAt outside the index range, such as -1, skips the miss.
    /// </summary>
    void DragEachOntoItsPlace(GameObject[] pieces, GameObject[] places, int wrongDropAt)
    {
        for (int i = 0; i < pieces.Length; i++)
        {
            DragScriptInCat drag = pieces[i].GetComponent<DragScriptInCat>();
            Assert.True(Host.RunUntil(() => pieces[i].activeInHierarchy && drag.hasStarted, 30f), pieces[i].name + " never came");
            Vector3 home = pieces[i].transform.position;
            if (i == wrongDropAt)
            {
                // Moving 0.5 right and 3.5 up from home misses the place. For yarn 1, home (-5,
                // -3) becomes (-4.5, 0.5) while its place is (-4, 2). The piece returns home
                // unlocked, counts one miss, and the next piece is still hidden half a second
                // later.
                Host.Drag(home, home + new Vector3(0.5f, 3.5f, 0));
                Assert.Equal(home, pieces[i].transform.position);
                Assert.False(drag.locked);
                Assert.Equal(1, drag.wrongCounter);
                Assert.Contains(AudioSource.Log, e => e.clip == "wrong");
                Host.Run(0.5f);
                Assert.False(pieces[i + 1].activeSelf);
            }
            Host.Drag(home, places[i].transform.position);
            Assert.True(drag.locked);
            Assert.Equal(places[i].transform.position, pieces[i].transform.position);
        }
    }

    [Fact]
    public void YarnThenMiceOntoTheCatThenTheNextAnimal()
    {
        LayOutCatScene();
        Host.Step();
        // The act 2 button is hidden at first and appears within 10 seconds, after the first
        // dialogue is logged.
        Assert.False(cat.act2Button.gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => cat.act2Button.gameObject.activeSelf, 10f));
        Assert.Contains(AudioSource.Log, e => e.clip == "first");

        Host.Click(cat.act2Button);
        DragEachOntoItsPlace(cat.yarn, yarnPlaces, wrongDropAt: 1);

        // After the yarn, cat2 has replaced cat1 and act 3 can start.
        Assert.True(Host.RunUntil(() => cat.act3Button.gameObject.activeSelf, 10f));
        Assert.True(cat.cat2.activeSelf);
        Assert.False(cat.cat1.activeSelf);
        Host.Click(cat.act3Button);
        DragEachOntoItsPlace(cat.mouse, mousePlaces, wrongDropAt: -1);

        Assert.True(Host.RunUntil(() => cat.nextAnimalButton.gameObject.activeSelf, 15f));
        // Finishing the mouse gives cat2 a Mouse trigger.
        Assert.Contains("Mouse", cat.cat2.GetComponent<Animator>().Triggers);
        Host.Click(cat.nextAnimalButton);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "2-Turkey", 3f));
    }

    [Fact]
    public void J25_TheHandShowsTheIdleYarnHidesWhileItIsDraggedAndTheSpotBlinksAfterMisses()
    {
        LayOutCatScene();
        Assert.True(Host.RunUntil(() => cat.act2Button.gameObject.activeSelf, 10f));
        Host.Click(cat.act2Button);
        GameObject yarn = cat.yarn[0];
        Assert.True(Host.RunUntil(() => yarn.activeInHierarchy && yarn.GetComponent<DragScriptInCat>().hasStarted, 10f));
        SpriteRenderer handSprite = hand.GetComponent<SpriteRenderer>();
        // The hand is hidden when the yarn first becomes ready, then shows within six seconds over
        // the idle yarn.
        Assert.False(handSprite.enabled);
        Assert.True(Host.RunUntil(() => handSprite.enabled, 6f));
        Assert.Equal(yarn.transform.position, hand.transform.position);

        // Pressing on the yarn hides the hand within two steps. Releasing it where it was pressed
        // counts as one miss.
        Host.Press(Host.ToScreen(yarn.transform.position));
        Host.Step();
        Host.Step();
        Assert.False(handSprite.enabled);
        Host.Release();
        Host.Step();
        Assert.Equal(1, yarn.GetComponent<DragScriptInCat>().wrongCounter);
        // A quarter second after that one miss, the spot is fully opaque. After a second miss, 3
        // up and 3 right, its alpha drops below 1 within a quarter second.
        Host.Run(0.25f);
        Assert.Equal(1f, yarnSpot.GetComponent<SpriteRenderer>().color.a);
        Host.Drag(yarn.transform.position, yarn.transform.position + new Vector3(3, 3, 0));
        Host.Run(0.25f);
        Assert.True(yarnSpot.GetComponent<SpriteRenderer>().color.a < 1f);
    }
}
