/*
 * Lets a living player lengthen or shorten the day phase once per day through room properties
 * named day+"TC_Up"+seat and day+"TC_Down"+seat. Only a value of 0 allows a request. A request
 * writes 1 to the chosen key and 2 to the other, so only one adjustment is possible per day. Every
 * client's property-change handler reacts to a 1: it announces it in chat, or overwrites it with 2
 * when the remaining time is past the limit. buttonState shows only the button that applies to the
 * current remaining time.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;

public class TimeControl : MonoBehaviour {

	public GameObject TCObj;
	//0 : 연장 버튼
	//1 : 단축 버튼
	public UISprite[] timeBtn;

	private static TimeControl inst = null;
	public static TimeControl GetInst() { return inst; } 
	void Awake() { inst = this; }

	void Start () {
		if(PhotonNetwork.isMasterClient) { 
		}
	}

	/// <summary>
	/// Writes 0 for every day index from 0 to maxDay-1 and seat from 1 to list_7's length; maxDay 2
	/// with 3 seats gives 12 properties.
	/// </summary>
	void initInfoSet() {
		for(int i=0;i<Manager_play.GetInst().maxDay;i++) { //일차 변수 생성(상시 체크)
			for(int j=1;j<playerList.GetInst().list_7.GetLength(0)+1;j++) { //플레이어수 생성(상시 체크)
				Manager.GetInst().setInfo(i+"TC_Up"+j,0); //TimeControl[day][j]=0
				Manager.GetInst().setInfo(i+"TC_Down"+j,0);
			}
		}
	}

	public void TCOpen() {

		// Chain of seat, then job, then that job's HP; a player at 0 HP or less gets no buttons.
		int myPos = mj_hp_1(Manager_play.GetInst().rcTemp[0]);
		int myJob = mj_hp_2(myPos.ToString());
		int myHp = mj_hp_3(myJob.ToString());

		if(myHp<=0) { return; }

		timeBtn[0].gameObject.active = true;
		timeBtn[1].gameObject.active = true;

		// Full alpha undoes the dimming from a request made on an earlier day.
		timeBtn[0].alpha = 1.0f;
		timeBtn[1].alpha = 1.0f;

		TCObj.active = true;
	}
	public void TCClose() {
		TCObj.active = false;
	}

	public void time_up() { //시간 연장

		Manager_play.GetInst().timeCheck();

		// Extension is accepted only in phase 0 with under 20 seconds left; otherwise nothing
		// happens and no message is shown.
		if(Manager_play.GetInst().time==0 && Manager_play.GetInst().cTime<20) {
			if((int)PhotonNetwork.room.customProperties[
				Manager_play.GetInst().day+"TC_Up"+
				((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
				]==0) { //1회 한정
				timeBtn[0].alpha = 0.5f;
				timeBtn[1].alpha = 0.5f;

				// 1 marks the request for the handler; 2 on the other key blocks shortening the
				// same day.
				Manager.GetInst().setInfo(
					Manager_play.GetInst().day+"TC_Up"+
					((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
					,1);

				Manager.GetInst().setInfo(
					Manager_play.GetInst().day+"TC_Down"+
					((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
					,2);

				Manager_play.GetInst().timeCheck();
			}
			else {
				Chat_wait.GetInst().system_sync("하루에 한 번만 시간 조정이 가능합니다.");
			}
		}
	}

	public void time_down() { //시간 단축

		Manager_play.GetInst().timeCheck();

		// Mirrors time_up: shortening needs 20 or more seconds left, so at any moment only one of
		// the two applies, matching buttonState.
		if(Manager_play.GetInst().time==0 && Manager_play.GetInst().cTime>=20) {

			if((int)PhotonNetwork.room.customProperties[
				Manager_play.GetInst().day+"TC_Down"+
				((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
				]==0) { //1회 한정
				timeBtn[0].alpha = 0.5f;
				timeBtn[1].alpha = 0.5f;

				Manager.GetInst().setInfo(
					Manager_play.GetInst().day+"TC_Up"+
					((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
					,2);

				Manager.GetInst().setInfo(
					Manager_play.GetInst().day+"TC_Down"+
					((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
					,1);

				Manager_play.GetInst().timeCheck();
			}
			else {
				Chat_wait.GetInst().system_sync("하루에 한 번만 시간 조정이 가능합니다.");
			}
		}

		Manager_play.GetInst().timeCheck();
	}

	/// <summary>
	/// Reads the seat stored under the given name plus "P".
	/// </summary>
	private int mj_hp_1 (string value) { 
		return (int)PhotonNetwork.room.customProperties[value+"P"];
	}
	private int mj_hp_2 (string value) { 
		return (int)PhotonNetwork.room.customProperties[value];
	}
	/// <summary>
	/// Reads the HP stored under the job id plus "HP".
	/// </summary>
	private int mj_hp_3 (string value) { 
		return (int)PhotonNetwork.room.customProperties[value+"HP"];
	}

	public void buttonState() {

		int myPos = mj_hp_1(Manager_play.GetInst().rcTemp[0]);
		int myJob = mj_hp_2(myPos.ToString());
		int myHp = mj_hp_3(myJob.ToString());

		if(myHp<=0) { //플레이어 사망시
			TCObj.active = false;
			return;
		}

		// Controls appear only from day 1 on, during phase 0.
		if(Manager_play.GetInst().day>0 && Manager_play.GetInst().time==0) {
			TCObj.active = true;

			// With 25 seconds left only the shorten button shows; with 15 only the extend button.
			if(Manager_play.GetInst().cTime >= 20) {
				timeBtn[0].gameObject.active = false;
				timeBtn[1].gameObject.active = true;
			}
			else {
				timeBtn[0].gameObject.active = true;
				timeBtn[1].gameObject.active = false;
			}
		}
		else {
			TCObj.active = false;
		}
	}

    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) {

		// Changes are ignored while rcObjTemp is set.
		if(Manager_play.GetInst().rcObjTemp!=null) { //ReconnectHandler가 있을때
			return;
		}

		if(Manager_play.GetInst().time!=0) {
			return;
		}

		//TimeControl
		for(int i=0;i<Manager_play.GetInst().maxDay;i++) {
			for(int j=1;j<playerList.GetInst().list_7.GetLength(0)+1;j++) {

				// Scans every day and seat pair; only a value of exactly 1 is acted on.
				if(propertiesThatChanged.ContainsKey(i+"TC_Up"+j) && //시간 추가
					(int)propertiesThatChanged[i+"TC_Up"+j]==1) {
					Manager_play.GetInst().timeCheck();
					// A request made with more than 50 seconds left is set to 2 instead of being
					// announced.
					if(Manager_play.GetInst().cTime>50) {
						Manager.GetInst().setInfo(i+"TC_Up"+j,2);
					}
					else { 
						Chat_wait.GetInst().system_sync("[DDDD00]"+j+"번[-] 플레이어가 시간을 [00ff00]연장[-]하였습니다.");
					}
					Manager_play.GetInst().timeCheck();
				}
				else if(propertiesThatChanged.ContainsKey(i+"TC_Down"+j) && //시간 삭감
					(int)propertiesThatChanged[i+"TC_Down"+j]==1) {
					Manager_play.GetInst().timeCheck();
					// Shortening with under 4 seconds left is likewise set to 2 without a message.
					if(Manager_play.GetInst().cTime<4) { 
						Manager.GetInst().setInfo(i+"TC_Down"+j,2);
					}
					else { 
						Chat_wait.GetInst().system_sync("[DDDD00]"+j+"번[-] 플레이어가 시간을 [ff0000]단축[-]하였습니다.");
					}
					Manager_play.GetInst().timeCheck();
				}
			}
		}
    }
}
