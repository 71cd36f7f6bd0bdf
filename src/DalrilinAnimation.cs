/*
 * Shared timed loop for every Dalrilin animation. Animate starts a coroutine on the component
 * itself, and each subclass only supplies a step that lerps one property of its target from the
 * captured start to the captured end. Move, Rotate and Tween set a position, angles or scale
 * outright. Colorize sets the whole colour. Fade rewrites only the alpha and reads the target's
 * current colour on every step, so changes made to the RGB values while the fade runs are kept.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The timed loop that every Dalrilin animation runs: it hands the eased progress, 0 to 1, to a
/// step each frame for the duration, and ends with exactly 1.
/// </summary>
public abstract class DalrilinAnimation : MonoBehaviour
{
	/// <summary>
	/// Returns the coroutine so that a caller can yield on it and resume once the last step has
	/// run.
	/// </summary>
	protected Coroutine Animate(CurveType type, float duration, bool timeindependent, Callback<float> step)
	{
		return StartCoroutine(Run(type, duration, timeindependent, step));
	}

	IEnumerator Run(CurveType type, float duration, bool timeindependent, Callback<float> step)
	{
		// Progress starts at exactly 0 on the first frame, and each pass adds the scaled or
		// unscaled frame time. With duration 0.5 at 60 frames a second the step runs at t = 0,
		// 1/30, 2/30 and so on up to below 1. A duration of 0 or less skips the loop, so the only
		// step is the final one with 1.
		for (float elapsed = 0; elapsed < duration; elapsed += timeindependent ? Time.unscaledDeltaTime : Time.deltaTime) {
			step(Evaluate(type, elapsed / duration));
			yield return null;
		}
		// Inside the loop elapsed / duration is always below 1, so without this line the target
		// would stop just short of its end value.
		step(1);
	}

	/// <summary>
	/// At t = 0.5, Acceleration gives 0.25, Deceleration gives 0.75 and Smooth gives 0.5. At t =
	/// 0.25, Smooth gives 0.15625. Any other curve type is linear.
	/// </summary>
	static float Evaluate(CurveType type, float t)
	{
		switch (type) {
			case CurveType.Acceleration: return t * t;
			case CurveType.Deceleration: return 1 - (1 - t) * (1 - t);
			case CurveType.Smooth: return t * t * (3 - 2 * t);
			default: return t;
		}
	}
}

public class DalrilinMove : DalrilinAnimation
{
	public Coroutine BeginMove(Transform target, Vector3 from, Vector3 to, CurveType type, float duration, bool ignoreZ, bool timeindependent)
	{
		// With ignoreZ both ends take the target's z at the start, so only x and y move.
		if (ignoreZ) from.z = to.z = target.position.z;
		return Animate(type, duration, timeindependent, t => target.position = Vector3.Lerp(from, to, t));
	}
}

public class DalrilinRotate : DalrilinAnimation
{
	public Coroutine BeginRotate(Transform target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent)
	{
		// Angles are lerped component by component with no wrap, so going from 350 to 10 degrees
		// turns back through 340 degrees rather than forward through 20.
		return Animate(type, duration, timeindependent, t => target.localEulerAngles = Vector3.Lerp(from, to, t));
	}
}

public class DalrilinTween : DalrilinAnimation
{
	public Coroutine BeginTween(Transform target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.localScale = Vector3.Lerp(from, to, t));
	}

	public Coroutine BeginTween(tk2dBaseSprite target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent)
	{
		// This drives the sprite's own tk2d scale, not its transform's localScale.
		return Animate(type, duration, timeindependent, t => target.scale = Vector3.Lerp(from, to, t));
	}

	public Coroutine BeginTween(tk2dTextMesh target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.scale = Vector3.Lerp(from, to, t));
	}
}

public class DalrilinColorize : DalrilinAnimation
{
	public Coroutine BeginColorize(tk2dBaseSprite target, Color from, Color to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = Color.Lerp(from, to, t));
	}

	public Coroutine BeginColorize(tk2dTextMesh target, Color from, Color to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = Color.Lerp(from, to, t));
	}

	public Coroutine BeginColorize(SpriteRenderer target, Color from, Color to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = Color.Lerp(from, to, t));
	}

	public Coroutine BeginColorize(TextMesh target, Color from, Color to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = Color.Lerp(from, to, t));
	}
}

/// <summary>
/// Fades drive only the alpha of the target's colour.
/// </summary>
public class DalrilinFade : DalrilinAnimation
{
	public Coroutine BeginFade(tk2dBaseSprite target, float from, float to, CurveType type, float duration, bool timeindependent)
	{
		// The colour is read again on every step, so only alpha follows the fade.
		return Animate(type, duration, timeindependent, t => target.color = WithAlpha(target.color, Mathf.Lerp(from, to, t)));
	}

	public Coroutine BeginFade(tk2dTextMesh target, float from, float to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = WithAlpha(target.color, Mathf.Lerp(from, to, t)));
	}

	public Coroutine BeginFade(SpriteRenderer target, float from, float to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = WithAlpha(target.color, Mathf.Lerp(from, to, t)));
	}

	public Coroutine BeginFade(TextMesh target, float from, float to, CurveType type, float duration, bool timeindependent)
	{
		return Animate(type, duration, timeindependent, t => target.color = WithAlpha(target.color, Mathf.Lerp(from, to, t)));
	}

	/// <summary>
	/// Color is a struct, so only this copy changes until the caller assigns it back.
	/// </summary>
	static Color WithAlpha(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}
}
