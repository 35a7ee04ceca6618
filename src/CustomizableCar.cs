using UnityEngine;
using Drakkar;

/// <summary>
/// A car that wears a Customization_Set.
/// </summary>
public class CustomizableCar : State_Controller
{
	public Customization_Set Customization = new Customization_Set();
	public Animation MonkeyAnim;

	public void CustomizeAll()
	{
	}

	public void SetBossTarga()
	{
	}
}
