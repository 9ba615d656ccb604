/*
 * Drives two kinds of scene through the test host. One test pauses and resumes the cat scene, then
 * leaves it by restart and by going home. The other lays out truck and farm scenes at several
 * screen sizes and checks where ScreenManager placed and how it scaled their objects. TruckScreen
 * and FarmScreen set the screen size before laying out the scene, and return the ScreenManager so
 * the asserts can reach its objects. Each layout after the first is preceded by Host.Reset.
 */
using System.Linq;
using AlvoDex.TruckPuzzles;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J33, J34: the pause menu of the games and ScreenManager's layout for the screen.</summary>
public class PauseAndLayoutTests : GameTest
{
    /// <summary>
    /// Pausing must stop time (timeScale 0), the music and both drag scripts, and resuming must
    /// restore all three. restartLevel and gotoHome must each put timeScale back to 1 before the
    /// next scene loads.
    /// </summary>
    [Fact]
    public void J33_PauseFreezesTimeAudioAndDragsUntilResumedAndLeavesWithTimeRunning()
    {
        // These locals are assigned inside the Layout callback, so they stay null until
        // Host.Layout has run it.
        PauseMenuScript pause = null;
        DragScriptInCat yarn = null;
        binDrag bin = null;
        Host.Layout("1-Cat", () =>
        {
            MainCamera();
            AudioManager audio = AudioHub();
            pause = Obj("Pause").AddComponent<PauseMenuScript>();
            // The panel is built inactive here, so the activeSelf check after pausing shows that
            // showPauseMenu switched it on.
            pause.pauseMenu = Obj("PauseMenu", null, false);
            pause.settingBtn = Obj("SettingButton");
            yarn = Sprite("Yarn", new Vector3(-3, 0, 0), collider: true).AddComponent<DragScriptInCat>();
            yarn.rightPlace = Obj("YarnPlace");
            bin = Sprite("Bin", new Vector3(3, -2, 0), collider: true).AddComponent<binDrag>();
            // The bin has two target places; index 0, the lift, is moved to (3, 2, 0) so the drag
            // tried while paused has a real target.
            bin.rightPlace = new[] { Obj("Lift"), Obj("BinHome") };
            bin.rightPlace[0].transform.position = new Vector3(3, 2, 0);
        });
        Host.Step();
        AudioSource music = AudioManager.instance.MusicAudioSource();
        AudioManager.instance.PlayBackgroundMusic(Clip("tune", 30f));
        // Runs 1.1 seconds of a 30-second clip, so the music is playing when the pause has to stop
        // it.
        Host.Run(1.1f);

        pause.showPauseMenu(true);
        Assert.True(pause.pauseMenu.activeSelf);
        Assert.False(pause.settingBtn.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.False(yarn.enabled);
        // The yarn's start position; dragging it two units up and right while paused must leave it
        // where it is.
        Vector3 home = yarn.transform.position;
        Host.Drag(home, home + new Vector3(2, 2, 0));
        Assert.Equal(home, yarn.transform.position);
        Assert.False(bin.enabled);
        Host.Drag(bin.transform.position, bin.rightPlace[0].transform.position);
        // Dragged onto the lift at (3, 2, 0), the bin must still be at its start, (3, -2, 0).
        Assert.Equal(new Vector3(3, -2, 0), bin.transform.position);

        pause.showPauseMenu(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.True(yarn.enabled && bin.enabled);
        Assert.False(pause.pauseMenu.activeSelf);

        // A drag that is gone by the time the game resumes is left out.
        pause.showPauseMenu(true);
        // Object.Destroy takes effect at the end of the frame, so Host.Step runs before resuming;
        // resuming must then skip the missing yarn and still re-enable the bin.
        Object.Destroy(yarn.gameObject);
        Host.Step();
        pause.showPauseMenu(false);
        Assert.True(bin.enabled);

        pause.showPauseMenu(true);
        // restartLevel must already have set timeScale back to 1, before the frame that loads the
        // scene.
        pause.restartLevel("1-Cat");
        Assert.Equal(1f, Time.timeScale);
        Host.Step();
        // Unity's bool conversion of a destroyed object is false, so this shows the reload removed
        // the old PauseMenuScript.
        Assert.False(pause);
        Assert.Equal("1-Cat", SceneManager.GetActiveScene().name);
        Assert.False(music.isPlaying);

        // Lays out a fresh pause script in the reloaded scene; this time the panel is built
        // active, and gotoHome must still reset timeScale and load the named scene.
        Host.Layout(() => pause = Obj("Pause").AddComponent<PauseMenuScript>());
        pause.pauseMenu = Obj("PauseMenu");
        pause.settingBtn = Obj("SettingButton");
        pause.showPauseMenu(true);
        pause.gotoHome("2-2- AnimalFarm");
        Assert.Equal(1f, Time.timeScale);
        Host.Step();
        Assert.Equal("2-2- AnimalFarm", SceneManager.GetActiveScene().name);
    }

    /// <summary>A truck scene's factory objects under ScreenManager, at a screen size.</summary>
    static ScreenManager TruckScreen(int width, int height, out GameObject[] objects, TruckKind kind = TruckKind.GarbageTruck)
    {
        // The size is set before layout: 2048x1536 is 4:3 (1.33), 2160x1440 is 3:2 (1.5),
        // 1920x1080 is 16:9 (1.78) and 1480x1080 is about 1.37.
        Screen.width = width;
        Screen.height = height;
        ScreenManager screen = null;
        GameObject[] made = null;
        Host.Layout("4-GarbageTruck", () =>
        {
            GarbageTruckManager manager = Obj("Manager").AddComponent<GarbageTruckManager>();
            manager.truckKind = kind;
            // The manager is disabled but keeps its truckKind, which the IcecreamTruck case
            // varies.
            manager.enabled = false;
            screen = Obj("Screen").AddComponent<ScreenManager>();
            screen.sceneKind = ScreenManager.SceneKind.TruckPuzzles;
            screen.factoryTruck = Obj("FactoryTruck");
            screen.factoryTruckWood = Obj("FactoryWood");
            screen.scroll = Obj("Scroll");
            screen.roller1 = Obj("Roller1");
            screen.roller2 = Obj("Roller2");
            screen.actTruck = Obj("ActTruck");
            screen.actTruck.transform.position = new Vector3(10, 0, 0);
            // The six act objects are children of the act truck, so their positions are local to
            // it; the icecream case checks actObject[5] at local x 65.
            screen.actObject = Enumerable.Range(0, 6).Select(i => Obj("ActObject" + i, screen.actTruck.transform)).ToArray();
            screen.factoryTruckRightPlace = Obj("RightPlace").transform;
            // The right place is at (1, 1, 0); at 4:3 the factory truck ends at (1.75, 1, 0), with
            // the same y.
            screen.factoryTruckRightPlace.position = new Vector3(1, 1, 0);
            // Each array holds two scales. At 4:3 the asserts find index 1 (0.8 for the factory
            // truck and for the piece's rightScale); at 3:2 they find index 0 (0.9).
            screen.factoryTruckScale = new[] { Vector3.one * 0.9f, Vector3.one * 0.8f };
            screen.actTruckScale = new[] { Vector3.one * 0.95f, Vector3.one * 0.85f };
            GameObject piece = Obj("Piece");
            piece.AddComponent<SpriteRenderer>();
            // The piece needs a TruckDrag, because the layout sets its rightScale.
            piece.AddComponent<TruckDrag>();
            screen.pieces = new[] { piece };
            // This order fixes the indices the asserts use: 0 factory truck, 1 scroll, 2 piece, 3
            // roller2.
            made = new[] { screen.factoryTruck, screen.scroll, piece, screen.roller2 };
        });
        objects = made;
        return screen;
    }

    /// <summary>
    /// Sets the screen size and lays out the named farm scene with one ScreenManager in AnimalFarm
    /// mode, every field filled with a new object, and returns that manager. Each case asserts only
    /// the fields that match its scene.
    /// </summary>
    static ScreenManager FarmScreen(string scene, int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        ScreenManager screen = null;
        Host.Layout(scene, () =>
        {
            screen = Obj("Screen").AddComponent<ScreenManager>();
            screen.sceneKind = ScreenManager.SceneKind.AnimalFarm;
            screen.yarnpieces = new[] { Obj("Yarn0"), Obj("Yarn1"), Obj("Yarn2") };
            screen.mousePieces = Enumerable.Range(0, 7).Select(i => Obj("Mouse" + i)).ToArray();
            screen.turkeyWholeAct1 = Obj("TurkeyWhole");
            screen.turkeyNoColorAct1 = Obj("TurkeyNoColor1");
            screen.turkeyColorAct2 = Obj("TurkeyColor");
            screen.turkeyNoColorAct2 = Obj("TurkeyNoColor2");
            screen.turkeyLittleAct2 = Obj("TurkeyLittle");
            screen.colorsAct2 = Obj("Colors");
            screen.Donkey = Obj("Donkey");
            screen.Utils = Obj("Utils");
            screen.Sun = Obj("Sun");
            screen.GoatAct1 = Obj("Goat");
            screen.BasketsAct2 = Enumerable.Range(0, 3).Select(i => Obj("Basket" + i)).ToArray();
            screen.BasketsAct3 = Enumerable.Range(0, 3).Select(i => Obj("FullBasket" + i)).ToArray();
        });
        return screen;
    }

    /// <summary>
    /// From 4:3 to 16:9, the piece goes from (0.65, 0, 0) at 4:3 to (0.75, 0, 0) at 3:2 and (0,
    /// 0.35, 0) at 16:9, while 1480x1080 leaves it at zero.
    /// </summary>
    [Fact]
    public void J34_ScreenManagerMovesAndScalesTheSceneForTheAspectRatio()
    {
        TruckScreen(2048, 1536, out GameObject[] truck);
        Assert.Equal(new Vector3(1.75f, 1, 0), truck[0].transform.position);
        Assert.Equal(Vector3.one * 0.8f, truck[0].transform.localScale);
        Assert.Equal(new Vector3(1.3f, 0, 0), truck[1].transform.position);
        Assert.Equal(new Vector3(0.65f, 0, 0), truck[2].transform.position);
        Assert.Equal(0.8f, truck[2].GetComponent<TruckDrag>().rightScale);
        Assert.True(truck[3].activeSelf);

        Host.Reset();
        TruckScreen(2160, 1440, out truck);
        Assert.Equal(Vector3.one * 0.9f, truck[0].transform.localScale);
        Assert.Equal(new Vector3(0.75f, 0, 0), truck[2].transform.position);
        Host.Reset();
        TruckScreen(1920, 1080, out truck);
        Assert.Equal(new Vector3(0, 0.35f, 0), truck[2].transform.position);
        Assert.Equal(Vector3.zero, truck[0].transform.position);
        // Roller2 is shown at 4:3 but hidden at 16:9.
        Assert.False(truck[3].activeSelf);
        Host.Reset();
        TruckScreen(1480, 1080, out truck);
        Assert.Equal(Vector3.zero, truck[2].transform.position);
        Host.Reset();
        ScreenManager icecream = TruckScreen(2048, 1536, out truck, TruckKind.IcecreamTruck);
        Assert.Equal(65f, icecream.actObject[5].transform.localPosition.x);

        Host.Reset();
        // At 4:3 the cat scene spreads the yarn pieces to local x -2 and 2 and moves the first
        // mouse to -3.2.
        ScreenManager cat = FarmScreen("1-Cat", 2048, 1536);
        Assert.Equal(-2f, cat.yarnpieces[0].transform.localPosition.x);
        Assert.Equal(2f, cat.yarnpieces[2].transform.localPosition.x);
        Assert.Equal(-3.2f, cat.mousePieces[0].transform.localPosition.x);
        Host.Reset();
        ScreenManager turkey = FarmScreen("2-Turkey", 2160, 1440);
        Assert.Equal(0.8f, turkey.turkeyWholeAct1.transform.localPosition.x);
        Assert.Equal(0.8f, turkey.colorsAct2.transform.localScale.x);
        Host.Reset();
        ScreenManager donkey = FarmScreen("3-Donkey", 2048, 1536);
        Assert.Equal(new Vector3(-0.5f, -0.5f, 0), donkey.Donkey.transform.localPosition);
        Assert.Equal(0.85f, donkey.Utils.transform.localScale.x);
        Host.Reset();
        ScreenManager goat = FarmScreen("4-Goat", 2560, 1600);
        Assert.Equal(new Vector3(0.15f, -0.3f, 0), goat.GoatAct1.transform.localPosition);
        Assert.Equal(-1.62f, goat.BasketsAct2[2].transform.localPosition.x);
        Assert.Equal(0.8f, goat.BasketsAct3[1].transform.localScale.x);
        Host.Reset();
        // The same goat scene at 16:9 leaves the goat at zero and the full baskets at unit scale,
        // against (0.15, -0.3, 0) and 0.8 at 2560x1600 (1.6).
        goat = FarmScreen("4-Goat", 1920, 1080);
        Assert.Equal(Vector3.zero, goat.GoatAct1.transform.localPosition);
        Assert.Equal(Vector3.one, goat.BasketsAct3[1].transform.localScale);
    }
}
