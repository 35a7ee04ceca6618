using UnityEngine;
using Drakkar;
using Drakkar.TextBox;

/// <summary>
/// A car that wears a Customization_Set: its body, wheels, skin and the monkey's prop are child
/// objects named for the part they show, its colours come from the palette.
/// </summary>
public class CustomizableCar : State_Controller
{
	public static readonly Color[] Palette = {
		Color.white, Color.red, Color.green, new Color(0, 0, 1), new Color(1, 1, 0),
		new Color(1, .5f, 0), new Color(.5f, 0, .5f), Color.gray
	};

	public Customization_Set Customization = new Customization_Set();
	public Animation MonkeyAnim;
	public CCText Targa;

	public void CustomizeAll()
	{
		Customization_Set c = Customization;
		Part("Body", ResourcesList.instance.CarTypes[c.CarType].Name + " " + (c.Model + 1)).material.color = Palette[c.Color1];
		Part("Wheels", "wheels " + (c.WheelSet + 1)).material.color = Palette[c.Color2];
		Part("Skin", "skin " + (c.Skin + 1));
		Part("Prop", "prop " + (c.MonkeyProp + 1));
		if (Targa) Targa.Text = "";
	}

	/// <summary>The boss's name on the number plate.</summary>
	public void SetBossTarga()
	{
		if (Targa) Targa.Text = Customization.Name;
	}

	Renderer Part(string part, string look)
	{
		Transform t = transform.FindChild(part);
		if (t == null)
		{
			t = new GameObject(part).transform;
			t.parent = transform;
			t.gameObject.AddComponent<Renderer>();
		}
		t.renderer.material.name = look;
		return t.renderer;
	}
}
