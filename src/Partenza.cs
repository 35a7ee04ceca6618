using UnityEngine;
using Drakkar;

/// <summary>
/// The start lights: off, then red one a second, then all green for the go.
/// </summary>
public class Partenza : MonoBehaviour
{
	public Renderer[] Lights;

	void Awake()
	{
		Lights = new Renderer[4];
		for (int i = 0; i < Lights.Length; i++)
		{
			GameObject l = new GameObject("Light" + (i + 1));
			l.transform.parent = transform;
			Lights[i] = l.AddComponent<Renderer>();
		}
	}

	public void Init()
	{
		foreach (Renderer l in Lights)
			l.material.color = Color.gray;
	}

	public void Play()
	{
		Tweener.LerpCall(this, delegate(float t) {
			for (int i = 0; i < Lights.Length; i++)
				if (t * (Lights.Length + 1) >= i + 1)
					Lights[i].material.color = Color.red;
		}, delegate(float t) {
			foreach (Renderer l in Lights)
				l.material.color = Color.green;
		}, 5.0F);
	}
}
