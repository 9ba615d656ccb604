/*
 * Tests a term's level menu by building the alphabet menu scene by hand and driving it through
 * Host. LayOutAlphabetMenu attaches the menu controller, its download item and its scrolling level
 * list to fresh objects, then runs one frame so the menu can choose which list to show. The J17
 * tests first run the app check against a local server, which hands the bundle links and sizes to
 * GameManager. They then download, or fail to download, the first term's bundle. J18 writes the
 * bundle file itself, then checks snapping in the level list, loading a level scene, and a second
 * snap-scrolling panel row with its scrollbar.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using AlvoDex.Game;
using AlvoDex.Utility;
using Engine;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J17, J18: a term's menu, its download item and its level list.</summary>
public class TermMenuTests : GameTest
{
    /// <summary>
    /// LayOutAlphabetMenu sets all four fields on every layout, replacing any earlier values, and
    /// the tests read them afterwards.
    /// </summary>
    UpperLevelController menu;
    Levels download;
    ScroollMenue scroll;
    RectTransform content;

    /// <summary>The app check hands the terms' bundle links and sizes to GameManager.</summary>
    void AppCheckBundles()
    {
        // The reply is read synchronously through .Result, so GameManager holds the bundle links
        // and sizes before any layout that follows.
        using var http = new HttpClient();
        JObject reply = JObject.Parse(http.GetStringAsync(server.Url + "/api/app_check?phone_number=").Result);
        // The reply is walked down result, data and bundles; if any key on that path is missing,
        // the indexer yields null and the next lookup throws here, not later in the menu.
        Obj("AppCheck").AddComponent<NewRestAppCheck>().SetBundle((JArray)reply["result"]["data"]["bundles"]);
    }

    void LayOutAlphabetMenu()
    {
        // All wiring happens inside the layout callback and Host.Step then advances a frame;
        // callers assert on dlcList and levelList right away, so the menu has chosen between them
        // by then.
        Host.Layout("2-1- AlphabetPuzzles", () =>
        {
            menu = Obj("LevelMenu").AddComponent<UpperLevelController>();
            menu.termKind = UpperLevelController.Term.Vocabulary;
            menu.dlcList = Obj("DownloadList");
            download = Obj("Download", menu.dlcList.transform).AddComponent<Levels>();
            download.gameObject.AddComponent<Animator>();
            download.nameText = Label("Name", download.transform);
            download.size = Label("Size", download.transform).gameObject;
            download.betaSize = Label("BetaSize", download.transform).gameObject;
            download.percentage = Label("Percentage", download.transform);
            download.downloadButton = Btn("DownloadButton", download.transform, download.Download);
            download.warningNote = Obj("Warning", download.transform);
            Label("WarningText", download.warningNote.transform);
            Label("WarningButtonText", Btn("WarningOK", download.warningNote.transform, download.DisAbleWarning).transform);
            // Child 1 of the warning is the WarningOK button, because WarningText was added first,
            // and its child 0 is the button's label, which gets an RtlText and loses its Text;
            // swapping the two lines above would convert the wrong object.
            download.warningNote.transform.GetChild(1).GetChild(0).gameObject.AddComponent<UPersian.Components.RtlText>();
            Object.Destroy(download.warningNote.transform.GetChild(1).GetChild(0).GetComponent<Text>());

            menu.levelList = Obj("LevelList");
            scroll = menu.levelList.AddComponent<ScroollMenue>();
            content = menu.levelList.AddComponent<RectTransform>();
            scroll.contentRect = content;
            // levelOffcet is the spacing J18 checks: item n sits at x = 300·n (item 3 at 900) and
            // its snap target is -300·n (item 2 at -600).
            scroll.levelOffcet = 300;
            scroll.levelcount = 32;
            scroll.snapSpeed = 10;
            scroll.isScale = true;
            scroll.ScaleOffset = 1;
            scroll.SpeedScale = 10;
            // The template stays hidden; J17 expects the menu to produce 32 clones from it,
            // matching levelcount, the first named 1-11.
            menu.levelTemplate = Btn("LevelTemplate", null).gameObject;
            menu.levelTemplate.AddComponent<RectTransform>();
            menu.levelTemplate.SetActive(false);
        });
        Host.Step();
    }

    [Fact]
    public void J17_DownloadingATermSavesItsBundleAndShowsItsLevels()
    {
        // No bundle has been saved yet, so the first layout must open on the download list.
        UseServer();
        AppCheckBundles();
        LayOutAlphabetMenu();
        Assert.True(menu.dlcList.activeSelf);
        Assert.False(menu.levelList.activeSelf);
        Assert.Equal("الفبا", download.nameText.text);
        // The size label is "حجم: " followed by termsSizes[0] and MB; the next line makes sure the
        // server actually sent a positive size, so the label check means something.
        Assert.Equal("حجم: " + GameManager.Instance.termsSizes[0] + "MB", download.size.GetComponent<Text>().text);
        Assert.True(GameManager.Instance.termsSizes[0] > 0);

        // The click shows 00% at once and fires the Download trigger; two more frames are enough
        // for the local server's bundle to be written into levelPath.
        Host.Click(download.downloadButton);
        Assert.Equal("00%", download.percentage.text);
        Assert.Contains("Download", download.GetComponent<Animator>().Triggers);
        Host.Step();
        Host.Step();
        string saved = Path.Combine(UpperLevelController.levelPath, "alphabet.dlc");
        Assert.True(File.Exists(saved));
        // package_id holds one flag per term, four here, and only the first is set by this
        // download, as downloaded[0] confirms.
        Assert.Equal("1,0,0,0", PlayerPrefs.GetString("package_id"));
        Assert.Equal(1, GameManager.Instance.downloaded[0]);
        Assert.False(menu.dlcList.activeSelf);
        Assert.True(menu.levelList.activeSelf);
        Assert.Equal(32, menu.cloneList.Count);
        Assert.True(menu.hasLoaded);
        Assert.Equal("1-11", menu.cloneList[0].name);

        // After Host.Reset, a new app check and layout must still see the term as downloaded, so
        // the menu opens straight on the level list with all 32 clones.
        Host.Reset();
        AppCheckBundles();
        Assert.Equal(1, GameManager.Instance.downloaded[0]);
        LayOutAlphabetMenu();
        Assert.True(menu.levelList.activeSelf);
        Assert.False(menu.dlcList.activeSelf);
        Assert.Equal(32, menu.cloneList.Count);
        // The requests past the first two come from after the first download, and none of them may
        // be the bundle, so an existing bundle is never fetched again.
        Assert.DoesNotContain("alphabet.dlc", server.Requests.Skip(2));
    }

    [Fact]
    public void J17_AFailedDownloadShowsTheWarning()
    {
        UseServer();
        AppCheckBundles();
        // The server stops after the app check, so the download request fails. Clearing termsSizes
        // makes the size label fall back to its text for an unknown size.
        server.Stop();
        GameManager.Instance.termsSizes = null;
        LayOutAlphabetMenu();
        Assert.Equal("حجم: نامشخص", download.size.GetComponent<Text>().text);
        Host.Click(download.downloadButton);
        // A tenth of a second is enough for the failed request to end and raise the warning.
        Host.Run(0.1f);
        Assert.True(download.warningNote.activeSelf);
        Assert.Equal("دانلود ناموفق بود. لطفا دقایقی دیگر دوباره تلاش کنید.", download.warningNote.transform.GetChild(0).GetComponent<Text>().text);
        // A failed download must leave no file in levelPath, whether or not the folder was
        // created.
        Assert.False(Directory.Exists(UpperLevelController.levelPath) && Directory.GetFiles(UpperLevelController.levelPath).Length > 0);
        Assert.True(menu.dlcList.activeSelf);
        server = null;
    }

    [Fact]
    public void J18_LevelListsSnapToTheNearestItemAndALevelLoadsItsScene()
    {
        // The bundle is written directly, one scene path per line for levels 1-11 through 1-42,
        // and termsLinks[0] is set, so the layout opens on the levels with no server in use.
        GameManager.Instance.termsLinks[0] = "https://dl.example/bundles/android/alphabet.dlc";
        Directory.CreateDirectory(UpperLevelController.levelPath);
        File.WriteAllLines(UpperLevelController.levelPath + "alphabet.dlc", Enumerable.Range(11, 32).Select(n => "Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-" + n + ".unity"));
        LayOutAlphabetMenu();
        Assert.Equal(new Vector2(-600, 0), scroll.levelpos[2]);
        Assert.Equal(900f, menu.cloneList[3].transform.localPosition.x);

        // While Scrooling(true) marks a drag, the content stays exactly where it is put, yet
        // selectLevelId already follows the nearest item: -700 is 100 from item 2's -600 and 200
        // from item 3's -900.
        scroll.Scrooling(true);
        content.anchoredPosition = new Vector2(-700, 0);
        Host.Run(0.5f);
        Assert.Equal(-700f, content.anchoredPosition.x);
        Assert.Equal(2, scroll.selectLevelId);
        // Ending the drag snaps the content to item 2's -600 within two seconds; the selected
        // clone reaches scale 1 and its neighbour 0.5.
        scroll.Scrooling(false);
        Host.Run(2f);
        Assert.Equal(-600f, content.anchoredPosition.x, 1);
        Assert.Equal(1f, menu.cloneList[2].transform.localScale.x, 2);
        Assert.Equal(0.5f, menu.cloneList[1].transform.localScale.x, 2);
        // Clicking clone 2 loads the third path in the bundle, level 1-13.
        Host.Click(menu.cloneList[2].GetComponent<Button>());
        Host.Step();
        Assert.Equal("Assets/Scenes/AlvoDex/1-ABC_Puzzles/1-13.unity", SceneManager.GetActiveScene().path);

        SnapScrolling snap = null;
        Scrollbar bar = null;
        Host.Layout("2-3- FirstWords", () =>
        {
            GameObject row = Obj("Panels");
            row.AddComponent<RectTransform>();
            snap = row.AddComponent<SnapScrolling>();
            // With 200-wide panels and panOffset 50 the pitch is 250, so panel 2 sits at 500 and
            // panel 1's snap point is -250.
            snap.panOffset = 50;
            snap.panSpeed = 15;
            snap.scaleOffset = 1;
            snap.scaleSpeed = 10;
            snap.scrollRect = row.AddComponent<ScrollRect>();
            snap.panPrefab = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject pan = Obj("Panel" + i, row.transform);
                pan.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                return pan;
            }).ToArray();
            GameObject slider = Obj("Slider");
            bar = slider.AddComponent<Scrollbar>();
            slider.AddComponent<SliderMenu>().myScrollBar = bar;
        });
        Host.Step();
        Assert.Equal(500f, snap.panPrefab[2].transform.localPosition.x);
        RectTransform row2 = snap.GetComponent<RectTransform>();
        // -290 is 40 from panel 1's -250 and 290 from panel 0, so the row snaps to panel 1, which
        // grows to 1.3, and the scrollbar is moved from the 0.5 set here to 0.34.
        row2.anchoredPosition = new Vector2(-290, 0);
        bar.value = 0.5f;
        Host.Run(1f);
        Assert.Equal(-250f, row2.anchoredPosition.x, 1);
        Assert.Equal(1.3f, snap.panPrefab[1].transform.localScale.x, 2);
        Assert.Equal(0.34f, bar.value, 2);

        // While a press is held, the scrollbar keeps the 0.9 set by hand; once it is released, the
        // bar snaps to 0.67.
        bar.value = 0.9f;
        Host.Press(new Vector2(100, 100));
        Host.Run(0.5f);
        Assert.Equal(0.9f, bar.value);
        Host.Release();
        Host.Run(1f);
        Assert.Equal(0.67f, bar.value, 2);
        // A value of 0.2 is pulled back to 0 within a second.
        bar.value = 0.2f;
        Host.Run(1f);
        Assert.Equal(0f, bar.value, 2);
    }
}
