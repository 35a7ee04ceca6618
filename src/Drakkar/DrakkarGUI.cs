using System.Collections.Generic;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// A screen of sprites, loaded from the view Resources/GUI/&lt;object name&gt;: one sprite a line,
	/// "name;x;y;width;height;flags;text" in pixels from the top left. Flags: b = a button, h = starts
	/// hidden, &gt;Other = moved by the driver of sprite Other.
	/// </summary>
	public class DrakkarGUI : MonoBehaviour
	{
		public bool Focus;
		public Dictionary<string, DrakkarSprite> SpriteTable = new Dictionary<string, DrakkarSprite>();
		public Transform[] CustomTransforms = new Transform[0];

		void Awake()
		{
			D_DrakkarGUI.Table[name] = this;
			if (!D_DrakkarGUI.MainGUI) D_DrakkarGUI.MainGUI = this;

			TextAsset view = Resources.Load("GUI/" + name) as TextAsset;
			if (view == null) return;
			foreach (string line in view.text.Split('\n'))
			{
				string[] f = line.TrimEnd('\r').Split(';');
				if (f.Length < 5 || line.StartsWith("#")) continue;
				DrakkarSprite s = new DrakkarSprite();
				s.name = f[0];
				s.gui = this;
				s.rect = new Rect(float.Parse(f[1]), float.Parse(f[2]), float.Parse(f[3]), float.Parse(f[4]));
				string flags = f.Length > 5 ? f[5] : "";
				s.button = flags.Contains("b");
				s.enable = !flags.Contains("h");
				if (flags.Contains(">")) s.follows = flags.Substring(flags.IndexOf('>') + 1);
				s.text = f.Length > 6 ? f[6] : "";
				SpriteTable[s.name] = s;
			}
		}

		public DrakkarSprite GetSprite(string sprite)
		{
			DrakkarSprite s;
			return SpriteTable.TryGetValue(sprite, out s) ? s : null;
		}

		public bool Visible { get { return gameObject.activeInHierarchy; } }

		public void Show() { gameObject.SetActive(true); }

		public void Hide() { gameObject.SetActive(false); }

		/// <summary>The hide animation is a blank placeholder, so the screen goes at once.</summary>
		public void HideWithAnim()
		{
			if (animation) animation.Play("Hide");
			Hide();
		}
	}

	public static class D_DrakkarGUI
	{
		public static DrakkarGUI MainGUI;
		public static DrakkarGUI currentGUI;
		public static Dictionary<string, DrakkarGUI> Table = new Dictionary<string, DrakkarGUI>();

		/// <summary>A sprite of the current GUI; one it doesn't have is a blank that shows nothing.</summary>
		public static DrakkarSprite SPRITE(string sprite)
		{
			return currentGUI.GetSprite(sprite) ?? new DrakkarSprite { name = sprite, gui = currentGUI, enable = false };
		}
	}

	public enum TimeSlices { RealTime }

	public class SpriteState
	{
		public enum StateConfigs { SpriteColor }
	}

	public class Tracker
	{
		public bool Enable;
	}

	/// <summary>What moves a sprite: a driver transform, followed while the tracker is on, and an offset.</summary>
	public class SpriteDriver
	{
		public Tracker Tracker = new Tracker();
		public Vector2 Offset;
		internal string name;
		Transform driver;

		public Transform Driver
		{
			get { return driver ? driver : (driver = new GameObject(name + " driver").transform); }
		}

		internal Vector2 Shift { get { return Tracker.Enable && driver ? (Vector2)driver.localPosition : Vector2.zero; } }
	}

	public class DrakkarSprite
	{
		public string name;
		public bool enable = true;
		internal bool button, slider;
		internal DrakkarGUI gui;
		internal Rect rect;
		internal string text = "", follows;
		internal int state;
		internal float alpha = 1, value;
		internal Vector2 scale = new Vector2(1, 1);
		internal Color color = Color.white;
		SpriteDriver driven;

		public SpriteDriver DrivenBy
		{
			get
			{
				if (follows != null) return gui.GetSprite(follows).DrivenBy;
				return driven ?? (driven = new SpriteDriver { name = name, Offset = new Vector2(rect.x, rect.y) });
			}
		}

		/// <summary>Where the sprite is on screen now, its driver's move included.</summary>
		public Rect Area
		{
			get
			{
				Vector2 shift = follows != null || driven != null ? DrivenBy.Shift : Vector2.zero;
				Vector2 at = driven != null ? driven.Offset : new Vector2(rect.x, rect.y);
				return new Rect(at.x + shift.x, at.y + shift.y, rect.width, rect.height);
			}
		}

		public bool Shown
		{
			get
			{
				Rect a = Area;
				return enable && gui.Visible && a.x < Screen.width && a.y < Screen.height && a.x + a.width > 0 && a.y + a.height > 0;
			}
		}

		public string Text { get { return text; } }
		public int State { get { return state; } }
		public float Value { get { return value; } }

		public void SetEnable(bool e) { enable = e; }
		public void SetEnableButton(bool e) { enable = e; button = e; }
		public void SetState(int s) { state = s; }
		public void SetText(string t) { text = t; }
		public void SetAlpha(float a) { alpha = a; }
		public void SetScale(float x, float y) { scale = new Vector2(x, y); }
		public void SetColor(Color c) { color = c; }
		public void SetDrivenOffset(float x, float y) { DrivenBy.Offset = new Vector2(x, y); }
		public bool IsSelectedByDriver() { return DrakkarInput.selected == this; }

		/// <summary>Goes to the state after the given time, on GUI time.</summary>
		public void LerpToState(int target, float time, AnimationCurve curve, TimeSlices slice, SpriteState.StateConfigs config)
		{
			Tweener.LerpCallGUI(gui, null, t => state = target, time, curve);
		}
	}
}
