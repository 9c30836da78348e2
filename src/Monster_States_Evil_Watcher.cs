/*
 * The Evil Watcher's states; each value's number is its position counted from Idle at 0.
 */
using UnityEngine;

public enum Monster_States_Evil_Watcher
{
    Idle,
    Walking,
    Chasing,
    Attack,
    Death,
}
