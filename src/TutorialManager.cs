/*
 * Steps a localized tutorial text through the keys "tut1", "tut2" and so on, showing and hiding
 * the panel with horizontal scale tweens. A continue click collapses the panel and advances the
 * key. A click near the screen's center while collapsed brings the panel back. The first time Menu
 * goes inactive, the panel reappears after a delay, and when Menu returns the tutorial closes.
 * isAnimating blocks new clicks while a coroutine waits.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager: MonoBehaviour{
	public tk2dTextMesh tutorialText;
	public tk2dUIItem continueButton;
	public tk2dUIItem backButton;
	public GameObject Menu;
	int currentTutTextKey;
	bool isAnimating;
	bool hasGameStarted;
	bool isLastStage;
	
	void OnEnable(){
		isLastStage = false;
		DalrilinAnimate.Tween(this.transform, new Vector3(0f, 1f, 1f), Vector3.one, CurveType.Acceleration, 0.25f, false);
		currentTutTextKey = 1;
		tutorialText.text = LocalizationManager.Instance.getString("tut" + currentTutTextKey);
		continueButton.OnClick += OnContinueButtonClick;
		// The escape key stays locked while the tutorial is enabled and is released in OnDisable.
		MenuUI.Instance.lockEscapeKey = true;
	}
	void OnDisable(){
		continueButton.OnClick -= OnContinueButtonClick;
		MenuUI.Instance.lockEscapeKey = false;
		hasGameStarted = false;
		currentTutTextKey = 0;
		isAnimating = false;
		isLastStage = false;
	}

	void Update(){
		if (!Menu.activeSelf && !hasGameStarted) {
			hasGameStarted = true;
			StartCoroutine(ShowTutorial());
		}
		else if (Menu.activeSelf && hasGameStarted) {
			gameObject.SetActive(false);	
		}
		Debug.Log(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		if(Input.GetMouseButtonDown(0) && !isAnimating) {
			// A zero x scale is the collapsed state that HideTutorial tweens to, so only a
			// collapsed panel can be reopened by a click.
			if(transform.localScale.x == 0){
				// Clicks count only when their world x lies between -3.3 and 3.3.
				if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x >= - 3.3f){
					if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x <= 3.3f){
						if (currentTutTextKey == 2 && Menu.activeSelf){
							return;
						}
						StartCoroutine(ShowTutorial());
					}
				}
			}
		}
	}

	void OnContinueButtonClick(){
		// Key 4 is the last page: after three continue clicks the key is 4, so the fourth click
		// closes the tutorial.
		if (currentTutTextKey >= 4){
				isLastStage = true;
				gameObject.SetActive(false);	
			return;
		}
		if (!isAnimating) {
			StartCoroutine(HideTutorial());
		}
	}
	
	IEnumerator ShowTutorial(){
		isAnimating = true;
		yield return new WaitForSeconds(0.8f);
		isAnimating = false;
		DalrilinAnimate.Tween(this.transform, new Vector3(0f, 1f, 1f), Vector3.one, CurveType.Acceleration, 0.25f, false); 
	}
	IEnumerator HideTutorial(){
		DalrilinAnimate.Tween(this.transform, Vector3.one, new Vector3(0f, 1f, 1f), CurveType.Acceleration, 0.25f, false);
		isAnimating = true;
		yield return new WaitForSeconds(0.5f);
		isAnimating = false;
		// The key advances after the wait, so the text changes while the panel is collapsed.
		currentTutTextKey ++;
		tutorialText.text = LocalizationManager.Instance.getString("tut" + currentTutTextKey);
	}
}
