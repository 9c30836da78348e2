using UnityEngine;

/// <summary>
/// Receives Start_Shake on the object tagged CameraShake and shakes that object up and down for
/// shake_time seconds, then puts it back where it was.
/// </summary>
[System.Serializable]
public class Camera_Shake : MonoBehaviour {
	public float shake_time = 0.5f;
	public float shake_amount = 0.1f;
	public float shake_check_time = 0f;
	private Vector3 origin_position;
	
	public virtual void Start_Shake() {
		if (shake_check_time <= 0)
			origin_position = transform.position;
		shake_check_time = shake_time;
	}
	
	public virtual void Update () {
		if (shake_check_time <= 0)
			return;
		shake_check_time -= Time.deltaTime;
		transform.position = origin_position;
		if (shake_check_time > 0)
			transform.position = origin_position + Vector3.up * shake_amount * (Random.Range(0, 2) * 2 - 1);
	}
}
