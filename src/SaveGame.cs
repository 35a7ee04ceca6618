/// <summary>
/// What the player keeps between runs.
/// </summary>
public class SaveGame
{
	/// <summary>
	/// Player.Read fills these nested objects in place, so each one needs its initializer.
	/// </summary>
	public Skills Skills = new Skills();
	public Options Options = new Options();
	public Customization_Set Customization = new Customization_Set();
	/// <summary>
	/// Each field's name is part of its save key, so renaming one drops its stored value.
	/// </summary>
	public int CurrentLevel;
	public float LevelSelectionFraction;
	public int TotalRespawn;
	public int TotalRaces;
	public int TotalTimeRecords;
	public int TotalPerfect;
	public int MultiplayerRaces;
	public int MultiplayerVictories;
	public int Ads_AddCoin_Counter;
	public int Ads_ShowAdsRace_Counter;
	public bool Ads_CanAddCoins;
}
