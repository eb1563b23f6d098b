/*
 * Drives the lobby room browser: every second it reads Photon's cached room list, drops rooms
 * whose PO list already holds the local player name or that appear in hideRoom, and fills a fixed
 * pool of roomList_list rows plus per-category counters. Start builds the row pool under the grid,
 * sizes tabCount to match tabLabel, then starts roomSyncLoop, which calls roomSync over and over.
 * tabSwap and tabManager change and highlight the current tab. imme_enter and rank_enter join the
 * first matching waiting room, and rank_enter falls back to roomMake's rankMakeBtn when none is
 * found. Room data moves from the room list to the rows as one string per room, joined by unit[0]
 * and split back apart.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class roomList : MonoBehaviour {
	/// <summary>
	/// Only element 0 is used here: the panel that makeRoomBtn shows and makeRoomExitBtn hides.
	/// </summary>
	public GameObject[] roomDisplayObj;

	/// <summary>
	/// The array length set in the inspector decides how many rows Start creates, and so the most
	/// rooms roomSync can show.
	/// </summary>
	public roomList_list[] list;
	public UILabel playerCountLabel;

	public UISprite[] tabSprite;
	public UILabel[] tabLabel;
	/// <summary>
	/// Rebuilt by roomSync: slot 0 counts seven-seat rooms, 1 eleven-seat mode 0, 2 eleven-seat
	/// mode 1, 3 ten-seat. Only joinable public waiting rooms are counted.
	/// </summary>
	public int[] tabCount;
	/// <summary>
	/// Selected tab index; tab 4 shows rankObj, and tab 2 also makes roomSync collect started
	/// rooms.
	/// </summary>
	public int tab=0;
	/// <summary>
	/// Rooms in the EndVote state; roomSync subtracts this from countOfRooms for the in-game
	/// figure.
	/// </summary>
	public int endRoomCount;

	public GameObject loading;

	public GameObject rObj;
	public UIGrid grid;

	public GameObject rankObj;
	public float rankStartTime;
	public GameObject[] rankLabel;

	public UILabel[] autoEnterLabel;
	public UISprite[] autoEnterSprite;

	public UILabel playingRoomLabel;
	public int playingRoomCount; 

	void Start () {
		// One row is created per slot of list and parented to grid, with scale and position reset
		// so that grid.Reposition can lay the rows out.
		for (int i=0;i<list.GetLength(0);i++)
		{
			GameObject obj=(GameObject)Instantiate(rObj,Vector3.zero,Quaternion.identity);
			obj.transform.parent=grid.transform;
			obj.transform.localScale=new Vector3(1,1,1);
			obj.transform.localPosition=Vector3.zero;
			list[i]=obj.GetComponent<roomList_list>();
		}
		// roomSync indexes tabCount[0..3] and tabLabel[0..3], so tabLabel needs at least four
		// entries.
		tabCount =new int[tabLabel.GetLength(0)];

		// Auto-enter labels start grey until the first roomSync colors them by room count.
		Color c=new Color (0.5f,0.5f,0.5f,1);
		for (int i=0;i<autoEnterLabel.GetLength(0);i++)
		{
			autoEnterLabel[i].color=c;
		}	

		// The coroutine runs roomSync before its first yield, so the list is already filled when
		// tabManager applies the highlighting.
		StartCoroutine(roomSyncLoop());
		tabManager();
	}

	/// <summary>
	/// Refreshes the online player count and the room list, waits one second, hides the loading
	/// object, then starts a fresh copy of itself, so the refresh repeats every second while this
	/// component keeps running coroutines.
	/// </summary>
	IEnumerator roomSyncLoop(){
		playerCountLabel.text = "현재 "+PhotonNetwork.countOfPlayers+"명 접속중 입니다.";
		roomSync();
		yield return new WaitForSeconds(1);
		loading.active=false;
		StartCoroutine(roomSyncLoop());
	}

	/// <summary>
	/// value is a tab index as text; a non-numeric value makes Convert.ToInt32 throw. Tab "1" is
	/// refused with a message when lv_func gives 15 or less; any other tab is switched, highlighted
	/// and refreshed at once instead of waiting for the next loop.
	/// </summary>
	public void tabSwap(string value){
		if (value.Equals("1") == true && Manager.GetInst().lv_func(Manager.GetInst().ui[3]) <= 15)
		{
			Manager.GetInst().Message("'11인'방은 15레벨 부터 입장 가능합니다.");
			return;
		}

		tab = System.Convert.ToInt32(value);
		tabManager ();
		roomSync ();
	}

	/// <summary>
	/// The selected tab gets full alpha and the others half; null entries in tabSprite are skipped.
	/// </summary>
	public void tabManager(){
		for (int i = 0; i < tabSprite.GetLength(0); i++) {
			if (tabSprite [i] != null) {
				if (i == tab) {
					tabSprite [i].alpha = 1;
				} else {
					tabSprite [i].alpha = 0.5f;
				}
			}
		}

		if (tab == 4) {
			rankObj.active = true;
		} else {
			rankObj.active = false;
		}
	}

	/// <summary>
	/// value is the pressed button: its name is the roomMax to look for, and its parent's name is a
	/// tab index. When the parent sprite is not fully opaque, the press only switches to that tab.
	/// </summary>
	public void imme_enter(GameObject value){
		if(value.transform.parent.transform.GetComponent<UISprite>().alpha == 1)
		{
			bool check = false;
			// Joins the first waiting room with the requested roomMax and a free seat whose PO
			// list lacks the local player name and that is not in hideRoom; check prevents a
			// second JoinRoom in the same loop.
			foreach (RoomInfo inROOM in PhotonNetwork.GetRoomList ()) {
				if(check == false && (int)inROOM.customProperties ["roomState"] == roomState.Wait && (int) inROOM.customProperties["roomMax"] == System.Convert.ToInt32(value.name) && inROOM.maxPlayers > inROOM.playerCount)
				{
					// Empty pieces from leading or trailing separators are skipped by the Length
					// test.
					string[] players=Regex.Split(inROOM.customProperties["PO"].ToString(),Manager.GetInst().unit[2]);
					bool playerCheck=false;
					for (int i=0;i<players.GetLength(0);i++)
					{
						if(players[i].Length>0 && players[i].Equals(PhotonNetwork.playerName))
							playerCheck=true;
					}
					for (int i=0;i<Manager.GetInst().hideRoom.GetLength(0);i++)
					{
						if(Manager.GetInst().hideRoom[i].Equals(inROOM.name))
							playerCheck=true;
					}
					if(playerCheck==false)
					{
						check=true;
						PhotonNetwork.JoinRoom(inROOM.name);
					}
				}
			}			
		}
		else
			tabSwap(value.transform.parent.transform.name);
	}

	/// <summary>
	/// Joins the first waiting eleven-seat room in mode 2 that has a free seat; if there is none,
	/// it asks roomMake to create a rank room. The joining message is shown in both cases.
	/// </summary>
	public void rank_enter(){
		bool check = false;
		RoomInfo[] rfarray = PhotonNetwork.GetRoomList ();
		Debug.Log (rfarray.GetLength (0));
		for (int i=0;i<rfarray.GetLength(0);i++)
		{
			if((int)rfarray[i].customProperties["roomState"]==roomState.Wait && (int)rfarray[i].customProperties["roomMax"]==11&&(int)rfarray[i].customProperties["roomMode"]==2 && rfarray[i].maxPlayers>rfarray[i].playerCount && check == false)
			{
				check=true;
				PhotonNetwork.JoinRoom(rfarray[i].name);
			}
		}
		if (check == false) {
			roomMake.GetInst().rankMakeBtn ();
		}
		Manager.GetInst ().Message ("랭크 게임 입장중 입니다.");
	}

	/// <summary>
	/// Rebuilds everything from PhotonNetwork.GetRoomList on each call. Waiting rooms that do not
	/// hold the local player and are not hidden go into rnarray, public and secret alike. Started
	/// or EndVote rooms go into rarray only while tab is 2.
	/// </summary>
	public void roomSync(){
		for (int i=0;i<tabCount.GetLength(0);i++)
		{
			tabCount[i]=0;
		}
		endRoomCount = 0;
		List<string> rnarray =new List<string>();
		List<string> rarray =new List<string>();
		RoomInfo[] rfarray = PhotonNetwork.GetRoomList ();
		for (int i=0;i<rfarray.GetLength(0);i++)
		{
			string roomName=rfarray[i].name;
			string roomCount=rfarray[i].playerCount+"/"+rfarray[i].maxPlayers;
			string roomMaker=rfarray[i].customProperties["roomMaker"].ToString();
			string roomSecret=rfarray[i].customProperties["roomSecret"].ToString();
			string roomMode=rfarray[i].customProperties["roomMode"].ToString();
			string roomLimit=rfarray[i].customProperties["roomLimit"].ToString();

			// Packs name, "count/max", maker, secret, mode and limit into one string; the row loop
			// splits it by the same unit[0], so this order fixes temp[0] to temp[5] there. For
			// example, 3 of 7 players becomes name, "3/7", maker, "", "0", "0". A unit[0] inside a
			// field would shift those indexes.
			string tempStr=roomName+Manager.GetInst().unit[0]+roomCount+Manager.GetInst().unit[0]+roomMaker+Manager.GetInst().unit[0]+roomSecret+Manager.GetInst().unit[0]+roomMode+Manager.GetInst().unit[0]+roomLimit;

			if((int)rfarray[i].customProperties["roomState"]==roomState.Wait){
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
				if(playerCheck==false)
				{
					// Only public rooms (empty roomSecret) add to tabCount, and only when lv_func
					// is at least roomLimit. A public room above the player's level is still
					// listed.
					if(roomSecret.Length==0)
					{
						if(Manager.GetInst().lv_func(Manager.GetInst().ui[3]) >= System.Convert.ToInt32(roomLimit))
						{
							// roomMax 7 goes to slot 0, 11 with mode "0" to slot 1, 11 with mode
							// "1" to slot 2, and 10 to slot 3. Other combinations, such as an
							// eleven-seat mode 2 room, are listed but not counted.
							if(((int)rfarray[i].customProperties["roomMax"])==7)tabCount[0]++;
							else if(((int)rfarray[i].customProperties["roomMax"])==11 && roomMode.Equals("0"))tabCount[1]++;
							else if(((int)rfarray[i].customProperties["roomMax"])==11 && roomMode.Equals("1"))tabCount[2]++;
							else if(((int)rfarray[i].customProperties["roomMax"])==10)tabCount[3]++;
						}
						rnarray.Add(tempStr);
					}
					else{
						rnarray.Add(tempStr);
					}
				}
			}
			else if((int)rfarray[i].customProperties["roomState"]==roomState.Start || (int)rfarray[i].customProperties["roomState"]==roomState.EndVote){
				if(tab==2)rarray.Add(tempStr);
			}
			
			// Counted for every room whatever the tab, apart from the branch above.
			if((int)rfarray[i].customProperties["roomState"]==roomState.EndVote)
				endRoomCount++;
		}

		Color color = new Color (0.5f,0.5f,0.5f,1);
		// tabCount must have at least as many entries as autoEnterLabel and autoEnterSprite. A
		// category with rooms gets an opaque sprite and gold text; an empty one gets a 0.4 alpha
		// sprite and grey text.
		for (int i=0;i<autoEnterLabel.GetLength(0);i++)
		{
			if(tabCount[i]>0){
				autoEnterSprite[i].alpha=1;
				autoEnterLabel[i].text = "현재 "+tabCount[i]+"개 방이 존재합니다.";
				color=new Color(0.9f,0.8f,0,1);

			}
			else{
				autoEnterSprite[i].alpha=0.4f;
				autoEnterLabel[i].text="공개방이 없습니다.";
				color=new Color (0.5f,0.5f,0.5f,1);
			}

			autoEnterLabel[i].color=color;
		}
		

		// Ends as the number of filled rows, the smaller of rnarray.Count and list's length; rooms
		// past that are not shown.
		int lastIndex = 0;

		for (int i=0;i<rnarray.Count && i<list.GetLength(0);i++)
		{
			lastIndex++;
			string[] temp = Regex.Split(rnarray[i],Manager.GetInst().unit[0]);
			list[i].infoLabel[0].text=temp[0];
			list[i].infoLabel[1].text="("+temp[1]+")";
			list[i].infoLabel[1].color=Manager.GetInst().modeColor[0];

			// An empty temp[3] (roomSecret) means a public room, shown white; a secret room is
			// shown yellow, and its secret is copied to the row.
			if(temp[3].Length==0)
			{
				list[i].GetComponent<UISprite>().color=Color.white;
				list[i].infoLabel[2].text="대기";
			}
			else
			{
				list[i].GetComponent<UISprite>().color=Color.yellow;
				list[i].infoLabel[2].text="비밀";
			}
			list[i].infoLabel[3].text=temp[2];
			list[i].secret=temp[3];
			list[i].GetComponent<UIEventTrigger>().enabled=true;
			list[i].gameObject.active=true;

			// temp[1] is "count/max", so roomCount[1] is maxPlayers; "3/7" gives 7.
			string[] roomCount=Regex.Split(temp[1],"/");
			list[i].roomCount=System.Convert.ToInt32(roomCount[1]);

			// temp[4] is roomMode as text and indexes modeColor and modeName, so both arrays must
			// cover every mode a room can carry.
			list[i].infoLabel[4].color=Manager.GetInst().modeColor[System.Convert.ToInt32(temp[4])];
			list[i].infoLabel[4].text=roomCount[1]+"인 "+Manager.GetInst().modeName[System.Convert.ToInt32(temp[4])];

			list[i].infoLabel[5].text="Lv."+temp[5];

			// Each refresh allocates a new ten-slot array; slots 0 to 5 get name, public or secret
			// label, mode name, seat count, maker and level limit.
			list[i].strTemp = new string[10];
			list[i].strTemp[0]=temp[0];
			if(temp[3].Length<=0)
				list[i].strTemp[1]="공개방";
			else
				list[i].strTemp[1]="비밀방";
			list[i].strTemp[2]=Manager.GetInst().modeName[System.Convert.ToInt32(temp[4])];
			list[i].strTemp[3]=roomCount[1];

			list[i].strTemp[4]= temp[2];
			list[i].strTemp[5]= temp[5];

		}

		// Rows past the filled ones are hidden, so rooms from an earlier refresh disappear.
		for (int i=lastIndex;i<list.GetLength(0);i++)
		{
            list[i].gameObject.active=false;
		}			

		tabLabel[0].text="7 인 ("+tabCount[0]+")";
		tabLabel[1].text="11 인 ("+tabCount[1]+")";
		tabLabel[3].text="광 장 ("+tabCount[3]+")";
		// Derived as total rooms minus counted slots 0, 1 and 3 minus EndVote rooms, clamped at 0.
		// For example, 12 rooms with counts 3, 2 and 1 and 2 ending gives 12-6-2=4. Secret and
		// slot-2 waiting rooms stay inside this difference.
		int playingRoomCount = PhotonNetwork.countOfRooms - (tabCount [0] + tabCount [1] + tabCount [3]) - endRoomCount;
		if (playingRoomCount < 0)
			playingRoomCount = 0;

		tabLabel [2].text="게임중 ("+playingRoomCount+")";


		if (playingRoomCount>0)
			playingRoomLabel.text="현재 "+playingRoomCount+"개의 방이 게임중 입니다.";
		else
			playingRoomLabel.text="게임중인 방이 없습니다.";

		// Re-lays out the grid after rows were enabled or disabled.
		grid.Reposition ();
	}

	public void makeRoomBtn(){
		roomDisplayObj [0].active = true;
	}
	public void makeRoomExitBtn(){
		roomDisplayObj [0].active = false;
	}
	
	/// <summary>
	/// Photon callback for a failed join; it only shows a message.
	/// </summary>
	void OnPhotonJoinRoomFailed()
	{
		Manager.GetInst ().Message ("방 입장 실패");
	}
	
	/// <summary>
	/// Photon callback for a failed room creation; it shows the same message.
	/// </summary>
	void OnPhotonCreateRoomFailed()
	{
		Manager.GetInst ().Message ("방 입장 실패");
	}
}
