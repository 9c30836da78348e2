using System;
using UnityEngine;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene through the example's Stage, as the example host does, and removes
// it after the test.
public abstract class Scene : IDisposable
{
	protected readonly Stage stage = new Stage();

	protected Scene()
	{
		PlayerPrefs.DeleteAll();
		Player_Info.users_info.Clear();
		PhotonNetwork.isMasterClient = true;
		UnityEngine.Random.seed = 1;
	}

	protected static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Time.RunFrame(1 / 60f);
	}

	// Counts the blood effects spawned since the last count, and removes them.
	protected static int CountBlood()
	{
		int count = 0;
		for (GameObject blood; (blood = GameObject.FindWithTag("Blood")) != null; count++)
			UnityEngine.Object.Destroy(blood);
		return count;
	}

	public void Dispose()
	{
		stage.Clear();
		CountBlood();
	}
}
