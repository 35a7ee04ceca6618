/// <summary>
/// Bananas paid for beating a boss, and the models of the car type it unlocks.
/// </summary>
public class Reward_Def
{
	public int Bananas;
	public int UnlockType;
	public int[] Models;
}
