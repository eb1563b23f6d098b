/*
 * Drives the room relay and the chat relay over raw WebSockets with JSON messages keyed by "op",
 * and checks what each peer receives. RelayPeer connects when it is built and starts a background
 * thread that parses each complete text message into an inbox. Expect takes the first queued
 * message with the wanted op and waits on the inbox monitor until a deadline, so messages of other
 * ops stay queued for later calls. Room and user names get a random suffix, so tests sharing the
 * server fixture never meet each other's rooms or users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

// The Photon room relay and the Photon Chat relay, driven by bare relay peers that speak the wire protocol
// (stubs/Server/PhotonRelay.cs) the way the PUN and Chat stand-in clients do.
[Collection("server")]
public class PhotonRelayTests
{
	readonly ServerFixture server;
	public PhotonRelayTests(ServerFixture server) { this.server = server; }

	/// <summary>
	/// Appends the first 8 hex digits of a new Guid, so "r" becomes "r" plus 8 characters and each
	/// call gives a fresh name on the shared server.
	/// </summary>
	static string Unique(string s) { return s + Guid.NewGuid().ToString("N").Substring(0, 8); }

	[Fact]
	public void RoomsListJoinFailPropertiesRpcMasterAndBufferedInstantiate()
	{
		string room = Unique("r");
		using var a = new RelayPeer(server, "/photon");
		using var b = new RelayPeer(server, "/photon");
		using var c = new RelayPeer(server, "/photon");
		a.Send(new JsonObject { ["op"] = "hello", ["name"] = "alice" });
		Assert.True((double)a.Expect("welcome")["time"] >= 0);
		// The room holds 2 players, and its lobby list names only roomState, so roomSecret stays
		// out of lobby listings but reaches members (checked below). Property values travel as
		// [type, value] pairs.
		a.Send(new JsonObject { ["op"] = "create", ["room"] = room, ["visible"] = true, ["open"] = true, ["max"] = 2,
			["props"] = new JsonObject { ["roomState"] = new JsonArray("i", 0), ["roomSecret"] = new JsonArray("s", "pw") },
			["lobby"] = new JsonArray("roomState") });
		JsonObject joined = a.Expect("joined");
		Assert.Equal(1, (int)joined["actor"]);
		Assert.Equal(1, (int)joined["master"]);
		Assert.True((bool)joined["created"]);

		// The lobby sees the room with its lobby-listed properties only.
		b.Send(new JsonObject { ["op"] = "hello", ["name"] = "bob" });
		b.Expect("welcome");
		b.Send(new JsonObject { ["op"] = "lobby" });
		b.Expect("lobby");
		// Single throws unless the room appears exactly once; rooms from other tests may be listed
		// too, hence the filter by name.
		JsonNode listed = b.Expect("rooms")["list"].AsArray().Single(r => (string)r["name"] == room);
		Assert.Equal(1, (int)listed["count"]);
		Assert.Equal(2, (int)listed["max"]);
		Assert.Equal("[\"i\",0]", listed["props"]["roomState"].ToJsonString());
		Assert.Null(listed["props"]["roomSecret"]);

		b.Send(new JsonObject { ["op"] = "join", ["room"] = Unique("none") });
		// Joining a name nobody created gives this code.
		Assert.Equal(32758, (int)b.Expect("joinFailed")["code"]);
		b.Send(new JsonObject { ["op"] = "create", ["room"] = room, ["max"] = 2 });
		// Creating under a name already in use gives a different code.
		Assert.Equal(32766, (int)b.Expect("createFailed")["code"]);
		b.Send(new JsonObject { ["op"] = "join", ["room"] = room });
		joined = b.Expect("joined");
		Assert.Equal(2, (int)joined["actor"]);
		Assert.Equal("[\"s\",\"pw\"]", joined["props"]["roomSecret"].ToJsonString());
		JsonObject pjoin = a.Expect("pjoin");
		Assert.Equal("bob", (string)pjoin["name"]);

		c.Send(new JsonObject { ["op"] = "hello", ["name"] = "carol" });
		c.Expect("welcome");
		c.Send(new JsonObject { ["op"] = "join", ["room"] = room });
		// The room's max of 2 is reached, so c is refused with a third code.
		Assert.Equal(32765, (int)c.Expect("joinFailed")["code"]);

		// Properties and RPCs go to the others, with their typed values.
		a.Send(new JsonObject { ["op"] = "props", ["set"] = new JsonObject { ["startTime"] = new JsonArray("d", 12.5) } });
		JsonObject props = b.Expect("props");
		Assert.Equal(1, (int)props["actor"]);
		Assert.Equal("[\"d\",12.5]", props["set"]["startTime"].ToJsonString());
		// The args are typed pairs, so rpc["args"][0][1] below is the value of the first pair.
		b.Send(new JsonObject { ["op"] = "rpc", ["view"] = -5, ["method"] = "Send_All_Wait", ["args"] = new JsonArray(new JsonArray("s", "hi")), ["to"] = "others" });
		JsonObject rpc = a.Expect("rpc");
		Assert.Equal(2, (int)rpc["actor"]);
		Assert.Equal("Send_All_Wait", (string)rpc["method"]);
		Assert.Equal("hi", (string)rpc["args"][0][1]);

		// A's object is buffered for later joiners; B leaves, C joins and gets it.
		a.Send(new JsonObject { ["op"] = "inst", ["prefab"] = "player", ["view"] = 1001, ["pos"] = new JsonArray("v3", new JsonArray(1, 2, 3)), ["rot"] = new JsonArray("q", new JsonArray(0, 0, 0, 1)) });
		// b, already in the room, gets the instantiation live; later joiners get it from the
		// buffer.
		Assert.Equal(1001, (int)b.Expect("inst")["view"]);
		b.Send(new JsonObject { ["op"] = "leave" });
		b.Expect("left");
		JsonObject pleft = a.Expect("pleft");
		Assert.Equal(2, (int)pleft["actor"]);
		Assert.Equal(1, (int)pleft["master"]);
		c.Send(new JsonObject { ["op"] = "join", ["room"] = room });
		// b's number 2 is not handed out again: c becomes actor 3.
		Assert.Equal(3, (int)c.Expect("joined")["actor"]);
		Assert.Equal(1, (int)c.Expect("inst")["actor"]);

		// The master leaves: the lowest remaining actor becomes master.
		a.Send(new JsonObject { ["op"] = "leave" });
		pleft = c.Expect("pleft");
		Assert.Equal(1, (int)pleft["actor"]);
		// c, actor 3, is the only one left and is named master.
		Assert.Equal(3, (int)pleft["master"]);
	}

	[Fact]
	public void ChatChannelsPrivateMessagesAndFriendsStatus()
	{
		string alice = Unique("alice"), bob = Unique("bob"), channel = Unique("all");
		using var a = new RelayPeer(server, "/chat");
		// b is disposed at the end of this block, and closing its socket is what produces the
		// offline status a receives after it.
		using (var b = new RelayPeer(server, "/chat"))
		{
			a.Send(new JsonObject { ["op"] = "hello", ["user"] = alice });
			a.Expect("welcome");
			b.Send(new JsonObject { ["op"] = "hello", ["user"] = bob });
			b.Expect("welcome");
			// Adding bob as a friend makes the relay report his current status at once: 2 while he
			// is connected.
			a.Send(new JsonObject { ["op"] = "fadd", ["users"] = new JsonArray(bob) });
			JsonObject status = a.Expect("status");
			Assert.Equal(bob, (string)status["user"]);
			Assert.Equal(2, (int)status["s"]);

			foreach (RelayPeer p in new[] { a, b })
			{
				p.Send(new JsonObject { ["op"] = "sub", ["ch"] = new JsonArray(channel), ["hist"] = 0 });
				p.Expect("subscribed");
			}
			// Publishing reaches every subscriber, the sender included.
			a.Send(new JsonObject { ["op"] = "pub", ["ch"] = channel, ["msg"] = new JsonArray("s", "hello") });
			foreach (RelayPeer p in new[] { a, b })
			{
				JsonObject msgs = p.Expect("msgs");
				Assert.Equal(alice, (string)msgs["senders"][0]);
				Assert.Equal("hello", (string)msgs["msgs"][0][1]);
			}

			a.Send(new JsonObject { ["op"] = "priv", ["to"] = bob, ["msg"] = new JsonArray("s", "psst") });
			// A private message is delivered to the recipient and echoed to the sender, each copy
			// carrying from and to.
			foreach (RelayPeer p in new[] { b, a })
			{
				JsonObject priv = p.Expect("priv");
				Assert.Equal(alice, (string)priv["from"]);
				Assert.Equal(bob, (string)priv["to"]);
			}
		}
		JsonObject gone = a.Expect("status");
		Assert.Equal(bob, (string)gone["user"]);
		Assert.Equal(0, (int)gone["s"]);
	}
}

// A bare WebSocket peer of the relays.
sealed class RelayPeer : IDisposable
{
	readonly ClientWebSocket ws = new ClientWebSocket();
	/// <summary>
	/// Messages received but not yet taken by Expect; also the lock and monitor shared by Receive
	/// and Expect.
	/// </summary>
	readonly List<JsonObject> inbox = new List<JsonObject>();

	public RelayPeer(ServerFixture server, string path)
	{
		// Turns the fixture's http URL into a ws one; Wait blocks the constructor until connected
		// and throws if the connection fails.
		ws.ConnectAsync(new Uri(server.Url.Replace("http://", "ws://") + path), CancellationToken.None).Wait();
		// A background thread, so it never keeps the test process alive.
		new Thread(Receive) { IsBackground = true }.Start();
	}

	/// <summary>
	/// Reads frames into acc until EndOfMessage, then parses the whole text as one JsonObject. A
	/// message larger than the 65536-byte buffer arrives over several reads. Any exception, such as
	/// the socket being disposed, ends the loop silently.
	/// </summary>
	void Receive()
	{
		var buf = new byte[65536];
		var acc = new List<byte>();
		try
		{
			while (ws.State == WebSocketState.Open)
			{
				WebSocketReceiveResult r = ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None).Result;
				if (r.MessageType == WebSocketMessageType.Close) break;
				acc.AddRange(buf.Take(r.Count));
				if (!r.EndOfMessage) continue;
				var m = (JsonObject)JsonNode.Parse(Encoding.UTF8.GetString(acc.ToArray()));
				acc.Clear();
				// PulseAll wakes an Expect that is waiting for a new message.
				lock (inbox) { inbox.Add(m); Monitor.PulseAll(inbox); }
			}
		}
		catch (Exception) { }
	}

	public void Send(JsonObject m)
	{
		// ClientWebSocket allows one send at a time, so sends are serialized on the socket.
		lock (ws) ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(m.ToJsonString())), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
	}

	// The first message with this op not taken yet (others stay for later).
	public JsonObject Expect(string op, int seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		lock (inbox)
		{
			while (true)
			{
				// Searches in arrival order, so messages with the same op are taken in the order
				// they came.
				JsonObject m = inbox.FirstOrDefault(x => (string)x["op"] == op);
				if (m != null) { inbox.Remove(m); return m; }
				// Monitor.Wait releases the lock while it waits and returns false on timeout. The
				// failure lists every message still pending.
				if (DateTime.Now > end || !Monitor.Wait(inbox, end - DateTime.Now))
					throw new Xunit.Sdk.XunitException("no '" + op + "' message in: " + string.Join(" ", inbox.Select(x => x.ToJsonString())));
			}
		}
	}

	public void Dispose()
	{
		// Sends a close frame, waiting at most 2 seconds and ignoring errors; disposing the socket
		// then ends Receive's loop.
		try { ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(2000); } catch (Exception) { }
		ws.Dispose();
	}
}
