using System.Collections.Generic;
using System.Linq;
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
	// A monster's two copies: the master peer's and a client peer's.
	public class Copies
	{
		public string name;
		public GameObject master, client;
		public System.Type script;
	}
	public readonly List<Copies> monsters = new List<Copies>();

	public GameObject Make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent.transform;
		made.Add(go);
		return go;
	}

	// A mirrored monster's copies wake on their own peer's side.
	public void Activate()
	{
		foreach (GameObject go in made)
			if (!monsters.Any(copies => copies.master == go || copies.client == go))
				go.SetActive(true);
		if (monsters.Count > 0)
		{
			Side(true);
			Side(false);
		}
	}

	public void Clear()
	{
		foreach (GameObject go in made)
			Object.Destroy(go);
		made.Clear();
		shown.Clear();
		monsters.Clear();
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

	public GameObject Player(string name, Vector3 position)
	{
		GameObject go = Make(name);
		go.transform.position = position;
		go.AddComponent<Player_Info>();
		go.AddComponent<Player_Hits>();
		return go;
	}

	public Camera_Shake CameraShake()
	{
		GameObject go = Make("Camera Shake");
		go.tag = "CameraShake";
		return go.AddComponent<Camera_Shake>();
	}

	// A monster's prefab: placeholder clips (1 s each) and sounds, a body and a blood effect.
	GameObject Body(string name, Vector3 position)
	{
		GameObject go = Make(name);
		go.transform.position = position;
		go.AddComponent<Animation>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<AudioSource>();
		go.AddComponent<Effect_Sound>().sound_clips = Enumerable.Range(0, 10).Select(i => new AudioClip { name = "Sound " + i, length = 1 }).ToArray();
		go.AddComponent<Monster_Damage>().damage = 10;
		return go;
	}

	// Every placeholder clip's name, for the host to tell which one plays.
	public static readonly HashSet<string> clipNames = new HashSet<string>();

	static AnimationClip[] Clips(GameObject go, string name, int count)
	{
		AnimationClip[] clips = new AnimationClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = new AnimationClip { name = count == 1 ? name : name + " " + i, length = 1 };
			go.animation.AddClip(clips[i], clips[i].name);
			clipNames.Add(clips[i].name);
			if (go.animation.clip == null)
				go.animation.clip = clips[i];
		}
		return clips;
	}

	static AnimationClip Clip(GameObject go, string name) { return Clips(go, name, 1)[0]; }

	static GameObject BloodEffect()
	{
		GameObject blood = (GameObject)Resources.Load("Blood", typeof(GameObject));
		blood.tag = "Blood";
		blood.AddComponent<Blood_Effect>();
		return blood;
	}

	// The inspector fields that the Werewolf, the Mummy and the Evil Watcher share.
	static void Fighter(dynamic monster, GameObject go, int attacks)
	{
		monster.idleAnimation = Clips(go, "Idle", 1);
		monster.walkAnimation = Clip(go, "Walk");
		monster.runAnimation = Clip(go, "Run");
		monster.attackAnimation = Clips(go, "Attack", attacks);
		monster.attackAnimation_speed = Enumerable.Repeat(1f, attacks).ToArray();
		monster.deathAnimation = Clip(go, "Death");
		monster.body_collider = go.GetComponent<CapsuleCollider>();
		monster.BloodEffect = BloodEffect();
	}

	public Attack_Animals_Werewolf Werewolf(string name, Vector3 position)
	{
		GameObject go = Body(name, position);
		Attack_Animals_Werewolf werewolf = go.AddComponent<Attack_Animals_Werewolf>();
		Fighter(werewolf, go, 3);
		werewolf.straight_AttackAnimation = Clip(go, "Straight Attack");
		werewolf.protection_AttackAnimation = Clip(go, "Protection");
		werewolf.jump_AttackAnimation = Clips(go, "Jump Attack", 2);
		return werewolf;
	}

	public Attack_Animals_Mummy Mummy(string name, Vector3 position)
	{
		GameObject go = Body(name, position);
		Attack_Animals_Mummy mummy = go.AddComponent<Attack_Animals_Mummy>();
		Fighter(mummy, go, 4);
		return mummy;
	}

	public Attack_Animals_Evil_Watcher Evil_Watcher(string name, Vector3 position)
	{
		GameObject go = Body(name, position);
		Attack_Animals_Evil_Watcher evil_watcher = go.AddComponent<Attack_Animals_Evil_Watcher>();
		Fighter(evil_watcher, go, 2);
		return evil_watcher;
	}

	// The monster's network script beside it, observed by a PhotonView, as its prefab has them.
	public T Remote<T>(MonoBehaviour monster) where T : MonoBehaviour, new()
	{
		GameObject go = monster.gameObject;
		dynamic remote = go.AddComponent<T>();
		remote.attack_Animals = (dynamic)monster;
		remote.effect_Sound = go.GetComponent<Effect_Sound>();
		PhotonView view = go.AddComponent<PhotonView>();
		view.observed = (T)remote;
		remote._PhotonView = view;
		return (T)remote;
	}

	static Change_Shader Shaders(GameObject go)
	{
		Change_Shader change_shader = go.AddComponent<Change_Shader>();
		change_shader.shaders = new Shader[] { new Shader { name = "Transparent" }, new Shader { name = "Opaque" } };
		change_shader.renderers = new Renderer[] { go.AddComponent<Renderer>() };
		return change_shader;
	}

	// The Dragonide, the Vampire, the Hellhound and the Hellhound Boss: an idle clip and a blood
	// effect, and the death clip and body collider where their scripts have them.
	T Mirror_Only<T>(string name, Vector3 position) where T : MonoBehaviour, new()
	{
		GameObject go = Body(name, position);
		dynamic monster = go.AddComponent<T>();
		Clips(go, "Idle", 1);
		monster.BloodEffect = BloodEffect();
		return (T)monster;
	}

	static void Mortal(dynamic monster, GameObject go)
	{
		monster.deathAnimation = Clip(go, "Death");
		monster.body_collider = go.GetComponent<CapsuleCollider>();
	}

	public Attack_Animals_Dragonide Dragonide(string name, Vector3 position)
	{
		Attack_Animals_Dragonide dragonide = Mirror_Only<Attack_Animals_Dragonide>(name, position);
		Mortal(dragonide, dragonide.gameObject);
		return dragonide;
	}

	public Attack_Animals_Vampire Vampire(string name, Vector3 position)
	{
		Attack_Animals_Vampire vampire = Mirror_Only<Attack_Animals_Vampire>(name, position);
		Mortal(vampire, vampire.gameObject);
		vampire.change_shader = Shaders(vampire.gameObject);
		return vampire;
	}

	public Attack_Animals_Hellhound Hellhound(string name, Vector3 position)
	{
		Attack_Animals_Hellhound hellhound = Mirror_Only<Attack_Animals_Hellhound>(name, position);
		hellhound.attackAnimation = Clip(hellhound.gameObject, "Attack");
		return hellhound;
	}

	public Attack_Animals_Hellhound_Boss Hellhound_Boss(string name, Vector3 position)
	{
		Attack_Animals_Hellhound_Boss boss = Mirror_Only<Attack_Animals_Hellhound_Boss>(name, position);
		Mortal(boss, boss.gameObject);
		boss.change_shader = Shaders(boss.gameObject);
		return boss;
	}

	// A monster's master and client copies, each with its network script and PhotonView.
	public Copies Mirrored<TRemote>(string name, Vector3 position, System.Func<string, Vector3, MonoBehaviour> build) where TRemote : MonoBehaviour, new()
	{
		MonoBehaviour master = build(name, position);
		Copies copies = new Copies { name = name, script = master.GetType() };
		copies.master = Remote<TRemote>(master).gameObject;
		copies.client = Remote<TRemote>(build(name, position)).gameObject;
		monsters.Add(copies);
		return copies;
	}

	// Whose side runs: the master peer's, with the client copies inactive, or a client peer's,
	// with the master copies inactive.
	void Side(bool master)
	{
		PhotonNetwork.isMasterClient = master;
		foreach (Copies copies in monsters)
		{
			if (copies.master != null)
				copies.master.SetActive(master);
			if (copies.client != null)
				copies.client.SetActive(!master);
		}
	}

	// One frame of the hunt: the master's side, then each master view's stream handed to its
	// client copy, then the client's side, both at the same time.
	public void HuntFrame(float deltaTime)
	{
		float start = Time.time;
		Side(true);
		Time.RunFrame(deltaTime);
		Time.time = start;
		Side(false);
		foreach (Copies copies in monsters)
			if (copies.master != null && copies.client != null)
			{
				List<object> values = new List<object>();
				copies.master.GetComponent<PhotonView>().Serialize(new PhotonStream(true, values));
				copies.client.GetComponent<PhotonView>().Serialize(new PhotonStream(false, values));
			}
		Time.RunFrame(deltaTime);
	}

	// A player's bite: Damage sent to the monster's master copy, on the master's side.
	public void Hit(Copies copies, int damage)
	{
		Side(true);
		copies.master.SendMessage("Damage", damage);
	}

	// The seven monsters, two players at different distances and the camera shake. The Mummy has
	// no network script among the game's scripts, so it has a master copy only, run by its own AI.
	public void Hunt()
	{
		Player("Player 1", new Vector3(0, 0, 10));
		Player("Player 2", new Vector3(50, 0, 40));
		CameraShake();
		Mirrored<Attack_Animals_Werewolf_Remote>("Werewolf", new Vector3(0, 0, 0), Werewolf);
		Attack_Animals_Mummy mummy = Mummy("Mummy", new Vector3(20, 0, 0));
		mummy.isControll = true;
		monsters.Add(new Copies { name = "Mummy", master = mummy.gameObject, script = mummy.GetType() });
		Mirrored<Attack_Animals_Evil_Watcher_Remote>("Evil Watcher", new Vector3(40, 0, 0), Evil_Watcher);
		Mirrored<Attack_Animals_Dragonide_Remote>("Dragonide", new Vector3(60, 0, 0), Dragonide);
		Mirrored<Attack_Animals_Vampire_Remote>("Vampire", new Vector3(80, 0, 0), Vampire);
		Mirrored<Attack_Animals_Hellhound_Remote>("Hellhound", new Vector3(100, 0, 0), Hellhound);
		Mirrored<Attack_Animals_Hellhound_Boss_Remote>("Hellhound Boss", new Vector3(120, 0, 0), Hellhound_Boss);
		Activate();
	}
}
