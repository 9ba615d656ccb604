/*
 * Runs one persistent settings panel: the first instance survives scene loads and later ones
 * destroy themselves. Music and dialogue sliders set AudioManager source volumes, are stored in
 * PlayerPrefs and restored at start, and their buttons toggle between silent and the last audible
 * level. Opening the panel disables the 2D colliders found, and closing re-enables colliders and
 * sends both slider values to FireBaseData. It also shows a rules page laid out from a
 * comma-separated size string, the app version, a number from GameManager and two links.
 */
using AlvoDex.FireBase;
using AlvoDex.Game;
using AlvoDex.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingScript : MonoBehaviour
{
    static SettingScript instance;

    public static SettingScript Instance
    {
        get
        {
            return instance;
        }
    }

    public Slider musicSlider, dialogSlider;

    public GameObject contentScrool;
    public GameObject setingBtn, musicBtn, dialogBtn;
    public GameObject settingPanel;
    public GameObject rootSetting;
    public GameObject roolPage;
    public GameObject topBtn;
    public Sprite musicsprite, noMusicsprite, dialoguesprite, nodialoguesprite, closeSprite,backSprite;
    public AudioClip musicClip;

    public float musicVol;
    public float dialogVol;

    public AudioManager audioManager;
    List<Collider2D> colliders = new List<Collider2D>();
    Scene openedScene;
    public bool ismusicOff;
    public Text roolContent;
    public Text phonnumbertext;
    public Text versionText;
    public bool isShopOn;

    private void Start()
    {
        string phoneNumber = GameManager.Instance.phonnumber;
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        roolContent.text = GameManager.Instance.infoRole;
        if (!string.IsNullOrEmpty(phoneNumber))
        {
            // A value starting with '0' has that digit replaced by "+98 "; any other value leaves
            // the text unchanged.
            if (phoneNumber[0]=='0')
            {
                phonnumbertext.text = "+98 " + phoneNumber.Remove(0, 1);
            }
        }
        versionText.text = "Version " + Application.version;
        audioManager = FindObjectOfType<AudioManager>();

        // Saved volumes replace the slider and stored values only when a key exists; otherwise the
        // inspector values stay.
        if (PlayerPrefs.HasKey("musicValue"))
        {
            musicVol = PlayerPrefs.GetFloat("musicValue");
            musicSlider.value = musicVol;
        }

        if (PlayerPrefs.HasKey("dialogValue"))
        {
            dialogVol = PlayerPrefs.GetFloat("dialogValue");
            dialogSlider.value = dialogVol;
        }

        SetContentRool(GameManager.Instance.infoSizeRole);
    }

    public void OnvaluChangMusic()
    {
        audioManager.MusicAudioSource().volume = musicSlider.value;
        // At 0 only the icon changes; musicVol is updated just for non-zero values so OnClickMusic
        // can bring back the last audible level.
        if (musicSlider.value == 0)
        {
            musicBtn.GetComponent<Image>().sprite = noMusicsprite;
        }
        else
        {
            audioManager.MusicAudioSource().mute = false;
            musicBtn.GetComponent<Image>().sprite = musicsprite;
            musicVol = musicSlider.value;

        }
        PlayerPrefs.SetFloat("musicValue", musicSlider.value);
    }

    public void OnClickMusic()
    {
        // A slider at 0 counts as muted, so clicking restores musicVol; otherwise the current
        // level is kept and the slider drops to 0 with the source muted.
        if (musicSlider.value == 0)
        {
            audioManager.MusicAudioSource().mute = false;
            musicSlider.value = musicVol;
        }
        else
        {
            musicVol = musicSlider.value;
            musicBtn.GetComponent<Image>().sprite = noMusicsprite;
            musicSlider.value = 0;
            audioManager.MusicAudioSource().mute = true;


        }
    }

    public void OnvaluChangDilog()
    {
        // Dialogue never goes below 0.15, and that exact value serves as off; for example dragging
        // to 0.05 sets 0.15, shows the off icon and keeps the previous dialogVol.
        if (dialogSlider.value < 0.15f)
        {
            dialogSlider.value = 0.15f; 
        }
        audioManager.DialogueSource().volume = dialogSlider.value;
        if (dialogSlider.value == 0.15f)
        {
            dialogBtn.GetComponent<Image>().sprite = nodialoguesprite;
        }
        else
        {
            audioManager.DialogueSource().mute = false;
            dialogBtn.GetComponent<Image>().sprite = dialoguesprite;
            dialogVol = dialogSlider.value;

        }
        PlayerPrefs.SetFloat("dialogValue", dialogSlider.value);
    }

    public void OnClickDialog()
    {
        // Compares against the same 0.15f literal the slider is set to, so the equality holds
        // after a toggle.
        if (dialogSlider.value == 0.15f)
        {
            dialogSlider.value = dialogVol;
        }
        else
        {
            dialogVol = dialogSlider.value;
            dialogBtn.GetComponent<Image>().sprite = nodialoguesprite;
            dialogSlider.value = 0.15f;
        }
    }

    public void OnclickSetinBtn()
    {
        if(isShopOn)
            return;

        openedScene = SceneManager.GetActiveScene();
        settingPanel.SetActive(true);
        setingBtn.GetComponent<Button>().interactable = false;
        // FindObjectsOfType lists colliders on active objects only; disabling each stops
        // OnMouseDown handlers in the scene from firing while the panel is open.
        colliders.AddRange(FindObjectsOfType<Collider2D>());
        foreach (Collider2D coli in colliders)
            coli.enabled = false;

        if (openedScene.name == "2- TermsMenu")
        {
            FindObjectOfType<WordMove>().isSetingUp = true;
        }
    }

    public void OnclickClosSetting()
    {
        setingBtn.GetComponent<Button>().interactable = true;
        settingPanel.SetActive(false);

        FireBaseData.Instance.Music(musicSlider.value);
        FireBaseData.Instance.Dialogue(dialogSlider.value);
        colliders.Clear();
        // Colliders are found again instead of reusing the opening list, which is cleared before
        // and after this pass.
        colliders.AddRange(FindObjectsOfType<Collider2D>());
        foreach (Collider2D coli in colliders)
            coli.enabled = true;
        colliders.Clear();

        // Uses the scene recorded at open; if the panel is closed without having been opened,
        // openedScene holds a default Scene.
        if (openedScene.name == "2- TermsMenu")
        {
            FindObjectOfType<WordMove>().isSetingUp = false;
        }
    }
    public void Reset()
    {
        // Closes the panel and returns from the rules page to the main settings page.
        OnclickClosSetting();
        OnclickRBackRool();
    }

    public void OnclickRoolBtn()
    {
        roolPage.SetActive(true);
        rootSetting.SetActive(false);
        // Each opening puts the scroll content and text back at fixed y offsets of -345 and -14.
        contentScrool.GetComponent<RectTransform>().anchoredPosition = new Vector2(contentScrool.GetComponent<RectTransform>().anchoredPosition.x, -345);
        roolContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(roolContent.GetComponent<RectTransform>().anchoredPosition.x, -14); 

    }

    public void OnclickRBackRool()
    {
        roolPage.SetActive(false);
        rootSetting.SetActive(true);
    }

    public void SetContentRool(string size)
    {
        size = "-58 , -283 , 838 , 780";
        if (string.IsNullOrEmpty(size))
            return;

        // Expects four numbers in the order content y, text y, width, height; "-58 , -283 , 838 ,
        // 780" places the content at (0, -58), the text at y -283 and sizes both 838 by 780.
        string[] splitSize = size.Split(',');
        if (splitSize.Length == 0)
            return;
        
        bool err = false;
        float[] sizes = new float[splitSize.Length];
        for (int i = 0; i < splitSize.Length; i++)
        {
            sizes[i] = 0;
            try
            {
                sizes[i] = float.Parse(splitSize[i]);
            }
            catch (Exception)
            {

            }
            // A failed parse leaves 0, so a zero entry and an unreadable one both stop the layout
            // from changing.
            if (sizes[i] == 0)
                err = true;

        }
        if (err)
            return;
        

        contentScrool.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, sizes[0]);
        roolContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(roolContent.GetComponent<RectTransform>().anchoredPosition.x, sizes[1]);
        contentScrool.GetComponent<RectTransform>().sizeDelta = new Vector2(sizes[2], sizes[3]);
        roolContent.GetComponent<RectTransform>().sizeDelta = new Vector2(sizes[2], sizes[3]);
    }


    public void OnclickInstagamBtn()
    {
        Application.OpenURL(GameManager.Instance.instagramLink);
    }

    public void OnclickTelegramBtn()
    {
        Application.OpenURL(GameManager.Instance.telegramLink);
    }
}
