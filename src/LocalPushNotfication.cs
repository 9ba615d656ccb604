/*
 * Schedules four local reminder notifications through GleyNotifications, due 1, 3, 7 and 30 days
 * after the component starts. The last two are sent from a coroutine after a one-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class LocalPushNotfication : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
            GleyNotifications.Initialize(true);
            SetNotif();
        
    }

    public void SetNotif(){
        // TimeSpan(days, hours, minutes, seconds), so this one fires one day from now; the later
        // calls use 3, 7 and 30 days.
        GleyNotifications.SendNotification(null, "دوست من بیا با هم بازی کنیم ", new System.TimeSpan(1,0,0,0), "icon_2", "icon_1","Opened from Gley Minimized Notification");
        GleyNotifications.Initialize(false);
        GleyNotifications.SendNotification(null, "کجایی دوست من سه روزه که به پاپیتات سر نزدی؟ ", new System.TimeSpan(3,0,0,0), "icon_2", "icon_1","Opened from Gley Minimized Notification");
        StartCoroutine(SendLaterNotifications());
    }
    /// <summary>
    /// Waits one second before scheduling the two longer-range reminders.
    /// </summary>
    public IEnumerator SendLaterNotifications(){
        yield return new WaitForSeconds(1);
        GleyNotifications.Initialize(false);
        GleyNotifications.SendNotification(null, "اگر به پاپیتات سر نزنی هر چی خونده بودیم یادت میره هاااا ", new System.TimeSpan(7,0,0,0), "icon_2", "icon_1","Opened from Gley Minimized Notification");
        GleyNotifications.Initialize(false);
        GleyNotifications.SendNotification(null, "نکنه با پاپیتات قهر کردی که یک ماه بهش سر نزدی؟ ", new System.TimeSpan(30,0,0,0), "icon_2", "icon_1","Opened from Gley Minimized Notification");
    }

}
