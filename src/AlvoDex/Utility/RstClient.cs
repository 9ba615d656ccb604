/*
 * Sends the game's account requests over HTTP with UnityWebRequest coroutines: phone verification
 * codes, phone login and registration, password reset, Google and email sign-in, a parameter
 * fetch, and opening a payment page in the browser. Most phone-based methods pick a base address
 * from five fields using a ServerCounter of 1 to 5. On a network or HTTP error they start the same
 * request again through their matching Func wrapper with the counter raised, and they call
 * getdata.ShowServerDown once the fifth address has failed. Replies are parsed with Json.NET; the
 * status part lands in per-request public fields and is handed to methods on getdata. Most
 * requests also clear a public bool flag when they start and set it again when they finish
 * handling a reply. Awake must run before any request, since it publishes the instance and may
 * redirect every base address to the test server.
 */
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine.UI;
using AlvoDex.Game;

namespace AlvoDex.Utility 
{
    /// <summary>
    /// get data from server 
    /// </summary>
    [DisallowMultipleComponent]
    public class RstClient : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if more than one RstClient exists in the scene, Instance returns whichever
        /// one ran Awake last.
        /// </summary>
        private static RstClient instance;
        public static RstClient Instance { get { return instance; } }

        /// <summary>
        /// Fallback list of base addresses tried in order: ServerCounter 1 selects url1, and so on
        /// up to 5 selecting url5. Each one ends with the api path, so endpoint names are appended
        /// directly.
        /// </summary>
        private string url1 = "https://game-main.example/api/";
        private string url2 = "http://203.0.113.50/~gameapp/api/";
        private string url3 = "http://203.0.113.51/~gameapp/api/";
        private string url4 = "http://203.0.113.167/~gameapp/api/";
        private string url5 = "http://203.0.113.205/~gameapp/api/";
        /// <summary>
        /// Replaces all five slots when newRest.isServerDevelop is set at Awake.
        /// </summary>
        private string urlTest = "http://203.0.113.205/~gameapp/api/";

        /// <summary>
        /// Must be assigned before Awake. It supplies the develop flag, the store id sent as a
        /// header, the ServerCounter used for payment, and ShopData, which turns the login terms
        /// into the payment value.
        /// </summary>
        public NewRestAppCheck newRest;


        [HideInInspector] public bool appCheck = false;
        private JObject appCheckData = new JObject();
 

        [HideInInspector] public bool is_success1 = false;
        [HideInInspector] public string status_msg1;
        [HideInInspector] public int status_code1;
        [HideInInspector] public int forceUpdate;
        [HideInInspector] public int betaVersion;
        /// <summary>
        /// Written from the is_banned field by the phone login and register flows and passed on to
        /// getdata.
        /// </summary>
        [HideInInspector] public int active;
        /// <summary>
        /// LogIn sets it from newRest.ShopData over the returned terms; the register and Google
        /// flows read has_payment directly.
        /// </summary>
        [HideInInspector] public int payment;
        [HideInInspector] public int inGame;
        [HideInInspector] public int appId;
        [HideInInspector] public int majorInt = 0;
        [HideInInspector] public int minorInt = 0;
        [HideInInspector] public int revision;
        [HideInInspector] public string versionInfo;
        [HideInInspector] public string versionLink;

        public GetData getdata;

        /// <summary>
        /// Cleared when RequestingCode starts and set after a reply has been parsed and sent to
        /// getdata. A transport failure leaves it false, also while a retry is running.
        /// </summary>
        [HideInInspector] public bool requestingCode = false;
        private JObject codeRequestData = new JObject();
        [HideInInspector] public bool is_success2 = false;
        [HideInInspector] public string status_msg2;
        /// <summary>
        /// Starts at -1 and keeps that value until a reply carries a readable status_code. Later
        /// replies without one keep the previous value.
        /// </summary>
        [HideInInspector] public int status_code2 = -1;

        [HideInInspector] public bool logIn = false;
        private JObject logInData = new JObject();
        [HideInInspector] public bool is_success3 = false;
        [HideInInspector] public string status_msg3;
        [HideInInspector] public int status_code3 = -1;

        [HideInInspector] public bool register = false;
        private JObject registerData = new JObject();
        [HideInInspector] public bool is_success4 = false;
        [HideInInspector] public string status_msg4;
        [HideInInspector] public int status_code4 = -1;

        /// <summary>
        /// Shared by phone login, both register flows and Google login, so whichever last succeeded
        /// with a readable id owns it. It is -1 until then.
        /// </summary>
        [HideInInspector] public int clientId = -1;

        /// <summary>
        /// Read from the password field of each successful login or register reply. LogIn also
        /// accepts it as a JSON array string and forwards only the first element.
        /// </summary>
        [HideInInspector] public string token;

        [HideInInspector] public bool loginGmail = false;
        private JObject gmailData = new JObject();
        [HideInInspector] public bool is_success5 = false;
        [HideInInspector] public string status_msg5;
        [HideInInspector] public int status_code5 = -1;

        [HideInInspector] public bool getCodeAgain = false;
        private JObject getCodeAgainData = new JObject();
        [HideInInspector] public bool is_success6 = false;
        [HideInInspector] public string status_msg6;
        [HideInInspector] public int status_code6 = -1;

        [HideInInspector] public bool forgetPass = false;
        private JObject forgetPassData = new JObject();
        [HideInInspector] public bool is_success7 = false;
       [HideInInspector]  public string status_msg7;
        [HideInInspector] public int status_code7 = -1;

        [HideInInspector] public bool registerEmail = false;
        private JObject registerEmailData = new JObject();
        [HideInInspector] public bool is_success8 = false;
        [HideInInspector] public string status_msg8;
        [HideInInspector] public int status_code8 = -1;


        /// <summary>
        /// Publishes the singleton. When the develop flag is on, it points every fallback slot at
        /// the test address, so a failing request is then retried against the same server five
        /// times.
        /// </summary>
        private void Awake()
        {
            instance = this;
            if (newRest.isServerDevelop)
            {
                url1 = urlTest;
                url2 = urlTest;
                url3 = urlTest;
                url4 = urlTest;
                url5 = urlTest;
            }
        }

        //send code for registering
        public IEnumerator RequestingCode(string phoneNumber, int ServerCounter, string prifix, string country)
        {
            // Cleared before the first yield, so a caller sees false for the whole request,
            // including any retries started below.
            requestingCode = false;

            // Only counters 1 to 5 select a base address. The if chain has no else, so any other
            // value leaves url null.
            string url = null;
            if (ServerCounter == 1)
                url = url1;
            if (ServerCounter == 2)
                url = url2;
            if (ServerCounter == 3)
                url = url3;
            if (ServerCounter == 4)
                url = url4;
            if (ServerCounter == 5)
                url = url5;
            


            // The raw inputs are kept for retries. Passing the rewritten number and prefix on
            // would prepend the prefix again and strip two more characters from it.
            string typedNumber = phoneNumber, typedPrifix = prifix;
            // Drops the first two characters of the prefix, so a prefix shorter than two
            // characters makes Remove throw.
            prifix = prifix.Remove(0, 2);
            // For Iran the number gets a leading zero and the prefix is sent as "0"; for example
            // "1234" becomes "01234". Other countries get the trimmed prefix prepended to the
            // number.
            if (country == "Iran")
            {
                phoneNumber = "0" + phoneNumber;
                prifix = "0";
            }
            else
            {
                phoneNumber = prifix + phoneNumber;
            }

            // GET to verification_code with the rewritten number, prefix and country. The using
            // block disposes the request after the reply is handled or the retry is started.
            using (UnityWebRequest www = UnityWebRequest.Get(url + "verification_code?phone_number=" + phoneNumber + "&prifix=" + prifix + "&country=" + country))
            {
                {
                    yield return www.SendWebRequest();
                    // Transport or HTTP status errors move on to the next address. The retry runs
                    // as a new coroutine through RequestingCodeFunc, so this one ends here without
                    // touching requestingCode.
                    if (www.isNetworkError || www.isHttpError)
                    {
                        ServerCounter++;
                        // After url5 fails the counter reaches 6 and getdata shows its server-down
                        // state with false; Parameter passes true for the same call.
                        if (ServerCounter > 5)
                        {
                            getdata.ShowServerDown(false);
                        }
                        else
                        {
                            RequestingCodeFunc(typedNumber, ServerCounter, typedPrifix, country);
                        }

                    }
                    else if (www.isDone)
                    {
                        // JObject.Parse is outside any try, so a body that is not a JSON object
                        // throws and the coroutine ends before requestingCode is set.
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        codeRequestData = JObject.Parse(json);
                        // Each status field is read in its own try. A missing or wrongly typed
                        // field keeps its previous value, and the other fields are still read.
                        try
                        {
                            is_success2 = (bool)(codeRequestData["status"]["is_success"]);
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_msg2 = (codeRequestData["status"]["status_message"]).ToString();
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_code2 = (int)(codeRequestData["status"]["status_code"]);
                        }
                        catch (Exception e) { }

                        // status_message may itself be a JSON array written as a string, which is
                        // split into one entry per element. For example ["a","b"] gives two
                        // entries, while plain text gives a one-element array. Text that only
                        // starts with [ and ends with ] but is not valid JSON makes JArray.Parse
                        // throw.
                        bool isJsonArray = false;
                        if (!string.IsNullOrEmpty(status_msg2))
                            if (status_msg2[0] == '[' && status_msg2[status_msg2.Length - 1] == ']')
                                isJsonArray = true;
                        string[] status;
                        if (isJsonArray)
                        {
                            JArray statusArr = JArray.Parse(status_msg2);

                            status = new string[statusArr.Count];
                            for (int i = 0; i < statusArr.Count; i++)
                            {
                                status[i] = statusArr[i].ToString();
                            }
                        }
                        else
                        {
                            status = new string[1];
                            status[0] = status_msg2;
                        }
                        // Set before SendToken, so the flag is already true while getdata handles
                        // the reply.
                        requestingCode = true;
                        // getdata receives the full message list together with the success value
                        // and the code.
                        getdata.SendToken(is_success2, status, status_code2);
                    }
                }
            }
        }

        //send code for registering and call it at least
        public void RequestingCodeFunc(string phoneNumber, int ServerCounter, string prifix, string country)
        {
            // Wraps the coroutine so both plain callers and the retry path can start it. Each call
            // runs as an independent coroutine on this component.
            StartCoroutine(RequestingCode(phoneNumber, ServerCounter, prifix, country));
           
        }

        //login to game with number
        public IEnumerator LogIn(string phoneNumber, string password, string os, string cv, string osv,string deviceModel,string fireBaseToken, int ServerCounter, string prifix, string country)
        {
            // Stays null unless a successful reply carries level_unlocked. It is passed to
            // SetLevelUnlock at the end in every outcome, including errors.
            string level_unlocked = null;
            string url = null;
            if (ServerCounter == 1)
                url = url1;
            if (ServerCounter == 2)
                url = url2;
            if (ServerCounter == 3)
                url = url3;
            if (ServerCounter == 4)
                url = url4;
            if (ServerCounter == 5)
                url = url5;

            // Cleared after url is chosen and set true only after a parsed reply has been
            // forwarded to getdata.
            logIn = false;

            string typedNumber = phoneNumber, typedPrifix = prifix;
            prifix = prifix.Remove(0, 2);
            if (country == "Iran")
            {
                phoneNumber = "0" + phoneNumber;
                prifix = "0";
            }
            else
            {
                phoneNumber = prifix + phoneNumber;
            }
            // The password is percent-escaped so characters such as & or + cannot split or alter
            // the query.
            using (UnityWebRequest www = UnityWebRequest.Get(url + "login?phone_number=" + phoneNumber + "&password=" + Uri.EscapeDataString(password) + "&prifix=" + prifix + "&country=" + country))
            {
                // Device details, the FCM token and the integer store id travel as headers, and a
                // retry sends the same values again.
                www.SetRequestHeader("os", os);
                www.SetRequestHeader("cv", cv);
                www.SetRequestHeader("osv", osv);
                www.SetRequestHeader("device-model", deviceModel);
                www.SetRequestHeader("fcm-token", fireBaseToken);
                www.SetRequestHeader("store-id", ((int)newRest.storId).ToString());
                {
                    yield return www.SendWebRequest();
                    // Retries pass the untouched number and prefix, so the rewrite above runs only
                    // once per attempt, on the raw input.
                    if (www.isNetworkError || www.isHttpError)
                    {
                        ServerCounter++;
                        if (ServerCounter > 5)
                        {
                            getdata.ShowServerDown(false);
                        }
                        else
                        {
                            LogInFunc(typedNumber, password, os, cv, osv,deviceModel,fireBaseToken, ServerCounter, typedPrifix, country);
                        }

                    }
                    else if (www.isDone)
                    {
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        logInData = JObject.Parse(json);
                        try
                        {
                            is_success3 = (bool)(logInData["status"]["is_success"]);
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_msg3 = (logInData["status"]["status_message"]).ToString();
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_code3 = (int)(logInData["status"]["status_code"]);
                        }
                        catch (Exception e) { }

                        bool isJsonArray = false;
                        if (!string.IsNullOrEmpty(status_msg3))
                            if (status_msg3[0] == '[' && status_msg3[status_msg3.Length - 1] == ']')
                                isJsonArray = true;
                        string[] status;
                        if (isJsonArray)
                        {
                            JArray statusArr = JArray.Parse(status_msg3);

                            status = new string[statusArr.Count];
                            for (int i = 0; i < statusArr.Count; i++)
                            {
                                status[i] = statusArr[i].ToString();
                            }
                        }
                        else
                        {
                            status = new string[1];
                            status[0] = status_msg3;
                        }
                        // Only a successful login reads user data. On failure getdata gets id 0,
                        // an empty token and a fixed 2 for payment and active, and the shared
                        // fields are left alone.
                        if (is_success3)
                        {
                            try
                            {
                                // id, password and is_banned come from result.data.user, unlike
                                // the register replies, where they sit directly under result.data.
                                clientId = (int)(logInData["result"]["data"]["user"]["id"]);
                            }
                            catch (Exception e) { }
                            try
                            {
                                token = (logInData["result"]["data"]["user"]["password"]).ToString();
                            }
                            catch (Exception e)
                            {
                            }
                            try
                            {
                                active = (int)(logInData["result"]["data"]["user"]["is_banned"]);
                            }
                            catch (Exception e) { }
                            try
                            {
                                level_unlocked = (logInData["result"]["data"]["level_unlocked"]).ToString();
                            }
                            catch (Exception e)
                            {
                            }


                            // The token string is split the same way as the status message, and
                            // only tokenArray[0] is forwarded. An empty or null token stays a
                            // one-element array holding that value.
                            bool isJsonArray2 = false;
                            if (!string.IsNullOrEmpty(token))
                                if (token[0] == '[' && token[token.Length - 1] == ']')
                                    isJsonArray2 = true;
                            string[] tokenArray;
                            if (isJsonArray2)
                            {
                                JArray tokenArr = JArray.Parse(token);

                                tokenArray = new string[tokenArr.Count];
                                for (int i = 0; i < tokenArr.Count; i++)
                                {
                                    tokenArray[i] = tokenArr[i].ToString();
                                }
                            }
                            else
                            {
                                tokenArray = new string[1];
                                tokenArray[0] = token;
                            }

                            // Starts as an empty array so ShopData still gets a value when reading
                            // terms throws. The result of ShopData replaces payment.
                            JArray plans;
                            plans = new  JArray();
                            try
                            {
                           
                                plans = (JArray)logInData["result"]["data"]["terms"];
                            }
                            catch (Exception e)
                            {
                            }
                            payment = newRest.ShopData(plans, clientId);
                        
                            // Forwards the first token element together with the payment value
                            // just computed by ShopData.
                            getdata.LoginWithNumber(is_success3, status, status_code3, clientId, tokenArray[0], payment, active);
                        }
                        else
                        {
                            getdata.LoginWithNumber(is_success3, status, status_code3, 0, "", 2, 2);
                        }
                        // Set after getdata was called in both branches, so the flag means the
                        // reply was handled, not that the login succeeded.
                        logIn = true;
                    }
                }
                // Runs after every outcome, including the error path where a retry was just
                // started, so SetLevelUnlock can receive null.
                getdata.appcheck.SetLevelUnlock(level_unlocked);
            }
        }

        //login to game with number and call it
        public void LogInFunc(string phoneNumber, string password, string os, string cv, string osv,string deviceModel, string fireBaseToken , int ServerCounter, string prifix, string country)
        {
            StartCoroutine(LogIn(phoneNumber, password, os, cv, osv,deviceModel,fireBaseToken, ServerCounter, prifix, country));
        }

        //send register request to game
        public IEnumerator Register(string phoneNumber, string password, string code, string gender, string os, string cv, string osv, string deviceModel,string fireBaseToken, int ServerCounter, string prifix, string country)
        {
            // Reset before the address is chosen and set true only after a parsed reply.
            register = false;

            string url = null;
            if (ServerCounter == 1)
                url = url1;
            if (ServerCounter == 2)
                url = url2;
            if (ServerCounter == 3)
                url = url3;
            if (ServerCounter == 4)
                url = url4;
            if (ServerCounter == 5)
                url = url5;

            string typedNumber = phoneNumber, typedPrifix = prifix;
            // Same prefix rewrite as RequestingCode: two characters are removed, and the Iran
            // branch prepends 0 to the number and sends 0 as the prefix.
            prifix = prifix.Remove(0, 2);
            if (country == "Iran")
            {
                phoneNumber = "0" + phoneNumber;
                prifix = "0";
            }
            else
            {
                phoneNumber = prifix + phoneNumber;
            }
            // The verification code and gender are sent along with the rewritten number and the
            // escaped password.
            using (UnityWebRequest www = UnityWebRequest.Get(url + "register?phone_number=" + phoneNumber + "&password=" + Uri.EscapeDataString(password) + "&code=" + code + "&gender=" + gender + "&prifix=" + prifix + "&country=" + country))
            {
                www.SetRequestHeader("os", os);
                www.SetRequestHeader("cv", cv);
                www.SetRequestHeader("osv", osv);
                www.SetRequestHeader("device-model", deviceModel);
                www.SetRequestHeader("fcm-token", fireBaseToken);
                www.SetRequestHeader("store-id", ((int)newRest.storId).ToString());
                {
                    yield return www.SendWebRequest();
                    if (www.isNetworkError || www.isHttpError)
                    {
                        ServerCounter++;
                        if (ServerCounter > 5)
                        {
                            getdata.ShowServerDown(false);
                        }
                        else
                        {
                            // All twelve arguments are passed again, with the raw number and
                            // prefix and the raised counter.
                            RegisterFunc(typedNumber, password, code, gender, os, cv, osv, deviceModel, fireBaseToken, ServerCounter, typedPrifix, country);
                        }

                    }
                    else if (www.isDone)
                    {
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        registerData = JObject.Parse(json);
                        try
                        {
                            is_success4 = (bool)(registerData["status"]["is_success"]);
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_msg4 = (registerData["status"]["status_message"]).ToString();
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_code4 = (int)(registerData["status"]["status_code"]);
                        }
                        catch (Exception e) { }
                        
                        bool isJsonArray = false;
                        if (!string.IsNullOrEmpty(status_msg4))
                            if (status_msg4[0] == '[' && status_msg4[status_msg4.Length - 1] == ']')
                            isJsonArray = true;
                        string[] status;
                        if (isJsonArray)
                        {
                            JArray statusArr = JArray.Parse(status_msg4);

                            status = new string[statusArr.Count];
                            for (int i = 0; i < statusArr.Count; i++)
                            {
                                status[i] = statusArr[i].ToString();
                            }
                        }
                        else
                        {
                            status = new string[1];
                            status[0] = status_msg4;
                        }
                        // Both branches make the same SetRegister call. On failure, the shared
                        // clientId, token, payment and active still hold whatever an earlier
                        // request left in them.
                        if (is_success4)
                        {
                            try
                            {
                                // Register replies keep id, password, has_payment and is_banned
                                // directly under result.data.
                                clientId = (int)(registerData["result"]["data"]["id"]);
                            }
                            catch (Exception e) { }
                            try
                            {
                                token = (registerData["result"]["data"]["password"]).ToString();
                            }
                            catch (Exception e) { }
                            try
                            {
                                payment = (int)(registerData["result"]["data"]["has_payment"]);
                            }
                            catch (Exception e) { }
                            try
                            {
                                active = (int)(registerData["result"]["data"]["is_banned"]);
                            }
                            catch (Exception e) { }
                            getdata.SetRegister(is_success4, status, status_code4, clientId, token, payment, active);
                        }
                        else
                        {
                            getdata.SetRegister(is_success4, status, status_code4, clientId, token, payment, active);
                        }
                        // True once getdata has the reply, whether or not registration succeeded.
                        register = true;
                    }
                }
            }
        }

        //send register request to game and call its
        public void RegisterFunc(string phoneNumber, string password, string code, string gender, string os, string cv, string osv, string deviceModel,string fireBaseToken , int ServerCounter, string prifix, string country)
        {
            StartCoroutine(Register(phoneNumber, password, code, gender, os, cv, osv, deviceModel, fireBaseToken, ServerCounter, prifix, country));

           
        }

        //login to game with a google account
        public IEnumerator LogInByGmail(string idToken, string os, string cv, string osv, string deviceModel, string fireBaseToken)
        {
            // Posts the Google id token as a form field to a fixed host, with no ServerCounter and
            // no retry.
            WWWForm form = new WWWForm();
            form.AddField("id_token", idToken);
            loginGmail = false;
            using (UnityWebRequest www = UnityWebRequest.Post("http://game-api.example/api/auth_by_google?", form))
            {
                www.SetRequestHeader("os", os);
                www.SetRequestHeader("cv", cv);
                www.SetRequestHeader("osv", osv);
                www.SetRequestHeader("device_model", deviceModel);
                www.SetRequestHeader("fcm-token", fireBaseToken);
                www.SetRequestHeader("store-id", ((int)newRest.storId).ToString());
                {
                    yield return www.SendWebRequest();
                    // Only a finished reply without a network or HTTP error is parsed; otherwise
                    // every shared field is left as it was.
                    if (!(www.isNetworkError || www.isHttpError) && www.isDone)
                    {
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        gmailData = JObject.Parse(json);
                        try
                        {
                            is_success5 = (bool)(gmailData["status"]["is_success"]);
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_msg5 = (gmailData["status"]["status_message"]).ToString();
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_code5 = (int)(gmailData["status"]["status_code"]);
                        }
                        catch (Exception e) { }
                        // On success the shared id, token, payment and active fields are
                        // refreshed. Nothing here is forwarded to getdata, so callers read these
                        // fields after loginGmail turns true.
                        if (is_success5)
                        {
                            try
                            {
                                clientId = (int)(gmailData["result"]["data"]["id"]);
                            }
                            catch (Exception e) { }
                            try
                            {
                                token = (gmailData["result"]["data"]["password"]).ToString();
                            }
                            catch (Exception e) { }
                            try
                            {
                                payment = (int)(gmailData["result"]["data"]["has_payment"]);
                            }
                            catch (Exception e) { }
                            try
                            {
                                active = (int)(gmailData["result"]["data"]["is_banned"]);
                            }
                            catch (Exception e) { }
                        }
                        else
                        {
                            // On failure, status_msg5 is replaced by result.message.
                            status_msg5 = (string)(gmailData["result"]["message"]);
                        }
                    }
                    // Set after the request in every outcome, including network errors, so it
                    // marks completion, not success.
                    loginGmail = true;
                }
            }
        }

        //get code for logging again in game if we forget the password
        public IEnumerator GetForgetCode(string phoneNumber, int ServerCounter, string prifix, string country)
        {
            // Reset first and set true only after a parsed reply has been passed on.
            getCodeAgain = false;

            string url = null;
            if (ServerCounter == 1)
                url = url1;
            if (ServerCounter == 2)
                url = url2;
            if (ServerCounter == 3)
                url = url3;
            if (ServerCounter == 4)
                url = url4;
            if (ServerCounter == 5)
                url = url5;

            // Same raw-input capture and prefix rewrite as the registration requests, so a retry
            // starts again from the typed values.
            string typedNumber = phoneNumber, typedPrifix = prifix;
            prifix = prifix.Remove(0, 2);
            if (country == "Iran")
            {
                phoneNumber = "0" + phoneNumber;
                prifix = "0";
            }
            else
            {
                phoneNumber = prifix + phoneNumber;
            }
            // GET to send_forget_verification with the number, prefix and country in the same form
            // as registration.
            using (UnityWebRequest www = UnityWebRequest.Get(url + "send_forget_verification?phone_number=" + phoneNumber + "&prifix=" + prifix + "&country=" + country))
            {
                {
                    yield return www.SendWebRequest();
                    if (www.isNetworkError || www.isHttpError)
                    {
                        ServerCounter++;
                        if (ServerCounter > 5)
                        {
                            getdata.ShowServerDown(false);
                        }
                        else
                        {
                            GetForgetCodeFunc(typedNumber, ServerCounter, typedPrifix, country);
                        }

                    }
                    else if (www.isDone)
                    {
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        getCodeAgainData = JObject.Parse(json);
                        try
                        {
                            is_success6 = (bool)(getCodeAgainData["status"]["is_success"]);
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_msg6 = (getCodeAgainData["status"]["status_message"]).ToString();
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_code6 = (int)(getCodeAgainData["status"]["status_code"]);
                        }
                        catch (Exception e) { }

                        // Unlike the earlier requests, only the first message is kept:
                        // SetJsonArray returns the first array element or the text itself.
                        string status = SetJsonArray(status_msg6);

                        // getdata receives only the success value and that message; status_code6
                        // stays on this component.
                        getdata.ResiveForgetCod(is_success6, status);
                        getCodeAgain = true;
                    }
                }
            }
        }

        //get code for logging again in game if we forget the password them call its
        public void GetForgetCodeFunc(string phoneNumber, int ServerCounter, string prifix, string country)
        {
            StartCoroutine(GetForgetCode(phoneNumber, ServerCounter, prifix, country));
        }

        //get new password for logging again in game of we forget the password
        public IEnumerator GetNewPass(string phoneNumber, string code, string password, int ServerCounter)
        {
            // Reset first and set true after the reply has been handled.
            forgetPass = false;

            string url = null;
            if (ServerCounter == 1)
                url = url1;
            if (ServerCounter == 2)
                url = url2;
            if (ServerCounter == 3)
                url = url3;
            if (ServerCounter == 4)
                url = url4;
            if (ServerCounter == 5)
                url = url5;

            // The number is sent as passed, with no prefix rewrite, so the caller supplies it in
            // the form the server expects and a retry can reuse phoneNumber directly.
            using (UnityWebRequest www = UnityWebRequest.Get(url + "forget_pass?phone_number=" + phoneNumber + "&code=" + code + "&password=" + Uri.EscapeDataString(password)))
            {
                {
                    yield return www.SendWebRequest();
                    if (www.isNetworkError || www.isHttpError)
                    {
                        ServerCounter++;
                        if (ServerCounter > 5)
                        {
                            getdata.ShowServerDown(false);
                        }
                        else
                        {
                            // The retry passes the same three values with the raised counter.
                            GetNewPassFunc(phoneNumber, code, password, ServerCounter);
                        }

                    }
                    else if (www.isDone)
                    {
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        forgetPassData = JObject.Parse(json);
                        try
                        {
                            is_success7 = (bool)(forgetPassData["status"]["is_success"]);
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_msg7 = (forgetPassData["status"]["status_message"]).ToString();
                        }
                        catch (Exception e) { }
                        try
                        {
                            status_code7 = (int)(forgetPassData["status"]["status_code"]);
                        }
                        catch (Exception e) { }

                        string status = SetJsonArray(status_msg7);

                        // Only the success value and the first message reach getdata.
                        getdata.ReciveForgetPasword(is_success7, status);

                        forgetPass = true;
                    }
                }
            }
        }

        //get new password for logging again in game of we forget the password  and call its
        public void GetNewPassFunc(string phoneNumber, string code, string password, int ServerCounter)
        {
            StartCoroutine(GetNewPass(phoneNumber, code, password, ServerCounter));
        }

        //register with email
        public IEnumerator RegisterByEmail(string email, string phoneNumber, string password, string code, string gender, string os, string cv, string osv, string deviceModel, string fireBaseToken)
        {
            // Set true only inside the success branch, so a transport error leaves it false.
            registerEmail = false;
            // Fixed host, with no ServerCounter and no retry.
            using (UnityWebRequest www = UnityWebRequest.Get("http://game-api.example/api/register?email=" + email + "&phone_number=" + phoneNumber + "&password=" + password + "&code=" + code))
            {
                www.SetRequestHeader("os", os);
                www.SetRequestHeader("cv", cv);
                www.SetRequestHeader("osv", osv);
                www.SetRequestHeader("device_model", deviceModel);
                www.SetRequestHeader("fcm-token", fireBaseToken);
                www.SetRequestHeader("store-id", ((int)newRest.storId).ToString());
                {
                    yield return www.SendWebRequest();
                    if (!(www.isNetworkError || www.isHttpError) && www.isDone)
                    {
                        string json = Encoding.UTF8.GetString(www.downloadHandler.data);
                        registerEmailData = JObject.Parse(json);
                        // These reads have no try blocks, so a reply missing any of these fields
                        // throws and the coroutine ends with registerEmail still false.
                        is_success8 = (bool)(registerEmailData["status"]["is_success"]);

                        status_msg8 = (string)(registerEmailData["status"]["status_message"]);

                        status_code8 = (int)(registerEmailData["status"]["status_code"]);

                        if (is_success8)
                        {
                            clientId = (int)(registerEmailData["result"]["data"]["id"]);
                            token = (string)(registerEmailData["result"]["data"]["password"]);
                            payment = (int)(registerEmailData["result"]["data"]["has_payment"]);
                            active = (int)(registerEmailData["result"]["data"]["is_banned"]);
                        }
                        else
                        {
                            // On failure, status_msg8 is replaced by result.message.
                            status_msg8 = (string)(registerEmailData["result"]["message"]);
                        }
                        registerEmail = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the parameter endpoint once, without headers or retry, and decodes the body into
        /// a local string.
        /// </summary>
        public IEnumerator SendParams()
        {
            using (UnityWebRequest www = UnityWebRequest.Get("http://game-api.example/api/parameter?"))
            {
                yield return www.SendWebRequest();
                if (!(www.isNetworkError || www.isHttpError) && www.isDone)
                {
                    string json = Encoding.UTF8.GetString(www.downloadHandler.data);

                }
            }
        }

        //check the verification code sent to the phone number
        public IEnumerator VerificationCod(string phonNumber, string token,  int ServerCounter)
        {
            // Same counter-to-address mapping as the other phone requests; no completion flag is
            // kept for this call.
            string url = null;
            if (ServerCounter == 1)
                url = url1;
            if (ServerCounter == 2)
                url = url2;
            if (ServerCounter == 3)
                url = url3;
            if (ServerCounter == 4)
                url = url4;
            if (ServerCounter == 5)
                url = url5;

            // The token argument is sent as the code query value, and the number goes out as
            // passed, without the prefix rewrite.
            using (UnityWebRequest www = UnityWebRequest.Get(url + "verifcode?phone_number=" + phonNumber + "&code=" + token))
            {
                // Defaults reported to getdata when the reply lacks a field: false, null and -1.
                bool status = false;

                string status_msg = null;

                int statusCod = -1;


                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    ServerCounter++;
                    if (ServerCounter > 5)
                    {
                        getdata.ShowServerDown(false);
                    }
                    else
                    {
                        // The retry passes the same number and code with the raised counter.
                        VerificationCodFunc(phonNumber, token, ServerCounter);
                    }

                }
                else if (www.isDone)
                {
                    string json = Encoding.UTF8.GetString(www.downloadHandler.data);

                    JObject verifyData = JObject.Parse(json);


                    try
                    {
                        status = (bool)(verifyData["status"]["is_success"]);
                    }
                    catch (Exception e) { }
                    try
                    {
                        status_msg = (verifyData["status"]["status_message"]).ToString();
                    }
                    catch (Exception e) { }
                    try
                    {
                        statusCod = (int)(verifyData["status"]["status_code"]);
                    }
                    catch (Exception e) { }

                    // A null message from a missing field becomes an empty string here.
                    string message = SetJsonArray(status_msg);

                    getdata.ReciveVerificationCod(status, statusCod, message);
                }
            }
           


        }

        //check the verification code and call it
        public void VerificationCodFunc(string phonNumber, string token, int ServerCounter)
        {
            StartCoroutine(VerificationCod(phonNumber, token, ServerCounter));
        }

        /// <summary>
        /// Fetches the parameter endpoint with no retry. On failure ShowServerDown gets true, where
        /// the account requests pass false.
        /// </summary>
        public IEnumerator Parameter()
        {
            using (UnityWebRequest www = UnityWebRequest.Get("http://game-api.example/api/parameter?"))
            {
                string info = null;
                string force = null;
                string ban = null;
                string payment = null;
                string hasPaymentUserData = null;
                string notHasPaymentUserData = null;

               

                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                   
                    getdata.ShowServerDown(true);

                }
                else if (www.isDone)
                {
                    string json = Encoding.UTF8.GetString(www.downloadHandler.data);

                    JObject tempOb = new JObject();
                    // Parse throws if the body is not a JSON object, which ends the coroutine
                    // before any getdata field is written.
                    tempOb = JObject.Parse(json);

                    GameManager.Instance.infoRole = info;

                    getdata.forcecontent = force;
                    getdata.bancontent = ban;

                    getdata.paymentcontent = payment;
                    getdata.hasPaymentUserData = hasPaymentUserData;
                    getdata.notHasPaymentUserData = notHasPaymentUserData;
                }
            }
        }

        /// <summary>
        /// Builds a JSON object with both ids as quoted strings, Base64-encodes it and opens the
        /// payment page for it in the external browser.
        /// </summary>
        public IEnumerator OpenPaymentPage(int clientId,int packageid=0)
        {
            // Example: clientId 5 with the default packageid 0 gives
            // {"client_id":"5","package_id":"0"} before encoding.
            string json = "{\"client_id\":";
            string tempStr = ",\"package_id\":\"" + packageid.ToString() + "\"}";

            json = json + "\"" + clientId.ToString() + "\"" + tempStr;

            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(json);
            // The UTF-8 bytes of that JSON are Base64-encoded, and the text is appended after
            // /payment/.
            string correct = System.Convert.ToBase64String(toEncodeAsBytes);

            // Waits one frame before setting isgoPayment and handing off to the browser.
            yield return null;
            getdata.isgoPayment = true;
            //give urle to payment
            string url = "http://203.0.113.50/~gameapp";
            // The host comes from newRest.ServerCounter rather than a parameter. Counters 1 to 4
            // map to four hosts, anything else (including 5) keeps the first, and the develop flag
            // overrides all of them.
            if (newRest.ServerCounter == 1)
                url = "http://203.0.113.50/~gameapp";
            if (newRest.ServerCounter == 2)
                url = "http://203.0.113.51/~gameapp";
            if (newRest.ServerCounter == 3)
                url = "http://203.0.113.167/~gameapp";
            if (newRest.ServerCounter == 4)
                url = "http://203.0.113.205/~gameapp";

            if (newRest.isServerDevelop)
            {
                url = "http://203.0.113.205/~gameapp";
            }

            Application.OpenURL(url + "/payment/" + correct);

        }

        /// <summary>
        /// Returns the first message from a status string. Empty or null gives "", a JSON array
        /// gives its first element as text, and anything else comes back unchanged; for example
        /// ["x","y"] returns x.
        /// </summary>
        public string SetJsonArray(string str)
        {
            bool isJsonArray = false;
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            if (str[0] == '[' && str[str.Length - 1] == ']')
            {
                
                isJsonArray = true;
            }
            string[] status;
            if (isJsonArray)
            {
                // Text that merely starts with [ and ends with ] but is not valid JSON makes
                // JArray.Parse throw.
                JArray statusArr = JArray.Parse(str);
                // An empty array [] still gets one slot so that status[0] exists; it is set to an
                // empty string below.
                if(statusArr.Count!=0)
                    status = new string[statusArr.Count];
                else
                    status = new string[1];
                for (int i = 0; i < statusArr.Count; i++)
                {
                    status[i] = statusArr[i].ToString();
                }


                if (statusArr.Count == 0){
                    status[0] = "";
                }
            }
            else
            {
                status = new string[1];
                status[0] = str;
            }

            return status[0];
        }
    }

}
