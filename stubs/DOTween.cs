// Stand-in for DOTween (DG.Tweening): Vector3 tweens eased OutQuad, with relative ends, loops and sequences, played
// each frame by a hidden runner object that DOTween makes on first use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
	public enum LoopType { Restart, Yoyo }
	/// <summary>
	/// Only ErrorsOnly exists here; DOTween's LogBehaviour also has Default and Verbose.
	/// </summary>
	public enum LogBehaviour { ErrorsOnly }

	public class Tween {
		internal Func<Vector3> getter;
		internal Action<Vector3> setter;
		internal Vector3 start, end;
		internal float duration, elapsed;
		internal bool relative, started;
		int loops = 1;
		LoopType loopType;

		public Tween SetRelative() { relative = true; return this; }
		public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
		internal virtual float Length => duration;

		// Plays the tween at the given time since it began; false once its last loop is done (-1 loops for ever).
		internal bool Goto(float time) {
			var loop = (int)(time / Length);
			var at = time - loop * Length;
			var done = loops >= 0 && loop >= loops;
			if (done) { loop = loops - 1; at = Length; }
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? Length - at : at);
			return !done;
		}
		// The start value is read when the tween starts.
		internal virtual void Apply(float at) {
			if (!started) { started = true; start = getter(); if (relative) end = start + end; }
			var p = Math.Clamp(at / duration, 0, 1);
			setter(start + (end - start) * (p * (2 - p)));
		}
	}

	public class Sequence : Tween {
		readonly List<(float at, Tween tween)> children = new();
		float lastAppended;
		public Sequence Append(Tween t) => Insert(lastAppended = Duration(), t);
		public Sequence Join(Tween t) => Insert(lastAppended, t);
		public Sequence Insert(float atPosition, Tween t) { DOTween.tweens.Remove(t); children.Add((atPosition, t)); return this; }
		public float Duration() => children.Count == 0 ? 0 : children.Max(c => c.at + c.tween.Length);
		internal override float Length => Duration();
		internal override void Apply(float at) { foreach (var c in children) if (c.tween.started || at >= c.at) c.tween.Apply(at - c.at); }
	}

	public static class DOTween {
		internal static List<Tween> tweens = new();
		static GameObject runner;

		/// <summary>
		/// All three arguments are ignored in this stub, unlike DOTween, which sets recycling, safe
		/// mode and log level from them.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) => MakeRunner();
		static void MakeRunner() {
			if (runner != null && GameObject.all.Contains(runner)) return;
			tweens.Clear();
			runner = new GameObject("[DOTween]");
			runner.AddComponent<TweenRunner>();
		}
		static T Play<T>(T t) where T : Tween { MakeRunner(); tweens.Add(t); return t; }
		public static Sequence Sequence() => Play(new Sequence());
		public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
			Play(new Tween { getter = getter, setter = setter, end = endValue, duration = duration });
	}

	class TweenRunner : MonoBehaviour {
		void Update() { foreach (var t in DOTween.tweens.ToList()) if (!t.Goto(t.elapsed += Time.deltaTime)) DOTween.tweens.Remove(t); }
	}

	public static class ShortcutExtensions {
		public static Tween DOMove(this Transform t, Vector3 endValue, float duration) =>
			DOTween.To(() => t.position, v => t.position = v, endValue, duration);
		public static Tween DOMoveX(this Transform t, float endValue, float duration) =>
			DOTween.To(() => new(t.position.x, 0, 0), v => t.position = new(v.x, t.position.y, t.position.z), new(endValue, 0, 0), duration);
		public static Tween DOMoveY(this Transform t, float endValue, float duration) =>
			DOTween.To(() => new(0, t.position.y, 0), v => t.position = new(t.position.x, v.y, t.position.z), new(0, endValue, 0), duration);
		public static Tween DORotate(this Transform t, Vector3 endValue, float duration) =>
			DOTween.To(() => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
		public static Tween DOScaleY(this Transform t, float endValue, float duration) =>
			DOTween.To(() => new(0, t.localScale.y, 0), v => t.localScale = new(t.localScale.x, v.y, t.localScale.z), new(0, endValue, 0), duration);
	}
}
