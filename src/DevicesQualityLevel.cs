/// <summary>
/// Device quality tiers from Low at 0 up to High at 2, with UnKnow last at 3.
/// </summary>
public enum DevicesQualityLevel
{
    Low,
    Mid,
    High,
    UnKnow
}
