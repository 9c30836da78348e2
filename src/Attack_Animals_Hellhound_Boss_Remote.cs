/*
 * Keeps a networked boss creature in step across Photon clients. The master client runs the
 * creature's own controller with gravity and a solid body collider, and on each serialize call
 * writes its pose, animation clip and speed, health, status, transparency fields, attack type and
 * tag. Other clients turn control and gravity off, make the collider a trigger, read the same
 * values in the same order, and ease the transform toward the received pose in Update. They also
 * drive shader swaps, blood, sounds and camera shake from the changes they see between packets.
 * Roles are checked again every frame, so a client that becomes master switches to Set_Server.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Hellhound_Boss_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;
	
	/// <summary>
	/// Stays false until the first packet is read, so Update does not ease toward the default zero
	/// pose before real data arrives.
	/// </summary>
	bool first_flag = false;

	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;

	public Attack_Animals_Hellhound_Boss attack_Animals;

	bool isMaster;

	/// <summary>
	/// Health from the previous packet; a drop against the next value spawns blood.
	/// </summary>
	float health = 0;

	public Effect_Sound effect_Sound; 
	
	/// <summary>
	/// Lets each status's sound start once instead of on every packet; it is cleared whenever the
	/// status changes.
	/// </summary>
	bool effect_Sound_Flag = false;
	bool effect_Sound_Flag_Temp = false;
	/// <summary>
	/// Last status seen, compared with each incoming status to detect a change.
	/// </summary>
	int status = 0;
	/// <summary>
	/// Last received transparent state, used so the shader is swapped only on a change.
	/// </summary>
	int transparent_state = 0;



	
	/// <summary>
	/// 쉐이크 카메라
	/// </summary>
	GameObject cameraShake;
	//------------------------------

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
		
		//쉐이크 카메라
		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	
	//서버
	public void Set_Server()
	{
		// The master simulates the creature, so it needs gravity, a solid collider and animation
		// that keeps running offscreen; clients only follow packets.
		isMaster = true;
		attack_Animals.isControll = true;
		rigidbody.useGravity = true;

		attack_Animals.body_collider.isTrigger = false;

		animation.cullingType = AnimationCullingType.AlwaysAnimate;
	}
	
	//클라이언트
	public void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;

		// On clients the collider is a trigger and gravity is off, so physics does not pull the
		// body away from the received pose.
		attack_Animals.body_collider.isTrigger = true;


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
					// At 60 fps, deltaTime * 5 is about 0.083, so each frame closes roughly 8% of
					// the gap to the received position; rotation uses twice that factor.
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
			
			// The master removes the creature for everyone once it falls below y = -100.
			if(transform.position.y < -100)
			{
				PhotonNetwork.Destroy(this.gameObject);
			}
		}

	}



	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// The reading branch must call ReceiveNext in exactly this order and with these types
		// (eleven values), or every later cast breaks.
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			
			stream.SendNext(animation.clip.name);
			stream.SendNext(animation[animation.clip.name].speed);

			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);
			stream.SendNext(attack_Animals.transparent_flag);
			stream.SendNext(attack_Animals.transparent_state);
			stream.SendNext(attack_Animals.transparent_check_time);
			stream.SendNext(attack_Animals.attack_type);

			stream.SendNext(this.gameObject.tag);
			

		}else{
			if(attack_Animals == null || effect_Sound == null)
				return;
			
			// Once status -99 is set, later packets are ignored, so the Death coroutine below
			// starts only once.
			if(attack_Animals.status == -99)
				return;
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			var _animationName = (string)stream.ReceiveNext();
			var _Animation_speed = stream.ReceiveNext();
			
			animation[_animationName].speed = (float)_Animation_speed;
			animation.CrossFade(_animationName);

			float _health = (float)stream.ReceiveNext();
			// On the first packet there is no earlier health to compare, so no blood is spawned.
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
			attack_Animals.transparent_flag = (bool)stream.ReceiveNext();
			attack_Animals.transparent_state = (int)stream.ReceiveNext();

			if(attack_Animals.transparent_flag == true)
			{
				// The shader is swapped only when the transparent state changes, not on every
				// packet. State 1 sets the opaque shader and state 2 the transparent one. Any other
				// value keeps the current shader.
				if(transparent_state != attack_Animals.transparent_state) 
				{
					if(attack_Animals.transparent_state == 1 )
					{
						attack_Animals.change_shader.Set_Shader(Shader_State.Opaque);
						
					}else if(attack_Animals.transparent_state == 2 )
					{
						attack_Animals.change_shader.Set_Shader(Shader_State.Transparent);
					}
				}
			}
			// Stored even when transparency is off, so a later switch with the same state number
			// does not swap the shader.
			transparent_state = attack_Animals.transparent_state;

			attack_Animals.transparent_check_time = (float)stream.ReceiveNext();
			attack_Animals.attack_type = (int)stream.ReceiveNext();
			
			gameObject.tag = (string)stream.ReceiveNext();


			if( first_flag == false)
			{
				first_flag = true; 
				// The first packet snaps the transform, so the creature does not glide in from its
				// spawn point.
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}

			// On a status change, the playing sound stops and the flag clears so the new status's
			// sound can start.
			if(status != attack_Animals.status)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				if(attack_Animals.status == 3) // 포효
				{

					cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
			 		effect_Sound.Effect_Sound_Play(0, false);
				}
			}
			status = attack_Animals.status;

			// Starts the death sequence on this client; the early return at the top then skips
			// every later packet.
			if(attack_Animals.status == -99)
			{
				StartCoroutine(attack_Animals.Death());
			}else if(attack_Animals.status == 1 || attack_Animals.status == 4) //BITE1, BITE2
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(1,false);
				}
			}else if(attack_Animals.status == 7) //FIRE_START
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
			 		effect_Sound.Effect_Sound_Play(0,true);

				}
			}else if(attack_Animals.status == 8) //FIRE
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
			 		effect_Sound.Effect_Sound_Play(1,true);

					if(attack_Animals.attack_type == 3) //BURN
					{
						cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
					}

					

				}
			}
		}

	}
}
