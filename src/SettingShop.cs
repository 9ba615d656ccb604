/*
 * Builds the subscription shop from GameManager's term data. Awake copies the open flags, and
 * Start, running after it, copies prices, texts, payment links and remaining days. For each term
 * it then shows the day count or a lock icon and wires the term's button according to
 * GetstateShop. Buttons in the Buy or Extension state open the InAppPayment panel, disable every
 * 2D collider and point the pay button at that term's payment link. OnClickShop and
 * OnClickCloseShop open and close the shop, toggling WordMove and all scene colliders.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using AlvoDex.Game;
using AlvoDex.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;


public class SettingShop : MonoBehaviour
{

    public bool isServerDevelop;
    public WordMove wordmove;
    #region server
    string url1 = "http://203.0.113.10/~app/api/";
    string url2 = "http://203.0.113.11/~app/api/";
    string url3 = "http://203.0.113.12/~app/api/";
    string url4 = "http://203.0.113.13/~app/api/";
    /// <summary>
    /// Start replaces the four server addresses with this one when the develop flag is set.
    /// </summary>
    string urlDevelop = "http://203.0.113.20/~app/api/";
    string os ;
    string cv ;
    string osv ;
    string deviceModel ;
    string uuid;
    string firebaseToken;

    #endregion
    void Awake()
    {
        // Copied element by element so later changes to this array do not touch GameManager's.
        isTermsOpen = new bool[GameManager.Instance.isTermsOpen.Length];
        for (int i = 0; i < isTermsOpen.Length; i++)
        {
            isTermsOpen[i] = GameManager.Instance.isTermsOpen[i];

        }
    }
    

    void Start()
    {
        // Overrides any value set in the inspector.
        isServerDevelop = GameManager.Instance.isServerDevelop;
        nowTime = GameManager.Instance.nowTime;
        pay = GetComponent<InAppPayment>();
        if (isServerDevelop)
        {
            url1 = urlDevelop;
            url2 = urlDevelop;
            url3 = urlDevelop;
            url4 = urlDevelop;
        }
        // Always the text "Android", whatever platform the game runs on.
        os= RuntimePlatform.Android.ToString();
        firebaseToken= GameManager.Instance.firebaseToken;
        cv =Application.version;
        osv = SystemInfo.operatingSystem;
        deviceModel = SystemInfo.deviceModel;
        // Each stored value is read only if its key exists; otherwise the field keeps its existing
        // value.
        if (PlayerPrefs.HasKey("ph"))
        {
            phonnumber = PlayerPrefs.GetString("ph");
        }
        if (PlayerPrefs.HasKey("to"))
        {

            token = PlayerPrefs.GetString("to");
        }
        if (PlayerPrefs.HasKey("UUID"))
        {
            uuid = PlayerPrefs.GetString("UUID");
        }
        priseTermes = new string[GameManager.Instance.isTermsOpen.Length];
        contentTermes = new string[GameManager.Instance.isTermsOpen.Length];
        giftTermes = new string[GameManager.Instance.isTermsOpen.Length];
        paymentLink = new string[GameManager.Instance.isTermsOpen.Length];
        remindDays = new int[GameManager.Instance.remindDays.Length];
        // The loop runs over isTermsOpen from Awake, so every GameManager term array and the
        // shopRemindText, lockIcon, termsButton and shopIcon arrays need at least that many
        // entries.
        for (int i = 0; i < isTermsOpen.Length; i++)
        {

            contentTermes[i] = GameManager.Instance.contentTermes[i];
            giftTermes[i] = GameManager.Instance.openAnotherTermes[i];
            priseTermes[i] = GameManager.Instance.priseTermes[i];
            paymentLink[i]= GameManager.Instance.paymentLink[i];
            remindDays[i] = GameManager.Instance.remindDays[i];
            shopRemindText[i].text = remindDays[i].ToString();
            shopRemindText[i].gameObject.SetActive(true);
            lockIcon[i].SetActive(false);
            // With minimumDaysForExtension 3, a count of 0 hides the number and shows the lock, 2
            // paints it Endingcolor and 5 paints it normalColor. The number's first child must
            // carry a Text.
            if ((remindDays[i] <= minimumDaysForExtension))
            {
                if (remindDays[i] == 0)
                {
                    shopRemindText[i].gameObject.SetActive(false);
                    lockIcon[i].SetActive(true);
                }
                else { 

                shopRemindText[i].color = Endingcolor;
                shopRemindText[i].transform.GetChild(0).GetComponent<Text>().color = Endingcolor;
                }
            }
            else
            {
                shopRemindText[i].color = normalColor;
                shopRemindText[i].transform.GetChild(0).GetComponent<Text>().color = normalColor;
            }
            // Clearing first leaves each button with only the listener added below.
            termsButton[i].GetComponent<Button>().onClick.RemoveAllListeners();
            // A for loop shares one variable across iterations, so the lambdas capture this copy
            // to keep each term's own index.
            int j = i;
            if (GetstateShop(i) == termsstate.Buy)
            {
                shopIcon[i].GetComponent<Image>().sprite = buy_icon;
                // Reads prices and links from pay's own arrays at index j, not from this
                // component's copies.
                termsButton[i].GetComponent<Button>().onClick.AddListener(delegate
                {
                    pay.OnclickPlayNoPayment(pay.priseTermes[j], pay.contentTermes[j], pay.giftTermes[j]);
                    pay.rootShop.SetActive(true);
                    pay.rootShop.GetComponent<Image>().enabled = false;
                    SettingScript.Instance.isShopOn = true;
                    pay.colliders.Clear();
                    // Every active 2D collider is collected and disabled so clicks cannot reach
                    // the scene behind the panel.
                    pay.colliders.AddRange(FindObjectsOfType<Collider2D>());
                    foreach (Collider2D item in pay.colliders)
                    {
                        item.enabled = false;
                    }
                    FindObjectOfType<WordMove>().isSetingUp = true;
                    pay.PayButton.GetComponent<Button>().onClick.RemoveAllListeners();

                    // The pay button is rewired on every open so it always opens this term's link.
                    pay.PayButton.GetComponent<Button>().onClick.AddListener(
                        delegate
                        {
                            Application.OpenURL(pay.paymentLink[j]);
                            pay.isgoPayment = true;

                        });
                    ;
                });
            }
            else if (GetstateShop(i) == termsstate.Extension)
            {
                shopIcon[i].GetComponent<Image>().sprite = plus_icon;
                // Same steps as the Buy branch; only the icon differs.
                termsButton[i].GetComponent<Button>().onClick.AddListener(delegate
                {
                    pay.OnclickPlayNoPayment(pay.priseTermes[j], pay.contentTermes[j], pay.giftTermes[j]);
                    pay.rootShop.SetActive(true);
                    pay.rootShop.GetComponent<Image>().enabled = false;
                    SettingScript.Instance.isShopOn = true;
                    pay.colliders.Clear();
                    pay.colliders.AddRange(FindObjectsOfType<Collider2D>());
                    foreach (Collider2D item in pay.colliders)
                    {
                        item.enabled = false;
                    }
                    FindObjectOfType<WordMove>().isSetingUp = true;
                    pay.PayButton.GetComponent<Button>().onClick.RemoveAllListeners();

                    pay.PayButton.GetComponent<Button>().onClick.AddListener(
                        delegate
                        {
                            Application.OpenURL(pay.paymentLink[j]);
                            pay.isgoPayment = true;

                        });
                    ;
                });
            }
            else
            {
                // No listener is added, so the button does nothing in this state.
                shopIcon[i].GetComponent<Image>().sprite = plus_icon_disable;

            }
        }

    }
    public Color normalColor;
    public Color Endingcolor;
    

    /// <summary>
    /// Zero remaining days means Buy; otherwise isAlowToExtension alone chooses Extension or
    /// NoAllow, and minimumDaysForExtension plays no part.
    /// </summary>
    public termsstate GetstateShop(int i)
    {
        if (remindDays[i] == 0)
        {
            return termsstate.Buy;
        }
        else
        {
            if (isAlowToExtension)
            {
                return termsstate.Extension;
            }
            else
                return termsstate.NoAllow;

        }
    }
    public enum termsstate
    {
        Extension,
        Buy,
        NoAllow
    }
    #region press UI buttons

    /// <summary>
    /// Disables wordmove, hides the settings root and bigClose, and disables every 2D collider
    /// while the shop is open.
    /// </summary>
    public void OnClickShop()
    {
        wordmove.enabled = false;
        rootShop.SetActive(true);
        SettingScript.Instance.isShopOn = true;
        SettingScript.Instance.rootSetting.SetActive(false);
        bigClose.SetActive(false);
        pay.colliders.Clear();
        pay.colliders.AddRange(FindObjectsOfType<Collider2D>());
        foreach (Collider2D item in pay.colliders)
        {
            item.enabled = false;
        }

    }
    /// <summary>
    /// Re-enables every 2D collider found at this moment, including any that were off before the
    /// shop opened, and calls Reset on SettingScript.
    /// </summary>
    public void OnClickCloseShop()
    {
        wordmove.enabled = true;
        wordmove.isSetingUp = false;
        rootShop.SetActive(false);
        SettingScript.Instance.isShopOn = false;
        SettingScript.Instance.Reset();
        pay.colliders.Clear();
        pay.colliders.AddRange(FindObjectsOfType<Collider2D>());
        foreach (Collider2D item in pay.colliders)
        {
            item.enabled = true;
        }
    }
    #endregion
    /// <summary>
    /// Each array holds one entry per term, indexed the same way as termsButton.
    /// </summary>
    [Header("Shop Data")]
    public bool[] isTermsOpen;
    public string[] priseTermes;
    public string[] contentTermes;
    public string[] giftTermes;
    public string[] paymentLink ;
    public string token;
    public string phonnumber;
    public int clientId;
    public int nowTime;
    public int[] remindDays;
    public InAppPayment pay;
    /// <summary>
    /// Day counts at or below this value are painted Endingcolor, and a count of zero still shows
    /// the lock.
    /// </summary>
    public int minimumDaysForExtension;

    #region map UI
    [Header("UI components")]
    public GameObject rootShop;
    public GameObject bigClose;
    public GameObject[] termsButton;
    public GameObject[] shopIcon;
    public GameObject[] lockIcon;
    public Text[] shopRemindText;
    public bool isAlowToExtension;
    public Sprite plus_icon;
    public Sprite plus_icon_disable;
    public Sprite buy_icon;
    #endregion

}
