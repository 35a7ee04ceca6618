/// <summary>
/// What a car picked up from the road last; each kind is tuned by Bonus_Config.
/// </summary>
public enum ROAD_BONUS
{
	NONE = 0,
	SPEED,
	MISSILE,
	WAVE,
	SHIELD
}
