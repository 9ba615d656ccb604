namespace AlvoDex.Utility
{
    /// <summary>
    /// What a HelpingSystem or DragHelper points the child at.
    /// </summary>
    public enum HelperFunctionality
    {
        Cat,
        Turkey,
        TurkeyFlash,
        IceCreamTruck,
        IceCreamFactoryHand,
        IceCreamFactoryFlash,
        FireTruckHand,
        FireTruckFlash,
        TractorHand,
        TractorFlash,
        JunkHand,
        JunkFlash,
        IceCreamTruckRabbit,
        JunkBinLight,
        NextSequence
    }
}
