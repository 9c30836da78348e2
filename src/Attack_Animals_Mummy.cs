using UnityEngine;
using System.Collections;

/// <summary>
/// Mummy monster AI, run only where isControll is set. It cycles Idle, Walking, Chasing and Attack,
/// and in Walking it picks a player to chase.
/// </summary>
[System.Serializable]
public class Attack_Animals_Mummy : MonoBehaviour {
	
	//몹 hp
	public float health = 100;
	public float health_Max = 100;
	float damage_max = 100;

	//몹 이동 속도
	public float walk_speed = 1f;
	public float run_speed = 3f;
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	//------------------------------------

	//몹이 있는 위치 받는 변수 
	Transform _transform;


	//몹 Ai
	public bool isControll = false;
	public float check_time = 0;
	
	//몹 애니메이션
	public AnimationClip[] idleAnimation;
	public int idleAnimation_type = 0;

	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	
	public AnimationClip[] attackAnimation; //공격 애니 1
	public float[] attackAnimation_speed; // 공격 애니 1 속도

	public AnimationClip deathAnimation;
	
	//몹 애니메이션 제어
	public float runAnimationSpeed = 1;

	float idle_time = 3;
	float walk_time = 5;
	float attack_time = 1;
	
	Vector3 freePosition ;
	Transform target;
	//----------------------------
	
	//공격 1,2
	bool attack_flag = false;
	public int attack_type = 0;
	//------------------------

	//데미지 체크 판단
	bool attack_Check_flag = false;

	Effect_Sound effect_Sound;

	GameObject cameraShake;

	public Monster_States_Mummy monster_States;

	//몹 패턴
	public int monster_pattern = 0;
	//-------------------------------
	
	//-----------------------------------
	//몹 충돌용 캡슐 콜라이더
	public CapsuleCollider body_collider;


	//-----------------------------------
	//공격 모션이 랜덤하게 실행되는 것을 결정(스킬 모션까지 확장)
	int attack_min;
	int attack_max;
	int attack_cur;
	//-----------------------------------
	public void Start()
	{
		_transform = transform;
		//쉐이크 카메라
		cameraShake = GameObject.FindWithTag("CameraShake");

		effect_Sound = gameObject.GetComponent<Effect_Sound>();
		
		// health_Max cancels out, so the hit cap is always 10000/360, about 27.8, and Damage
		// truncates it to 27. This needs health_Max to be nonzero, or the divisor is 0.
		damage_max = health_Max / ( (360 * health_Max) / 10000 );
	}


	 
	public void Update()
	{
		
		if(isControll == false)
			return;

		Check_State();

	}
	
	/// <summary>
	/// 몹 상태 확인
	/// </summary>
	public void Check_State()
	{
		// check_time is the shared timer for the current state. Every state switch resets it to 0.
		check_time += Time.deltaTime;
		
		//idle
		if(monster_States == Monster_States_Mummy.Idle)
		{
			Idle();
		}else if(monster_States == Monster_States_Mummy.Walking) //명령 없이 배회하는 상태
		{
			Warking();
		}else if(monster_States == Monster_States_Mummy.Chasing) //도발 등의 명령에 의해 특정 대상을 선택하고 공격 준비를 하는 상태
		{
			Chase_Target();
		}else if(monster_States == Monster_States_Mummy.Attack) //공격 상태
		{
			Attack();
		} 

		// Target picking runs after the state update, and only while wandering, so chasing and
		// attacking keep their current target.
		if(monster_States == Monster_States_Mummy.Walking)
		{
			Check_Players();
		}
	}
	
	/// <summary>
	/// 대기 상태 
	/// </summary>
	public void Idle()
	{
	
		if(check_time >= idle_time)
		{
			monster_States = Monster_States_Mummy.Walking;
			// The integer Random.Range gives offsets from -10 to 9 on x and z. The wander point
			// keeps the current height.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10,10), _transform.position.y,_transform.position.z + Random.Range(-10,10));
			check_time = 0;

			//타겟 및 파라미터 초기화
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;

			rigidbody.isKinematic = false;

			idleAnimation_type = 0;
		}else{
			Set_Animation(idleAnimation[idleAnimation_type],1f);
			// The body is kinematic while idle so physics does not push it. Leaving idle turns
			// physics back on.
			rigidbody.isKinematic = true;
		}
	}
	
	/// <summary>
	/// 배회 상태 
	/// </summary>
	public void Warking()
	{
		if(check_time >= walk_time) 
		{
			monster_States = Monster_States_Mummy.Idle;
			check_time = 0;
		}else{
			Set_Animation(walkAnimation,1f);
			RotateTowardsPosition(freePosition, 180);
			// Movement is straight ahead. The rotation toward freePosition is capped at 180
			// degrees per second, so the path curves.
			rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
		
	}
	
	/// <summary>
	/// 공격 상태 
	/// </summary>
	public void Attack()
	{
		if( target == null) // 타겟이 없을때 
		{
			Attack_End(Monster_States_Mummy.Idle); // 대기 상태로 넘어감
		}else{ // 타겟이 있을때

			// Each attack clip lasts its own clip length. Then the combo advances to attack_min +
			// attack_cur, and it ends once that passes attack_max. For example, min 1 and max 2
			// plays clip 1, then clip 2, then goes back to idle.
			if(check_time >= animation[attackAnimation[attack_type].name].length)
			{
				attack_cur++;
				if(attack_min +attack_cur > attack_max)
				{
					Attack_End(Monster_States_Mummy.Idle); // 대기 상태로 넘어감
					return;
				}
				check_time = 0;
				attack_type = attack_min + attack_cur;
				attack_flag = false;
				attack_Check_flag = false;

				
			}
			
			if(attack_flag == false) // 공격 애니메이션 및 회전 시작 
			{
				attack_flag = true;
				// ClampForever holds the last frame, so the clip does not loop while check_time
				// runs out.
				animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
				Set_Animation(attackAnimation[attack_type],attackAnimation_speed[attack_type]);


				// Picks a random attack sound from indices 4, 5 or 6. The upper bound is
				// exclusive.
				effect_Sound.Effect_Sound_Play(Random.Range(4,7), false);
				//대상으로 회전
				float rotation = RotateTowardsPosition(target.position, 360);
				_transform.Rotate(0, rotation,0);
			
			}
			else if(animation.IsPlaying(attackAnimation[attack_type].name) == false) // 애니메이션 종료시 
			{
				Attack_End(Monster_States_Mummy.Idle);
			}
			else if(attack_Check_flag == false && animation[attackAnimation[attack_type].name].time >= animation[attackAnimation[attack_type].name].length/2) // 애니메이션 중간시점에 데미지 판정
			{
				Debug.Log("Attack_Normal==============================");
				attack_Check_flag = true;

				Check_Multiple_Attack( 20 );
				
			}

		}
	}
	/// <summary> 
	/// 데미지 
	/// </summary>
	public void Damage(int _damage)
	{
		//이미 죽은 상태면 리턴
		if(monster_States == Monster_States_Mummy.Death)
			return;
	
		// Caps a single hit at damage_max (27), so a 100-health mummy takes at least 4 hits.
		if(_damage > damage_max)
		{
			_damage = (int)damage_max;
		}

		health -= _damage; // 체력 굴림
		
		
		
		Blood();
		
		if(health <= 0 ) // 체력이 바닥이 넘을시 사망
		{
			
			// Death_Boss is optional, so a receiver is not required. Health is clamped to 0 so
			// that synced values never go negative.
			gameObject.SendMessage("Death_Boss",SendMessageOptions.DontRequireReceiver);

			monster_States = Monster_States_Mummy.Death; // 몬스터 상태 변화 
			check_time = 0; // check 타임 리셋
			health = 0;
			StartCoroutine(Death());
		}
	}
	
	/// <summary>
	/// 사망
	/// </summary>
	public IEnumerator Death()
	{
		Debug.Log("Death======================");

		//우선 레이케스트에 안걸리는 그룹으로
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";

		effect_Sound.Effect_Sound_Play(3, false);
		
		//몹 사망 애니메이션 계산 및 재생
		
		animation[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation,0.5f);
		
		// The body turns kinematic only after the death clip plus 3 seconds. The clip plays at
		// half speed, so it may still be running at that point.
		yield return new WaitForSeconds(animation[deathAnimation.name].length + 3 );
		
		rigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// 사망시 혈흔 남기기
	/// </summary>
	public void Blood()
	{
		if(BloodEffect) // 생성 혈흔 변수가 null 아니면 true
		{
			if(blood_position == null)
			{
				blood_position = gameObject.transform;
			}
			
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage ("Set_Blood",blood_size,SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// 대상 추적
	/// </summary>
	public void Chase_Target()
	{
		if(target == null)
		{
			Attack_End(Monster_States_Mummy.Idle);
		}else{
			Set_Animation(runAnimation,runAnimationSpeed);

			//목표 대상를 바라보는 
			float rotation = RotateTowardsPosition(target.position, 360);
			// Forward speed scales with how well the mummy faces the target. A 0 degree offset
			// gives full speed, 45 degrees gives half, and 90 degrees or more gives none, so it
			// turns in place.
			float forwardFactor = Mathf.Clamp01((90 - Mathf.Abs(rotation)) / 90);
			Vector3 rot_Dir = _transform.TransformDirection(Vector3.forward * forwardFactor);

			rigidbody.MovePosition(_transform.position + rot_Dir * run_speed * Time.deltaTime);

			Vector3 dir = _transform.position - target.position;
			if(dir.magnitude <= attack_Distance) // 몹과 타겟간의 거리가 몹의 공격 시작 범위 block_Distance보다 가까우면 실행
			{
				monster_States = Monster_States_Mummy.Attack; // 상태변경
				// attack_min is in 0..Length-1 and attack_max is in attack_min..Length-1, so every
				// combo index is a valid clip.
				attack_min = Random.Range(0,attackAnimation.Length); // attackAnimation.Length
				attack_max = Random.Range(attack_min,attackAnimation.Length); // attackAnimation.Length
				attack_cur = 0;
				attack_type = attack_min;
				check_time = 0; // check 타임 리셋
				//몹이 목표 대상의 위치로 회전
				_transform.Rotate(0, rotation,0);
			}
		}
	}
	
	/// <summary>
	/// 목표 지정
	/// </summary>
	public void Check_Players()
	{
		int player_Count = 0;

		foreach(GameObject player in Player_Info.users_info)
		{
			
			if(player == null)
				continue;

			if(player.gameObject.name == gameObject.name)
			{
				continue;
			}
			

			// After the first valid player, there is an 8 in 11 chance to keep whichever of the
			// current target and this player is closer. Otherwise this player replaces the target.
			if(player_Count > 0 && Random.Range(0,11) < 8)
			{
				target = Swap_Target(target.gameObject, player.gameObject);
			}else{
				target = player.gameObject.transform;
			}
			


			player_Count++;
			//랜덤으로 break를 걸어서 타겟의 우선순위를 정함 
			if(Random.Range(0,11) > 5)
			{
				break;
			}

		}
		
		if(player_Count > 0 && target != null)
		{
			monster_States = Monster_States_Mummy.Chasing;
			check_time = 0;
		}
	}
	
	/// <summary>
	/// 공격 종료
	/// </summary>
	public void Attack_End(Monster_States_Mummy _status)
	{
		monster_States = _status;
		check_time = 0; // check 타임 리셋
		//타겟 및 파라미터 초기화
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		rigidbody.isKinematic = false;

		effect_Sound.Effect_Sound_Stop();
		//공격 카운터 초기화
		attack_min = 0;
		attack_max = 0;
		attack_cur = 0;

		if(monster_States == Monster_States_Mummy.Idle)
			effect_Sound.Effect_Sound_Play(0, false);
	}	
	/// <summary>
	/// 몬스터 공격 범위가 attack_Distance + 5f 안에 있을 시 전체 공격, 단 공격 범위 angle 안에 있어야함 
	/// </summary>
	public void Check_Multiple_Attack(int _attack_range)
	{
		float margin_Distance = 0;

		// From the fourth combo step on, the reach grows by another attack_Distance.
		if(attack_cur >= 3)
			margin_Distance = attack_Distance;

		foreach(GameObject player in Player_Info.users_info)
		{
			if(player == null)
				continue;

			if(player.gameObject.name == gameObject.name)
			{
				continue;
			}

			Vector3 dir = _transform.position - player.gameObject.transform.position;
			// A player is hit when within attack_Distance + 5 (+margin) and within ±_attack_range
			// degrees of straight ahead.
			if(dir.magnitude > attack_Distance+5f+margin_Distance) 
			{
				continue;
			}

			if(Mathf.Abs(Angle(player.transform)) > _attack_range) // 몹을 중심으로 정한 attack_range 만큼의 각도내에 타겟 위치가 들어오면 공격  
			{
				
				continue;
			}
			else
			{
				gameObject.SendMessage("Send_Damage",player.gameObject);
			}
			


		}	

	}

	/// <summary>
	/// 스위치 타겟
	/// </summary>
	public Transform  Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		
		Vector3 first = _transform.position - taget_0.gameObject.transform.position;
		Vector3 second = _transform.position - taget_1.gameObject.transform.position;
		
		// On equal distance, the first argument (the current target) is kept.
		GameObject swap = first.magnitude <= second.magnitude ? taget_0 : taget_1;

		return swap.transform;
	}
	
	/// <summary>
	/// Turns toward the position.
	/// 타겟을 회전측정
	/// </summary>
	public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		// The turn applied each call is capped at rotateSpeed × deltaTime, but the full signed
		// offset (−180..180) is returned. Callers use that value to scale speed or to snap the
		// turn.
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		float angle = (Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg);
		
		float maxRotate = rotateSpeed * Time.deltaTime;
		float yAngle = Mathf.Clamp(angle, - maxRotate, maxRotate);
		
		transform.Rotate(0, yAngle, 0);
		
		return angle;
	}
	
	
	/// <summary>
	/// Angle의 전체 메서드(타겟 없으면 예외 처리)
	/// </summary>
	public float Angle()
	{
		if(target == null)
			return 0;

		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = (Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg);
		 
		return angle;
	}	

	public float Angle(Transform _target)
	{
		if(_target == null)
			return 0;

		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = (Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg);
		 
		return angle;
	}
	/// <summary>
	/// 애니메이션 재생
	/// </summary>
	public void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		animation[animation_clip.name].speed = animation_speed;
		// Setting clip as well as cross-fading records the current clip.
		animation.clip = animation_clip;
		animation.CrossFade(animation_clip.name);
	}	
	
	/// <summary>
	/// 애니메이션 재생
	/// </summary>
	public void Set_Animation(string animation_clip, float animation_speed)
	{
		animation[animation_clip].speed = animation_speed;
		animation.CrossFade(animation_clip);
	}
}
