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
    static string Scene => SceneManager.GetActiveScene().name;
    static bool Played(string clip) => AudioSource.Log.Any(e => e.clip == clip);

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
        manager.factory = Obj("Factory");
        manager.act1 = Obj("Act1");
        manager.Scroll = Obj("Scroll", manager.factory.transform);
        manager.scrollHeight = 1f;
        manager.truck = Obj("Truck", manager.factory.transform);
        manager.truckBody = Obj("TruckBody", manager.factory.transform);
        manager.truckWood = Obj("TruckWood", manager.factory.transform);
        manager.animTruck = Obj("AnimTruck", manager.factory.transform);
        manager.blackArea = Obj("BlackArea");
        manager.blackArea.AddComponent<Animator>();
        manager.ASource = Obj("Roller").AddComponent<AudioSource>();
        manager.rollerSfx = Clip("roller");
        manager.partcount = partcount;
        manager.dialogues = Enumerable.Range(0, 12).Select(i => Clip("line" + i)).ToArray();
        GameObject star = Obj("Star", null, false);
        manager.woodPieces = Enumerable.Range(0, pieces).Select(i => Obj("Outline" + i, (Transform)manager.Scroll.transform)).ToArray();
        manager.truckPieces = Enumerable.Range(0, pieces).Select(i =>
        {
            manager.woodPieces[i].transform.position = new Vector3(2 + 1.5f * i, 2, 0);
            GameObject piece = Sprite("Piece" + i, new Vector3(-6 + 1.5f * i, -3, 0), (Transform)manager.factory.transform);
            piece.transform.localScale = Vector3.one * 0.5f;
            TruckDrag drag = piece.AddComponent<TruckDrag>();
            drag.rightPlace = manager.woodPieces[i];
            drag.starEffect = star;
            return piece;
        }).ToArray();
    }

    static void PlaceAll(GameObject[] pieces)
    {
        foreach (GameObject piece in pieces)
        {
            Assert.True(Host.RunUntil(() => piece.GetComponent<TruckDrag>().rightPlace.activeInHierarchy, 10f), piece.name);
            Host.Drag(piece.transform.position, piece.GetComponent<TruckDrag>().rightPlace.transform.position);
            Assert.True(piece.GetComponent<TruckDrag>().locked);
        }
    }

    Truck_Manager fire;
    OnTouchRotate ladder;
    OnDragRotate nozzle;
    ParticleCollision water;
    GameObject flames;

    void LayOutFireTruck(int pieces, int[] partcount)
    {
        Host.Layout("1-FireTruck", () =>
        {
            MainCamera();
            AudioHub();
            Settings();
            fire = Obj("Manager").AddComponent<Truck_Manager>();
            fire.truckKind = TruckKind.FireTruck;
            fire.homeSceneName = "2-4- TruckPuzzles";
            fire.fireTruckSound = Clip("siren");
            Factory(fire, pieces, partcount);
            fire.fireTruckWhole = Animated("FireTruck", new Vector3(0, -2, 0), fire.act1.transform);
            ladder = Animated("Ladder", new Vector3(-4, 0, 0), fire.act1.transform, collider: true).AddComponent<OnTouchRotate>();
            ladder.clip = Clip("ladder");
            nozzle = Sprite("Nozzle", new Vector3(-2, 0, 0), fire.act1.transform, collider: true).AddComponent<OnDragRotate>();
            nozzle.gameObject.AddComponent<AudioSource>();
            nozzle.clip = Clip("spray");
            ladder.abPash = nozzle.gameObject;
            GameObject hose = Obj("Water", nozzle.transform);
            hose.transform.localEulerAngles = new Vector3(0, 0, -90);
            nozzle.waterSplash = hose.AddComponent<ParticleSystem>();
            water = hose.AddComponent<ParticleCollision>();
            fire.waterGO = hose;
            flames = Sprite("Fire", new Vector3(5, 0, 0), fire.act1.transform);
            flames.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            nozzle.waterSplash.trigger.SetCollider(0, flames.GetComponent<BoxCollider2D>());
            water.fire = flames;
            EngineOnScript engine = Sprite("Engine", new Vector3(0, -4, 0), fire.act1.transform, collider: true).AddComponent<EngineOnScript>();
            engine.truck = fire.fireTruckWhole;
            engine.targetPosition = new[] { Obj("Parked", fire.act1.transform), Obj("Away", fire.act1.transform) };
            engine.targetPosition[1].transform.localPosition = new Vector3(20, 0, 0);
            fire.engine = engine.gameObject;
        });
        Host.Step();
    }

    [Fact]
    public void J27_ThePiecesGoOntoTheOutlineInBatchesAndTheTruckGoesToWork()
    {
        LayOutFireTruck(4, new[] { 2, 4, 4, 4 });
        Assert.All(fire.woodPieces, w => Assert.False(w.activeSelf));
        Vector3 scroll = fire.Scroll.transform.position;
        Assert.True(Host.RunUntil(() => fire.Scroll.transform.position == scroll - new Vector3(0, 1, 0), 3f));
        Assert.Equal(new[] { true, true, false, false }, fire.woodPieces.Select(w => w.activeSelf));
        Assert.True(Played("roller"));

        Host.Run(1.5f);
        GameObject first = fire.truckPieces[0];
        Vector3 home = first.transform.position;
        Host.Press(Host.ToScreen(home));
        Host.Step();
        Host.Run(0.1f);
        Assert.InRange(first.transform.localScale.x, 0.55f, 0.95f);
        Host.Run(0.5f);
        Assert.Equal(1f, first.transform.localScale.x);
        Host.Move(Host.ToScreen(Vector3.zero));
        Host.Step();
        Host.Release();
        Host.Step();
        Assert.False(first.GetComponent<TruckDrag>().locked);
        Assert.Equal(home, first.transform.position);
        Host.Run(1f);
        Assert.Equal(0.5f, first.transform.localScale.x, 3);
        PlaceAll(fire.truckPieces.Take(2).ToArray());
        Host.Step();
        Assert.True(fire.woodPieces[3].activeSelf);
        Assert.Equal(fire.truck.transform, first.transform.parent);
        Assert.True(Host.RunUntil(() => fire.Scroll.transform.position == scroll - new Vector3(0, 2, 0), 3f));
        PlaceAll(fire.truckPieces.Skip(2).ToArray());

        Assert.True(Host.RunUntil(() => fire.animTruck.activeSelf, 8f));
        Assert.False(fire.truck.activeSelf);
        Assert.True(Host.RunUntil(() => fire.act1.activeSelf, 8f));
        Assert.False(fire.factory.activeSelf);
    }

    [Fact]
    public void J28_TheLadderTiltsAndTheWaterPutsOutTheFireThenTheTruckLeaves()
    {
        LayOutFireTruck(1, new[] { 1, 1, 1, 1 });
        Host.Run(1.6f);
        PlaceAll(fire.truckPieces);
        Assert.True(Host.RunUntil(() => fire.act1.activeSelf, 20f));
        Host.Run(1f);

        Host.TapWorld(nozzle.transform.position);
        Assert.False(nozzle.waterSplash.isPlaying);
        Host.TapWorld(ladder.transform.position);
        Assert.True(Host.RunUntil(() => ladder.rotated, 3f));
        Assert.Equal(347f, ladder.transform.localEulerAngles.z, 1);

        Host.Press(Host.ToScreen(nozzle.transform.position));
        Host.Step();
        Assert.True(nozzle.waterSplash.isPlaying);
        Assert.True(Played("spray"));
        Vector3 at = nozzle.transform.position;
        for (int i = 1; i <= 3; i++)
        {
            Host.Move(Host.ToScreen(at + new Vector3(0, 0.1f * i, 0)));
            Host.Step();
        }
        Assert.NotEqual(0f, nozzle.transform.localEulerAngles.z);
        Assert.True(Host.RunUntil(() => flames.transform.localScale.x < 0.9f, 3f));
        Host.Release();
        Host.Step();
        Assert.False(nozzle.waterSplash.isPlaying);
        Assert.True(Host.RunUntil(() => water.fireEnded(), 10f));
        Assert.True(Host.RunUntil(() => fire.fireTruckWhole.GetComponent<Animator>().Triggers.Contains("Exit"), 3f));
        Assert.True(Played("siren"));
        Assert.True(Host.RunUntil(() => Scene == "2-4- TruckPuzzles", 4f));
    }
}
