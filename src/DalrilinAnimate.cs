/*
 * Starts animations on a Transform, sprite or text mesh by finding or adding one animation
 * component of the matching kind on the target's GameObject and passing every argument on to that
 * component's Begin method. Each method returns the Coroutine that the Begin call gives back, so a
 * caller can yield on it and wait for the animation to end, as SummaryUI does before it hides
 * itself. Repeated calls on one GameObject reuse the same component of each kind.
 */
using UnityEngine;

public class DalrilinAnimate : MonoBehaviour
{
	/// <summary>
	/// ignoreZ and timeindependent go to DalrilinMove unchanged; target must not be null, because
	/// target.gameObject is read before anything else.
	/// </summary>
	public static Coroutine Move(Transform target, Vector3 from, Vector3 to, CurveType type, float duration, bool ignoreZ = false, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinMove>(target.gameObject).BeginMove(target, from, to, type, duration, ignoreZ, timeindependent);
	}

	public static Coroutine Rotate(Transform target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinRotate>(target.gameObject).BeginRotate(target, from, to, type, duration, timeindependent);
	}

	/// <summary>
	/// The three Tween overloads share one DalrilinTween component per GameObject, so a Transform
	/// tween and a sprite tween on the same object go to the same instance.
	/// </summary>
	public static Coroutine Tween(Transform target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinTween>(target.gameObject).BeginTween(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Tween(tk2dBaseSprite target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinTween>(target.gameObject).BeginTween(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Tween(tk2dTextMesh target, Vector3 from, Vector3 to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinTween>(target.gameObject).BeginTween(target, from, to, type, duration, timeindependent);
	}

	/// <summary>
	/// Colorize overloads each take one renderer type and run through the same DalrilinColorize
	/// component.
	/// </summary>
	public static Coroutine Colorize(tk2dBaseSprite target, Color from, Color to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinColorize>(target.gameObject).BeginColorize(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Colorize(tk2dTextMesh target, Color from, Color to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinColorize>(target.gameObject).BeginColorize(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Colorize(SpriteRenderer target, Color from, Color to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinColorize>(target.gameObject).BeginColorize(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Colorize(TextMesh target, Color from, Color to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinColorize>(target.gameObject).BeginColorize(target, from, to, type, duration, timeindependent);
	}

	/// <summary>
	/// Fade covers the same four target types as Colorize but takes single float endpoints instead
	/// of Colors.
	/// </summary>
	public static Coroutine Fade(tk2dBaseSprite target, float from, float to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinFade>(target.gameObject).BeginFade(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Fade(tk2dTextMesh target, float from, float to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinFade>(target.gameObject).BeginFade(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Fade(SpriteRenderer target, float from, float to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinFade>(target.gameObject).BeginFade(target, from, to, type, duration, timeindependent);
	}

	public static Coroutine Fade(TextMesh target, float from, float to, CurveType type, float duration, bool timeindependent = false)
	{
		return UseComponentOn<DalrilinFade>(target.gameObject).BeginFade(target, from, to, type, duration, timeindependent);
	}

	#region HELPERS
	/// <summary>
	/// Returns the T already on the GameObject, or adds one only when none is found, so calls made
	/// through here never stack a second component of the same kind.
	/// </summary>
	private static T UseComponentOn<T>(GameObject gameobject) where T : Component
	{
		T component = gameobject.GetComponent<T>();
		// GetComponent returns the first T found; if several already exist, only that first one is
		// used.
		if (component == null)
		{
			component = gameobject.AddComponent<T>();
		}
		return component;
	}
	#endregion
}
