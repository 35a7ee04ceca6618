/*
 * Each call queues a Tween on a TweenRunner component that is added once to the owner's
 * GameObject. The runner's Update advances every tween by game or GUI delta time and passes the
 * fraction to update, shaped by the curve if there is one. On the last frame it removes the tween
 * and calls end with the same value. Tweens pause while that object is inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// Calls back with a 0..1 fraction over a time, on game time or, for the ...GUI calls, on GUI
	/// time; the tweens live on their owner's object.
	/// </summary>
	public static class Tweener
	{
		public static void LerpCall(MonoBehaviour owner, Action<float> update, Action<float> end = null, float time = 1.0f)
		{
			Add(owner, false, time, null, update, end);
		}

		public static void LerpCallGUI(MonoBehaviour owner, Action<float> update, Action<float> end, float time, AnimationCurve curve)
		{
			Add(owner, true, time, curve, update, end);
		}

		public static void LerpTransformCallGUI(MonoBehaviour owner, Action<float, Transform> update, Action<float, Transform> end, float time, AnimationCurve curve, Transform target)
		{
			Add(owner, true, time, curve, update == null ? null : (Action<float>)(t => update(t, target)), end == null ? null : (Action<float>)(t => end(t, target)));
		}

		public static void DelayCall(MonoBehaviour owner, Action<float> call, float delay)
		{
			// With no update and no curve, call runs once the delay has passed and receives 1.
			Add(owner, false, delay, null, null, call);
		}

		static void Add(MonoBehaviour owner, bool gui, float time, AnimationCurve curve, Action<float> update, Action<float> end)
		{
			TweenRunner runner = owner.GetComponent<TweenRunner>() ?? owner.gameObject.AddComponent<TweenRunner>();
			runner.tweens.Add(new Tween { gui = gui, time = time, curve = curve, update = update, end = end });
		}
	}

	internal class Tween
	{
		internal bool gui;
		internal float time, elapsed;
		internal AnimationCurve curve;
		internal Action<float> update, end;
	}

	internal class TweenRunner : MonoBehaviour
	{
		internal readonly List<Tween> tweens = new List<Tween>();

		void Update()
		{
			// Iterates a copy so that callbacks can add tweens; those start on the next frame.
			foreach (Tween tw in tweens.ToArray())
			{
				tw.elapsed += tw.gui ? DrakkarTime.GUIdeltaTime : Time.deltaTime;
				// Time 2 and elapsed 0.5 give 0.25. A time of 0 or less gives 1 and ends the tween
				// on its first frame.
				float t = tw.time > 0 ? Mathf.Clamp01(tw.elapsed / tw.time) : 1;
				if (tw.curve != null) t = tw.curve.Evaluate(t);
				if (tw.update != null) tw.update(t);
				if (tw.elapsed < tw.time) continue;
				tweens.Remove(tw);
				if (tw.end != null) tw.end(t);
			}
		}
	}
}
