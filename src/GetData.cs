/*
 * Runs the sign-in, registration and password-recovery screen. An on-screen keypad fills in a
 * phone number, a five-digit code or a four-digit PIN, RstClient coroutines send them, and the
 * server's answers come back through public callbacks such as SendToken, ReciveVerificationCod,
 * SetRegister and LoginWithNumber. isPhoneNumber, isToken and isPaword choose which field keypad
 * input edits; isLogin, isRegister and isForget choose which request OnclickEnterBtn sends, and
 * most methods rewrite these shared flags. Every request first runs checkInternetConnection, and a
 * failure leads to Noconnection, whose retry re-enters the flow the flags select. Button handlers
 * are removed and rebound at each step, and a successful account check ends in LoadSceen.
 */
using AlvoDex.FireBase;
using AlvoDex.Game;
using AlvoDex.Utility;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour whose public fields are set in the Inspector. Together the fields form one
/// shared screen state that the keypad, the button handlers and the server callbacks all read and
/// overwrite, so a value written by one callback is what the next handler sees.
/// </summary>
public class GetData : MonoBehaviour
{
    public Country country;

    public GameObject backUiLogin;

    public GameObject rootSplash;
    public GameObject enviromentBg;
    public GameObject serverdownPage;
    public NewRestAppCheck appcheck;
    public AudioManager audiomanager;
    public VideoStream videoStream;
    /// <summary>
    /// Each of these animators receives the "Move" trigger in LoadSceen, just before the home scene
    /// starts loading.
    /// </summary>
    public Animator[] animators;
    //Audio
    public AudioClip[] SplashDialogClip = new AudioClip[2];
    public AudioClip musicClip, RecivemsgClip, errorClipe, PaswordClip, logoutPopClip, yesClip, noButtonClip, buttonClip, BackButtonClip, nullNumberClip;
    /// <summary>
    /// GetNumber indexes this array by the pressed digit, so it must hold one clip for each digit
    /// from 0 to 9.
    /// </summary>
    public AudioClip[] NumberClipes = new AudioClip[10];
    //Objects
    public Timer timer;
    public PopupManager popup;
    public RstClient restClient;
    /// <summary>
    /// Holds only the typed digits, without a country prefix or leading zero. SetRegister and
    /// LoginWithNumber replace it with the full prefixed form before saving, and ResetAllUI sets it
    /// back to an empty string.
    /// </summary>
    public string phoneNumber;

    /// <summary>
    /// GetNumber, DeleteKey and OnclickEnterBtn test the keypad target flags isPhoneNumber, isToken
    /// and isPaword one after another. Reset gives isPhoneNumber first priority when more than one
    /// is set.
    /// </summary>
    public bool isPhoneNumber = true;
    //UI

    public GameObject Keyboard, tokenBox, phoneBox;

    public GameObject PhonHandleBtn, CodHandleBtn, tostBtnObj, logoutBtn, paswordBoxObj;

    public Text phoneNumberText, ErrorDialog, HeaderText, paswordText, vrsionText;

    public Sprite uiSpriteBack, uiSpriteReset, uiInfoOn, uiInfoOff;

    /// <summary>
    /// Five slots for the verification code. Each slot shows "-" when empty and the typed digit
    /// otherwise.
    /// </summary>
    public Text[] tokenText;

    /// <summary>
    /// tokenVlue holds up to five code digits and paswordStr up to four PIN digits. GetNumber
    /// enforces both limits.
    /// </summary>
    public string tokenVlue, paswordStr, firebaseToken, levelunlockValue;

    /// <summary>
    /// The largest phone length the keypad accepts. While isLimitedDigit is true, it is also the
    /// exact length the Enter checks require. SelectCountry sets it from the country table, or back
    /// to 11 when the table holds 0.
    /// </summary>
    public short cmLimitedDigit = 11;

    /// <summary>
    /// When false, only the keypad cap applies, and any non-empty number of up to cmLimitedDigit
    /// digits passes the Enter length check.
    /// </summary>
    private bool isLimitedDigit = true;

    //Panels
    public GameObject RootPanel, EnterBtn, loadingObj, tryAgainObj, genderObj, selectModeObj, phonnumberObj, forgetPasObj, tostObj, LogoutObj, infoRootObj, infoBackObj, infoOKbtn, backRootBtn;

    /// <summary>
    /// Four PIN indicators. A typed digit makes its indicator opaque (alpha 1), and deleting that
    /// digit returns it to alpha 0.43.
    /// </summary>
    public GameObject[] paswordStares;

    //flags

    public bool isLogin, isRegister, isForget, isPaword, isToken, isBoy, isForceUpdate, isBan, isPayment, isgoPayment;
    //AppchecData
    public string os, osv, cv, deviceModl;

    //SavingData
    public SavingData savedata;

    public UnityEngine.UI.Slider GenderSlider;

    /// <summary>
    /// Chooses the wording of the no-connection popup in LoadtData: 0 gives the English "Beta"
    /// texts, and any other value gives the default texts. Start and LoadtData set it to 1.
    /// </summary>
    private int ServerCounter;

    //specialData

    public GameObject specialDataroot, specialbtn, specialText, specialBackground;

    /// <summary>
    /// sizeInfoPaym and sizeInfoNOtPaym are comma-separated layout strings that ShowSpecialData
    /// reads through DeserializeSizeSpecial, one for paying users and one for the rest.
    /// phoneNumberInfo and passwordInfo replace the built-in hint texts when they are not empty.
    /// </summary>
    public string sizeInfoPaym, sizeInfoNOtPaym, phoneNumberInfo, passwordInfo;

    //Country

    public GameObject cnImg, cnListView, content;

    public Text cmPrifixCountryCod, cnSelectedText;

    public Image cnSelectedImg;

    public Animator countryAnime;

    //textData
    public string usertoken, forcecontent, bancontent, paymentcontent, hasPaymentUserData, notHasPaymentUserData;
    /// <summary>
    /// Filled from a successful registration in SetRegister. userpayment keeps the payment
    /// argument, but the branch taken there depends on the isPayment field.
    /// </summary>
    public int userclientId, userpayment, useractive;

    /// <summary>
    /// Toast anchor positions, set in Start: totstpos1 for phone-number errors, totstpos2 for code
    /// and server messages, and totstpos3 for PIN errors.
    /// </summary>
    private Vector2 totstpos1, totstpos2, totstpos3;

    public Text infotext;
    public Image startBtnImg;
    public Sprite en_Start, fa_Start;

    //Unity Functions
    private void Awake()
    {
        // Beta test builds switch the start button to its English sprite before Start runs.
        if (appcheck.isBetaVersionForTest)
        {
            startBtnImg.sprite = en_Start;
        }
    }

    /// <summary>
    /// Prepares the scene state. It creates a fresh four-slot firstTime array on GameManager and
    /// loads the saved unlock value from PlayerPrefs. It wires the phone and PIN boxes as
    /// keypad-target selectors and sets the header for the current mode. It records the device data
    /// sent with later requests and wires the toast close button. It also enlarges the splash
    /// children on screens near 4:3 and prints the version.
    /// </summary>
    void Start()
    {

        GameManager.Instance.firstTime = new int[4];
        ServerCounter = 1;

        // Falls back to the AudioManager singleton when none was assigned in the Inspector. Every
        // click and error sound in this class plays through it.
        if (audiomanager == null)
        {
            audiomanager = AudioManager.instance;
        }

        if (PlayerPrefs.HasKey("levelUnlocked"))
        {
            levelunlockValue = PlayerPrefs.GetString("levelUnlocked");
        }
        else
        {
            // Without a saved unlock value, null is passed on to AppCheck in LoadtData.
            levelunlockValue = null;
        }
        // Tapping the PIN box sets the flags before opening the keypad, while the phone box below
        // opens the keypad first. OnclickKeyboardShow does not read the flags, so both orders end
        // in the same state.
        paswordBoxObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            isPaword = true;
            isPhoneNumber = false;
            isToken = false;
            OnclickKeyboardShow();
        });



        phoneBox.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnclickKeyboardShow();
            isPhoneNumber = true;
            isToken = false;
            isPaword = false;
        });

        totstpos1 = new Vector2(-465.60f, 65f);
        totstpos2 = new Vector2(-465.60f, -80f);
        totstpos3 = new Vector2(-465.60f, -57.6f);

        if (isLogin)
        {
            // The header follows the mode flags. If several flags are set, the last matching test
            // wins, so forget beats register and register beats login.
            HeaderText.text = "ورود به حساب کاربري";
        }
        if (isRegister)
        {
            HeaderText.text = "ثبت نام";
        }
        if (isForget)
        {
            HeaderText.text = "بازیابی رمز عبور";
        }

        // os always holds the name of the Android enum member, on any platform. cv, osv and
        // deviceModl come from the running device and are sent with AppCheck, LogIn and Register.
        os = RuntimePlatform.Android.ToString();
        cv = Application.version;
        osv = SystemInfo.operatingSystem;
        deviceModl = SystemInfo.deviceModel;

        tostBtnObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            tostBtnObj.SetActive(false);
            tostObj.SetActive(false);
            ErrorDialog.text = "";
        });

        // Width divided by height. A 4:3 screen gives 1.333 and falls inside the 1.3 to 1.4
        // window. A 16:9 screen gives 1.78 and portrait screens give less than 1, so neither is
        // rescaled.
        float aspect = (float)Screen.width / Screen.height;
        if (aspect > 1.3f && aspect < 1.4f)
        {
            //for ipad 4:3
            rootSplash.transform.GetChild(0).localScale = new Vector3(1.1f, 1.1f, 1.1f);
            rootSplash.transform.GetChild(1).localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        vrsionText.text = "Version " + cv;
    }

    //lick Functions
    public void OnclickStartGame()
    {
        // Hides the splash, shows the background and asks SavingData to load the stored phone
        // number.
        rootSplash.SetActive(false);
        savedata.LoadPhoneNumber();
        enviromentBg.SetActive(true);
    }

    /// <summary>
    /// Appends a pressed digit to whichever field the flags select and plays that digit's clip.
    /// Phone input stops at cmLimitedDigit digits and ignores a 0 typed as the first digit; with
    /// the default limit of 11, a twelfth press only plays nullNumberClip. Code input stops at five
    /// digits, writing each one into tokenText[length - 1]. PIN input stops at four, lighting
    /// paswordStares[length - 1]. Every accepted phone, code or PIN digit also closes any open
    /// toast.
    /// </summary>
    public void GetNumber(int number)
    {
        if (isPhoneNumber)
        {
            if (phoneNumber.Length < cmLimitedDigit)
            {
                if (string.IsNullOrEmpty(phoneNumber) && number == 0)
                {
                    return;
                }
                phoneNumber += number.ToString();
                phoneNumberText.text = phoneNumber;
                audiomanager.SFXAudioSource().PlayOneShot(NumberClipes[number]);
            }
            else
            {
                audiomanager.SFXAudioSource().PlayOneShot(nullNumberClip);
            }

            tostBtnObj.SetActive(false);
            tostObj.SetActive(false);
            ErrorDialog.text = null;
        }
        if (isToken)
        {
            // The length > 4 test rejects a sixth digit, so tokenVlue never exceeds five
            // characters and the tokenText index stays within 0 to 4.
            if (tokenVlue.Length > 4)
                return;
            tokenVlue += number.ToString();
            tokenText[tokenVlue.Length - 1].text = number.ToString();
            tostObj.SetActive(false);
            tostBtnObj.SetActive(false);
            ErrorDialog.text = null;
            audiomanager.SFXAudioSource().PlayOneShot(NumberClipes[number]);
        }
        if (isPaword)
        {
            // At four digits, further presses play nullNumberClip and are dropped, which keeps the
            // paswordStares index within 0 to 3.
            if (paswordStr.Length > 3)
            {
                audiomanager.SFXAudioSource().PlayOneShot(nullNumberClip);
                return;
            }
            paswordStr += number.ToString();
            paswordStares[paswordStr.Length - 1].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            tostObj.SetActive(false);
            tostBtnObj.SetActive(false);
            ErrorDialog.text = null;
            audiomanager.SFXAudioSource().PlayOneShot(PaswordClip);
        }
    }
    /// <summary>
    /// Removes the last character of the selected field and restores its placeholder. After
    /// removal, the new length is the index of the freed slot: deleting from "123" leaves "12" and
    /// resets tokenText[2] to "-". Empty fields are left unchanged, but the toast closes in every
    /// case.
    /// </summary>
    public void DeleteKey()
    {
        if (isPhoneNumber == true)
        {
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = phoneNumber.Remove(phoneNumber.Length - 1);
                phoneNumberText.text = phoneNumber;
            }
        }
        if (isToken == true)
        {
            if (!string.IsNullOrEmpty(tokenVlue))
            {
                tokenVlue = tokenVlue.Remove(tokenVlue.Length - 1);
                tokenText[tokenVlue.Length].text = "-";
            }
        }
        if (isPaword)
        {
            if (!string.IsNullOrEmpty(paswordStr))
            {
                paswordStr = paswordStr.Remove(paswordStr.Length - 1);
                paswordStares[paswordStr.Length].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.43f);
            }
        }
        tostBtnObj.SetActive(false);
        tostObj.SetActive(false);
        ErrorDialog.text = null;

    }
    /// <summary>
    /// Closes the keypad and any toast. It serves as the keypad's confirm key and also runs before
    /// the country list opens.
    /// </summary>
    public void OkKey()
    {
        Keyboard.SetActive(false);
        tostBtnObj.SetActive(false);
        tostObj.SetActive(false);
        ErrorDialog.text = null;
    }
    /// <summary>
    /// Opens the keypad only when it is hidden, so repeated taps on an open keypad do not clear the
    /// toast again.
    /// </summary>
    public void OnclickKeyboardShow()
    {
        if (Keyboard.activeSelf == false)
        {
            Keyboard.SetActive(true);
            tostBtnObj.SetActive(false);
            tostObj.SetActive(false);
            ErrorDialog.text = null;
        }
    }

    /// <summary>
    /// Validates the selected field and sends the matching request. At the phone step it sends
    /// RequestingCode in register mode or GetForgetCode in forget mode. At the code step it needs
    /// exactly five digits and sends VerificationCod. At the PIN step it needs four digits and
    /// sends Register or GetNewPass. Before each connection check the Enter button is disabled and
    /// the loader shown; a failed check re-enables the button and opens Noconnection.
    /// </summary>
    public void OnclickEnterBtn()
    {
        if (isPhoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }

            // For Iran the number is typed without its leading 0, so the first digit must be 9.
            // For example, 912... passes, and 0912... cannot be entered at all because GetNumber
            // drops a 0 typed first.
            if (cnSelectedText.text == "Iran")
            {
                if (phoneNumber[0] != '9')
                {
                    tostObj.SetActive(true);
                    tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                    tostBtnObj.SetActive(true);
                    ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                    audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                    return;
                }
            }

            // GetNumber already caps the length at cmLimitedDigit, so this check in effect demands
            // exactly that many digits. With a limit of 10, nine digits are rejected and ten pass.
            if (isLimitedDigit)
            {
                if (phoneNumber.Length < cmLimitedDigit)
                {
                    tostObj.SetActive(true);
                    tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                    tostBtnObj.SetActive(true);
                    ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                    audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                    return;
                }
            }

            // Clears the five code slots so that a code step reached later starts blank.
            for (int i = 0; i < 5; i++)
            {
                tokenText[i].text = "-";
            }

            // Register and forget are tested separately. With neither flag set, the phone step
            // only validates and clears the code slots, and sends nothing.
            if (isRegister)
            {
                EnterBtn.GetComponent<Button>().interactable = false;
                loadingObj.SetActive(true);
                StartCoroutine(checkInternetConnection((isConnected) =>
                {
                    if (isConnected)
                    {
                        StartCoroutine(restClient.RequestingCode(phoneNumber, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                    }
                    else
                    {
                        Noconnection("Register", phonnumberObj);
                        EnterBtn.GetComponent<Button>().interactable = true;
                    }
                }));
            }
            if (isForget)
            {
                EnterBtn.GetComponent<Button>().interactable = false;
                loadingObj.SetActive(true);
                StartCoroutine(checkInternetConnection((isConnected) =>
                {
                    if (isConnected)
                    {
                        StartCoroutine(restClient.GetForgetCode(phoneNumber, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                    }
                    else
                    {
                        EnterBtn.GetComponent<Button>().interactable = true;
                        Noconnection("Forget", phonnumberObj);
                    }
                }));
            }
            return;
        }
        // The code check sends the full number built below. The register and forget code requests
        // above instead send the bare number, the prefix text and the country name as separate
        // arguments.
        if (isToken)
        {
            if (tokenVlue.Length != 5)
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "شماره کد ارسال شده را صحیح وارد کنید";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }
            loadingObj.SetActive(true);
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    string fullNumber;

                    // Builds the full number for the code check: Iran puts back the 0 (e.g. 912…
                    // becomes 0912…); other countries use the prefix text without its "+ ", then
                    // the number (e.g. "+ 44" and 7911… give 447911…).
                    if (cnSelectedText.text == "Iran")
                    {
                        fullNumber = "0" + phoneNumber;
                    }
                    else
                    {
                        fullNumber = cmPrifixCountryCod.text.Remove(0, 2) + phoneNumber;
                    }
                    StartCoroutine(restClient.VerificationCod(fullNumber, tokenVlue, 1));
                }
                else
                {
                    EnterBtn.GetComponent<Button>().interactable = true;
                    Noconnection("register", phonnumberObj);
                }
            }));
            return;
        }
        // GetNumber never allows more than four PIN digits, so this length check in effect
        // requires exactly four.
        if (isPaword)
        {
            if (paswordStr.Length < 4)
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos3;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "پسورد باید حداقل چهار کاراکتر باشد";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }
            if (isRegister)
            {
                EnterBtn.GetComponent<Button>().interactable = false;
                loadingObj.SetActive(true);
                StartCoroutine(checkInternetConnection((isConnected) =>
                {
                    if (isConnected)
                    {
                        int Sex = 0;
                        if (isBoy)
                        {
                            Sex = 1;
                        }
                        else
                        {
                            Sex = 2;
                        }
                        Sex = 0;
                        StartCoroutine(restClient.Register(phoneNumber, paswordStr, tokenVlue, Sex.ToString(), os, cv, osv, deviceModl, firebaseToken, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                    }
                    else
                    {
                        EnterBtn.GetComponent<Button>().interactable = true;
                        Noconnection("register", phonnumberObj);
                    }
                }));
            }
            // Forget mode sends the new PIN together with the verified code and a full number
            // built the same way as for the code check.
            if (isForget)
            {
                EnterBtn.GetComponent<Button>().interactable = false;
                loadingObj.SetActive(true);
                StartCoroutine(checkInternetConnection((isConnected) =>
                {
                    if (isConnected)
                    {
                        string fullNumber;
                        if (cnSelectedText.text == "Iran")
                        {
                            fullNumber = "0" + phoneNumber;
                        }
                        else
                        {
                            fullNumber = cmPrifixCountryCod.text.Remove(0, 2) + phoneNumber;
                        }

                        StartCoroutine(restClient.GetNewPass(fullNumber, tokenVlue, paswordStr, 1));
                    }
                    else
                    {
                        Noconnection("register", phonnumberObj);
                        EnterBtn.GetComponent<Button>().interactable = true;
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Sends a request to a fixed external address and reports true unless UnityWebRequest flags a
    /// network error. An HTTP error status still counts as connected. The callback runs inside this
    /// coroutine once the request completes, and the request is disposed only after the callback
    /// returns.
    /// </summary>
    public IEnumerator checkInternetConnection(Action<bool> action)
    {
        UnityWebRequest www = new UnityWebRequest("http://google.com");
        yield return www.SendWebRequest();
        if (www.isNetworkError)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }

    /// <summary>
    /// Lays out the boxes for the current keypad target, but only outside login mode. The PIN step
    /// locks the phone and code boxes and clears the PIN. The phone step rebinds the country
    /// button, hides the code and PIN boxes and clears every field. The code step shows the code
    /// box and clears the code and the PIN. GoLogin calls this after setting isLogin, so it has no
    /// effect there.
    /// </summary>
    void SetKeyBoardBox()
    {
        if (!isLogin)
        {
            if (isPaword == true)
            {
                phoneBox.GetComponent<Button>().interactable = false;
                tokenBox.GetComponent<Button>().interactable = false;
                paswordStr = "";
                paswordText.text = "";
                tryAgainObj.SetActive(false);
                CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                CodHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Reset();
                });
                CodHandleBtn.SetActive(false);
            }
            if (isPhoneNumber == true)
            {
                PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                PhonHandleBtn.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    cnListView.SetActive(true);
                    StartCoroutine(countryshowAll());
                    Keyboard.SetActive(false);
                    tostBtnObj.SetActive(false);
                    tostObj.SetActive(false);
                    ErrorDialog.text = null;
                });
                phoneBox.GetComponent<Button>().interactable = true;
                tokenBox.GetComponent<Button>().interactable = false;
                tokenBox.SetActive(false);
                paswordBoxObj.SetActive(false);
                phoneNumber = "";
                paswordStr = "";
                tokenVlue = "";
                paswordText.text = "";
                tryAgainObj.SetActive(false);
                phoneNumberText.text = "";
                for (int i = 0; i < 5; i++)
                {
                    tokenText[i].text = "-";
                }
                paswordText.text = "";
            }
            if (isToken == true)
            {
                phoneBox.GetComponent<Button>().interactable = false;
                tokenBox.GetComponent<Button>().interactable = true;
                tokenBox.SetActive(true);
                paswordBoxObj.SetActive(false);
                paswordStr = "";
                tokenVlue = "";
                paswordText.text = "";
                for (int i = 0; i < 5; i++)
                {
                    tokenText[i].text = "-";
                }
            }
        }
    }

    /// <summary>
    /// Steps back one stage in register or forget mode. From the code step it returns to the phone
    /// step, with fields cleared through SetKeyBoardBox. From the PIN step it returns to the code
    /// step, rebinding the code handle to reset and reopen the keypad and the phone handle to step
    /// back again. At the phone step, or outside those modes, it does nothing.
    /// </summary>
    public void Back()
    {
        if (isRegister || isForget)
        {
            if (isPhoneNumber)
            {
                return;
            }

            tryAgainObj.SetActive(false);
            if (isToken == true)
            {
                isToken = false;
                isPhoneNumber = true;

                SetKeyBoardBox();

                tostObj.SetActive(false);
                tostBtnObj.SetActive(false);
                ErrorDialog.text = "";
            }
            else
            {
                if (isPaword == true)
                {
                    isToken = true;
                    isPaword = false;
                    tostObj.SetActive(false);
                    CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    CodHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Reset();
                        OnclickKeyboardShow();
                        CodHandleBtn.GetComponent<Image>().sprite = uiSpriteReset;
                        CodHandleBtn.SetActive(false);
                    });
                    PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Back();
                        OnclickKeyboardShow();
                    });
                    tostBtnObj.SetActive(false);
                    ErrorDialog.text = "";
                    SetKeyBoardBox();
                }
            }
        }
    }

    /// <summary>
    /// Clears only the field of the current step. The early returns give the phone step priority
    /// when several flags are set.
    /// </summary>
    public void Reset()
    {
        if (isPhoneNumber)
        {
            phoneNumber = "";
            phoneNumberText.text = "";
            tostObj.SetActive(false);
            tostBtnObj.SetActive(false);
            ErrorDialog.text = "";
            return;
        }
        if (isToken)
        {
            tokenVlue = "";
            for (int i = 0; i < 5; i++)
            {
                tokenText[i].text = "-";
            }
            ErrorDialog.text = "";
            tostObj.SetActive(false);
            tostBtnObj.SetActive(false);
            return;
        }
        if (isPaword)
        {
            paswordText.text = "";
            paswordStr = "";
            tostObj.SetActive(false);
            tostBtnObj.SetActive(false);
            ErrorDialog.text = "";
        }
    }

    /// <summary>
    /// Closes the toast and leaves every field as it is.
    /// </summary>
    public void SetPaswordErr()
    {
        tostObj.SetActive(false);
        tostBtnObj.SetActive(false);
        ErrorDialog.text = "";
    }

    /// <summary>
    /// Callback for a code request; both outcomes first hide the loader and re-enable Enter. On
    /// success it moves to the code step, starts the resend timer, binds the phone handle to Back,
    /// binds the code handle to Reset and rebinds Enter to OnclickEnterBtn. On failure, status 999
    /// shows a fixed toast, status 3 turns the screen into login mode, and any other status shows
    /// msg[0].
    /// </summary>
    public void SendToken(bool isSucsses, string[] msg, int statusCod)
    {
        loadingObj.SetActive(false);
        EnterBtn.GetComponent<Button>().interactable = true;
        if (isSucsses == true)
        {
            backRootBtn.SetActive(true);
            audiomanager.DialogueSource().PlayOneShot(RecivemsgClip);
            timer.StartTimer();
            tryAgainObj.GetComponent<Button>().onClick.RemoveAllListeners();
            tryAgainObj.SetActive(true);
            tryAgainObj.transform.GetChild(0).GetComponent<Text>().color = new Color(0.59f, 0.57f, 0.63f, 1f);
            PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Back();
                OnclickKeyboardShow();
            });
            isPhoneNumber = false;
            isToken = true;
            tokenBox.SetActive(true);
            tokenBox.GetComponent<Button>().interactable = true;
            phoneBox.GetComponent<Button>().interactable = false;
            CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            CodHandleBtn.GetComponent<Button>().onClick.AddListener(() => { Reset(); });
            // A toast appears only when msg has entries, and it shows msg[0] however many entries
            // there are. An empty array shows no toast.
            for (int i = 0; i < msg.Length; i++)
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = msg[0];
            }
            CodHandleBtn.SetActive(false);
            EnterBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            EnterBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnclickEnterBtn();
            });
            infotext.text = null;
        }
        else
        {
            if (statusCod == 999)
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "اشکال داخلی";
            }
            else
            {
                // Status 3 rebinds Enter to validate the phone and PIN and call LogIn, the same
                // handler GoLogin installs. isPaword becomes the keypad target, so typed digits go
                // into the PIN.
                if (statusCod == 3)
                {
                    backRootBtn.SetActive(true);
                    tryAgainObj.SetActive(false);
                    RootPanel.SetActive(true);
                    paswordBoxObj.SetActive(true);
                    phoneBox.GetComponent<Button>().interactable = true;
                    phonnumberObj.SetActive(true);
                    HeaderText.text = "ورود";
                    EnterBtn.transform.GetChild(0).GetComponent<Text>().text = "ورود";
                    infotext.GetComponent<RectTransform>().anchoredPosition = new Vector2(-34f, -260f);
                    if (!string.IsNullOrEmpty(passwordInfo))
                    {
                        infotext.text = passwordInfo;
                    }
                    else
                    {
                        infotext.text = "- رمز عبور ۴ رقمی وارد کنید. در صورت فراموشی نگران نباشید میتونید از گزینه بازیابی رمز عبور استفاده کنید.";
                    }
                    isLogin = true;
                    isRegister = false;
                    isForget = false;
                    isPaword = true;
                    isPhoneNumber = false;
                    isToken = false;
                    forgetPasObj.SetActive(true);
                    paswordBoxObj.SetActive(true);
                    EnterBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    EnterBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        if (string.IsNullOrEmpty(phoneNumber))
                        {
                            tostObj.SetActive(true);
                            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                            tostBtnObj.SetActive(true);
                            ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                            audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                            return;
                        }
                        if (cnSelectedText.text == "Iran" && phoneNumber[0] != '9')
                        {
                            tostObj.SetActive(true);
                            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                            tostBtnObj.SetActive(true);
                            ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                            audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                            return;
                        }

                        if (isLimitedDigit)
                        {
                            if (phoneNumber.Length < cmLimitedDigit)
                            {
                                tostObj.SetActive(true);
                                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                                tostBtnObj.SetActive(true);
                                ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                                return;
                            }
                        }

                        if (paswordStr.Length < 4)
                        {
                            tostObj.SetActive(true);
                            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos3;
                            tostBtnObj.SetActive(true);
                            ErrorDialog.text = "پسورد باید حداقل چهار کاراکتر باشد";
                            audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                            return;
                        }
                        EnterBtn.GetComponent<Button>().interactable = false;

                        loadingObj.SetActive(true);
                        StartCoroutine(checkInternetConnection((isConnected) =>
                        {
                            if (isConnected)
                            {
                                StartCoroutine(restClient.LogIn(phoneNumber, paswordStr, os, cv, osv, deviceModl, firebaseToken, 1, cmPrifixCountryCod.text, cnSelectedText.text));

                            }
                            else
                            {
                                Noconnection("Login", phonnumberObj);
                                EnterBtn.GetComponent<Button>().interactable = true;
                            }
                        }));

                        PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            StartCoroutine(countryshowAll());
                            cnListView.SetActive(true);
                            OkKey();

                        });

                    });
                    PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        cnListView.SetActive(true);
                        OkKey();
                        StartCoroutine(countryshowAll());
                    });

                }
                else
                {
                    tostObj.SetActive(true);
                    tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
                    tostBtnObj.SetActive(true);
                    ErrorDialog.text = msg[0];
                }
            }

        }
    }
    /// <summary>
    /// Callback for the code check. On success it shows the PIN box with its hint, makes the PIN
    /// the keypad target and stops the timer. CodHandleBtn then shows the back sprite; when
    /// pressed, it calls Back and returns to the reset sprite. On failure it shows msg in the toast
    /// and stays at the code step.
    /// </summary>
    public void ReciveVerificationCod(bool isSucsses, int statuscod, string msg)
    {
        loadingObj.SetActive(false);
        if (isSucsses == true)
        {
            paswordBoxObj.SetActive(true);
            infotext.GetComponent<RectTransform>().anchoredPosition = new Vector2(-34f, -260f);
            if (!string.IsNullOrEmpty(passwordInfo))
            {
                infotext.text = passwordInfo;
            }
            else
            {
                infotext.text = "- رمز عبور ۴ رقمی وارد کنید. در صورت فراموشی نگران نباشید میتونید از گزینه بازیابی رمز عبور استفاده کنید.";
            }
            tokenBox.SetActive(false);
            isPaword = true;
            isToken = false;
            // The PIN step of the register flow sends Register; in forget mode it sends GetNewPass.
            isRegister = !isForget;
            // The phone handle loses all its listeners here, so it does nothing during the PIN
            // step until Back rebinds it.
            PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            CodHandleBtn.SetActive(true);
            CodHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Back();
                CodHandleBtn.GetComponent<Image>().sprite = uiSpriteReset;
                CodHandleBtn.SetActive(false);
            });
            CodHandleBtn.GetComponent<Image>().sprite = uiSpriteBack;
            tryAgainObj.SetActive(false);
            timer.isTimerStart = false;
        }
        else
        {
            tostObj.SetActive(true);
            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
            tostBtnObj.SetActive(true);
            ErrorDialog.text = msg;
        }
    }

    /// <summary>
    /// Callback for registration; both outcomes hide the loader and re-enable Enter. On success it
    /// stores the returned values and, when a token came back, saves the full number with it. With
    /// isPayment false it opens the payment popup; otherwise it goes to LoadSceen or the special
    /// notice. On failure it shows msg[0].
    /// </summary>
    public void SetRegister(bool isSucsses, string[] msg, int statusCod, int clientId, string userToken, int peyment, int activate)
    {
        loadingObj.SetActive(false);
        EnterBtn.GetComponent<Button>().interactable = true;
        if (isSucsses)
        {
            useractive = activate;
            userclientId = clientId;
            userpayment = peyment;
            usertoken = userToken;

            // phoneNumber itself is replaced by the full form before saving. For example, Iran
            // with 9121234567 gives 09121234567.
            if (userToken != null)
            {
                if (cnSelectedText.text == "Iran")
                {
                    phoneNumber = "0" + phoneNumber;
                }
                else
                {
                    phoneNumber = cmPrifixCountryCod.text.Remove(0, 2) + phoneNumber;
                }
                savedata.SavePhoneNumber(phoneNumber, userToken);
            }
            // The text "false" in notHasPaymentUserData turns the notice off. Any other value,
            // empty included, opens ShowSpecialData(false), which hides itself again when its
            // layout string is empty.
            if (!isPayment)
            {
                if (notHasPaymentUserData != "false")
                {
                    ShowSpecialData(false);
                }
                RootPanel.SetActive(true);
                phonnumberObj.SetActive(false);
                selectModeObj.SetActive(false);

                // Logs the registration analytics event before the payment popup is built.
                FireBaseData.Instance.AnalyticsRegister();

                logoutBtn.SetActive(true);
                popup.popupobj.SetActive(true);
                popup.ResetPopup();
                popup.uiElement[0].SetActive(true);
                popup.uiElementText[0].text = "بزن بریم";
                popup.uiElement[0].GetComponent<Button>().onClick.RemoveAllListeners();
                popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
                {
                    GoPayment(clientId);
                });

                popup.countentText.text = paymentcontent;
                phonnumberObj.SetActive(false);
                selectModeObj.SetActive(false);
                HeaderText.text = "پرداخت";
            }
            else
            {
                if (hasPaymentUserData == "false")
                {
                    StartCoroutine(LoadSceen());
                }
                else
                {
                    ShowSpecialData(true);
                }
                return;
            }
        }
        else
        {
            tostObj.SetActive(true);
            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
            tostBtnObj.SetActive(true);
            ErrorDialog.text = msg[0];
        }
    }

    /// <summary>
    /// Resend handler. After a connection check it requests a new forget or register code, restarts
    /// the timer, clears the resend button's listeners and dims its label to the grey used when a
    /// code is first sent. Enter is re-enabled only on the register path; the forget path leaves it
    /// disabled here.
    /// </summary>
    public void TrayAgain()
    {
        EnterBtn.GetComponent<Button>().interactable = false;
        loadingObj.SetActive(true);
        StartCoroutine(checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                if (isForget)
                {
                    StartCoroutine(restClient.GetForgetCode(phoneNumber, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                }
                else
                {
                    StartCoroutine(restClient.RequestingCode(phoneNumber, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                    EnterBtn.GetComponent<Button>().interactable = true;
                }
                tryAgainObj.GetComponent<Button>().onClick.RemoveAllListeners();
                tryAgainObj.transform.GetChild(0).GetComponent<Text>().color = new Color(0.59f, 0.57f, 0.63f, 1f);
                timer.StartTimer();
            }
            else
            {
                Noconnection("Try", phonnumberObj);
            }
        }));
    }

    /// <summary>
    /// A slider value of 1 clears isBoy, and any other value sets it.
    /// </summary>
    public void SelectGender()
    {
        if (GenderSlider.value == 1)
        {
            isBoy = false;
        }
        else
        {
            isBoy = true;
        }
    }

    /// <summary>
    /// Switches to forget mode while keeping the typed number, which ResetAllUI would otherwise
    /// clear. It then calls OnclickEnterBtn at once, so a valid number immediately requests a
    /// recovery code, while an invalid one only shows the phone error toast. Enter is then bound to
    /// OnclickEnterBtn for the later steps.
    /// </summary>
    public void SelectForgetMode()
    {
        string phoneNumberCopy = phoneNumber;
        ResetAllUI();
        phoneNumber = phoneNumberCopy;
        phoneNumberText.text = phoneNumberCopy;
        isForget = true;
        isRegister = false;
        isLogin = false;
        HeaderText.text = "بازیابی رمز عبور";
        isPhoneNumber = true;
        isPaword = false;
        isToken = false;
        phoneBox.SetActive(true);
        phonnumberObj.SetActive(true);
        OnclickEnterBtn();

        EnterBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        EnterBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnclickEnterBtn();
        });
    }

    /// <summary>
    /// Callback for a new-PIN request. On success it logs straight in with the number and the new
    /// PIN, turning the loader back on right after the first line turned it off. The toast shows
    /// msg in both outcomes.
    /// </summary>
    public void ReciveForgetPasword(bool success, string msg)
    {
        loadingObj.SetActive(false);
        EnterBtn.GetComponent<Button>().interactable = true;
        if (success)
        {
            EnterBtn.GetComponent<Button>().interactable = false;
            loadingObj.SetActive(true);
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    StartCoroutine(restClient.LogIn(phoneNumber, paswordStr, os, cv, osv, deviceModl, firebaseToken, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                }
                else
                {
                    Noconnection("Login", phonnumberObj); EnterBtn.GetComponent<Button>().interactable = true;
                }
            }));
        }
        tostObj.SetActive(true);
        tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
        tostBtnObj.SetActive(true);
        ErrorDialog.text = msg;
    }

    /// <summary>
    /// Callback for a forget-code request. On success it switches to the code step the way
    /// SendToken does: the phone handle is rebound to Back, the code handle to Reset, and the timer
    /// restarts. The toast shows msg in both outcomes.
    /// </summary>
    public void ResiveForgetCod(bool success, string msg)
    {
        loadingObj.SetActive(false);
        EnterBtn.GetComponent<Button>().interactable = true;
        if (success)
        {
            tokenBox.SetActive(true);
            isPhoneNumber = false;
            isToken = true;
            SetKeyBoardBox();
            PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Back();
                OnclickKeyboardShow();
            });
            CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            CodHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Reset();
            });
            CodHandleBtn.SetActive(false);
            audiomanager.DialogueSource().PlayOneShot(RecivemsgClip);
            timer.StartTimer();
            tryAgainObj.GetComponent<Button>().onClick.RemoveAllListeners();
            tryAgainObj.SetActive(true);
            tryAgainObj.transform.GetChild(0).GetComponent<Text>().color = new Color(0.59f, 0.57f, 0.63f, 1f);
        }
        tostObj.SetActive(true);
        tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
        tostBtnObj.SetActive(true);
        ErrorDialog.text = msg;
    }

    /// <summary>
    /// Starts the account check from saved data. data must hold at least one entry; data[1] is read
    /// only when data[0] is not empty, and both are URL-escaped before AppCheck. With no number,
    /// AppCheck runs with two empty strings. A failed connection opens Noconnection with "Beta"
    /// when ServerCounter is 0 and with "first" otherwise, passing no panel to hide. The loader
    /// stays on until a callback hides it.
    /// </summary>
    public void LoadtData(string[] data, bool flag)
    {
        loadingObj.SetActive(true);

        if (!string.IsNullOrEmpty(data[0]))
        {
            ServerCounter = 1;
            GameManager.Instance.phonnumber = data[0];
        }

        if (string.IsNullOrEmpty(data[0]))
        {
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    StartCoroutine(appcheck.AppCheck(os, cv, osv, deviceModl, "", "", flag, GetUniqueID(), levelunlockValue, ServerCounter));
                }
                else
                {
                    if (ServerCounter == 0)
                    {
                        Noconnection("Beta", null);
                    }
                    else
                    {
                        Noconnection("first", null);
                    }
                }
            }));
        }
        else
        {
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    StartCoroutine(appcheck.AppCheck(os, cv, osv, deviceModl, Uri.EscapeDataString(data[0]), Uri.EscapeDataString(data[1]), flag, GetUniqueID(), levelunlockValue, ServerCounter));
                }
                else
                {
                    if (ServerCounter == 0)
                    {
                        Noconnection("Beta", null);
                    }
                    else
                    {
                        Noconnection("first", null);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Entry point for the AppCheck answer. Status 98 clears the screen, returns to the phone-entry
    /// root and shows a fixed toast. Every other status goes to AppCkeCkRes with the same
    /// arguments.
    /// </summary>
    public void AppCkeCkStatus(bool issucces, string[] msg, int statusCod, int forceUpdat, int betaVersion, int active,
        int payment, int appId, int clietId, int majorInt, int minorInt, int revision, string versionInfo, string versionLink, bool hasExist, string videoLink)
    {
        if (statusCod == 98)
        {
            loadingObj.SetActive(false);
            ResetAllUI();
            RootPanel.SetActive(true);
            BackToRoot();
            tostObj.SetActive(true);
            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
            tostBtnObj.SetActive(true);
            ErrorDialog.text = "اکانتت توی یه دستگاه دیگه ثبت شده، اگر میخوای این جا بازی کنیم دوباره وارد شو";
            return;
        }

        AppCkeCkRes(issucces, msg, statusCod, forceUpdat, betaVersion, active, payment, appId, clietId, majorInt, minorInt, revision, versionInfo, versionLink, hasExist, videoLink);
    }

    /// <summary>
    /// Decides where an account check leads, in this order. Failure shows a popup with msg[0] whose
    /// button quits the app. Otherwise: a beta flag of 1 loads the "2-3- FirstWords" scene; force
    /// update 1 opens GoForceUpdate; no existing account returns to the root; active 1 opens
    /// goBanUser; payment 1 plays videoLink if one is given, or else enters the game or the paid
    /// notice; in all remaining cases the payment popup opens. isForceUpdate is set before the
    /// success test, so it is set even on failure.
    /// </summary>
    public void AppCkeCkRes(bool issucces, string[] msg, int statusCod, int forceUpdat, int betaVersion, int active,
        int payment, int appId, int clietId, int majorInt, int minorInt, int revision, string versionInfo, string versionLink, bool hasExist, string videoLink)

    {
        loadingObj.SetActive(false);
        if (forceUpdat == 1)
        {
            isForceUpdate = true;
        }


        if (issucces == true)
        {
            if (betaVersion == 1)
            {
                // Unused assets are released before the active scene is unloaded and the beta
                // scene replaces it.
                Resources.UnloadUnusedAssets();
                SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
                SceneManager.LoadScene("2-3- FirstWords");
                return;
            }

            if (forceUpdat == 1)
            {
                GoForceUpdate(versionLink);
            }
            else
            {
                isForceUpdate = false;
                if (hasExist == false)
                {
                    ResetAllUI();
                    RootPanel.SetActive(true);
                    BackToRoot();
                    return;
                }
                else
                {
                    // An active value of 1 sets isBan and opens goBanUser, while any other value
                    // continues to the payment checks.
                    if (active == 1)
                    {
                        isBan = true;
                        goBanUser();
                        return;
                    }
                    else
                    {
                        isBan = false;
                        if (payment == 1)
                        {
                            isPayment = true;
                            // When a video link is present, the video player takes over, and
                            // neither LoadSceen nor the notice is started from this method.
                            if (!string.IsNullOrEmpty(videoLink))
                            {
                                videoStream.LoadVideo(videoLink, true);
                                return;
                            }
                            // When hasPaymentUserData holds the text "false", the notice is
                            // skipped and the game goes straight to the home scene. Any other
                            // value, empty included, goes through ShowSpecialData(true), which
                            // falls back to LoadSceen when its layout string is empty or unusable.
                            if (hasPaymentUserData == "false")
                            {
                                StartCoroutine(LoadSceen());
                            }
                            else
                            {
                                ShowSpecialData(true);
                            }
                        }
                        else
                        {
                            isPayment = false;
                            if (!isPayment & hasExist)
                            {
                                if (notHasPaymentUserData != "false")
                                {
                                    ShowSpecialData(false);
                                }

                                logoutBtn.SetActive(true);

                                RootPanel.SetActive(true);
                                popup.popupobj.SetActive(true);
                                popup.ResetPopup();
                                popup.uiElement[0].SetActive(true);
                                popup.uiElementText[0].text = "بزن بریم";
                                popup.uiElement[0].GetComponent<Button>().onClick.RemoveAllListeners();
                                popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    GoPayment(clietId);
                                });

                                popup.countentText.text = paymentcontent;
                                phonnumberObj.SetActive(false);
                                selectModeObj.SetActive(false);
                                HeaderText.text = "پرداخت";
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // A failed check resets the screen and leaves only a popup whose single button quits
            // the app.
            ResetAllUI();
            popup.popupobj.SetActive(true);
            RootPanel.SetActive(true);
            RootPanel.SetActive(true);
            popup.popupobj.SetActive(true);
            popup.ResetPopup();
            popup.uiElement[0].SetActive(true);
            popup.uiElementText[0].text = "باشه";
            popup.uiElement[0].GetComponent<Button>().onClick.RemoveAllListeners();
            popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.Quit();
            });
            popup.countentText.text = msg[0];
            HeaderText.text = "نسخه نا معتبر";
        }
    }
    /// <summary>
    /// Callback for login; both outcomes hide the loader and re-enable Enter. On success it saves
    /// the full number with the token when one is returned. It then bans the user on active 1,
    /// enters the game or the paid notice on payment 1, or otherwise opens the payment popup. On
    /// failure it logs the status, plays the error sound and shows msg[0].
    /// </summary>
    public void LoginWithNumber(bool issuces, string[] msg, int statusCod, int clientId, string token, int payment, int active)
    {
        loadingObj.SetActive(false);
        EnterBtn.GetComponent<Button>().interactable = true;
        if (issuces)
        {
            // A null token leaves phoneNumber in its typed form, and nothing is saved.
            if (token != null)
            {
                if (cnSelectedText.text == "Iran")
                {
                    phoneNumber = "0" + phoneNumber;
                }
                else
                {
                    phoneNumber = cmPrifixCountryCod.text.Remove(0, 2) + phoneNumber;
                }
                savedata.SavePhoneNumber(phoneNumber, token);
            }
            if (active == 1)
            {
                isBan = true;
                goBanUser();
            }
            else
            {
                isBan = false;
                if (payment == 1)
                {
                    if (hasPaymentUserData == "false")
                    {
                        StartCoroutine(LoadSceen());
                    }
                    else
                    {
                        ShowSpecialData(true);
                    }
                    isPayment = true;
                }
                else
                {
                    if (notHasPaymentUserData != "false")
                    {
                        ShowSpecialData(false);
                    }
                    isPayment = false;
                    RootPanel.SetActive(true);
                    phonnumberObj.SetActive(false);
                    selectModeObj.SetActive(false);
                    logoutBtn.SetActive(true);
                    popup.popupobj.SetActive(true);
                    popup.ResetPopup();
                    popup.uiElement[0].SetActive(true);
                    popup.uiElementText[0].text = "بزن بریم";
                    popup.uiElement[0].GetComponent<Button>().onClick.RemoveAllListeners();
                    popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GoPayment(clientId);
                    });

                    popup.countentText.text = paymentcontent;
                    phonnumberObj.SetActive(false);
                    selectModeObj.SetActive(false);
                    HeaderText.text = "پرداخت";
                }


            }
        }
        else
        {
            Debug.Log(statusCod);
            tostObj.SetActive(true);
            audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
            tostBtnObj.SetActive(true);
            tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
            ErrorDialog.text = msg[0];
        }
    }

    /// <summary>
    /// Shows a blocking popup whose only button quits the app. bancontent replaces the built-in
    /// text when it is not empty.
    /// </summary>
    public void goBanUser()
    {
        ResetAllUI();
        RootPanel.SetActive(true);
        popup.popupobj.SetActive(true);
        popup.ResetPopup();
        popup.uiElement[0].SetActive(true);
        popup.uiElementText[0].text = "خروج";
        popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.Quit();
        });
        popup.titleText.text = " مشکلی پیش اومده!";
        if (!string.IsNullOrEmpty(bancontent))
        {
            popup.countentText.text = bancontent;
        }
        else
        {
            popup.countentText.text = "حساب کاربری شما بسته شده است لطفا با بخش پشتیبانی تماس بگیرید";
        }
    }

    /// <summary>
    /// Shows the update popup, whose button opens Link and then quits the app. forcecontent
    /// replaces the built-in text when it is not empty.
    /// </summary>
    public void GoForceUpdate(string Link)
    {
        ResetAllUI();
        RootPanel.SetActive(true);
        popup.popupobj.SetActive(true);
        popup.ResetPopup();
        popup.titleText.text = "یه خبر خوب !";
        if (!string.IsNullOrEmpty(forcecontent))
        {
            popup.countentText.text = forcecontent;
        }
        else
        {
            popup.countentText.text = "نسخه جدیدی از پاپیا اومده!";
        }

        popup.uiElement[0].SetActive(true);
        popup.uiElementText[0].text = "بزن بریم";
        popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL(Link);
            Application.Quit();
        });
    }

    /// <summary>
    /// When the app regains focus while isgoPayment is set, the saved number is reloaded once and
    /// the flag is cleared, so later focus changes do nothing.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isgoPayment)
            {
                savedata.LoadPhoneNumber();
                isgoPayment = false;
            }
        }
    }

    /// <summary>
    /// Opens the payment page for the given client id after a connection check. Without a
    /// connection, Noconnection hides the payment popup and offers a retry through the "Pay" route.
    /// </summary>
    public void GoPayment(int ID)
    {
        StartCoroutine(checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                StartCoroutine(restClient.OpenPaymentPage(ID, 0));
            }
            else
            {
                Noconnection("Pay", popup.popupobj);
            }
        }));
    }

    /// <summary>
    /// Shows the connection-error popup and wires its button to retry. The name picks the English
    /// texts for "Beta" and the default texts otherwise. After a successful retry, the flags choose
    /// the route first: login or register mode go to GoLoginRegister, and forget mode reruns
    /// SelectForgetMode. With no mode flag set, "Pay" rebuilds the payment popup, and any other
    /// name reloads the saved number. A failed retry hides the loader and leaves the popup open.
    /// </summary>
    public void Noconnection(string name, GameObject obj)
    {
        loadingObj.SetActive(false);
        RootPanel.SetActive(true);

        if (obj != null)
        {
            obj.SetActive(false);
        }

        // ResetAllUI hides the popup, so the popup is shown again below, after the reset.
        ResetAllUI();
        popup.ResetPopup();


        if (name == "Beta")
        {
            popup.titleText.text = "Connection Error";
        }
        else
        {
            popup.titleText.text = "خطای اتصال";
        }
        popup.popupobj.SetActive(true);
        popup.uiElement[0].SetActive(true);

        if (name == "Beta")
        {
            popup.uiElementText[0].text = "Try Again";
            popup.internetconnectionobj.GetComponent<Text>().text = "Could not connect to server, please check your internet connection.";
        }
        else
        {
            popup.uiElementText[0].text = "تلاش مجدد";
            popup.internetconnectionobj.GetComponent<Text>().text = "ارتباط با سرور برقرار نشد، لطفا اتصال اينترنت خود را بررسي کنيد.";

        }

        popup.internetconnectionobj.SetActive(true);
        popup.uiElement[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            loadingObj.SetActive(true);
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                loadingObj.SetActive(false);
                if (isConnected)
                {
                    popup.popupobj.SetActive(false);
                    if (isLogin)
                    {
                        GoLoginRegister();
                    }
                    else
                    {
                        if (isRegister)
                        {
                            GoLoginRegister();
                            return;
                        }
                        else
                        {
                            if (isForget)
                            {
                                HeaderText.text = "بازیابی رمز عبور";
                                ResetAllUI();
                                SelectForgetMode();
                                return;
                            }
                            else
                            {
                                if (name == "first")
                                {
                                    RootPanel.SetActive(false);
                                }
                                if (name == "Pay")
                                {
                                    RootPanel.SetActive(true);
                                    phonnumberObj.SetActive(false);
                                    selectModeObj.SetActive(false);
                                    popup.popupobj.SetActive(true);
                                    popup.ResetPopup();
                                    popup.uiElement[0].SetActive(true);
                                    popup.uiElementText[0].text = "بزن بریم";
                                    if (!string.IsNullOrEmpty(forcecontent))
                                    {
                                        popup.countentText.text = forcecontent;
                                    }
                                    else
                                    {
                                        popup.countentText.text = "اعتبار حساب کاربري شما به پايان رسيده است. لطفا براي تمديد آن به صفحه ي خريد مراجعه کنيد.";
                                    }
                                    phonnumberObj.SetActive(false);
                                    selectModeObj.SetActive(false);
                                    HeaderText.text = "پرداخت";
                                    return;
                                }
                                if (name == "Beta")
                                {
                                    RootPanel.SetActive(false);
                                }
                                // Every route not handled above ends here. That includes "first"
                                // and "Beta", which hide the root panel first, and names such as
                                // "Login" or "Try" when no mode flag is set.
                                savedata.LoadPhoneNumber();
                            }
                        }
                    }
                }
            }));
        });
    }

    /// <summary>
    /// Enters register mode at the phone step. Enter runs OnclickEnterBtn, which requests a
    /// registration code because isRegister is set, and the phone handle opens the country list.
    /// </summary>
    public void GoRegister()
    {
        ResetAllUI();
        EnterBtn.GetComponent<Button>().interactable = true;
        phonnumberObj.SetActive(true);
        HeaderText.text = "ثبت نام";
        isLogin = false;
        isRegister = true;
        isForget = false;
        paswordBoxObj.SetActive(false);
        EnterBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        EnterBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnclickEnterBtn();
        });
        PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PhonHandleBtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            StartCoroutine(countryshowAll());
            OkKey();
            cnListView.SetActive(true);
        });
    }

    /// <summary>
    /// Enters login mode with both the phone and PIN boxes shown. Enter runs the same phone checks
    /// as OnclickEnterBtn, then requires a four-digit PIN and calls LogIn, whose answer reaches
    /// LoginWithNumber. SetKeyBoardBox does nothing here because isLogin is already set.
    /// </summary>
    public void GoLogin()
    {
        RootPanel.SetActive(true);
        ResetAllUI();
        EnterBtn.GetComponent<Button>().interactable = true;
        paswordBoxObj.SetActive(true);
        phoneBox.GetComponent<Button>().interactable = true;
        phonnumberObj.SetActive(true);
        HeaderText.text = "ورود";
        EnterBtn.transform.GetChild(0).GetComponent<Text>().text = "ورود";
        isLogin = true;
        isRegister = false;
        isForget = false;
        forgetPasObj.SetActive(true);
        paswordBoxObj.SetActive(true);
        SetKeyBoardBox();
        EnterBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        EnterBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }

            if (cnSelectedText.text == "Iran" && phoneNumber[0] != '9')
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }

            if (isLimitedDigit)
            {
                if (phoneNumber.Length < cmLimitedDigit)
                {
                    tostObj.SetActive(true);
                    tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                    tostBtnObj.SetActive(true);
                    ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                    audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                    return;
                }
            }

            if (paswordStr.Length < 4)
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos3;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "پسورد باید حداقل چهار کاراکتر باشد";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }
            EnterBtn.GetComponent<Button>().interactable = false;

            loadingObj.SetActive(true);
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    StartCoroutine(restClient.LogIn(phoneNumber, paswordStr, os, cv, osv, deviceModl, firebaseToken, 1, cmPrifixCountryCod.text, cnSelectedText.text));

                }
                else
                {
                    Noconnection("Login", phonnumberObj);
                    EnterBtn.GetComponent<Button>().interactable = true;
                }
            }));

            PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(countryshowAll());
                cnListView.SetActive(true);
                OkKey();

            });

        });
        PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PhonHandleBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            OkKey();
            cnListView.SetActive(true);
            StartCoroutine(countryshowAll());
        });
    }

    /// <summary>
    /// Shows the server-down state. Beta builds get only the cleared popup; other builds also get
    /// the server-down page and its texts.
    /// </summary>
    public void ShowServerDown(bool isBetaVersion)
    {
        loadingObj.SetActive(false);
        selectModeObj.SetActive(false);
        RootPanel.SetActive(true);
        ResetAllUI();
        popup.ResetPopup();

        popup.popupobj.SetActive(true);
        if (!isBetaVersion)
        {
            serverdownPage.SetActive(true);
            HeaderText.text = "خطاي اتصال به شبکه";
            popup.countentText.text = "در حال حاضر شبکه در دسترس نمی باشد از صبر و شکیبایی شما سپاسگذاریم ";
        }
    }

    /// <summary>
    /// Leaves the server-down page and asks SavingData to load the saved number again.
    /// </summary>
    public void OnclickServerDownBtn()

    {
        serverdownPage.SetActive(false);
        RootPanel.SetActive(false);
        savedata.LoadPhoneNumber();
    }

    /// <summary>
    /// Opens an external social profile in the browser.
    /// </summary>
    public void OncClickInstagram()
    {
        Application.OpenURL("http://instagram.com/sampleplayroom");
    }

    /// <summary>
    /// Opens an external support channel in the browser.
    /// </summary>
    public void OncClickTelegram()
    {
        Application.OpenURL("http://telegram.me/sampleplayroomhelp");
    }

    /// <summary>
    /// Returns every panel and field to the empty phone-step look: keypad, popup, toast, PIN, code
    /// and forget controls hidden, all fields cleared, the Enter label reset and the handle
    /// listeners removed. It sets isPhoneNumber but leaves isToken, isPaword and the mode flags as
    /// they are. It does not touch EnterBtn's listeners, so callers set those afterwards.
    /// </summary>
    public void ResetAllUI()
    {
        infoRootObj.SetActive(false);
        infotext.text = null;
        Keyboard.SetActive(false);
        phonnumberObj.SetActive(false);
        popup.popupobj.SetActive(false);
        selectModeObj.SetActive(false);
        ErrorDialog.text = "";
        tostObj.SetActive(false);
        tostBtnObj.SetActive(false);
        EnterBtn.transform.GetChild(0).GetComponent<Text>().text = "ارسال";
        forgetPasObj.SetActive(false);
        paswordBoxObj.SetActive(false);
        PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        CodHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        CodHandleBtn.SetActive(false);
        forgetPasObj.SetActive(false);
        phoneBox.GetComponent<Button>().interactable = true;
        isPhoneNumber = true;
        tokenBox.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            tokenText[i].text = "-";
        }
        phoneNumberText.text = "";
        phoneNumber = "";
        paswordStr = "";
        tokenVlue = "";
        paswordText.text = "";
        // Dims all four PIN indicators to alpha 0.43, the unfilled look that GetNumber and
        // DeleteKey also use.
        for (int i = 0; i < 4; i++)
        {
            paswordStares[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.43f);
        }
        logoutBtn.SetActive(false);
        LogoutObj.SetActive(false);
        paswordText.text = "";
    }

    /// <summary>
    /// Hides the country list, resets the screen and reopens the phone-entry root through
    /// GoLoginRegister.
    /// </summary>
    public void BackToRoot()
    {
        cnListView.SetActive(false);
        HeaderText.text = "پاپیتای فارسی";
        ResetAllUI();
        GoLoginRegister();
    }

    /// <summary>
    /// Starts LoadSceen from a method with no return value, so a UI event can call it.
    /// </summary>
    public void LoadSceenFunc()
    {
        StartCoroutine(LoadSceen());
    }

    /// <summary>
    /// Plays the transition and loads "1- Home". It stops dialogue and music, triggers every
    /// animator, plays the music and a random splash clip, hides the root panel and passes a
    /// non-empty number to GameManager. It then waits exactly the clip's length before logging the
    /// analytics event and switching scenes. The integer Range excludes its upper bound, so with
    /// two clips the index is 0 or 1. A failing analytics call is logged and does not stop the
    /// scene change.
    /// </summary>
    public IEnumerator LoadSceen()
    {
        int clipIndex = UnityEngine.Random.Range(0, SplashDialogClip.Length);
        audiomanager.DialogueSource().clip = null;
        audiomanager.MusicAudioSource().clip = null;
        audiomanager.DialogueSource().Stop();
        audiomanager.MusicAudioSource().Stop();
        foreach (Animator animator in animators)
        {
            animator.SetTrigger("Move");
        }
        audiomanager.MusicAudioSource().PlayOneShot(musicClip);
        audiomanager.DialogueSource().PlayOneShot(SplashDialogClip[clipIndex]);
        float dialogueLength = SplashDialogClip[clipIndex].length;
        RootPanel.SetActive(false);
        if (!string.IsNullOrEmpty(phoneNumber))
        {
            GameManager.Instance.phonnumber = phoneNumber;
        }
        yield return new WaitForSeconds(dialogueLength);
        try
        {
            FireBaseData.Instance.AnalyticsLogin();
        }
        catch (Exception)
        {
            Debug.Log("Error FireBase");
        }
        Resources.UnloadUnusedAssets();
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("1- Home");
    }

    /// <summary>
    /// Returns the device id stored under "ID" in PlayerPrefs, creating it on the first call. A new
    /// GUID is built on every call but saved only when the key is missing. If GUID creation throws,
    /// a fallback id joins the system language, the device model and three hex numbers (whole
    /// seconds since a fixed start time, Time.time in millionths of a second, and a random value
    /// below 1000000000), with spaces turned into dashes. OnclickLogOut's PlayerPrefs.DeleteAll
    /// removes the key, so the next call creates a new id.
    /// </summary>
    public string GetUniqueID()
    {
        string key = "ID";
        string id;
        try
        {
            id = Guid.NewGuid().ToString();
        }
        catch (Exception)
        {
            System.Random r = new System.Random();
            DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
            id = UnityEngine.Application.systemLanguage
                           + "-" + UnityEngine.SystemInfo.deviceModel
                           + "-" + string.Format("{0:X}", Convert.ToInt32(timestamp))
                           + "-" + string.Format("{0:X}", Convert.ToInt32(Time.time * 1000000))
                           + "-" + string.Format("{0:X}", r.Next(1000000000));
            id = id.Replace(' ', '-');
        }

        if (PlayerPrefs.HasKey(key))
            id = PlayerPrefs.GetString(key);
        else
        {
            PlayerPrefs.SetString(key, id);
            PlayerPrefs.Save();
        }
        return id;
    }
    /// <summary>
    /// Closes the info panel.
    /// </summary>
    public void OnclickOkInfo()
    {
        infoRootObj.SetActive(false);
    }

    /// <summary>
    /// Shows the special notice panel. The layout string must split into at least ten numbers:
    /// background size and position, text size and position, and button position. Any part equal to
    /// 1.1 marks the layout unusable. For paying users, an empty or unusable layout hides the panel
    /// and loads the home scene, and the button hides the panel, loads the scene and stores the
    /// text under "pData". For other users, the button only hides the panel. The text comes from
    /// hasPaymentUserData or notHasPaymentUserData.
    /// </summary>
    public void ShowSpecialData(bool hasPayment)
    {
        specialDataroot.SetActive(true);
        if (hasPayment == true)
        {
            if (!string.IsNullOrEmpty(sizeInfoPaym))
            {
                bool isNotCorrupt = true;
                var data = DeserializeSizeSpecial(sizeInfoPaym);
                // A real 1.1 in the string also counts as a parse failure, because
                // DeserializeSizeSpecial uses that value to mark failed parts.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] == 1.1f)
                    {
                        isNotCorrupt = false;
                    }
                }

                if (isNotCorrupt)
                {
                    // For example, the layout "800,400,0,0,700,300,0,20,0,-150" makes the
                    // background 800 by 400 at (0,0), makes the text 700 by 300 at (0,20), and
                    // places the button at (0,-150).
                    specialBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(data[0], data[1]);
                    specialBackground.GetComponent<RectTransform>().anchoredPosition = new Vector2(data[2], data[3]);
                    specialText.GetComponent<RectTransform>().sizeDelta = new Vector2(data[4], data[5]);
                    specialText.GetComponent<RectTransform>().anchoredPosition = new Vector2(data[6], data[7]);
                    specialbtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(data[8], data[9]);
                }
                else
                {
                    specialDataroot.SetActive(false);
                    StartCoroutine(LoadSceen());
                }
            }
            else
            {
                specialDataroot.SetActive(false);
                StartCoroutine(LoadSceen());
            }
            // Runs after the layout branch, so the root panel is hidden whether the notice shows
            // or LoadSceen has started.
            RootPanel.SetActive(false);
            specialbtn.GetComponent<Button>().onClick.RemoveAllListeners();
            specialbtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                specialDataroot.SetActive(false);
                StartCoroutine(LoadSceen());
                // Stores the notice text itself, so the same notice is known after a restart.
                PlayerPrefs.SetString("pData", hasPaymentUserData);
            });
            specialText.GetComponent<Text>().text = hasPaymentUserData;
        }
        else
        {
            if (!string.IsNullOrEmpty(sizeInfoNOtPaym))
            {
                bool isNotCorrupt = true;
                var data = DeserializeSizeSpecial(sizeInfoNOtPaym);
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] == 1.1f)
                    {
                        isNotCorrupt = false;
                    }
                }

                if (isNotCorrupt)
                {
                    specialBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(data[0], data[1]);
                    specialBackground.GetComponent<RectTransform>().anchoredPosition = new Vector2(data[2], data[3]);
                    specialText.GetComponent<RectTransform>().sizeDelta = new Vector2(data[4], data[5]);
                    specialText.GetComponent<RectTransform>().anchoredPosition = new Vector2(data[6], data[7]);
                    specialbtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(data[8], data[9]);
                }
                else
                {
                    specialDataroot.SetActive(false);
                }
            }
            else
            {
                specialDataroot.SetActive(false);
            }
            specialbtn.GetComponent<Button>().onClick.RemoveAllListeners();
            specialbtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                specialDataroot.SetActive(false);
            });
            specialText.GetComponent<Text>().text = notHasPaymentUserData;
        }
    }

    /// <summary>
    /// Splits on commas and parses each part as an invariant-culture number; a part that fails
    /// becomes 1.1. Example: "100,x" becomes [100, 1.1].
    /// </summary>
    public float[] DeserializeSizeSpecial(string str)
    {
        // An empty input still yields one part, "", which fails to parse and becomes 1.1.
        string[] stringsdata = str.Split(',');
        float[] floatdata = new float[stringsdata.Length];
        for (int i = 0; i < stringsdata.Length; i++)
        {
            if (!float.TryParse(stringsdata[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatdata[i]))
            {
                floatdata[i] = 1.1f;
            }
        }

        return floatdata;
    }
    /// <summary>
    /// Index 0 opens the logout confirmation and 1 closes it. Any other value confirms the logout:
    /// it wipes all PlayerPrefs, including the saved unlock value and the device id, returns to the
    /// root and shows a toast.
    /// </summary>
    public void OnclickLogOut(int index)
    {
        if (index == 0)
        {
            audiomanager.SFXAudioSource().PlayOneShot(logoutPopClip);
            LogoutObj.SetActive(true);
        }
        else
        {
            LogoutObj.SetActive(false);
            if (index == 1)
            {
                audiomanager.SFXAudioSource().PlayOneShot(noButtonClip);
                return;
            }
            else
            {
                audiomanager.SFXAudioSource().PlayOneShot(yesClip);
                PlayerPrefs.DeleteAll();
                ResetAllUI();
                BackToRoot();
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos2;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "شما با موفقیت از حساب کاربری خود خارج شدید";
            }
        }
    }

    /// <summary>
    /// Applies country i from the Country tables: flag, "+ " prefix, name and digit limit. A limit
    /// of 0 means no fixed length and restores the cap of 11. A number already longer than the new
    /// limit keeps its first cmLimitedDigit digits; for example, 11 digits with a limit of 10 lose
    /// the last digit.
    /// </summary>
    public void SelectCountry(int i)
    {
        cnImg.GetComponent<Image>().sprite = country.flagCountries[i];
        cnSelectedImg.GetComponent<Image>().sprite = country.flagCountries[i];
        // The prefix text is "+ " followed by the code; the number-building code drops the "+ ".
        cmPrifixCountryCod.text = "+ " + country.phoneCountry[i];
        cnSelectedText.text = country.countries[i];

        if (country.phoneCountryDigites[i] != 0)
        {
            cmLimitedDigit = country.phoneCountryDigites[i];
            isLimitedDigit = true;
        }
        else
        {
            isLimitedDigit = false;
            cmLimitedDigit = 11;
        }

        if (cmLimitedDigit < phoneNumber.Length)
        {
            string cutNumber = null;
            for (int digit = 0; digit < cmLimitedDigit; digit++)
            {
                cutNumber = cutNumber + phoneNumber[digit];
            }
            phoneNumber = cutNumber;
            phoneNumberText.text = cutNumber;
        }
        cnListView.SetActive(false);
    }

    /// <summary>
    /// Closes the country list. It recovers the box index from the scroll position by inverting
    /// CountryActive: a y of -4387 gives (-4387 + 6463) / 692 = 3. All boxes except that one and
    /// its two neighbours are hidden, the animator starts, and CountryFade closes the list 0.2
    /// seconds later.
    /// </summary>
    public void OnclickBackCountry()
    {
        StartCoroutine(CountryFade());
        int active = ((int)content.GetComponent<RectTransform>().anchoredPosition.y + 6463) / 692;
        for (int i = 0; i < 20; i++)
        {
            if (i != active && i != active + 1 && i != active - 1)
            {
                country.countryBoxUi[i].SetActive(false);
            }
        }
        countryAnime.SetBool("Start", true);
    }

    /// <summary>
    /// Deactivates the list 0.2 seconds after OnclickBackCountry starts the animator.
    /// </summary>
    IEnumerator CountryFade()
    {
        yield return new WaitForSeconds(0.2f);
        cnListView.SetActive(false);
    }

    /// <summary>
    /// Reactivates all 20 country boxes one second after the list opens. Until then, only the boxes
    /// left active earlier are shown.
    /// </summary>
    IEnumerator countryshowAll()
    {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < 20; i++)
        {
            country.countryBoxUi[i].SetActive(true);
        }
    }

    /// <summary>
    /// Scrolls the list so that y = -6463 + index * 692 (index 3 gives -4387). It then shows only
    /// the box holding the selected country and that box's neighbours. Countries are grouped ten
    /// per box, so country 57 shows boxes 4, 5 and 6. Box 0 has no lower neighbour and box 19 no
    /// upper one.
    /// </summary>
    public void CountryActive(int index)
    {
        for (int i = 0; i < 20; i++)
        {
            country.countryBoxUi[i].SetActive(false);
        }
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(content.GetComponent<RectTransform>().anchoredPosition.x, -6463f + (index * 692f));
        country.countryBoxUi[country.countryIndex(cnSelectedText.text) / 10].SetActive(true);
        if (country.countryIndex(cnSelectedText.text) / 10 != 0)
        {
            country.countryBoxUi[country.countryIndex(cnSelectedText.text) / 10 - 1].SetActive(true);
        }

        if (country.countryIndex(cnSelectedText.text) / 10 != 19)
        {
            country.countryBoxUi[country.countryIndex(cnSelectedText.text) / 10 + 1].SetActive(true);
        }
    }

    /// <summary>
    /// Plays the general button click sound.
    /// </summary>
    public void UiButton()
    {
        audiomanager.SFXAudioSource().PlayOneShot(buttonClip);
    }

    /// <summary>
    /// Plays the back-button sound.
    /// </summary>
    public void UiBackClip()
    {
        audiomanager.SFXAudioSource().PlayOneShot(BackButtonClip);
    }

    /// <summary>
    /// The default entry screen. It resets the screen, hides the root back button, shows the phone
    /// step with phoneNumberInfo or the built-in hint, and clears every mode flag. Enter validates
    /// the number and calls RequestingCode. SendToken then moves on to the code step, or on status
    /// 3 to login mode. Because no mode flag is set, ReciveVerificationCod later marks the flow as
    /// registration, so a code entered from here leads on to Register.
    /// </summary>
    public void GoLoginRegister()
    {
        RootPanel.SetActive(true);
        ResetAllUI();
        backRootBtn.SetActive(false);
        EnterBtn.GetComponent<Button>().interactable = true;
        phoneBox.GetComponent<Button>().interactable = true;
        phonnumberObj.SetActive(true);
        HeaderText.text = "پاپیتای فارسی";
        if (!string.IsNullOrEmpty(phoneNumberInfo))
        {
            infotext.text = phoneNumberInfo;
        }
        else
        {
            infotext.text = "- این شماره تلفن صرفا برای پشتیبانی و برای ورود کاربرد دارد و هیچگونه استفاده دیگری ندارد. از حسن اعتماد شما ممنونیم.";
        }
        infotext.GetComponent<RectTransform>().anchoredPosition = new Vector2(-34f, -78f);
        isLogin = false;
        isRegister = false;
        isForget = false;
        isPhoneNumber = true;
        isPaword = false;
        isToken = false;
        SetKeyBoardBox();
        EnterBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        EnterBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                tostObj.SetActive(true);
                tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                tostBtnObj.SetActive(true);
                ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                return;
            }

            if (cnSelectedText.text == "Iran")
            {
                if (phoneNumber[0] != '9')
                {
                    tostObj.SetActive(true);
                    tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                    tostBtnObj.SetActive(true);
                    ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                    audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                    return;
                }
            }

            if (isLimitedDigit)
            {
                if (phoneNumber.Length < cmLimitedDigit)
                {
                    tostObj.SetActive(true);
                    tostObj.GetComponent<RectTransform>().anchoredPosition = totstpos1;
                    tostBtnObj.SetActive(true);
                    ErrorDialog.text = "شماره موبایل خود را صحیح وارد کنید";
                    audiomanager.SFXAudioSource().PlayOneShot(errorClipe);
                    return;
                }
            }
            loadingObj.SetActive(true);
            EnterBtn.GetComponent<Button>().interactable = false;
            StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    StartCoroutine(restClient.RequestingCode(phoneNumber, 1, cmPrifixCountryCod.text, cnSelectedText.text));
                }
                else
                {
                    Noconnection("Register", phonnumberObj);
                    EnterBtn.GetComponent<Button>().interactable = true;
                }
            }));
            // Once a request starts, the phone handle is cleared, and it cannot open the country
            // list until another method rebinds it.
            PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        });

        PhonHandleBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        PhonHandleBtn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            OkKey();
            cnListView.SetActive(true);
            StartCoroutine(countryshowAll());
        });
    }
}
