/// <summary>
/// Twelve track types valued zero to eleven: five COUNTRY variants, MOON, NEBULA, then five DESERT
/// variants.
/// </summary>
public enum TRACK_TYPE
{
    COUNTRY_CLEAR = 0,
    COUNTRY_SUNSET = 1,
    COUNTRY_NIGHT = 2,
    COUNTRY_FOG_DAY = 3,
    COUNTRY_FOG_NIGHT = 4,
    MOON = 5,
    NEBULA = 6,
    DESERT_CLEAR = 7,
    DESERT_NIGHT = 8,
    DESERT_SUNSET = 9,
    DESERT_SAND = 10,
    DESERT_FOG = 11
}
