/// <summary>
/// Wheel set referred to by WheelesSettings; nothing reads it.
/// </summary>
public class Wheeles
{
}
