/// <summary>
/// Gauge rows whose value is a bone's turn about the vertical and needs unwrapping across ±180
/// (People compares them with the TestGaugeIndex row id); the ids follow the turn gauges
/// HeadTurn 1, SpineTurn 2, PelvisTurn 3, KneesTurn 4.
/// </summary>
public enum BoneType
{
    BONETYPE_HEAD = 1,
    BONETYPE_HIP = 2,
    BONETYPE_PELVIS = 3,
    BONETYPE_KNEES = 4,
}
