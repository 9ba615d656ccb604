/*
 * Loads a level's stored times from PlayerPrefs.
 */
using System.Security.Policy;
using UnityEngine;

public class LevelData
{
    public LevelData(string levelName)
    {
        // The string is read as three floats separated by '&'. For example, "12.5&20&15" gives
        // bestTime 12.5, silverTime 20 and goldTime 15. An empty or missing entry leaves all three
        // times at 0.
        var dataString = PlayerPrefs.GetString(levelName);
        if (dataString == "")
        {
            return;
        }

        var levelDataStr = dataString.Split('&');
        bestTime = float.Parse(levelDataStr[0]);
        silverTime = float.Parse(levelDataStr[1]);
        goldTime = float.Parse(levelDataStr[2]);
    }

    public float bestTime { get; set; }
    public float silverTime { get; set; }
    public float goldTime { get; set; }
}
