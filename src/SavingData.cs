using UnityEngine;

/// <summary>
/// Keeps the signed-in account: the full phone number under PlayerPrefs "ph" and its token under
/// "to". Loading hands both to GetData, which runs the app check with them.
/// </summary>
public class SavingData : MonoBehaviour
{
    public GetData getdata;

    public void SavePhoneNumber(string phoneNumber, string token)
    {
        PlayerPrefs.SetString("ph", phoneNumber);
        PlayerPrefs.SetString("to", token);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With no saved account both entries are empty, and the flag tells the app check so.
    /// </summary>
    public void LoadPhoneNumber()
    {
        bool hasAccount = PlayerPrefs.HasKey("ph") && PlayerPrefs.HasKey("to");
        getdata.LoadtData(new[] { PlayerPrefs.GetString("ph", ""), PlayerPrefs.GetString("to", "") }, hasAccount);
    }
}
