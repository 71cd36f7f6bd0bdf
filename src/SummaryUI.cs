/*
 * End-of-level panel with menu, restart and next buttons. SetFailed turns off next's collider and
 * dims its sprite. Handlers are attached only while the panel is enabled, and Escape acts like
 * menu. Restart and next shrink the panel's x scale to 0 over 0.25 s, hide it, reset its scale and
 * show GameUI; menu does the same and then grows MenuUI back from an x scale of 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SummaryUI : SingletonBehaviour<SummaryUI> 
{
	public tk2dUIItem menu;
	public tk2dUIItem restart;
	public tk2dUIItem next;
	public tk2dSprite nextSprite;
	public tk2dTextMesh level;
	public tk2dTextMesh score;
	public tk2dTextMesh time;

	private bool isFailed = false;

	public void SetFailed(bool failed)
	{
		isFailed = failed;
		if (isFailed)
		{
			next.collider.enabled = false;
			nextSprite.color = new Color(1f, 1f, 1f, 0.5f);
		}
		else
		{
			next.collider.enabled = true;
			nextSprite.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	private void Update()
	{
		// Update runs only while the panel is active, so Escape returns to the menu only from this
		// screen.
		if (Input.GetKeyDown(KeyCode.Escape))
			MenuOnClick();
	}

	private void OnEnable()
	{
		menu.OnClick += MenuOnClick;
		restart.OnClick += RestartOnClick;
		next.OnClick += NextOnClick;
	}

	private void OnDisable()
	{
		menu.OnClick -= MenuOnClick;
		restart.OnClick -= RestartOnClick;
		next.OnClick -= NextOnClick;
	}

	private void NextOnClick()
	{
		StartCoroutine(RestartNextCoroutine());
	}

	private void RestartOnClick()
	{
		// When the level was not failed, the stored Level steps back by one before the same
		// transition that next uses. For example, 5 becomes 4, and a missing key reads as 1 and
		// becomes 0.
		if (!isFailed)
			PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level", 1) - 1);
		StartCoroutine(RestartNextCoroutine());
	}

	private void MenuOnClick()
	{
		StartCoroutine(MenuCoroutine());
	}

	private IEnumerator RestartNextCoroutine()
	{
		yield return DalrilinAnimate.Tween(SummaryUI.Instance.transform, Vector3.one, new Vector3(0, 1, 1), CurveType.Acceleration, 0.25f);
		SummaryUI.Instance.gameObject.SetActive(false);
		// The scale is reset after hiding, so the panel appears at full size the next time it is
		// activated.
		SummaryUI.Instance.transform.localScale = Vector3.one;
		GameUI.Instance.gameObject.SetActive(true);
	}

	private IEnumerator MenuCoroutine()
	{
		yield return DalrilinAnimate.Tween(SummaryUI.Instance.transform, Vector3.one, new Vector3(0, 1, 1), CurveType.Acceleration, 0.25f);
		SummaryUI.Instance.gameObject.SetActive(false);
		SummaryUI.Instance.transform.localScale = Vector3.one;
		MenuUI.Instance.gameObject.SetActive(true);
		yield return DalrilinAnimate.Tween(MenuUI.Instance.transform, new Vector3(0, 1, 1), Vector3.one, CurveType.Deceleration, 0.25f);
	}
}
