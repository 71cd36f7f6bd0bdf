using UnityEngine;
using System.Collections;

/// <summary>
/// Points that rise and fade out where balls burst, then destroy themselves.
/// </summary>
public class FloatingText : MonoBehaviour {
	public tk2dTextMesh tm;
	const float rise = 1f;
	const float duration = 1f;

	public void StartFloat(float delay) {
		StartCoroutine(Float(delay));
	}

	IEnumerator Float(float delay) {
		yield return new WaitForSeconds(delay);
		DalrilinAnimate.Move(transform, transform.position, transform.position + new Vector3(0, rise, 0), CurveType.Deceleration, duration);
		yield return DalrilinAnimate.Fade(tm, tm.color.a, 0f, CurveType.Linear, duration);
		Destroy(gameObject);
	}

	/// <summary>
	/// Points still floating when the game screen closes go with it.
	/// </summary>
	void OnDisable() {
		Destroy(gameObject);
	}
}
