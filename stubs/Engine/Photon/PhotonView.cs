// Stands in for PUN classic's PhotonView, Photon.MonoBehaviour, the [RPC] attribute, PhotonMessageInfo and PhotonStream.
using System;
using System.Collections.Generic;
using UnityEngine;

// Marks a method that PhotonView.RPC may call by name (Unity 4's [RPC], used by PUN classic).
[AttributeUsage(AttributeTargets.Method)]
public sealed class RPCAttribute : Attribute { }

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PhotonMessageInfo
{
	internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; this.timestamp = timestamp; photonView = view; }

	public PhotonPlayer sender;
	public PhotonView photonView;
	public double timestamp { get; private set; }
}

public class PhotonStream
{
	readonly bool write;
	internal readonly List<object> data;
	int next;

	internal PhotonStream(bool write, List<object> data) { this.write = write; this.data = data ?? new List<object>(); }

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
	public int Count { get { return data.Count; } }

	public void SendNext(object obj)
	{
		if (!write) { Debug.LogError("PhotonStream.SendNext() on a reading stream"); return; }
		data.Add(PhotonStandIn.Typed.Normalize(obj));
	}

	public object ReceiveNext()
	{
		if (write) { Debug.LogError("PhotonStream.ReceiveNext() on a writing stream"); return null; }
		return next < data.Count ? data[next++] : null;
	}
}

// A networked object. Views made by PhotonNetwork.Instantiate get viewID actorNr*1000+n and that player as owner;
// views that are part of a scene are owned by the room (isMine on the master client) and, unless the scene table
// sets viewID, get a stable id from their object's path in the scene, the same on every player.
public class PhotonView : UnityEngine.MonoBehaviour
{
	int id;
	int ownerActor;
	bool assigned;
	internal bool instantiated;

	internal void Assign(int viewID, int owner, bool byInstantiate)
	{
		id = viewID;
		ownerActor = owner;
		instantiated = byInstantiate;
		assigned = true;
	}

	// A view first used while PhotonNetwork.Instantiate clones it takes that instantiation's id (even when the prefab's
	// view was given a scene id before); any other view without an id is a scene view.
	void Ensure()
	{
		if (PhotonNetwork.ClaimPending(this)) return;
		if (!assigned) Assign(SceneID(), 0, false);
	}

	int SceneID()
	{
		string path = "";
		for (Transform t = transform; t != null; t = t.parent) path = "/" + t.gameObject.name + path;
		uint h = 2166136261;
		foreach (char c in path) { h ^= c; h *= 16777619; }
		return -(int)(1 + h % 1000000000u);
	}

	public int viewID
	{
		get { Ensure(); return id; }
		set { Assign(value, value >= 1000 ? value / 1000 : 0, instantiated); }
	}

	internal int ownerId { get { Ensure(); return ownerActor; } }

	public PhotonPlayer owner
	{
		get { Ensure(); return ownerActor == 0 ? PhotonNetwork.masterClient : PhotonNetwork.Player(ownerActor); }
	}

	public bool isMine
	{
		get { Ensure(); return ownerActor == 0 ? PhotonNetwork.isMasterClient : PhotonNetwork.player != null && PhotonNetwork.player.ID == ownerActor; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
	}
}
