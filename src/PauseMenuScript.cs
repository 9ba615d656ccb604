/*
 * Pauses and resumes a level: the settings button and pause menu swap visibility, Time.timeScale
 * goes to 0 or 1, AudioManager pauses or resumes all audio, and the gathered drag scripts are
 * disabled or re-enabled. Leaving for another scene first restores the time scale and resets
 * audio, since the time scale stays set across scene loads.
 */
using AlvoDex.Game;
using AlvoDex.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenuScript : MonoBehaviour
{
    List<DragParent> drags = new List<DragParent>();
    public GameObject pauseMenu;
    public GameObject settingBtn;

    public void Start()
    {
        // Resets a time scale that a paused earlier scene may have left at 0.
        Time.timeScale = 1;
    }

    public void showPauseMenu(bool showEnable)
    {
        // Drag scripts are gathered on every call; the list keeps only those of hidden objects
        // from earlier calls, so a drag hidden while paused is still turned back on.
        initiateDrags();
        if (showEnable)
        {
            settingBtn.SetActive(false);
            pauseMenu.SetActive(true);
            Time.timeScale = 0;
            AudioManager.instance.PauseAll();
            disableAllDrags(false);
        }
        else
        {
            settingBtn.SetActive(true);
            pauseMenu.SetActive(false);
            Time.timeScale = 1;
            AudioManager.instance.UnpauseAll();
            disableAllDrags(true);
        }
    }

    void disableAllDrags(bool isActive)
    {
        foreach (DragParent drag in drags)
            drag.enabled = isActive;
    }

    public void gotoHome(string homeSceneName)
    {
        Time.timeScale = 1;
        AudioManager.instance.resetAllAudio(true);
        SceneManager.LoadScene(homeSceneName);
    }

    public void restartLevel(string levelSceneName)
    {
        Time.timeScale = 1;
        AudioManager.instance.resetAllAudio(true);
        SceneManager.LoadScene(levelSceneName);
    }

    void initiateDrags()
    {
        // Entries on active objects are dropped because the searches below find them again, which
        // keeps each script listed once.
        drags.RemoveAll(drag => drag == null || drag.gameObject.activeInHierarchy);
        drags.AddRange(FindObjectsOfType<DragScriptInCat>());
        drags.AddRange(FindObjectsOfType<DragScriptInGoat>());
        drags.AddRange(FindObjectsOfType<DragScriptInDonkey>());
        drags.AddRange(FindObjectsOfType<TruckDrag>());
        drags.AddRange(FindObjectsOfType<LimberDrag>());
        drags.AddRange(FindObjectsOfType<binDrag>());
    }
}
