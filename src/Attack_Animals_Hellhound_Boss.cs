using UnityEngine;
using System.Collections;

/// <summary>
/// The boss Hellhound's state that Attack_Animals_Hellhound_Boss_Remote mirrors from the master; status
/// -99 is death. Its AI is not among these scripts.
/// </summary>
[System.Serializable]
public class Attack_Animals_Hellhound_Boss : MonoBehaviour {
	public float health = 100f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	public bool isControll = false;
	public AnimationClip deathAnimation;
	public int status = 0;
	public int attack_type = 0;
	public CapsuleCollider body_collider;
	public bool transparent_flag = false;
	public int transparent_state = 0;
	public float transparent_check_time = 0f;
	public Change_Shader change_shader;
	
	/// <summary>
	/// The body turns kinematic after the death clip and 3 s more.
	/// </summary>
	public virtual IEnumerator Death() {
		Debug.Log("Death======================");
		// The layer and tag change so that other systems treat the body as a ragdoll.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		animation[deathAnimation.name].wrapMode = WrapMode.Once;
		animation[deathAnimation.name].speed = 0.5f;
		animation.CrossFade(deathAnimation.name);
		yield return new WaitForSeconds(animation[deathAnimation.name].length + 3);
		rigidbody.isKinematic = true;
	}
	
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
