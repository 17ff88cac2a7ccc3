/// <summary>
/// Achievement kinds; the CSV names them and the save keys use these names.
/// </summary>
public enum AchieveType
{
    WOODBOX_PUNCH_CNT,
    DRIVE_DISTANCE_MAX,
    DRIVE_DISTANCE_SUM
}
