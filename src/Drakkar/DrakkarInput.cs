using UnityEngine;
using Drakkar;

/// <summary>
/// Touch, keys and the arrow-key / joypad driver, read from the engine's Input once a frame.
/// Positions are in pixels from the top left. A touch release or a driver confirm is taken by the
/// first button that claims it.
/// </summary>
public static class DrakkarInput
{
	public enum TOUCH_STATUS { TOUCH_UP = 1, TOUCH_DOWN = 2, TOUCH_CLICK = 3 }

	public static Vector2 drag;
	public static int MaxGUIDriveSkip;
	internal static DrakkarSprite selected;

	static int frame = -1, claimed = -1, backTaken = -1;
	static bool touching, down, up, driving;
	static Vector2 position, downAt;

	static void Read()
	{
		if (frame == Frames.count) return;
		frame = Frames.count;
		touching = Input.touchCount > 0;
		down = up = false;
		drag = Vector2.zero;
		if (!touching) return;
		Touch t = Input.GetTouch(0);
		position = new Vector2(t.position.x, Screen.height - t.position.y);
		drag = new Vector2(t.deltaPosition.x, -t.deltaPosition.y);
		down = t.phase == TouchPhase.Began;
		up = t.phase == TouchPhase.Ended;
		if (down) { downAt = position; driving = false; }
	}

	public static bool GetTouch() { Read(); return touching; }
	public static bool GetTouchDown() { Read(); return down; }
	public static bool GetTouchUp() { Read(); return up; }
	public static Vector2 GetPosition() { Read(); return position; }
	public static bool IsDragging() { Read(); return touching && Vector2.Distance(position, downAt) > Screen.width * 0.013f; }
	public static bool IsInside(DrakkarSprite s) { Read(); return s != null && s.Shown && s.Area.Contains(position); }
	public static Vector3 GetAcceleration(int i) { return Input.acceleration; }

	static bool Usable(DrakkarSprite s) { return s != null && (s.button || s.slider) && s.Shown && s.gui.Focus; }

	static bool Confirmed(DrakkarSprite s)
	{
		return driving && selected == s && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0));
	}

	/// <summary>
	/// True when a touch ends (TOUCH_UP) or begins (TOUCH_DOWN) over a usable button, or the driver
	/// confirms it; a released button takes releaseState.
	/// </summary>
	public static bool Button(DrakkarSprite s, int status = (int)TOUCH_STATUS.TOUCH_UP, int releaseState = 0)
	{
		Read();
		if (!Usable(s) || claimed == frame) return false;
		bool hit = Confirmed(s);
		if (status == (int)TOUCH_STATUS.TOUCH_DOWN) hit |= down && s.Area.Contains(position);
		else hit |= up && s.Area.Contains(position) && s.Area.Contains(downAt);
		if (!hit) return false;
		claimed = frame;
		s.SetState(releaseState);
		return true;
	}

	public static bool ToggleButton(DrakkarSprite s, bool value)
	{
		if (Button(s)) value = !value;
		if (s != null) s.SetState(value ? 1 : 0);
		return value;
	}

	/// <summary>The value under a finger held on the slider, or stepped by the driver's left and right.</summary>
	public static float Slider(DrakkarSprite s, float value)
	{
		Read();
		if (s == null) return value;
		if (s.Shown && s.gui.Focus)
		{
			Rect a = s.Area;
			if (touching && a.Contains(downAt)) value = Mathf.Clamp01((position.x - a.x) / a.width);
			if (driving && selected == s)
			{
				if (Input.GetKeyDown(KeyCode.RightArrow)) value = Mathf.Clamp01(value + 0.1f);
				if (Input.GetKeyDown(KeyCode.LeftArrow)) value = Mathf.Clamp01(value - 0.1f);
			}
		}
		s.slider = true;
		s.value = value;
		return value;
	}

	/// <summary>The device's back key, once per press.</summary>
	public static bool GetBack()
	{
		if (backTaken == Frames.count || !Input.GetKeyDown(KeyCode.Escape)) return false;
		backTaken = Frames.count;
		return true;
	}

	public static bool NeedsGUIDriver() { Read(); return driving || DrakkarJoypad.JoyPad; }
	public static bool GUI_Driver_NextPage() { return Input.GetKeyDown(KeyCode.PageDown) || Input.GetKeyDown(KeyCode.JoystickButton5); }
	public static bool GUI_Driver_PrevPage() { return Input.GetKeyDown(KeyCode.PageUp) || Input.GetKeyDown(KeyCode.JoystickButton4); }

	/// <summary>
	/// Selects the top left button (or slider) of a focused GUI, then moves the selection with the
	/// arrow keys to the nearest one that way: one within (1 + MaxGUIDriveSkip) sprite sizes to the
	/// side goes first, the others only where there is none; left and right step a selected slider.
	/// </summary>
	public static void DriveGUI(DrakkarGUI gui)
	{
		Read();
		if (gui == null || !gui.Visible || !gui.Focus) return;
		Vector2 dir = Vector2.zero;
		if (Input.GetKeyDown(KeyCode.UpArrow)) dir.y = -1;
		if (Input.GetKeyDown(KeyCode.DownArrow)) dir.y = 1;
		if (Input.GetKeyDown(KeyCode.LeftArrow)) dir.x = -1;
		if (Input.GetKeyDown(KeyCode.RightArrow)) dir.x = 1;
		if (dir.x == 0 && dir.y == 0) return;
		driving = true;
		if (selected == null || selected.gui != gui || !Usable(selected))
		{
			selected = null;
			foreach (DrakkarSprite s in gui.SpriteTable.Values)
				if (Usable(s) && (selected == null || s.Area.y < selected.Area.y || s.Area.y == selected.Area.y && s.Area.x < selected.Area.x)) selected = s;
			return;
		}
		if (selected.slider && dir.x != 0) return;
		Rect from = selected.Area;
		DrakkarSprite best = null;
		float bestDist = float.MaxValue;
		foreach (DrakkarSprite s in gui.SpriteTable.Values)
		{
			if (s == selected || !Usable(s)) continue;
			Rect a = s.Area;
			float dx = a.x + a.width / 2 - from.x - from.width / 2, dy = a.y + a.height / 2 - from.y - from.height / 2;
			float along = dx * dir.x + dy * dir.y, side = Mathf.Abs(dir.x != 0 ? dy : dx);
			float reach = (1 + MaxGUIDriveSkip) * (dir.x != 0 ? from.height : from.width);
			if (along <= 0) continue;
			float dist = along + side + (side > reach ? Screen.width + Screen.height : 0);
			if (dist < bestDist) { bestDist = dist; best = s; }
		}
		if (best != null) selected = best;
	}
}

/// <summary>A joypad, when the engine reports one; none unless one is present.</summary>
public static class DrakkarJoypad
{
	public static bool JoyPad;

	public static bool Pause() { return JoyPad && Input.GetKeyDown(KeyCode.JoystickButton7); }
	public static bool GetBack() { return JoyPad && Input.GetKeyDown(KeyCode.JoystickButton1); }

	/// <summary>Looks for a controller now and every second after, for as long as the owner lives.</summary>
	public static void StartCheckingForController(MonoBehaviour owner, State_Controller sc)
	{
		JoyPad = Input.GetJoystickNames().Length > 0;
		Tweener.DelayCall(owner, t => StartCheckingForController(owner, sc), 1.0f);
	}
}
