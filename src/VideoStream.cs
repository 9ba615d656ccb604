/*
 * Plays a video through an AVPro MediaPlayer and overlays a remaining-time readout and a close
 * button that appears later. LoadVideo opens the file, then calls StartVideo if the open succeeds
 * and EndVideo if it fails. StartVideo shows the mask, sets isPlay and arms a five-second timer,
 * which Update later turns into isActiveCloseBtn. While isPlay is set, Update calls EndVideo once
 * playback passes the duration, and OnGUI draws the countdown. EndVideo is the shared exit: it
 * calls getData.LoadSceenFunc, hides the mask and the parent object, and clears both flags.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class VideoStream : MonoBehaviour
{

    public GetData getData;



    public GameObject maskVideo;
    public MediaPlayer _mediaPlayer;
    public bool isPressClose = false;
    public bool isActiveCloseBtn = false;
    public bool isPlay = false;
    bool startTimer = false;

    public float mytime = 0;

    GUIStyle guiStyle = new GUIStyle(); //create a new variable

    Queue<string> _eventLog = new Queue<string>(8);

    private int _width, _height;

    private float _durationSeconds;

    float _eventTimer = 1f;
    float width=1600f;
    float height=900f;

    MediaPlayer.FileLocation _nextVideoLocation;

    string _nextVideoPath;

    void Start()
    {
    }

    /// <summary>
    /// When url is false, filePath is resolved against StreamingAssets; when true, it is an
    /// absolute path or URL. Whether playback begins at once follows the player's m_AutoStart
    /// setting.
    /// </summary>
    public void LoadVideo(string filePath, bool url = false)
    {
        if (!url)
        {
            _nextVideoLocation = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;
        }
        else
        {
            _nextVideoLocation = MediaPlayer.FileLocation.AbsolutePathOrURL;
        }
        _nextVideoPath = filePath;

        bool success = _mediaPlayer.OpenVideoFromFile(_nextVideoLocation, _nextVideoPath, _mediaPlayer.m_AutoStart);
        if (!success)
        {
            Debug.LogError("Failed to open video!");
            EndVideo();
        }
        else
        {
            StartVideo();
        }
    }
    private void Update()
    {
        // mytime is an absolute Time.time deadline. For example, if the video starts at 12 s, the
        // close button appears on the first frame after 17 s.
        if (startTimer && mytime < Time.time)
        {
            isActiveCloseBtn = true;
            startTimer = false;
        }

        

        if (isPlay)
        {
            var time = _mediaPlayer.Control.GetCurrentTimeMs();
            var endTime = _mediaPlayer.Info.GetDurationMs();
            // The test is strictly greater, so the video ends only once the current time exceeds
            // the reported duration.
            if (time > endTime)
            {
                EndVideo();
            }
        }
       
    }

    public void EndVideo()
    {
        getData.LoadSceenFunc();
        maskVideo.SetActive(false);
        // The parent holds this component's object, so deactivating it also stops Update and OnGUI
        // from running here.
        transform.parent.gameObject.SetActive(false);
        isActiveCloseBtn = false;
        isPlay = false;
    }



    public void StartVideo()
    {
        maskVideo.SetActive(true);

        isPlay = true;
        mytime = Time.time + 5;
        startTimer = true;
    }

    void OnGUI()
    {
        if (_mediaPlayer == null)
        {
            return;
        }

        Texture boxTexture = (Texture)Resources.Load("Box");
        Texture cancelTexture = (Texture)Resources.Load("cancel");

        GUIContent cancelImage = new GUIContent(cancelTexture);

        GUI.contentColor = new UnityEngine.Color(1f, 1f, 1f, .5f);

        GUIContent boxImage = new GUIContent(boxTexture);

        // GUI coordinates are laid out in a 1600x900 design space and scaled to the screen. On
        // 1920x1080 both factors are 1.2, so x 1500 lands at 1800 px.
        float cvsWidth = Screen.width / width;
        float cvsHeight = Screen.height / height;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(cvsWidth, cvsHeight, 1));

        if (isPlay)
        {
            float time = _mediaPlayer.Control.GetCurrentTimeMs();
            float endTime = _mediaPlayer.Info.GetDurationMs();
            guiStyle.fontSize = 30;
            // GUIStyle.Draw only renders during Repaint events.
            if (Event.current.type == EventType.Repaint)
            {
                // Two box images drawn 45 units apart widen the backdrop behind the countdown
                // label.
                guiStyle.Draw(new Rect(1492, 845, 200, 45), boxImage, 2);
                guiStyle.Draw(new Rect(1537, 845, 200, 45), boxImage, 2);
            }
            GUI.contentColor = new UnityEngine.Color(0f, 0f, 0f, 1f);
            // Remaining seconds are (duration - current) / 1000. For example, 60000 ms minus 15000
            // ms shows 45 s.
            GUI.Label(new Rect(1500, 850, 200, 40), Helper.GetTimeString((endTime - time) / 1000f, false), guiStyle);
        }

        if (isActiveCloseBtn)
        {
            GUI.contentColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
            // The matrix is reset to identity, so the GUILayout button sits at the top-left at a
            // fixed 85x85 pixels on any screen size.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
            if (GUILayout.Button(cancelImage, GUILayout.Width(85), GUILayout.Height(85)))
            {
                EndVideo();
            }
        }
    }

}
