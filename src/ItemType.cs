/// <summary>
/// What a task counts or asks for.
/// </summary>
public enum ItemType
{
    Default,
    No,
    CarEvacuated,
    TreeChoped,
    TreeDelivered,
    LogInCart,
    TimeRace,
    LogDelivery
}
