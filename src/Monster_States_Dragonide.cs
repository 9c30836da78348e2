/*
 * The Dragonide's states, stored in Attack_Animals_Dragonide.monster_States and counted from Idle
 * at 0.
 */
using UnityEngine;

public enum Monster_States_Dragonide
{
    Idle,
    Attack,
    Straight_Attack,
    Death,
}
