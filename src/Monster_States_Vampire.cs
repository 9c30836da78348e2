/*
 * Names the vampire monster's states, which the master streams to the other clients.
 */
using UnityEngine;

public enum Monster_States_Vampire
{
    Attack_Wait,
    Attack_Ready,
    Attack, 
    Stun,
    Dash,
    Death,
    Active,
    Idle, 
    Move,
    Running_Attack_Ready,
    Running_Attack,
    Stomp_Attack_Ready,
    Stomp_Attack,
}
