using UnityEngine;
using Drakkar;

/// <summary>
/// The achievements screen: sprite Achi&lt;n&gt; names achievement n, state 1 when won. Back sends
/// "CloseAchievements" to the screen that opened it.
/// </summary>
public class AchieView : MonoBehaviour
{
	static AchieView instance;
	static State_Controller parent;
	DrakkarGUI gui;

	void Awake()
	{
		instance = this;
		gui = GetComponent<DrakkarGUI>();
	}

	public static void Show(State_Controller owner)
	{
		parent = owner;
		instance.gui.Show();
		instance.gui.Focus = true;
		for (int i = 0; i < Achievements.Keys.Length; i++)
		{
			DrakkarSprite s = instance.gui.GetSprite("Achi" + i);
			s.SetText(DrakkarText.Tables["Menu"][0][Achievements.Keys[i]]);
			s.SetState(Achievements.Won[i] ? 1 : 0);
		}
	}

	void Update()
	{
		DrakkarInput.DriveGUI(gui);
		if (DrakkarInput.Button(gui.GetSprite("Back")) || DrakkarInput.GetBack() || DrakkarJoypad.GetBack())
		{
			gui.Focus = false;
			gui.HideWithAnim();
			parent.Get_Msg("CloseAchievements");
		}
	}
}
