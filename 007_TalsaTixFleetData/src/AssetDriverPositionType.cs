namespace TalsaTix.Fleet.Data
{
    /// <summary>
    /// Whose latest position a cache key holds; the number matches the position's view mode (0 = asset).
    /// </summary>
    public enum AssetDriverPositionType
    {
        Asset = 0,
        Driver = 1
    }
}
