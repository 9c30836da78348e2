/*
 * Runs the Evil Watcher monster's AI while isControll is set, as a per-frame state machine over
 * Idle, Walking, Chasing, Attack and Death timed by check_time. Idle waits, then picks a random
 * nearby point to walk toward; while walking it may choose a player from Player_Info.users_info
 * and chase it. On reaching attack range it plays a random run of consecutive attack clips and
 * deals hits halfway through each. Damage is capped per hit, Attack_End is the common exit that
 * clears target and attack bookkeeping, and the remote component reads health, state, attack_type
 * and the current clip from here.
 */
using UnityEngine;
using System;

[System.Serializable()]
public class Attack_Animals_Evil_Watcher : MonoBehaviour
{
    public float health = 100.0f;
    public float health_Max = 100.0f;
    /// <summary>
    /// Per-hit damage cap set in Start; health_Max cancels out, e.g. 100 / (360 * 100 / 10000) =
    /// 100 / 3.6 ≈ 27.78, so hits are cut to 27.
    /// </summary>
    private float damage_max;

    public float walk_speed = 1.0f;
    public float run_speed = 3.0f;

    public float attack_Distance = 0.8f;
    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;
    private Transform _transform;

    /// <summary>
    /// Only when true does Update run the state machine; the remote component sets it on the master
    /// only.
    /// </summary>
    public bool isControll = false;

    /// <summary>
    /// Seconds in the current state; each handler compares it with a time limit or clip length and
    /// resets it on a transition.
    /// </summary>
    public float check_time = 0;

    public AnimationClip[] idleAnimation;//stand idle 임. idle는 대기
    // 몬스터의 몇번 대기를 실행할 것인가~
    public int idleAnimation_type = 0;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] attackAnimation;
    /// <summary>
    /// Playback speed per attack clip, indexed by attack_type like attackAnimation, so it must be
    /// at least as long.
    /// </summary>
    public float[] attackAnimation_speed;
    public AnimationClip deathAnimation;

    public float runAnimationSpeed = 1.0f;

    /// <summary>
    /// Seconds spent in Idle before it starts walking.
    /// </summary>
    private float idle_time = 3;
    /// <summary>
    /// Seconds of walking before returning to Idle.
    /// </summary>
    private float walk_time = 5;
    private float attack_time = 1;

    private Vector3 freePosition;
    private Transform target;

    private bool attack_flag = false;
    public int attack_type = 0;

    /// <summary>
    /// Guards the half-clip hit check so each attack clip deals damage once.
    /// </summary>
    private bool attack_Check_flag = false;

    private Effect_Sound effect_Sound;
    private GameObject cameraShake;

    public Monster_States_Evil_Watcher monster_States;
    public int monster_pattern; // 몬스터 패턴
    public CapsuleCollider body_collider;

    /// <summary>
    /// Bounds of an attack run chosen in Chase_Target: attack_type steps from attack_min to
    /// attack_max, with attack_cur counting steps.
    /// </summary>
    private int attack_min = 0;
    private int attack_max = 0;
    private int attack_cur = 0;

    // Use this for initialization
    public virtual void Start()
    {
        _transform = transform;
        cameraShake = GameObject.FindWithTag("CameraShake");
        effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));

        damage_max = health_Max / (360 * health_Max / 10000);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (!isControll)
            return;

        Check_State();

    }

    public virtual void Check_State()
    {
        check_time += Time.deltaTime;

        if (monster_States == Monster_States_Evil_Watcher.Idle)
            Idle();
        else if (monster_States == Monster_States_Evil_Watcher.Walking)
            Warking();
        else if (monster_States == Monster_States_Evil_Watcher.Chasing)
            Chase_Target();
        else if (monster_States == Monster_States_Evil_Watcher.Attack)
            Attack();

        // Players are looked for only while Walking, and after the handler, so a walk that just
        // ended this frame does not start a chase.
        if (monster_States == Monster_States_Evil_Watcher.Walking)
            Check_Players();

    }

    public virtual void Idle()
    {
        // After idle_time, picks a walk point up to 10 units away on x and z (integer Range, so
        // -10 to 9) and clears attack state left over from before.
        if (check_time >= idle_time)
        {
            monster_States = Monster_States_Evil_Watcher.Walking;
            freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
            check_time = 0;// 시간 초기화 몬스터 상태가 바뀔때 체크해야할 시간을 초기화
            target = null;// 타켓 초기화

            attack_flag = false;
            attack_type = 0;
            attack_Check_flag = false;

            // Idle holds the body kinematic every frame; it is released here for walking.
            rigidbody.isKinematic = false;

            idleAnimation_type = 0;
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type], 1);
            rigidbody.isKinematic = true;
        }
    }

    public virtual void Warking()
    {
        if (check_time >= walk_time)
        {
            monster_States = Monster_States_Evil_Watcher.Idle;
            check_time = 0;
        }
        else
        {
            Set_Animation(walkAnimation, 1);
            // Turns at most 180 degrees per second toward freePosition while moving forward, so
            // the path curves rather than heading straight there.
            RotateTowardsPosition(freePosition, 180);

            rigidbody.MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }
    }

    public virtual void Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Evil_Watcher.Idle);
            return;
        }

        // When the current clip's length has elapsed, moves to the next attack type; e.g. min 1
        // and max 3 play types 1, 2, 3, and the run ends when min+cur reaches 4.
        if (check_time >= this.gameObject.animation[attackAnimation[attack_type].name].length)
        {
            attack_cur++;
            if ((attack_min + attack_cur) > attack_max)
            {
                Attack_End(Monster_States_Evil_Watcher.Idle);
                return;
            }

            check_time = 0;

            attack_type = attack_min + attack_cur;
            attack_flag = false;
            attack_Check_flag = false;
        }

        // attack_flag marks that the current clip has been started, so its setup, sound and turn
        // happen once per clip.
        if (attack_flag == false)
        {
            attack_flag = true;
            // ClampForever holds the last frame instead of stopping, so IsPlaying stays true until
            // the elapsed-time check moves on.
            this.gameObject.animation[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
            Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
            // Uses the attack type as the sound index.
            effect_Sound.Effect_Sound_Play(attack_type, false);
            // Turns fully toward the target in one go by the signed angle, left or right.
            float targetAngle = RotateTowardsPosition(target.position, 360);

            _transform.Rotate(0, targetAngle, 0);
        }
        else
        {
            // If another clip has replaced this one, the run ends.
            if (this.gameObject.animation.IsPlaying(attackAnimation[attack_type].name) == false)
            {
                Attack_End(Monster_States_Evil_Watcher.Idle);
                return;
            }

            // Hits land once, when the clip passes half its length, on players within 20 degrees
            // either side of forward.
            if (attack_Check_flag == false && this.gameObject.animation[attackAnimation[attack_type].name].time >= (this.gameObject.animation[attackAnimation[attack_type].name].length / 2))
            {
                Debug.Log("Attack_Normal==============================");
                attack_Check_flag = true;
                Check_Multiple_Attack(20);
            }
        }
    }

    public virtual void Damage(int _damage)
    {
        if (monster_States == Monster_States_Evil_Watcher.Death)
            return;

        // Caps a single hit at damage_max, truncated to an int, e.g. 50 becomes 27.
        if (_damage > damage_max)
            _damage = (int)damage_max;

        health -= _damage;
        Blood();

        if (health <= 0)
        {
            // Death_Boss goes to this object's components before the state flips, with no error if
            // none handle it.
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
            monster_States = Monster_States_Evil_Watcher.Death;
            check_time = 0;
            health = 0;

            Death();
        }
    }

    /// <summary>
    /// Also called by the remote component on clients, and it only changes presentation: layer,
    /// tag, sound and a half-speed death clip played once.
    /// </summary>
    public virtual void Death()
    {
        Debug.Log("Death======================");
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        gameObject.tag = "Ragdoll";
        effect_Sound.Effect_Sound_Play(3, false);
        this.gameObject.animation[deathAnimation.name].wrapMode = WrapMode.Once;
        Set_Animation(deathAnimation, 0.5f);
    }

    public virtual void Blood()
    {
        if (BloodEffect)
        {
            // Falls back to the object's own transform and stores it, so later calls reuse it.
            if (blood_position == null)
                blood_position = this.gameObject.transform;

            // Spawns the effect one unit below the blood position and passes blood_size to it by
            // message.
            GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
            blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }


    public virtual void Chase_Target()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Evil_Watcher.Idle);
            return;
        }

        Set_Animation(runAnimation, runAnimationSpeed);

        float targetAngle = RotateTowardsPosition(target.position, 360);

        // Forward speed falls off with the angle to the target: 0 degrees gives full speed, 45
        // gives half, 90 or more gives none, so it turns in place before running at a target
        // behind it.
        float forwardFactor = Mathf.Clamp01((90 - Mathf.Abs(targetAngle)) / 90);
        Vector3 velocity = _transform.TransformDirection(Vector3.forward * forwardFactor);

        rigidbody.MovePosition(_transform.position + velocity * run_speed * Time.deltaTime);


        // Distance between monster and target; within attack_Distance (0.8 by default) the attack
        // run starts.
        Vector3 dir = _transform.position - target.position;

        if (dir.magnitude <= attack_Distance)
        {
            monster_States = Monster_States_Evil_Watcher.Attack;
            // Integer Range excludes the upper bound: attack_min is 0..Length-1 and attack_max is
            // attack_min..Length-1, e.g. Length 4 with min 2 allows max 2 or 3.
            attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
            attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
            attack_cur = 0;
            attack_type = attack_min;
            check_time = 0;
            // Snaps to face the target fully before the first attack clip.
            _transform.Rotate(0, targetAngle, 0);
        }
    }

    public virtual void Check_Players()
    {
        int player_count = 0;
        // Skips destroyed entries and any object sharing this monster's name.
        foreach (GameObject player in Player_Info.users_info)
        {
            if (!player)
                continue;


            if (player.gameObject.name == this.gameObject.name)
            {
                continue;
            }

            // After the first valid player, a later one is compared by distance with 8-in-11 odds
            // (0..7 out of 0..10) and the nearer is kept; otherwise it replaces the target
            // outright.
            if (player_count > 0 && UnityEngine.Random.Range(0, 11) < 8)
            {
                target = Swap_Target(target.gameObject, player.gameObject);
            }
            else
                target = player.gameObject.transform;

            player_count++;

            // After each candidate there are 5-in-11 odds (6..10) of stopping, so players later in
            // the list are considered less often.
            if (UnityEngine.Random.Range(0, 11) > 5)
            {
                break;
            }
        }

        // Chasing starts only if at least one player was chosen.
        if (player_count > 0 && target != null)
        {
            monster_States = Monster_States_Evil_Watcher.Chasing;
            check_time = 0;
        }
    }

    public virtual void Attack_End(Monster_States_Evil_Watcher _status)
    {
        monster_States = _status;
        check_time = 0;

        // With target cleared, Chase_Target and Attack fall straight back to Attack_End if they
        // run again without a new target.
        target = null;


        attack_flag = false;
        attack_type = 0;
        attack_Check_flag = false;

        rigidbody.isKinematic = false;

        effect_Sound.Effect_Sound_Stop();

        attack_min = 0;
        attack_max = 0;
        attack_cur = 0;

        // Every exit stops the current sound, and only the Idle exit plays sound 2.
        if (monster_States == Monster_States_Evil_Watcher.Idle)
            effect_Sound.Effect_Sound_Play(2, false);
    }

    public virtual void Check_Multiple_Attack(int _attack_range)
    {
        float margin_Distance = 0;
        // From the fourth clip of a run (attack_cur 3 or more) the reach grows by attack_Distance:
        // with defaults 5.8 becomes 6.6 units.
        if (attack_cur >= 3)
            margin_Distance = attack_Distance;
        foreach (GameObject player in Player_Info.users_info)
        {
            if (!player)
                continue;



            if (player.gameObject.name == this.gameObject.name)
            {
                continue;
            }

            Vector3 dir = _transform.position - player.gameObject.transform.position;


            if (dir.magnitude > attack_Distance + 5 + margin_Distance)
                continue;

            if (Mathf.Abs(Angle(player.transform)) > _attack_range)
                continue;

            // Damage is left to whatever component on this object handles Send_Damage, once per
            // player in range; without a receiver SendMessage logs an error.
            this.gameObject.SendMessage("Send_Damage", player.gameObject);
        }
    }

    public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        Vector3 first = _transform.position - taget_0.gameObject.transform.position;
        Vector3 second = _transform.position - taget_1.gameObject.transform.position;

        // Ties keep the first argument, the current target.
        GameObject swap = first.magnitude <= second.magnitude ? taget_0 : taget_1;

        return swap.transform;
    }

    public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
    {
        // Atan2(x, z) in local space gives the signed yaw to the point: 0 ahead, positive to the
        // right, ±180 behind.
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        // The per-frame turn is capped at rotateSpeed*deltaTime degrees, e.g. 180 at 0.02 s is
        // 3.6, while the unclamped angle is returned to callers.
        float maxRotateAmount = rotateSpeed * Time.deltaTime;
        float smoothedRotateAmount = Mathf.Clamp(angle, -maxRotateAmount, maxRotateAmount);
        transform.Rotate(0, smoothedRotateAmount, 0);


        return angle;
    }

    /// <summary>
    /// Same signed yaw as RotateTowardsPosition for the current target, without turning; 0 when
    /// there is no target.
    /// </summary>
    public virtual float Angle()
    {
        if (target == null)
            return 0;

        Vector3 relative = transform.InverseTransformPoint(target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    public virtual float Angle(Transform _target)
    {
        if (_target == null)
            return 0;

        Vector3 relative = transform.InverseTransformPoint(_target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    /// <summary>
    /// Assigning animation.clip makes this clip's name the one the remote component sends; the
    /// string overload leaves clip unchanged and is the one clients use.
    /// </summary>
    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        this.gameObject.animation[animation_clip.name].speed = animation_speed;
        this.gameObject.animation.clip = animation_clip;//그건  각 몬스터 마다있다.
        this.gameObject.animation.CrossFade(animation_clip.name);
    }

    public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
        this.gameObject.animation[animation_clip].speed = animation_speed;
        this.gameObject.animation.CrossFade(animation_clip);
    }
}
