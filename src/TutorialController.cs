/*
 * Opens the assigned panel when the tk2d UI item on this object is clicked, listening only while
 * enabled.
 */
using UnityEngine;

public class TutorialController: MonoBehaviour{
	public GameObject TutotrialPanel;
	
	void OnEnable()
	{
		transform.GetComponent<tk2dUIItem>().OnClick += ShowTutorial;
	}
	void OnDisable()
	{
		transform.GetComponent<tk2dUIItem>().OnClick -= ShowTutorial;
	}
	
	void ShowTutorial(){
		TutotrialPanel.SetActive (true);
	}
}
