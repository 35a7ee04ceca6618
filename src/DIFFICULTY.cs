/// <summary>
/// Stored as its number in the save and cycled modulo 3 by the track select.
/// </summary>
public enum DIFFICULTY
{
	Easy = 0,
	Normal = 1,
	Hard = 2
}
