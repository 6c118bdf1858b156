// Stand-in for the DOTween plug-in (DG.Tweening): tweens, their settings, the shortcuts the scripts use
// and DOTweenAnimation. Tweens advance from the Update of a hidden "[DOTween]" object, made on demand.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutQuart, OutCirc }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, LocalAxisAdd }
	public enum ScrambleMode { None, Numerals }

	// A value carried as a Vector3 (floats in x) from a to b; a path, if set, gives an offset from a instead.
	public class Tween
	{
		internal Object target;
		internal Func<Vector3> get;
		internal Action<Vector3> set;
		internal Func<Vector3, Vector3, Vector3> resolve;
		internal Func<float, Vector3> path;
		internal Vector3 end, a, b;
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool relative, captured, playing = true, backwards, complete, dead, autoKill = DOTween.defaultAutoKill;
		internal TweenCallback onComplete;

		internal Tween() { }

		public void Kill(bool complete = false)
		{
			if (dead) return;
			dead = true;
			DOTween.s_tweens.Remove(this);
			if (!complete || this.complete || target == null) return;
			if (!captured) Capture();
			this.complete = true;
			Apply(duration * Math.Max(loops, 1));
			Fire();
		}

		public void Restart(bool includeDelay = true)
		{
			if (dead) return;
			elapsed = includeDelay ? 0f : delay;
			if (!captured && !includeDelay) Capture();
			if (captured) Apply(0f);
			playing = true;
			backwards = complete = false;
		}

		internal void PlayBackwards()
		{
			if (dead || !captured) return;
			playing = backwards = true;
			complete = false;
		}

		internal void Capture()
		{
			Vector3 cur = get();
			a = cur;
			b = relative ? cur + end : resolve != null ? resolve(cur, end) : end;
			captured = true;
		}

		internal void Update(float dt)
		{
			if (!playing) return;
			float total = loops < 0 ? float.MaxValue : duration * loops;
			if (backwards)
			{
				elapsed = Math.Min(elapsed, delay + total) - dt;
				if (elapsed > delay) { Apply(elapsed - delay); return; }
				elapsed = delay;
				Apply(0f);
				playing = backwards = false;
				return;
			}
			elapsed += dt;
			if (elapsed < delay) return;
			if (!captured) Capture();
			if (elapsed - delay < total) { Apply(elapsed - delay); return; }
			Apply(total);
			complete = true;
			playing = false;
			if (autoKill) Kill();
			Fire();
		}

		// Sets the value at time t into the loops.
		void Apply(float t)
		{
			int i = duration > 0f ? (int)(t / duration) : Math.Max(loops, 1);
			float f = duration > 0f ? t / duration - i : 0f;
			if (f == 0f && i > 0) { i--; f = 1f; }
			if (loopType == LoopType.Yoyo && i % 2 == 1) f = 1f - f;
			float e = Eased(f);
			set(path != null ? a + path(e) : e >= 1f ? b : a + (b - a) * e);
		}

		float Eased(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
				case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
				default: return 1f - (1f - t) * (1f - t);
			}
		}

		void Fire()
		{
			if (onComplete == null) return;
			try { onComplete(); }
			catch (Exception e) { EngineHost.LogException(e); }
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		// Jumps to the given value now and tweens back to the current one.
		public static T From<T>(this T t) where T : Tween
		{
			t.Capture();
			Vector3 swap = t.a;
			t.a = t.b;
			t.b = swap;
			t.set(t.a);
			return t;
		}
	}

	public static class DOTween
	{
		public static bool defaultAutoKill = true;
		internal static readonly List<Tween> s_tweens = new List<Tween>();
		static DOTweenComponent s_component;

		public static int KillAll(bool complete = false)
		{
			Tween[] all = s_tweens.ToArray();
			foreach (Tween t in all) t.Kill(complete);
			return all.Length;
		}

		public static int PlayAll()
		{
			int n = 0;
			foreach (Tween t in s_tweens)
				if (!t.playing && !t.complete) { t.playing = true; n++; }
			return n;
		}

		internal static Tween Make(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			if (s_component == null)
				s_component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			Tween t = new Tween { target = target, get = get, set = set, end = end, duration = duration };
			s_tweens.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in s_tweens.ToArray())
			{
				if (t.dead) continue;
				if (t.target == null) { t.dead = true; continue; }
				t.Update(dt);
			}
			s_tweens.RemoveAll(t => t.dead);
		}

		internal static float Angle(float from, float to)
		{
			float d = (to - from) % 360f;
			return from + (d > 180f ? d - 360f : d < -180f ? d + 360f : d);
		}

		internal static Tween Rotate(Transform t, bool local, Vector3 endEuler, float duration, RotateMode mode)
		{
			// Only the z angle is tweened and the x and y of the end value are dropped, whereas
			// DOTween rotates all three axes.
			Tween tw = Make(t, () => new Vector3((local ? t.localRotation : t.rotation).eulerAngles.z, 0),
				v => { Quaternion q = Quaternion.Euler(0, 0, v.x); if (local) t.localRotation = q; else t.rotation = q; },
				new Vector3(endEuler.z, 0), duration);
			if (mode == RotateMode.Fast) tw.resolve = (s, e) => new Vector3(Angle(s.x, e.x), 0);
			tw.relative = mode == RotateMode.LocalAxisAdd;
			return tw;
		}

		internal static Tween Fade(Object target, Func<float> get, Action<float> set, float end, float duration)
		{
			return Make(target, () => new Vector3(get(), 0), v => set(v.x), new Vector3(end, 0), duration);
		}

		// Oscillates the local position through the given offsets, starting and ending at zero.
		internal static Tween Wobble(Transform t, float duration, Vector3[] points)
		{
			Tween tw = Make(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration);
			tw.ease = Ease.Linear;
			tw.path = f =>
			{
				if (f >= 1f) return Vector3.zero;
				float p = f * (points.Length - 1);
				int i = (int)p;
				return Vector3.Lerp(points[i], points[i + 1], p - i);
			};
			return tw;
		}

		internal static Tween Move(Transform t, bool local, Vector3 end, float duration)
		{
			return Make(t, () => local ? t.localPosition : t.position,
				v => { if (local) t.localPosition = v; else t.position = v; }, end, duration);
		}
	}

	sealed class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	public static class ShortcutExtensions
	{
		// Kills the tweens that drive this component, completing them first if asked.
		public static int DOKill(this Component target, bool complete = false)
		{
			Tween[] mine = DOTween.s_tweens.FindAll(t => t.target == target).ToArray();
			foreach (Tween t in mine) t.Kill(complete);
			return mine.Length;
		}

		public static Tween DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return DOTween.Fade(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);
		}

		public static Tween DOFade(this UnityEngine.UI.Image g, float endValue, float duration)
		{
			return DOTween.Fade(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
		}

		public static Tween DOFade(this CanvasGroup g, float endValue, float duration)
		{
			return DOTween.Fade(g, () => g.alpha, a => g.alpha = a, endValue, duration);
		}

		public static Tween DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			// snapping is ignored here; in DOTween, true rounds the tweened values to whole
			// numbers.
			return DOTween.Move(t, false, endValue, duration);
		}

		public static Tween DOMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.Make(t, () => new Vector3(t.position.y, 0),
				v => { Vector3 p = t.position; p.y = v.x; t.position = p; },
				new Vector3(endValue, 0), duration);
		}

		public static Tween DOScale(this Transform t, float endValue, float duration)
		{
			return DOTween.Make(t, () => t.localScale, v => t.localScale = v, Vector3.one * endValue, duration);
		}

		// Tweens the z angle (world rotation); LocalAxisAdd adds the given degrees.
		public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Rotate(t, false, endValue, duration, mode);
		}

		public static Tween DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			// snapping is ignored here too, unlike DOTween, which rounds to whole numbers when it
			// is true.
			int n = Math.Max(1, vibrato);
			Vector3[] points = new Vector3[n + 2];
			for (int i = 1; i <= n; i++)
				points[i] = punch * ((1f - (i - 1f) / n) * (float)Math.Pow(-elasticity, i - 1));
			return DOTween.Wobble(t, duration, points);
		}

		public static Tween DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
		{
			int n = Math.Max(2, (int)Math.Round(vibrato * duration) + 1);
			Vector3[] points = new Vector3[n + 1];
			float angle = Random.Range(0f, 360f);
			for (int i = 1; i < n; i++)
			{
				angle += 180f + Random.Range(-randomness, randomness);
				double r = angle * Math.PI / 180.0;
				points[i] = new Vector3((float)Math.Cos(r), (float)Math.Sin(r)) * (strength * (1f - (float)i / n));
			}
			return DOTween.Wobble(t, duration, points);
		}

		public static Tween DOShakePosition(this Camera cam, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f)
		{
			return cam.transform.DOShakePosition(duration, strength, vibrato, randomness);
		}

		// Reveals endValue from the left; the rest shows scrambled characters, or the old text if not scrambling.
		public static Tween DOText(this UnityEngine.UI.Text text, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			string old = "";
			const string chars = "0123456789";
			// richTextEnabled and scrambleChars are ignored here. DOTween keeps rich-text tags
			// whole when richTextEnabled is true, and takes scrambled characters from
			// scrambleChars in its Custom scramble mode.
			return DOTween.Make(text, () => { old = text.text; return Vector3.zero; }, v =>
			{
				int n = v.x >= 1f ? endValue.Length : Math.Min(endValue.Length, (int)(v.x * endValue.Length));
				StringBuilder sb = new StringBuilder(endValue, 0, n, endValue.Length);
				if (scrambleMode == ScrambleMode.None)
					sb.Append(old.Length > n ? old.Substring(n) : "");
				else
					for (int i = n; i < endValue.Length; i++) sb.Append(chars[Random.Range(0, chars.Length)]);
				text.text = sb.ToString();
			}, new Vector3(1, 0), duration);
		}
	}

	public enum DOTweenAnimationType { LocalMove, LocalRotate }

	// An inspector-set tween; made on the first DORestart and kept (not auto-killed) so it can be replayed.
	public class DOTweenAnimation : MonoBehaviour
	{
		public DOTweenAnimationType animationType;
		public Vector3 endValueV3;
		public float duration = 1f;
		public int loops = 1;
		public LoopType loopType;
		public bool isRelative;
		public bool isFrom;
		[NonSerialized] Tween _tween;

		public void DORestart(bool fromHere = false)
		{
			// fromHere is ignored here; in DOTween, true recomputes the start and end values from
			// the object's current position.
			if (_tween != null && !_tween.dead)
				_tween.Restart();
			else
				_tween = Create();
		}

		public void DOPlayBackwards()
		{
			if (_tween != null) _tween.PlayBackwards();
		}

		Tween Create()
		{
			Tween tw = animationType == DOTweenAnimationType.LocalMove ? DOTween.Move(transform, true, endValueV3, duration)
				: DOTween.Rotate(transform, true, endValueV3, duration, RotateMode.Fast);
			tw.autoKill = false;
			tw.SetLoops(loops, loopType);
			if (isRelative) tw.SetRelative();
			if (isFrom) tw.From();
			return tw;
		}
	}
}
