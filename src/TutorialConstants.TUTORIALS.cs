/// <summary>
/// Eight tutorial identifiers, CUSTOMIZATION through CAMERA_CHANGE, valued zero to seven in order.
/// </summary>
public enum TUTORIALS
{
    CUSTOMIZATION = 0,
    STATS = 1,
    RACING = 2,
    BONUSES = 3,
    TILTING = 4,
    RACE_JOYPAD = 5,
    WARNING = 6,
    CAMERA_CHANGE = 7
}
