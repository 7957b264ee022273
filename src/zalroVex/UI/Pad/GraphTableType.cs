namespace zalroVex.UI.Pad
{
    /// <summary>
    /// MT_Data_Graph.Type of the charts drawn as axis bars (ThreeAxisGraphItem): 10, 12 and 13 as
    /// club-head offsets (10 with two axes), 14 as wrist angles.
    /// </summary>
    public enum GraphTableType
    {
        TRACE_IMPACT_FIRST = 10,
        ATTACK_ANGLE = 12,
        SLICE = 13,
        ROTATION = 14,
    }

    /// <summary>
    /// Gauge styles by MT_Data_TestGaugeIndex.ChangeType, the same values as GaugeChangeType.
    /// </summary>
    public enum TestGaugeSliderType
    {
        TwoDirection = GaugeChangeType.TwoDirections,
        ThreeRange = GaugeChangeType.ThreeRange,
        ThreeRangePositive = GaugeChangeType.ThreeRangePosi,
    }
}
