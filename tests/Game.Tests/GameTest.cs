using System;
using System.IO;
using AlvoDex.Utility;
using Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and an empty save folder for each test, and the pieces that
/// many scenes share, laid out as the scenes hold them.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset();
        Application.persistentDataPath = dataPath;
        DragParent.partInMove = false;
    }

    protected GameServer.Server server;

    /// <summary>Starts the server stand-in on a free loopback port and points the game at it.</summary>
    protected GameServer.Server UseServer()
    {
        server = GameServer.Server.Start("--urls", "http://127.0.0.1:0");
        Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
        return server;
    }

    /// <summary>How many more requests for a path segment the relay answers with HTTP 500.</summary>
    protected readonly System.Collections.Concurrent.ConcurrentDictionary<string, int> failing = new System.Collections.Concurrent.ConcurrentDictionary<string, int>();
    System.Net.HttpListener relay;

    /// <summary>Points the game at a loopback relay in front of the server stand-in: a request whose
    /// last path segment still has failures left in <see cref="failing"/> gets HTTP 500, as from a
    /// server that is down; every other request is passed on.</summary>
    protected void UseRelay()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        relay = new System.Net.HttpListener();
        relay.Prefixes.Add(url);
        relay.Start();
        var http = new System.Net.Http.HttpClient();
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (relay.IsListening)
            {
                System.Net.HttpListenerContext context = await relay.GetContextAsync();
                string segment = context.Request.Url.AbsolutePath.TrimEnd('/').Split('/')[^1];
                if (failing.TryGetValue(segment, out int left) && left > 0 && failing.TryUpdate(segment, left - 1, left))
                    context.Response.StatusCode = 500;
                else
                    await context.Response.OutputStream.WriteAsync(await http.GetByteArrayAsync(server.Url + context.Request.Url.PathAndQuery));
                context.Response.Close();
            }
        });
        Environment.SetEnvironmentVariable("GAME_SERVER", url.TrimEnd('/'));
    }

    /// <summary>An account made on the server through its own requests, as another device would.</summary>
    protected string Account(string phone, string pin)
    {
        using var http = new System.Net.Http.HttpClient { BaseAddress = new Uri(server.Url) };
        string Get(string path) => http.GetStringAsync(path).Result;
        Get("/api/verification_code?phone_number=" + phone);
        string code = server.CodeSentTo(phone);
        Get("/api/verifcode?phone_number=" + phone + "&code=" + code);
        Get("/api/register?phone_number=" + phone + "&password=" + pin + "&code=" + code);
        return server.FindUser(phone).Token;
    }

    /// <summary>Fails the test if the game threw while it ran.</summary>
    public virtual void Dispose()
    {
        string[] errors = Host.Errors.ToArray();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        server?.Stop();
        relay?.Close();
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        Assert.Empty(errors);
    }

    public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>A sprite object at a world point, with a box collider when it is to be touched.</summary>
    public static GameObject Sprite(string name, Vector3 position, Transform parent = null, bool collider = false)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite();
        if (collider) go.AddComponent<BoxCollider2D>();
        return go;
    }

    public static Button Btn(string name, Transform parent = null, UnityAction onClick = null)
    {
        Button b = Obj(name, parent).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Text Label(string name, Transform parent = null) => Obj(name, parent).AddComponent<Text>();

    public static Camera MainCamera()
    {
        Camera cam = Obj("Main Camera").AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>What every game scene holds besides its own objects: the main camera, the audio hub
    /// and the settings panel, laid out in that order so that they start first.</summary>
    public static void GameScene()
    {
        MainCamera();
        AudioHub();
        Settings();
    }

    /// <summary>The persistent audio hub: music, SFX and dialogue sources.</summary>
    public static AudioManager AudioHub()
    {
        GameObject go = Obj("AudioManager");
        AudioManager audio = go.AddComponent<AudioManager>();
        foreach (string source in new[] { "music", "sfx", "dialogue" }) go.AddComponent<AudioSource>();
        audio.correctSFX = Clip("correct", 0.5f);
        audio.wrongSFX = Clip("wrong", 0.5f);
        audio.HurraySounds = new[] { Clip("hurray", 0.5f) };
        audio.NoNoSounds = new[] { Clip("nono", 0.5f) };
        audio.buttonClickSFX = Clip("click", 0.2f);
        return audio;
    }

    /// <summary>The settings panel every scene keeps: sliders, mute buttons, rules page.</summary>
    public static SettingScript Settings()
    {
        GameObject root = Obj("Setting");
        SettingScript s = root.AddComponent<SettingScript>();
        s.rootSetting = Obj("rootSetting", root.transform);
        s.settingPanel = Obj("settingPanel", s.rootSetting.transform, false);
        s.setingBtn = Btn("settingBtn", s.rootSetting.transform, s.OnclickSetinBtn).gameObject;
        s.musicSlider = Add<Slider>("musicSlider", s.settingPanel.transform);
        s.dialogSlider = Add<Slider>("dialogSlider", s.settingPanel.transform);
        s.musicSlider.onValueChanged.AddListener(v => s.OnvaluChangMusic());
        s.dialogSlider.onValueChanged.AddListener(v => s.OnvaluChangDilog());
        s.musicBtn = Btn("musicBtn", s.settingPanel.transform, s.OnClickMusic).gameObject;
        s.dialogBtn = Btn("dialogBtn", s.settingPanel.transform, s.OnClickDialog).gameObject;
        Btn("closeBtn", s.settingPanel.transform, s.OnclickClosSetting);
        s.roolPage = Obj("roolPage", root.transform, false);
        s.contentScrool = Obj("content", s.roolPage.transform, false);
        s.contentScrool.AddComponent<RectTransform>();
        s.roolContent = Label("roolContent", s.contentScrool.transform);
        s.phonnumbertext = Label("phone", s.settingPanel.transform);
        s.versionText = Label("version", s.settingPanel.transform);
        s.musicsprite = new Sprite("music");
        s.noMusicsprite = new Sprite("noMusic");
        s.dialoguesprite = new Sprite("dialogue");
        s.nodialoguesprite = new Sprite("noDialogue");
        return s;
    }
}
