/// <summary>
/// The store this build is published to, sent to the app check as store_id.
/// </summary>
public enum StorId
{
    Main
}
