/*
 * On Start, sets its tk2dTextMesh text from LocalizationManager by key, first shrinking each scale
 * axis by 0.3 for one named font.
 */
using UnityEngine;

public class tk2dTextMeshLocalizer : MonoBehaviour
{
	tk2dTextMesh textMesh;
	public string key;

	void Start()
	{
		textMesh = GetComponent<tk2dTextMesh>();
		if (textMesh.font.name == "NewDimbodata")
			textMesh.scale = new Vector3(textMesh.scale.x - 0.3f, textMesh.scale.y - 0.3f, textMesh.scale.z - 0.3f);
		textMesh.text = LocalizationManager.Instance.getString(key);
	}
}
