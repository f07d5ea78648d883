/// <summary>
/// How the game scene is played; Default until the player chooses in the menu.
/// </summary>
public enum GameRegime
{
    Default,
    Missions,
    Free
}
