/// <summary>
/// Seven selection kinds, COLOR1 through PROP, valued zero to six in order.
/// </summary>
public enum SELECTIONTYPE
{
    COLOR1 = 0,
    COLOR2 = 1,
    TYPE = 2,
    MODEL = 3,
    WHEELS = 4,
    SKIN = 5,
    PROP = 6
}
