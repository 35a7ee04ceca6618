// Stand-in for the Unity engine's components: cameras, renderers, audio, animation, particles,
// physics and networking keep the values set on them and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, depth, farClipPlane = 300;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Frames.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.camera) return go.camera;
				return null;
			}
		}

		// One screen pixel is one world unit, centred on the camera, looking along its forward axis.
		public Ray ScreenPointToRay(Vector3 p)
		{
			// Unlike Unity, which projects through the camera's field of view, this stub casts
			// parallel rays, so fieldOfView and aspect have no effect.
			Transform t = transform;
			return new Ray(t.position + t.right * (p.x - Screen.width / 2f) + t.up * (p.y - Screen.height / 2f), t.forward);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public bool isVisible { get; private set; }

		// Seen while enabled and within the main camera's far plane; the behaviours beside it
		// hear OnBecameVisible / OnBecameInvisible when that changes.
		internal static void CheckVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in Frames.All)
			{
				if (!go || !go.activeInHierarchy) continue;
				Renderer r = go.renderer;
				if (!r) continue;
				bool seen = r.enabled && cam && Vector3.Distance(cam.transform.position, r.transform.position) <= cam.farClipPlane;
				if (seen == r.isVisible) continue;
				r.isVisible = seen;
				go.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] points = new Vector3[0];
		public float width;
		public void SetVertexCount(int n) { Array.Resize(ref points, n); }
		/// <summary>
		/// Only the start width is kept, while Unity's line uses both widths.
		/// </summary>
		public void SetWidth(float start, float end) { width = start; }
		public void SetPosition(int i, Vector3 p) { points[i] = p; }
	}

	public class AudioClip : Object { }

	// A clip is a blank placeholder one second long.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, isPlaying, paused;
		float played;
		public void Play() { isPlaying = true; paused = false; played = 0; }
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { if (isPlaying) paused = true; }
		public void UnPause() { paused = false; }
		/// <summary>
		/// Unlike Unity, where PlayOneShot leaves the source's clip and volume alone and mixes over
		/// what is playing, this stub replaces both and restarts.
		/// </summary>
		public void PlayOneShot(AudioClip c, float v) { clip = c; volume = v; Play(); }

		internal override void Tick()
		{
			if (!isPlaying || paused || loop) return;
			played += Time.deltaTime;
			if (played > 1) isPlaying = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float time, speed = 1, length = 1;
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	// Every clip is a blank placeholder one second long; playing it only runs its time.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string clip]
		{
			get
			{
				if (!states.TryGetValue(clip, out AnimationState s)) states[clip] = s = new AnimationState { name = clip };
				return s;
			}
		}
		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string clip) { return this[clip].enabled; }
		public void Play(string clip) { Stop(); this[clip].enabled = true; this[clip].time = 0; }
		/// <summary>
		/// There is no blending here: the clip starts at once and all others stop.
		/// </summary>
		public void CrossFade(string clip, float fade) { if (!IsPlaying(clip)) Play(clip); }
		public void Stop() { foreach (AnimationState s in states.Values) s.enabled = false; }
		public void Stop(string clip) { this[clip].enabled = false; }

		internal override void Tick()
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time > s.length || s.time < 0) s.enabled = false;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationZ = 64
	}

	// Integrates velocity into position and angular velocity (degrees a second) into rotation;
	// there are no collisions and no gravity.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public float mass = 1;
		public RigidbodyConstraints constraints;
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }

		internal override void Tick()
		{
			if (isKinematic) return;
			Vector3 v = velocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			transform.position = transform.position + v * Time.deltaTime;
			Vector3 a = angularVelocity * Time.deltaTime;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) a.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) a.z = 0;
			transform.rotation = Quaternion.Euler(a.x, a.y, a.z) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool enabled = true;
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		// Hits the nearest enabled collider whose bounds the ray enters within distance, on the
		// layers of the mask.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject go in Frames.All)
			{
				Collider c = go.activeInHierarchy ? go.collider : null;
				if (!c || !c.enabled || (layerMask & (1 << go.layer)) == 0) continue;
				// The box is the collider's size around the object's position, with rotation and
				// scale ignored. A ray starting inside it hits at distance 0, whereas Unity does
				// not report colliders that contain the ray's origin.
				float d = Enter(ray, c.bounds);
				if (d >= 0 && d <= distance && d < hit.distance)
					hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
			}
			return hit.collider != null;
		}

		static float Enter(Ray r, Bounds b)
		{
			float near = 0, far = float.MaxValue;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z };
			float[] hi = { b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-7f) { if (o[i] < lo[i] || o[i] > hi[i]) return -1; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
	}

	public static class QualitySettings
	{
		public static int level;
		public static void SetQualityLevel(int l) { level = l; }
	}
}
