/// <summary>
/// Where a car to evacuate stands with the tow truck; it starts uncoupled.
/// </summary>
public enum EvacuationState
{
    NotCoupled,
    Coupled,
    Decoupled
}
