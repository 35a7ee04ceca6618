// Stands in for the Unity player: loads the menu level, runs frames of 1/30 s and feeds the game
// touches, keys, tilt and a pad through the engine stand-in's Input, one command a line:
//   tap NAME    a touch down and up over sprite NAME (of the focused screen first)
//   tapat X Y   the same at a screen point, in pixels from the top left
//   drag X1 Y1 X2 Y2 S  a finger down at X1 Y1 that moves to X2 Y2 over S seconds of frames and
//               lifts there (the same point twice holds it still)
//   key NAME    a key press (Escape is the device's back key)
//   tilt X Y    the accelerometer
//   stick X     the pad's stick, from -1 (left) to 1 (right)
//   wait S      runs S seconds of frames
//   show        prints the screen as text
// Usage: Host [--prefs FILE] [--realtime] [--pad] [SCRIPT]   (commands from SCRIPT, or else from
// standard input; --realtime runs the frames at the pace of the clock, as two hosts on a LAN need;
// --pad reports one game pad, whose buttons are the keys JoystickButton0 to JoystickButton7)
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using Drakkar;
using Drakkar.TextBox;

static class Program
{
	const float FRAME = 1 / 30f;
	static bool realTime;

	static int Main(string[] args)
	{
		string script = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs") PlayerPrefs.FilePath = args[++i];
			else if (args[i] == "--realtime") realTime = true;
			else if (args[i] == "--pad") Input.joysticks = new[] { "pad" };
			else script = args[i];
		}
		Application.SceneBuilder = Scenes.Build;
		Application.LoadNow(GameManager_SC.MainMenuLevel);
		Frames.Step(FRAME);
		TextReader input = script == null ? Console.In : File.OpenText(script);
		string line;
		while (!Application.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string error = Run(line);
			if (error != null) Console.WriteLine("! " + error);
		}
		return 0;
	}

	public static string Run(string line)
	{
		string[] w = line.Split(' ', 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
		case "tap":
			DrakkarSprite s = Find(arg);
			if (s == null) return "no sprite " + arg + " on screen";
			Rect a = s.Area;
			Touch(a.x + a.width / 2, a.y + a.height / 2, a.x + a.width / 2, a.y + a.height / 2, 0);
			return null;
		case "tapat":
			float[] p = Numbers(arg);
			Touch(p[0], p[1], p[0], p[1], 0);
			return null;
		case "drag":
			float[] d = Numbers(arg);
			Touch(d[0], d[1], d[2], d[3], d[4]);
			return null;
		case "key":
			KeyCode k;
			if (!Enum.TryParse(arg, true, out k)) return "no key " + arg;
			Input.PressKey(k);
			Wait(2 * FRAME);
			return null;
		case "tilt":
			float[] t = Numbers(arg);
			Input.acceleration = new Vector3(t[0], t[1], 0);
			return null;
		case "stick":
			Input.axes["Horizontal"] = Numbers(arg)[0];
			return null;
		case "wait":
			Wait(Numbers(arg)[0]);
			return null;
		case "show":
			Console.Write(Show());
			return null;
		}
		return "unknown command " + w[0];
	}

	static float[] Numbers(string s)
	{
		return Array.ConvertAll(s.Split(' ', StringSplitOptions.RemoveEmptyEntries), x => float.Parse(x, CultureInfo.InvariantCulture));
	}

	static void Wait(float seconds)
	{
		for (int i = 0; i < Mathf.RoundToInt(seconds / FRAME) && !Application.quitRequested; i++)
		{
			Frames.Step(FRAME);
			if (realTime) System.Threading.Thread.Sleep((int)(FRAME * 1000));
		}
	}

	// A finger down, moved to the end point over the seconds' frames, and up there.
	static void Touch(float x, float y, float toX, float toY, float seconds)
	{
		Vector2 from = new Vector2(x, Screen.height - y), to = new Vector2(toX, Screen.height - toY);
		int frames = Mathf.RoundToInt(seconds / FRAME);
		Input.SetTouch(from, TouchPhase.Began);
		Frames.Step(FRAME);
		for (int i = 1; i <= frames; i++)
		{
			Input.SetTouch(Vector3.Lerp(from, to, (float)i / frames), TouchPhase.Moved);
			Wait(FRAME);
		}
		Input.SetTouch(to, TouchPhase.Ended);
		Wait(2 * FRAME);
	}

	static DrakkarSprite Find(string name)
	{
		DrakkarSprite found = null;
		foreach (DrakkarGUI gui in D_DrakkarGUI.Table.Values)
		{
			DrakkarSprite s = gui ? gui.GetSprite(name) : null;
			if (s != null && s.Shown && (found == null || gui.Focus)) found = s;
		}
		return found;
	}

	public static string Show()
	{
		StringBuilder o = new StringBuilder();
		o.AppendLine("level " + Application.loadedLevelName + ", " + Time.realtimeSinceStartup.ToString("0.0") + " s");
		foreach (DrakkarGUI gui in D_DrakkarGUI.Table.Values)
		{
			if (!gui || !gui.Visible) continue;
			o.AppendLine("screen " + gui.name + (gui.Focus ? " (focus)" : ""));
			foreach (DrakkarSprite s in gui.SpriteTable.Values)
			{
				if (!s.Shown) continue;
				o.Append("  " + s.name);
				if (s.Text != "") o.Append(" \"" + s.Text.Replace("\n", " ") + "\"");
				if (s.button) o.Append(" [button]");
				if (s.IsSelectedByDriver()) o.Append(" [selected]");
				if (s.State != 0) o.Append(" state " + s.State);
				if (s.slider) o.Append(" value " + s.Value.ToString("0.00"));
				if (s.alpha != 1) o.Append(" alpha " + s.alpha.ToString("0.00"));
				if (s.Area.x != s.rect.x) o.Append(" at " + s.Area.x.ToString("0"));
				o.AppendLine();
			}
		}
		foreach (GameObject go in Frames.All)
		{
			if (!go.activeInHierarchy) continue;
			StateMachine m = go.GetComponent<StateMachine>();
			if (m) o.AppendLine("machine " + go.name + ": " + StateName(m));
			foreach (AudioSource a in go.GetComponents<AudioSource>())
				if (a.isPlaying && a.clip != null)
					o.AppendLine("sound " + go.name + ": " + a.clip.name + " at " + a.volume.ToString("0.00") + (a.paused ? " (paused)" : ""));
			TrackIconGenerator icon = go.GetComponent<TrackIconGenerator>();
			if (icon && Mathf.Abs(go.transform.position.x) < Screen.width / 2) o.AppendLine("icon " + go.name + ":" + Parts(go.transform));
		}
		return o.ToString();
	}

	internal static string StateName(StateMachine m)
	{
		Type states = m.GetType().GetNestedType("STATES");
		return m.CurrentState < 0 ? "-" : states == null ? m.CurrentState.ToString() : Enum.GetName(states, m.CurrentState);
	}

	// The icon's active parts: texts as name=text, others by name.
	static string Parts(Transform t)
	{
		StringBuilder o = new StringBuilder();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!c.gameObject.activeSelf) continue;
			CCText text = c.GetComponent<CCText>();
			if (text) o.Append(" " + c.gameObject.name + "=" + text.Text);
			else if (c.childCount > 0) o.Append(" " + c.gameObject.name + Parts(c));
			else if (!c.GetComponent<Renderer>() && !c.GetComponent<QuadMapper>()) o.Append(" " + c.gameObject.name);
		}
		return o.ToString();
	}
}
