/// <summary>
/// Whether a track has a boss, and which.
/// </summary>
public class BossInfo
{
	public bool BossPresent;
	public int BossNumber;
}
