/// <summary>
/// Headlight modes, in the order HeadLights cycles them.
/// </summary>
public enum LightStates
{
    OFF,
    NEAR,
    FAR
}
