/*
 * Holds shared timing state for a hint on the next-scene button, plus a toggle for the settings
 * root under SettingScript.Instance.
 */
using AlvoDex.TruckPuzzles;
using UnityEngine;
namespace AlvoDex.Utility
{
    public class ManagersParent : MonoBehaviour
    {
        public float startHelpTime = 4f;
        [HideInInspector]
        public bool enableHelpForNextScene;
        [HideInInspector]
        public float sceneStart=float.MaxValue; // check if last click has been more than 4 s
        [HideInInspector]
        public Vector3 nextSceneBtnPositoin;

        public TruckKind truckKind;
        
        public void DisableNextSceneHelp()
        {
            sceneStart = float.MaxValue;
            enableHelpForNextScene = false;
        }

        public void CheckForNextSceneHelp()
        {
            // With sceneStart at float.MaxValue the difference is hugely negative, so nothing
            // fires until other code sets sceneStart. With sceneStart 10 and startHelpTime 4, a
            // call at 14.2 fires and restarts the count, so the next can fire at 18.2.
            if (Time.time - sceneStart >= startHelpTime)
            {
                sceneStart= Time.time;
                enableHelpForNextScene = true;
            }
        }

        public void ChangeVolumeSetting(bool active)
        {
            SettingScript.Instance.rootSetting.SetActive(active);
        }
        
    }
}
