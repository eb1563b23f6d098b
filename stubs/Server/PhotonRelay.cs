// Stand-in for the Photon (PUN classic) master and game servers: a WebSocket room relay at /photon.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandInServer
{
	// Wire protocol (both relays): one JSON object per WebSocket text message, {"op": ..., ...}.
	// Typed values (room properties, RPC arguments, stream items, chat messages) are [tag, value] arrays that the
	// server keeps and forwards untouched: ["n"] null, ["i",int], ["l",long], ["b",bool], ["d",double], ["f",float],
	// ["s",string], ["by",byte], ["sh",short], ["v3",[x,y,z]], ["q",[x,y,z,w]].
	//
	// /photon, client -> server: hello{name} lobby name{name} create{room,visible,open,max,props,lobby[]} join{room}
	//   leave props{set} vis{v} master{actor} rpc{view,method,args,to:"others"|"master",buffered}
	//   inst{prefab,view,pos,rot} ser{view,data} ping{c} batch{list[messages]}
	// server -> client: welcome{time,players,rooms} lobby rooms{list,players,rooms} joined{room,props,max,visible,open,
	//   players[{actor,name}],actor,master,created} createFailed/joinFailed{code,msg} left pjoin{actor,name}
	//   pleft{actor,master} pname{actor,name} props{actor,set} master{actor} rpc/inst/ser{...,actor,time} pong{c,s}
	//   batch{list[messages]} (what one client batch made for this client)
	public static class PhotonRelay
	{
		public static void Map(WebApplication app)
		{
			var relay = new RoomRelay();
			app.Lifetime.ApplicationStopping.Register(relay.Stop);
			app.Map("/photon", async (HttpContext ctx) =>
			{
				if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
				WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
				await relay.Run(new WsLink(ws));
			});
		}
	}

	// One WebSocket: a receive loop and a send queue (WebSocket sends must not overlap).
	sealed class WsLink
	{
		readonly WebSocket ws;
		readonly Channel<string> outq = Channel.CreateUnbounded<string>(new UnboundedChannelOptions { SingleReader = true });

		public WsLink(WebSocket ws) { this.ws = ws; }

		public void Send(JsonObject o) { Send(o.ToJsonString()); }
		public void Send(string json) { if (held != null) held.Add(json); else outq.Writer.TryWrite(json); }

		// While a client's batch is handled, what it makes for this link is held and goes out as one batch.
		List<string> held;
		public void Hold() { held = held ?? new List<string>(); }
		public void Release()
		{
			List<string> h = held;
			held = null;
			if (h != null && h.Count > 0) Send(h.Count == 1 ? h[0] : "{\"op\":\"batch\",\"list\":[" + string.Join(",", h) + "]}");
		}
		public void Abort() { outq.Writer.TryComplete(); try { ws.Abort(); } catch { } }

		public async Task Run(Action<JsonObject> onMessage)
		{
			Task sender = SendLoop();
			var buf = new byte[16384];
			var acc = new System.IO.MemoryStream();
			try
			{
				while (ws.State == WebSocketState.Open)
				{
					WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None);
					if (r.MessageType == WebSocketMessageType.Close) break;
					acc.Write(buf, 0, r.Count);
					if (!r.EndOfMessage) continue;
					string text = Encoding.UTF8.GetString(acc.GetBuffer(), 0, (int)acc.Length);
					acc.SetLength(0);
					JsonObject msg;
					try { msg = JsonNode.Parse(text) as JsonObject; } catch { continue; }
					if (msg != null) onMessage(msg);
				}
			}
			catch (WebSocketException) { }
			catch (OperationCanceledException) { }
			outq.Writer.TryComplete();
			try { if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived) await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch { }
			try { await sender; } catch { }
		}

		async Task SendLoop()
		{
			await foreach (string s in outq.Reader.ReadAllAsync())
			{
				try { await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(s)), WebSocketMessageType.Text, true, CancellationToken.None); }
				catch { outq.Writer.TryComplete(); break; }
			}
		}
	}

	sealed class RoomRelay
	{
		sealed class Peer
		{
			public WsLink link;
			public string name = "";
			public bool hello, inLobby;
			public Room room;
			public int actor;
		}

		sealed class Room
		{
			public string name;
			public bool visible, open;
			public int max;
			public readonly Dictionary<string, JsonNode> props = new Dictionary<string, JsonNode>();
			public readonly HashSet<string> lobbyKeys = new HashSet<string>();
			public readonly List<Peer> players = new List<Peer>();
			public readonly List<(int actor, string json)> buffer = new List<(int, string)>();
			public int master, nextActor = 1;
		}

		readonly object gate = new object();
		readonly Stopwatch clock = Stopwatch.StartNew();
		readonly List<Peer> peers = new List<Peer>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		readonly Timer lobbyTimer;
		bool lobbyDirty;

		public RoomRelay() { lobbyTimer = new Timer(_ => PushLobby(), null, 300, 300); }
		public void Stop() { lobbyTimer.Dispose(); }

		/// <summary>
		/// Times sent to clients are seconds since this relay started, as a double, where Photon's
		/// server timestamp is an int count of milliseconds.
		/// </summary>
		double Now { get { return clock.Elapsed.TotalSeconds; } }

		public async Task Run(WsLink link)
		{
			var p = new Peer { link = link };
			lock (gate) peers.Add(p);
			await link.Run(m => { lock (gate) Handle(p, m); });
			lock (gate)
			{
				if (p.room != null) RemoveFromRoom(p);
				peers.Remove(p);
				lobbyDirty = true;
			}
		}

		static JsonObject Msg(string op) { return new JsonObject { ["op"] = op }; }
		static string Str(JsonObject m, string k) { return m[k] != null ? (string)m[k] : null; }
		static int Int(JsonObject m, string k) { return m[k] != null ? (int)m[k] : 0; }
		static bool Bool(JsonObject m, string k, bool def) { return m[k] != null ? (bool)m[k] : def; }
		static bool IsNull(JsonNode v) { return v is JsonArray a && a.Count > 0 && (string)a[0] == "n"; }

		void Handle(Peer p, JsonObject m)
		{
			string op = Str(m, "op");
			switch (op)
			{
				// Hello takes no app id, version or authentication, so every client is welcomed,
				// unlike Photon, which rejects an unknown app id.
				case "hello":
					p.hello = true;
					p.name = Str(m, "name") ?? "";
					p.link.Send(new JsonObject { ["op"] = "welcome", ["time"] = Now, ["players"] = PlayerCount(), ["rooms"] = rooms.Count });
					lobbyDirty = true;
					break;
				case "batch":
					List<WsLink> links = peers.Select(x => x.link).ToList();
					foreach (WsLink l in links) l.Hold();
					foreach (JsonNode n in (JsonArray)m["list"]) if (n is JsonObject sub) Handle(p, sub);
					foreach (WsLink l in links) l.Release();
					break;
				case "ping":
					p.link.Send(new JsonObject { ["op"] = "pong", ["c"] = m["c"]?.DeepClone(), ["s"] = Now });
					break;
				case "name":
					p.name = Str(m, "name") ?? "";
					if (p.room != null) ToOthers(p, new JsonObject { ["op"] = "pname", ["actor"] = p.actor, ["name"] = p.name }.ToJsonString());
					break;
				case "lobby":
					if (p.room != null) break;
					p.inLobby = true;
					p.link.Send(Msg("lobby"));
					p.link.Send(LobbyList());
					break;
				case "create": Create(p, m); break;
				case "join": Join(p, m); break;
				case "leave":
					if (p.room != null) RemoveFromRoom(p);
					p.link.Send(Msg("left"));
					lobbyDirty = true;
					break;
				case "props":
					if (p.room != null && m["set"] is JsonObject set)
					{
						foreach (var kv in set)
						{
							if (kv.Value == null || IsNull(kv.Value)) p.room.props.Remove(kv.Key);
							else p.room.props[kv.Key] = kv.Value.DeepClone();
							if (p.room.lobbyKeys.Contains(kv.Key)) lobbyDirty = true;
						}
						ToOthers(p, new JsonObject { ["op"] = "props", ["actor"] = p.actor, ["set"] = set.DeepClone() }.ToJsonString());
					}
					break;
				// Only visibility can be changed once the room exists; Photon also lets the open
				// flag and the maximum player count change.
				case "vis":
					if (p.room != null) { p.room.visible = Bool(m, "v", true); lobbyDirty = true; }
					break;
				case "master":
					if (p.room != null && p.room.master == p.actor && p.room.players.Any(x => x.actor == Int(m, "actor")))
					{
						p.room.master = Int(m, "actor");
						ToOthers(p, new JsonObject { ["op"] = "master", ["actor"] = p.room.master }.ToJsonString());
					}
					break;
				case "rpc":
				case "inst":
				case "ser":
					if (p.room == null) break;
					m["actor"] = p.actor;
					m["time"] = Now;
					string json = m.ToJsonString();
					if (op == "rpc" && Str(m, "to") == "master")
					{
						Peer master = p.room.players.FirstOrDefault(x => x.actor == p.room.master);
						if (master != null) master.link.Send(json);
					}
					else ToOthers(p, json);
					if (op == "inst" || (op == "rpc" && Bool(m, "buffered", false))) p.room.buffer.Add((p.actor, json));
					break;
			}
		}

		void Create(Peer p, JsonObject m)
		{
			string name = Str(m, "room");
			if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
			if (p.room != null) { p.link.Send(Fail("createFailed", 32766, "Already in a room.")); return; }
			if (rooms.ContainsKey(name)) { p.link.Send(Fail("createFailed", 32766, "A game with the specified id already exist.")); return; }
			var r = new Room { name = name, visible = Bool(m, "visible", true), open = Bool(m, "open", true), max = Int(m, "max") };
			if (m["props"] is JsonObject props)
				foreach (var kv in props) if (kv.Value != null && !IsNull(kv.Value)) r.props[kv.Key] = kv.Value.DeepClone();
			if (m["lobby"] is JsonArray keys) foreach (JsonNode k in keys) r.lobbyKeys.Add((string)k);
			rooms[name] = r;
			Enter(p, r, true);
		}

		void Join(Peer p, JsonObject m)
		{
			string name = Str(m, "room") ?? "";
			if (p.room != null) { p.link.Send(Fail("joinFailed", 32766, "Already in a room.")); return; }
			if (!rooms.TryGetValue(name, out Room r)) { p.link.Send(Fail("joinFailed", 32758, "Game does not exist")); return; }
			if (!r.open) { p.link.Send(Fail("joinFailed", 32764, "Game closed")); return; }
			if (r.max > 0 && r.players.Count >= r.max) { p.link.Send(Fail("joinFailed", 32765, "Game full")); return; }
			Enter(p, r, false);
		}

		static JsonObject Fail(string op, int code, string msg) { return new JsonObject { ["op"] = op, ["code"] = code, ["msg"] = msg }; }

		void Enter(Peer p, Room r, bool created)
		{
			p.inLobby = false;
			p.room = r;
			p.actor = r.nextActor++;
			r.players.Add(p);
			if (r.players.Count == 1) r.master = p.actor;
			var props = new JsonObject();
			foreach (var kv in r.props) props[kv.Key] = kv.Value.DeepClone();
			var players = new JsonArray();
			foreach (Peer x in r.players) players.Add(new JsonObject { ["actor"] = x.actor, ["name"] = x.name });
			p.link.Send(new JsonObject
			{
				["op"] = "joined", ["room"] = r.name, ["props"] = props, ["max"] = r.max, ["visible"] = r.visible, ["open"] = r.open,
				["players"] = players, ["actor"] = p.actor, ["master"] = r.master, ["created"] = created,
			});
			foreach (var b in r.buffer) p.link.Send(b.json);
			ToOthers(p, new JsonObject { ["op"] = "pjoin", ["actor"] = p.actor, ["name"] = p.name }.ToJsonString());
			lobbyDirty = true;
		}

		// The player leaves its room: its buffered events go, the lowest actor number becomes master if it was master,
		// and an empty room is closed.
		void RemoveFromRoom(Peer p)
		{
			Room r = p.room;
			p.room = null;
			r.players.Remove(p);
			r.buffer.RemoveAll(b => b.actor == p.actor);
			if (r.players.Count == 0) { rooms.Remove(r.name); lobbyDirty = true; return; }
			if (r.master == p.actor) r.master = r.players.Min(x => x.actor);
			string json = new JsonObject { ["op"] = "pleft", ["actor"] = p.actor, ["master"] = r.master }.ToJsonString();
			foreach (Peer x in r.players) x.link.Send(json);
			lobbyDirty = true;
		}

		static void ToOthers(Peer p, string json)
		{
			foreach (Peer x in p.room.players) if (x != p) x.link.Send(json);
		}

		int PlayerCount() { return peers.Count(x => x.hello); }

		JsonObject LobbyList()
		{
			var list = new JsonArray();
			foreach (Room r in rooms.Values)
			{
				if (!r.visible) continue;
				var props = new JsonObject();
				foreach (var kv in r.props) if (r.lobbyKeys.Contains(kv.Key)) props[kv.Key] = kv.Value.DeepClone();
				list.Add(new JsonObject { ["name"] = r.name, ["props"] = props, ["max"] = r.max, ["count"] = r.players.Count, ["open"] = r.open });
			}
			return new JsonObject { ["op"] = "rooms", ["list"] = list, ["players"] = PlayerCount(), ["rooms"] = rooms.Count };
		}

		// Lobby room list updates are sent to the peers in the lobby at most every 0.3 s, when something changed.
		void PushLobby()
		{
			lock (gate)
			{
				if (!lobbyDirty) return;
				lobbyDirty = false;
				string json = null;
				foreach (Peer p in peers)
				{
					if (!p.inLobby) continue;
					json = json ?? LobbyList().ToJsonString();
					p.link.Send(json);
				}
			}
		}
	}
}
