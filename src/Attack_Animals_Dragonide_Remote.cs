/*
 * Keeps a networked Dragonide monster in step across Photon clients. The master client runs the AI
 * in attack_Animals and streams its state on each serialization tick. Every other client turns
 * that AI off and replays the received pose, animation, health and state. Start picks the role,
 * and Update re-checks it every frame so the object switches setup if the master role moves. On
 * receive, OnPhotonSerializeView copies values into attack_Animals, Update smooths toward the last
 * received pose, and sounds and delayed camera shakes fire once per state change through
 * effect_Sound_Flag and two coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public class Attack_Animals_Dragonide_Remote : MonoBehaviour
{
    public PhotonView _PhotonView;
    /// <summary>
    /// Set by the first received snapshot; until then Update does not lerp and a health drop does
    /// not spawn blood.
    /// </summary>
    private bool first_flag = false;
    /// <summary>
    /// Last pose received from the master; Update lerps toward it rather than jumping to it.
    /// </summary>
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
    public Attack_Animals_Dragonide attack_Animals;
    /// <summary>
    /// Role this object was last set up for, compared each frame with PhotonNetwork.isMasterClient
    /// to detect a change.
    /// </summary>
    private bool isMaster;
    /// <summary>
    /// Health from the previous snapshot, used to detect a drop between packets.
    /// </summary>
    private float health;
    public Effect_Sound effect_Sound;
    /// <summary>
    /// Re-armed on each state change so a state's sound starts once rather than on every packet.
    /// </summary>
    private bool effect_Sound_Flag = false;
    private bool effect_Sound_Flag_Temp = false;

    /// <summary>
    /// State from the previous snapshot; when the newly received state differs, the current sound
    /// is stopped.
    /// </summary>
    private Monster_States_Dragonide monster_States;
    private GameObject cameraShake;
    private bool Start_Shake_flag = false;
    // Use this for initialization
    public virtual void Start()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Set_Server();
        }
        else
        {
            Set_Client();
        }

        // Taken from this object, replacing any inspector value, so the receive path's null check
        // only drops packets when the component is absent.
        effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));
        cameraShake = GameObject.FindWithTag("CameraShake");
    }


    public virtual void Set_Server()
    {
        isMaster = true;
        // isControll true lets the AI component drive the monster; only the master simulates, with
        // gravity on and a solid collider.
        attack_Animals.isControll = true;
        rigidbody.useGravity = true;
        attack_Animals.body_collider.isTrigger = false;

        // Checked only when Set_Server runs, at Start or on becoming master: in Straight_Attack,
        // collisions between this object's layer and the four player layers are switched off for
        // the whole layer pair, not just this monster.
        if (attack_Animals.monster_States == Monster_States_Dragonide.Straight_Attack)
        {
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player"), true);
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
            Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
        }

        // AlwaysAnimate keeps clips advancing off screen, since the master's clip name and speed
        // are what gets sent.
        this.gameObject.animation.cullingType = AnimationCullingType.AlwaysAnimate;
    }

    public virtual void Set_Client()
    {
        isMaster = false;
        attack_Animals.isControll = false;
        // Clients stop simulating: a trigger collider and no gravity keep physics from fighting
        // the lerped position.
        attack_Animals.body_collider.isTrigger = true;
        rigidbody.useGravity = false;
        this.gameObject.animation.cullingType = AnimationCullingType.BasedOnRenderers;
    }


    // Update is called once per frame
    public virtual void Update()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            // No smoothing until a snapshot has arrived, otherwise the object would drift toward
            // Vector3.zero.
            if (first_flag == true)
            {
                if (!isMaster)
                {
                    // Each frame covers deltaTime*5 of the remaining gap, about 8% at 60 fps, and
                    // rotation closes twice as fast.
                    this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, correctPlayerPos, Time.deltaTime * 5);
                    this.gameObject.transform.rotation = Quaternion.Lerp(this.gameObject.transform.rotation, correctPlayerRot, Time.deltaTime * 10);
                }
                else
                {
                    // Reached when this client was set up as master but no longer is; it demotes
                    // itself to client setup.
                    if (isMaster == true)
                    {
                        Set_Client();
                    }
                }
            }
        }
        else
        {
            if (!isMaster)
                Set_Server();

            // Only the master removes a monster that has fallen below y = -100, through
            // PhotonNetwork.Destroy so it goes on every client.
            if (this.gameObject.transform.position.y < -100)
                PhotonNetwork.Destroy(this.gameObject);
        }
    }


    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The write order below must match the read order in the else branch value for value;
        // adding or moving a field means changing both.
        if (stream.isWriting)
        {
            stream.SendNext(attack_Animals.check_time);
            stream.SendNext(this.gameObject.transform.position);
            stream.SendNext(this.gameObject.transform.rotation);

            // Clip name and its speed let clients play the same animation through Set_Animation.
            stream.SendNext(this.gameObject.animation.clip.name);
            stream.SendNext(this.gameObject.animation[this.gameObject.animation.clip.name].speed);

            stream.SendNext(attack_Animals.health);
            stream.SendNext(attack_Animals.monster_States);

            stream.SendNext(attack_Animals.attack_type);
            stream.SendNext(attack_Animals.straight_attack_check_time);

        }
        else
        {
            // When a reference is missing or the local copy is already dead, the whole packet is
            // ignored, so Death runs only for the first snapshot carrying the Death state.
            if (attack_Animals == null || effect_Sound == null) return;

            if (attack_Animals.monster_States == Monster_States_Dragonide.Death)
                return;
            attack_Animals.check_time = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            string animName = (string)stream.ReceiveNext();
            float animSpeed = (float)stream.ReceiveNext();

            attack_Animals.Set_Animation(animName, animSpeed);
            float health_Temp = (float)stream.ReceiveNext();

            // Blood only for a drop after the first snapshot, e.g. 100 then 90 shows blood, while
            // the first value only seeds health.
            if (first_flag && health > health_Temp)
            {
                attack_Animals.Blood();
            }
            health = health_Temp;
            attack_Animals.health = health;

            attack_Animals.monster_States = (Monster_States_Dragonide)stream.ReceiveNext();
            attack_Animals.attack_type = (int)stream.ReceiveNext();
            attack_Animals.straight_attack_check_time = (float)stream.ReceiveNext();



            // The first snapshot snaps the transform to the received pose so the object does not
            // slide in from where it spawned.
            if (first_flag == false)
            {
                first_flag = true;
                this.gameObject.transform.position = correctPlayerPos;
                this.gameObject.transform.rotation = correctPlayerRot;
            }

            // On a state change the playing sound is cut and the flag re-armed, so the new state's
            // sound can start.
            if (monster_States != attack_Animals.monster_States)
            {
                effect_Sound.Effect_Sound_Stop();
                effect_Sound_Flag = false;
            }

            monster_States = attack_Animals.monster_States;

            if (attack_Animals.monster_States == Monster_States_Dragonide.Death)
            {
                attack_Animals.Death();
            }
            else if (attack_Animals.monster_States == Monster_States_Dragonide.Attack)
            {
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    // Types 0, 2 and 4 also schedule a camera shake and sound 0 after 1.2, 1.4 and
                    // 2.1 seconds; 1 and 3 play only their sound, and any other value plays
                    // nothing.
                    if (attack_Animals.attack_type == 0)
                    {
                        effect_Sound.Effect_Sound_Play(1, false);
                        StartCoroutine(Set_Start_Shake(1.2f));
                    }
                    else if (attack_Animals.attack_type == 1)
                    {
                        effect_Sound.Effect_Sound_Play(2, false);
                    }
                    else if (attack_Animals.attack_type == 2)
                    {
                        effect_Sound.Effect_Sound_Play(2, false);
                        StartCoroutine(Set_Start_Shake(1.4f));
                    }
                    else if (attack_Animals.attack_type == 3)
                    {
                        effect_Sound.Effect_Sound_Play(3, false);
                    }
                    else if (attack_Animals.attack_type == 4)
                    {
                        effect_Sound.Effect_Sound_Play(3, false);
                        StartCoroutine(Set_Start_Shake(2.1f));
                    }
                }
            }
            else if (attack_Animals.monster_States == Monster_States_Dragonide.Straight_Attack)
            {
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play_isPlaying(5, false);

                    // Re-arms the flag after 0.8 seconds if still in Straight_Attack, so the sound
                    // is requested again on a later packet while the charge lasts.
                    StartCoroutine(Straight_Attack(0.8f));
                }
            }
            else if (attack_Animals.monster_States == Monster_States_Dragonide.Idle)
            {
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(4, false);
                }

            }
        }
    }

    /// <summary>
    /// Runs on its own once started: the shake and sound 0 fire after the delay even if the state
    /// has changed in the meantime.
    /// </summary>
    public virtual IEnumerator Set_Start_Shake(float delay)
    {
        Start_Shake_flag = true;

        yield return new WaitForSeconds(delay);
        cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
        effect_Sound.Effect_Sound_Play(0, false);
    }

    public virtual IEnumerator Straight_Attack(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Without this check, a coroutine ending after a switch to another state would clear that
        // state's flag and replay its sound.
        if (attack_Animals.monster_States == Monster_States_Dragonide.Straight_Attack)
            effect_Sound_Flag = false;
    }
}
