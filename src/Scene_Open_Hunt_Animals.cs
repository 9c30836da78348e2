/*
 * Lets the player cycle through a list of animals with wrapping arrow buttons and aims the main
 * camera at the chosen Transform. The choice is read from OPEN_HUNT_ANIMAL_CUR on start and
 * written to both OPEN_HUNT_ANIMAL_CUR and OPEN_HUNT_ANIMALS on each change. Next and Back hand
 * scene changes to a Move_Scene handler.
 */
using UnityEngine;

[System.Serializable]
public class Scene_Open_Hunt_Animals : MonoBehaviour {
	public Transform[] animals;
	private int select_open_hunt_animal_cur;
	
	public virtual void Start () {
		select_open_hunt_animal_cur = PlayerPrefs.GetInt("OPEN_HUNT_ANIMAL_CUR");
		SetCamaraTarget();
	}
	
	public virtual void Update () {
	}
	
	public virtual void SetCamaraTarget() {
		Camera.main.SendMessage("SetTarget", animals[select_open_hunt_animal_cur], SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Button_Next() {
		SendMessage("Move_Scene", "Scene Animals", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Button_Back() {
		SendMessage("Move_Scene", "Main", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Button_Right() {
		select_open_hunt_animal_cur++;
		// Right wraps past the last animal to 0; Left wraps below 0 to the last animal.
		if (select_open_hunt_animal_cur >= animals.Length)
			select_open_hunt_animal_cur = 0;
		Set_select_open_hunt_animal_cur();
	}
	
	public virtual void Button_Left() {
		select_open_hunt_animal_cur--;
		if (select_open_hunt_animal_cur < 0)
			select_open_hunt_animal_cur = animals.Length-1;
		Set_select_open_hunt_animal_cur();
	}
	
	public virtual void Set_select_open_hunt_animal_cur() {
		PlayerPrefs.SetInt("OPEN_HUNT_ANIMAL_CUR", select_open_hunt_animal_cur);
		PlayerPrefs.SetInt("OPEN_HUNT_ANIMALS", select_open_hunt_animal_cur);
		SetCamaraTarget();		
	}
}
