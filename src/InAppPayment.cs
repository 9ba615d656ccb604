/*
 * Copies per-term unlock flags, prices, descriptions, gift lists and payment links from
 * GameManager.Instance, then wires each term button. Unlocked terms load a scene; locked ones open
 * a shop panel whose pay button opens that term's payment link. After the pay button is pressed,
 * the next regained focus runs OnclickTestShop: a connectivity check, then ShopCheck against url1,
 * falling back through url2 to url4 before showing the server-down page. A successful reply goes
 * to SetDataShop, which sets each term open or closed from its latest payment's finish time and
 * writes the flags back to GameManager. Awake must run before Start, because Start's loop is
 * bounded by isTermsOpen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Net.NetworkInformation;
using AlvoDex.Game;
using AlvoDex.Utility;
using UnityEngine.Networking;

public class InAppPayment : MonoBehaviour
{

    /// <summary>
    /// ShopCheck tries these base addresses in order. When isServerDevelop is set, Start overwrites
    /// all four with urlDevelop, so the fallback chain then asks the same host four times.
    /// </summary>
    string url1 = "http://203.0.113.10/~app/api/";

    string url2 = "http://203.0.113.11/~app/api/";

    string url3 = "http://203.0.113.12/~app/api/";

    string url4 = "http://203.0.113.13/~app/api/";

    string urlDevelop = "http://203.0.113.20/~app/api/";

    public bool isServerDevelop;

    public GameObject rootShop;
    public GameObject termBox;
    public GameObject termBoxGift;

    public GameObject PayButton;
    public GameObject loadingObj;

    public GameObject noInternetPage;
    public GameObject serverDownPage;

    public Sprite termesOnSprite;
    public Sprite termsOffSprite;

    /// <summary>
    /// Reused list for turning every Collider2D in the scene off while the shop panel is open and
    /// back on when it closes, so taps on the panel do not reach game objects underneath.
    /// </summary>
    public List<Collider2D> colliders = new List<Collider2D>();
    public bool isgoPayment;

    public GameObject[] termsButton;

    /// <summary>
    /// Filled in Start and sent as request headers by ShopCheck.
    /// </summary>
    string os;//mandatory
    string cv;//mandatory
    string osv;//mandatory
    string deviceModel;//mandatory
    string uuid;
    string firebaseToken;

    public WordMove wordmove;

    /// <summary>
    /// Parallel arrays indexed by term number minus one. All are sized from
    /// GameManager.Instance.isTermsOpen.Length, so termsButton, sceenNames and
    /// SettingShop.shopRemindText need at least that many entries.
    /// </summary>
    public bool[] isTermsOpen;
    public string[] priseTermes;
    public string[] contentTermes;
    public string[] giftTermes;
    public string[] paymentLink;

    public string token;
    public string phonnumber;
    public int clientId;
    /// <summary>
    /// Compared with the server's finish_timestamp values, so both must use the same unit.
    /// SetDataShop divides the difference by 24*60*60 to get days, which treats it as seconds.
    /// </summary>
    public int nowTime;

    public Text contentText;
    public Text priceText;
    public Text termName;
    public Text termNameGift;
    public void Awake()
    {
        // A new array filled by copying, not a shared reference, so SetDataShop updates both this
        // array and GameManager's.
        isTermsOpen=new bool[GameManager.Instance.isTermsOpen.Length];
        for (int i = 0; i < isTermsOpen.Length; i++)
        {
            isTermsOpen[i]=GameManager.Instance.isTermsOpen[i];
        }
    }

    public void Start()
    {
        isServerDevelop = GameManager.Instance.isServerDevelop;
        nowTime = GameManager.Instance.nowTime;

        if (isServerDevelop)
        {
            url1 = urlDevelop;
            url2 = urlDevelop;
            url3 = urlDevelop;
            url4 = urlDevelop;
        }
        
        // Always reports the Android platform name, whatever platform the app is actually running
        // on.
        os = RuntimePlatform.Android.ToString();
        firebaseToken = GameManager.Instance.firebaseToken;
        cv = Application.version;
        osv = SystemInfo.operatingSystem;
        deviceModel = SystemInfo.deviceModel;
        if (PlayerPrefs.HasKey("ph")){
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
        priseTermes=new string[GameManager.Instance.isTermsOpen.Length];
        contentTermes=new string[GameManager.Instance.isTermsOpen.Length];
        giftTermes=new string[GameManager.Instance.isTermsOpen.Length];
        paymentLink=new string[GameManager.Instance.isTermsOpen.Length];
        for (var i = 0; i < isTermsOpen.Length; i++)
        {
            contentTermes[i]=GameManager.Instance.contentTermes[i];
            giftTermes[i]=GameManager.Instance.openAnotherTermes[i];
            priseTermes[i]=GameManager.Instance.priseTermes[i];
            paymentLink[i]=GameManager.Instance.paymentLink[i];

            // Each closure needs its own copy of the index: a C# for-loop variable is shared
            // across iterations, so capturing i directly would make every button use its final
            // value.
            int temp=i;
            termsButton[i].GetComponent<Button>().onClick.RemoveAllListeners();
            // For an open term, the button loads the scene named in sceenNames for that index and
            // calls CloseDorShow.
            if(isTermsOpen[i]){
                termsButton[i].GetComponent<Image>().sprite=termesOnSprite;
                termsButton[i].GetComponent<Button>().onClick.RemoveAllListeners();
                termsButton[i].GetComponent<Button>().onClick.AddListener(()=>{
                    GetComponent<ChangeScene>().LoadLevel(sceenNames[temp]);
                    GetComponent<ChechFirst>().CloseDorShow();
                });
            }else{
                // For a locked term, a click fills and shows the shop panel, disables every 2D
                // collider, marks WordMove as setting up, and rebinds PayButton to this term's
                // payment link.
                termsButton[i].GetComponent<Image>().sprite=termsOffSprite;
                var index=i;
                termsButton[i].GetComponent<Button>().onClick.RemoveAllListeners();
                termsButton[i].GetComponent<Button>().onClick.AddListener(()=>{
                    OnclickPlayNoPayment(priseTermes[index],contentTermes[index],giftTermes[index]);
                    rootShop.SetActive(true);
                    rootShop.GetComponent<Image>().enabled=true;
                    SettingScript.Instance.isShopOn=true;
                    colliders.Clear();
                    colliders.AddRange(UnityEngine.Object.FindObjectsOfType<Collider2D>());
                    foreach (var col in colliders)
                    {
                        col.enabled=false;
                    }
                    GameObject.FindObjectOfType<WordMove>().isSetingUp=true;
                    // Clearing first means PayButton only ever opens the link of the term clicked
                    // most recently.
                    PayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    PayButton.GetComponent<Button>().onClick.AddListener(()=>{
                        Application.OpenURL(paymentLink[index]);
                        // Read by OnApplicationFocus, so returning from the browser re-fetches the
                        // shop state.
                        isgoPayment=true;
                    });
                });
            }
        }
    }

    

    /// <summary>
    /// giftTerm is a comma-separated list of 1-based term numbers. For example, "3" centres termBox
    /// at (0,117) and shows termsNames[2]; "2,5" shows both boxes, shifts termBox to x -224, and
    /// shows termsNames[1] and termsNames[4]. An empty value returns once the price and content
    /// text are set; three or more entries change neither box. A non-numeric entry makes int.Parse
    /// throw.
    /// </summary>
    public void OnclickPlayNoPayment(string price,string content,string giftTerm){
        if (wordmove!=null)
        {
            wordmove.enabled = false;
        }
        priceText.text=price;
        contentText.text=content;
        if(string.IsNullOrEmpty(giftTerm)){
            return;
        }
        colliders.AddRange(GameObject.FindObjectsOfType<Collider2D>());
        foreach (var col in colliders)
        {
            col.enabled=false;
        }
        var gifts=giftTerm.Split(',');
        if(gifts.Length==1){
            termBox.SetActive(true);
            termBoxGift.SetActive(false);
            termBox.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,117);
            termName.text=GameManager.Instance.termsNames[int.Parse(gifts[0])-1];
        }
        if(gifts.Length==2){
            termBox.SetActive(true);
            termBoxGift.SetActive(true);
            termBox.GetComponent<RectTransform>().anchoredPosition=new Vector2(-224,117);
            termName.text=GameManager.Instance.termsNames[int.Parse(gifts[0])-1];
            termNameGift.text=GameManager.Instance.termsNames[int.Parse(gifts[1])-1];
        }
    }

    public string[] sceenNames;
    /// <summary>
    /// Unity passes true when the app regains focus. The refresh and shop hiding happen only if the
    /// pay button was pressed since the last refresh.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if(isgoPayment){
                OnclickTestShop();
                isgoPayment=false;
                rootShop.SetActive(false);
            }
        }
    }

    public void OnclickCloseServerDown(){
        serverDownPage.SetActive(false);
    }

    /// <summary>
    /// SettingShop has its own rootShop. Game input (WordMove, colliders, isShopOn) is restored
    /// only when that panel is also closed; otherwise SettingShop's bigClose button is shown
    /// instead.
    /// </summary>
    public void OnclickCloseShop(){
        rootShop.SetActive(false);
        if (wordmove!=null)
        {
            if (!GetComponent<SettingShop>().rootShop.activeSelf)
            {
                wordmove.enabled = true;   
            }
            
        }
        if (!GetComponent<SettingShop>().rootShop.activeSelf)
        {
            colliders.Clear();
            colliders.AddRange(UnityEngine.Object.FindObjectsOfType<Collider2D>());
            foreach (var col in colliders)
            {
                col.enabled=true;
            }
            SettingScript.Instance.isShopOn=false;

            if (wordmove!=null)
            {
                wordmove.isSetingUp = false;
            }
        }
        else
        {
            GetComponent<SettingShop>().bigClose.SetActive(true);
        }
        
    }

    /// <summary>
    /// The loading overlay stays visible until SetDataShop, ShowServerDown or the no-internet
    /// branch hides it.
    /// </summary>
    public void OnclickTestShop(){
        loadingObj.SetActive(true);
        StartCoroutine(checkInternetConnection((isConnected) => {
            if (isConnected)
            {
                StartCoroutine(ShopCheck(os,cv,osv,deviceModel,phonnumber,token,uuid,firebaseToken, 1));
            }
            else
            {
                loadingObj.SetActive(false);
                noInternetPage.SetActive(true);
            }
        }));
    }
    
    /// <summary>
    /// ServerCounter 1 to 4 selects url1 to url4; any other value leaves currentUrl null. On a
    /// network or HTTP error the counter is incremented and a fresh coroutine starts through
    /// ShopCheckFunc. For example, a failure at 4 becomes 5 and shows the server-down page instead.
    /// </summary>
    public IEnumerator ShopCheck(string operatingSystem, string currentAppVersion, string operatingSystemVersion, string deviceModel, string phoneNumber, string token, string uuid, string fireBaseToken, int ServerCounter) {

        JArray termData=new JArray();

        string currentUrl=null;
        if(ServerCounter == 1){
            currentUrl=url1;
        }
        if(ServerCounter == 2){
            currentUrl=url2;
        }
        if(ServerCounter == 3){
            currentUrl=url3;
        }
        if(ServerCounter == 4){
            currentUrl=url4;
        }
        using (UnityWebRequest wwww = UnityWebRequest.Get(currentUrl + "shop?phone_number="+System.Uri.EscapeDataString(phonnumber)+"&password="+System.Uri.EscapeDataString(token))) {
            wwww.SetRequestHeader("os", os);
            wwww.SetRequestHeader("cv", cv);
            wwww.SetRequestHeader("osv", osv);
            wwww.SetRequestHeader("device-model", deviceModel);
            wwww.SetRequestHeader("fcm-token", fireBaseToken);

            wwww.SetRequestHeader("fcm-token", fireBaseToken);
            wwww.SetRequestHeader("store-id", GameManager.Instance.storId);
            
            

            yield return wwww.SendWebRequest();
            if (wwww.isNetworkError || wwww.isHttpError)
            {
                ServerCounter++;
                if(ServerCounter > 4){
                    ShowServerDown();
                }else{
                    ShopCheckFunc(operatingSystem, currentAppVersion, operatingSystemVersion, deviceModel, phoneNumber, token,  uuid,  fireBaseToken, ServerCounter);
                }
            }
            else
            {
                if (wwww.isDone){

                    string terms = Encoding.UTF8.GetString(wwww.downloadHandler.data);
                    JObject downloadData = new JObject();
                    downloadData= JObject.Parse(terms);

                    // If result.data.terms is missing or not an array, the cast fails silently and
                    // SetDataShop receives the empty JArray created above.
                    try
                    {
                        termData=(JArray)downloadData["result"]["data"]["terms"];

                    }
                    catch (Exception)
                    {
                    }
                    SetDataShop(termData);
                }
            }
        }
    }

    public void ShopCheckFunc(string operatingSystem, string currentAppVersion, string operatingSystemVersion, string deviceModel, string phoneNumber, string token, string uuid, string fireBaseToken, int ServerCounter){
        StartCoroutine(ShopCheck(operatingSystem, currentAppVersion, operatingSystemVersion, deviceModel, phoneNumber, token,  uuid,  fireBaseToken,  ServerCounter));
    }

    public void SetDataShop(JArray Data){

        if(string.IsNullOrEmpty(Data.ToString())){
            loadingObj.SetActive(false);
            OnclickCloseShop();
            return;
        }

        Debug.Log(Data.ToString());
        // An entry is applied only when term_number minus one equals its position, so the server
        // must list terms in order starting at 1; other entries leave that flag unchanged. Only
        // the last element of has_payment counts. For example, nowTime 1000 and finish 260200 give
        // 259200 seconds, which is open with 3 days left (integer division truncates).
        for(int i=0;i<Data.Count;i++){
            var temNum = (int)Data[i]["term_number"]-1;
            JArray paymentdata=new JArray();
            paymentdata=(JArray)Data[i]["has_payment"];
            if(temNum==i){
                if(paymentdata.Count == 0){
                    isTermsOpen[i]=false;
                    GameManager.Instance.isTermsOpen[i]=false;
                    continue;
                }else{
                    var finishData=(int)paymentdata[paymentdata.Count-1]["finish_timestamp"];
                    if(finishData < nowTime){
                        isTermsOpen[i]=false;
                        GameManager.Instance.isTermsOpen[i]=false;
                        continue;
                    }else{
                        isTermsOpen[i]=true;
                        GameManager.Instance.isTermsOpen[i]=true;
                        int second=(int)paymentdata[paymentdata.Count-1]["finish_timestamp"]-nowTime;
                        GameManager.Instance.remindDays[i]=second/24/60/60;
                    }
                }
            }
        }

        // Updates every remaining-days label but rebinds only open terms; closed terms keep their
        // existing sprite and listeners.
        for(int i=0;i<Data.Count;i++){
            int temp=i;
            GetComponent<SettingShop>().shopRemindText[i].text=GameManager.Instance.remindDays[i].ToString();
            if(isTermsOpen[i]){
                termsButton[i].GetComponent<Image>().sprite=termesOnSprite;
                termsButton[i].GetComponent<Button>().onClick.RemoveAllListeners();
                termsButton[i].GetComponent<Button>().onClick.AddListener(()=>{
                    GetComponent<ChangeScene>().LoadLevel(sceenNames[temp]);
                    GetComponent<ChechFirst>().CloseDorShow();
                });
            }
        }

        if (wordmove!=null)
        {
            wordmove.enabled = false;
            
        }
        StartCoroutine(WatingAfterFocus());
        OnclickCloseShop();
        loadingObj.SetActive(false);
    }

    /// <summary>
    /// Turns WordMove back on after one second of scaled game time.
    /// </summary>
    IEnumerator WatingAfterFocus()
    {
        yield return new WaitForSeconds(1f);
        if (wordmove!=null)
        {
            wordmove.enabled = true;

        }
    }


    /// <summary>
    /// On the no-connection page, "no" abandons the refresh and closes the shop, while "yes"
    /// repeats the connectivity check and fetch.
    /// </summary>
    public void OnclickNoBtnNoconectionPage(){
        noInternetPage.SetActive(false);
        OnclickCloseShop();
    }
    
    public void OnclickYesBtnNoconectionPage(){
        noInternetPage.SetActive(false);
        OnclickTestShop();
    }

    public void ShowServerDown(){
        loadingObj.SetActive(false);
        serverDownPage.SetActive(true);
    }

    public void OnclickInstagam(){
        SettingScript.Instance.OnclickInstagamBtn();
    }

    public void OnclickTelegram(){
        SettingScript.Instance.OnclickTelegramBtn();
    }

    /// <summary>
    /// Only a network error counts as offline; an HTTP error status still reports a connection.
    /// </summary>
    public IEnumerator checkInternetConnection(Action<bool> action){
        UnityWebRequest www = new UnityWebRequest("http://google.com");
        yield return www.SendWebRequest();
        if (www.isNetworkError){
            action(false);
        }else  {
            action(true);
        }
    }

}
