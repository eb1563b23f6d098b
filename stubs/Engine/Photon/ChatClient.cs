// Stands in for the old Photon Chat client (ExitGames.Client.Photon.Chat, 4-argument Connect, no DebugReturn): talks
// to the stand-in server's /chat relay; listener callbacks run inside Service(), on the caller's (frame) thread.
using System;
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using PhotonStandIn;

namespace ExitGames.Client.Photon.Chat
{
	public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected }

	public static class ChatUserStatus
	{
		public const int Offline = 0;
		public const int Online = 2;
	}

	// Only passed as null by src/; the stand-in server needs no authentication.
	public class AuthenticationValues { }

	public class ChatChannel
	{
		public ChatChannel(string name) { Name = name; }
		public readonly string Name;
	}

	public interface IChatClientListener
	{
		void OnDisconnected();
		void OnConnected();
		void OnChatStateChange(ChatState state);
		void OnGetMessages(string channelName, string[] senders, object[] messages);
		void OnPrivateMessage(string sender, object message, string channelName);
		void OnSubscribed(string[] channels, bool[] results);
		void OnUnsubscribed(string[] channels);
		void OnStatusUpdate(string user, int status, bool gotMessage, object message);
	}

	public class ChatClient
	{
		readonly IChatClientListener listener;
		readonly ConcurrentQueue<Action> incoming = new ConcurrentQueue<Action>();
		RelaySocket socket;

		public ChatClient(IChatClientListener listener) { this.listener = listener; State = ChatState.Uninitialized; }

		public ChatState State { get; private set; }
		public string UserId { get; private set; }
		public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

		/// <summary>
		/// appId, appVersion and authValues are ignored here, and the link goes to the server's
		/// /chat relay; the real client uses appId and appVersion to reach the Photon Cloud
		/// application they name.
		/// </summary>
		public bool Connect(string appId, string appVersion, string userId, AuthenticationValues authValues)
		{
			if (socket != null) return false;
			UserId = userId ?? "";
			var s = new RelaySocket();
			socket = s;
			SetState(ChatState.ConnectingToFrontEnd);
			Task.Run(async () =>
			{
				try { await s.Open("/chat", m => incoming.Enqueue(() => Handle(s, m)), e => incoming.Enqueue(() => Closed(s))); }
				catch (Exception) { incoming.Enqueue(() => Closed(s)); return; }
				s.Send(new JsonObject { ["op"] = "hello", ["user"] = UserId });
			});
			return true;
		}

		// Dispatches what arrived since the last call to the listener.
		public void Service()
		{
			Action a;
			while (incoming.TryDequeue(out a)) a();
		}

		public void Disconnect()
		{
			RelaySocket s = socket;
			if (s == null) return;
			socket = null;
			s.Close();
			SetState(ChatState.Disconnected);
			listener.OnDisconnected();
		}

		public bool Subscribe(string[] channels, int messagesFromHistory)
		{
			if (!CanChat || channels == null) return false;
			var ch = new JsonArray();
			foreach (string c in channels) ch.Add(c);
			socket.Send(new JsonObject { ["op"] = "sub", ["ch"] = ch, ["hist"] = messagesFromHistory });
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!CanChat) return false;
			socket.Send(new JsonObject { ["op"] = "pub", ["ch"] = channelName, ["msg"] = Typed.Encode(message) });
			return true;
		}

		public bool SendPrivateMessage(string target, object message)
		{
			if (!CanChat || string.IsNullOrEmpty(target)) return false;
			socket.Send(new JsonObject { ["op"] = "priv", ["to"] = target, ["msg"] = Typed.Encode(message) });
			return true;
		}

		public bool AddFriends(string[] friends) { return Friends("fadd", friends); }
		public bool RemoveFriends(string[] friends) { return Friends("frem", friends); }

		bool Friends(string op, string[] friends)
		{
			if (!CanChat || friends == null) return false;
			var users = new JsonArray();
			foreach (string f in friends) users.Add(f);
			socket.Send(new JsonObject { ["op"] = op, ["users"] = users });
			return true;
		}

		public bool SetOnlineStatus(int status)
		{
			if (!CanChat) return false;
			socket.Send(new JsonObject { ["op"] = "status", ["s"] = status });
			return true;
		}

		// The private channel of this user with another: "myId:otherId", on both sides of a message.
		string PrivateChannel(string other) { return UserId + ":" + other; }

		void SetState(ChatState s)
		{
			if (State == s) return;
			State = s;
			listener.OnChatStateChange(s);
		}

		void Closed(RelaySocket s)
		{
			if (socket != s) return;
			socket = null;
			SetState(ChatState.Disconnected);
			listener.OnDisconnected();
		}

		void Handle(RelaySocket s, JsonObject m)
		{
			if (socket != s) return;
			switch ((string)m["op"])
			{
				case "welcome":
					SetState(ChatState.ConnectedToFrontEnd);
					listener.OnConnected();
					break;
				case "subscribed":
				{
					var a = (JsonArray)m["ch"];
					var names = new string[a.Count];
					var ok = new bool[a.Count];
					// Every listed channel is reported as subscribed here, whereas the real client
					// passes on the per-channel results the server returns.
					for (int i = 0; i < names.Length; i++) { names[i] = (string)a[i]; ok[i] = true; }
					listener.OnSubscribed(names, ok);
					break;
				}
				case "msgs":
				{
					var sa = (JsonArray)m["senders"];
					var senders = new string[sa.Count];
					for (int i = 0; i < senders.Length; i++) senders[i] = (string)sa[i];
					listener.OnGetMessages((string)m["ch"], senders, Typed.DecodeAll(m["msgs"]));
					break;
				}
				case "priv":
				{
					string from = (string)m["from"], to = (string)m["to"];
					listener.OnPrivateMessage(from, Typed.Decode(m["msg"]), PrivateChannel(from == UserId ? to : from));
					break;
				}
				case "status":
					// The gotMessage argument is always false and the message is always null here,
					// whereas the real client passes on any status message sent with the update.
					listener.OnStatusUpdate((string)m["user"], (int)m["s"], false, null);
					break;
			}
		}
	}
}
