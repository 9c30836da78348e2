/*
 * Drives the menu screens the stage builds by sending button messages, then reading PlayerPrefs
 * and the objects it shows. OpenAnimals seeds the focus and current-animal prefs before building
 * the animals screen. Press sends one message to the current screen and runs a frame so its
 * effects land. Prefs persist across stage.Clear within a test, so a reopened screen starts from
 * the state left behind.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScreenTests : Scene
{
	/// <summary>
	/// First throws when nothing by that name is shown, which fails the test.
	/// </summary>
	GameObject Shown(string name) { return stage.shown.First(go => go.name == name); }
	bool Active(string name) { return Shown(name).activeInHierarchy; }
	string Text(string name) { return Shown(name).GetComponent<UILabel>().text; }

	Scene_Animals OpenAnimals(int focus, int animal)
	{
		PlayerPrefs.SetInt("SELECT_ANIMALS_FOCUS", focus);
		// Focus 0 selects the escape list's index key, and any other focus selects the attack
		// list's key.
		PlayerPrefs.SetInt(focus == 0 ? "SELECT_ANIMAL_CUR_ESCAPE" : "SELECT_ANIMAL_CUR_ATTACK", animal);
		Scene_Animals screen = stage.Animals();
		Time.RunFrame(1 / 60f);
		return screen;
	}

	void Press(string button)
	{
		// The button name is the method that SendMessage calls on the screen.
		stage.screen.SendMessage(button, null);
		Time.RunFrame(1 / 60f);
	}

	[Fact]
	public void Open_hunt_restores_its_animal_wraps_at_both_ends_and_aims_the_camera()
	{
		PlayerPrefs.SetInt("OPEN_HUNT_ANIMAL_CUR", 2);
		Scene_Open_Hunt_Animals screen = stage.OpenHunt();
		Time.RunFrame(1 / 60f);
		Assert.Same(screen.animals[2], stage.mainCamera.target);
		// From index 2, two steps right wrap to 0 and one step left wraps to 3. Both prefs follow
		// the index.
		Press("Button_Right");
		Press("Button_Right");
		Assert.Same(screen.animals[0], stage.mainCamera.target);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("OPEN_HUNT_ANIMAL_CUR"), PlayerPrefs.GetInt("OPEN_HUNT_ANIMALS")));
		Press("Button_Left");
		Assert.Same(screen.animals[3], stage.mainCamera.target);
		Assert.Equal((3, 3), (PlayerPrefs.GetInt("OPEN_HUNT_ANIMAL_CUR"), PlayerPrefs.GetInt("OPEN_HUNT_ANIMALS")));
	}

	[Fact]
	public void Next_back_and_share_buttons_load_their_levels()
	{
		stage.OpenHunt();
		Time.RunFrame(1 / 60f);
		Press("Button_Next");
		Assert.Equal("Scene Animals", Application.loadedLevelName);
		Press("Button_Back");
		Assert.Equal("Main", Application.loadedLevelName);
		stage.Clear();
		OpenAnimals(0, 19);
		Press("Button_Next");
		Assert.Equal("Main", Application.loadedLevelName);
		Press("Button_Back");
		Assert.Equal("Life Of Black Tiger Scene Main2", Application.loadedLevelName);
		// Cleared so that the check below proves the share button itself loads the level.
		Application.loadedLevelName = "";
		Press("Button_Facebook");
		Assert.Equal("Life Of Black Tiger Scene Main2", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("FACEBOOK_JOIN"));
	}

	[Fact]
	public void Animal_lists_wrap_keep_their_index_and_focus_and_show_one_preview()
	{
		Scene_Animals screen = OpenAnimals(0, 0);
		// An escape index of 0 opens on Animal 19. Left wraps to 25 and right returns to 19.
		Assert.Equal("Animal 19", Text("Name Label"));
		Press("Button_Animals_Left");
		Assert.Equal(25, PlayerPrefs.GetInt("SELECT_ANIMAL_CUR_ESCAPE"));
		Press("Button_Animals_Right");
		Assert.Equal(19, PlayerPrefs.GetInt("SELECT_ANIMAL_CUR_ESCAPE"));
		Assert.Equal(Color.yellow, Shown("Escape Label").GetComponent<UILabel>().color);

		// Reads the private preview field to see that switching lists replaces the preview object.
		FieldInfo preview = typeof(Scene_Animals).GetField("animal", BindingFlags.NonPublic | BindingFlags.Instance);
		GameObject before = (GameObject)preview.GetValue(screen);
		Press("Button_Attack_Animals");
		Press("Button_Animals_Left");
		Assert.Equal(18, PlayerPrefs.GetInt("SELECT_ANIMAL_CUR_ATTACK"));
		// Unity's == reports the old, destroyed preview as null.
		Assert.True(before == null);
		Assert.Equal("Animal 18(Clone)", ((GameObject)preview.GetValue(screen)).name);
		Assert.Equal("Animal 18", Text("Name Label"));
		Assert.Same(screen.animals[18], stage.mainCamera.target);
		// The camera sits 5 units from its target, at z -5 to three decimal places.
		Assert.Equal(5, stage.mainCamera.distance);
		Assert.Equal(-5, stage.mainCamera.transform.position.z, 3);
		Assert.Equal(Color.yellow, Shown("Attack Label").GetComponent<UILabel>().color);
		Assert.Equal(Color.white, Shown("Escape Label").GetComponent<UILabel>().color);
		// In the attack list, stepping left from 0 gives 18 and stepping right from 18 wraps back
		// to 0.
		Press("Button_Animals_Right");
		Assert.Equal(0, PlayerPrefs.GetInt("SELECT_ANIMAL_CUR_ATTACK"));

		stage.Clear();
		// Reopened without seeding, so the stored focus of 1 is kept and attack index 0 shows
		// Animal 0.
		stage.Animals();
		Time.RunFrame(1 / 60f);
		Assert.Equal(1, PlayerPrefs.GetInt("SELECT_ANIMALS_FOCUS"));
		Assert.Equal("Animal 0", Text("Name Label"));
	}

	[Theory]
	[InlineData(1, 1, "GAME_TYPE=2", "Play Button")]
	[InlineData(0, 20, "GAME_TYPE=3", "Upgrade Button")]
	[InlineData(1, 4, "GAME_TYPE=2 ANIMAL_ITEM_4=2", "Play Button")]
	[InlineData(1, 4, "GAME_TYPE=2", "Buy Button,Restore Button")]
	[InlineData(1, 5, "GAME_TYPE=2", "Buy Button,Restore Button,Share Button")]
	[InlineData(1, 18, "GAME_TYPE=2 NETWORK=1", "Lock Button,Black Tiger Label")]
	[InlineData(1, 18, "GAME_TYPE=2 NETWORK=1 END_FLAG=1", "Play Button")]
	[InlineData(1, 18, "GAME_TYPE=2", "Play Button")]
	public void Availability_shows_play_upgrade_buy_or_lock(int focus, int animal, string prefs, string shown)
	{
		// prefs holds space-separated KEY=value pairs, and each one is stored as an int.
		foreach (string pair in prefs.Split(' '))
			PlayerPrefs.SetInt(pair.Split('=')[0], int.Parse(pair.Split('=')[1]));
		OpenAnimals(focus, animal);
		string[] buttons = { "Buy Button", "Play Button", "Upgrade Button", "Restore Button", "Lock Button", "Black Tiger Label", "Share Button" };
		// Joins the active names in the fixed order of buttons, so the expected string must list
		// them in that order.
		Assert.Equal(shown, string.Join(",", buttons.Where(Active)));
	}

	[Fact]
	public void Buying_is_never_paid_here_and_only_the_game_handler_marks_an_animal_owned()
	{
		PlayerPrefs.SetInt("GAME_TYPE", 2);
		Scene_Animals screen = OpenAnimals(1, 4);
		System.IO.StringWriter log = new System.IO.StringWriter();
		// Console output is captured during the two presses so their log lines can be checked,
		// then sent back to standard output.
		System.Console.SetOut(log);
		Press("Button_Buy");
		Press("Button_Restore");
		System.Console.SetOut(new System.IO.StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Contains("purchase of ANIMAL_ITEM_4 not taken", log.ToString());
		Assert.Contains("restore found nothing owned", log.ToString());
		Assert.True(Active("Buy Button"));
		Assert.Equal(0, PlayerPrefs.GetInt("ANIMAL_ITEM_4"));
		// Only onPurchased with the second purchasable item stores 2 for ANIMAL_ITEM_4 and swaps
		// Buy for Play.
		screen.onPurchased(Unibiller.AllPurchasableItems[1]);
		Assert.Equal(2, PlayerPrefs.GetInt("ANIMAL_ITEM_4"));
		Assert.True(Active("Play Button"));
		Assert.False(Active("Buy Button"));
	}

	[Fact]
	public void Network_start_names_the_player_and_loads_the_network_level()
	{
		PlayerPrefs.SetInt("GAME_TYPE", 2);
		OpenAnimals(1, 0);
		Press("Button_Next");
		// With no stored id the player is named Unnamed. Animal 0 gets a one-digit prefix from 0
		// to 4, and animal 1 gets none.
		Assert.Equal("Unnamed", PlayerPrefs.GetString("USER_ID"));
		Assert.Matches("^[0-4]Animal 0 Player$", PlayerPrefs.GetString("PLAYER_ANIMAL"));
		Assert.Equal("Life Of Black Tiger Scene Network Test", Application.loadedLevelName);
		PlayerPrefs.SetString("USER_ID", "Kim");
		Press("Button_Animals_Right");
		Press("Button_Next");
		Assert.Equal("Kim", PlayerPrefs.GetString("USER_ID"));
		Assert.Equal("Animal 1 Player", PlayerPrefs.GetString("PLAYER_ANIMAL"));
	}

	[Fact]
	public void Upgrades_spend_points_when_there_are_enough_and_show_the_result_for_three_seconds()
	{
		PlayerPrefs.SetInt("GAME_TYPE", 3);
		PlayerPrefs.SetInt("POINTS_TOTAL", 30000);
		OpenAnimals(1, 1);
		Press("Button_Next");
		Assert.True(Active("Status Panel"));
		Assert.False(Active("Select Panel"));
		Assert.Equal("Animal 1", Text("Status Title"));
		// Attack level 1 costs 14800, so 30000 points leave 15200 after the attack press.
		Assert.Equal("[ffcc00]ATTACK[-]     [ffaa00]Lv1[-]   [ff0022]14800 point[-]", Text("Status Label 0"));
		Press("Button_Attack");
		Assert.True(Active("Success Label"));
		// Defence pressed while the result is showing spends nothing.
		Press("Button_Defence");
		Assert.Equal(15200, PlayerPrefs.GetInt("POINTS_TOTAL"));
		Assert.Equal(1, PlayerPrefs.GetInt("ANIMAL_STATUS_LEVEL 10"));
		// After three seconds the status panel is back, and attack level 2 costs 19600.
		Frames(3);
		Assert.True(Active("Status Panel"));
		Assert.Equal("[ffcc00]ATTACK[-]     [ffaa00]Lv2[-]   [ff0022]19600 point[-]", Text("Status Label 0"));

		Press("Button_Move");
		// Move spends 12800 of the 15200 points.
		Assert.Equal(2400, PlayerPrefs.GetInt("POINTS_TOTAL"));
		Frames(1);
		// Close dismisses the result before its three seconds run out.
		Press("Button_LevelUp_Close");
		Assert.True(Active("Status Panel"));
		Press("Button_Defence");
		// 2400 points are too few, so Defence fails and keeps them. The result still closes at
		// three seconds.
		Assert.True(Active("Fail Label"));
		Assert.Equal(2400, PlayerPrefs.GetInt("POINTS_TOTAL"));
		Frames(2.5f);
		Assert.True(Active("Level Up Panel"));
		Frames(0.5f);
		Assert.False(Active("Level Up Panel"));

		stage.Clear();
		// Animal 20 in the escape list shows its attack level greyed, with no level-up button.
		OpenAnimals(0, 20);
		Press("Button_Next");
		Assert.False(Shown("Attack Level Up Button").activeSelf);
		Assert.StartsWith("[8C8C8C]ATTACK     Lv1", Text("Status Label 0"));
	}

	[Theory]
	[InlineData("Korean", "검은 호랑이", "게임을")]
	[InlineData("German", "Schwarztiger", "in Facebook")]
	[InlineData("French", "Réussissez", "Si vous")]
	[InlineData("Turkish", "Siyah", "Facebookta")]
	[InlineData("Spanish", "Desactive", "Cuando")]
	[InlineData("Russian", "Если", "при")]
	[InlineData("Italian", "After clearing", "three wolves")]
	public void Labels_follow_the_language(string language, string blackTiger, string share)
	{
		// The rows check only how each text starts, and the Italian row expects English text.
		PlayerPrefs.SetString("LANGUAGE", language);
		OpenAnimals(0, 19);
		Assert.StartsWith(blackTiger, Text("Black Tiger Label"));
		Assert.StartsWith(share, Text("Share Label"));
	}
}
