/*
 * Shows a reconnect screen whose label counts the seconds spent waiting, and rejoins the stored
 * room each frame the client is back in the lobby.
 */
using UnityEngine;

public class Reconnect : MonoBehaviour {

	public UILabel timeLabel;
	public float time;

	private void Update () {
		if(PhotonNetwork.connectionStateDetailed==PeerState.JoinedLobby){
			PhotonNetwork.JoinRoom(Manager_play.GetInst().rcTemp[1]);
		}
		time += Time.deltaTime;
		timeLabel.text = time.ToString("#0");
	}

	public void exit(){
		StartCoroutine(Manager.GetInst().pr(Manager_play.GetInst().rcTemp[2]));
		// Clearing slot 1 drops the room name that Update rejoins.
		Manager_play.GetInst().rcTemp[0] = string.Empty;
		Manager_play.GetInst().rcTemp[1] = string.Empty;
		PhotonNetwork.Disconnect();
		Application.LoadLevel("Main");
		Destroy(this.gameObject);
	}
}
