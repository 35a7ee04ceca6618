/// <summary>
/// Five sound channels, ENGINE through FAF, with values zero to four.
/// </summary>
public enum SOUND_CHANNEL
{
    ENGINE = 0,
    SKIDS = 1,
    OFFROAD = 2,
    NOS = 3,
    FAF = 4
}
