using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AlvoDex.Game
{
    /// <summary>
    /// A term's level menu. Without the term's bundle under levelPath it shows the download item
    /// (Levels); with it, one level a scene of the bundle, each loading its scene.
    /// </summary>
    [DisallowMultipleComponent]
    public class UpperLevelController : MonoBehaviour
    {
        /// <summary>
        /// Indexes 0-3 of the terms arrays in GameManager.
        /// </summary>
        public enum Term
        {
            Vocabulary,
            AnimalFarm,
            FirstWords,
            TruckPuzzles
        }

        public static UpperLevelController main;
        /// <summary>
        /// Where the downloaded bundles are kept; it ends with a separator, as Levels adds the file
        /// name straight to it.
        /// </summary>
        public static string levelPath
        {
            get { return Application.persistentDataPath + "/Levels/"; }
        }

        public Term termKind;
        public GameObject dlcList;
        public GameObject levelList;
        public GameObject levelTemplate;
        [HideInInspector]
        public List<GameObject> cloneList = new List<GameObject>();
        [HideInInspector]
        public bool hasLoaded;

        private void Awake()
        {
            main = this;
        }

        void Start()
        {
            string link = GameManager.Instance.termsLinks[(int)termKind];
            if (!string.IsNullOrEmpty(link) && File.Exists(levelPath + Path.GetFileName(link)))
            {
                dlcList.SetActive(false);
                levelList.SetActive(true);
                Init();
            }
            else
            {
                levelList.SetActive(false);
                dlcList.SetActive(true);
                dlcList.GetComponentInChildren<Levels>().Init(GameManager.Instance.termsNames[(int)termKind], link);
            }
        }

        /// <summary>
        /// Loads the term's bundle and makes one level button a scene it holds.
        /// </summary>
        public void Init()
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(levelPath + Path.GetFileName(GameManager.Instance.termsLinks[(int)termKind]));
            foreach (string scenePath in bundle.GetAllScenePaths())
            {
                GameObject level = Instantiate(levelTemplate, levelList.transform);
                level.name = Path.GetFileNameWithoutExtension(scenePath);
                level.SetActive(true);
                level.GetComponent<Button>().onClick.AddListener(() =>
                {
                    SceneManager.LoadScene(scenePath);
                });
                cloneList.Add(level);
            }
            hasLoaded = true;
            if (ScroollMenue.Instance != null)
            {
                ScroollMenue.Instance.GetInfo();
            }
        }

        /// <summary>
        /// Marks the term downloaded: "1" at its place in PlayerPrefs "package_id" and in
        /// GameManager.downloaded.
        /// </summary>
        public void SaveLevelData()
        {
            string[] packages = PlayerPrefs.GetString("package_id", "0,0,0,0").Split(',');
            packages[(int)termKind] = "1";
            PlayerPrefs.SetString("package_id", string.Join(",", packages));
            PlayerPrefs.Save();
            GameManager.Instance.downloaded[(int)termKind] = 1;
        }
    }
}
