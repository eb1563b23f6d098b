// Stands in for PUN classic's PhotonNetwork (and its NetworkingPeer/PhotonHandler): talks to the stand-in server's
// /photon room relay; every callback and incoming event runs on the frame loop (Player.Post), never on a socket thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using PhotonStandIn;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	sealed class Conn
	{
		public readonly RelaySocket socket = new RelaySocket();
		public bool welcomed;
		public volatile bool inRoom;
		public Timer timer;
		public int ticks, tickQueued;
		public double bestRtt = double.MaxValue;

		// What the frame thread sends in one frame goes out together at its end and reaches the others together (as
		// PUN sends one package and dispatches all that came): a remote Instantiate comes with the properties its
		// Awake set.
		List<JsonObject> outbox;
		public void Send(JsonObject m)
		{
			if (!UnityEngine.Player.OnFrameThread) { socket.Send(m); return; }
			if (outbox == null) { outbox = new List<JsonObject>(); UnityEngine.Player.EndOfFrame(Flush); }
			outbox.Add(m);
		}
		void Flush()
		{
			List<JsonObject> list = outbox;
			outbox = null;
			if (list != null) socket.Send(list.Count == 1 ? list[0] : new JsonObject { ["op"] = "batch", ["list"] = new JsonArray(list.ToArray()) });
		}
		public void Stop() { if (timer != null) timer.Dispose(); Flush(); socket.Close(); }
	}

	sealed class Pending
	{
		public int id, owner;
		public HashSet<PhotonView> before;
		public bool claimed;
	}

	const double SerializeInterval = 0.1;

	// Frame-thread state.
	static Conn conn;
	// Before the first connect the state is Disconnected (Manager.uc connects from there); a connect then goes
	// through PeerCreated.
	static PeerState state = PeerState.Disconnected;
	static string playerNameField = "";
	static Room roomField;
	static bool inLobby;
	static readonly PhotonPlayer localPlayer = new PhotonPlayer(-1, "", true);
	static readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
	static int masterActor;
	static RoomInfo[] roomList = new RoomInfo[0];
	static int playersOnline, roomsOnline;
	static bool queueRunning = true;
	static readonly List<Action> held = new List<Action>();
	static readonly Dictionary<int, PhotonView> instantiated = new Dictionary<int, PhotonView>();
	static int lastViewNumber;
	static Pending pending;
	static readonly Dictionary<string, MethodInfo> rpcMethods = new Dictionary<string, MethodInfo>();
	static readonly Dictionary<Type, MethodInfo> serializeMethods = new Dictionary<Type, MethodInfo>();

	// Clock (any thread).
	static readonly Stopwatch watch = Stopwatch.StartNew();
	static readonly object timeLock = new object();
	static double timeOffset;
	static bool timeKnown;

	// ---- settings ----

	public static bool autoJoinLobby = true;
	// src/ only sets it to false; there is no PhotonNetwork.LoadLevel here, so it changes nothing.
	public static bool automaticallySyncScene;

	// While false, incoming events (and the sending of OnPhotonSerializeView updates) wait, as in PUN: set it false
	// before loading a room scene and true once the scene is there, so the room's objects are made in that scene.
	public static bool isMessageQueueRunning
	{
		get { return queueRunning; }
		set
		{
			queueRunning = value;
			while (queueRunning && held.Count > 0)
			{
				Action a = held[0];
				held.RemoveAt(0);
				Safe(a);
			}
		}
	}

	// ---- state ----

	public static PeerState connectionStateDetailed { get { return state; } }

	public static ConnectionState connectionState
	{
		get
		{
			switch (state)
			{
				case PeerState.PeerCreated:
				case PeerState.Disconnected: return ConnectionState.Disconnected;
				case PeerState.ConnectingToNameServer:
				case PeerState.ConnectingToMasterserver: return ConnectionState.Connecting;
				case PeerState.Disconnecting:
				case PeerState.DisconnectingFromGameserver:
				case PeerState.DisconnectingFromMasterserver:
				case PeerState.DisconnectingFromNameServer: return ConnectionState.Disconnecting;
				default: return ConnectionState.Connected;
			}
		}
	}

	public static bool connected { get { return conn != null && conn.welcomed; } }

	public static string playerName
	{
		get { return playerNameField; }
		set
		{
			playerNameField = value ?? "";
			localPlayer.name = playerNameField;
			if (connected) conn.Send(new JsonObject { ["op"] = "name", ["name"] = playerNameField });
		}
	}

	public static PhotonPlayer player { get { return localPlayer; } }
	public static Room room { get { return roomField; } }
	public static PhotonPlayer masterClient { get { return roomField == null ? null : Player(masterActor); } }
	public static bool isMasterClient { get { return roomField != null && localPlayer.ID == masterActor; } }
	/// <summary>
	/// Sorted by ID here, whereas PUN's playerList is an unsorted copy of its player table's
	/// values.
	/// </summary>
	public static PhotonPlayer[] playerList { get { return players.Values.OrderBy(p => p.ID).ToArray(); } }
	public static int countOfPlayers { get { return playersOnline; } }
	public static int countOfRooms { get { return roomsOnline; } }
	public static RoomInfo[] GetRoomList() { return roomList.ToArray(); }

	// The relay's clock in seconds, the same on every player.
	public static double time
	{
		get { lock (timeLock) return timeKnown ? watch.Elapsed.TotalSeconds + timeOffset : 0d; }
	}

	internal static PhotonPlayer Player(int actor)
	{
		PhotonPlayer p;
		return players.TryGetValue(actor, out p) ? p : null;
	}

	// ---- connect / disconnect ----

	// Connects to the stand-in server (GAME_SERVER) through PeerCreated, ConnectingToNameServer,
	// ConnectingToMasterserver and ConnectedToMaster, then (autoJoinLobby) JoinedLobby.
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != PeerState.PeerCreated && state != PeerState.Disconnected)
		{
			Debug.LogError("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		var c = new Conn();
		conn = c;
		state = PeerState.PeerCreated;
		Task.Run(async () =>
		{
			// Each step up to ConnectingToMasterserver is a fixed 150 ms wait here, and one socket
			// to the relay stands for the name, master and game servers; in PUN these states
			// follow answers from those servers.
			await Task.Delay(150);
			Post(c, () => state = PeerState.ConnectingToNameServer);
			await Task.Delay(150);
			Post(c, () => state = PeerState.ConnectingToMasterserver);
			await Task.Delay(150);
			try
			{
				await c.socket.Open("/photon", m => Receive(c, m), e => Post(c, () => Lost(c)));
			}
			catch (Exception)
			{
				Post(c, () => ConnectFailed(c));
				return;
			}
			c.Send(new JsonObject { ["op"] = "hello", ["name"] = playerNameField, ["version"] = gameVersion });
			Ping(c);
			c.timer = new Timer(_ => Tick(c), null, 100, 100);
		});
		return true;
	}

	public static void Disconnect()
	{
		Conn c = conn;
		if (c == null) return;
		bool wasInRoom = Drop(c);
		UnityEngine.Player.Post(() =>
		{
			if (wasInRoom) UnityEngine.Player.Broadcast("OnLeftRoom");
			UnityEngine.Player.Broadcast("OnDisconnectedFromPhoton");
		});
	}

	// Ends the link and the room and lobby state it held; tells whether a room was left.
	static bool Drop(Conn c)
	{
		conn = null;
		c.Stop();
		bool wasInRoom = roomField != null;
		LeftRoomCleanup();
		inLobby = false;
		roomList = new RoomInfo[0];
		state = PeerState.Disconnected;
		return wasInRoom;
	}

	static void ConnectFailed(Conn c)
	{
		conn = null;
		c.Stop();
		state = PeerState.Disconnected;
		UnityEngine.Player.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
	}

	// The server went away.
	static void Lost(Conn c)
	{
		if (!c.welcomed) { ConnectFailed(c); return; }
		if (Drop(c)) UnityEngine.Player.Broadcast("OnLeftRoom");
		UnityEngine.Player.Broadcast("OnConnectionFail", DisconnectCause.DisconnectByServer);
		UnityEngine.Player.Broadcast("OnDisconnectedFromPhoton");
	}

	// The network fails (the player's `drop` command): no leave; the relay sees the link end, and this client gets the
	// lost-connection callbacks.
	internal static void LoseConnection() { if (conn != null) Lost(conn); }

	// ---- rooms ----

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!ReadyForRoom("CreateRoom")) return false;
		var props = new JsonObject();
		if (customRoomProperties != null)
			foreach (KeyValuePair<object, object> kv in customRoomProperties)
				if (kv.Key is string k) props[k] = Typed.Encode(kv.Value);
		var lobby = new JsonArray();
		if (propsToListInLobby != null) foreach (string k in propsToListInLobby) lobby.Add(k);
		state = PeerState.Joining;
		conn.Send(new JsonObject
		{
			["op"] = "create", ["room"] = roomName, ["visible"] = isVisible, ["open"] = isOpen, ["max"] = maxPlayers,
			["props"] = props, ["lobby"] = lobby,
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!ReadyForRoom("JoinRoom")) return false;
		state = PeerState.Joining;
		conn.Send(new JsonObject { ["op"] = "join", ["room"] = roomName });
		return true;
	}

	static bool ReadyForRoom(string what)
	{
		if (connected && roomField == null && (state == PeerState.JoinedLobby || state == PeerState.ConnectedToMaster)) return true;
		Debug.LogError(what + "() failed: the client is not on the master server (state " + state + ").");
		return false;
	}

	public static bool LeaveRoom()
	{
		if (roomField == null || conn == null)
		{
			Debug.LogError("PhotonNetwork.LeaveRoom() failed: not in a room.");
			return false;
		}
		state = PeerState.Leaving;
		conn.Send(new JsonObject { ["op"] = "leave" });
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!isMasterClient || masterClientPlayer == null || Player(masterClientPlayer.ID) != masterClientPlayer) return false;
		masterActor = masterClientPlayer.ID;
		conn.Send(new JsonObject { ["op"] = "master", ["actor"] = masterActor });
		UnityEngine.Player.Broadcast("OnMasterClientSwitched", masterClientPlayer);
		return true;
	}

	internal static void SendRoomVisible(bool v)
	{
		if (connected && roomField != null) conn.Send(new JsonObject { ["op"] = "vis", ["v"] = v });
	}

	internal static void SetRoomProperties(Room r, Hashtable propertiesToSet)
	{
		if (r == null || r != roomField || propertiesToSet == null) return;
		var changed = new Hashtable();
		var set = new JsonObject();
		foreach (KeyValuePair<object, object> kv in propertiesToSet.ToList())
		{
			var k = kv.Key as string;
			if (k == null) continue;
			object v = Typed.Normalize(kv.Value);
			changed[k] = v;
			set[k] = Typed.Encode(v);
			if (v == null) r.customProperties.Remove(k);
			else r.customProperties[k] = v;
		}
		if (connected) conn.Send(new JsonObject { ["op"] = "props", ["set"] = set });
		UnityEngine.Player.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed);
	}

	static void LeftRoomCleanup()
	{
		foreach (PhotonView v in instantiated.Values) if (v != null) UnityEngine.Object.Destroy(v.gameObject);
		instantiated.Clear();
		roomField = null;
		players.Clear();
		localPlayer.ID = -1;
		masterActor = 0;
		if (conn != null) conn.inRoom = false;
	}

	// ---- objects, RPCs, streams ----

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (roomField == null || !connected)
		{
			Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects in a room (" + prefabName + ").");
			return null;
		}
		int id;
		do { lastViewNumber = lastViewNumber % 999 + 1; id = localPlayer.ID * 1000 + lastViewNumber; }
		while (instantiated.TryGetValue(id, out PhotonView used) && used != null);
		// Goes out in this frame's batch with the room properties set right after it (see Conn.Send).
		conn.Send(new JsonObject { ["op"] = "inst", ["prefab"] = prefabName, ["view"] = id, ["pos"] = Typed.Encode(position), ["rot"] = Typed.Encode(rotation) });
		GameObject go = Make(prefabName, position, rotation, id, localPlayer.ID);
		if (go == null) Debug.LogError("PhotonNetwork.Instantiate(): no prefab named " + prefabName);
		return go;
	}

	// Clones the prefab; its PhotonView already has its id and owner when the clone's Awake runs (as PUN sets them
	// on the prefab before cloning).
	static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, int id, int owner)
	{
		pending = new Pending { id = id, owner = owner, before = new HashSet<PhotonView>(UnityEngine.Object.FindObjectsOfType<PhotonView>(), ReferenceEqualityComparer.Instance) };
		GameObject go;
		try { go = UnityEngine.Player.InstantiatePrefab(prefabName, position, rotation); }
		finally { pending = null; }
		if (go == null) return null;
		PhotonView v = go.GetComponent<PhotonView>();
		if (v == null) { Debug.LogError("PhotonNetwork.Instantiate(): prefab " + prefabName + " has no PhotonView"); return go; }
		v.Assign(id, owner, true);
		instantiated[id] = v;
		return go;
	}

	internal static bool ClaimPending(PhotonView v)
	{
		if (pending == null || pending.claimed || pending.before.Contains(v)) return false;
		pending.claimed = true;
		v.Assign(pending.id, pending.owner, true);
		return true;
	}

	internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
	{
		if (roomField == null || !connected)
		{
			Debug.LogError("PhotonView.RPC(\"" + method + "\") failed: not in a room.");
			return;
		}
		object[] a = args.Select(Typed.Normalize).ToArray();
		bool buffered = target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered;
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient);
		bool remote = target != PhotonTargets.MasterClient || !isMasterClient;
		if (remote)
			conn.Send(new JsonObject
			{
				["op"] = "rpc", ["view"] = view.viewID, ["method"] = method, ["args"] = Typed.EncodeAll(a),
				["to"] = target == PhotonTargets.MasterClient ? "master" : "others", ["buffered"] = buffered,
			});
		if (local) ExecuteRpc(view, method, a, localPlayer, time);
	}

	static void ExecuteRpc(PhotonView view, string method, object[] args, PhotonPlayer sender, double ts)
	{
		var info = new PhotonMessageInfo(sender, ts, view);
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo m = RpcMethod(mb.GetType(), method, args.Length);
			if (m == null) continue;
			found = true;
			object[] call = m.GetParameters().Length == args.Length ? args : args.Concat(new object[] { info }).ToArray();
			Safe(() =>
			{
				object r = m.Invoke(mb, call);
				if (r is IEnumerator e) mb.StartCoroutine(e);
			});
		}
		if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with the [RPC] attribute that takes " + args.Length + " argument(s).");
	}

	// An [RPC] method by name, taking the arguments, optionally followed by a PhotonMessageInfo.
	static MethodInfo RpcMethod(Type type, string name, int argc)
	{
		string key = type.FullName + "." + name + "/" + argc;
		MethodInfo found;
		if (rpcMethods.TryGetValue(key, out found)) return found;
		for (Type t = type; t != null && found == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || !m.GetCustomAttributes(true).Any(a => a.GetType().Name == "RPCAttribute")) continue;
				ParameterInfo[] ps = m.GetParameters();
				// Only the argument count is matched here; PUN also checks the argument types when
				// it picks the method, while here a type mismatch throws inside Invoke and Safe
				// logs it.
				if (ps.Length == argc || (ps.Length == argc + 1 && ps[argc].ParameterType == typeof(PhotonMessageInfo))) { found = m; break; }
			}
		rpcMethods[key] = found;
		return found;
	}

	static MethodInfo SerializeMethod(Type type)
	{
		MethodInfo found;
		if (serializeMethods.TryGetValue(type, out found)) return found;
		for (Type t = type; t != null && found == null; t = t.BaseType)
			found = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
				null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
		serializeMethods[type] = found;
		return found;
	}

	static PhotonView FindView(int id)
	{
		PhotonView v;
		if (instantiated.TryGetValue(id, out v) && v != null) return v;
		foreach (PhotonView s in UnityEngine.Object.FindObjectsOfType<PhotonView>()) if (s.viewID == id) return s;
		return null;
	}

	// ~10 times a second: the OnPhotonSerializeView streams of this player's views go to the others.
	static void SerializeTick()
	{
		if (roomField == null || !queueRunning || !connected) return;
		// Every view this player owns is written out through every component that has
		// OnPhotonSerializeView; PUN only serializes a view's observed component and skips views
		// whose synchronization is Off.
		foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			if (!v.isMine) continue;
			var stream = new PhotonStream(true, null);
			var info = new PhotonMessageInfo(localPlayer, time, v);
			bool any = false;
			foreach (UnityEngine.MonoBehaviour mb in v.GetComponents<UnityEngine.MonoBehaviour>())
			{
				MethodInfo m = SerializeMethod(mb.GetType());
				if (m == null) continue;
				any = true;
				Safe(() => m.Invoke(mb, new object[] { stream, info }));
			}
			if (any && stream.Count > 0)
				conn.Send(new JsonObject { ["op"] = "ser", ["view"] = v.viewID, ["data"] = Typed.EncodeAll(stream.data.ToArray()) });
		}
	}

	// ---- incoming ----

	static void Receive(Conn c, JsonObject m)
	{
		if ((string)m["op"] == "pong")
		{
			double sent = (double)m["c"], server = (double)m["s"], now = watch.Elapsed.TotalSeconds, rtt = now - sent;
			lock (timeLock)
			{
				if (rtt > c.bestRtt * 2 + 0.002) return;
				c.bestRtt = Math.Min(c.bestRtt, rtt);
				timeOffset = server + rtt / 2 - now;
				timeKnown = true;
			}
			return;
		}
		if ((string)m["op"] != "batch") { Post(c, () => Handle(c, m)); return; }
		JsonObject[] list = ((JsonArray)m["list"]).Select(n => (JsonObject)n).ToArray();
		UnityEngine.Player.Post(() =>
		{
			foreach (JsonObject x in list)
			{
				if (conn != c) return;
				if (!queueRunning) held.Add(() => { if (conn == c) Handle(c, x); });
				else Handle(c, x);
			}
		});
	}

	static void Post(Conn c, Action a)
	{
		UnityEngine.Player.Post(() =>
		{
			if (conn != c) return;
			if (!queueRunning) { held.Add(() => { if (conn == c) a(); }); return; }
			a();
		});
	}

	static void Ping(Conn c) { c.Send(new JsonObject { ["op"] = "ping", ["c"] = watch.Elapsed.TotalSeconds }); }

	static void Tick(Conn c)
	{
		if (++c.ticks % 20 == 0) Ping(c);
		if (c.inRoom && Interlocked.CompareExchange(ref c.tickQueued, 1, 0) == 0)
			UnityEngine.Player.Post(() =>
			{
				c.tickQueued = 0;
				if (conn == c) Safe(SerializeTick);
			});
	}

	static Hashtable Props(JsonNode n)
	{
		var h = new Hashtable();
		if (n is JsonObject o) foreach (var kv in o) h[kv.Key] = Typed.Decode(kv.Value);
		return h;
	}

	static void Handle(Conn c, JsonObject m)
	{
		switch ((string)m["op"])
		{
			case "welcome":
				c.welcomed = true;
				playersOnline = (int)m["players"];
				roomsOnline = (int)m["rooms"];
				state = PeerState.ConnectedToMaster;
				UnityEngine.Player.Broadcast("OnConnectedToPhoton");
				if (autoJoinLobby) Task.Delay(150).ContinueWith(_ => c.Send(new JsonObject { ["op"] = "lobby" }));
				else UnityEngine.Player.Broadcast("OnConnectedToMaster");
				break;
			case "lobby":
				inLobby = true;
				state = PeerState.JoinedLobby;
				UnityEngine.Player.Broadcast("OnJoinedLobby");
				break;
			case "rooms":
			{
				var list = new List<RoomInfo>();
				foreach (JsonNode n in (JsonArray)m["list"])
				{
					var r = new RoomInfo((string)n["name"], Props(n["props"]));
					r.maxPlayersField = (int)n["max"];
					r.playerCountField = (int)n["count"];
					r.open = (bool)n["open"];
					list.Add(r);
				}
				roomList = list.ToArray();
				playersOnline = (int)m["players"];
				roomsOnline = (int)m["rooms"];
				UnityEngine.Player.Broadcast("OnReceivedRoomListUpdate");
				break;
			}
			case "joined":
			{
				var r = new Room((string)m["room"], Props(m["props"]));
				r.maxPlayersField = (int)m["max"];
				r.open = (bool)m["open"];
				r.SetVisibleSilently((bool)m["visible"]);
				players.Clear();
				localPlayer.ID = (int)m["actor"];
				foreach (JsonNode p in (JsonArray)m["players"])
				{
					int actor = (int)p["actor"];
					players[actor] = actor == localPlayer.ID ? localPlayer : new PhotonPlayer(actor, (string)p["name"], false);
				}
				r.playerCountField = players.Count;
				masterActor = (int)m["master"];
				roomField = r;
				inLobby = false;
				roomList = new RoomInfo[0];
				lastViewNumber = 0;
				c.inRoom = true;
				state = PeerState.Joined;
				UnityEngine.Player.Broadcast("OnPhotonCustomRoomPropertiesChanged", Props(m["props"])); // the room's properties read out, as PUN does
				if ((bool)m["created"]) UnityEngine.Player.Broadcast("OnCreatedRoom");
				UnityEngine.Player.Broadcast("OnJoinedRoom");
				break;
			}
			case "createFailed":
			case "joinFailed":
				state = inLobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster;
				Debug.Log((string)m["op"] + ": " + (int)m["code"] + " " + (string)m["msg"]);
				UnityEngine.Player.Broadcast((string)m["op"] == "createFailed" ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed");
				break;
			case "left":
				LeftRoomCleanup();
				// Leaving goes straight back to ConnectedToMaster on the same link; PUN classic
				// first leaves the game server and reconnects to the master server
				// (ConnectingToMasterserver) before it reaches ConnectedToMaster.
				state = PeerState.ConnectedToMaster;
				UnityEngine.Player.Broadcast("OnLeftRoom");
				if (autoJoinLobby && conn == c) c.Send(new JsonObject { ["op"] = "lobby" });
				break;
			case "pjoin":
			{
				if (roomField == null) break;
				var p = new PhotonPlayer((int)m["actor"], (string)m["name"], false);
				players[p.ID] = p;
				roomField.playerCountField = players.Count;
				UnityEngine.Player.Broadcast("OnPhotonPlayerConnected", p);
				break;
			}
			case "pleft":
			{
				if (roomField == null) break;
				int actor = (int)m["actor"], master = (int)m["master"];
				PhotonPlayer p = Player(actor);
				if (master != masterActor)
				{
					masterActor = master;
					UnityEngine.Player.Broadcast("OnMasterClientSwitched", masterClient);
				}
				foreach (var kv in instantiated.ToList())
					if (kv.Value == null || kv.Value.ownerId == actor)
					{
						if (kv.Value != null) UnityEngine.Object.Destroy(kv.Value.gameObject);
						instantiated.Remove(kv.Key);
					}
				players.Remove(actor);
				roomField.playerCountField = players.Count;
				if (p != null) UnityEngine.Player.Broadcast("OnPhotonPlayerDisconnected", p);
				break;
			}
			case "pname":
			{
				PhotonPlayer p = Player((int)m["actor"]);
				if (p != null) p.name = (string)m["name"];
				break;
			}
			case "props":
			{
				if (roomField == null) break;
				Hashtable changed = Props(m["set"]);
				foreach (KeyValuePair<object, object> kv in changed)
				{
					if (kv.Value == null) roomField.customProperties.Remove(kv.Key);
					else roomField.customProperties[kv.Key] = kv.Value;
				}
				UnityEngine.Player.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed);
				break;
			}
			case "master":
				if (roomField == null) break;
				masterActor = (int)m["actor"];
				UnityEngine.Player.Broadcast("OnMasterClientSwitched", masterClient);
				break;
			case "rpc":
			{
				if (roomField == null) break;
				int id = (int)m["view"];
				PhotonView v = FindView(id);
				if (v == null) { Debug.LogError("Received RPC \"" + (string)m["method"] + "\" for view ID " + id + " but this PhotonView does not exist."); break; }
				ExecuteRpc(v, (string)m["method"], Typed.DecodeAll(m["args"]), Sender(m), (double)m["time"]);
				break;
			}
			case "inst":
			{
				if (roomField == null) break;
				int id = (int)m["view"];
				PhotonView old;
				if (instantiated.TryGetValue(id, out old) && old != null) break;
				GameObject go = Make((string)m["prefab"], (Vector3)Typed.Decode(m["pos"]), (Quaternion)Typed.Decode(m["rot"]), id, (int)m["actor"]);
				if (go == null) Debug.LogError("PhotonNetwork: no prefab named " + (string)m["prefab"] + " to instantiate");
				break;
			}
			case "ser":
			{
				if (roomField == null) break;
				PhotonView v = FindView((int)m["view"]);
				if (v == null || v.isMine) break;
				var stream = new PhotonStream(false, Typed.DecodeAll(m["data"]).ToList());
				var info = new PhotonMessageInfo(Sender(m), (double)m["time"], v);
				foreach (UnityEngine.MonoBehaviour mb in v.GetComponents<UnityEngine.MonoBehaviour>())
				{
					MethodInfo sm = SerializeMethod(mb.GetType());
					if (sm != null) Safe(() => sm.Invoke(mb, new object[] { stream, info }));
				}
				break;
			}
		}
	}

	static PhotonPlayer Sender(JsonObject m)
	{
		int actor = (int)m["actor"];
		return Player(actor) ?? new PhotonPlayer(actor, "", false);
	}

	static void Safe(Action a)
	{
		try { a(); }
		catch (Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
		}
	}
}
