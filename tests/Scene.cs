using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds a test's objects inactive, as a host does, and removes them after the test.
public abstract class Scene : IDisposable
{
	readonly List<GameObject> made = new List<GameObject>();

	protected Scene()
	{
		PlayerPrefs.DeleteAll();
		Player_Info.users_info.Clear();
		PhotonNetwork.isMasterClient = true;
		UnityEngine.Random.seed = 1;
	}

	protected GameObject Make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent.transform;
		made.Add(go);
		return go;
	}

	protected static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Time.RunFrame(1 / 60f);
	}

	public void Dispose()
	{
		foreach (GameObject go in made)
			UnityEngine.Object.Destroy(go);
	}
}
