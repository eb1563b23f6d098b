// Stand-in for the Photon Chat server: a WebSocket relay at /chat (channels, private messages, friends' status).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandInServer
{
	// /chat, client -> server: hello{user} sub{ch[],hist} pub{ch,msg} priv{to,msg} fadd{users[]} frem{users[]} status{s}
	// server -> client: welcome, subscribed{ch[]}, msgs{ch,senders[],msgs[]}, priv{from,to,msg}, status{user,s}
	// (msg values are typed values as in PhotonRelay.cs). Status 0 = offline, 2 = online (the status on connect).
	public static class ChatRelay
	{
		public static void Map(WebApplication app)
		{
			var relay = new ChatHub();
			app.Map("/chat", async (HttpContext ctx) =>
			{
				if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
				WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
				await relay.Run(new WsLink(ws));
			});
		}
	}

	sealed class ChatHub
	{
		const int HistoryKept = 100;

		sealed class User
		{
			public WsLink link;
			public string id;
			public int status;
			public readonly HashSet<string> friends = new HashSet<string>();
			public readonly HashSet<string> channels = new HashSet<string>();
		}

		sealed class Channel
		{
			public readonly HashSet<User> subscribers = new HashSet<User>();
			public readonly List<(string sender, JsonNode msg)> history = new List<(string, JsonNode)>();
		}

		readonly object gate = new object();
		readonly Dictionary<string, User> online = new Dictionary<string, User>();
		readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

		public async Task Run(WsLink link)
		{
			var u = new User { link = link };
			await link.Run(m => { lock (gate) Handle(u, m); });
			lock (gate)
			{
				foreach (string c in u.channels) if (channels.TryGetValue(c, out Channel ch)) ch.subscribers.Remove(u);
				if (u.id != null && online.TryGetValue(u.id, out User cur) && cur == u)
				{
					online.Remove(u.id);
					u.status = 0;
					NotifyStatus(u);
				}
			}
		}

		static string[] Strings(JsonNode n)
		{
			return n is JsonArray a ? a.Where(x => x != null).Select(x => (string)x).ToArray() : new string[0];
		}

		void Handle(User u, JsonObject m)
		{
			string op = m["op"] != null ? (string)m["op"] : null;
			if (op != "hello" && u.id == null) return;
			switch (op)
			{
				case "hello":
					u.id = m["user"] != null ? (string)m["user"] : "";
					// A second connection with the same user id replaces the first one (as Photon Chat does).
					if (online.TryGetValue(u.id, out User old) && old != u) { old.id = null; old.link.Abort(); }
					online[u.id] = u;
					u.status = 2;
					u.link.Send(new JsonObject { ["op"] = "welcome" });
					NotifyStatus(u);
					break;
				case "sub":
				{
					string[] names = Strings(m["ch"]);
					int hist = m["hist"] != null ? (int)m["hist"] : 0;
					var done = new JsonArray();
					foreach (string n in names) done.Add(n);
					u.link.Send(new JsonObject { ["op"] = "subscribed", ["ch"] = done });
					foreach (string n in names)
					{
						Channel ch = Get(n);
						ch.subscribers.Add(u);
						u.channels.Add(n);
						int take = hist < 0 ? ch.history.Count : Math.Min(hist, ch.history.Count);
						if (take == 0) continue;
						var batch = ch.history.Skip(ch.history.Count - take).ToList();
						u.link.Send(Batch(n, batch));
					}
					break;
				}
				case "pub":
				{
					string n = m["ch"] != null ? (string)m["ch"] : "";
					Channel ch = Get(n);
					JsonNode msg = m["msg"]?.DeepClone();
					ch.history.Add((u.id, msg));
					if (ch.history.Count > HistoryKept) ch.history.RemoveAt(0);
					string json = Batch(n, new List<(string, JsonNode)> { (u.id, msg) }).ToJsonString();
					foreach (User s in ch.subscribers) s.link.Send(json);
					break;
				}
				case "priv":
				{
					string to = m["to"] != null ? (string)m["to"] : "";
					string json = new JsonObject { ["op"] = "priv", ["from"] = u.id, ["to"] = to, ["msg"] = m["msg"]?.DeepClone() }.ToJsonString();
					if (online.TryGetValue(to, out User target) && target != u) target.link.Send(json);
					u.link.Send(json);
					break;
				}
				case "fadd":
					foreach (string f in Strings(m["users"]))
					{
						u.friends.Add(f);
						if (online.TryGetValue(f, out User fu) && fu.status != 0) u.link.Send(Status(fu));
					}
					break;
				case "frem":
					foreach (string f in Strings(m["users"])) u.friends.Remove(f);
					break;
				case "status":
					// Status 1 is stored and sent to friends like any other value, while Photon
					// Chat treats 1 as invisible and shows such a user to friends as offline.
					u.status = m["s"] != null ? (int)m["s"] : 0;
					NotifyStatus(u);
					break;
			}
		}

		Channel Get(string name)
		{
			if (!channels.TryGetValue(name, out Channel ch)) channels[name] = ch = new Channel();
			return ch;
		}

		static JsonObject Batch(string channel, List<(string sender, JsonNode msg)> items)
		{
			var senders = new JsonArray();
			var msgs = new JsonArray();
			foreach (var it in items) { senders.Add(it.sender); msgs.Add(it.msg?.DeepClone()); }
			return new JsonObject { ["op"] = "msgs", ["ch"] = channel, ["senders"] = senders, ["msgs"] = msgs };
		}

		/// <summary>
		/// The status event carries only the user and the number; Photon Chat can also carry a
		/// status message with it.
		/// </summary>
		static JsonObject Status(User u) { return new JsonObject { ["op"] = "status", ["user"] = u.id, ["s"] = u.status }; }

		// Everyone who has this user in their friends list gets its status.
		void NotifyStatus(User u)
		{
			string json = Status(u).ToJsonString();
			foreach (User x in online.Values) if (x != u && x.friends.Contains(u.id)) x.link.Send(json);
		}
	}
}
