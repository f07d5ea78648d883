/// <summary>
/// Holds a Wheeles value and a single float connectedAnchor, with no behaviour.
/// </summary>
public class WheelesSettings
{
    public Wheeles wheeles;
    public float connectedAnchor;
}
