/*
 * Runs the car customisation screen each frame. While the tutorial shows, only the touch that
 * closes it is read. Otherwise each part button steps that part of Car.Customization on and
 * redraws the car and its labels. Confirm copies the look into the save and writes it, then moves
 * on by mode: a two-player client waits, a single-player track with a boss shows it, and anything
 * else loads the map. Config must run before the screen shows, so that the car starts from the
 * saved look.
 */
using UnityEngine;
using Drakkar;

/// <summary>
/// The customisation screen on CustomizeGUI: one button a part of the look (SELECTIONTYPE) steps
/// it on, a locked car can be looked at but not raced, Confirm keeps the look and goes to the
/// race, or to its boss first.
/// </summary>
public class CustomizeCar : MonoBehaviour
{
	public static CustomizeCar instance;

	public CustomizableCar Car;

	internal bool tutMode;

	/// <summary>
	/// Update casts an index into SELECTIONTYPE, so this order must follow that enum's values.
	/// Labels and the values array in ShowLook are parallel to it.
	/// </summary>
	static readonly string[] Parts = { "Color1", "Color2", "Type", "Model", "Wheels", "Skin", "Prop" };
	static readonly string[] Labels = { "Colour 1", "Colour 2", "Car", "Model", "Wheels", "Skin", "Prop" };
	/// <summary>
	/// Wheels, skins and props each wrap after this many choices.
	/// </summary>
	const int CHOICES = 4;

	DrakkarGUI gui;

	void Awake()
	{
		instance = this;
		gui = GetComponent<DrakkarGUI>();
	}

	/// <summary>Puts the saved look on the car.</summary>
	public void Config()
	{
		Car.Customization.CopyFrom(Player.SaveGame.Customization);
		ShowLook();
	}

	void Update()
	{
		gui.GetSprite("Tut1_Title").SetEnable(tutMode);
		gui.GetSprite("Tut1_Text").SetEnable(tutMode);
		gui.GetSprite("Tut1_TouchToContinue").SetEnable(tutMode);
		if (tutMode)
		{
			// The touch that ends the tutorial presses nothing under it.
			MainMenu_SC.instance.tutorialTime += DrakkarTime.GUIdeltaTime;
			// tutorialTime must pass 0.5 s before a touch counts, so touches in the first half
			// second are ignored.
			if (MainMenu_SC.instance.tutorialTime > 0.5f && (DrakkarInput.GetTouchUp() || DrakkarJoypad.GetBack() || Input.GetKeyDown(KeyCode.JoystickButton0)))
			{
				tutMode = false;
				// Plays CustomTut backwards.
				gui.animation["CustomTut"].speed = -1.0f;
			}
			return;
		}

		DrakkarInput.DriveGUI(gui);
		for (int part = 0; part < Parts.Length; part++)
		{
			if (DrakkarInput.Button(gui.GetSprite(Parts[part])))
			{
				MainMenu_SC.instance.PlayClick();
				Next((SELECTIONTYPE)part);
			}
		}

		if (DrakkarInput.Button(gui.GetSprite("Confirm")))
		{
			MainMenu_SC.instance.PlayClick();
			Player.SaveGame.Customization.CopyFrom(Car.Customization);
			Player.Save();
			if (Player.Multiplayer)
				MainMenu_SC.instance.SendLook();
			gui.Focus = false;
			// A two-player client waits for the server's track; the boss preview is single player.
			if (Player.Multiplayer && !Player.isServer)
			{
				gui.HideWithAnim();
				MainMenu_SC.instance.Get_Msg("waitForServer");
			}
			else if (!Player.Multiplayer && Player.BossList[Player.SaveGame.CurrentLevel].BossPresent)
			{
				MainMenu_SC.instance.Get_Msg("showBoss");
			}
			else
			{
				gui.HideWithAnim();
				if (Player.Multiplayer)
					GameManager_SC.Send(MainMenu_SC.instance.NView, "RemoteLoadMap", (float)Player.SaveGame.CurrentLevel);
				Player.LoadLevelFromPlayer = true;
				LoadingManager.Show(ResourcesList.GetMapNameFromTrack(Player.SaveGame.CurrentLevel));
			}
		}

		if (DrakkarInput.Button(gui.GetSprite("Back")) || DrakkarInput.GetBack() || DrakkarJoypad.GetBack())
		{
			MainMenu_SC.instance.PlayClick();
			gui.Focus = false;
			gui.HideWithAnim();
			MainMenu_SC.instance.Get_Msg("levels");
		}
	}

	void Next(SELECTIONTYPE part)
	{
		Customization_Set c = Car.Customization;
		switch (part)
		{
		case SELECTIONTYPE.COLOR1:
			c.Color1 = (c.Color1 + 1) % CustomizableCar.Palette.Length;
			break;
		case SELECTIONTYPE.COLOR2:
			c.Color2 = (c.Color2 + 1) % CustomizableCar.Palette.Length;
			break;
		case SELECTIONTYPE.TYPE:
			// Model goes back to 0 with each new type, because the old index may exceed the new
			// type's Models.
			c.CarType = (c.CarType + 1) % ResourcesList.instance.CarTypes.Length;
			c.Model = 0;
			break;
		case SELECTIONTYPE.MODEL:
			// With 3 models, for example, model 2 steps on to 0.
			c.Model = (c.Model + 1) % ResourcesList.instance.CarTypes[c.CarType].Models;
			break;
		case SELECTIONTYPE.WHEELS:
			c.WheelSet = (c.WheelSet + 1) % CHOICES;
			break;
		case SELECTIONTYPE.SKIN:
			c.Skin = (c.Skin + 1) % CHOICES;
			break;
		case SELECTIONTYPE.PROP:
			c.MonkeyProp = (c.MonkeyProp + 1) % CHOICES;
			break;
		}
		ShowLook();
	}

	void ShowLook()
	{
		Customization_Set c = Car.Customization;
		Car.CustomizeAll();
		int[] values = { c.Color1, c.Color2, c.CarType, c.Model, c.WheelSet, c.Skin, c.MonkeyProp };
		for (int part = 0; part < Parts.Length; part++)
			gui.GetSprite(Parts[part]).SetText(Labels[part] + " " + (values[part] + 1));
		gui.GetSprite("Name").SetText(ResourcesList.instance.CarTypes[c.CarType].Name);
		bool locked = Player.IsCarLocked(c.CarType, c.Model);
		gui.GetSprite("Locked").SetEnable(locked);
		gui.GetSprite("Confirm").SetEnableButton(!locked);
	}
}
