// Stands in for the Photon transport (ExitGames.Client.Photon peer and its serialization): typed values and the
// WebSocket link to the stand-in server's /photon and /chat relays (protocol described in stubs/Server/PhotonRelay.cs).
using System;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;

namespace PhotonStandIn
{
	// Typed values keep their .NET type through the relay: ["i",5], ["s","x"], ["v3",[x,y,z]], ...
	// Enums and types that convert to int (the game's roomState/Team/State) travel as int, so `(int)x` unboxes them.
	internal static class Typed
	{
		public static object Normalize(object v)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsEnum) return Convert.ToInt32(v);
			if (v is int || v is bool || v is string || v is double || v is float || v is long || v is byte || v is short || v is Vector3 || v is Quaternion) return v;
			MethodInfo conv = t.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { t }, null);
			if (conv == null || conv.ReturnType != typeof(int)) conv = t.GetMethod("op_Explicit", BindingFlags.Public | BindingFlags.Static, null, new[] { t }, null);
			if (conv != null && conv.ReturnType == typeof(int)) return (int)conv.Invoke(null, new[] { v });
			throw new ArgumentException("Photon stand-in cannot send a value of type " + t.FullName);
		}

		public static JsonNode Encode(object v)
		{
			v = Normalize(v);
			switch (v)
			{
				case null: return new JsonArray("n");
				case int i: return new JsonArray("i", i);
				case bool b: return new JsonArray("b", b);
				case string s: return new JsonArray("s", s);
				case double d: return new JsonArray("d", d);
				case float f: return new JsonArray("f", (double)f);
				case long l: return new JsonArray("l", l);
				case byte by: return new JsonArray("by", (int)by);
				case short sh: return new JsonArray("sh", (int)sh);
				case Vector3 p: return new JsonArray("v3", new JsonArray((double)p.x, (double)p.y, (double)p.z));
				case Quaternion q: return new JsonArray("q", new JsonArray((double)q.x, (double)q.y, (double)q.z, (double)q.w));
			}
			throw new ArgumentException("Photon stand-in cannot send a value of type " + v.GetType().FullName);
		}

		public static object Decode(JsonNode n)
		{
			var a = n as JsonArray;
			if (a == null || a.Count == 0) return null;
			JsonNode v = a.Count > 1 ? a[1] : null;
			switch ((string)a[0])
			{
				case "i": return (int)v;
				case "b": return (bool)v;
				case "s": return (string)v;
				case "d": return (double)v;
				case "f": return (float)(double)v;
				case "l": return (long)v;
				case "by": return (byte)(int)v;
				case "sh": return (short)(int)v;
				case "v3": { var c = (JsonArray)v; return new Vector3((float)(double)c[0], (float)(double)c[1], (float)(double)c[2]); }
				case "q": { var c = (JsonArray)v; return new Quaternion((float)(double)c[0], (float)(double)c[1], (float)(double)c[2], (float)(double)c[3]); }
				default: return null;
			}
		}

		public static JsonArray EncodeAll(object[] values)
		{
			var a = new JsonArray();
			if (values != null) foreach (object o in values) a.Add(Encode(o));
			return a;
		}

		public static object[] DecodeAll(JsonNode n)
		{
			var a = n as JsonArray;
			if (a == null) return new object[0];
			var r = new object[a.Count];
			for (int i = 0; i < r.Length; i++) r[i] = Decode(a[i]);
			return r;
		}
	}

	// One WebSocket to the stand-in server. Messages are parsed on the receive thread and handed to onMessage there;
	// callers move them to the frame thread (Player.Post) or to a queue drained by Service().
	internal sealed class RelaySocket
	{
		readonly ClientWebSocket ws = new ClientWebSocket();
		readonly Channel<string> outq = Channel.CreateUnbounded<string>(new UnboundedChannelOptions { SingleReader = true });
		int closed;

		public static Uri Address(string path)
		{
			string b = Player.ServerUrl.TrimEnd('/');
			if (b.StartsWith("https://")) b = "wss://" + b.Substring(8);
			else if (b.StartsWith("http://")) b = "ws://" + b.Substring(7);
			return new Uri(b + path);
		}

		// Connects, then runs the receive loop on a thread-pool thread; onClosed runs once when the link ends.
		public async Task Open(string path, Action<JsonObject> onMessage, Action<Exception> onClosed)
		{
			using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
				await ws.ConnectAsync(Address(path), cts.Token);
			_ = Task.Run(SendLoop);
			_ = Task.Run(async () =>
			{
				Exception error = null;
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
						if (JsonNode.Parse(text) is JsonObject m) onMessage(m);
					}
				}
				catch (Exception e) { error = e; }
				Close();
				onClosed(error);
			});
		}

		public void Send(JsonObject m)
		{
			if (closed == 0) outq.Writer.TryWrite(m.ToJsonString());
		}

		// Ends the link after the queued messages are sent.
		public void Close()
		{
			if (Interlocked.Exchange(ref closed, 1) == 0) outq.Writer.TryComplete();
		}

		async Task SendLoop()
		{
			await foreach (string s in outq.Reader.ReadAllAsync())
			{
				try { await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(s)), WebSocketMessageType.Text, true, CancellationToken.None); }
				catch { break; }
			}
			try
			{
				using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
					await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", cts.Token);
			}
			catch { }
			try { ws.Abort(); } catch { }
		}
	}
}
