/*
 * Drives the sign-in scene by taps against the server from UseServer, whose requests, texts,
 * accounts, payments and sent codes the tests set and read. Open lays out the scene, keeps its
 * GetData in d and taps Start. Click finds a button by name, taps it and runs 0.2 seconds so the
 * scene can answer. Toast and Popup return the text on screen, or null. Saved puts an account's
 * phone and token into PlayerPrefs, so the scene starts signed in.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using AlvoDex.Game;
using Engine;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>J1–J9: the sign-in scene, as the example lays it out, against the server stand-in.</summary>
public class SignInTests : GameTest
{
    /// <summary>
    /// Phone is typed without its leading 0, as 9123456789, yet J2 and J3 find it with the 0 in the
    /// saved "ph". Wrong is the toast for a refused number.
    /// </summary>
    const string Phone = "09123456789", Pin = "2468";
    const string Wrong = "شماره موبایل خود را صحیح وارد کنید";
    SignInScene scene;
    /// <summary>
    /// The GetData of the current scene, replaced on each Open.
    /// </summary>
    GetData d;

    /// <summary>
    /// Every test starts with this server; J1 and J3 then redirect or relay it.
    /// </summary>
    public SignInTests() => UseServer();

    /// <summary>Lays out the first scene and taps the splash's Start.</summary>
    void Open()
    {
        Host.Layout("0- SignIn", () => scene = SignInScene.Build());
        d = scene.getData;
        Host.Run(0.2f);
        Click("Start");
    }

    void Click(string name)
    {
        var button = scene.Find(name);
        // Fails with the button's name, instead of a null reference, when the button is not on
        // screen.
        Assert.True(button != null, name + " is not on screen");
        Host.Click(button);
        Host.Run(0.2f);
    }

    void Type(string digits)
    {
        // Each digit is its own keypad button, named by that digit.
        foreach (char c in digits) Click(c.ToString());
    }

    /// <summary>
    /// Null while the toast object is off, so the asserts can tell no toast from an empty one.
    /// </summary>
    string Toast => d.tostObj.activeSelf ? d.ErrorDialog.text : null;
    string Popup => scene.popup.popupobj.activeInHierarchy ? scene.popup.countentText.text : null;
    string SceneName => SceneManager.GetActiveScene().name;

    string Account() => Account(Phone, Pin);

    /// <summary>An account saved on this device by an earlier run.</summary>
    void Saved(string phone = Phone)
    {
        // Account creates the account on the server and returns its token, which is stored here as
        // an earlier sign-in would store it.
        string token = Account(phone, Pin);
        PlayerPrefs.SetString("ph", phone);
        PlayerPrefs.SetString("to", token);
    }

    [Fact]
    public void J1_WithNoAccountTheSignInScreenShowsAndAnUnreachableServerCanBeRetried()
    {
        // Points the scene at a loopback port with no server, so no app_check reaches the test
        // server.
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
        Open();
        Assert.True(scene.popup.internetconnectionobj.activeInHierarchy);
        Assert.Equal("خطای اتصال", scene.popup.titleText.text);
        Assert.DoesNotContain("app_check", server.Requests);

        // Switching back before tapping retry must lead to exactly one app_check.
        Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
        Click("Popup0");
        Assert.Single(server.Requests, r => r == "app_check");
        Assert.True(d.phonnumberObj.activeInHierarchy);
        Assert.Equal("پاپیتای فارسی", d.HeaderText.text);
        Assert.Null(Popup);
    }

    [Fact]
    public void J1_AnUnpaidAccountGetsThePaymentPopup()
    {
        Saved();
        Open();
        Assert.Equal("پرداخت", d.HeaderText.text);
        Assert.Equal(server.Texts["paymentText"], Popup);
        Assert.Equal("بزن بریم", scene.popup.uiElementText[0].text);
        // Three seconds later the unpaid account is still in the sign-in scene.
        Host.Run(3f);
        Assert.Equal("0- SignIn", SceneName);
    }

    [Fact]
    public void J1_APaidAccountHearsTheSplashLineThenGoesHome()
    {
        Saved();
        server.RecordPayment(Phone, 2, 30);
        Open();
        Assert.Contains(AudioSource.Log, e => e.clip.StartsWith("splash"));
        Assert.Equal("0- SignIn", SceneName);
        // The splash line plays while the scene is still sign-in; the move to home comes later,
        // within three seconds.
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 3f));
        Assert.True(GameManager.Instance.isTermsOpen[1]);
        Assert.False(GameManager.Instance.isTermsOpen[0]);
        Assert.Equal(Phone, GameManager.Instance.phonnumber);
    }

    [Fact]
    public void J1_ABannedAccountGetsTheBanPopup()
    {
        Saved();
        server.FindUser(Phone).Banned = true;
        Open();
        Assert.True(d.isBan);
        Assert.Equal(" مشکلی پیش اومده!", scene.popup.titleText.text);
        Click("Popup0");
        // On a ban, Popup0 quits the application.
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void J1_AnOutdatedAppMustUpdateFromTheStore()
    {
        server.MinimumVersion = new Version(2, 0);
        Open();
        Assert.True(d.isForceUpdate);
        Assert.Equal("یه خبر خوب !", scene.popup.titleText.text);
        Click("Popup0");
        // With a minimum of 2.0 the scene forces an update, and Popup0 opens the store link and
        // nothing else.
        Assert.Equal(new[] { Server.StoreLink }, Application.OpenedUrls);
    }

    [Fact]
    public void J1_AnAccountSignedInElsewhereIsSentBackToSignIn()
    {
        Saved();
        // Replaces the saved token with one the server does not hold, so the scene returns to
        // phone entry with a toast.
        PlayerPrefs.SetString("to", "stale-token");
        Open();
        Assert.True(d.phonnumberObj.activeInHierarchy);
        Assert.StartsWith("اکانتت توی یه دستگاه دیگه", Toast);
    }

    [Fact]
    public void J2_RegisterWithTheKeypad()
    {
        Open();
        Click("CountryHandle");
        Click("Germany");
        Assert.Equal("+ 49", d.cmPrifixCountryCod.text);
        Click("CountryHandle");
        Click("Iran");
        Assert.Equal("+ 98", d.cmPrifixCountryCod.text);
        // Choosing Iran sets the 10-digit limit used below.
        Assert.Equal(10, d.cmLimitedDigit);

        Click("PhoneBox");
        Click("Enter");
        Assert.Equal(Wrong, Toast);
        // The leading 0 is dropped: 0812345678 shows as 812345678.
        Type("0812345678");
        Assert.Equal("812345678", d.phoneNumberText.text);
        Type("9");
        Click("Enter");
        // Ten digits starting with 8 are still refused.
        Assert.Equal(Wrong, Toast);
        for (int i = 0; i < 10; i++) Click("Delete");
        Type("912345678");
        Click("Enter");
        Assert.Equal(Wrong, Toast);
        // 912345678 plus 91 would be 11 digits; the limit of 10 keeps 9123456789 and drops the
        // final 1.
        Type("91");
        Assert.Equal("9123456789", d.phoneNumber);

        Click("Enter");
        string code = server.CodeSentTo(Phone);
        Assert.NotNull(code);
        Assert.True(d.tokenBox.activeInHierarchy);
        Assert.Equal("کد تایید برای شما ارسال شد", Toast);
        Assert.Equal("01:59", d.timer.TimerText.text);

        // Builds a five-digit code whose first digit differs from the real one, so it is always
        // wrong: a code starting with 1 gives 20000, any other code gives 10000.
        Type("10000".Replace("1", code[0] == '1' ? "2" : "1"));
        Click("Enter");
        Assert.Equal("کد وارد شده اشتباه است", Toast);
        for (int i = 0; i < 5; i++) Click("Delete");

        // After 120 seconds the timer that started at 01:59 has run out; TryAgain restarts it and
        // sends a second verification_code request.
        Host.Run(120f);
        Assert.False(d.timer.isTimerStart);
        Click("TryAgain");
        Assert.True(d.timer.isTimerStart);
        Assert.Equal(2, server.Requests.Count(r => r == "verification_code"));
        code = server.CodeSentTo(Phone);
        Type(code);
        Click("Enter");
        Assert.True(d.paswordBoxObj.activeInHierarchy);
        Assert.True(d.isPaword);

        // 246 is refused as too short; adding 8 makes the four-digit Pin, which the server then
        // holds.
        Type("246");
        Click("Enter");
        Assert.Equal("پسورد باید حداقل چهار کاراکتر باشد", Toast);
        Type("8");
        Click("Enter");
        Assert.Equal(Pin, server.FindUser(Phone).Pin);
        Assert.Equal(Phone, PlayerPrefs.GetString("ph"));
        Assert.Equal(server.FindUser(Phone).Token, PlayerPrefs.GetString("to"));
        Assert.Equal(server.Texts["paymentText"], Popup);
        Assert.Equal("پرداخت", d.HeaderText.text);
    }

    [Fact]
    public void J2_ANumberAbroadIsRegisteredAndSavedWithItsCountryCode()
    {
        Open();
        Click("CountryHandle");
        Click("Germany");
        Click("PhoneBox");
        Type("1512345678");
        Click("Enter");
        // With Germany chosen, the code goes to 49 followed by the typed digits, and that form is
        // saved too.
        Type(server.CodeSentTo("491512345678"));
        Click("Enter");
        Type(Pin);
        Click("Enter");
        Assert.Equal(Pin, server.FindUser("491512345678").Pin);
        Assert.Equal("491512345678", PlayerPrefs.GetString("ph"));
    }

    [Fact]
    public void J3_ARegisteredNumberLogsInWithItsPin()
    {
        Account();
        server.RecordPayment(Phone, 1, 10);
        // The first four servers are down for the code request, then for the login.
        UseRelay();
        failing["verification_code"] = 4;
        Open();
        Click("PhoneBox");
        Type("9123456789");
        Click("Enter");
        // RunUntil gives the failing attempts two seconds to reach the login state.
        Assert.True(Host.RunUntil(() => d.isLogin, 2f));
        Assert.Equal("ورود", d.HeaderText.text);
        Assert.True(d.isLogin);
        Assert.True(d.paswordBoxObj.activeInHierarchy);

        Type("1357");
        Click("Enter");
        // The wrong PIN 1357 gives a toast, and four deletes clear it.
        Assert.Equal("شماره یا رمز عبور اشتباه است", Toast);
        for (int i = 0; i < 4; i++) Click("Delete");
        failing["login"] = 4;
        Type(Pin);
        Click("Enter");
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 3f));
        Assert.Equal(Phone, PlayerPrefs.GetString("ph"));
    }

    [Fact]
    public void J4_AForgottenPinIsReplacedAndUsedToLogIn()
    {
        Account();
        Open();
        Click("PhoneBox");
        Type("9123456789");
        Click("Enter");
        // Forget sends a new code, and entering it in TokenBox leads to the password box.
        Click("Forget");
        Assert.True(d.isForget);
        Click("TokenBox");
        Type(server.CodeSentTo(Phone));
        Click("Enter");
        Assert.True(d.isPaword);
        Type("1357");
        Click("Enter");
        Assert.Equal("1357", server.FindUser(Phone).Pin);
        // The new PIN 1357 replaces the old one after exactly one register request, and a login
        // follows.
        Assert.Single(server.Requests, r => r == "register");
        Assert.Contains("login", server.Requests);
        Assert.Equal(Phone, PlayerPrefs.GetString("ph"));
        Assert.Equal(server.Texts["paymentText"], Popup);
    }

    [Fact]
    public void J5_LogoutAsksThenClearsTheSavedAccount()
    {
        Saved();
        Open();
        Click("Logout");
        Assert.True(d.LogoutObj.activeInHierarchy);
        // LogoutNo must keep the saved phone; LogoutYes removes both keys and returns to phone
        // entry.
        Click("LogoutNo");
        Assert.False(d.LogoutObj.activeInHierarchy);
        Assert.True(PlayerPrefs.HasKey("ph"));
        Click("Logout");
        Click("LogoutYes");
        Assert.False(PlayerPrefs.HasKey("ph"));
        Assert.False(PlayerPrefs.HasKey("to"));
        Assert.Equal("شما با موفقیت از حساب کاربری خود خارج شدید", Toast);
        Assert.True(d.phonnumberObj.activeInHierarchy);
        Assert.Null(Popup);
    }

    [Fact]
    public void J6_PaymentOpensThePaymentPageAndTheAppChecksAgainOnReturn()
    {
        Saved();
        Open();
        Click("Popup0");
        string url = Assert.Single(Application.OpenedUrls);
        // The URL ends in base64 after "/payment/", whose 9 characters are skipped; it decodes to
        // JSON with the user's id and package 0.
        string sent = Encoding.UTF8.GetString(Convert.FromBase64String(url.Substring(url.IndexOf("/payment/") + 9)));
        Assert.Equal("{\"client_id\":\"" + server.FindUser(Phone).Id + "\",\"package_id\":\"0\"}", sent);

        // Losing and regaining focus after the payment is recorded must trigger exactly one more
        // app_check, which then leads home.
        Host.Focus(false);
        server.RecordPayment(Phone, 1, 365);
        int checks = server.Requests.Count(r => r == "app_check");
        Host.Focus(true);
        Host.Run(0.2f);
        Assert.Equal(checks + 1, server.Requests.Count(r => r == "app_check"));
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 3f));
    }

    [Fact]
    public void J7_APaidAccountWithAVideoWatchesItOrClosesItAfterFiveSecondsThenGoesHome()
    {
        server.Texts["videoLink"] = "https://video.example/intro.mp4";
        Saved();
        server.RecordPayment(Phone, 3, 30);
        Open();
        // A 20-second video: a GUI click at 4 seconds does not close it, one at 5.5 seconds does,
        // and the scene then goes home.
        scene.mediaPlayer.durationMs = 20000;
        Assert.Equal("https://video.example/intro.mp4", scene.mediaPlayer.OpenedPath);
        Assert.True(d.videoStream.maskVideo.activeSelf);
        Assert.True(d.videoStream.isPlay);
        Host.Run(4f);
        Assert.False(Host.ClickGUI());
        Host.Run(1.5f);
        Assert.Equal("0- SignIn", SceneName);
        Assert.True(Host.ClickGUI());
        Assert.False(d.videoStream.isPlay);
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 3f));

        Host.Reset();
        Open();
        // A 3-second video ends by itself: after 2 seconds the scene is still sign-in, and it
        // reaches home within 5.
        scene.mediaPlayer.durationMs = 3000;
        Host.Run(2f);
        Assert.Equal("0- SignIn", SceneName);
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 5f));
    }

    [Fact]
    public void J8_TheServerNoticeShowsOnceThenGoesHome()
    {
        server.Texts["hasPaymentUserData"] = "جایزه داری!";
        // The first two numbers, 600 and 400, become the size of the notice background.
        server.Texts["sizeInfoPaym"] = "600,400,0,50,500,300,0,60,0,-150";
        Saved();
        server.RecordPayment(Phone, 1, 30);
        Open();
        Assert.True(d.specialDataroot.activeSelf);
        Assert.Equal("جایزه داری!", d.specialText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(new Vector2(600, 400), d.specialBackground.GetComponent<RectTransform>().sizeDelta);
        Host.Run(3f);
        Assert.Equal("0- SignIn", SceneName);
        Click("NoticeOK");
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 3f));

        // Once the notice has been seen, a new run does not show it again.
        Host.Quit();
        Host.Reset();
        Open();
        Assert.False(d.specialDataroot.activeSelf);
        Assert.True(Host.RunUntil(() => SceneName == "1- Home", 3f));

        // Saved by an earlier run of the game, in another process.
        Host.Reset();
        // A saved pData equal to the server text also hides the notice.
        PlayerPrefs.SetString("pData", "جایزه داری!");
        Open();
        Assert.False(d.specialDataroot.activeSelf);

        Host.Reset();
        // When the server text changes, the notice shows again.
        server.Texts["hasPaymentUserData"] = "یه جایزه‌ی دیگه!";
        Open();
        Assert.True(d.specialDataroot.activeSelf);
    }

    [Fact]
    public void J9_SocialLinksOpenTheirPages()
    {
        Open();
        Click("Instagram");
        Click("Telegram");
        // Both pages open, in the order they were tapped.
        Assert.Equal(new[] { "http://instagram.com/sampleplayroom", "http://telegram.me/sampleplayroomhelp" }, Application.OpenedUrls);
    }
}
