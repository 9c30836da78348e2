using UnityEngine;

/// <summary>
/// Keeps the target and distance that the screens send to the main camera, and each frame places
/// the camera that far behind the target.
/// </summary>
[System.Serializable]
public class Camera_Follow : MonoBehaviour {
	public Transform target;
	public float distance;
	
	public virtual void SetTarget(Transform new_target) {
		target = new_target;
	}
	
	public virtual void SetDistance(float new_distance) {
		distance = new_distance;
	}
	
	public virtual void Update () {
		if (target)
			transform.position = target.position - target.TransformDirection(Vector3.forward) * distance;
	}
}
