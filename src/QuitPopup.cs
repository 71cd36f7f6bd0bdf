/*
 * Runs a yes/no quit prompt: Yes quits the application and No hides this popup.
 */
using UnityEngine;
using System.Xml.Serialization;

public class QuitPopup:MonoBehaviour {

  public tk2dUIItem buttonYes;
  public tk2dUIItem buttonNo;

  void OnEnable() {
    buttonYes.OnClick += ButtonYes_OnClick;
    buttonNo.OnClick += ButtonNo_OnClick;
  }

  /// <summary>
  /// Unsubscribing here pairs with OnEnable, so handlers don't stack up when the popup is shown
  /// again.
  /// </summary>
  void OnDisable() {
    buttonYes.OnClick -= ButtonYes_OnClick;
    buttonNo.OnClick -= ButtonNo_OnClick;
  }

  void ButtonNo_OnClick() {
    // Deactivating the object triggers OnDisable, which detaches both handlers.
    gameObject.SetActive(false);
  }

  void ButtonYes_OnClick() {
    Debug.LogWarning("Application.Quit()");
    Application.Quit();
  }

  void Start() {
  }
	
  // Update is called once per frame
  void Update() {
  }
}
