using UnityEngine;

/// <summary>
/// The Hellhound's state that Attack_Animals_Hellhound_Remote mirrors from the master; status -99
/// is death. Its AI is not among these scripts.
/// </summary>
[System.Serializable]
public class Attack_Animals_Hellhound : MonoBehaviour {
	public float health = 100f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	public bool isControll = false;
	public int status = 0;
	public bool start_flag = false;
	public AnimationClip attackAnimation;
	
	public virtual void Blood() {
		if (BloodEffect) {
			if (blood_position == null)
				blood_position = gameObject.transform;
			// Blood spawns one unit below blood_position, which falls back to the own transform.
			GameObject _effect = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			_effect.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
}
