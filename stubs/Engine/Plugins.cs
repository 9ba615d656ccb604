// Stand-ins for the plugins the game calls: the AVPro video player (MediaPlayer opens a path or URL
// and then plays for a duration the host may set), Gley's local notifications (recorded, not
// shown) and Firebase Analytics (events recorded, not sent).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

        /// <summary>How long an opened video plays, in milliseconds; the host may set it.</summary>
        public float durationMs = 10000f;
        public bool m_AutoStart = true;
        float openedAt = -1f;

        /// <summary>The path or URL last opened.</summary>
        public string OpenedPath { get; private set; }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoStart)
        {
            if (string.IsNullOrEmpty(path)) return false;
            OpenedPath = path;
            openedAt = Time.time;
            return true;
        }

        public MediaPlayer Control => this;
        public MediaPlayer Info => this;
        public float GetCurrentTimeMs() => openedAt < 0 ? 0f : (Time.time - openedAt) * 1000f;
        public float GetDurationMs() => OpenedPath == null ? 0f : durationMs;
    }

    public static class Helper
    {
        public static string GetTimeString(float totalSeconds, bool showMilliseconds)
        {
            int s = (int)Math.Max(0, totalSeconds);
            return (s / 60).ToString("00") + ":" + (s % 60).ToString("00");
        }
    }
}

public static class GleyNotifications
{
    /// <summary>The notifications scheduled: (text, delay).</summary>
    public static readonly List<(string text, TimeSpan delay)> Scheduled = new List<(string, TimeSpan)>();

    public static void Initialize(bool cancelPending) { if (cancelPending) Scheduled.Clear(); }

    public static void SendNotification(string title, string text, TimeSpan timeDelay, string smallIcon, string largeIcon, string customData) =>
        Scheduled.Add((text, timeDelay));
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        /// <summary>Every event logged: (name, parameter name, value).</summary>
        public static readonly List<(string name, string parameter, object value)> Events = new List<(string, string, object)>();

        public static void LogEvent(string name) => Events.Add((name, null, null));
        public static void LogEvent(string name, string parameterName, string parameterValue) => Events.Add((name, parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, double parameterValue) => Events.Add((name, parameterName, parameterValue));
    }
}
