using UnityEngine;

/// <summary>
/// The Dragonide's state that Attack_Animals_Dragonide_Remote mirrors from the master. Its AI is not among these scripts.
/// </summary>
[System.Serializable]
public class Attack_Animals_Dragonide : MonoBehaviour {
	public float health = 100f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	public bool isControll = false;
	public float check_time = 0f;
	public AnimationClip deathAnimation;
	public int attack_type = 0;
	public Monster_States_Dragonide monster_States;
	public CapsuleCollider body_collider;
	public float straight_attack_check_time = 0f;
	
	public virtual void Death() {
		Debug.Log("Death======================");
		// The layer and tag change so that other systems treat the body as a ragdoll.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		animation[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation.name, 0.5f);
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
	
	public virtual void Set_Animation(string animation_clip, float animation_speed) {
		animation[animation_clip].speed = animation_speed;
		animation.CrossFade(animation_clip);
	}
}
