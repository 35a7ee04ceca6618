using UnityEngine;

namespace Drakkar.TextBox
{
	/// <summary>A text in the world; what it shows is laid out again when its Text changes.</summary>
	public class CCText : MonoBehaviour
	{
		public string Text = "";
		internal string shown = "";

		public void UpdateText() { shown = Text; }

		void LateUpdate()
		{
			if (shown != Text) UpdateText();
		}
	}

	public static class TextLookup
	{
		static readonly string[] numbers = new string[100];

		/// <summary>The number's text, kept for reuse from 0 to 99.</summary>
		public static string ToStringLookup(this int n)
		{
			if (n < 0 || n >= numbers.Length) return n.ToString();
			return numbers[n] ?? (numbers[n] = n.ToString());
		}
	}
}
