/*
 * Builds the sign-in screen in code and reads it back as text. Build makes a SignInScene and runs
 * Lay, which creates every GameObject through Obj, Label and Btn. Lay fills GetData's fields and
 * those of its helper components, and gives each helper a reference back to GetData. Btn also
 * records each button in buttons, which Find searches by name and Screen lists, so a button made
 * any other way is neither found nor listed. Screen reads getData, popup and mediaPlayer, which
 * only Lay sets.
 */
using System.Collections.Generic;
using System.Linq;
using AlvoDex.Utility;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The program's first scene laid out as the scene file holds it: GetData with NewRestAppCheck,
/// RstClient, SavingData, Country, PopupManager, Timer, VideoStream and the audio hub, the splash,
/// the keypad, the country list and the popups, with each Button wired to what the scene calls.
/// </summary>
public class SignInScene
{
    /// <summary>
    /// Set by Lay. Screen takes most of what it prints from it and returns only the scene line
    /// while it is null.
    /// </summary>
    public GetData getData;
    public PopupManager popup;
    public MediaPlayer mediaPlayer;
    /// <summary>
    /// Every Button made through Btn, in creation order and whether active or not. Nothing is
    /// removed, so Find and Screen filter by activeInHierarchy each time.
    /// </summary>
    public readonly List<Button> buttons = new List<Button>();

    /// <summary>
    /// The sample count is seconds × 1000 at 1000 Hz mono, so the default 0.5 s gives 500 samples
    /// and a 2 s clip gives 2000.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Parenting with worldPositionStays false keeps the new local transform as created. An object
    /// made under an inactive parent stays active itself but is not activeInHierarchy until every
    /// parent is shown.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// An instance method, unlike the other helpers, because it adds to buttons. With a null
    /// onClick the button is still listed and clickable by name, but a click does nothing. Enter,
    /// PhoneBox, CountryHandle, CodeHandle, TryAgain, PinBox, NoticeOK, CloseToast and the popup
    /// buttons get no listener here.
    /// </summary>
    Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        Button b = Obj(name, parent, active).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        buttons.Add(b);
        return b;
    }

    /// <summary>The active, clickable Button of that name, or null.</summary>
    public Button Find(string name) => buttons.LastOrDefault(b => b && b.name == name && b.gameObject.activeInHierarchy);

    /// <summary>
    /// The constructor alone leaves buttons empty and the fields null, so Find returns null until
    /// Lay has run.
    /// </summary>
    public static SignInScene Build()
    {
        var scene = new SignInScene();
        scene.Lay();
        return scene;
    }

    void Lay()
    {
        GameObject audioObj = new GameObject("AudioManager");
        AudioManager audio = audioObj.AddComponent<AudioManager>();
        for (int i = 0; i < 3; i++) audioObj.AddComponent<AudioSource>();

        // Canvas and SignIn are both root objects (null parent). The UI hangs under Canvas, and
        // the logic components sit on SignIn.
        GameObject canvas = Obj("Canvas", null);
        GameObject manager = Obj("SignIn", null);
        // GetData and its helpers share the SignIn object and are wired by hand. Each helper gets
        // a back reference to d, and RstClient also gets the app check as newRest.
        GetData d = getData = manager.AddComponent<GetData>();
        d.audiomanager = audio;
        d.appcheck = manager.AddComponent<NewRestAppCheck>();
        d.appcheck.getdata = d;
        d.restClient = manager.AddComponent<RstClient>();
        d.restClient.newRest = d.appcheck;
        d.restClient.getdata = d;
        d.savedata = manager.AddComponent<SavingData>();
        d.savedata.getdata = d;
        d.country = manager.AddComponent<Country>();

        // Splash
        d.rootSplash = Obj("Splash", canvas.transform);
        Obj("SplashLogo", d.rootSplash.transform);
        Obj("SplashTitle", d.rootSplash.transform);
        // GetData keeps the Image that Btn added to Start, together with the two Start sprites
        // made next.
        d.startBtnImg = Btn("Start", d.rootSplash.transform, d.OnclickStartGame).GetComponent<Image>();
        d.en_Start = new Sprite("en_Start");
        d.fa_Start = new Sprite("fa_Start");
        d.animators = new[] { Obj("SplashAnimation", d.rootSplash.transform).AddComponent<Animator>() };
        d.enviromentBg = Obj("Environment", canvas.transform, false);
        d.backUiLogin = Obj("BackUiLogin", canvas.transform);
        d.vrsionText = Label("Version", canvas.transform);
        d.loadingObj = Obj("Loading", canvas.transform, false);

        // Sign-in panel
        d.RootPanel = Obj("RootPanel", canvas.transform, false);
        // The panel starts inactive, so nothing under root reaches Screen until GetData shows
        // RootPanel.
        Transform root = d.RootPanel.transform;
        d.HeaderText = Label("Header", root);
        d.infotext = Label("Info", root);
        d.infotext.gameObject.AddComponent<RectTransform>();
        d.selectModeObj = Obj("SelectMode", root, false);
        d.genderObj = Obj("Gender", root, false);
        d.GenderSlider = Obj("GenderSlider", d.genderObj.transform).AddComponent<Slider>();
        d.phonnumberObj = Obj("PhoneEntry", root, false);
        Transform entry = d.phonnumberObj.transform;
        d.phoneBox = Btn("PhoneBox", entry).gameObject;
        d.phoneNumberText = Label("PhoneNumber", d.phoneBox.transform);
        d.cnImg = Obj("Flag", d.phoneBox.transform);
        d.cnImg.AddComponent<Image>();
        // These defaults match entry 0 of the country tables laid out below: Iran, prefix 98, 10
        // digits.
        d.cmPrifixCountryCod = Label("Prefix", d.phoneBox.transform, "+ 98");
        d.cnSelectedText = Label("SelectedCountry", d.phoneBox.transform, "Iran");
        d.cmLimitedDigit = 10;
        d.PhonHandleBtn = Btn("CountryHandle", entry).gameObject;
        // Tapping the code box opens the keypad. This box, CodeHandle, TryAgain and PinBox all
        // start hidden inside PhoneEntry.
        d.tokenBox = Btn("TokenBox", entry, d.OnclickKeyboardShow, false).gameObject;
        // Five code labels start as "-", so Screen prints "code: - - - - -" before any digit is
        // typed.
        d.tokenText = Enumerable.Range(0, 5).Select(i => Label("Code" + i, d.tokenBox.transform, "-")).ToArray();
        d.CodHandleBtn = Btn("CodeHandle", entry, null, false).gameObject;
        d.tryAgainObj = Btn("TryAgain", entry, null, false).gameObject;
        Label("TryAgainText", d.tryAgainObj.transform, "ارسال دوباره");
        d.paswordBoxObj = Btn("PinBox", entry, null, false).gameObject;
        d.paswordText = Label("Pin", d.paswordBoxObj.transform);
        d.paswordStares = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject star = Obj("Star" + i, d.paswordBoxObj.transform);
            star.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0.43f);
            return star;
        }).ToArray();
        d.EnterBtn = Btn("Enter", entry).gameObject;
        Label("EnterText", d.EnterBtn.transform, "ارسال");
        d.forgetPasObj = Btn("Forget", entry, d.SelectForgetMode, false).gameObject;
        d.backRootBtn = Btn("Back", root, d.BackToRoot, false).gameObject;
        // OnclickLogOut gets 0 from Logout, 2 from LogoutYes and 1 from LogoutNo. The last two sit
        // inside LogoutAsk.
        d.logoutBtn = Btn("Logout", root, () => d.OnclickLogOut(0), false).gameObject;
        d.LogoutObj = Obj("LogoutAsk", root, false);
        Btn("LogoutYes", d.LogoutObj.transform, () => d.OnclickLogOut(2));
        Btn("LogoutNo", d.LogoutObj.transform, () => d.OnclickLogOut(1));
        Btn("Instagram", root, d.OncClickInstagram);
        Btn("Telegram", root, d.OncClickTelegram);
        d.uiSpriteBack = new Sprite("back");
        d.uiSpriteReset = new Sprite("reset");
        d.uiInfoOn = new Sprite("infoOn");
        d.uiInfoOff = new Sprite("infoOff");

        // Keypad
        d.Keyboard = Obj("Keypad", canvas.transform, false);
        for (int n = 0; n <= 9; n++)
        {
            // The copy gives each lambda its own digit. The for variable is shared across
            // iterations, so capturing n would give every key 10, its value after the loop.
            int digit = n;
            Btn(n.ToString(), d.Keyboard.transform, () => d.GetNumber(digit));
        }
        Btn("Delete", d.Keyboard.transform, d.DeleteKey);
        // The keypad's twelve buttons sit under the Keypad object, and Screen leaves them out of
        // its button list by that parent name.
        Btn("OK", d.Keyboard.transform, d.OkKey);

        // Toast, info, notice, server-down page
        d.tostObj = Obj("Toast", canvas.transform, false);
        d.tostObj.AddComponent<RectTransform>();
        d.ErrorDialog = Label("ToastText", d.tostObj.transform);
        d.tostBtnObj = Btn("CloseToast", canvas.transform, null, false).gameObject;
        d.infoRootObj = Obj("InfoPage", canvas.transform, false);
        d.infoBackObj = Obj("InfoBack", d.infoRootObj.transform);
        d.infoOKbtn = Btn("InfoOK", d.infoRootObj.transform, d.OnclickOkInfo).gameObject;
        d.specialDataroot = Obj("Notice", canvas.transform, false);
        d.specialBackground = Obj("NoticeBackground", d.specialDataroot.transform);
        d.specialBackground.AddComponent<RectTransform>();
        d.specialText = Label("NoticeText", d.specialDataroot.transform).gameObject;
        d.specialbtn = Btn("NoticeOK", d.specialDataroot.transform).gameObject;
        d.serverdownPage = Obj("ServerDown", canvas.transform, false);
        Btn("ServerDownRetry", d.serverdownPage.transform, d.OnclickServerDownBtn);

        // Popup
        GameObject popupRoot = Obj("PopupManager", canvas.transform);
        // The manager's object stays active while its Popup child starts hidden. Screen prints
        // popup lines only while that child is active.
        popup = d.popup = popupRoot.AddComponent<PopupManager>();
        popup.popupobj = Obj("Popup", popupRoot.transform, false);
        popup.titleText = Label("PopupTitle", popup.popupobj.transform);
        popup.countentText = Label("PopupText", popup.popupobj.transform);
        popup.internetconnectionobj = Label("PopupConnection", popup.popupobj.transform).gameObject;
        // There are three popup buttons, and uiElement[i] and uiElementText[i] are filled in step,
        // each label being its button's child.
        popup.uiElement = new GameObject[3];
        popup.uiElementText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            popup.uiElement[i] = Btn("Popup" + i, popup.popupobj.transform, null, false).gameObject;
            popup.uiElementText[i] = Label("PopupButtonText" + i, popup.uiElement[i].transform);
        }

        // Countries: ten a box, in 20 boxes
        string[] names = { "Iran", "Germany", "United Kingdom", "Turkey" };
        // The names, prefixes, lengths and flags share indexes. Germany's length of 0 means it has
        // no fixed length.
        d.country.countries = names;
        d.country.phoneCountry = new[] { "98", "49", "44", "90" };
        d.country.phoneCountryDigites = new short[] { 10, 0, 10, 10 };
        d.country.flagCountries = names.Select(n => new Sprite(n)).ToArray();
        d.cnListView = Obj("CountryList", canvas.transform, false);
        d.content = Obj("CountryContent", d.cnListView.transform);
        d.content.AddComponent<RectTransform>();
        // Twenty empty boxes are made, and the loop below puts all four country buttons in box 0.
        d.country.countryBoxUi = Enumerable.Range(0, 20).Select(i => Obj("CountryBox" + i, d.content.transform)).ToArray();
        for (int i = 0; i < names.Length; i++)
        {
            // The index is copied for the same reason as digit on the keypad.
            int index = i;
            Btn(names[i], d.country.countryBoxUi[0].transform, () => d.SelectCountry(index));
        }
        d.cnSelectedImg = Obj("SelectedFlag", d.cnListView.transform).AddComponent<Image>();
        d.countryAnime = d.cnListView.AddComponent<Animator>();
        Btn("CountryBack", d.cnListView.transform, d.OnclickBackCountry);

        // Resend countdown
        d.timer = Obj("Timer", entry).AddComponent<Timer>();
        d.timer.getdata = d;
        d.timer.TimerText = Label("Countdown", d.timer.transform);
        // GetChild(0) is the TryAgainText label created right after tryAgainObj. The timer
        // therefore writes into the retry button's text, and that label must stay its first child.
        d.timer.tryAgainText = d.tryAgainObj.transform.GetChild(0).GetComponent<Text>();
        // Light blue (R 0.2, G 0.6, B 1).
        d.timer.tryColor = new Color(0.2f, 0.6f, 1f, 1f);

        // Intro video
        GameObject videoRoot = Obj("VideoRoot", canvas.transform);
        d.videoStream = Obj("Video", videoRoot.transform).AddComponent<VideoStream>();
        d.videoStream.getData = d;
        d.videoStream.maskVideo = Obj("VideoMask", videoRoot.transform, false);
        // The chained assignment gives the scene and VideoStream the same MediaPlayer, whose
        // OpenedPath Screen prints while the video mask is shown.
        mediaPlayer = d.videoStream._mediaPlayer = Obj("MediaPlayer", videoRoot.transform).AddComponent<MediaPlayer>();

        // Sounds
        d.SplashDialogClip = new[] { Clip("splash1", 2f), Clip("splash2", 2f) };
        // 10 s at 1000 Hz gives 10000 samples.
        d.musicClip = Clip("music", 10f);
        d.RecivemsgClip = Clip("message");
        d.errorClipe = Clip("error");
        d.PaswordClip = Clip("pin");
        d.logoutPopClip = Clip("logoutAsk");
        d.yesClip = Clip("yes");
        d.noButtonClip = Clip("no");
        d.buttonClip = Clip("button");
        d.BackButtonClip = Clip("back");
        d.nullNumberClip = Clip("full");
        // Clips are made for 0 to 9 in order, so NumberClipes[n] is digit n's clip.
        d.NumberClipes = Enumerable.Range(0, 10).Select(n => Clip("number" + n)).ToArray();
    }

    /// <summary>What the screen shows, a line each.</summary>
    public IEnumerable<string> Screen()
    {
        GetData d = getData;
        yield return "scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Unity's bool test on a component is also false once it has been destroyed. Either way
        // only the scene line is given.
        if (!d) yield break;
        // Each check is separate, so several lines can appear together, always in this order.
        if (d.rootSplash.activeInHierarchy) yield return "splash";
        if (d.RootPanel.activeInHierarchy) yield return "header: " + d.HeaderText.text;
        if (d.phonnumberObj.activeInHierarchy) yield return "phone: " + d.cmPrifixCountryCod.text + " " + d.phoneNumberText.text + " (" + d.cnSelectedText.text + ")";
        if (d.tokenBox.activeInHierarchy) yield return "code: " + string.Join(" ", d.tokenText.Select(t => t.text));
        // The countdown is shown only while its label is visible and the timer is running.
        if (d.timer.TimerText.gameObject.activeInHierarchy && d.timer.isTimerStart) yield return "resend in: " + d.timer.TimerText.text;
        // One '*' for each character of paswordStr, and none while it is null. For example, "12"
        // prints "pin: **".
        if (d.paswordBoxObj.activeInHierarchy) yield return "pin: " + new string('*', d.paswordStr?.Length ?? 0);
        if (d.Keyboard.activeInHierarchy) yield return "keypad open";
        if (d.loadingObj.activeInHierarchy) yield return "loading";
        if (d.tostObj.activeInHierarchy) yield return "toast: " + d.ErrorDialog.text;
        if (popup.popupobj.activeInHierarchy)
        {
            yield return "popup: " + popup.titleText.text + " | " + popup.countentText.text;
            // The connection text comes as a second popup line, only while its own object is
            // active.
            if (popup.internetconnectionobj.activeInHierarchy) yield return "popup: " + popup.internetconnectionobj.GetComponent<Text>().text;
        }
        if (d.specialDataroot.activeInHierarchy) yield return "notice: " + d.specialText.GetComponent<Text>().text;
        if (d.serverdownPage.activeInHierarchy) yield return "server down";
        if (d.LogoutObj.activeInHierarchy) yield return "logout?";
        if (d.videoStream.maskVideo.activeInHierarchy) yield return "video: " + mediaPlayer.OpenedPath;
        // The last line names active, interactable buttons, skipping those whose parent name
        // starts with "Keypad", which are the digits, Delete and OK.
        yield return "buttons: " + string.Join(", ", buttons.Where(b => b && b.gameObject.activeInHierarchy && b.interactable && !b.transform.parent.name.StartsWith("Keypad")).Select(b => b.name));
    }
}
