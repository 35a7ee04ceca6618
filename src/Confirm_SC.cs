using UnityEngine;
using Drakkar;

/// <summary>
/// The question and alert box over every screen. Show asks Yes or No: Yes sends its message to the
/// owner, No (or back) sends "NO". ShowAlert has one OK that sends its message.
/// </summary>
public class Confirm_SC : MonoBehaviour
{
	static Confirm_SC instance;
	DrakkarGUI gui;
	State_Controller owner;
	string msg;
	bool alert;

	void Awake()
	{
		instance = this;
		gui = GetComponent<DrakkarGUI>();
	}

	public static void Show(string text, State_Controller owner, string msg)
	{
		Open(text, owner, msg, false);
	}

	public static void ShowAlert(string text, State_Controller owner, string msg)
	{
		Open(text, owner, msg, true);
	}

	static void Open(string text, State_Controller owner, string msg, bool alert)
	{
		instance.owner = owner;
		instance.msg = msg;
		instance.alert = alert;
		DrakkarGUI gui = instance.gui;
		gui.GetSprite("Text").SetText(text);
		gui.GetSprite("Yes").SetEnableButton(!alert);
		gui.GetSprite("No").SetEnableButton(!alert);
		gui.GetSprite("OK").SetEnableButton(alert);
		gui.Show();
		gui.Focus = true;
	}

	void Update()
	{
		DrakkarInput.DriveGUI(gui);
		bool back = DrakkarInput.GetBack() || DrakkarJoypad.GetBack();
		if (DrakkarInput.Button(gui.GetSprite("Yes")) || DrakkarInput.Button(gui.GetSprite("OK")) || (alert && back))
			Close(msg);
		else if (DrakkarInput.Button(gui.GetSprite("No")) || back)
			Close("NO");
	}

	void Close(string reply)
	{
		gui.Focus = false;
		gui.Hide();
		owner.Get_Msg(reply);
	}
}
