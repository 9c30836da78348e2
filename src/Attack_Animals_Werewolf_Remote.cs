/*
 * Mirrors a werewolf monster across Photon clients: the master client runs the attack logic and
 * streams its state, while the other clients apply that state and play matching sounds. Start
 * picks a role, and Update checks it again each frame, calling Set_Server or Set_Client when
 * master status changes; these flip gravity, the body collider's trigger mode and animation
 * culling. On the sending side, OnPhotonSerializeView writes ten values. On receivers, it stores
 * the target pose for Update to ease toward, copies timers and state into attack_Animals, and
 * compares against the previous state to stop or start sounds and the camera shake.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Werewolf_Remote : MonoBehaviour
{			
		public PhotonView _PhotonView;
		
    /// <summary>
    /// Stays false until the first packet is applied. While it is false, Update neither eases the
    /// pose nor hands back authority, and the next packet snaps the pose instead of easing into it.
    /// </summary>
    bool first_flag = false;

		/// <summary>
		/// Target pose from the latest packet, which Update eases toward on clients.
		/// </summary>
		Vector3 correctPlayerPos = Vector3.zero; 
		Quaternion correctPlayerRot = Quaternion.identity;

    public Attack_Animals_Werewolf attack_Animals; 

		
		bool isMaster;
		/// <summary>
		/// Last received health, compared with each new value to detect damage.
		/// </summary>
		float health;
    
    	public Effect_Sound effect_Sound;
		/// <summary>
		/// Set once a state's sound has started, so repeated packets in the same state don't
		/// restart it. It is cleared when the state changes.
		/// </summary>
		bool effect_Sound_Flag;
		bool effect_Sound_Flag_Temp;

		/// <summary>
		/// State from the previous packet, used to detect transitions.
		/// </summary>
		Monster_States_Werewolf monster_States;
    
    GameObject cameraShake;
    bool Start_Shake_flag;
		
			
		void Start()
		{    
        if(PhotonNetwork.isMasterClient)
            Set_Server();
        else
            Set_Client();	
					
			effect_Sound = this.gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;
      cameraShake = GameObject.FindWithTag("CameraShake");
		}
		
		public void Set_Server()
		{				
				isMaster = true;
				// Taking authority gives the local attack logic control, makes the body solid and
				// lets gravity act.
				attack_Animals.isControll = true;
				
				this.rigidbody.useGravity = true;
				attack_Animals.body_collider.isTrigger = false;

				// Player layers are ignored only if the monster is charging or jumping at the
				// moment authority is taken here.
				if(attack_Animals.monster_States == Monster_States_Werewolf.Straight_Attack
				   || attack_Animals.monster_States == Monster_States_Werewolf.Jump_Attack_Start
				   || attack_Animals.monster_States == Monster_States_Werewolf.Jump_Attack){
						Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player"), true);
						Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
						Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
						Physics.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
				}
			
				// AlwaysAnimate keeps animations running off screen, since the master drives the
				// real motion.
				this.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		}
		
		public void Set_Client()
		{
				isMaster = false;
				attack_Animals.isControll = false;
			
				
				attack_Animals.body_collider.isTrigger = true;
				this.rigidbody.useGravity = false;
				
				this.animation.cullingType = AnimationCullingType.BasedOnRenderers;
		}
		
		// Update is called once per frame
		void Update () 
		{		    
			//!-- Client의 Update함수 --!//
			if(PhotonNetwork.isMasterClient == false){

				if(first_flag == true){					
    				//!-- 권한이 없는 상태(Client)면 위치 보간 --!//
    				if(isMaster == false){	
    						// The factor is the fraction of the remaining gap closed per frame. At
    						// 60 fps, deltaTime is about 0.0167, and times 5 that gives about
    						// 0.083, so position closes roughly 8% of the gap each frame and
    						// rotation about 17%.
    						transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
    						transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
    				}
    						
    				//!-- Master Client의 권한을 가지고 있을 때 권한 내놓기 --!//
    				else if(isMaster == true)
    						Set_Client();
        }
			}

			//!-- Master Client의 Update함수 (위는 Client) --!//
			else if(PhotonNetwork.isMasterClient == true){
				//!-- Master Client의 권한을 가지고 오지 않았을 때 권한 가져오기 --!//
				if(isMaster == false)
						Set_Server();
					
				//!-- 너무 아래에 있으면 삭제 시키기 --!//
				if(transform.position.y < -100){
						// PhotonNetwork.Destroy removes the object on every client, not only
						// locally.
						PhotonNetwork.Destroy(transform.gameObject);
				}		
			}
		}
		
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
				// Ten values are written here in a fixed order; the reading branch consumes
				// them in the same sequence.
				if(stream.isWriting){					
					  stream.SendNext(attack_Animals.check_time);
    				stream.SendNext(transform.position);
    				stream.SendNext(transform.rotation);
    				stream.SendNext(this.animation.clip.name);
    				stream.SendNext(this.animation[this.animation.clip.name].speed);

    				stream.SendNext(attack_Animals.health);
          
            stream.SendNext(attack_Animals.monster_States);
            stream.SendNext(attack_Animals.attack_type);						
						stream.SendNext(attack_Animals.straight_attack_check_time);
            stream.SendNext(attack_Animals.protection_check_time);
				}
				else{				
            // Receiving stops before any value is read if components are missing or the monster is
            // already dead, so a dead monster keeps its final pose and state.
            if(attack_Animals == null || effect_Sound == null)
                return;
            
						if(attack_Animals.monster_States == Monster_States_Werewolf.Death)
								return;
						
						attack_Animals.check_time = (float) stream.ReceiveNext();
						correctPlayerPos = (Vector3)stream.ReceiveNext();
						correctPlayerRot = (Quaternion)stream.ReceiveNext();	
						var animation_name = (string) stream.ReceiveNext();
						var animation_speed = (float) stream.ReceiveNext();			   
						attack_Animals.Set_Animation(animation_name, animation_speed);
			
						float HP = (float)stream.ReceiveNext();
			
						// first_flag keeps the initial packet from counting as damage. After that,
						// a stored 100 followed by a received 80 calls Blood.
						if(first_flag == true && health > HP)
							attack_Animals.Blood();
							
						health = HP;
						attack_Animals.health = health;
               
            attack_Animals.monster_States = (Monster_States_Werewolf) stream.ReceiveNext();
            attack_Animals.attack_type = (int) stream.ReceiveNext();									
						attack_Animals.straight_attack_check_time = (float) stream.ReceiveNext();
            attack_Animals.protection_check_time = (float) stream.ReceiveNext();
						
            //Jump_Attack_Start 에서 Jump_Attack 으로 바뀌었을 때	
            if(monster_States == Monster_States_Werewolf.Jump_Attack_Start 
                  && attack_Animals.monster_States == Monster_States_Werewolf.Jump_Attack){ 
								first_flag = false;
      		}
            		
						//처음 위치 보정
						if(first_flag == false){ 
								first_flag = true;
			
								transform.position = correctPlayerPos;
								transform.rotation = correctPlayerRot;
						}
						
		
            // A state change stops the current sound and rearms the flag, so the new state's sound
            // can play once.
            if(monster_States != attack_Animals.monster_States){
                effect_Sound.Effect_Sound_Stop();
                effect_Sound_Flag = false;
            }		
						monster_States = attack_Animals.monster_States;
            
						//+++++++++++++ Effect_Sound 관련 ++++++++++++++//
						if(attack_Animals.monster_States == Monster_States_Werewolf.Death){
                attack_Animals.Death();
						}
						else if(attack_Animals.monster_States == Monster_States_Werewolf.Attack){                
							  if(effect_Sound_Flag == false){
									  effect_Sound_Flag = true;
									  // Integer Random.Range excludes the maximum, so one of clips
									  // 2 to 6 is chosen.
									  effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
										
										// After one attack animation length, sound_delay rearms
										// the flag if the monster is still attacking, so each
										// attack cycle plays a sound again.
										StartCoroutine(sound_delay(this.animation[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));		
								}
						}
             else if(attack_Animals.monster_States == Monster_States_Werewolf.Straight_Attack){
                // Called on every packet while charging, without the once-per-state flag.
                effect_Sound.Effect_Sound_Play_isPlaying(Random.Range(2, 7), false);                
            }
            else if(attack_Animals.monster_States == Monster_States_Werewolf.Idle){
							if(effect_Sound_Flag == false){
									effect_Sound_Flag = true;
									effect_Sound.Effect_Sound_Play(9, false);							
							}
            }
            else if(attack_Animals.monster_States == Monster_States_Werewolf.Jump_Attack_Start){
							if(effect_Sound_Flag == false){
									effect_Sound_Flag = true;
									effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);							
							}
            }
            else if(attack_Animals.monster_States == Monster_States_Werewolf.Jump_Attack_End){
							if(effect_Sound_Flag == false){
									effect_Sound_Flag = true;
									// Landing starts the camera shake and impact sound once per
									// Jump_Attack_End.
									StartCoroutine(Set_Start_Shake(0));
							}
						}
            else if(attack_Animals.monster_States == Monster_States_Werewolf.Protection){
                if(effect_Sound_Flag == false){
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(1, false);
                }
            }
						//+++++++++++++ Effect_Sound 관련 ++++++++++++++//
				}
		}
    
    IEnumerator Set_Start_Shake(float delay){
        Start_Shake_flag = true;
        yield return new WaitForSeconds(delay);
        // DontRequireReceiver keeps the call from raising an error if nothing on the object
        // handles Start_Shake.
        cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
        effect_Sound.Effect_Sound_Play(0, false);        
    }
	
		IEnumerator sound_delay(float delay){
				yield return new WaitForSeconds(delay);		
				// The flag is cleared only if the state is still Attack; any other state was
				// already rearmed by the change check.
				if(attack_Animals.monster_States == Monster_States_Werewolf.Attack)
						effect_Sound_Flag = false;
    }
}
