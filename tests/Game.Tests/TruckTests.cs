/*
 * Plays the truck scenes from start to finish. Each test builds its scene inside a Host.Layout
 * callback, wires manager and toy components onto sprites, then drives taps, drags and frames
 * through Host and checks state, animator triggers, played clips and the active scene. The fire
 * truck, tractor and garbage truck scenes share the factory that Factory builds. PlaceAll
 * completes that factory by dragging each piece onto its outline once the outline shows, and only
 * then does act1 take over. The ice cream shop and toy tests build their scenes without the
 * factory.
 */
using System.Linq;
using AlvoDex.TruckPuzzles;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J27–J32: the truck factory, the four trucks at work and the truck toys.</summary>
public class TruckTests : GameTest
{
    /// <summary>
    /// Name of the active scene; tests poll it to see a finished truck send the game back to the
    /// truck menu.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// True once any logged AudioSource play used the named clip, at any point earlier in the test.
    /// </summary>
    static bool Played(string clip) => AudioSource.Log.Any(e => e.clip == clip);

    /// <summary>
    /// A sprite with an Animator added, for objects whose triggers, state or enabled flag the tests
    /// read.
    /// </summary>
    static GameObject Animated(string name, Vector3 at, Transform parent = null, bool collider = false)
    {
        GameObject go = Sprite(name, at, parent, collider);
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>The factory every truck scene opens with: pieces to drag onto the outline on the
    /// scroll, in batches. Its fields are the same on the three truck managers.</summary>
    static void Factory(dynamic manager, int pieces, int[] partcount)
    {
        // manager is dynamic, so every member below is resolved at run time; a truck manager
        // lacking one of these fields fails only when its line runs, not at compile time.
        manager.factory = Obj("Factory");
        manager.act1 = Obj("Act1");
        manager.Scroll = Obj("Scroll", manager.factory.transform);
        // scrollHeight 1 is the step J27 sees: the scroll drops one unit when the first batch
        // shows and a second unit for the next.
        manager.scrollHeight = 1f;
        manager.truck = Obj("Truck", manager.factory.transform);
        manager.truckBody = Obj("TruckBody", manager.factory.transform);
        manager.truckWood = Obj("TruckWood", manager.factory.transform);
        manager.animTruck = Obj("AnimTruck", manager.factory.transform);
        manager.blackArea = Obj("BlackArea");
        manager.blackArea.AddComponent<Animator>();
        manager.ASource = Obj("Roller").AddComponent<AudioSource>();
        manager.rollerSfx = Clip("roller");
        // partcount decides how many outlines show at each stage; with {2,4,4,4} and four pieces,
        // J27 sees outlines 0 and 1 first and the rest once those two are placed.
        manager.partcount = partcount;
        // Twelve dialogue clips named line0 to line11; J31 waits for line10 near the end of the
        // garbage scene.
        manager.dialogues = Enumerable.Range(0, 12).Select(i => Clip("line" + i)).ToArray();
        // One star effect object is shared by every piece's drag.
        GameObject star = Obj("Star", null, false);
        manager.woodPieces = Enumerable.Range(0, pieces).Select(i => Obj("Outline" + i, (Transform)manager.Scroll.transform)).ToArray();
        manager.truckPieces = Enumerable.Range(0, pieces).Select(i =>
        {
            // At layout, outline i sits at x = 2 + 1.5i, y 2, and piece i at x = -6 + 1.5i, y -3,
            // so piece 0 starts at (-6,-3) and belongs at (2,2) before the scroll moves.
            manager.woodPieces[i].transform.position = new Vector3(2 + 1.5f * i, 2, 0);
            GameObject piece = Sprite("Piece" + i, new Vector3(-6 + 1.5f * i, -3, 0), (Transform)manager.factory.transform);
            // Pieces start at half scale; J27 sees a pressed piece grow to 1 and a dropped one
            // shrink back to 0.5.
            piece.transform.localScale = Vector3.one * 0.5f;
            TruckDrag drag = piece.AddComponent<TruckDrag>();
            // Piece i's target is outline i alone, so PlaceAll must drop each piece on its own
            // outline.
            drag.rightPlace = manager.woodPieces[i];
            drag.starEffect = star;
            return piece;
        }).ToArray();
    }

    static void PlaceAll(GameObject[] pieces)
    {
        foreach (GameObject piece in pieces)
        {
            // A piece's outline only shows with its batch, so this waits up to ten seconds for it
            // to be active in the hierarchy; the piece name becomes the failure message.
            Assert.True(Host.RunUntil(() => piece.GetComponent<TruckDrag>().rightPlace.activeInHierarchy, 10f), piece.name);
            // Drags from the piece to the outline's world position, and the piece must then be
            // locked there.
            Host.Drag(piece.transform.position, piece.GetComponent<TruckDrag>().rightPlace.transform.position);
            Assert.True(piece.GetComponent<TruckDrag>().locked);
        }
    }

    /// <summary>
    /// Set by LayOutFireTruck and read by J27 and J28.
    /// </summary>
    Truck_Manager fire;
    OnTouchRotate ladder;
    OnDragRotate nozzle;
    ParticleCollision water;
    GameObject flames;

    void LayOutFireTruck(int pieces, int[] partcount)
    {
        Host.Layout("1-FireTruck", () =>
        {
            GameScene();
            fire = Obj("Manager").AddComponent<Truck_Manager>();
            fire.truckKind = TruckKind.FireTruck;
            // homeSceneName is the scene the truck returns to once its work ends; J28 waits for it
            // to load.
            fire.homeSceneName = "2-4- TruckPuzzles";
            fire.fireTruckSound = Clip("siren");
            Factory(fire, pieces, partcount);
            fire.fireTruckWhole = Animated("FireTruck", new Vector3(0, -2, 0), fire.act1.transform);
            // The ladder gets a collider so a tap reaches OnTouchRotate; J28 shows it turning to
            // 347 degrees.
            ladder = Animated("Ladder", new Vector3(-4, 0, 0), fire.act1.transform, collider: true).AddComponent<OnTouchRotate>();
            ladder.clip = Clip("ladder");
            // The nozzle is round and hangs tilted a little clockwise.
            GameObject round = Sprite("Nozzle", new Vector3(-2, 0, 0), fire.act1.transform);
            round.AddComponent<CircleCollider2D>();
            round.transform.localEulerAngles = new Vector3(0, 0, 355);
            nozzle = round.AddComponent<OnDragRotate>();
            nozzle.gameObject.AddComponent<AudioSource>();
            nozzle.clip = Clip("spray");
            // The ladder holds the nozzle object; in J28 a tap on the nozzle before the ladder has
            // turned leaves the water off.
            ladder.abPash = nozzle.gameObject;
            // The water is a child of the nozzle, so it turns whenever the nozzle is rotated by a
            // drag.
            GameObject hose = Obj("Water", nozzle.transform);
            hose.transform.localEulerAngles = new Vector3(0, 0, -90);
            nozzle.waterSplash = hose.AddComponent<ParticleSystem>();
            water = hose.AddComponent<ParticleCollision>();
            fire.waterGO = hose;
            flames = Sprite("Fire", new Vector3(5, 0, 0), fire.act1.transform);
            flames.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            // The particle trigger uses the fire's 2×2 box as collider 0, and ParticleCollision is
            // handed the fire, which J28 sees shrink under the water.
            nozzle.waterSplash.trigger.SetCollider(0, flames.GetComponent<BoxCollider2D>());
            water.fire = flames;
            EngineOnScript engine = Sprite("Engine", new Vector3(0, -4, 0), fire.act1.transform, collider: true).AddComponent<EngineOnScript>();
            engine.truck = fire.fireTruckWhole;
            // The engine gets two targets, the second 20 units along x from act1's origin, while
            // the first stays at the origin.
            engine.targetPosition = new[] { Obj("Parked", fire.act1.transform), Obj("Away", fire.act1.transform) };
            engine.targetPosition[1].transform.localPosition = new Vector3(20, 0, 0);
            fire.engine = engine.gameObject;
        });
        Host.Step();
    }

    [Fact]
    public void J27_ThePiecesGoOntoTheOutlineInBatchesAndTheTruckGoesToWork()
    {
        // Four pieces in stages of {2,4,4,4}; every outline starts hidden.
        LayOutFireTruck(4, new[] { 2, 4, 4, 4 });
        Assert.All(fire.woodPieces, w => Assert.False(w.activeSelf));
        Vector3 scroll = fire.Scroll.transform.position;
        // Within three seconds the scroll drops one unit and the roller clip plays, and only
        // outlines 0 and 1 are shown.
        Assert.True(Host.RunUntil(() => fire.Scroll.transform.position == scroll - new Vector3(0, 1, 0), 3f));
        Assert.Equal(new[] { true, true, false, false }, fire.woodPieces.Select(w => w.activeSelf));
        Assert.True(Played("roller"));

        // After the drop settles, pressing piece 0 grows it over time: part-way after 0.1 s and
        // fully to 1 by 0.6 s.
        Host.Run(1.5f);
        GameObject first = fire.truckPieces[0];
        Vector3 home = first.transform.position;
        Host.Press(Host.ToScreen(home));
        Host.Step();
        Host.Run(0.1f);
        Assert.InRange(first.transform.localScale.x, 0.55f, 0.95f);
        Host.Run(0.5f);
        Assert.Equal(1f, first.transform.localScale.x);
        // Dropped at the origin, away from its outline, the piece stays unlocked, jumps back to
        // where it was picked up and shrinks to 0.5 within a second.
        Host.Move(Host.ToScreen(Vector3.zero));
        Host.Step();
        Host.Release();
        Host.Step();
        Assert.False(first.GetComponent<TruckDrag>().locked);
        Assert.Equal(home, first.transform.position);
        Host.Run(1f);
        Assert.Equal(0.5f, first.transform.localScale.x, 3);
        // Placing the first two pieces shows the remaining outlines, moves placed pieces under
        // truck, and drops the scroll by a second unit.
        PlaceAll(fire.truckPieces.Take(2).ToArray());
        Host.Step();
        Assert.True(fire.woodPieces[3].activeSelf);
        Assert.Equal(fire.truck.transform, first.transform.parent);
        Assert.True(Host.RunUntil(() => fire.Scroll.transform.position == scroll - new Vector3(0, 2, 0), 3f));
        PlaceAll(fire.truckPieces.Skip(2).ToArray());

        // With every piece placed, the animated truck replaces the assembled one, and later act1
        // replaces the factory.
        Assert.True(Host.RunUntil(() => fire.animTruck.activeSelf, 8f));
        Assert.False(fire.truck.activeSelf);
        Assert.True(Host.RunUntil(() => fire.act1.activeSelf, 8f));
        Assert.False(fire.factory.activeSelf);
    }

    [Fact]
    public void J28_TheLadderTiltsAndTheWaterPutsOutTheFireThenTheTruckLeaves()
    {
        // A single piece and all-one stages mean one placement finishes the factory.
        LayOutFireTruck(1, new[] { 1, 1, 1, 1 });
        // 1.6 s covers the first scroll drop, so the outline is already showing.
        Host.Run(1.6f);
        PlaceAll(fire.truckPieces);
        Assert.True(Host.RunUntil(() => fire.act1.activeSelf, 20f));
        Host.Run(1f);

        // Tapping the nozzle first starts nothing; tapping the ladder then turns it to 347
        // degrees, 13 short of a full turn.
        Host.TapWorld(nozzle.transform.position);
        Assert.False(nozzle.waterSplash.isPlaying);
        Host.TapWorld(ladder.transform.position);
        Assert.True(Host.RunUntil(() => ladder.rotated, 3f));
        Assert.Equal(347f, ladder.transform.localEulerAngles.z, 1);

        // Pressing the nozzle starts the spray and its clip.
        Host.Press(Host.ToScreen(nozzle.transform.position));
        Host.Step();
        Assert.True(nozzle.waterSplash.isPlaying);
        Assert.True(Played("spray"));
        Vector3 at = nozzle.transform.position;
        float aim = nozzle.transform.localEulerAngles.z;
        // Moving the pointer up in three 0.1-unit steps rotates the nozzle away from the angle it
        // had at the press.
        for (int i = 1; i <= 3; i++)
        {
            Host.Move(Host.ToScreen(at + new Vector3(0, 0.1f * i, 0)));
            Host.Step();
        }
        Assert.NotEqual(aim, nozzle.transform.localEulerAngles.z);
        // Water reaching the fire's box shrinks it below 0.9 scale within three seconds.
        Assert.True(Host.RunUntil(() => flames.transform.localScale.x < 0.9f, 3f));
        // Releasing stops the spray; the fire still goes on to end, then the truck gets Exit, the
        // siren plays and the home scene loads.
        Host.Release();
        Host.Step();
        Assert.False(nozzle.waterSplash.isPlaying);
        Assert.True(Host.RunUntil(() => water.fireEnded(), 10f));
        Assert.True(Host.RunUntil(() => fire.fireTruckWhole.GetComponent<Animator>().Triggers.Contains("Exit"), 3f));
        Assert.True(Played("siren"));
        Assert.True(Host.RunUntil(() => Scene == "2-4- TruckPuzzles", 4f));
    }

    [Fact]
    public void J29_AnIceCreamIsChosenBittenAndItsStickThrownAway()
    {
        IcecreamManager shop = null;
        GameObject shopCamera = null, cartCamera = null, bin = null, bigIcecream = null;
        rabbitController rabbit = null;
        Button chooseFirst = null;
        GameObject part = null;
        Host.Layout("2-IcecreamTruck", () =>
        {
            AudioHub();
            Settings();
            // Two cameras: the shop camera and a cart camera also tagged MainCamera at z -10; the
            // cart camera must stay inactive until an ice cream is chosen.
            shopCamera = MainCamera().gameObject;
            cartCamera = Obj("CartCamera");
            Camera cart = cartCamera.AddComponent<Camera>();
            cart.tag = "MainCamera";
            cart.transform.position = new Vector3(0, 0, -10);
            shop = Obj("IcecreamManager").AddComponent<IcecreamManager>();
            // startHelpTime 3 s is why the test allows four seconds for helpUserInFactory.
            shop.startHelpTime = 3f;
            shop.mainCamera = shopCamera;
            shop.Camera2 = cartCamera;
            shop.blackArea = Obj("BlackArea");
            shop.blackArea.AddComponent<Animator>();
            shop.dialogues = new[] { Clip("biteIt"), Clip("thanks") };
            // The pink table ice cream is also onTablePinkIcecream, whose collider must be enabled
            // again at the end.
            shop.tableIcecreams = new[] { Sprite("TablePink", new Vector3(-3, -3, 0), collider: true), Sprite("TableBlue", new Vector3(3, -3, 0), collider: true) };
            shop.onTablePinkIcecream = shop.tableIcecreams[0];
            // The bin hangs under the cart camera object and is where each stick must be dropped.
            bin = Obj("Bin", cartCamera.transform);
            bin.transform.position = new Vector3(6, -3, 0);
            GameObject star = Obj("Star", null, false);
            // Each cone has four frames: frame 0 is shown first, each bite moves on one frame, and
            // after three bites frame 3, the stick, remains with its own collider and a drag
            // towards the bin.
            shop.Icecreams = Enumerable.Range(0, 2).Select(n =>
            {
                GameObject cone = Sprite("Icecream" + n, new Vector3(0, 1, 0), cartCamera.transform, collider: true);
                cone.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
                IcecreamBites bites = cone.AddComponent<IcecreamBites>();
                bites.clip = Clip("bite");
                bites.dialogues = new[] { Clip("yummy"), Clip("stickToBin") };
                bites.frames = Enumerable.Range(0, 4).Select(f => Sprite("Frame" + f, new Vector3(0, 1, 0), cone.transform)).ToArray();
                GameObject stick = bites.frames[3];
                stick.AddComponent<BoxCollider2D>();
                TruckDrag drag = stick.AddComponent<TruckDrag>();
                drag.rightPlace = bin;
                drag.starEffect = star;
                return cone;
            }).ToArray();
            // The shop's trashes are the two sticks, one per cone.
            shop.trashes = shop.Icecreams.Select(c => c.GetComponent<IcecreamBites>().frames[3]).ToArray();
            shop.Rabbit = Sprite("Rabbit", new Vector3(-6, 3, 0), collider: true);
            rabbit = shop.Rabbit.AddComponent<rabbitController>();
            rabbit.myIcecreamManager = shop;
            bigIcecream = Obj("BigIcecream", null, false);
            rabbit.bigIcecreamGo = bigIcecream;
            part = Sprite("TruckPart", new Vector3(7, 3, 0));
            // One truck part with its place; the test only checks that the part's starting
            // position is stored in icecreamTruckPartsPostions.
            part.AddComponent<TruckDrag>().starEffect = star;
            shop.icecreamTruckParts = new[] { part };
            shop.icecreamTruckCorrects = new[] { Obj("PartPlace") };
            // The test shows that GoToTrash(1) brings up Icecreams[0] and hides Icecreams[1].
            chooseFirst = Btn("ChoosePink", null, () => shop.GoToTrash(1));
        });
        Host.Step();
        Assert.False(cartCamera.activeSelf);
        Assert.True(Host.RunUntil(() => shop.helpUserInFactory, 4f));
        Assert.Equal(part.transform.position, shop.icecreamTruckPartsPostions[0]);

        // With rabbit help switched on, a tap on the rabbit clears the flag and shows the big ice
        // cream.
        shop.enableHelpForRabbit = true;
        Host.Step();
        Host.TapWorld(shop.Rabbit.transform.position);
        Assert.False(shop.enableHelpForRabbit);
        Assert.True(bigIcecream.activeSelf);

        Host.Click(chooseFirst);
        // Choosing swaps cameras: the cart camera comes on and the shop camera goes off.
        Assert.True(Host.RunUntil(() => cartCamera.activeSelf, 2f));
        Assert.False(shopCamera.activeSelf);
        IcecreamBites cone = shop.Icecreams[0].GetComponent<IcecreamBites>();
        Assert.True(cone.gameObject.activeSelf);
        Assert.False(shop.Icecreams[1].activeSelf);
        // Each of the three bites waits until both the cone's collider and its IcecreamBites are
        // enabled again, then moves one frame on and plays bite, so bite plays exactly three
        // times.
        Assert.True(Host.RunUntil(() => cone.GetComponent<Collider2D>().enabled, 3f));
        for (int bite = 0; bite < 3; bite++)
        {
            Assert.True(Host.RunUntil(() => cone.GetComponent<Collider2D>().enabled && cone.enabled, 3f), "bite " + bite);
            Host.TapWorld(cone.transform.position);
            Assert.True(cone.frames[bite + 1].activeSelf);
            Assert.False(cone.frames[bite].activeSelf);
        }
        Assert.Equal(3, AudioSource.Log.Count(e => e.clip == "bite"));
        GameObject stick = cone.frames[3];
        // After the last bite the cone's collider is off while the stick's drag and collider are
        // on; dropping the stick on the bin locks it.
        Assert.True(Host.RunUntil(() => stick.GetComponent<TruckDrag>().enabled && stick.GetComponent<Collider2D>().enabled, 3f));
        Assert.False(cone.GetComponent<Collider2D>().enabled);
        Host.Drag(stick.transform.position, bin.transform.position);
        Assert.True(stick.GetComponent<TruckDrag>().locked);
        // The shop camera then returns, thanks plays, and the pink table ice cream can be tapped
        // again.
        Assert.True(Host.RunUntil(() => shopCamera.activeSelf, 5f));
        Assert.False(cartCamera.activeSelf);
        Assert.True(Played("thanks"));
        Assert.True(shop.tableIcecreams[0].GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void J30_FourLogsGoOntoTheTrailerByHandOrByTheMachineThenTheTractorLeaves()
    {
        TruckterManager tractor = null;
        LimbersDragManager crane = null;
        GameObject[] logs = null;
        Host.Layout("3-Truckter", () =>
        {
            GameScene();
            tractor = Obj("Manager").AddComponent<TruckterManager>();
            tractor.truckKind = TruckKind.Trucktor;
            // The tractor uses the shared factory with one piece, so one placement finishes it.
            Factory(tractor, 1, new[] { 1, 1, 1, 1 });
            GameObject trailer = Obj("Trailer", tractor.act1.transform);
            // Four trailer slots at x = 1 to 4 and four drop points 0.5 above them; a log placed
            // by hand ends at its slot, so log i lands at x = 1 + i.
            tractor.limberRightPlaces = Enumerable.Range(0, 4).Select(i => Obj("Slot" + i, trailer.transform).transform).ToArray();
            for (int i = 0; i < 4; i++) tractor.limberRightPlaces[i].position = new Vector3(1 + i, 0, 0);
            crane = Obj("Logs", tractor.act1.transform).AddComponent<LimbersDragManager>();
            crane.TRM = tractor;
            crane.limberspos = Enumerable.Range(0, 4).Select(i => Obj("Drop" + i, trailer.transform)).ToArray();
            for (int i = 0; i < 4; i++) crane.limberspos[i].transform.position = new Vector3(1 + i, 0.5f, 0);
            // Every log's drag target is the same bed at x 2.5, so any log dropped there counts,
            // whatever its index.
            GameObject liftTo = Obj("Bed", trailer.transform);
            liftTo.transform.position = new Vector3(2.5f, 0, 0);
            logs = Enumerable.Range(0, 4).Select(i =>
            {
                GameObject log = Sprite("Log" + i, new Vector3(-7 + 1.5f * i, -3, 0), crane.transform, collider: true);
                LimberDrag drag = log.AddComponent<LimberDrag>();
                drag.index = i;
                drag.limberDragManager = crane;
                drag.rightPlace = liftTo;
                return log;
            }).ToArray();
            crane.limberes = logs;
            tractor.limbers = logs;
            crane.limberClick = Enumerable.Range(0, 4).Select(i => Btn("Crane" + i, tractor.act1.transform).gameObject).ToArray();
            for (int i = 0; i < 4; i++)
            {
                // The for loop variable is shared by all iterations, so index is copied to give
                // each button's listener its own value and not the final i.
                int index = i;
                crane.limberClick[i].GetComponent<Button>().onClick.AddListener(() => crane.machinStart(index));
                crane.limberClick[i].SetActive(false);
            }
            crane.limberBoxObj = Enumerable.Range(0, 4).Select(i => Obj("Box" + i, tractor.act1.transform)).ToArray();
            crane.Mask = Obj("Mask", tractor.act1.transform);
            crane.Mask.AddComponent<Image>().enabled = false;
            crane.machin = Obj("Crane", tractor.act1.transform);
            crane.machinAnime = crane.machin.AddComponent<Animator>();
            // The crane starts at machinPos, (-8,4).
            crane.machinPos = new Vector3(-8, 4, 0);
            crane.machin.transform.position = crane.machinPos;
            crane.uppos = Obj("Up", tractor.act1.transform);
            crane.uppos.transform.position = new Vector3(0, 3, 0);
            crane.clip = Clip("crane");
            crane.woodClip = Clip("thud");
            crane.audioSource1 = crane.gameObject.AddComponent<AudioSource>();
            crane.audioSource2 = crane.gameObject.AddComponent<AudioSource>();
            GameObject tractorBody = Animated("Tractor", new Vector3(-2, 0, 0), tractor.act1.transform);
            EngineOnScript engine = Sprite("Engine", new Vector3(-2, -1, 0), tractor.act1.transform, collider: true).AddComponent<EngineOnScript>();
            engine.truck = tractorBody;
            engine.targetPosition = new[] { Obj("Parked", tractor.act1.transform), Obj("Away", tractor.act1.transform) };
            engine.targetPosition[1].transform.localPosition = new Vector3(20, 0, 0);
            tractor.engine = engine.gameObject;
            tractor.truckBody = tractorBody;
        });
        Host.Step();
        Host.Run(1.5f);
        PlaceAll(tractor.truckPieces);
        Assert.True(Host.RunUntil(() => tractor.act1.activeSelf, 15f));
        // Logs can be dragged once crane button 0 shows and log 0 reports hasStarted.
        Assert.True(Host.RunUntil(() => crane.limberClick[0].activeSelf && logs[0].GetComponent<LimberDrag>().hasStarted, 10f));

        // A drop at (0,3), away from the bed, leaves the log unlocked.
        Host.Drag(logs[0].transform.position, new Vector3(0, 3, 0));
        Assert.False(logs[0].GetComponent<LimberDrag>().locked);
        Host.Run(0.5f);
        // Each drop on the bed locks log i, raises limberCount to i + 1, and moves the log to slot
        // i at x = 1 + i.
        for (int i = 0; i < 2; i++)
        {
            Host.Drag(logs[i].transform.position, new Vector3(2.5f, 0, 0));
            Assert.True(logs[i].GetComponent<LimberDrag>().locked);
            Host.Run(0.5f);
            Assert.Equal(i + 1, tractor.limberCount);
            Assert.Equal(1 + i, logs[i].transform.position.x, 2);
        }
        // Reset while two logs were never moved: the placed two glide back before the count clears.
        tractor.ResetLimbers();
        Host.Step();
        // The count still reads 2 for a frame and reaches 0 only once the logs are back, log 0
        // exactly at its startPos.
        Assert.Equal(2, tractor.limberCount);
        Assert.True(Host.RunUntil(() => tractor.limberCount == 0, 3f));
        Assert.Equal(logs[0].GetComponent<LimberDrag>().startPos, logs[0].transform.position);
        // Each crane button runs the machine once: the click sets ismashinStart, the run clears
        // it, and each run adds one log, from 1 to 4.
        for (int i = 0; i < 4; i++)
        {
            Host.Click(crane.limberClick[i].GetComponent<Button>());
            Assert.True(crane.ismashinStart);
            Assert.True(Host.RunUntil(() => !crane.ismashinStart, 8f));
            Host.Step();
            Assert.Equal(i + 1, tractor.limberCount);
        }
        // After the fourth log, the logs end up under the truck body, TruckEnter fires, and the
        // menu scene loads.
        Assert.True(Host.RunUntil(() => logs[0].transform.parent == tractor.truckBody.transform, 6f));
        Assert.Contains("TruckEnter", tractor.truckBody.GetComponent<Animator>().Triggers);
        Assert.True(Host.RunUntil(() => Scene == "2-4- TruckPuzzles", 6f));
    }

    [Fact]
    public void J31_BinsAreLiftedEmptiedAndReturnedThenTheTruckLeavesOnceShut()
    {
        GarbageTruckManager garbage = null;
        GameObject[] bins = null, lifts = null, homes = null;
        OpenDoorAnimation window = null, door = null;
        GameObject red = null, green = null;
        Host.Layout("4-GarbageTruck", () =>
        {
            GameScene();
            garbage = Obj("Manager").AddComponent<GarbageTruckManager>();
            garbage.truckKind = TruckKind.GarbageTruck;
            Factory(garbage, 1, new[] { 1, 1, 1, 1 });
            garbage.engineSound = Clip("engine");
            Transform act1 = garbage.act1.transform;
            garbage.emptyBin = Obj("EmptyBin", act1);
            garbage.redButtonHalo = Obj("RedHalo", act1);
            garbage.greenButtonHalo = Obj("GreenHalo", act1);
            GameObject lift = Obj("Lift", act1);
            lift.transform.position = new Vector3(0, -2, 0);
            lifts = new[] { lift };
            homes = Enumerable.Range(0, 3).Select(i => Obj("Home" + i, act1)).ToArray();
            // Three bins at x -7, -5 and -3 with Animators off. rightPlace lists the lift first
            // and the bin's own home second, and rightPlaceIndex counts from 1: 1 at the lift, 2
            // at home.
            bins = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject bin = Animated("Bin" + i, new Vector3(-7 + 2 * i, 3, 0), act1, collider: true);
                bin.GetComponent<Animator>().enabled = false;
                homes[i].transform.position = new Vector3(4 + 1.5f * i, 3, 0);
                bin.AddComponent<binDrag>().rightPlace = new[] { lift, homes[i] };
                return bin;
            }).ToArray();
            garbage.recyleBins = bins;
            garbage.rightPlaceBins = homes;
            red = Sprite("RedButton", new Vector3(-4, -4, 0), act1, collider: true);
            red.AddComponent<GarbageTruckButton>().garbageTruckManager = garbage;
            red.GetComponent<GarbageTruckButton>().isRedButton = true;
            green = Sprite("GreenButton", new Vector3(-2, -4, 0), act1, collider: true);
            green.AddComponent<GarbageTruckButton>().garbageTruckManager = garbage;
            window = Animated("Window", new Vector3(6, -2, 0), act1, collider: true).AddComponent<OpenDoorAnimation>();
            door = Animated("Door", new Vector3(8, -2, 0), act1, collider: true).AddComponent<OpenDoorAnimation>();
            garbage.windowGO = window.gameObject;
            garbage.doorGO = door.gameObject;
            GameObject truckBody = Animated("GarbageTruck", new Vector3(2, -2, 0), act1);
            EngineOnScript engine = Sprite("Engine", new Vector3(2, -4, 0), act1, collider: true).AddComponent<EngineOnScript>();
            engine.myType = EngineOnScript.EngineType.Garbage;
            engine.truck = truckBody;
            engine.truckBody = truckBody;
            engine.Wheels = Animated("Wheels", new Vector3(2, -3, 0), act1);
            engine.targetPosition = new[] { Obj("Parked", act1), Obj("Away", act1) };
            garbage.engine = engine.gameObject;
        });
        Host.Step();
        Host.Run(1.5f);
        PlaceAll(garbage.truckPieces);
        Assert.True(Host.RunUntil(() => garbage.act1.activeSelf, 15f));
        // Drops aim 0.8 below and left of each target, so a drop near a place, not on it, must
        // still count.
        Vector3 offset = new Vector3(0.8f, 0.8f, 0);

        for (int i = 0; i < 3; i++)
        {
            GameObject bin = bins[i];
            // A bin on the lift waits for red with the red halo shown, and green is ignored then.
            // Red starts it going up, after which its Animator runs and green is awaited. Green
            // brings it down onto the lift.
            Host.Drag(bin.transform.position, lifts[0].transform.position - offset);
            Assert.Equal(1, bin.GetComponent<binDrag>().rightPlaceIndex);
            Host.Step();
            Assert.Equal(GarbageTruckManager.emptyBinTypes.WaitForRed, garbage.emptyingState);
            Assert.True(garbage.redButtonHalo.activeSelf);
            Host.TapWorld(green.transform.position);
            Assert.Equal(GarbageTruckManager.emptyBinTypes.WaitForRed, garbage.emptyingState);
            Host.TapWorld(red.transform.position);
            Assert.Equal(GarbageTruckManager.emptyBinTypes.GoingUp, garbage.emptyingState);
            Assert.True(Host.RunUntil(() => garbage.emptyingState == GarbageTruckManager.emptyBinTypes.WaitForGreen, 12f));
            Assert.True(bin.GetComponent<Animator>().enabled);
            Host.TapWorld(green.transform.position);
            Assert.True(Host.RunUntil(() => garbage.emptyingState == GarbageTruckManager.emptyBinTypes.binTowardrightPlace, 8f));
            Assert.Equal(lifts[0].transform.position, bin.transform.position);
            // The window is tapped open before the last bin goes home.
            if (i == 2) Host.TapWorld(window.transform.position);
            Host.Drag(bin.transform.position, homes[i].transform.position - offset);
            Assert.Equal(2, bin.GetComponent<binDrag>().rightPlaceIndex);
            Host.Step();
        }
        // With all three bins home and the window open, the state waits for the window, line10
        // plays, and the scene stays put for another three seconds.
        Assert.True(window.isWindowOpen());
        Assert.True(Host.RunUntil(() => garbage.emptyingState == GarbageTruckManager.emptyBinTypes.WaitForWindow, 5f));
        Assert.True(Host.RunUntil(() => Played("line10"), 3f));
        Host.Run(3f);
        Assert.Equal("4-GarbageTruck", Scene);
        // Tapping the window shut sets Open false; the garbage engine then fires Engine on the
        // wheels and the menu scene loads.
        Host.TapWorld(window.transform.position);
        Assert.False(window.GetComponent<Animator>().GetBool("Open"));
        Assert.True(Host.RunUntil(() => garbage.engine.GetComponent<EngineOnScript>().Wheels.GetComponent<Animator>().Triggers.Contains("Engine"), 8f));
        Assert.True(Host.RunUntil(() => Scene == "2-4- TruckPuzzles", 12f));
    }

    [Fact]
    public void J32_TruckToysAnswerATapAndTheTilePictureIsWonWhenAllTilesAreUpright()
    {
        EngineOnScript engine = null;
        TruckLightWheelController redLight = null, whiteLight = null, wheels = null;
        truckLightManager headLight = null;
        GameObject ball = null, homeBall = null, bear = null, tree = null, treeFallen = null, balloon = null, balloonLetter = null;
        GameObject eater = null, big = null, hood = null, rabbit = null, activator = null, activated = null, radio = null, lamp = null;
        RotateControl tiles = null;
        Host.Layout("2-IcecreamTruck", () =>
        {
            MainCamera();
            AudioHub();
            GameObject truck = Animated("Truck", new Vector3(0, 0, 5));
            engine = Sprite("Engine", new Vector3(-8, 4, 0), collider: true).AddComponent<EngineOnScript>();
            engine.truck = truck;
            engine.lights = new[] { Sprite("Beam", new Vector3(0, 0, 5)) };
            engine.targetPosition = new[] { Obj("Parked") };
            // Halo makes each light halo a sprite at z 5.
            GameObject Halo(string name) => Sprite(name, new Vector3(0, 0, 5));
            GameObject backLamp = Sprite("BackLamp", new Vector3(-4, 4, 0), collider: true);
            redLight = Sprite("RedLight", new Vector3(-6, 4, 0), collider: true).AddComponent<TruckLightWheelController>();
            redLight.lightHalo = Halo("RedHalo");
            redLight.backRedLight = new[] { backLamp };
            redLight.frontRedLight = redLight.gameObject;
            redLight.backLightHalo = new[] { Halo("BackHalo") };
            whiteLight = Sprite("WhiteLight", new Vector3(-2, 4, 0), collider: true).AddComponent<TruckLightWheelController>();
            whiteLight.functionController = TruckLightWheelController.truckLightType.whiteLight;
            whiteLight.lightHalo = Halo("WhiteHalo");
            whiteLight.backLightHalo = new[] { Halo("WhiteBackHalo") };
            wheels = Sprite("Wheels", new Vector3(0, 4, 0), collider: true).AddComponent<TruckLightWheelController>();
            wheels.functionController = TruckLightWheelController.truckLightType.wheels;
            wheels.leftWheel = Animated("LeftWheel", new Vector3(0, 0, 5));
            wheels.rightWheel = Animated("RightWheel", new Vector3(0, 0, 5));
            // The left wheel's Animator starts off; a tap on the wheels turns it on, and later it
            // is off again.
            wheels.leftWheel.GetComponent<Animator>().enabled = false;
            headLight = Sprite("HeadLight", new Vector3(2, 4, 0), collider: true).AddComponent<truckLightManager>();
            headLight.lightHalo = Obj("HeadHalo");
            ball = Animated("Ball", new Vector3(4, 4, 0), collider: true);
            ball.AddComponent<BallScriptInTruck>();
            homeBall = Animated("HomeBall", new Vector3(6, 4, 0), collider: true);
            homeBall.AddComponent<BallScript>().functionality = BallScript.ballType.inTruck;
            bear = Animated("Bear", new Vector3(8, 4, 0), collider: true);
            bear.AddComponent<BearTruckController>();
            bear.GetComponent<Animator>().enabled = false;
            treeFallen = Obj("Leaves", null, false);
            tree = Sprite("Tree", new Vector3(-8, 1, 0), collider: true);
            tree.AddComponent<TreeController>().prefab = treeFallen;
            balloon = Sprite("Balloon", new Vector3(-6, 1, 0), collider: true);
            BaloonsScript pop = balloon.AddComponent<BaloonsScript>();
            pop.pSystem = Obj("Confetti");
            pop.pSystem.AddComponent<ParticleSystem>();
            balloonLetter = Sprite("Letter", new Vector3(0, 0, 5));
            pop.letter = balloonLetter.GetComponent<SpriteRenderer>();
            eater = Sprite("Icecream", new Vector3(-4, 1, 0), collider: true);
            eater.AddComponent<icecreamEater>().iceSprites = Enumerable.Range(0, 3).Select(i => new Sprite("lick" + i)).ToArray();
            eater.GetComponent<icecreamEater>().clip = Clip("lick");
            hood = Sprite("Hood", new Vector3(-2, 1, 0));
            hood.AddComponent<BoxCollider2D>().enabled = false;
            big = Sprite("BigIcecream", new Vector3(-2, 1, 0), collider: true);
            bigIcecreamFraming framing = big.AddComponent<bigIcecreamFraming>();
            framing.icecreamFrames = Enumerable.Range(0, 20).Select(i => new Sprite("frame" + i)).ToArray();
            framing.sprRenderer = big.GetComponent<SpriteRenderer>();
            framing.hoodGo = hood;
            rabbit = Sprite("Rabbit", new Vector3(0, 1, 0), collider: true);
            rabbitIcecreamAudio ask = rabbit.AddComponent<rabbitIcecreamAudio>();
            ask.BigIceCreamGO = big;
            ask.yellowIceAudio = Clip("yellowPlease");
            ask.blueIceAudio = Clip("bluePlease");
            activated = Obj("Sign", null, false);
            activator = Sprite("Switch", new Vector3(2, 1, 0), collider: true);
            activator.AddComponent<OnClickActivate>();
            radio = Sprite("Radio", new Vector3(4, 1, 0), collider: true);
            radio.AddComponent<OnClickPlay>().clip = Clip("song", 5f);
            lamp = Sprite("Lamp", new Vector3(6, 1, 0), collider: true);
            lamp.AddComponent<OnTouchLight>();
            tiles = Obj("Puzzle").AddComponent<RotateControl>();
            tiles.angles = new[] { 90f, 90f, 90f };
            tiles.winText = Obj("WinText");
            tiles.pictures = Enumerable.Range(0, 12).Select(i =>
            {
                GameObject tile = Sprite("Tile" + i, new Vector3(-5.5f + i, -3, 0), collider: true);
                tile.AddComponent<TouchRotate>();
                return tile.transform;
            }).ToArray();
        });
        Host.Step();
        // activateThis is assigned after the first frame has run.
        activator.GetComponent<OnClickActivate>().activateThis = activated;
        SpriteRenderer Renderer(GameObject go) => go.GetComponent<SpriteRenderer>();
        string[] Triggers(GameObject go) => go.GetComponent<Animator>().Triggers.ToArray();
        void Tap(GameObject go) => Host.TapWorld(go.transform.position);

        // The engine's collider turns on after a delay; the first tap fires Engine on the truck
        // and shows the beam.
        Assert.True(Host.RunUntil(() => engine.GetComponent<Collider2D>().enabled, 8f));
        Tap(engine.gameObject);
        Assert.Contains("Engine", Triggers(engine.truck));
        Assert.True(Renderer(engine.lights[0]).enabled);
        // The red light's first tap turns its halo off, and the second turns it back on along with
        // the back halo.
        Tap(redLight.gameObject);
        Assert.False(Renderer(redLight.lightHalo).enabled);
        Tap(redLight.gameObject);
        Assert.True(Renderer(redLight.lightHalo).enabled);
        Assert.True(Renderer(redLight.backLightHalo[0]).enabled);
        // The white light needs two taps before both its halos show, as does the head light below.
        Tap(whiteLight.gameObject);
        Tap(whiteLight.gameObject);
        Assert.True(Renderer(whiteLight.lightHalo).enabled);
        Assert.True(Renderer(whiteLight.backLightHalo[0]).enabled);
        Tap(wheels.gameObject);
        Assert.True(wheels.leftWheel.GetComponent<Animator>().enabled);
        Tap(headLight.gameObject);
        Tap(headLight.gameObject);
        Assert.True(headLight.lightHalo.activeSelf);
        // The ball jumps and its collider goes off; it is back on later in the test.
        Tap(ball);
        Assert.Contains("Jump", Triggers(ball));
        Assert.False(ball.GetComponent<Collider2D>().enabled);
        Tap(homeBall);
        Assert.Equal("BallAnimation_Icecream", homeBall.GetComponent<Animator>().CurrentState);
        Tap(bear);
        Assert.True(bear.GetComponent<Animator>().enabled);
        Tap(tree);
        Assert.True(treeFallen.activeSelf);
        Assert.False(tree.activeSelf);
        Tap(balloon);
        Assert.False(balloonLetter.activeSelf);
        Assert.True(balloon.GetComponent<BaloonsScript>().pSystem.GetComponent<ParticleSystem>().emission.enabled);
        // Two licks take the eater from lick0 to lick2.
        Tap(eater);
        Tap(eater);
        Assert.Equal("lick2", Renderer(eater).sprite.name);
        // The rabbit asks for yellow, and one tap moves the big ice cream to frame1.
        Tap(rabbit);
        Assert.True(Played("yellowPlease"));
        Tap(big);
        Assert.Equal("frame1", Renderer(big).sprite.name);
        Tap(activator);
        Assert.True(activated.activeSelf);
        Tap(radio);
        Assert.True(Played("song"));
        Tap(lamp);
        Assert.True(Renderer(lamp).enabled);

        // Left alone for four seconds, the eater resets to lick0.
        Host.Run(4f);
        Assert.Equal("lick0", Renderer(eater).sprite.name);
        // A tap on the last lick just before it resets leaves no second reset pending.
        Tap(eater);
        Tap(eater);
        Host.Run(1.9f);
        Tap(eater);
        Assert.True(Host.RunUntil(() => Renderer(eater).sprite.name == "lick0", 3f));
        // Had the earlier tap left a second reset queued, it would fire within these 2.5 s and
        // show lick0 instead of lick1.
        Tap(eater);
        Host.Run(2.5f);
        Assert.Equal("lick1", Renderer(eater).sprite.name);
        // By now the timed toys are back: ball collider on, left wheel and bear Animators off,
        // balloon letter shown again.
        Assert.True(ball.GetComponent<Collider2D>().enabled);
        Assert.False(wheels.leftWheel.GetComponent<Animator>().enabled);
        Assert.True(balloonLetter.activeSelf);
        Assert.False(bear.GetComponent<Animator>().enabled);

        Assert.False(tiles.winText.activeSelf);
        // Three taps on each of the first eleven tiles still leave winText off; three on the last
        // tile show it and set youWin, a static shared by every RotateControl.
        foreach (Transform tile in tiles.pictures.Take(11))
            for (int turn = 0; turn < 3; turn++) Tap(tile.gameObject);
        Assert.False(tiles.winText.activeSelf);
        for (int turn = 0; turn < 3; turn++) Tap(tiles.pictures[11].gameObject);
        Assert.True(tiles.winText.activeSelf);
        Assert.True(RotateControl.youWin);
        // After the win a tap no longer turns a tile: tile 0's rotation z stays 0.
        Tap(tiles.pictures[0].gameObject);
        Assert.Equal(0f, tiles.pictures[0].rotation.z);
    }
}
