/// <summary>
/// A car type: its name, how many models it has, and whether they start locked.
/// </summary>
public class CarType_Def
{
	public string Name;
	public int Models;
	public bool Locked;
}
