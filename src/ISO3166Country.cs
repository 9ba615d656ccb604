/// <summary>
/// Holds one country's name, two- and three-letter codes, numeric code and dial codes. Values are
/// set only in the constructor, and DialCodes stays null when omitted.
/// </summary>
public class ISO3166Country {
    public string Name { get; private set; }
    public string Alpha2 { get; private set; }
    public string Alpha3 { get; private set; }
    public int NumericCode { get; private set; }
    public string[] DialCodes { get; private set; }

    public ISO3166Country(string name, string alpha2, string alpha3, int numericCode, string[] dialCodes = null) {
        Name = name;
        Alpha2 = alpha2;
        Alpha3 = alpha3;
        NumericCode = numericCode;
        DialCodes = dialCodes;
    }
}
