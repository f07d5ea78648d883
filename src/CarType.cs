/// <summary>
/// The garage's cars, in the order of PlayerData.Initialize.
/// </summary>
public enum CarType
{
    UAZKozelStock_1,
    UAZBuhankaStock_2,
    UAZPatriotStock_3,
    UAZKozel_4,
    UAZBuhanka1_5,
    UAZPatriot_6,
    UAZPickup1_7,
    UAZBuhanka2_8,
    UAZPickup2_9
}
