/*
 * On Awake, screens up to 960x640 switch to 480x320 fullscreen, then the main level loads.
 */
using UnityEngine;

[System.Serializable]
public class Resolution : MonoBehaviour {
	public virtual void Awake () {
		if (Screen.width <= 960 && Screen.height <= 640)
			Screen.SetResolution(480, 320, true);
		Application.LoadLevel("Life Of Leopard Main");
	}
}
