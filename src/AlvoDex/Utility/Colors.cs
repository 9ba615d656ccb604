namespace AlvoDex.Utility
{
    /// <summary>
    /// The turkey's colours, in the order of its colour swatches (TurkeyManager.colorsObjects).
    /// </summary>
    public enum Colors
    {
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Purple
    }
}
