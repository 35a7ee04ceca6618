using UnityEngine;
using Drakkar;

/// <summary>
/// The loading screen: shown while a level loads, hidden by the level once it is up.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance;
	DrakkarGUI gui;

	void Awake()
	{
		instance = this;
		gui = GetComponent<DrakkarGUI>();
	}

	public static void Show(string level)
	{
		instance.gui.Show();
		instance.animation.Play("Loading");
		Application.LoadLevel(level);
	}

	public static void Hide()
	{
		instance.gui.Hide();
	}
}
