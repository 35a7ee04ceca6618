/*
 * Shows a road chunk's props and items while any camera can see this renderer, and deactivates
 * them when none can.
 */
using UnityEngine;

public class VisibilityCheck : MonoBehaviour {
	public RoadChunk Chunk;
	
	void OnBecameVisible() {
		foreach(GameObject p in Chunk.PropsList)
			p.SetActive(true);
		
		foreach(GameObject i in Chunk.Items)
			i.SetActive(true);
	}
	
	void OnBecameInvisible() {
		foreach(GameObject p in Chunk.PropsList)
			p.SetActive(false);
		
		foreach(GameObject i in Chunk.Items)
			i.SetActive(false);
	}
}
