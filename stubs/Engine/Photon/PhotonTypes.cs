// Stands in for PUN classic's PhotonPlayer, RoomInfo, Room and its state enums (PeerState, ConnectionState,
// DisconnectCause, PhotonTargets), plus NetworkingPeer.n().
using ExitGames.Client.Photon;

public enum PeerState
{
	PeerCreated,
	ConnectingToNameServer,
	ConnectingToMasterserver,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Leaving,
	Disconnecting,
	DisconnectingFromGameserver,
	DisconnectingFromMasterserver,
	DisconnectingFromNameServer,
	Disconnected,
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByServer, InternalReceiveException }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class PhotonPlayer
{
	public PhotonPlayer(int id, string name, bool isLocal) { ID = id; this.name = name; this.isLocal = isLocal; }

	public int ID { get; internal set; }
	public string name { get; internal set; }
	public bool isLocal { get; private set; }
	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

// A room as listed in the lobby: only its lobby-listed properties.
public class RoomInfo
{
	internal int playerCountField;
	internal int maxPlayersField;

	internal RoomInfo(string name, Hashtable props) { this.name = name; customProperties = props ?? new Hashtable(); }

	public string name { get; private set; }
	public Hashtable customProperties { get; private set; }
	public int maxPlayers { get { return maxPlayersField; } }
	public int playerCount { get { return playerCountField; } }
	public bool open { get; internal set; }
}

// The room this client is in (PhotonNetwork.room).
public class Room : RoomInfo
{
	bool visibleField;

	internal Room(string name, Hashtable props) : base(name, props) { }

	internal void SetVisibleSilently(bool v) { visibleField = v; }

	public bool visible
	{
		get { return visibleField; }
		set
		{
			if (visibleField == value) return;
			visibleField = value;
			PhotonNetwork.SendRoomVisible(value);
		}
	}

	// As PUN classic: updates the local cache, sends the change, and calls OnPhotonCustomRoomPropertiesChanged here at
	// once (the others get it from the relay). A null value removes the key.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		PhotonNetwork.SetRoomProperties(this, propertiesToSet);
	}
}

public static class NetworkingPeer
{
	// MENU.Awake calls NetworkingPeer.n() and uses nothing from it; there is nothing to set up here, so it does nothing.
	public static void n() { }
}
