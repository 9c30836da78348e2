using UnityEngine;

/// <summary>
/// Flame holds one as its controller; nothing is called on it.
/// </summary>
[System.Serializable]
public class Attack_Animals_Cerberus : MonoBehaviour {
}
