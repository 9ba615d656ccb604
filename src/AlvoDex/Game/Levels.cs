/*
 * Runs one downloadable level entry: Init fills the name and size labels, choosing the size from
 * GameManager's termsSizes by UpperLevelController.main.termKind, and shows the download button
 * only when the bundle file is not already at its local path. From Start, a connectivity probe
 * repeats every second; it sets isConnected, and a network error shows warningNote. Download makes
 * sure the level folder exists, then a coroutine streams the bundle, shows progress against the
 * expected size in megabytes, and writes the bytes to filePath. After that, UpperLevelController
 * saves and rebuilds, and the view switches from the DLC list to the level list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
namespace AlvoDex.Game
{
    [DisallowMultipleComponent]
    public class Levels : MonoBehaviour
    {
        [Header("UI Settings")]
        public Image image;
        public Image background;
        public Text nameText;
        public GameObject progressBar;
        public Button downloadButton;
        public Text percentage;
        public GameObject warningNote;
        public GameObject size;
        public GameObject betaSize;
        string bundelUrl;
        string filePath;
        float fileSize;
        Animator animator;
        /// <summary>
        /// The first probe runs 0.01 s after Start, then once every repeatCycle second.
        /// </summary>
        private float startAfter = 0.01f;
        private float repeatCycle = 1f;
        bool isConnected = false;
        /// <summary>
        /// InvokeRepeating finds the method by this string, so it has to match CheckInternet
        /// exactly.
        /// </summary>
        string methodName;
        public void Start()
        {
            warningNote.SetActive(false);
            methodName = "CheckInternet";
            animator = GetComponent<Animator>();
            InvokeRepeating(methodName, startAfter, repeatCycle);
        }
        public void Init(string assetBundleName, string assetBundleUrl)
        {
            bundelUrl = assetBundleUrl;
            // The file name part of the URL is joined to levelPath with no separator, so levelPath
            // itself has to end with one. For example, a URL ending in "/pack1.unity3d" gives
            // levelPath + "pack1.unity3d".
            filePath = UpperLevelController.levelPath + System.IO.Path.GetFileName(assetBundleUrl);
            if(GameManager.Instance.betaVersion == 0)
            {
                nameText.text = assetBundleName;
            }
            else
            {
                nameText.text = "First Words!";
                warningNote.transform.GetChild(0).GetComponent<Text>().text = "Cannot Reach Server, Please Try Again Later!";
                warningNote.transform.GetChild(1).GetChild(0).GetComponent<UPersian.Components.RtlText>().text = "OK!";
            }
            // Each term kind reads its own slot: Vocabulary 0, AnimalFarm 1, FirstWords 2,
            // TruckPuzzles 3. A null or empty array gives 0, and any other kind leaves fileSize
            // unchanged.
            if (UpperLevelController.main.termKind == UpperLevelController.Term.Vocabulary)
            {
                if(GameManager.Instance.termsSizes != null && GameManager.Instance.termsSizes.Length != 0)
                {
                    fileSize = GameManager.Instance.termsSizes[0];
                }
                else
                {
                    fileSize = 0;
                }
            }
            else if (UpperLevelController.main.termKind == UpperLevelController.Term.AnimalFarm)
            {
                if (GameManager.Instance.termsSizes != null && GameManager.Instance.termsSizes.Length != 0)
                {
                    fileSize = GameManager.Instance.termsSizes[1];
                }
                else
                {
                    fileSize = 0;
                }
            }
            else if (UpperLevelController.main.termKind == UpperLevelController.Term.FirstWords)
            {
                if (GameManager.Instance.termsSizes != null && GameManager.Instance.termsSizes.Length != 0)
                {
                    fileSize = GameManager.Instance.termsSizes[2];
                }
                else
                {
                    fileSize = 0;
                }
            }
            else if (UpperLevelController.main.termKind == UpperLevelController.Term.TruckPuzzles)
            {
                if (GameManager.Instance.termsSizes != null && GameManager.Instance.termsSizes.Length != 0)
                {
                    fileSize = GameManager.Instance.termsSizes[3];
                }
                else
                {
                    fileSize = 0;
                }
            }
            if (GameManager.Instance.betaVersion == 0)
            {
                // A size of zero is treated as unknown and gets the fixed label in place of a
                // number.
                if (fileSize != 0)
                {
                    size.GetComponent<Text>().text = "حجم: " + fileSize.ToString() + "MB";
                }
                else
                {
                    size.GetComponent<Text>().text = "حجم: نامشخص";
                }
            }
            else
            {
                size.SetActive(false);
                betaSize.SetActive(true);
                // The beta build sets a fixed size, which CoDownload also uses as the divisor for
                // progress.
                fileSize = 4.96f;
                betaSize.GetComponent<Text>().text = "4.960 Mb";
            }
            bool fileExists = File.Exists(filePath);
            // A bundle already on disk counts as downloaded, so the button is hidden.
            downloadButton.gameObject.SetActive(!fileExists);
        }
        private void CheckInternet()
        {
            StartCoroutine(checkInternetConnection((bool connected) =>
            {
                if (connected)
                {
                    isConnected = true;
                }
                else
                {
                    isConnected = false;
                }
            }));
        }
        IEnumerator checkInternetConnection(Action<bool> action)
        {
            UnityWebRequest www = new UnityWebRequest("http://google.com");
            yield return www.SendWebRequest();
            // Only network-level failures count as offline; a response with an HTTP error status
            // still reports connected.
            if (www.isNetworkError)
            {
                action(false);
                // Because the probe repeats, the warning can be shown again each second while
                // offline, even after the user hides it.
                warningNote.SetActive(true);
            }
            else
            {
                action(true);
            }
            www.Dispose();
        }
        public void Download()
        {
            if (!System.IO.Directory.Exists(UpperLevelController.levelPath))
            {
                System.IO.Directory.CreateDirectory(UpperLevelController.levelPath);
            }
            StartCoroutine(CoDownload());
        }
        public void DisAbleWarning()
        {
            warningNote.SetActive(false);
            if (isConnected == true)
            {
                // Reloading the active scene rebuilds the level lists from scratch, but only once
                // the last probe succeeded.
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
        IEnumerator CoDownload()
        {
            animator.SetTrigger("Download");
            using (var www = new WWW(bundelUrl))
            {
                // The loop runs once per frame until the request finishes or reports an error.
                while (!www.isDone && string.IsNullOrEmpty(www.error))
                {
                    // The progress figure is megabytes received over the expected megabytes. For
                    // example, 2,480,000 bytes with fileSize 4.96 gives 2.48 / 4.96 * 100 = 50,
                    // shown as "50%".
                    percentage.text = (www.bytesDownloaded / 1000000f / fileSize * 100).ToString("00") + "%";
                    // If the real download is larger than fileSize the ratio passes 100, so the
                    // label is held at "100%".
                    if ((www.bytesDownloaded / 1000000f / fileSize * 100) > 100)
                    {
                        percentage.text = "100%";
                    }
                    yield return null;
                }
                if (!string.IsNullOrEmpty(www.error))
                {
                    warningNote.SetActive(true);
                    if (GameManager.Instance.betaVersion == 0)
                    {
                        warningNote.transform.GetChild(0).GetComponent<Text>().text = "دانلود ناموفق بود. لطفا دقایقی دیگر دوباره تلاش کنید.";
                    }
                    else
                    {
                        warningNote.transform.GetChild(0).GetComponent<Text>().text = "Cannot Reach Server, Please Try Again Later!";
                        warningNote.transform.GetChild(1).GetChild(0).GetComponent<UPersian.Components.RtlText>().text = "OK!";
                    }
                    // On failure the coroutine ends here, so nothing is written and the using
                    // block still disposes the request.
                    yield break;
                }
                // The whole bundle is held in memory and written to disk in one call, replacing
                // any file already at that path.
                File.WriteAllBytes(filePath, www.bytes);
            }
            // Level data is saved before Init, so the rebuilt list includes the new file.
            UpperLevelController.main.SaveLevelData();
            UpperLevelController.main.Init();
            UpperLevelController.main.dlcList.SetActive(false);
            UpperLevelController.main.levelList.SetActive(true);
            // Stops the repeating connectivity probe only after a successful download.
            CancelInvoke();
        }
    }
}
