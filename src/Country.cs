using UnityEngine;

/// <summary>
/// The country list of the sign-in screen: name, phone prefix, number length (0 for no fixed
/// length) and flag share one index, and the list is shown in 20 boxes of ten.
/// </summary>
public class Country : MonoBehaviour
{
    public string[] countries;
    public string[] phoneCountry;
    public short[] phoneCountryDigites;
    public Sprite[] flagCountries;
    public GameObject[] countryBoxUi = new GameObject[20];

    /// <summary>
    /// The index of the country with this name, or -1.
    /// </summary>
    public int countryIndex(string name)
    {
        return System.Array.IndexOf(countries, name);
    }
}
