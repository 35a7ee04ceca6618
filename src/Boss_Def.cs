/// <summary>
/// A boss: the look of its car and what beating it pays.
/// </summary>
public class Boss_Def
{
	public Customization_Set Custom = new Customization_Set();
	public Reward_Def Reward = new Reward_Def();
}
