/// <summary>
/// Player limits that don't grow with level. The cash shop's slot purchases are clamped to
/// InventoryMaximumSlot (its comment: a cap of 200 with 180 slots cuts a 50-slot purchase to 20).
/// </summary>
public static class DefaultStatsPerLv
{
    public const int InventoryMaximumSlot = 200;
}
