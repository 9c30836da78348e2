/*
 * Drives a boss-style werewolf enemy as a per-frame state machine: Update hands control to
 * Check_State only while isControll is set, and Check_State advances shared timers, runs the
 * handler for monster_States, then may start a player search or a charge. Handlers move and turn
 * the rigidbody, cross-fade animation clips, and switch state through Attack_End, which also
 * clears target and attack bookkeeping. Hits are dealt by Check_Multiple_Attack, which sends
 * Send_Damage for each nearby player inside a view angle. Incoming hits arrive through Damage,
 * which caps them, may trigger the Protection state, and starts Death.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Werewolf : MonoBehaviour {
    public float health = 100f;
    public float health_Max = 100f;
    /// <summary>
    /// Per-hit cap computed in Start; health_Max cancels out, so any nonzero maximum gives
    /// 10000/360, about 27.78.
    /// </summary>
    private float damage_max;
    public float walk_speed = 1f;
    public float run_speed = 3f;
    public float attack_Distance = 0.8f;
    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;
    private Transform _transform;

    public bool isControll = false;
    /// <summary>
    /// Seconds spent in the current state; Attack_End and most state switches reset it to zero.
    /// </summary>
    public float check_time= 0f;

    public AnimationClip[] idleAnimation;
    public int idleAnimation_type=0;
    public AnimationClip walkAnimation;

    public AnimationClip runAnimation;
    public AnimationClip[] attackAnimation;
    public float[]attackAnimation_speed;

    public AnimationClip deathAnimation;

    public AnimationClip straight_AttackAnimation;
    public AnimationClip protection_AttackAnimation;
    public AnimationClip[] jump_AttackAnimation;

     public float runAnimationSpeed = 1; 

    private float idle_time = 3f; 
    private float walk_time = 5f;
    private float attack_time = 1f;

    /// <summary>
    /// Random wander point chosen on leaving Idle; only Warking steers toward it.
    /// </summary>
    private Vector3 freePosition;
    private Transform target;
    /// <summary>
    /// Set once the current combo clip has been started, so the start-up steps run one time per
    /// clip.
    /// </summary>
    private bool attack_flag = false;
    public int attack_type = 0;
    /// <summary>
    /// Set once the current clip has dealt its mid-swing hit, so each clip hits one time at most.
    /// </summary>
    private bool attack_Check_flag = false;

    private Effect_Sound effect_Sound;
    private GameObject cameraShake;


	public Monster_States_Werewolf monster_States;
    public int monster_pattern=0;
    public CapsuleCollider body_collider;

    public float straight_attack_time =180f;
    /// <summary>
    /// Runs in every state; Check_State fires a charge from Idle when it reaches
    /// straight_attack_time, and Straight_Attack ends the charge when it reaches
    /// straight_attack_delay_time.
    /// </summary>
    public float straight_attack_check_time =0f;
    public float straight_attack_delay_time = 10f;

    private int attack_min = 0;
    private int attack_max = 0;
    /// <summary>
    /// Combo bookkeeping: clips attack_min through attack_max play in order, and attack_cur counts
    /// how many have finished.
    /// </summary>
    private int attack_cur = 0;

    public float protection_time = 3f;
    /// <summary>
    /// Reset to zero when Protection starts, so inside Protection it measures time spent guarding,
    /// and elsewhere the time since the last guard.
    /// </summary>
    public float protection_check_time = 0f;
    public float protection_dealy_time = 60f;


    public LayerMask raycastMask; 


    // Use this for initialization
	public virtual void Start () 
	{
        _transform = transform;    
        cameraShake = GameObject.FindWithTag("CameraShake");
        effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
        // Example with the default 100: 360*100/10000 = 3.6, and 100/3.6 ≈ 27.78.
        damage_max = health_Max / (360 * health_Max / 10000);
	
	}





	// Update is called once per frame
	public virtual void Update () {

		if (!isControll)
			return;

		 Check_State ();
	
	}

	public virtual void Check_State()
	{
		// All three timers advance before any handler runs, so a handler sees this frame's time
		// already added.
		check_time += Time.deltaTime;
        straight_attack_check_time += Time.deltaTime;
        protection_check_time += Time.deltaTime;

		if (monster_States ==Monster_States_Werewolf.Idle)
			Idle ();
		else if (monster_States == Monster_States_Werewolf.Walking)
			Warking ();
		else if (monster_States == Monster_States_Werewolf.Chasing)
			Chase_Target ();
		else if (monster_States == Monster_States_Werewolf.Attack)
			Attack ();
		else if (monster_States == Monster_States_Werewolf.Straight_Attack)
			Straight_Attack ();
        else if (monster_States == Monster_States_Werewolf.Protection)
            Protection();
        else if (monster_States == Monster_States_Werewolf.Jump_Attack_Start)
            Jump_Attack_Start();
        else if (monster_States == Monster_States_Werewolf.Jump_Attack)
            Jump_Attack();
        else if (monster_States == Monster_States_Werewolf.Jump_Attack_End)
            Jump_Attack_End();

		// The player search runs only while walking, so the werewolf cannot pick a target while
		// idle, chasing or attacking.
		if (monster_States == Monster_States_Werewolf.Walking)
			Check_Players ();
		else if (monster_States == Monster_States_Werewolf.Idle) {
			if (straight_attack_check_time >= straight_attack_time) 
			{
				straight_attack_check_time = 0;
				Attack_End (Monster_States_Werewolf.Straight_Attack);
			}
		}
	}

	public virtual void Idle()
	{
		if (check_time >= idle_time) {
			monster_States = Monster_States_Werewolf.Walking;
			// Random.Range with int arguments excludes the upper bound, so each offset is a whole
			// number from -10 to 9.
			freePosition = new Vector3 (_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			// Physics is switched back on for walking; the else branch makes the body kinematic
			// every idle frame so it stays put.
			rigidbody.isKinematic = false;
			idleAnimation_type =0;
		} else {
			Set_Animation (idleAnimation [idleAnimation_type],1);
			rigidbody.isKinematic = true;
		}

	}

	public virtual void Warking()
	{
		if (check_time >= walk_time) {
			monster_States = Monster_States_Werewolf.Idle;
			check_time = 0;
		} else {
			Set_Animation (walkAnimation, 1);
			// At 180 degrees per second the turn is capped each frame, so the wolf curves toward
			// the point while it keeps moving forward.
			RotateTowardsPosition (freePosition, 180f);

			rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}

	}

	public virtual void Protection()
	{
        Set_Animation(protection_AttackAnimation, 1);
		

		// Leaving goes through Attack_End, which resets the timer; the guard lasts protection_time
		// seconds from the moment Damage started it.
		if (protection_check_time >= protection_time) {
            protection_check_time = 0;

            Attack_End (Monster_States_Werewolf.Walking);
		}
		else if (!animation.IsPlaying (protection_AttackAnimation.name) ) {
			effect_Sound.Effect_Sound_Play (1, false);
		}

	}

	public virtual void Jump_Attack_Start()
	{
		if (target == null)
			Attack_End (Monster_States_Werewolf.Idle);
		else {
			// The clip is not yet playing on the first frame, before Set_Animation below starts
			// it, so the upward push and sound happen then and again whenever the clip has
			// stopped.
			if (!animation.IsPlaying (jump_AttackAnimation [0].name)) {
				rigidbody.AddForce(Vector3.up*1500);
				effect_Sound.Effect_Sound_Play (Random.Range(2,7), false);


			}
	
			Set_Animation (jump_AttackAnimation [0], 1);
		
			if (check_time >= animation [jump_AttackAnimation [0].name].length + 2f) {
				// After the clip plus two seconds the wolf is teleported three units above the
				// target; Attack_End then turns off player collisions and clears target, so the
				// downward push lands without colliding with players.
				transform.position = target.position + Vector3.up*3;
				Attack_End (Monster_States_Werewolf.Jump_Attack);
				rigidbody.AddForce(Vector3.down*1000);
			}
		}
	}

	public virtual void Jump_Attack()
	{
		

		// The fall ends on touching ground within one unit or after two seconds, whichever comes
		// first.
		if (Check_Ground(1f) || check_time >= 2f)
			Attack_End (Monster_States_Werewolf.Jump_Attack_End);
		
	}

	public virtual void Jump_Attack_End()
	{
		if (!animation.IsPlaying (jump_AttackAnimation [1].name)) {

	
			// A range of 360 accepts every direction, since Angle returns values between -180 and
			// 180, so the landing hits all players within attack_Distance + 5.
			Check_Multiple_Attack (360);
		
			StartCoroutine (Set_Start_Shake (0));

		}

		Set_Animation (jump_AttackAnimation [1], 1);

		if (check_time >= animation [jump_AttackAnimation [1].name].length) {
			
			Attack_End (Monster_States_Werewolf.Idle);

		}

	}

	public virtual void Straight_Attack()
	{
		Set_Animation (straight_AttackAnimation, 1);

		// The charge moves straight ahead at run_speed without turning.
		rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * run_speed * Time.deltaTime);

		// Every half second check_time is reset, so a charge of the default ten seconds makes
		// about twenty hit checks in a 45 degree cone.
		if (check_time >= 0.5f) {
			check_time = 0;

			effect_Sound.Effect_Sound_Play (Random.Range(2,7), false);

			Check_Multiple_Attack (45);
		}

		if (straight_attack_check_time >= straight_attack_delay_time) 
		{
			straight_attack_check_time = 0;
			Attack_End (Monster_States_Werewolf.Walking);
		}
	}

	public virtual void Attack()
	{
		if (target == null)
			Attack_End (Monster_States_Werewolf.Idle);
		else {
            if (check_time >= animation[attackAnimation[attack_type].name].length)
            {
                attack_cur++;

                // Example: attack_min 1 and attack_max 2 play clip 1, then clip 2 with attack_cur
                // 1; after clip 2 attack_cur is 2, 1 + 2 > 2, and the wolf returns to Idle.
                if (attack_min + attack_cur > attack_max)
                {
                    Attack_End(Monster_States_Werewolf.Idle);
                    return;
                }
                else
                {
                    check_time = 0;
                    attack_type = attack_min + attack_cur;
                    attack_flag = false;
                    attack_Check_flag = false;
                }
            }

            if (!attack_flag)
            {
                attack_flag = true;
                // ClampForever holds the last frame when the clip ends instead of looping it.
                animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
                Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
                effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);

                // RotateTowardsPosition already turns by a clamped amount; the full returned angle
                // is then applied as an extra turn.
                float _angle = RotateTowardsPosition(target.position, 360f);



                _transform.Rotate(0, _angle, 0);
            }
            else if (!animation.IsPlaying(attackAnimation[attack_type].name))
                  Attack_End(Monster_States_Werewolf.Idle);
            else if (!attack_Check_flag && animation[attackAnimation[attack_type].name].time >= animation[attackAnimation[attack_type].name].length / 2)
            {
                Debug.Log("Attack_Normal==============================");
                attack_Check_flag = true;

                Check_Multiple_Attack(45);


            }
		}
	
	}

	/// <summary>
	/// Waits delay seconds, then asks the CameraShake object to shake and plays sound 0;
	/// Jump_Attack_End starts it with no delay.
	/// </summary>
	public virtual IEnumerator Set_Start_Shake(float delay)
	{
		yield return new WaitForSeconds(delay);

		cameraShake.SendMessage ("Start_Shake", SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play (0, false);
	}


	public virtual void Damage(int _damage)
	{

		if(monster_States == Monster_States_Werewolf.Death)
			return;

		// The cap is applied before the Protection check, but during Protection the hit is dropped
		// entirely and no blood appears.
		if (_damage > damage_max)
			_damage = (int)damage_max;

		if (monster_States == Monster_States_Werewolf.Protection)
			return;

		health -= _damage;

		Blood ();

		if (health <= 0) 
		{
			gameObject.SendMessage ("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Werewolf.Death;
			check_time = 0;
			health = 0;

			Death ();
		} 
		else
		{
			float _delay = protection_dealy_time;

			// At half health or below the guard may return twice as often: with the default 60,
			// every 30 seconds.
			if (health_Max / 2 >= health)
				_delay = protection_dealy_time / 2;

			if(protection_check_time >=_delay)
				if((monster_States == Monster_States_Werewolf.Idle ||monster_States == Monster_States_Werewolf.Chasing || monster_States == Monster_States_Werewolf.Walking))
				{
                    protection_check_time = 0;
                    Attack_End(Monster_States_Werewolf.Protection);
				}
		}

	}

	/// <summary>
	/// Moves the object to the Ragdoll_No_Eat layer and Ragdoll tag, plays sound 8 and the death
	/// clip once at half speed; Check_State has no handler for Death, so the wolf stays idle
	/// afterwards.
	/// </summary>
	public virtual void Death()
	{
        Debug.Log("Death======================");
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        gameObject.tag = "Ragdoll";

		effect_Sound.Effect_Sound_Play (8, false);

        animation[deathAnimation.name].wrapMode = WrapMode.Once;

		Set_Animation (deathAnimation, 0.5f);
	}

	public virtual void Blood()
	{
		if (BloodEffect) {
			// Without a blood_position the effect spawns from the object's own transform, one unit
			// below it.
			if (blood_position == null)
				blood_position = gameObject.transform;

			GameObject _effect = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			
			_effect.SendMessage ("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}


	public virtual void Chase_Target()
	{
		if (target == null)
			Attack_End (Monster_States_Werewolf.Idle);
		else {
			Set_Animation (runAnimation, runAnimationSpeed);

			float _angle = RotateTowardsPosition (target.position, 360);
			
			// Forward speed drops as the target moves off-axis: 0 degrees gives full speed, 45
			// gives 0.5, and 90 or more gives zero, so the wolf turns in place.
			float _moveSpeed_z = Mathf.Clamp01((90-Mathf.Abs(_angle))/90);

			Vector3 direction = _transform.TransformDirection(Vector3.forward*_moveSpeed_z);

			rigidbody.MovePosition(_transform.position + direction * run_speed * Time.deltaTime);

			Vector3 vec = _transform.position - target.position;
			
			if (vec.magnitude <= attack_Distance) {
                monster_States = Monster_States_Werewolf.Attack;

                // Random.Range with int arguments excludes the upper bound, so attack_min is a
                // valid index and attack_max lies between attack_min and the last clip.
                attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
                attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
                attack_cur = 0;

                attack_type = attack_min;
                check_time = 0;
                _transform.Rotate(0, _angle, 0);

            } else if (vec.magnitude >= 30f) {
                check_time = 0;
                monster_States = Monster_States_Werewolf.Jump_Attack_Start;
            }
		}


	}

	public virtual void Check_Players()
	{

		int player_count = 0;
		
		foreach(GameObject users in Player_Info.users_info)
		{
			if(users == null)
			{
				continue;
				
			}
			
			if(users.gameObject.name == gameObject.name)
			{
				continue;	
			}
			
			// Values 0 to 7 out of 0 to 10 give an 8 in 11 chance to keep the nearer of the
			// current target and this player; otherwise this player replaces it.
			if(player_count >0 && Random.Range(0,11)<8)
			{
				target = Swap_Target(target.gameObject, users.gameObject);
			}
			else
			{
				target = users.gameObject.transform;
			}

			
			player_count ++;

			// Values 6 to 10 give a 5 in 11 chance to stop after each counted player, so later
			// players in the list are reached less often.
			if(Random.Range(0,11) >5)
				break;

		}


		if (player_count >0 && target != null) {
			monster_States = Monster_States_Werewolf.Chasing;
			check_time = 0;
		}
	}



	/// <summary>
	/// Used as the general state switch: it clears target, combo and flags, stops sounds and
	/// restores physics. Charge and jump attack turn off collisions with the four player layers,
	/// and only a switch to Idle turns them back on.
	/// </summary>
	public virtual void Attack_End(Monster_States_Werewolf _status)
	{
		monster_States  =_status;
		check_time = 0;
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		rigidbody.isKinematic  =false;
		effect_Sound.Effect_Sound_Stop ();

		attack_min = 0;
		attack_max = 0;
		attack_cur = 0;

		if (monster_States == Monster_States_Werewolf.Straight_Attack ||monster_States == Monster_States_Werewolf.Jump_Attack ) {
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player"));
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player_1"));
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player_2"));
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player_3"));

		
		} else if (monster_States == Monster_States_Werewolf.Idle) {
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player"), false);
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player_1"), false);
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player_2"), false);
			Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Player_3"), false);
			effect_Sound.Effect_Sound_Play (9, false);
		}
	}

	public virtual void Check_Multiple_Attack (int _attack_range)
	{
		foreach(GameObject users in Player_Info.users_info)
		{
			if(users == null)
			{
				continue;
				
			}
			
			if(users.gameObject.name == gameObject.name)

			{
				continue;	
			}
			
			Vector3 vec = _transform.position - users.gameObject.transform.position;
			

			// A player is hit when within attack_Distance + 5 and within _attack_range degrees
			// either side of facing; Send_Damage is sent to this object with the player as
			// argument.
			if (vec.magnitude <= attack_Distance + 5f && Mathf.Abs(Angle (users.transform)) <= _attack_range) 
			{
				gameObject.SendMessage("Send_Damage", users.gameObject);
			}			
			
		}
		
	}


	

	public virtual Transform Swap_Target (GameObject taget_0, GameObject taget_1) {

		Vector3 vec1 = _transform.position - taget_0.gameObject.transform.position;
		float distance_0 = vec1.magnitude;

		Vector3 vec2 = _transform.position - taget_1.gameObject.transform.position;
		float distance_1 = vec2.magnitude;
		
		// On equal distances the current target is kept.
		GameObject swap = distance_0 <= distance_1 ? taget_0: taget_1;
		
		return swap.transform;
		
	}



	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// Measured in local space: 0 is straight ahead, positive values lie to the right, range
		// -180 to 180.
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		// Example: at 360 degrees per second and 60 frames per second, the turn is capped at 6
		// degrees per frame.
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		transform.Rotate(0, clampedAngle, 0);
		
		
		// Returns the full unclamped angle, which callers use for speed scaling and for the final
		// turn.
		return angle;
	}

	public virtual float Angle ()
	{
		if(target == null)
			return 0f;

		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}

	public virtual float Angle (Transform _target)
	{
		if(_target == null)
			return 0f;

		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}



	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		animation[animation_clip.name].speed = animation_speed;
		// The clip is also made the default clip before the cross-fade; the string overload below
		// skips this.
		animation.clip = animation_clip;
		animation.CrossFade(animation_clip.name);
	}

	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		animation[animation_clip].speed = animation_speed;
		animation.CrossFade(animation_clip);
	}




	public virtual bool Check_Ground(float distance) {
		
		Vector3 direc = _transform.TransformDirection (Vector3.down);
		
		// The ray starts 0.1 above the pivot so it can still hit ground at the feet, and uses the
		// object's local down axis.
		if (Physics.Raycast (_transform.position + Vector3.up * .1f, direc, distance, raycastMask.value)) 
			return true;
		else
			return false;
		
	}




}
