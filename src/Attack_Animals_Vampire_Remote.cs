/*
 * Keeps a vampire monster in sync across a Photon room. The master client simulates it with
 * physics and streams its state, while every other client copies that state into the linked
 * Attack_Animals_Vampire and smooths its transform. Start picks the server or client setup, and
 * Update switches setups if master status changes. OnPhotonSerializeView writes fifteen values in
 * a fixed order on the master and reads them back in the same order elsewhere. On receipt, a state
 * change stops the current sound, and one effect plays per state entry, with coroutines delaying
 * camera shakes and re-arming the running attack sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Attack_Animals_Vampire_Remote : MonoBehaviour
{
    //보통 네트워크 포톤뷰
    public PhotonView _PhotonView;

    #region 원격 통제
    //제일 먼저 데이터가 오가는지 파악하는 플래그
    private bool first_flag;

    //데이터에 받아온 위치와 회전값
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;

    //원격 조종 당하는 몬스터에게 할당된 스크립트
    public Attack_Animals_Vampire attack_Animals;

    //마스터 상태
    private bool isMaster;

    //체력
    private float health;
    #endregion

    //사운드 담당 스크립트
    public Effect_Sound effect_Sound;

    //사운드 실행 플래그
    private bool effect_Sound_Flag;
    private bool effect_Sound_Flag_Temp;

    /// <summary>
    /// State from the previous packet, compared with the new one to detect transitions.
    /// </summary>
    private Monster_States_Vampire monster_States;

    private GameObject cameraShake;
    private bool Start_Shake_flag;

    /// <summary>
    /// Transparency state from the previous packet, used to detect changes.
    /// </summary>
    private int transparent_state;


    /// <summary>
    /// Runs the setup that matches the current master status, then caches this object's sound
    /// component, replacing any inspector value, and the first object tagged CameraShake.
    /// </summary>
    public void Start()
    {
        //현재 이 몬스터를 소유하는 클라이언트가 방장(서버)일 때/클라이언트일 때 동작
        if (PhotonNetwork.isMasterClient) Set_Server(); else Set_Client();  

        effect_Sound = this.gameObject.GetComponent<Effect_Sound>();

        cameraShake = GameObject.FindWithTag("CameraShake");
    }

    //서버 설정
    public void Set_Server()
    {
        isMaster = true;
        //서버면 직접 조종한다.
        attack_Animals.isControll = true;
        // Gravity and a solid collider let physics move the monster on the master only.
        this.rigidbody.useGravity = true;

        attack_Animals.body_collider.isTrigger = false;

        // Collisions between this layer and the four player layers are turned off only when a
        // running attack is under way at setup time; IgnoreLayerCollision acts on the layer pair,
        // so it affects every object on these layers.
        if (attack_Animals.monster_States == Monster_States_Vampire.Running_Attack_Ready ||
            attack_Animals.monster_States == Monster_States_Vampire.Running_Attack)
        {
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player"), true);
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
        }

        // The clip keeps playing offscreen because its name and speed are sent to the other
        // clients.
        animation.cullingType = AnimationCullingType.AlwaysAnimate;
    }

    //클라이언트 설정
    public void Set_Client()
    {
        isMaster = false;
        attack_Animals.isControll = false;
        // A trigger collider and no gravity keep physics from fighting the transform that Update
        // lerps toward the received values.
        attack_Animals.body_collider.isTrigger = true;
        this.rigidbody.useGravity = false;

        // Clients animate only while rendered; the clip itself comes from the master through
        // Set_Animation.
        animation.cullingType = AnimationCullingType.BasedOnRenderers;
    }

    public void Update()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            // Nothing moves until the first packet arrives, so the monster is not lerped toward
            // the default zero position.
            if (first_flag == true)
            {
                if (!isMaster)
                {
                    //위치 및 회전 값을 다른 신호가 올때까지 보간 처리한다
                    transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
                    // Rotation uses twice the position rate: at a deltaTime of 0.02, position
                    // closes 10% and rotation 20% of the remaining gap each frame.
                    transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
                }
                else if (isMaster == true)
                {
                    // This client was master before and lost that role, so it switches to client
                    // settings.
                    Set_Client();
                }
            }
        }
        else
        {
            if (!isMaster)
            {
                // This client has just become master, so it takes over physics control.
                Set_Server();
            }

            //만약 위치가 -100 미만이면 파괴
            if (transform.position.y < -100f)
            {
                // Only the master destroys the networked object, which removes it for every client
                // in the room.
                PhotonNetwork.Destroy(this.gameObject);
            }
        }
    }

    //자신의 데이터를 보낸다.
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Photon streams carry no field names, so the write order here must match the read order
        // below value by value; any added or moved value needs the same change on both sides.
        if (stream.isWriting)
        {
            stream.SendNext(attack_Animals.check_time);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

            //몬스터 현재 애니메이션 정보 
            stream.SendNext(animation.clip.name);
            stream.SendNext(animation[animation.clip.name].speed);

            //몬스터 UI 정보
            stream.SendNext(attack_Animals.health);



            stream.SendNext(attack_Animals.monster_States);
            stream.SendNext(attack_Animals.attack_type);

            stream.SendNext(attack_Animals.running_attack_count);
            stream.SendNext(attack_Animals.running_attack_count_temp);
            stream.SendNext(attack_Animals.running_attack_ready_flag);
            stream.SendNext(attack_Animals.running_attack_check_time);

            stream.SendNext(attack_Animals.transparent_flag);
            stream.SendNext(attack_Animals.transparent_state);
            stream.SendNext(attack_Animals.transparent_check_time);

        }
        else
        {
            // Returning here leaves the rest of the packet unread; once Death has been applied,
            // later updates are ignored.
            if (attack_Animals == null || effect_Sound == null) return;

            if (attack_Animals.monster_States == Monster_States_Vampire.Death) return;


            attack_Animals.check_time = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();

            string animation_name = (string)stream.ReceiveNext();
            float speed = (float)stream.ReceiveNext();
            attack_Animals.Set_Animation(animation_name, speed);


            float health_temp = (float)stream.ReceiveNext();
            // Skipping the first packet keeps the initial health sync from triggering blood; after
            // that, any drop, such as 100 to 85, calls Blood once.
            if(first_flag == true)
            {
                if(health > health_temp) {
                    attack_Animals.Blood();
                }
            }
            
            health = health_temp;
            attack_Animals.health = health;




            attack_Animals.monster_States = (Monster_States_Vampire)stream.ReceiveNext();
            attack_Animals.attack_type = (int)stream.ReceiveNext();

            attack_Animals.running_attack_count = (int)stream.ReceiveNext();
            attack_Animals.running_attack_count_temp = (int)stream.ReceiveNext();
            attack_Animals.running_attack_ready_flag = (bool)stream.ReceiveNext();
            attack_Animals.running_attack_check_time = (float)stream.ReceiveNext();


            //투명 동작 코드
            attack_Animals.transparent_flag = (bool)stream.ReceiveNext();
            attack_Animals.transparent_state = (int)stream.ReceiveNext();

            // The shader changes only while transparency is on and the received state differs from
            // the last one, so repeated packets don't reapply it; 1 means opaque, 2 transparent,
            // and other values change nothing.
            if (attack_Animals.transparent_flag == true)
            {
                if (transparent_state != attack_Animals.transparent_state)
                {
                    if (attack_Animals.transparent_state == 1)
                    {
                        //불투명으로 변경
                        attack_Animals.change_shader.Set_Shader(Shader_State.Opaque);
                    }
                    else if (attack_Animals.transparent_state == 2)
                    {
                        //투명으로 변경
                        attack_Animals.change_shader.Set_Shader(Shader_State.Transparent);
                    }
                }
            }
            // This is recorded even while transparency is off, so a later switch-on compares
            // against the latest state.
            transparent_state = attack_Animals.transparent_state;
            
            attack_Animals.transparent_check_time = (float)stream.ReceiveNext();




            // The first packet snaps the transform into place; later packets only update the
            // targets that Update lerps toward.
            if (first_flag == false)
            {
                first_flag = true;

                //위치와 회전은 처음 바로 변경한다.
                transform.position = correctPlayerPos;
                transform.rotation = correctPlayerRot;
            }

            // Entering a new state stops the playing sound and re-arms the flag, so each state
            // plays its sound once on entry.
            if(monster_States != attack_Animals.monster_States)
            {
                //현재 사운드 멈추기
                effect_Sound.Effect_Sound_Stop();

                effect_Sound_Flag = false;
            } 
            monster_States = attack_Animals.monster_States;

            if (attack_Animals.monster_States == Monster_States_Vampire.Death)
            {
                attack_Animals.Death();

            }
            else if (attack_Animals.monster_States == Monster_States_Vampire.Attack)
            {
                // Melee clips come from the integer Random.Range(0, 5), which picks 0 to 4.
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;

                    if (attack_Animals.attack_type == 2)
                    {
                        // Attack type 2 has no immediate sound; the shake coroutine plays sound 2
                        // after 0.6 seconds.
                        StartCoroutine(Start_Shake(0.6f));
                    }
                    else
                    {
                        //몬스터 밀리 공격 사운드
                        effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(0, 5), false);
                    }

                }
            }
            else if (attack_Animals.monster_States == Monster_States_Vampire.Running_Attack)
            {
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;

                    //몬스터 밀리 공격 사운드
                    effect_Sound.Effect_Sound_Play_isPlaying(UnityEngine.Random.Range(0,5), false);

                    // If the monster is still running after 0.5 seconds, the flag is re-armed, so
                    // the next packet plays another clip and the sound repeats about every half
                    // second.
                    StartCoroutine(Running_Attack(0.5f));
                }
            }
            else if (attack_Animals.monster_States == Monster_States_Vampire.Stomp_Attack_Ready)
            {
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;

                    effect_Sound.Effect_Sound_Play(7, false);
                }
            }
            else if (attack_Animals.monster_States == Monster_States_Vampire.Stomp_Attack)
            {
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;

                    //몬스터 밀리 공격 사운드
                    effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(0,5), false);

                    // The stomp plays a melee clip at once, then shakes the camera and plays sound
                    // 2 one second later.
                    StartCoroutine(Start_Shake(1));
                }
            }
            else if (attack_Animals.monster_States == Monster_States_Vampire.Idle)
            {
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;

                    effect_Sound.Effect_Sound_Play(8, false);
                }
            }
        }
    }



    /// <summary>
    /// Waits, then asks the CameraShake object to run Start_Shake without requiring a receiver, and
    /// plays sound 2 on this monster.
    /// </summary>
    public IEnumerator Start_Shake(float delay)
    {
        Start_Shake_flag = true;

        yield return new WaitForSeconds(delay);

        cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
        effect_Sound.Effect_Sound_Play(2, false);
    }

    public IEnumerator Running_Attack(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The state is checked after the wait because a packet may have moved the monster to
        // another state, whose own sound logic then owns the flag.
        if (attack_Animals.monster_States == Monster_States_Vampire.Running_Attack)
        {
            effect_Sound_Flag = false;
        }
    }
}
