// Stand-in for the Photon networking plug-in. Its server is not rebuilt: the host says whether
// this peer is the room's master and hands a master view's stream to a client view itself.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	// Set by the host: whether this peer is the room's master.
	public static bool isMasterClient;

	public static void Destroy(GameObject targetGo) { Object.Destroy(targetGo); }
}

public class PhotonStream
{
	readonly List<object> values;
	int next;
	public readonly bool isWriting;

	// A writing stream collects SendNext values in order; a reading stream made from the same list
	// gives them back in that order.
	public PhotonStream(bool write, List<object> values)
	{
		isWriting = write;
		this.values = values;
	}

	public void SendNext(object obj) { values.Add(obj); }
	public object ReceiveNext() { return values[next++]; }
}

public class PhotonMessageInfo { }

public class PhotonView : MonoBehaviour
{
	public Component observed;

	// Called by the host: runs the observed behaviour's OnPhotonSerializeView with the stream.
	public void Serialize(PhotonStream stream)
	{
		MethodInfo m = observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		m.Invoke(observed, new object[] { stream, new PhotonMessageInfo() });
	}
}
