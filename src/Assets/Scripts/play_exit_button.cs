/*
 * Runs a Photon waiting room. On start it builds a shuffled seat order and a shuffled list of role
 * numbers, hides unused player rows, and every 0.2 s shows the button set for the wait, play or
 * end state. Starting sets the startBtn room property to 1 and writes per-seat roles, teams, names
 * and LB values. Each client reacts to startBtn in the property-changed callback. One second later
 * the master client confirms the start by recording startTime and switching roomState to Play. A
 * PO property that names the local player during Wait makes that client leave.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;

public class play_exit_button : MonoBehaviour {
	//버튼에 관한 정보
	public GameObject[] buttonObj;
	private static play_exit_button inst = null;
	public static play_exit_button GetInst(){return inst;}
	
	void Awake(){inst = this;}
	
	//게임 진행에 
	public int[] PositionNumber;
	public int[] Jnum;
	
	//게임 진행에 변하는 자료
	public bool assignSW; //게임에 입장한 사람이 있으면 게임을 시작했는지 판별하는 스위치
	
	public bool rwsw;
	
	public float asTimer;
	
	void Start ()
	{
		sortJnum ();
		sortPositionNumber ();
		
		StartCoroutine (myPESyncLoop ());
		
		// Rows from roomMax to the end of list_7 are hidden, so roomMax 8 hides row 8 onward.
		for(int i = (int)(PhotonNetwork.room.customProperties["roomMax"]); i < playerList.GetInst().list_7.GetLength(0); i++)
		{
			playerList.GetInst().list_7[i].gameObject.active = false;
		}
	}
	
	void Update()
	{
		if(PhotonNetwork.room == null)
		{return;}
		
		// In roomMode 2 the game starts itself: every 0.5 s the master client calls startBtn once
		// the room is full.
		if((int)(PhotonNetwork.room.customProperties["roomMode"]) == 2)
		{
			if((int)(PhotonNetwork.room.customProperties["startBtn"]) != 1)
			{
				//자동으로 게임 시작하도록 함
				asTimer += Time.deltaTime;
				
				// This return exits Update entirely, so the check below is skipped on these frames
				// too.
				if(asTimer < 0.5f)
				{return;}
				
				asTimer = 0.0f;
				
				if(PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
				{
					startBtn();
				}
			}
		}
		
		// Outside roomMode 2, once a start is pending, any active playerStateObj[0] among the
		// first roomMax rows sets startBtn back to 2.
		if((int)(PhotonNetwork.room.customProperties["startBtn"]) == 1 && (int)(PhotonNetwork.room.customProperties["roomMode"]) != 2)
		{
			bool fp = true;
			
			for(int i = 0; i < (int)(PhotonNetwork.room.customProperties["roomMax"]); i++)
			{
				if(playerList.GetInst ().list_7[i].playerStateObj[0].active == true)
				{
					fp = false;
				}
			}
			
			if(fp == false)
			{
				Manager.GetInst().setInfo("startBtn", 2);
			}
		}
	}
	
	void sortJnum()
	{
		Jnum = new int[11]; 
		int jnIndex = 0;
		// Row 0 of jnList is used unless the room holds 11 and roomMode is 1. In that case a
		// random row from 1 to the last is picked, because the int Random.Range excludes its upper
		// bound.
		if((int)(PhotonNetwork.room.customProperties["roomMax"]) == Jnum.GetLength(0) && (int)(PhotonNetwork.room.customProperties["roomMode"]) == 1)
		{
			jnIndex = Random.Range(1, Manager.GetInst().jnList.GetLength(0));
		}
		
		for(int i = 0; i < Jnum.GetLength(0); i++)
		{
			Jnum[i] = Manager.GetInst().jnList[jnIndex].jn[i];
		}
	
		// Makes 100 random swaps among the indices below roomMax, so entries from roomMax upward
		// stay put; with roomMax 8, Jnum[8] to Jnum[10] keep their jnList order.
		for (int i = 0; i < 100; i++)
		{
 		    int s = Random.Range(0, (int)(PhotonNetwork.room.customProperties["roomMax"]));
			int t = Random.Range(0, (int)(PhotonNetwork.room.customProperties["roomMax"]));
			int temp = Jnum[s];
            Jnum[s] = Jnum[t];
            Jnum[t] = temp;
		}
	}
	
	void sortPositionNumber()
	{
		PositionNumber = new int[11]; 
		
		for(int i = 0; i < PositionNumber.GetLength(0); i++)
		{
			// Seats are numbered 1 to 11 before the same partial shuffle.
			PositionNumber[i] = i + 1;
		}
		
		for (int i = 0; i < 100; i++)
		{
 		    int s = Random.Range(0, (int)(PhotonNetwork.room.customProperties["roomMax"]));
			int t = Random.Range(0, (int)(PhotonNetwork.room.customProperties["roomMax"]));
			int temp = PositionNumber[s];
            PositionNumber[s] = PositionNumber[t];
            PositionNumber[t] = temp;
		}
	}

	public void startBtn()
	{//시작 버튼
		GameObject[] players = GameObject.FindGameObjectsWithTag ("player");
		
		// Counts objects tagged player, and refuses to start unless that count equals roomMax.
		if((int)(PhotonNetwork.room.customProperties["roomMax"]) != players.GetLength(0))
		{
			if(PhotonNetwork.isMasterClient)
			{
				Chat_wait.GetInst().system_sync ("방 인원이 부족해서 시작할 수 없습니다.");
			}
			return;
		}
		
		Manager.GetInst().setInfo("startBtn", 1);
		assign ();
	}
	
	void startFunc()
	{
		if((int)(PhotonNetwork.room.customProperties["startBtn"]) != 1)
		{ return;}
		
		GameObject[] players = GameObject.FindGameObjectsWithTag ("player");
		
		// Rechecked after the one-second delay. If the count no longer matches, startBtn goes to 2
		// and the master broadcasts the notice through MasterNotice.
		if((int)(PhotonNetwork.room.customProperties["roomMax"]) != players.GetLength(0))
		{
			if((int)(PhotonNetwork.room.customProperties["startBtn"]) == 1)
			{
				Manager.GetInst().setInfo ("startBtn", 2);
				
				if(PhotonNetwork.isMasterClient)
				{
					Manager.GetInst().setInfo ("MasterNotice", "게임 시작이 취소되었습니다.");
				}
			}
			return;
		}
		
		// startTime comes from PhotonNetwork.time, the network clock shared by the room.
		Manager.GetInst().setInfo("startTime", PhotonNetwork.time);
		
		Manager.GetInst ().setInfo ("roomState", roomState.Play);
	}
	
	void assign()
	{//모든 사람들에게 각종 캐릭터 배정하는 함수 실행
		GameObject[] players = GameObject.FindGameObjectsWithTag ("player");
		PhotonView[] views = new PhotonView[players.GetLength(0)]; 
		
		for(int i = 0; i < views.GetLength(0); i++)
		{
			views[i] = players[i].GetComponent<PhotonView>();
			// The i-th player found takes seat PositionNumber[i]. Its view id maps to that seat,
			// and the seat gets the owner's name and the LB value stored under the view id plus
			// variables[0].
			Manager.GetInst().setInfo(views[i].viewID + "P", PositionNumber[i]);
			Manager.GetInst().setInfo(PositionNumber[i].ToString() + "LB", (PhotonNetwork.room.customProperties[views[i].viewID +  Manager.GetInst().variables[0]]).ToString());
			Manager.GetInst().setInfo(PositionNumber[i].ToString() + "NM", views[i].owner.name);
		}
		
		// Seats with no player get LB 0 and an empty name.
		for (int i = views.GetLength(0); i < playerList.GetInst().list_7.GetLength(0); i++)
		{
			Manager.GetInst().setInfo(PositionNumber[i].ToString() + "LB", "0");
			Manager.GetInst().setInfo(PositionNumber[i].ToString() + "NM", string.Empty);
		}
		
		//게임 주요 정보 배정 
		for(int i = 0; i < PositionNumber.GetLength(0); i++)
		{
			// Each seat key holds its role number, and teams are keyed by role; role 8 writes 8T =
			// Wolf, and role 12 writes 12T = Neutral.
			Manager.GetInst().setInfo(PositionNumber[i].ToString(), Jnum[i]);
			
			// The dc flags are keyed 1 to 11 by index, not by seat number.
			Manager.GetInst().setInfo(((i + 1).ToString()) + "dc", false);
			
			if(Jnum[i] == 1 || Jnum[i] == 2 || Jnum[i] == 8)
			{
				Manager.GetInst().setInfo(Jnum[i].ToString() + "T", Team.Wolf);
			}
			else if((Jnum[i] >= 3 && Jnum[i] <= 7) || (Jnum[i] >= 9 && Jnum[i] <= 11))
			{
				Manager.GetInst().setInfo(Jnum[i].ToString() + "T", Team.Human);
			}
			else if(Jnum[i] == 12)
			{
				Manager.GetInst().setInfo(Jnum[i].ToString() + "T", Team.Neutral);
			}
			else if(Jnum[i] >= 13 && Jnum[i] <= 14)
			{
				Manager.GetInst().setInfo(Jnum[i].ToString() + "T", Team.Human);
			}
			else
			{
				Manager.GetInst().setInfo(Jnum[i].ToString() + "T", Team.None);
			}
		}
		
		Manager.GetInst ().setInfo ("endTime", 0.0);
	}

	IEnumerator myPESyncLoop()
	{
		if(PhotonNetwork.room != null)
		{
			if((int)(PhotonNetwork.room.customProperties["roomState"]) == roomState.Wait)
			{
				if((int)(PhotonNetwork.room.customProperties["startBtn"]) == 1)
				{
					myPESync_Play ();
				}
				else
				{
					myPESync_Wait ();
				}
			}
			else if((int)(PhotonNetwork.room.customProperties["roomState"]) == roomState.Play)
			{
				myPESync_Play ();
			}
			else if((int)(PhotonNetwork.room.customProperties["roomState"]) == roomState.End)
			{
				myPESync_End ();
			}
		}
		
		yield return new WaitForSeconds(0.2f);
		// Restarts itself as a new coroutine every 0.2 s.
		StartCoroutine (myPESyncLoop ());
	} 

	public void myPESync_Wait()
	{
		if((int)(PhotonNetwork.room.customProperties["roomMode"]) != 2)
		{
			if(PhotonNetwork.isMasterClient)
			{
				buttonObj[0].active = true; //클라이언트가 방장일 경우 출력
				buttonObj[1].active = false;
				buttonObj[2].active = false;
			}
			else
			{
				buttonObj[0].active = false; //클라이언트가 방장이 아닐 경우 출력
				buttonObj[1].active = true;
				buttonObj[2].active = false;
			}
		}
		else
		{
			buttonObj[0].active = false;
			buttonObj[1].active = true;
			buttonObj[2].active = false;
		}
	}
	
	public void myPESync_Play()
	{
		buttonObj[0].active = false;
		buttonObj[1].active = false;
		buttonObj[2].active = false;
	}
	
	public void myPESync_End()
	{
		if(rwsw == false)
		{
			buttonObj[0].active = false;
			buttonObj[1].active = false;
			buttonObj[2].active = true;
		}
		else
		{
			buttonObj[0].active = false;
			buttonObj[1].active = true;
			buttonObj[2].active = false;
		}
	}

	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		if(propertiesThatChanged.ContainsKey("startBtn"))
		{
			if((int)propertiesThatChanged["startBtn"] == 1)
			{
				myPESync_Play ();
				
				// When rcObjTemp is set, clients only hide the buttons and skip both the notice
				// and the delayed start.
				if(Manager_play.GetInst().rcObjTemp != null)
				{return;}
				
				Chat_wait.GetInst().system_sync ("곧 게임이 시작됩니다.");
				
				if(PhotonNetwork.isMasterClient)
				{
					// Only the master client confirms the start, one second later, through
					// startFunc.
					Invoke ("startFunc", 1f);
				}
			}
			else if((int)propertiesThatChanged["startBtn"] == 2)
			{
				myPESync_Wait ();
			}
		}
		
		if(propertiesThatChanged.ContainsKey("MasterNotice"))
		{
			Chat_wait.GetInst().system_sync (propertiesThatChanged["MasterNotice"].ToString());
		}
		
		// PO is split by unit[2]; the kick applies only while roomState is Wait and the local
		// playerName is one of the parts.
		if(propertiesThatChanged.ContainsKey("PO") && (int)PhotonNetwork.room.customProperties["roomState"] == roomState.Wait &&
		   System.Array.IndexOf(System.Text.RegularExpressions.Regex.Split(propertiesThatChanged["PO"].ToString(), Manager.GetInst().unit[2]), PhotonNetwork.playerName) >= 0)
		{ //강제 퇴장
			PhotonNetwork.LeaveRoom();
			OutNotice.GetInst().noticeObj.active = true;
		}
	}
}
