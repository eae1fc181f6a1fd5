namespace IxriRen.RightClick.Units
{
    /// <summary>
    /// Indexes Unit.UnitCounts and the end screen's counters.
    /// </summary>
    public enum UnitType
    {
        Warrior,
        Gunner,
        Healer,
        Bomber,
        Giant,
    }
}
