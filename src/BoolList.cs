/// <summary>
/// A row of flags (tutorials seen, tracks locked).
/// </summary>
public class BoolList
{
	bool[] flags;

	public BoolList(int count)
	{
		flags = new bool[count];
	}

	public bool this[int i]
	{
		get { return flags[i]; }
		set { flags[i] = value; }
	}

	public int Lenght
	{
		get { return flags.Length; }
	}

	public void Reset(bool value)
	{
		for (int i = 0; i < flags.Length; i++) flags[i] = value;
	}
}
