using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AlvoDex.Game
{
    /// <summary>
    /// The data that lives across scenes: the account, the terms the app check hands on, the shop
    /// state and the map's first-visit flags. Instance makes the object on first use and keeps it
    /// across scene loads.
    /// </summary>
    [DisallowMultipleComponent]
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;
        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("GameManager").AddComponent<GameManager>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        [Header("Account")]
        public string phonnumber;
        public int clientId;
        public string firebaseToken;
        public bool isServerDevelop;
        public string storId;
        public int betaVersion;
        public DateTime serverDate;
        public int nowTime;

        // Four entries, one a term, so a scene opened before any app check still starts.
        [Header("Terms")]
        public int[] firstTime = new int[4];
        public string[] termsNames = new string[4];
        public string[] termsLinks = new string[4];
        public float[] termsSizes = new float[4];
        public int[] downloaded = new int[5];
        /// <summary>
        /// One comma list of unlocked level ids a term, as NewRestAppCheck.SetLevelUnlock builds it.
        /// </summary>
        public string[] levelUnlocked = new string[4];

        [Header("Shop")]
        public bool[] isTermsOpen = new bool[4];
        public string[] priseTermes = new string[4];
        public string[] contentTermes = new string[4];
        public string[] openAnotherTermes = new string[4];
        public string[] paymentLink = new string[4];
        public int[] remindDays = new int[4];

        [Header("Ads")]
        public int regularCount;
        public int rewardedCount;
        public int foceInternet;
        public int regularCounter;
        public int rewardedCounter;

        [Header("Info")]
        public string infoRole;
        public string infoSizeRole;
        public string telegramLink;
        public string instagramLink;

        [Header("Map")]
        public bool isFirstTime = true;
        public int firstTimeDoorInt;
        public int findRabbitCounter;
        public int AnimationState;

        /// <summary>
        /// Records a level unlock for package (1-4) in levelUnlocked and keeps it in PlayerPrefs
        /// "levelUnlocked", the JSON array of {package_id, level_id} that the next app check sends.
        /// </summary>
        public void SaveUnlockData(int package, int level)
        {
            string levels = levelUnlocked[package - 1];
            levelUnlocked[package - 1] = string.IsNullOrEmpty(levels) ? level.ToString() : levels + "," + level;

            JArray unsent = PlayerPrefs.HasKey("levelUnlocked") ? JArray.Parse(PlayerPrefs.GetString("levelUnlocked")) : new JArray();
            unsent.Add(new JObject { ["package_id"] = package, ["level_id"] = level });
            PlayerPrefs.SetString("levelUnlocked", unsent.ToString(Formatting.None));
            PlayerPrefs.Save();
        }
    }
}
