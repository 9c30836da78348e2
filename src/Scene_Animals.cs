/*
 * Drives an animal selection screen where a spawned preview and the main camera follow the chosen
 * entry of animals. The focus picks the attack range (indexes 0 to 18) or the escape range (19 to
 * the array end). Selection, focus and upgrade levels persist in PlayerPrefs, so a reopened screen
 * resumes where it left off. SetCamaraTarget is the hub: it re-aims the camera, relabels,
 * re-spawns the preview and recomputes which of the buy, lock, play or upgrade buttons show.
 * Purchases go through Unibiller and mark the item owned; upgrades spend POINTS_TOTAL and show a
 * timed result panel.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Scene_Animals : MonoBehaviour {
	/// <summary>
	/// Indexed by select_animal_cur alongside animals_name; each Transform's GameObject name also
	/// serves as the Resources path of the preview prefab.
	/// </summary>
	public Transform[] animals;
	public GameObject animal_label;
	public string[] animals_name;
	public GameObject button_escape_animals_label;
	public GameObject button_attack_animals_label;
	/// <summary>
	/// Current index into animals, kept at 0-18 while the focus is 1 and at 19 or above while the
	/// focus is 0.
	/// </summary>
	private int select_animal_cur;
	/// <summary>
	/// 0 selects the escape list and 1 the attack list; saved as SELECT_ANIMALS_FOCUS.
	/// </summary>
	private int select_animals_focus;
	public GameObject button_buy;
	
	public GameObject button_play;
	public GameObject button_upgrade;
	public GameObject button_restore;
	public GameObject button_lock;
	public GameObject label_blackTiger;
	
	public GameObject obj_select_animals;
	public GameObject obj_animal_status;
	public GameObject obj_levelup;
	public GameObject[] label_levelupResult;
	
	public GameObject label_animal_status_title;
	public GameObject[] label_animal_status;	
	/// <summary>
	/// Set while a level-up result is on screen, so SetLevelup ignores further presses until
	/// Show_Result or Button_LevelUp_Close clears it.
	/// </summary>
	private bool label_levelupResult_flag;
	public GameObject button_attack_levelUp;
	
	/// <summary>
	/// Purchasable items from Unibiller; entry i belongs to animal index i+3, so indexes 0-2 have
	/// no item.
	/// </summary>
	private PurchasableItem[] items;
	
	private GameObject animal;
	public GameObject button_facebook;
	
	public virtual void Start () {
		Unibiller.onBillerReady += onInitialised;
		Unibiller.onPurchaseComplete += onPurchased;
		items = Unibiller.AllPurchasableItems;
		obj_animal_status.SetActive(false);
		obj_levelup.SetActive(false);
		Set_Button_Facebook();
		Set_label_blackTiger();
		// PlayerPrefs returns 0 when the key is unset, so a first run opens on the escape list.
		select_animals_focus = PlayerPrefs.GetInt("SELECT_ANIMALS_FOCUS");
		Set_Animal_Cur();
		if (select_animals_focus == 0)
			Button_Escape_Animals();
		else
			Button_Attack_Animals();
		Set_Selected_Animal();
	}
	
	public virtual void onInitialised(UnibillState result) {
		Debug.Log("result: "+result);
	}
	
	public virtual void onPurchased(PurchasableItem item) {
		// Storing 2 under the item Id is the owned state that Set_Interface reads back, so the buy
		// buttons give way to play or upgrade at once.
		PlayerPrefs.SetInt(item.Id, 2);
		Set_Interface();
	}
	
	public virtual void Button_Buy() {
		// Offset by 3 because items start at animal index 3; for example, index 7 buys items[4].
		Unibiller.initiatePurchase(items[select_animal_cur-3]);
	}
	
	public virtual void Button_Restore() {
		Unibiller.restoreTransactions();
	}
	
	public virtual void Set_Select_Animals_Focus() {
		// Highlights the active list's label in yellow and the other in white, then re-aims
		// everything through SetCamaraTarget.
		if (select_animals_focus == 0) {
			button_escape_animals_label.SendMessage("SetColor", Color.yellow, SendMessageOptions.DontRequireReceiver);
			button_attack_animals_label.SendMessage("SetColor", Color.white, SendMessageOptions.DontRequireReceiver);
		}
		else {
			button_escape_animals_label.SendMessage("SetColor", Color.white, SendMessageOptions.DontRequireReceiver);
			button_attack_animals_label.SendMessage("SetColor", Color.yellow, SendMessageOptions.DontRequireReceiver);
		}
		SetCamaraTarget();
	}
	
	public virtual void SetCamaraTarget() {
		Camera.main.SendMessage("SetTarget", animals[select_animal_cur], SendMessageOptions.DontRequireReceiver);
		animal_label.SendMessage("SetText", animals_name[select_animal_cur], SendMessageOptions.DontRequireReceiver);
		// Only the shared SELECT_ANIMAL_CUR key is saved here; the per-list keys are written by
		// the arrow buttons and Set_Animal_Cur.
		PlayerPrefs.SetInt("SELECT_ANIMAL_CUR", select_animal_cur);
		Set_Camera_Distance();
		Set_Interface();
		Set_Selected_Animal();
	}
	
	public virtual void Set_Interface() {
		// buy_flag has three states: 2 is playable, 1 is locked, and any other value (0 when never
		// bought) is purchasable.
		int buy_flag = 0;
		// Indexes below 3 and from 19 up have no item, so they are always playable.
		if (select_animal_cur < 3 || select_animal_cur >= 19) {
			buy_flag = 2;
		}
		else if (select_animal_cur == 18) {
			// Index 18 stays locked while END_FLAG is 0, but is playable whenever NETWORK is 0.
			int local_END_FLAG = PlayerPrefs.GetInt("END_FLAG");
			if (local_END_FLAG == 0)
				buy_flag = 1;
			else
				buy_flag = 2;
			if (PlayerPrefs.GetInt("NETWORK") == 0)
				buy_flag = 2;
		}
		else {
			// Indexes 3-17 read their owned state from the item Id key, which onPurchased sets to
			// 2.
			buy_flag = PlayerPrefs.GetInt(items[select_animal_cur-3].Id);
		}
		// Missing references fall back to tag lookups; each later use is null-checked because a
		// lookup may find nothing.
		if (button_buy == null)
			button_buy = GameObject.FindWithTag("Button_Buy");
		if (button_restore == null)
			button_restore = GameObject.FindWithTag("Button_Restore");
		if (button_lock == null)
			button_lock = GameObject.FindWithTag("Button_Lock");
		if (label_blackTiger == null)
			label_blackTiger = GameObject.FindWithTag("Label_BlackTiger");
		// The lock button and the black tiger label start hidden, and only the locked state shows
		// them again; the Facebook button is hidden too unless the purchasable state is reached at
		// index 5.
		if (button_lock)
			button_lock.SetActive(false);
		if (label_blackTiger)
			label_blackTiger.SetActive(false);
		int local_game_type = PlayerPrefs.GetInt("GAME_TYPE");
		Debug.Log("game_type: "+local_game_type);
		Debug.Log("buy_flag: "+buy_flag);
		button_facebook.SetActive(false);
		if (buy_flag == 2) {
			if (button_buy)
				button_buy.SetActive(false);
			if (button_restore)
				button_restore.SetActive(false);
			// GAME_TYPE 2 means online play and 3 means stat upgrades; any other value leaves both
			// buttons as they were.
			if (local_game_type == 2) {
				button_play.SetActive(true);
				button_upgrade.SetActive(false);
			} else if (local_game_type == 3) {
				button_play.SetActive(false);
				button_upgrade.SetActive(true);
			}
		}
		else if (buy_flag == 1) {
			if (button_buy)
				button_buy.SetActive(false);
			button_play.SetActive(false);
			button_upgrade.SetActive(false);
			if (button_restore)
				button_restore.SetActive(false);
			if (button_lock)
				button_lock.SetActive(true);
			if (label_blackTiger)
				label_blackTiger.SetActive(true);
		} else {
			if (button_buy)
				button_buy.SetActive(true);
			if (button_restore)
				button_restore.SetActive(true);
			button_play.SetActive(false);
			button_upgrade.SetActive(false);
			// Only index 5 offers the Facebook reward while unbought.
			if (select_animal_cur == 5) {
				button_facebook.SetActive(true);
			}
		}
	}
	
	public virtual void Set_Camera_Distance() {
		// Camera distance per index; indexes missing from the chain keep 0. For example, index 15
		// sends 9 and index 19 sends 1.
		float local_distance = 0;
		if (select_animal_cur == 0 || select_animal_cur == 4 || select_animal_cur == 9
			|| select_animal_cur == 20 || select_animal_cur == 21 || select_animal_cur == 24)
			local_distance = 3;
		else if (select_animal_cur == 1 || select_animal_cur == 2)
			local_distance = 3.8f;
		else if (select_animal_cur == 3 || select_animal_cur == 23)
			local_distance = 2;
		else if (select_animal_cur == 5 || select_animal_cur == 6)
			local_distance = 4;
		else if (select_animal_cur == 7)
			local_distance = 3.3f;
		else if (select_animal_cur == 8 || select_animal_cur == 12)
			local_distance = 5;
		else if (select_animal_cur == 10 || select_animal_cur == 17)
			local_distance = 7;
		else if (select_animal_cur == 11)
			local_distance = 8;
		else if (select_animal_cur == 13 || select_animal_cur == 18)
			local_distance = 5;
		else if (select_animal_cur == 14)
			local_distance = 6.3f;
		else if (select_animal_cur == 15)
			local_distance = 9;
		else if (select_animal_cur == 16)
			local_distance = 10;
		else if (select_animal_cur == 19)
			local_distance = 1;
		else if (select_animal_cur == 22)
			local_distance = 3.5f;
		else if (select_animal_cur == 25)
			local_distance = 5.3f;
		// With DontRequireReceiver, nothing happens and no error arises if no camera script
		// handles SetDistance.
		Camera.mainCamera.SendMessage("SetDistance", local_distance, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Button_Animals_Right() {
		select_animal_cur++;
		if (select_animals_focus == 0) {
			// The escape list wraps from its end back to 19; with 26 animals, index 25 steps to 26
			// and becomes 19.
			if (select_animal_cur >= animals.Length)
				select_animal_cur = 19;
			PlayerPrefs.SetInt("SELECT_ANIMAL_CUR_ESCAPE", select_animal_cur);
		}
		else {
			// The attack list wraps after 18 back to 0.
			if (select_animal_cur >= 19)
				select_animal_cur = 0;
			PlayerPrefs.SetInt("SELECT_ANIMAL_CUR_ATTACK", select_animal_cur);
		}
		Set_Selected_Animal();
		SetCamaraTarget();
	}
	
	public virtual void Button_Animals_Left() {
		select_animal_cur--;
		if (select_animals_focus == 0) {
			// Stepping below 19 wraps the escape list to the last animal.
			if (select_animal_cur < 19)
				select_animal_cur = animals.Length - 1;
			PlayerPrefs.SetInt("SELECT_ANIMAL_CUR_ESCAPE", select_animal_cur);
		}
		   else {
			// The attack list wraps from 0 to 18.
			if (select_animal_cur < 0)
				select_animal_cur = 18;
			PlayerPrefs.SetInt("SELECT_ANIMAL_CUR_ATTACK", select_animal_cur);
		}
		Set_Selected_Animal();
		SetCamaraTarget();
	}
	
	public virtual void Button_Back() {
		// The scene change is delegated through SendMessage to a Move_Scene handler on this
		// GameObject; with DontRequireReceiver, no error arises if none exists.
		SendMessage("Move_Scene", "Life Of Black Tiger Scene Main2", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Set_Selected_Animal() {
		// Destroys the previous preview, then loads the prefab named after the selected
		// Transform's GameObject and spawns it at the origin.
		if (animal)
			Destroy(animal);
		GameObject local_animal_obj = (GameObject)Resources.Load(animals[select_animal_cur].gameObject.name, typeof(GameObject));
		animal = (GameObject)Instantiate(local_animal_obj, Vector3.zero, Quaternion.identity);
	}
	
	public virtual void Button_Next() {
		// GAME_TYPE 2 starts a network match and 3 opens the stat upgrade panel; other values do
		// nothing.
		int game_type = PlayerPrefs.GetInt("GAME_TYPE");
		if (game_type == 2) {
			string userId = PlayerPrefs.GetString("USER_ID");
			// Network play needs a user name, so an empty one defaults to Unnamed.
			if (string.IsNullOrEmpty(userId))
				PlayerPrefs.SetString("USER_ID", "Unnamed");			
			Start_Network_Game();
		}
		else if (game_type == 3) {
			obj_select_animals.SetActive(false);
			obj_animal_status.SetActive(true);
			label_animal_status_title.SendMessage("SetText", animals_name[select_animal_cur], SendMessageOptions.DontRequireReceiver);
			UpdateAnimalStatus();
		}
	}
	
	public virtual void Start_Network_Game() {				
		string local_animal_name = animals_name[select_animal_cur]+" Player";
		// Some animals get a random numeric prefix, with the upper bound exclusive: index 0 gets
		// 0-4, index 5 gets 0-2, and index 20 gets 0-1, giving for example "3" + name + " Player".
		if (select_animal_cur == 0)
			local_animal_name = Random.Range(0, 5)+local_animal_name;
		else if (select_animal_cur == 5)
			local_animal_name = Random.Range(0, 3)+local_animal_name;
		else if (select_animal_cur == 20)
			local_animal_name = Random.Range(0, 2)+local_animal_name;
		Debug.Log("animals_name: "+local_animal_name);
		PlayerPrefs.SetString("PLAYER_ANIMAL", local_animal_name);
		SendMessage("Move_Scene", "Life Of Black Tiger Scene Network Test", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Button_Escape_Animals() {
		select_animals_focus = 0;
		Set_Button_Animals();
	}
	
	public virtual void Button_Attack_Animals() {
		select_animals_focus = 1;
		Set_Button_Animals();
	}
	
	public virtual void Set_Button_Animals() {
		// Restores the saved index for the new list first, so the focus highlight, camera and
		// buttons use an index inside that list.
		Set_Animal_Cur();
		PlayerPrefs.SetInt("SELECT_ANIMALS_FOCUS", select_animals_focus);
		Set_Select_Animals_Focus();
	}
	
	public virtual void Set_Animal_Cur() {
		// Reads the saved index for the list and clamps it into range: escape values below 19
		// become 19, attack values above 18 become 0, and the clamped value is written back.
		if (select_animals_focus == 0) {
			select_animal_cur = PlayerPrefs.GetInt("SELECT_ANIMAL_CUR_ESCAPE");
			if (select_animal_cur < 19)
				select_animal_cur = 19;
			PlayerPrefs.SetInt("SELECT_ANIMAL_CUR_ESCAPE", select_animal_cur);
		}
		else {
			select_animal_cur = PlayerPrefs.GetInt("SELECT_ANIMAL_CUR_ATTACK");
			if (select_animal_cur > 18)
				select_animal_cur = 0;
			PlayerPrefs.SetInt("SELECT_ANIMAL_CUR_ATTACK", select_animal_cur);
		}
	}
	
	public virtual void Button_Animal_Status_Close() {
		obj_select_animals.SetActive(true);
		obj_animal_status.SetActive(false);
	}
	
	public virtual void Button_LevelUp_Close() {
		// Show_Result was started by name in SetLevelup, which is what lets StopCoroutine by name
		// cancel it here before the panel is reset.
		StopCoroutine("Show_Result");
		label_levelupResult_flag = false;
		obj_levelup.SetActive(false);
		obj_animal_status.SetActive(true);
		UpdateAnimalStatus();
	}
	
	public virtual void SetLevelup(int type) {
		// Guards against repeated presses while a result is showing.
		if (label_levelupResult_flag)
			return;
		audio.Play();
		bool result_flag = false;
		obj_animal_status.SetActive(false);
		label_levelupResult_flag = true;
		obj_levelup.SetActive(true);
		// The cost depends on the current level of this stat; see Level_NeedPoint.
		float need_point = Level_NeedPoint(type);
		int local_POINTS_TOTAL = PlayerPrefs.GetInt("POINTS_TOTAL");
		if (local_POINTS_TOTAL >= need_point) {
			result_flag = true;
			// Points are cast back to int, which drops any fraction of the float cost.
			PlayerPrefs.SetInt("POINTS_TOTAL", (int)(local_POINTS_TOTAL-need_point));
			// The level key joins index and stat type as text; for example, index 12 with type 1
			// gives "ANIMAL_STATUS_LEVEL 121". It reads 0 when the stat was never upgraded.
			int local_level = PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+type)+1;
			PlayerPrefs.SetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+type, local_level);
		} else
			result_flag = false;
		StartCoroutine("Show_Result", result_flag);
	}
	
	public virtual IEnumerator Show_Result(bool result_flag) {
		// label_levelupResult[1] is the success label and [0] is the failure label.
		if (result_flag) {
			label_levelupResult[0].SetActive(false);
			label_levelupResult[1].SetActive(true);
		} else {
			label_levelupResult[0].SetActive(true);
			label_levelupResult[1].SetActive(false);
		}
		// After three seconds the panel returns to the status view, unless Button_LevelUp_Close
		// has already done so and stopped this coroutine.
		yield return new WaitForSeconds(3);
		label_levelupResult_flag = false;
		obj_levelup.SetActive(false);
		obj_animal_status.SetActive(true);
		UpdateAnimalStatus();
	}
	
	public virtual void UpdateAnimalStatus() {
		// Stored levels start at 0, so the displayed level adds 1; the bracketed hex codes are
		// color tags inside the label text, each closed by [-].
		label_animal_status[1].SendMessage("SetText", "[ffcc00]DEFENCE[-]   [ffaa00]Lv"+(PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+"1")+1)+"[-]   [ff0022]"+Level_NeedPoint(1)+" point[-]", SendMessageOptions.DontRequireReceiver);
		label_animal_status[2].SendMessage("SetText", "[ffcc00]MOVE[-]       [ffaa00]Lv"+(PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+"2")+1)+"[-]   [ff0022]"+Level_NeedPoint(2)+" point[-]", SendMessageOptions.DontRequireReceiver);
		label_animal_status[3].SendMessage("SetText", "[ddffbb]Your : "+PlayerPrefs.GetInt("POINTS_TOTAL")+" point[-]", SendMessageOptions.DontRequireReceiver);
		// Attack upgrades are offered only for indexes 0-18 and 25; other animals show a greyed
		// attack row with no button.
		if ((select_animal_cur >= 0 && select_animal_cur <= 18) || select_animal_cur == 25) {
			button_attack_levelUp.SetActive(true);
			label_animal_status[0].SendMessage("SetText", "[ffcc00]ATTACK[-]     [ffaa00]Lv"+(PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+"0")+1)+"[-]   [ff0022]"+Level_NeedPoint(0)+" point[-]", SendMessageOptions.DontRequireReceiver);
		} else {
			button_attack_levelUp.SetActive(false);
			label_animal_status[0].SendMessage("SetText", "[8C8C8C]ATTACK     Lv"+(PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+"0")+1)+"   "+Level_NeedPoint(0)+" point[-]", SendMessageOptions.DontRequireReceiver);
		}
		Debug.Log("Your : "+PlayerPrefs.GetInt("POINTS_TOTAL")+" point");
	}
	
	public virtual float Level_NeedPoint(int type) {
		// Cost is 10000 + 10000 × (level + 1) × (0.48 − 0.1 × type), so attack costs most and move
		// least. For example, attack at level 0 costs 10000 + 10000 × 1 × 0.48 = 14800, and move
		// at level 2 costs 10000 + 10000 × 3 × 0.28 = 18400.
		int animal_level = PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL "+select_animal_cur+type);
		return 10000 + 10000 * (animal_level+1) * (0.48f - type*0.1f);
	}
	
	public virtual void Button_Attack() {
		// Stat type numbers match the label_animal_status rows: 0 is attack, 1 is defence and 2 is
		// move.
		SetLevelup(0);
	}
	
	public virtual void Button_Defence() {
		SetLevelup(1);
	}
	
	public virtual void Button_Move() {
		SetLevelup(2);
	}
	public virtual void Set_label_blackTiger() {
		// LANGUAGE is compared with SystemLanguage enum names; any other value, including an unset
		// one, falls back to English.
		string local_language = PlayerPrefs.GetString("LANGUAGE");
		Debug.Log("language: "+local_language);
		UILabel local_label = (UILabel)label_blackTiger.GetComponent(typeof(UILabel));
		
		if (local_language == SystemLanguage.Korean.ToString()) {
			local_label.text = "검은 호랑이는 모든 미션을 클리어하면 멀티플레이에서 무료로 제공됩니다.";
		}
		else if (local_language == SystemLanguage.German.ToString()) {
			local_label.text = "Schwarztiger wird nach allen Aufgaben in Multiplay gegeben.";
		}
		else if (local_language == SystemLanguage.French.ToString()) {
			local_label.text = "Réussissez toutes les missions, et le Tigre Noir sera offert gratuitement sur le multiplay.";
		}
		else if (local_language == SystemLanguage.Turkish.ToString()) {
			local_label.text = "Siyah kaplan görevini tamamlarsanız Multiplayer oyununu oynaya bilirsiniz. ";
		}
		else if (local_language == SystemLanguage.Spanish.ToString()) {
			local_label.text = "Desactive todas las misiones multijugador del tigre moreno es gratis.";
		}
		else if (local_language == SystemLanguage.Russian.ToString()) {
			local_label.text = "Если пройти все миссии, тогда мультиплеер бесплатно предоставляет Вам";
		}
		else {
			local_label.text = "After clearing all missions, black tiger will be supplied for free in multi play.";
		}
	}
	
	public virtual void Set_Button_Facebook() {
		// Uses the same language lookup as Set_label_blackTiger, but writes the text to the
		// UILabel found on a child of button_facebook.
		string local_language = PlayerPrefs.GetString("LANGUAGE");
		Debug.Log("Set_Button_Facebook language: "+local_language);
		UILabel local_label = (UILabel)button_facebook.GetComponentInChildren(typeof(UILabel));
		
		if (local_language == SystemLanguage.Korean.ToString()) {
			local_label.text = "게임을 게시하면 3마리의 늑대를 드립니다.";
		}
		else if (local_language == SystemLanguage.German.ToString()) {
			local_label.text = "in Facebook dieses Game zu tragen bringt Ihnen drei Wölfe.";
		}
		else if (local_language == SystemLanguage.French.ToString()) {
			local_label.text = "Si vous partagez le jeu sur votre compte Facebook, 3 loups vous seront offerts.";
		}
		else if (local_language == SystemLanguage.Turkish.ToString()) {
			local_label.text = "Facebookta oyunu güncellerseniz 3 tane kurt verilir.";
		}
		else if (local_language == SystemLanguage.Spanish.ToString()) {
			local_label.text = "Cuando publica el juego en el facebook te damos tres lobos de regalo.";
		}
		else if (local_language == SystemLanguage.Russian.ToString()) {
			local_label.text = "при публикации игры на facebook три волка в подарок.";
		}
		else {
			local_label.text = "three wolves will be supplied if you put up the game.";
		}
	}
	
	public virtual void Button_Facebook() {
		// Records the Facebook choice as FACEBOOK_JOIN = 1 before returning to the main scene.
		PlayerPrefs.SetInt("FACEBOOK_JOIN", 1);
		SendMessage("Move_Scene", "Life Of Black Tiger Scene Main2", SendMessageOptions.DontRequireReceiver);
	}
}
