/*
 * Mirrors a networked hellhound across Photon clients. The master client runs the creature's
 * controller with gravity and sends its pose, animation clip and speed, health, status, tag and
 * start flag. Other clients disable control and gravity, read those values in the same order, ease
 * toward the received pose in Update, play an attack sound and spawn blood when health drops. When
 * status -99 arrives, the object moves to a ragdoll layer and tag. Roles are checked again every
 * frame.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Hellhound_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;
	
	/// <summary>
	/// Stays false until the first packet arrives; until then Update does not move the transform.
	/// </summary>
	bool first_flag = false;

	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;

	public Attack_Animals_Hellhound attack_Animals;

	bool isMaster;

	/// <summary>
	/// Previous packet's health; a lower incoming value spawns blood.
	/// </summary>
	float health = 0;

	public Effect_Sound effect_Sound; 

	public void Awake()
	{
		_PhotonView = GetComponent<PhotonView>();
		
		//패킷 데이터 전송할 지 정함
		if(PhotonNetwork.isMasterClient)
		{
			Set_Server();
		}else{
			Set_Client();
		}
	}
	
	//서버
	public void Set_Server()
	{
		// The master simulates physics and keeps animating offscreen; clients only follow received
		// data.
		isMaster = true;
		attack_Animals.isControll = true;
		rigidbody.useGravity = true;
		animation.cullingType = AnimationCullingType.AlwaysAnimate;
	}
	
	//클라이언트
	public void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;
		rigidbody.useGravity = false;
		animation.cullingType = AnimationCullingType.BasedOnRenderers;
	}

	public void Update ()
	{

		if( PhotonNetwork.isMasterClient == false)
		{		
			if(first_flag == true)
			{
				if(isMaster == false)
				{
					// At 60 fps the factor is about 0.083, so each frame covers roughly 8% of the
					// remaining distance; rotation is twice as fast.
					transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}else{
					if(isMaster == true)
					{
						Set_Client();
					}
				}
			}
		}else{
			if(isMaster == false)
			{
				Set_Server();
			}
			
			// The master destroys the creature across the network after it falls below y = -100.
			if(transform.position.y < -100)
			{
				PhotonNetwork.Destroy(this.gameObject);
			}
		}

	}

	

	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// The read branch must consume these eight values in this same order and with these types.
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			
			stream.SendNext(animation.clip.name);
			stream.SendNext(animation[animation.clip.name].speed);

			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);

			stream.SendNext(this.gameObject.tag);
			
			stream.SendNext(attack_Animals.start_flag);

		}else{
			if(attack_Animals == null || effect_Sound == null)
				return;
			
			if(attack_Animals.status == -99)
				return;
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			var _animationName = (string)stream.ReceiveNext();
			var _Animation_speed = stream.ReceiveNext();
			
			animation[_animationName].speed = (float)_Animation_speed;
			animation.CrossFade(_animationName);

			// Sound 0 plays only when the received clip is the attack clip and its state time
			// reads 0.
			if(attack_Animals.attackAnimation.name == _animationName)
			{
				if(animation[_animationName].time == 0) // 공격 시작 시점
					effect_Sound.Effect_Sound_Play(0,false);
			}
			
			float _health = (float)stream.ReceiveNext();
			if(first_flag == true)
			{
				if(health > _health)
				{
					attack_Animals.Blood();
				}
			}
			health = _health;
			attack_Animals.health = health;
			attack_Animals.status = (int)stream.ReceiveNext();
			gameObject.tag = (string)stream.ReceiveNext();

			attack_Animals.start_flag = (bool)stream.ReceiveNext();

			// Runs once, because the check at the top returns early for every later packet.
			if(attack_Animals.status == -99)
			{
				 gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
				 gameObject.tag = "Ragdoll";
				 effect_Sound.Effect_Sound_Play(1, false);
			}
			
		

			if(first_flag == false)
			{
				// The first packet snaps the pose directly instead of easing from the spawn point.
				first_flag = true; 
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
		}

	}
}
