using System;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public bool isTimerStart;
    float endTime;
    public Text TimerText;
    public Text tryAgainText;
    TimeSpan timeLeft;
    public GetData getdata;
    public Color tryColor;
    // Start is called before the first frame update
    void Start()
    {
        isTimerStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the time left as whole seconds, e.g. 75.9 s is shown as 01:15.
        if(Time.time < endTime&&isTimerStart)
        {
            timeLeft = TimeSpan.FromSeconds((int)( endTime - Time.time));
            TimerText.text = timeLeft.ToString(@"mm\:ss");
        }      
        // A listener is added only once per countdown because isTimerStart is cleared; whatever
        // starts a new countdown (SendToken, ResiveForgetCod, TrayAgain) clears the old one.
        if(Time.time > endTime && isTimerStart)
        {
            isTimerStart = false;
            TimerText.gameObject.SetActive(false);
            getdata.tryAgainObj.transform.GetChild(0).GetComponent<Text>().color = tryColor;
            getdata.tryAgainObj.GetComponent<Button>().onClick.AddListener(() => getdata.TrayAgain());
        }
    }

    public void StartTimer()
    {
        // The countdown length is fixed at 120 seconds.
        endTime = Time.time + (120);
        isTimerStart = true;
        TimerText.gameObject.SetActive(true);
    }
}
