/*
 * Mirrors the Evil Watcher monster between Photon clients. The master runs the AI and writes
 * check_time, pose, clip, health, state and attack type on each tick. Other clients read these
 * into their local attack_Animals and smooth toward the received pose in Update. Role is chosen in
 * Start and re-checked every frame. Sounds follow the received state, and sound_delay re-arms the
 * attack sound after each clip's length so a run of attacks plays one sound per clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public class Attack_Animals_Evil_Watcher_Remote : MonoBehaviour
{
    public PhotonView _PhotonView;
    private bool first_flag = false;
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
    public Attack_Animals_Evil_Watcher attack_Animals;
    private bool isMaster;
    private float health;
    /// <summary>
    /// Only the inspector-assigned value is used; Start does not look it up, and while it is null
    /// every received packet is dropped.
    /// </summary>
    public Effect_Sound effect_Sound;
    private bool effect_Sound_Flag = false;
    private bool effect_Sound_Flag_Temp = false;

    private Monster_States_Evil_Watcher monster_States;
    private GameObject cameraShake;
    private bool Start_Shake_flag = false;

    private float Start_Shake_time = 0;
    /// <summary>
    /// Seconds since the last state change, counted in Update and reset when a new state arrives.
    /// </summary>
    private float check_time = 0;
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
        
        cameraShake = GameObject.FindWithTag("CameraShake");
    }


    /// <summary>
    /// The master enables the AI, gravity and a solid collider; animation runs even off screen
    /// since its clip is what gets sent.
    /// </summary>
    public virtual void Set_Server()
    {
        isMaster = true;
        attack_Animals.isControll = true;
        rigidbody.useGravity = true;
        attack_Animals.body_collider.isTrigger = false;

        this.gameObject.animation.cullingType = AnimationCullingType.AlwaysAnimate;
    }

    public virtual void Set_Client()
    {
        isMaster = false;
        attack_Animals.isControll = false;
        // Clients only display the monster: trigger collider, no gravity, AI off.
        attack_Animals.body_collider.isTrigger = true;
        rigidbody.useGravity = false;
        this.gameObject.animation.cullingType = AnimationCullingType.BasedOnRenderers;
    }


    // Update is called once per frame
    public virtual void Update()
    {
        check_time += Time.deltaTime;

        if (!PhotonNetwork.isMasterClient)
        {
            if (first_flag == true)
            {
                if (!isMaster)
                {
                    // Each frame closes deltaTime*5 of the gap to the received position and
                    // deltaTime*10 for rotation.
                    this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, correctPlayerPos, Time.deltaTime * 5);
                    this.gameObject.transform.rotation = Quaternion.Lerp(this.gameObject.transform.rotation, correctPlayerRot, Time.deltaTime * 10);
                }
                else
                {
                    // Demotes this object when it was set up as master but the local client no
                    // longer is.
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

            // The master destroys a monster that fell below y = -100 on every client.
            if (this.gameObject.transform.position.y < -100)
                PhotonNetwork.Destroy(this.gameObject);
        }
    }


    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Order must match the reads below exactly.
            stream.SendNext(attack_Animals.check_time);
            stream.SendNext(this.gameObject.transform.position);
            stream.SendNext(this.gameObject.transform.rotation);

            stream.SendNext(this.gameObject.animation.clip.name);
            stream.SendNext(this.gameObject.animation[this.gameObject.animation.clip.name].speed);

            stream.SendNext(attack_Animals.health);
            stream.SendNext(attack_Animals.monster_States);

            stream.SendNext(attack_Animals.attack_type);
        }
        else
        {
            if (attack_Animals == null || effect_Sound == null) return;

            // Once the local state is Death, packets are skipped, so Death runs only for the first
            // packet carrying it.
            if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Death)
                return;

            attack_Animals.check_time = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();

            string animName = (string)stream.ReceiveNext();
            float animSpeed = (float)stream.ReceiveNext();

            attack_Animals.Set_Animation(animName, animSpeed);

            float health_Temp = (float)stream.ReceiveNext();

            // Blood appears only when health falls between two snapshots after the first.
            if (first_flag && health > health_Temp)
            {
                attack_Animals.Blood();
            }

            health = health_Temp;
            attack_Animals.health = health;

            attack_Animals.monster_States = (Monster_States_Evil_Watcher)stream.ReceiveNext();
            attack_Animals.attack_type = (int)stream.ReceiveNext();

            // The first packet snaps the pose rather than lerping from the spawn position.
            if (first_flag == false)
            {
                first_flag = true;
                this.gameObject.transform.position = correctPlayerPos;
                this.gameObject.transform.rotation = correctPlayerRot;
            }

            // A new state stops the current sound, re-arms the flag and resets the local timers.
            if (monster_States != attack_Animals.monster_States)
            {
                effect_Sound.Effect_Sound_Stop();
                effect_Sound_Flag = false;
                check_time = 0;
                Start_Shake_time = 0;
                Start_Shake_flag = false;
            }

            monster_States = attack_Animals.monster_States;

            if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Death)
            {
                attack_Animals.Death();
            }
            else if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Attack)
            {
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    // The received attack type is also the sound index, as on the master.
                    effect_Sound.Effect_Sound_Play(attack_Animals.attack_type, false);

                    // Re-arms after the current attack clip's length if still attacking, so the
                    // next clip of the run gets its sound; the clip is looked up by attack_type
                    // when the packet arrives.
                    StartCoroutine(sound_delay(this.gameObject.animation[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
                }
            }
            else if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Idle)
            {
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(2, false);
                }

            }
        }
    }

	public virtual IEnumerator sound_delay(float delay)
	{
		yield return new WaitForSeconds(delay);

		// A changed state skips the re-arm so the new state's sound is not replayed.
		if(attack_Animals.monster_States == Monster_States_Evil_Watcher.Attack)
			effect_Sound_Flag = false;
	}
}
