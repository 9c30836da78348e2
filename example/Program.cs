/*
 * Drives one scene from the command line and standard input. Main stores the KEY=VALUE arguments
 * in PlayerPrefs, has Stage build the named scene, then runs one frame and prints a report. Each
 * later input line either waits some seconds, sends a monster Damage through Stage.Hit, or sends
 * its first word to the scene's screen object. Frames and a report headed by that line follow each
 * one. Frame and Print branch on whether the stage has monsters: the hunt gets state and sound
 * reports for each copy, and the other scenes get screen, label, camera and pref reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: does the engine's part for one scene. `SCENE [KEY=VALUE ...]` sets those PlayerPrefs,
// builds the scene, then runs the commands read from standard input, one a line.
public static class Program
{
	/// <summary>
	/// The PlayerPrefs keys that Print reports for the screen scenes. A key is shown only when it
	/// holds a non-zero number or a non-empty string.
	/// </summary>
	static readonly string[] screenKeys = { "OPEN_HUNT_ANIMAL_CUR", "OPEN_HUNT_ANIMALS", "SELECT_ANIMALS_FOCUS", "SELECT_ANIMAL_CUR",
		"SELECT_ANIMAL_CUR_ESCAPE", "SELECT_ANIMAL_CUR_ATTACK", "USER_ID", "PLAYER_ANIMAL", "POINTS_TOTAL", "FACEBOOK_JOIN" };

	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: SCENE [KEY=VALUE ...]   scenes: resolution W H, open-hunt, animals, hunt");
			return 2;
		}
		// For resolution the two words after the scene are its width and height, so the pairs
		// start at the fourth argument.
		int first = args[0] == "resolution" ? 3 : 1;
		foreach (string pair in args.Skip(first))
		{
			string[] kv = pair.Split('=', 2);
			int number;
			// A value that parses as an integer is stored with SetInt, so "POINTS_TOTAL=40" is
			// read back by GetInt, while "USER_ID=abc" becomes a string.
			if (int.TryParse(kv[1], out number))
				PlayerPrefs.SetInt(kv[0], number);
			else
				PlayerPrefs.SetString(kv[0], kv[1]);
		}
		Stage stage = new Stage();
		if (args[0] == "resolution")
		{
			Screen.width = int.Parse(args[1]);
			Screen.height = int.Parse(args[2]);
			stage.Resolution();
		}
		else if (args[0] == "open-hunt")
			stage.OpenHunt();
		else if (args[0] == "animals")
			stage.Animals();
		else if (args[0] == "hunt")
			stage.Hunt();
		else
		{
			Console.Error.WriteLine("unknown scene: " + args[0]);
			return 2;
		}
		Frame(stage);
		Print(stage, "start");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			// Seconds become frames at 60 per second, rounded: "wait 1.5" runs 90 frames and "wait
			// 0.01" runs 1.
			if (words[0] == "wait")
				for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i++)
					Frame(stage);
			else if (words[0] == "hit")
			{
				// The last word is the damage, the words between it and `hit` the monster's name.
				string name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
				// Names are compared exactly, so "Hellhound" matches only that monster and not
				// "Hellhound Boss".
				Stage.Copies copies = stage.monsters.FirstOrDefault(m => m.name == name);
				if (copies == null)
				{
					Console.WriteLine("no monster \"" + name + "\" in this scene; its monsters: " + string.Join(", ", stage.monsters.Select(m => m.name)));
					continue;
				}
				stage.Hit(copies, int.Parse(words[words.Length - 1]));
				Frame(stage);
			}
			else
			{
				// Any other word is sent to the screen object with no argument, like a button
				// press. Any of its components with a method of that name receives it.
				stage.screen.SendMessage(words[0], null);
				Frame(stage);
			}
			Print(stage, line);
		}
		return 0;
	}

	/// <summary>
	/// The clip each copy was playing after the previous frame. It is kept between frames so that a
	/// clip is reported only when it starts or changes.
	/// </summary>
	static readonly Dictionary<GameObject, AudioClip> sounding = new Dictionary<GameObject, AudioClip>();

	// One frame; in the hunt, each sound that a copy starts is shown as it comes.
	static void Frame(Stage stage)
	{
		// Screen scenes have no peers to alternate between, so one plain frame is enough.
		if (stage.monsters.Count == 0)
		{
			Time.RunFrame(1 / 60f);
			return;
		}
		stage.HuntFrame(1 / 60f);
		foreach (Stage.Copies copies in stage.monsters)
			foreach (GameObject copy in new[] { copies.master, copies.client })
			{
				if (copy == null)
					continue;
				AudioSource audio = copy.GetComponent<AudioSource>();
				AudioClip now = audio.isPlaying ? audio.clip : null, before;
				sounding.TryGetValue(copy, out before);
				// Only a clip that differs from the one seen last frame is printed, so a sound
				// that keeps playing is reported once.
				if (now != null && now != before)
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:F2} s] {1} {2} plays {3}", Time.time, copies.name, copy == copies.master ? "master" : "client", now.name));
				sounding[copy] = now;
			}
	}

	static string Monster(GameObject copy, Type type)
	{
		if (copy == null)
			return "gone";
		Component script = copy.GetComponent(type);
		// Scripts without monster_States, such as the two Hellhounds, keep their state in an int
		// status field.
		System.Reflection.FieldInfo state = type.GetField("monster_States") ?? type.GetField("status");
		// A placeholder clip that is playing is named. When none is playing, the default clip, the
		// first one Clips added, is named instead.
		string clip = Stage.clipNames.FirstOrDefault(name => copy.animation.IsPlaying(name)) ?? copy.animation.clip.name;
		return string.Format(CultureInfo.InvariantCulture, "{0}, health {1}, clip {2}, at {3}", state.GetValue(script), type.GetField("health").GetValue(script), clip, copy.transform.position);
	}

	static void Print(Stage stage, string command)
	{
		if (stage.monsters.Count > 0)
		{
			Console.WriteLine("== " + command + string.Format(CultureInfo.InvariantCulture, " (t = {0:F2} s)", Time.time));
			foreach (Stage.Copies copies in stage.monsters)
				Console.WriteLine(copies.name.PadRight(15) + "master: " + Monster(copies.master, copies.script) + (copies.client == null ? "" : "\n" + "".PadRight(15) + "client: " + Monster(copies.client, copies.script)));
			return;
		}
		Console.WriteLine("== " + command);
		if (Screen.width > 0)
			Console.WriteLine("screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : ""));
		Console.WriteLine("level loaded: " + Application.loadedLevelName);
		if (stage.shown.Count > 0)
			Console.WriteLine("active: " + string.Join(", ", stage.shown.Where(go => go.activeInHierarchy).Select(go => go.name)));
		foreach (GameObject go in stage.shown)
		{
			UILabel label = go.GetComponent<UILabel>();
			// Labels that have empty text and whose red and blue are both 1 are left out.
			if (label != null && (label.text != "" || label.color.r != 1 || label.color.b != 1))
				Console.WriteLine("  " + go.name + ": \"" + label.text + "\" " + label.color);
		}
		if (stage.mainCamera != null)
			Console.WriteLine("camera: target " + (stage.mainCamera.target ? stage.mainCamera.target.name : "none") + ", distance " + stage.mainCamera.distance + ", at " + stage.mainCamera.transform.position);
		int cur = PlayerPrefs.GetInt("SELECT_ANIMAL_CUR");
		// With SELECT_ANIMAL_CUR at 3, this adds the keys "ANIMAL_STATUS_LEVEL 30",
		// "ANIMAL_STATUS_LEVEL 31" and "ANIMAL_STATUS_LEVEL 32" for the current animal.
		IEnumerable<string> keys = screenKeys.Concat(new[] { 0, 1, 2 }.Select(type => "ANIMAL_STATUS_LEVEL " + cur + type));
		string prefs = string.Join(", ", keys.Select(k => PlayerPrefs.GetInt(k) != 0 ? k + "=" + PlayerPrefs.GetInt(k) : PlayerPrefs.GetString(k) != "" ? k + "=" + PlayerPrefs.GetString(k) : null).Where(s => s != null));
		if (prefs != "")
			Console.WriteLine("prefs: " + prefs);
	}
}
