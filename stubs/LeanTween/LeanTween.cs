// Stand-in for LeanTween: tweens of local position, scale and UI alpha, and delayed calls, run over frames on
// the engine's simulated time by a hidden updater object. Penner's ease curves; punch is a damped sine.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	linear, easeInQuad, easeOutQuad, easeInBack, easeInBounce, easeOutBounce, easeInOutBounce, easeOutElastic, punch
}

public class LTDescr
{
	internal UnityEngine.Object m_Target;
	internal bool m_HasTarget;
	internal float m_Time, m_Passed;
	internal LeanTweenType m_Ease = LeanTweenType.linear;
	internal bool m_PingPong, m_Started;
	internal Func<Action<float>> m_Start;	// captures the start value when the tween begins; gives the setter by eased ratio
	internal Action<float> m_Apply;
	internal Action m_OnComplete;

	public LTDescr setEase(LeanTweenType ease) { m_Ease = ease; return this; }
	public LTDescr setLoopPingPong() { m_PingPong = true; return this; }
	public LTDescr setOnComplete(Action onComplete) { m_OnComplete = onComplete; return this; }
}

public static class LeanTween
{
	class Updater : MonoBehaviour
	{
		void Update() { Step(Time.deltaTime); }
	}

	static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
	static Updater s_Updater;

	static LeanTween()
	{
		EngineHost.Resetting += () => { s_Tweens.Clear(); s_Updater = null; };
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => { Vector3 from = t.localPosition; return r => t.localPosition = Vector3.LerpUnclamped(from, to, r); });
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.x;
			return r => { Vector3 p = t.localPosition; p.x = from + (to - from) * r; t.localPosition = p; };
		});
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return scale(gameObject.transform, gameObject, to, time); }
	public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) { return scale(rectTransform, rectTransform, to, time); }

	static LTDescr scale(Transform t, UnityEngine.Object target, Vector3 to, float time)
	{
		return Add(target, time, () => { Vector3 from = t.localScale; return r => t.localScale = Vector3.LerpUnclamped(from, to, r); });
	}

	public static LTDescr alpha(RectTransform rectTransform, float to, float time) { return alpha(rectTransform.GetComponent<Graphic>(), to, time); }
	public static LTDescr textAlpha(RectTransform rectTransform, float to, float time) { return alpha(rectTransform.GetComponent<Text>(), to, time); }

	static LTDescr alpha(Graphic g, float to, float time)
	{
		return Add(g, time, () => { float from = g.color.a; return r => { Color c = g.color; c.a = from + (to - from) * r; g.color = c; }; });
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Add(null, delayTime, () => r => { });
		d.m_HasTarget = false;
		return d.setOnComplete(callback);
	}

	static LTDescr Add(UnityEngine.Object target, float time, Func<Action<float>> start)
	{
		if (!s_Updater)
		{
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Updater = go.AddComponent<Updater>();
		}
		LTDescr d = new LTDescr { m_Target = target, m_HasTarget = true, m_Time = time, m_Start = start };
		s_Tweens.Add(d);
		return d;
	}

	static void Step(float dt)
	{
		foreach (LTDescr d in s_Tweens.ToArray())
		{
			if (!s_Tweens.Contains(d)) continue;
			if (d.m_HasTarget && !d.m_Target)
			{
				s_Tweens.Remove(d);
				continue;
			}
			if (!d.m_Started)
			{
				d.m_Started = true;
				d.m_Apply = d.m_Start();
			}
			d.m_Passed += dt;
			if (d.m_PingPong)
			{
				float period = Mathf.Max(d.m_Time, 0.0001f);
				d.m_Passed %= 2f * period;
				float r = d.m_Passed / period;
				d.m_Apply(Ease(d.m_Ease, r <= 1f ? r : 2f - r));
				continue;
			}
			float ratio = d.m_Time > 0f ? Mathf.Clamp01(d.m_Passed / d.m_Time) : 1f;
			d.m_Apply(Ease(d.m_Ease, ratio));
			if (ratio >= 1f)
			{
				s_Tweens.Remove(d);
				if (d.m_OnComplete != null) d.m_OnComplete();
			}
		}
	}

	static float Ease(LeanTweenType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
		case LeanTweenType.easeInQuad: return t * t;
		case LeanTweenType.easeOutQuad: return -t * (t - 2f);
		case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
		case LeanTweenType.easeInBounce: return 1f - OutBounce(1f - t);
		case LeanTweenType.easeOutBounce: return OutBounce(t);
		case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
		case LeanTweenType.easeOutElastic:
			if (t <= 0f || t >= 1f) return t;
			return (float)Math.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
		case LeanTweenType.punch: return Mathf.Sin(t * Mathf.PI * 4f) * (float)Math.Exp(-4f * t);
		default: return t;
		}
	}

	static float OutBounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
