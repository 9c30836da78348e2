using UnityEngine;

/// <summary>
/// Receives Set_Blood on a spawned blood effect and sizes the effect by that number.
/// </summary>
[System.Serializable]
public class Blood_Effect : MonoBehaviour {
	public virtual void Set_Blood(int blood_size) {
		transform.localScale = Vector3.one * blood_size;
	}
}
