/*
 * Scales this object by screen width over 2560, so 1280 px gives 0.5.
 */
using UnityEngine;

public class SplashResizer : MonoBehaviour
{
	public void Start()
	{
		gameObject.transform.localScale = new Vector3(Screen.width / 2560f, Screen.width / 2560f);
	}
}
