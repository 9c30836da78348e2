using System.Collections.Generic;
using UnityEngine;

// Does Unity's part for one scene: builds its objects inactive with the game's own components and
// their inspector fields (placeholder names, clips and sounds: no art), then activates them.
public class Stage
{
	public readonly List<GameObject> made = new List<GameObject>();
	// The buttons, panels and labels that the host reports.
	public readonly List<GameObject> shown = new List<GameObject>();
	// The object that the player's button presses are sent to.
	public GameObject screen;
	public Camera_Follow mainCamera;

	public GameObject Make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent.transform;
		made.Add(go);
		return go;
	}

	public void Activate()
	{
		foreach (GameObject go in made)
			go.SetActive(true);
	}

	public void Clear()
	{
		foreach (GameObject go in made)
			Object.Destroy(go);
		made.Clear();
		shown.Clear();
	}

	GameObject Shown(string name, GameObject parent = null)
	{
		GameObject go = Make(name, parent);
		shown.Add(go);
		return go;
	}

	GameObject Label(string name, GameObject parent = null)
	{
		GameObject go = Shown(name, parent);
		go.AddComponent<UILabel>();
		go.AddComponent<Label_Text>();
		return go;
	}

	Transform[] Animals(int count)
	{
		Transform[] animals = new Transform[count];
		for (int i = 0; i < count; i++)
			animals[i] = Make("Animal " + i).transform;
		return animals;
	}

	void MainCamera()
	{
		GameObject go = Make("Main Camera");
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		mainCamera = go.AddComponent<Camera_Follow>();
	}

	public Resolution Resolution()
	{
		screen = Make("Resolution");
		Resolution resolution = screen.AddComponent<Resolution>();
		Activate();
		return resolution;
	}

	public Scene_Open_Hunt_Animals OpenHunt()
	{
		MainCamera();
		mainCamera.distance = 5;
		screen = Make("Scene Open Hunt");
		screen.AddComponent<Scene_Move>();
		Scene_Open_Hunt_Animals open_hunt = screen.AddComponent<Scene_Open_Hunt_Animals>();
		open_hunt.animals = Animals(4);
		Activate();
		return open_hunt;
	}

	public Scene_Animals Animals()
	{
		MainCamera();
		screen = Make("Scene Animals");
		screen.AddComponent<Scene_Move>();
		screen.AddComponent<AudioSource>().clip = new AudioClip { name = "Level Up", length = 1 };
		Scene_Animals animals = screen.AddComponent<Scene_Animals>();
		animals.animals = Animals(26);
		animals.animals_name = new string[26];
		for (int i = 0; i < 26; i++)
			animals.animals_name[i] = "Animal " + i;
		GameObject select = animals.obj_select_animals = Shown("Select Panel");
		animals.animal_label = Label("Name Label", select);
		animals.button_escape_animals_label = Label("Escape Label", select);
		animals.button_attack_animals_label = Label("Attack Label", select);
		animals.button_buy = Shown("Buy Button", select);
		animals.button_play = Shown("Play Button", select);
		animals.button_upgrade = Shown("Upgrade Button", select);
		animals.button_restore = Shown("Restore Button", select);
		animals.button_lock = Shown("Lock Button", select);
		animals.label_blackTiger = Label("Black Tiger Label", select);
		animals.button_facebook = Shown("Share Button", select);
		Label("Share Label", animals.button_facebook);
		GameObject status = animals.obj_animal_status = Shown("Status Panel");
		animals.label_animal_status_title = Label("Status Title", status);
		animals.label_animal_status = new GameObject[4];
		for (int i = 0; i < 4; i++)
			animals.label_animal_status[i] = Label("Status Label " + i, status);
		animals.button_attack_levelUp = Shown("Attack Level Up Button", status);
		GameObject levelup = animals.obj_levelup = Shown("Level Up Panel");
		animals.label_levelupResult = new GameObject[] { Shown("Fail Label", levelup), Shown("Success Label", levelup) };
		Activate();
		return animals;
	}
}
