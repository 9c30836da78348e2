using UnityEngine;

/// <summary>
/// Receives Move_Scene from the screen scripts beside it and loads that level.
/// </summary>
[System.Serializable]
public class Scene_Move : MonoBehaviour {
	public virtual void Move_Scene(string level) {
		Application.LoadLevel(level);
	}
}
