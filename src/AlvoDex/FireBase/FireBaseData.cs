/*
 * Logs named Firebase Analytics events through one component reached by Instance. The settings
 * events carry a volume parameter, and the level events carry one parameter named after the game.
 */
using Firebase.Analytics;
using UnityEngine;

namespace AlvoDex.FireBase
{
    /// <summary>
    /// Sends the game's analytics events. Instance makes the object on first use and keeps it
    /// across scene loads.
    /// </summary>
    [DisallowMultipleComponent]
    public class FireBaseData : MonoBehaviour
    {
        private static FireBaseData instance;
        public static FireBaseData Instance
        {
            get
            {
                // Unity's overloaded null test is also true once the object has been destroyed, so
                // a new one is made then.
                if (instance == null)
                {
                    instance = new GameObject("FireBaseData").AddComponent<FireBaseData>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        public void AnalyticsRegister()
        {
            FirebaseAnalytics.LogEvent("sign_up");
        }

        public void AnalyticsLogin()
        {
            FirebaseAnalytics.LogEvent("login");
        }

        public void Music(float volume)
        {
            FirebaseAnalytics.LogEvent("setting_music", "volume", volume);
        }

        public void Dialogue(float volume)
        {
            FirebaseAnalytics.LogEvent("setting_dialogue", "volume", volume);
        }

        public void LevelStart(string game, int level)
        {
            // The game string is used as the parameter name with the level as its value, so each
            // game logs under its own key.
            FirebaseAnalytics.LogEvent("level_start", game, level);
        }

        public void LevelEnd(string game, int level)
        {
            FirebaseAnalytics.LogEvent("level_end", game, level);
        }

        public void LevelExit(string game, int level)
        {
            FirebaseAnalytics.LogEvent("level_exit", game, level);
        }
    }
}
