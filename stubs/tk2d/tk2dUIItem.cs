// Stand-in for the 2D Toolkit asset (tk2d): a clickable UI item.
using UnityEngine;

/// <summary>Raises OnClick when a mouse-down's raycast hits this item's own collider first.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public event System.Action OnClick;

	void Update()
	{
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)
			&& hit.collider.gameObject == gameObject && OnClick != null)
			OnClick();
	}
}
