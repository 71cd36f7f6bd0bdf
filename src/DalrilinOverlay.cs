/*
 * Dims or fades every sprite and text mesh under a target object, through a component added to
 * that object when first needed. Each entry point first snapshots the current colours with Keep,
 * then darkens or animates them. Undim, and the end of a fade-out, write that snapshot back. A
 * fade-out then deactivates the object, so a later FadeIn reads full colours again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Dims and fades a whole screen: every active sprite and text mesh under an object. Runs through
/// a component on that object, which keeps the colours to give back.
/// </summary>
public class DalrilinOverlay : MonoBehaviour
{
	const float fadeDuration = 0.25f;
	const float dimFactor = 0.5f;

	tk2dBaseSprite[] sprites;
	tk2dTextMesh[] texts;
	Color[] spriteColors;
	Color[] textColors;

	public static void Dim(GameObject target)
	{
		// Colours are kept before darkening, so Undim can restore the exact originals.
		DalrilinOverlay overlay = On(target);
		overlay.Keep();
		foreach (tk2dBaseSprite sprite in overlay.sprites) sprite.color = Darker(sprite.color);
		foreach (tk2dTextMesh text in overlay.texts) text.color = Darker(text.color);
	}

	public static void Undim(GameObject target)
	{
		On(target).GiveBack();
	}

	public static void FadeOut(GameObject target)
	{
		DalrilinOverlay overlay = On(target);
		overlay.Keep();
		overlay.StartCoroutine(overlay.FadeOutCoroutine());
	}

	public static void FadeIn(GameObject target)
	{
		// The object is activated before Keep runs, so the fades cover its children; each fade
		// runs from 0 up to the alpha just kept.
		target.SetActive(true);
		DalrilinOverlay overlay = On(target);
		overlay.Keep();
		for (int i = 0; i < overlay.sprites.Length; i++) DalrilinAnimate.Fade(overlay.sprites[i], 0f, overlay.spriteColors[i].a, CurveType.Linear, fadeDuration);
		for (int i = 0; i < overlay.texts.Length; i++) DalrilinAnimate.Fade(overlay.texts[i], 0f, overlay.textColors[i].a, CurveType.Linear, fadeDuration);
	}

	IEnumerator FadeOutCoroutine()
	{
		// The fades all end in one frame, so waiting for the last one waits for them all.
		Coroutine last = null;
		foreach (tk2dBaseSprite sprite in sprites) last = DalrilinAnimate.Fade(sprite, sprite.color.a, 0f, CurveType.Linear, fadeDuration);
		foreach (tk2dTextMesh text in texts) last = DalrilinAnimate.Fade(text, text.color.a, 0f, CurveType.Linear, fadeDuration);
		yield return last;
		// Colours are restored before deactivating, so the next FadeIn fades back to the real
		// alpha, for example 1, rather than to 0.
		GiveBack();
		gameObject.SetActive(false);
	}

	static DalrilinOverlay On(GameObject target)
	{
		// The existing component is reused, so the colours Dim kept are the ones Undim gives back.
		DalrilinOverlay overlay = target.GetComponent<DalrilinOverlay>();
		return overlay != null ? overlay : target.AddComponent<DalrilinOverlay>();
	}

	void Keep()
	{
		sprites = gameObject.GetComponentsInChildren<tk2dBaseSprite>();
		texts = gameObject.GetComponentsInChildren<tk2dTextMesh>();
		spriteColors = System.Array.ConvertAll(sprites, sprite => sprite.color);
		textColors = System.Array.ConvertAll(texts, text => text.color);
	}

	void GiveBack()
	{
		// The null checks skip items destroyed since Keep ran.
		for (int i = 0; i < sprites.Length; i++) if (sprites[i] != null) sprites[i].color = spriteColors[i];
		for (int i = 0; i < texts.Length; i++) if (texts[i] != null) texts[i].color = textColors[i];
	}

	static Color Darker(Color color)
	{
		// Only RGB is scaled: (0.8, 0.4, 0.2, 1) becomes (0.4, 0.2, 0.1, 1), and alpha is left for
		// the fades.
		return new Color(color.r * dimFactor, color.g * dimFactor, color.b * dimFactor, color.a);
	}
}
