using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// Pages through a row of screens: the content moves back SelectedFraction pages along x, a
	/// drag scrolls it, and on release it settles on the nearest page.
	/// </summary>
	public class Scroll2DViewport : MonoBehaviour
	{
		public Vector2 SelectedFraction;
		public float PageWidth = Screen.width;
		public Transform Content;

		public void AddFraction(float x, float y)
		{
			SelectedFraction.x += x;
			SelectedFraction.y += y;
		}

		// After the frame's updates, so that it shows the page they chose.
		void LateUpdate()
		{
			if (DrakkarInput.IsDragging()) SelectedFraction.x -= DrakkarInput.drag.x / PageWidth;
			if (DrakkarInput.GetTouchUp()) SelectedFraction.x = Mathf.Floor(SelectedFraction.x + 0.5f);
			Vector3 p = Content.localPosition;
			p.x = -SelectedFraction.x * PageWidth;
			Content.localPosition = p;
		}
	}

	/// <summary>A coloured quad.</summary>
	public class QuadMapper : MonoBehaviour
	{
		public Color color = Color.white;

		public void SetColor(Color c)
		{
			color = c;
			if (renderer) renderer.material.color = c;
		}
	}
}
