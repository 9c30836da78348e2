// Stand-in for the Unity engine's services (PlayerPrefs in memory, Screen, Application, Camera,
// Resources, Debug, Physics, LayerMask) and the engine's enums: no renderer, no physics world, no
// scenes or art; only the members that the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SystemLanguage { English, Korean, German, French, Turkish, Spanish, Russian }

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	// The host sets the device's width and height.
	public static class Screen
	{
		public static int width, height;
		public static bool fullScreen;

		public static void SetResolution(int newWidth, int newHeight, bool full)
		{
			width = newWidth;
			height = newHeight;
			fullScreen = full;
		}
	}

	// Scenes are engine data and are not shipped: loading one records and logs its name.
	public static class Application
	{
		public static string loadedLevelName = "";

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Debug.Log("LoadLevel: " + name);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		public static Camera mainCamera { get { return main; } }
	}

	// Models are art that isn't shipped: a blank placeholder of that name, outside the scene.
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance) { return new GameObject(path, false); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	// No physics world: layer pairs are only kept, and a ray finds nothing.
	public static class Physics
	{
		static readonly HashSet<string> ignored = new HashSet<string>();

		static string Pair(int a, int b) { return Math.Min(a, b) + "," + Math.Max(a, b); }

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore)
				ignored.Add(Pair(layer1, layer2));
			else
				ignored.Remove(Pair(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Pair(layer1, layer2)); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return false; }
	}

	public struct LayerMask
	{
		static readonly string[] layers = { "Player", "Player_1", "Player_2", "Player_3", "Ragdoll_No_Eat" };

		public int value;

		// The game's own layers, numbered from 8; other names give -1.
		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(layers, layerName);
			return i < 0 ? -1 : 8 + i;
		}
	}
}
