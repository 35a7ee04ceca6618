/// <summary>
/// The player's settings.
/// </summary>
public class Options
{
	public float Music = 0.8f;
	public float Sfx = 0.8f;
	public bool TiltToSteer;
	public bool HighQuality = true;
	public DIFFICULTY Difficulty = DIFFICULTY.Normal;
}
