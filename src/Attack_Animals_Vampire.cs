/*
 * Holds the Vampire's mirrored fields and its death and blood effects. Death moves the body to the
 * Ragdoll_No_Eat layer with the Ragdoll tag and plays the death clip once at half speed. Blood
 * spawns BloodEffect and sends it Set_Blood with blood_size.
 */
using UnityEngine;

/// <summary>
/// The Vampire's state that Attack_Animals_Vampire_Remote mirrors from the master. Its AI is not among these scripts.
/// </summary>
[System.Serializable]
public class Attack_Animals_Vampire : MonoBehaviour {
	public float health = 100f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	public bool isControll = false;
	public float check_time = 0f;
	public AnimationClip deathAnimation;
	public int attack_type = 0;
	public Monster_States_Vampire monster_States;
	public CapsuleCollider body_collider;
	public int running_attack_count = 0;
	public int running_attack_count_temp = 0;
	public bool running_attack_ready_flag = false;
	public float running_attack_check_time = 0f;
	public bool transparent_flag = false;
	public int transparent_state = 0;
	public float transparent_check_time = 0f;
	public Change_Shader change_shader;
	
	public virtual void Death() {
		Debug.Log("Death======================");
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		// WrapMode.Once stops the death clip after a single play instead of looping it.
		animation[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation.name, 0.5f);
	}
	
	public virtual void Blood() {
		if (BloodEffect) {
			// Without a blood_position, the body's own transform is used and kept from then on.
			if (blood_position == null)
				blood_position = gameObject.transform;
			// Blood spawns one unit below blood_position, which falls back to the own transform.
			GameObject _effect = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			_effect.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The speed is set on the clip's state before CrossFade, so the fade plays at that speed.
	/// </summary>
	public virtual void Set_Animation(string animation_clip, float animation_speed) {
		animation[animation_clip].speed = animation_speed;
		animation.CrossFade(animation_clip);
	}
}
