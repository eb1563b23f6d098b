/*
 * Joins a random joinable public waiting room in one category. publicRoomEnter takes a category
 * key ("7_0", "11_0", "11_1" or "plaza"), collects matching room names into roomName and passes
 * one picked at random to PhotonNetwork.JoinRoom. When nothing matches, it does nothing.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class roomList_public : MonoBehaviour {
	/// <summary>
	/// Cleared and refilled on each publicRoomEnter call.
	/// </summary>
	public List<string> roomName= new List<string>();
	public void publicRoomEnter(string value){

		// The eleven-seat keys are refused with a message when lv_func gives 15 or less, before
		// the room list is read.
		if (value.Equals ("11_0")==true || value.Equals ("11_1")==true) {
			if(Manager.GetInst().lv_func(Manager.GetInst().ui[3]) <= 15)
			{
				Manager.GetInst().Message("'11인'방은 15레벨 부터 입장 가능합니다.");
				return;
			}
		}

		roomName.Clear ();
		RoomInfo[] rfarray = PhotonNetwork.GetRoomList ();
		for (int i=0;i<rfarray.GetLength(0);i++)
		{
			bool playerCheck=false;
			string[] players=Regex.Split(rfarray[i].customProperties["PO"].ToString(),Manager.GetInst().unit[2]);
			for (int j=0;j<players.GetLength(0);j++)
			{
				if(players[j].Length>0 && players[j].Equals(PhotonNetwork.playerName))
					playerCheck=true;
			}
			for (int j=0;j<Manager.GetInst().hideRoom.GetLength(0);j++)
			{
				if(Manager.GetInst().hideRoom[j].Equals(rfarray[i].name))
					playerCheck=true;
			}

			// A room qualifies when its PO list lacks the local player name, it is not in
			// hideRoom, it is waiting, its roomLimit is at most lv_func, it has a free seat and
			// its roomSecret is empty. The key then fixes the roomMax and roomMode test; "plaza"
			// checks only roomMax 10.
			if(playerCheck==false && (int)rfarray[i].customProperties["roomState"]==roomState.Wait && Manager.GetInst().lv_func(Manager.GetInst().ui[3]) >= System.Convert.ToInt32(rfarray[i].customProperties["roomLimit"].ToString()) && rfarray[i].playerCount<rfarray[i].maxPlayers && rfarray[i].customProperties["roomSecret"].ToString().Length==0)
			{
				if(value.Equals("7_0") && (int)rfarray[i].customProperties["roomMax"]==7 && rfarray[i].customProperties["roomMode"].ToString().Equals("0"))
					roomName.Add(rfarray[i].name);
				else if(value.Equals("11_0") && (int)rfarray[i].customProperties["roomMax"]==11 && rfarray[i].customProperties["roomMode"].ToString().Equals("0"))
					roomName.Add(rfarray[i].name);
				else if(value.Equals("11_1") && (int)rfarray[i].customProperties["roomMax"]==11 && rfarray[i].customProperties["roomMode"].ToString().Equals("1"))
					roomName.Add(rfarray[i].name);
				else if(value.Equals("plaza") && (int)rfarray[i].customProperties["roomMax"]==10)
					roomName.Add(rfarray[i].name);
			}
		}
		// The int form of Random.Range excludes the upper bound, so 3 candidates give index 0, 1
		// or 2.
		if(roomName.Count>0)PhotonNetwork.JoinRoom (roomName [Random.Range (0, roomName.Count)]);
	}
}
