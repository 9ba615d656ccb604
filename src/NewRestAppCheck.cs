/*
 * Runs the app's startup check against a chain of server slots and spreads the JSON reply across
 * GameManager.Instance and the GetData component. StartAppCheck first waits on getdata's
 * connectivity check and then starts the AppCheck coroutine, which builds a URL from ServerCounter
 * and isServerDevelop. On failure AppCheck calls StartAppCheck again with the next slot, so
 * retries form a chain of coroutines rather than a loop. Slots 0 and 6 are beta checks whose
 * "result" field decides whether to stay in beta or restart the normal check at slot 1. Slots 1–5
 * return the full reply, which is handled in this order: static text (SetParameters), bundles
 * (SetBundle), server time into nowTime, shop terms (ShopData, which reads nowTime), and finally
 * level unlocks and ad counts. ServerCounter is also read by SetPaymenLinkShop to pick the payment
 * host.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using AlvoDex.Game;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NewRestAppCheck : MonoBehaviour
{
    /// <summary>
    /// Server slot of the current attempt: 0 and 6 are beta-check endpoints and 1–5 are app-check
    /// endpoints. AppCheck overwrites it at the start of every attempt.
    /// </summary>
    public int ServerCounter;
    /// <summary>
    /// Copied into GameManager in Start. It selects the alternate URL set in AppCheck and changes
    /// the host in SetPaymenLinkShop.
    /// </summary>
    public bool isServerDevelop;
    /// <summary>
    /// When set, every successful reply is handled as a beta reply whose result is forced to 1,
    /// whichever slot answered.
    /// </summary>
    public bool isBetaVersionForTest;
    public GetData getdata;
    /// <summary>
    /// Filled from the "info_role" entry in SetParameters. It keeps its previous value when a later
    /// reply has no such entry.
    /// </summary>
    public string infoRole;
    /// <summary>
    /// Server time in Unix seconds, taken from the reply's "now" field. ShopData compares payment
    /// finish timestamps against it, and a value of 0 makes ShopData skip paid terms entirely.
    /// </summary>
    public int nowTime;
    /// <summary>
    /// Cast to int for the store_id query parameter; Start also stores it in GameManager as a
    /// decimal string.
    /// </summary>
    public StorId storId;


    /// <summary>
    /// Publishes the inspector settings to GameManager so other code can read them before any check
    /// has run.
    /// </summary>
    void Start()
    {
        GameManager.Instance.isServerDevelop = isServerDevelop;
        GameManager.Instance.storId = ((int)storId).ToString();
    }

    /// <summary>
    /// Performs one request for the slot given in ServerCounteres and handles its reply. Most
    /// result locals start at -1 or null, and each JSON read sits in its own empty catch, so a
    /// field missing from the reply keeps that default and is passed on as-is.
    /// </summary>
    public IEnumerator AppCheck(string operatingSystem, string currentAppVersion, string operatingSystemVersion, string deviceModel, string phoneNumber, string token, bool isRegister, string uuid, string levelUnlock, int ServerCounteres)
    {
        string isok = null;
        ServerCounter = ServerCounteres;
        int forceInternet = -1;
        int regularCount = -1;
        int rewardedCount = -1;
        string url = null;
        string level_unlocked = null;
        string status_msg1 = null;
        int status_code1 = -1;
        int forceUpdate = -1;
        int betaVersion = -1;
        int active = -1;
        int payment = 0;
        int appId = -1;
        int majorInt = -1;
        int minorInt = -1;
        int revision = -1;
        string versionInfo = null;
        string versionLink = null;
        bool is_success1 = false;
        JArray termsShop = new JArray();
        // Maps Unity's platform name to "iOS" for the query string. StartAppCheck does the same
        // mapping, so the value arrives converted by either route.
        if (operatingSystem == "IPhonePlayer")
        {
            operatingSystem = "iOS";
        }
        // Slot 0 is set outside the isServerDevelop branch, so the primary beta check is the same
        // in both modes.
        if (ServerCounter == 0)
        {
            url = "http://beta-primary.example/check_beta?app=alvodex&version=" + currentAppVersion;
        }
        // Release mode: slots 1–5 send the same query and differ only in host, and slot 6 is the
        // backup beta check. A slot outside 0–6 leaves url null.
        if (!isServerDevelop)
        {
            if (ServerCounter == 1)
            {
                url = "https://api.example/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
            }
            if (ServerCounter == 2)
            {
                url = "http://203.0.113.10/~gameapp/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
            }
            if (ServerCounter == 3)
            {
                url = "http://203.0.113.11/~gameapp/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                       "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
            }
            if (ServerCounter == 4)
            {
                url = "http://203.0.113.12/~gameapp/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
                               
            }
            if (ServerCounter == 5)
            {
                url = "http://203.0.113.13/~gameapp/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
                             
            }
            if (ServerCounter == 6)
            {
                url = "http://beta-backup.example/check_beta?app=alvodex&version=" + currentAppVersion;
            }
        }
        else
        {

            // Develop mode: slot 1 has its own host and slots 2–5 share one host, so retries from
            // 2 to 5 repeat the same endpoint.
            if (ServerCounter == 1)
            {
                url = "http://203.0.113.13/~gameapp/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                       "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
  
            }
            if (ServerCounter == 2)
            {
                url = "http://203.0.113.14/~gamedev/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
            }
            if (ServerCounter == 3)
            {
                url = "http://203.0.113.14/~gamedev/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                     "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;
            }
            if (ServerCounter == 4)
            {
                url = "http://203.0.113.14/~gamedev/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;

            }
            if (ServerCounter == 5)
            {
                url = "http://203.0.113.14/~gamedev/api/app_check?os=" + operatingSystem + "&cv=" + currentAppVersion + "&osv=" + operatingSystemVersion +
                      "&device_model=" + deviceModel + "&phone_number=" + phoneNumber + "&password=" + token + "&level_unlocked=" + levelUnlock + "&store_id=" + (int)storId;

            }
            if (ServerCounter == 6)
            {
                url = "http://beta-backup.example/check_beta?app=alvodex&version=" + currentAppVersion;
            }
        }
        // The using block disposes the request when the coroutine finishes. The device uuid is
        // sent as a header rather than in the query.
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.SetRequestHeader("uuid", uuid);
            yield return www.SendWebRequest();
          
            // On failure, slot 0 falls back to slot 6, a failing slot 6 reports server down with
            // true, and slots 1–5 advance by one. For example, a failure at slot 5 makes
            // ServerCounter 6, which is above 5, so ShowServerDown(false) runs and the app-check
            // chain never reaches the beta backup slot.
            if (www.isNetworkError || www.isHttpError)
            {
                if (ServerCounter == 0)
                {
                    ServerCounter = 6;
                    // The retry goes through StartAppCheck so connectivity is checked again; this
                    // coroutine does no more work after starting it.
                    StartAppCheck(operatingSystem, currentAppVersion, operatingSystemVersion, deviceModel, phoneNumber, token, isRegister, uuid, levelUnlock, ServerCounter);
                }
                else if (ServerCounter == 6)
                {
                    getdata.ShowServerDown(true);
                }
                else
                {
                    ServerCounter++;
                    if (ServerCounter > 5)
                    {
                        getdata.ShowServerDown(false);
                    }

                    else
                    {
                        StartAppCheck(operatingSystem, currentAppVersion, operatingSystemVersion, deviceModel, phoneNumber, token, isRegister, uuid, levelUnlock, ServerCounter);
                    }
                }
            }
            else if (www.isDone)
            {

                // The body is decoded as UTF-8 and must be a JSON object, because an exception
                // from JObject.Parse is not caught here.
                var resultString = Encoding.UTF8.GetString(www.downloadHandler.data);
                var Savejarray = new JObject();
                Savejarray = JObject.Parse(resultString);
                // Any successful reply clears the stored "levelUnlocked" preference before the new
                // data is applied.
                if (PlayerPrefs.HasKey("levelUnlocked"))
                {
                    PlayerPrefs.DeleteKey("levelUnlocked");
                }
                // The test flag reroutes the reply into the beta branch and also makes the beta
                // bundle link below use the primary host.
                if (isBetaVersionForTest)
                {
                    ServerCounter = 0;
                }
                if (ServerCounter == 0 || ServerCounter == 6)
                {
                    int result = -1;
                    try
                    {
                        // A missing or non-integer "result" leaves result at -1, which is handled
                        // as a connection problem below.
                        result = (int)Savejarray["result"];
                    }
                    catch (System.Exception)
                    {

                    }
                    if (isBetaVersionForTest)
                    {
                        result = 1;
                    }

                    // Only 1, 0 and -1 are handled, so any other result value does nothing. Result
                    // 1 reports success with fixed defaults and seeds four-slot terms arrays where
                    // only index 2 gets a name and link, and the link follows slot 0 or 6.
                    if (result == 1)
                    {
                        getdata.AppCkeCkStatus(true, new string[] { "" }, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, "", "", false, "");

                        GameManager.Instance.termsNames = new string[4];
                        GameManager.Instance.termsLinks = new string[4];
                        GameManager.Instance.termsSizes = new float[4];

                        GameManager.Instance.betaVersion = 1;


                        GameManager.Instance.termsNames[2] = "Animal";
                        if (ServerCounter == 0)
                        {
                            GameManager.Instance.termsLinks[2] = "http://beta-primary.example/bundles/ios/firstwords.dlc";
                        }
                        else
                        {
                            GameManager.Instance.termsLinks[2] = "http://beta-backup.example/bundles/ios/firstwords.dlc";
                        }
                        GameManager.Instance.termsSizes[3] = 0;






                    }
                    else if (result == 0)
                    {
                        // Result 0 means this is not a beta build, so the normal check restarts at
                        // slot 1 through StartAppCheck.
                        StartAppCheck(operatingSystem, currentAppVersion, operatingSystemVersion, deviceModel, phoneNumber, token, isRegister, uuid, levelUnlock, 1);
                        GameManager.Instance.betaVersion = 0;
                    }
                    else if (result == -1)
                    {
                        // Reports the failure under the "Beta" tag, re-enables the enter button
                        // and hides the loading object so the user can try again.
                        getdata.Noconnection("Beta", getdata.phonnumberObj);
                        getdata.EnterBtn.GetComponent<Button>().interactable = true;
                        getdata.loadingObj.SetActive(false);
                        GameManager.Instance.betaVersion = -1;
                    }
                }
                else
                {
                    // Normal reply: the global betaVersion is set to 0 here. The "betta_version"
                    // value read later goes only into the local variable and AppCkeCkStatus.
                    GameManager.Instance.betaVersion = 0;
                    try
                    {
                        // is_success defaults to false, so a reply without a status object takes
                        // the reduced report at the end.
                        is_success1 = (bool)Savejarray["status"]["is_success"];
                    }
                    catch (System.Exception)
                    {

                    }



                    string answers_user = null;
                    try
                    {
                        answers_user = Savejarray["result"]["data"]["user"].ToString();
                    }
                    catch (System.Exception)
                    {

                    }






                    // The string form of static_text is parsed by SetParameters. Its return value,
                    // the "videoLink" entry, becomes isok and is passed to AppCkeCkStatus.
                    string answersd3 = null;//string for static parameters
                    try
                    {
                        answersd3 = Savejarray["result"]["data"]["static_text"].ToString();//get message from appcheck

                    }
                    catch (System.Exception)
                    {

                    }

                    isok = SetParameters(answersd3);


                    JArray bundels = new JArray();
                    bundels = null;

                    // bundels stays null when "bundles" is absent or not an array, and SetBundle
                    // then returns without changing anything.
                    try
                    {
                        bundels = (JArray)Savejarray["result"]["data"]["bundles"];
                    }
                    catch (System.Exception)
                    {

                    }

                    try
                    {
                        // This writes the field rather than a local, so a reply without "now"
                        // keeps the previous nowTime.
                        nowTime = (int)Savejarray["result"]["data"]["now"];
                    }
                    catch (System.Exception)
                    {

                    }
                    // The DateTime is built with DateTimeKind.Unspecified, and nowTime is added as
                    // seconds. For example, 86400 gives 1970-01-02 00:00:00.
                    var server = new System.DateTime(1970, 1, 1); // 1970-01-01 00:00:00 UTC
                    server = server.AddSeconds(nowTime);
                    GameManager.Instance.serverDate = server;
                    

                    GameManager.Instance.nowTime = nowTime;

                    SetBundle(bundels);

                    try
                    {
                        status_code1 = (int)Savejarray["status"]["status_code"];
                    }
                    catch (System.Exception)
                    {

                    }

                    try
                    {
                        // "message" may be a JSON array or plain text, and SetJsonArray reduces it
                        // to a single string.
                        status_msg1 = Savejarray["result"]["message"].ToString();
                    }
                    catch (System.Exception)
                    {

                    }
                    int clientId = 0;
                    string r = SetJsonArray(status_msg1);
                    string[] answersst = new string[] { r };





                    try
                    {
                        // clientId stays 0 when the user id is missing.
                        clientId = (int)Savejarray["result"]["data"]["user"]["id"];
                    }
                    catch (System.Exception)
                    {

                    }



                    // A zero id forces isRegister to false, so shop terms are skipped, payment
                    // stays 0, and the false value is reported onward.
                    if (clientId == 0)
                    {
                        isRegister = false;
                    }

                    if (isRegister)
                    {
                        try
                        {
                            termsShop = (JArray)Savejarray["result"]["data"]["terms"];
                        }
                        catch (System.Exception)
                        {

                        }
                        // ShopData returns 1 when at least one term has a payment that has not yet
                        // finished, and 0 otherwise.
                        payment = ShopData(termsShop, clientId);
                    }

                    // Detailed fields are read only on success. Each missing one reaches
                    // AppCkeCkStatus as -1 or null, and "is_banned" is carried in the variable
                    // named active.
                    if (is_success1)
                    {
                        try
                        {
                            forceUpdate = (int)Savejarray["result"]["data"]["force_update"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            betaVersion = (int)Savejarray["result"]["data"]["betta_version"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            active = (int)Savejarray["result"]["data"]["is_banned"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            appId = (int)Savejarray["result"]["data"]["last_version"]["id"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            majorInt = (int)Savejarray["result"]["data"]["last_version"]["major_version"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            minorInt = (int)Savejarray["result"]["data"]["last_version"]["minor_version"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            revision = (int)Savejarray["result"]["data"]["last_version"]["revision"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            versionInfo = Savejarray["result"]["data"]["last_version"]["version_info"].ToString();
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            versionLink = Savejarray["result"]["data"]["last_version"]["version_link"].ToString();
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            level_unlocked = Savejarray["result"]["data"]["level_unlocked"].ToString();
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            // The ad counters are read only in this branch. On failure they remain
                            // -1 and are still passed to SetAdNumbers below.
                            regularCount = (int)Savejarray["result"]["data"]["user"]["p_one_count"];
                        }
                        catch (System.Exception)
                        {

                        }

                        try
                        {
                            rewardedCount = (int)Savejarray["result"]["data"]["user"]["p_two_count"];
                        }
                        catch (System.Exception)
                        {

                        }
                        try
                        {
                            forceInternet = (int)Savejarray["result"]["data"]["user"]["p_one_internet"];
                        }
                        catch (System.Exception)
                        {

                        }
                        getdata.AppCkeCkStatus(is_success1, answersst, status_code1, forceUpdate, betaVersion, active, payment,
                                                       appId, clientId, majorInt, minorInt, revision,
                                                       versionInfo, versionLink, isRegister, isok);
                    }

                    else
                    {
                        // On failure, AppCkeCkStatus gets the status and message but zeros and
                        // empty strings for the version and account fields.
                        getdata.AppCkeCkStatus(is_success1, answersst, status_code1, 0, 0, 0, 0, 0, 0, 0, 0, 0, "", "", isRegister, isok);
                    }



                    // level_unlocked is null unless the success branch read it, and in that case
                    // SetLevelUnlock returns early.
                    SetLevelUnlock(level_unlocked);
                    SetAdNumbers(regularCount, rewardedCount, forceInternet);
                }
            }
        }
    }

    /// <summary>
    /// Entry point for every attempt, including retries. It runs getdata's connectivity coroutine
    /// and, in its callback, starts AppCheck with the same arguments. The ServerCounter parameter
    /// hides the field, and the field changes only once AppCheck runs.
    /// </summary>
    public void StartAppCheck(string operatingSystem, string currentAppVersion, string operatingSystemVersion, string deviceModel, string phoneNumber, string token, bool isRegister, string uuid, string levelUnlock, int ServerCounter)
    {
        if (operatingSystem == "IPhonePlayer")
        {
            operatingSystem = "iOS";
        }
        StartCoroutine(getdata.checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                StartCoroutine(AppCheck(operatingSystem, currentAppVersion, operatingSystemVersion,
                    deviceModel, phoneNumber, token, isRegister, uuid, levelUnlock, ServerCounter));
            }
            else
            {
                // With no connection, AppCheck is not started and the field ServerCounter is left
                // as it was. The user gets the "appcheck" message and a working enter button.
                getdata.Noconnection("appcheck", getdata.phonnumberObj);
                getdata.EnterBtn.GetComponent<Button>().interactable = true;
            }
        }));
    }

    /// <summary>
    /// Returns the text of the first element when str looks like a JSON array, or str itself
    /// otherwise. For example, "[\"a\",\"b\"]" gives "a", "[]" gives "", and null or empty input
    /// gives "".
    /// </summary>
    public string SetJsonArray(string str)
    {
       
        var isRowData = false;
        if (string.IsNullOrEmpty(str))
        {
            return "";
        }
        // Only the first and last characters are checked, so "[x" stays plain text. A string like
        // "[x]" goes to JArray.Parse, whose exception is not caught here.
        if (str[0] == '[' && str[str.Length - 1] == ']')
        {
            isRowData = true;
        }
        string[] finalString;
        if (isRowData)
        {
            var items = JArray.Parse(str);
            if (items.Count != 0)
            {
                finalString = new string[items.Count];
            }
            else
                finalString = new string[1];
            for (var i = 0; i < items.Count; i++)
            {
                finalString[i] = items[i].ToString();

            }
            if (items.Count == 0)
            {
                finalString[0] = "";

            }
        }
        else
        {
            finalString = new string[1];
            finalString[0] = str;

        }


        return finalString[0];
    }

    //static content parameter
    private string SetParameters(string staticParametr)
    {
        if (string.IsNullOrEmpty(staticParametr))
        {
            return null;
        }
        JArray jarray=new JArray();
        try
        {
            jarray = JArray.Parse(staticParametr);
        }
        catch{
        }
        if (jarray==null)
        {
            return null;
        }


        string force = null;
        string ban = null;
        string paymentText = null;
        string hasPaymentUserData = null;
        string notHasPaymentUserData = null;
        string sizeInfoNotpaym = null;
        string sizeInfoPaym = null;
        string sizeInfo = null;
        string videoLink = null;
        string phoneNumberInfo = null;
        string passwordInfo = null;
        string instagramLink = null;
        string telegramLink = null;

        // Keys are collected first. An item without "key" leaves its slot null, so it matches no
        // name in the next loop.
        string[] keys = new string[jarray.Count];
        for (int i = 0; i < jarray.Count; i++)
        {
            try
            {
                keys[i] = jarray[i]["key"].ToString();
            }
            catch
            {
            }

        }
        // Each key is compared against fixed names, and when a key repeats the later item wins.
        // Note that "sizeInfo_role" fills sizeInfo.
        for (int i = 0; i < jarray.Count; i++)
        {
            if (keys[i] == "info_role")
            {
                infoRole = jarray[i]["value"].ToString();
            }
            if (keys[i] == "force")
            {
                force = jarray[i]["value"].ToString();
            }
            if (keys[i] == "ban")
            {
                ban = jarray[i]["value"].ToString();
            }
            if (keys[i] == "paymentText")
            {
                paymentText = jarray[i]["value"].ToString();
            }
            if (keys[i] == "hasPaymentUserData")
            {
                hasPaymentUserData = jarray[i]["value"].ToString();
            }
            if (keys[i] == "notHasPaymentUserData")
            {
                notHasPaymentUserData = jarray[i]["value"].ToString();
            }
            if (keys[i] == "sizeInfoNotpaym")
            {
                sizeInfoNotpaym = jarray[i]["value"].ToString();
            }
            if (keys[i] == "sizeInfoPaym")
            {
                sizeInfoPaym = jarray[i]["value"].ToString();
            }
            if (keys[i] == "sizeInfo_role")
            {
                sizeInfo = jarray[i]["value"].ToString();
            }
            if (keys[i] == "videoLink")
            {
                videoLink = jarray[i]["value"].ToString();
            }
            if (keys[i] == "phone_number_info")
                phoneNumberInfo = jarray[i]["value"].ToString();///forgot password phoneNumber 
            if (keys[i] == "password_info")
                passwordInfo = jarray[i]["value"].ToString();///forgot password password        
             if (keys[i] == "instagram_link")
                instagramLink = jarray[i]["value"].ToString();
             if (keys[i] == "telegram_link")
                telegramLink = jarray[i]["value"].ToString();
        }



        // sizeInfoPaym is passed before sizeInfoNotpaym, which matches SetUserDatainfo's parameter
        // order.
        SetUserDatainfo(infoRole, force, ban, paymentText, hasPaymentUserData, sizeInfoPaym, sizeInfoNotpaym, sizeInfo, notHasPaymentUserData, phoneNumberInfo, passwordInfo, instagramLink, telegramLink);
        return videoLink;
    }
    /// <summary>
    /// Reconciles local download flags with the server's bundle ids, keeping them as comma lists
    /// under the PlayerPrefs keys "id" and "package_id". It then publishes each bundle's Android
    /// link, size and name to GameManager.
    /// </summary>
    public void SetBundle(JArray bundels)
    {
        if (bundels == null)
        {
            return;
        }
        var downloaded = new string[bundels.Count];


     
    

        // Five download slots are always allocated, whatever the bundle count, and all start at 0.
        GameManager.Instance.downloaded = new int[5];
        // With both lists stored, a local flag of "1" stays 1 only while the server id is not
        // larger than the stored id. For example, stored id "3" with server id "4" turns flag 1
        // into 0. Flags other than "1" and ids that are not integers leave that slot unchanged.
        if (PlayerPrefs.HasKey("id") && PlayerPrefs.HasKey("package_id"))
        {
            var localId = PlayerPrefs.GetString("id").Split(',');
            var localPackage = PlayerPrefs.GetString("package_id").Split(',');
            for (var i = 0; i < localPackage.Length; i++)
            {
                downloaded[i] = localPackage[i];

            }
            string[] serverId = new string[bundels.Count];//for int id
            for (var i = 0; i < bundels.Count; i++)
            {
                serverId[i] = bundels[i]["id"].ToString();

            }

            for (var i = 0; i < localId.Length; i++)
            {
                int serverVersion, localVersion;
                if (int.TryParse(serverId[i], out serverVersion) && int.TryParse(localId[i], out localVersion))
                {
                    if (downloaded[i] == "1")
                    {
                        if (serverVersion > localVersion)
                        {
                            downloaded[i] = "0";
                            GameManager.Instance.downloaded[i] = 0;
                        }
                        else
                        {
                            downloaded[i] = "1";
                            GameManager.Instance.downloaded[i] = 1;
                        }
                    }
                }

            }
        }
        else
        {
            // On first run four zero flags are seeded and every bundle slot is marked not
            // downloaded.
            PlayerPrefs.SetString("package_id", 0 + "," + 0 + "," + 0 + "," + 0);
            for (var i = 0; i < downloaded.Length; i++)
            {
                downloaded[i] = "0";
                GameManager.Instance.downloaded[i] = 0;
            }

        }
        string downloadedList = null;
        string bundleIdList = null;
        // Writes back the first four flags and the current server ids, so the next check compares
        // against the ids just seen. Appending to a null string starts from "", so flags 1,0,0,1
        // and ids 5,6,7,8 are stored as "1,0,0,1" and "5,6,7,8".
        for (var i = 0; i < 4; i++)
        {
            if (i != 3)
            {
                downloadedList += downloaded[i] + ",";
                bundleIdList += bundels[i]["id"].ToString() + ",";
            }
            else
            {
                downloadedList += downloaded[i];
                bundleIdList += bundels[i]["id"].ToString();
            }
        }
        PlayerPrefs.SetString("package_id", downloadedList);
        PlayerPrefs.SetString("id", bundleIdList);



        // The terms arrays are reallocated to the bundle count, replacing any four-slot arrays
        // from a beta reply.
        GameManager.Instance.termsLinks = new string[bundels.Count];
        GameManager.Instance.termsNames = new string[bundels.Count];
        GameManager.Instance.termsSizes = new float[bundels.Count];


        for (var i = 0; i < bundels.Count; i++)
        {
            string link = null;
            string termName = null;
            float size = 0f;

            // A bundle that lacks a field gets a null link or name, or a size of 0.
            try
            {
                link = bundels[i]["android_link"].ToString();
            }
            catch (System.Exception)
            {
            }

            try
            {
                size = (float)bundels[i]["android_size"];
            }
            catch (System.Exception)
            {


            }

            try
            {
                termName = bundels[i]["name"].ToString();
            }
            catch (System.Exception)
            {

            }//for terms name

            GameManager.Instance.termsLinks[i] = link;
            GameManager.Instance.termsNames[i] = termName;
            GameManager.Instance.termsSizes[i] = size;
        }

    }

    /// <summary>
    /// Copies the ad counters as given; each is -1 when the reply did not provide it.
    /// </summary>
    private void SetAdNumbers(int regular, int rewarded, int forcenet)
    {


        GameManager.Instance.regularCount = regular;
        GameManager.Instance.rewardedCount = rewarded;
        GameManager.Instance.foceInternet = forcenet;
    }


    /// <summary>
    /// Groups level ids by package_id 1 to 4 into comma-separated strings in
    /// GameManager.levelUnlocked. For example,
    /// [{package_id:1,level_id:3},{package_id:1,level_id:5},{package_id:3,level_id:2}] gives
    /// ["3,5", null, "2", null]. Entries with other package ids are ignored.
    /// </summary>
    public void SetLevelUnlock(string mylevelUnlock)
    {
        if (string.IsNullOrEmpty(mylevelUnlock))
        {
            return;
        }
        JArray parameter = JArray.Parse(mylevelUnlock);
        string[] levelunlocked = new string[4];
        for (int i = 0; i < parameter.Count; i++)
        {
            if (parameter[i]["package_id"].ToString() == "1")
            {
                levelunlocked[0] = levelunlocked[0] + parameter[i]["level_id"].ToString() + ",";

            }
            if (parameter[i]["package_id"].ToString() == "2")
            {
                levelunlocked[1] = levelunlocked[1] + parameter[i]["level_id"].ToString() + ",";

            }
            if (parameter[i]["package_id"].ToString() == "3")
            {
                levelunlocked[2] = levelunlocked[2] + parameter[i]["level_id"].ToString() + ",";

            }
            if (parameter[i]["package_id"].ToString() == "4")
            {
                levelunlocked[3] = levelunlocked[3] + parameter[i]["level_id"].ToString() + ",";

            }
        }
        // A new array is allocated on each call, so packages with no levels end up null rather
        // than keeping earlier values.
        GameManager.Instance.levelUnlocked = new string[4];
        for (var i = 0; i < 4; i++)
        {
            if (!string.IsNullOrEmpty(levelunlocked[i]))
            {
                // Removes the trailing comma left by the append loop.
                levelunlocked[i] = levelunlocked[i].Remove(levelunlocked[i].Length - 1);

            }
            GameManager.Instance.levelUnlocked[i] = levelunlocked[i];

        }

    }

    /// <summary>
    /// Splits the static texts between GameManager, which gets the role, size-role and social
    /// links, and getdata, which gets the rest.
    /// </summary>
    public void SetUserDatainfo(string info, string force, string ban, string paymentText, string hasPaymentUserData, 
        string sizeInfoPaym, string sizeInfoNotpaym, string sizeInfo, string notHasPaymentUserData,string phoneNumberInfo,string passwordInfo, string instagramLink, string telegramLink)
    {
        GameManager.Instance.infoRole = info;
        GameManager.Instance.telegramLink = telegramLink;
        GameManager.Instance.instagramLink = instagramLink;
        getdata.forcecontent = force;
        getdata.bancontent = ban;
        getdata.paymentcontent = paymentText;
        getdata.hasPaymentUserData = hasPaymentUserData;
        getdata.sizeInfoPaym = sizeInfoPaym;
        getdata.sizeInfoNOtPaym = sizeInfoNotpaym;
        GameManager.Instance.infoSizeRole = sizeInfo;
        getdata.notHasPaymentUserData = notHasPaymentUserData;
        getdata.phoneNumberInfo = phoneNumberInfo;
        getdata.passwordInfo = passwordInfo;

        // When the stored "pData" preference equals the hasPaymentUserData text, that text and
        // sizeInfoPaym are cleared on getdata.
        if (!string.IsNullOrEmpty(hasPaymentUserData) && PlayerPrefs.HasKey("pData") && PlayerPrefs.GetString("pData") == hasPaymentUserData)
        {
            getdata.hasPaymentUserData = null;
            getdata.sizeInfoPaym = null;
        }





    }
    /// <summary>
    /// Fills four per-term shop arrays in GameManager from the terms list and returns 1 if any term
    /// has a payment that has not finished. A null list returns before the arrays are reset, while
    /// an empty list resets them to defaults first.
    /// </summary>
    public int ShopData(JArray data, int id)
    {
        if (data == null)
        {
            return 0;
        }
        GameManager.Instance.isTermsOpen = new bool[4];
        GameManager.Instance.priseTermes = new string[4];
        GameManager.Instance.contentTermes = new string[4];
        GameManager.Instance.openAnotherTermes = new string[4];
        GameManager.Instance.paymentLink = new string[4];
        GameManager.Instance.remindDays = new int[4];

        if (string.IsNullOrEmpty(data.ToString()))
        {
            return 0;
        }
        if (data.Count == 0)
        {
            return 0;
        }
        int clientId = id;
       

        // The client id is stored only when there is at least one term.
        GameManager.Instance.clientId = id;
        var tmp = new JArray(data);
        int count = 0;
        try
        {
            count = tmp.Count;
        }
        catch (System.Exception)
        {

        }
        if (count == 0)
        {
            return 0;
        }

        int checker = 0;
        for (var i = 0; i < tmp.Count; i++)
        {
            // term_number is 1-based and is turned into an array index, so it must be between 1
            // and 4.
            int termNumber = (int)tmp[i]["term_number"];
            termNumber--;
            var hasPayment = new JArray();
            hasPayment = (JArray)(tmp[i]["has_payment"]);
            count = 0;
            try
            {
                count = ((JArray)(tmp[i]["package"]["terms"])).Count;
            }
            catch (System.Exception)
            {

            }

            // A package holding one term shows its package_title. A package holding two terms gets
            // the pair string from SetGift. Any other count leaves the entry null.
            if (count == 1)
            {
                GameManager.Instance.openAnotherTermes[termNumber] = tmp[i]["package_title"].ToString();
            }
            if (count == 2)
            {
                GameManager.Instance.openAnotherTermes[termNumber] = SetGift((JArray)(tmp[i]["package"]["terms"]), termNumber);
            }

            // A term with no payments is closed, has no days left, and still gets its price,
            // description and payment link.
            if (hasPayment.Count == 0)
            {
                GameManager.Instance.isTermsOpen[termNumber] = false;
                GameManager.Instance.priseTermes[termNumber] = SetPrice(tmp[i]["package_price"].ToString());
                GameManager.Instance.remindDays[termNumber] = 0;
                GameManager.Instance.contentTermes[termNumber] = tmp[i]["package_description"].ToString();
                GameManager.Instance.paymentLink[termNumber] = SetPaymenLinkShop(clientId, (int)tmp[i]["package_id"]);
            }
            else if (nowTime != 0)
            {
                // Only the last entry in has_payment decides whether a term is open. While nowTime
                // is 0, terms with payments keep default values.
                if ((int)hasPayment[hasPayment.Count - 1]["finish_timestamp"] < nowTime)
                {
                    GameManager.Instance.isTermsOpen[termNumber] = false;
                    GameManager.Instance.remindDays[termNumber] = 0;
                    GameManager.Instance.paymentLink[termNumber] = SetPaymenLinkShop(clientId, (int)tmp[i]["package_id"]);
                    GameManager.Instance.priseTermes[termNumber] = SetPrice(tmp[i]["package_price"].ToString());
                    GameManager.Instance.contentTermes[termNumber] = tmp[i]["package_description"].ToString();
                }
                else
                {
                    // Days left are truncated by integer division. For example, finish 1,000,000
                    // and now 827,200 give 172,800 s, which is 2 days, while 100,000 s gives 1
                    // day.
                    int cs = ((int)hasPayment[hasPayment.Count - 1]["finish_timestamp"]) - nowTime;
                    GameManager.Instance.remindDays[termNumber] = cs / 24 / 60 / 60;
                    GameManager.Instance.isTermsOpen[termNumber] = true;
                    checker++;
                    GameManager.Instance.paymentLink[termNumber] = SetPaymenLinkShop(clientId, (int)tmp[i]["package_id"]);
                    GameManager.Instance.priseTermes[termNumber] = SetPrice(tmp[i]["package_price"].ToString());
                    GameManager.Instance.contentTermes[termNumber] = tmp[i]["package_description"].ToString();



                }
            }
        }
        if (checker > 0)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Parses the price as an integer, divides it by 1000 with truncation and appends a fixed
    /// suffix. For example, "125000" gives "125" followed by the suffix, and "999" gives "0". A
    /// value that is not a number makes int.Parse throw.
    /// </summary>
    public string SetPrice(string price)
    {
        int prices = int.Parse(price);
        prices = prices / 1000;

        return prices.ToString() + " هزار تومان";
    }
    /// <summary>
    /// Expects exactly two terms and lists the one whose term_number equals index+1 first. For
    /// example, index 1 with term numbers [3,2] gives "2,3".
    /// </summary>
    public string SetGift(JArray data, int index)
    {
        index++;
        string result;
        if ((int)data[0]["term"]["term_number"] == index)
        {
            result = data[0]["term"]["term_number"].ToString() + "," + data[1]["term"]["term_number"].ToString();
        }
        else
        {
            result = data[1]["term"]["term_number"].ToString() + "," + data[0]["term"]["term_number"].ToString();
        }
        return result;

    }
    /// <summary>
    /// Builds the JSON {"client_id":"7","package_id":"3"}, with both ids quoted, and appends its
    /// Base64 form after "/payment/". The host follows ServerCounter slots 2–5, other slots use the
    /// same host as slot 2, and develop mode replaces it.
    /// </summary>
    public string SetPaymenLinkShop(int clientId, int packageid = 0)
    {
        string last = "{\"client_id\":";
        string las = ",\"package_id\":\"" + packageid.ToString() + "\"}";

        string raw1 = last + "\"" + clientId.ToString() + "\"" + las;
        var sendData = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(raw1));
        string testServer = "http://203.0.113.10/~gameapp";
        if (ServerCounter == 2)
        {
            testServer = "http://203.0.113.10/~gameapp";
        }
        else if (ServerCounter == 3)
        {
            testServer = "http://203.0.113.11/~gameapp";
        }
        else if (ServerCounter == 4)
        {
            testServer = "http://203.0.113.12/~gameapp";
        }
        else if (ServerCounter == 5)
        {
            testServer = "http://203.0.113.13/~gameapp";
        }



        if (isServerDevelop)
        {
            testServer = "http://203.0.113.14/~gamedev";
            testServer = "http://203.0.113.13/~gameapp";
        }

        return testServer + "/payment/" + sendData;

    }
}
