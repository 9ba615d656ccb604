namespace AlvoDex.TruckPuzzles
{
    /// <summary>
    /// The truck a scene builds; ScreenManager lays each one out in its own way.
    /// </summary>
    public enum TruckKind
    {
        None,
        FireTruck,
        IcecreamTruck,
        Trucktor,
        GarbageTruck
    }
}
