/*
 * Component holding a Cerberus attack controller reference; its Start and Update are empty.
 */
using UnityEngine;

[System.Serializable]
public class Flame : MonoBehaviour {
	public Attack_Animals_Cerberus controller;
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
}
