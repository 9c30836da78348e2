using UnityEngine;

/// <summary>
/// Receives Send_Damage from the monster script beside it and passes the monster's damage on to
/// that player as a Damage message.
/// </summary>
[System.Serializable]
public class Monster_Damage : MonoBehaviour {
	public int damage;
	
	public virtual void Send_Damage(GameObject player) {
		player.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
	}
}
