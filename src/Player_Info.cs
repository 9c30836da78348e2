using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every player adds its object to users_info when it wakes; the monsters search that list.
/// </summary>
[System.Serializable]
public class Player_Info : MonoBehaviour {
	public static List<GameObject> users_info = new List<GameObject>();
	
	public virtual void Awake () {
		users_info.Add(gameObject);
	}
}
