using UnityEngine;
using Drakkar;

/// <summary>
/// The customisation screen on CustomizeGUI.
/// </summary>
public class CustomizeCar : MonoBehaviour
{
	public static CustomizeCar instance;

	public CustomizableCar Car;

	internal bool tutMode;

	public void Config()
	{
	}
}
