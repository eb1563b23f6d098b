/*
 * Drives the top bar. While the room waits, waitBarSyncLoop refreshes room name, maker, master,
 * mode and secret every half second. In play, playBarUpdate shows the player's job and a text for
 * the current phase. It opens the time, vote, yes/no or skill panel once on entering their phase
 * and closes it when the phase changes. Phase 7 on the master client also closes off unused day
 * skips and time-control requests. endBarOpen hides every bar.
 */
using UnityEngine;
using System.Collections;

public class TopBar : MonoBehaviour {

	/// <summary>
	/// Entry 0 is the wait bar outside mode 2, entry 4 the wait bar in mode 2, entry 1 the play
	/// bar; endBarOpen hides all five.
	/// </summary>
	public GameObject[] barObj;
	public UILabel[] waitBarLabel;
	public GameObject publicBtn; //공개 전환 버튼

	public UISprite playJobSprite;
	public UILabel[] playJobLabel;
	public GameObject[] playDayObj;
	public UILabel[] playDayLabel;
	public UILabel[] playInfoLabel;

	public UILabel playNotice;

	/// <summary>
	/// One flag per phase number that opens a panel (0, 2, 5, 8); a set flag means that panel is
	/// open.
	/// </summary>
	public bool[] tsw;

	private static TopBar inst = null;
	public static TopBar GetInst() { return inst; } 
	void Awake() { inst = this; }

	void Start () {
		StartCoroutine(waitBarSyncLoop());

		// Sized from maxDay but indexed by phase numbers up to 8, so maxDay must be at least 9.
		tsw = new bool[Manager_play.GetInst().maxDay];
	}

	public void waitBarOpen () {
		waitBarLabel[0].text = PhotonNetwork.room.name;
		waitBarLabel[1].text = PhotonNetwork.room.customProperties["roomMaker"].ToString();
		waitBarLabel[2].text = PhotonNetwork.masterClient.name;
		// The roomMode number indexes both modeName and modeColor, so both need an entry for each
		// mode.
		waitBarLabel[3].text = Manager.GetInst().modeName[System.Convert.ToInt32(PhotonNetwork.room.customProperties["roomMode"].ToString())];
		waitBarLabel[3].color = Manager.GetInst().modeColor[System.Convert.ToInt32(PhotonNetwork.room.customProperties["roomMode"].ToString())];

		// A zero-length roomSecret selects the public-room text.
		if(PhotonNetwork.room.customProperties["roomSecret"].ToString().Length==0) { 
			waitBarLabel[4].text = "공개방";
		}
		else { 
			waitBarLabel[4].text = "비밀방 - "+PhotonNetwork.room.customProperties["roomSecret"].ToString();
		}

		playInfoLabel[1].text = Manager.GetInst().modeName[System.Convert.ToInt32(PhotonNetwork.room.customProperties["roomMode"].ToString())];
		playInfoLabel[1].color = Manager.GetInst().modeColor[System.Convert.ToInt32(PhotonNetwork.room.customProperties["roomMode"].ToString())];

		if((int)PhotonNetwork.room.customProperties["roomMode"]!=2) { 
			barObj[0].active = true;
			barObj[4].active = false;
		}
		else { 
			barObj[0].active = false;
			barObj[4].active = true;
		}
		barObj[1].active = false;
		barObj[2].active = false;
		barObj[3].active = false;

		// Only the master of a room with a secret can make it public.
		if(PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties["roomSecret"].ToString().Length>0) { 
			publicBtn.active = true;
		}
		else { 
			publicBtn.active = false;
		}
	}

	/// <summary>
	/// Clearing the secret makes the next refresh show the public text and hide this button.
	/// </summary>
	public void secretTopublic() {
		Manager.GetInst().setInfo("roomSecret",string.Empty);
	}

	/// <summary>
	/// Refreshes, waits 0.5 s and restarts itself while the room is still waiting. It stops for
	/// good once the state changes or the room is gone, since only Start launches it.
	/// </summary>
	IEnumerator waitBarSyncLoop() {
		if(PhotonNetwork.room!=null && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.Wait) {
			waitBarOpen();
		}

		yield return new WaitForSeconds(0.5f);

		if(PhotonNetwork.room!=null && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.Wait) {
			StartCoroutine(waitBarSyncLoop());
		}
	}


	
	public void playBarOpen() {
		barObj[0].active = false;
		barObj[1].active = true;
		barObj[2].active = false;
		barObj[3].active = false;
		barObj[4].active = false;

		playBarUpdate();
	}

	public void endBarOpen() {
		barObj[0].active = false;
		barObj[1].active = false;
		barObj[2].active = false;
		barObj[3].active = false;
		barObj[4].active = false;
	}

	/// <summary>
	/// For phases 1, 3, 6, 7 and 9 the label text itself serves as the flag, so their one-time
	/// actions run only on entering the phase.
	/// </summary>
	public void playBarUpdate() {

		//직업 이미지 변경
		playJobSprite.spriteName = ((int)PhotonNetwork.room.customProperties[
							((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
							]).ToString();

		//직업 이름 변경
		playJobLabel[0].text = Manager.GetInst().jname[
								(int)PhotonNetwork.room.customProperties[
									((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
								]];

		//직업 설명 변경
		playJobLabel[1].text = Manager.GetInst().jinfo[
								(int)PhotonNetwork.room.customProperties[
									((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
								]];

		//낮 - 밤 - 낮 - 밤 변경
		int time = Manager_play.GetInst().time;

		// Entries may be null. If the current phase has no object, nothing is switched.
		if(playDayObj[time]!=null) {
			for(int i=0;i<playDayObj.GetLength(0);i++) {
				if(i==time) { 
					playDayObj[i].active = true;
				}
				else if(playDayObj[i]!=null) { 
						playDayObj[i].active = false;
				}
			}
		}

		//게임 정보 변경
		//0 : 아침
		//2 : 아침 투표
		//4 : 아침 확인 시간
		//5 : 밤
		//8 : 밤 시간
		if(time==0 || time==2 || time==4 || time==5 || time==8) {
			// Only these phases show the remaining-time countdown.
			playInfoLabel[0].text = "남은 시간 : "+Manager_play.GetInst().cTime+"초";

			if(time==0) {
				if(tsw[0]==false) { 
					//시간 조절 버튼 출력
					tsw[0] = true;
					TimeControl.GetInst().TCOpen();
				}
			}

			if(time==2) {
				if(tsw[2]==false) { 
					//투표 오브젝트 오픈
					tsw[2] = true;
					Vote.GetInst().voteOpen();
				}
				//투표 결과 확인
				Vote.GetInst().voteSync();
			}
			if(time==5) {
				if(tsw[5]==false) { 
					//투표 오브젝트 오픈
					tsw[5] = true;
					Vote.GetInst().yesornoOpen();
				}
				//투표 결과 확인
				Vote.GetInst().yesornoDisplay();
			}
			if(time==8) {
				if(tsw[8]==false) { 
					//오브젝트 오픈
					tsw[8] = true;
					Skill.GetInst().skillOpen();
				}
			}
		}
		else if(time==1) { //투표 알림
			if(!playInfoLabel[0].text.Equals("잠시후 투표시간 입니다.")) {
				playInfoLabel[0].text = "잠시후 투표시간 입니다.";
				Manager_play.GetInst().bgColorStart(2); //배경색 변경
				Chat_wait.GetInst().system_sync("[00DD00]잠시후 투표시간 입니다.[sub]("+Manager_play.GetInst().day+")");
			}
		}
		else if(time==3) { //투표 결과 확인중
			if(!playInfoLabel[0].text.Equals("투표 결과 확인중...")) {
				playInfoLabel[0].text = "투표 결과 확인중...";
				Chat_wait.GetInst().system_sync("[00DD00]투표 결과 확인중...[sub]("+Manager_play.GetInst().day+")");
				Vote.GetInst().Invoke_voteResultSync();
			}
		}
		else if(time==6) { //찬반투표 결과 확인중
			if(!playInfoLabel[0].text.Equals("찬반 투표 결과 확인중...")) {
				playInfoLabel[0].text = "찬반 투표 결과 확인중...";
				Chat_wait.GetInst().system_sync("[00DD00]찬반 투표 결과 확인중...[sub]("+Manager_play.GetInst().day+")");
				Vote.GetInst().Invoke_yesornoSync();
			}
		}
		else if(time==7) { //밤 알림
			if(!playInfoLabel[0].text.Equals("잠시후 밤이 됩니다.")) {
				playInfoLabel[0].text = "잠시후 밤이 됩니다.";
				Manager_play.GetInst().bgColorStart(0); //배경색 변경
				Chat_wait.GetInst().system_sync("[00DD00]잠시후 밤이 됩니다.[sub]("+Manager_play.GetInst().day+")");

				// Only the master client, and only when rcObjTemp is unset, does this. For each
				// day up to the current one, unused entries (0) become 2. With day 1 and roomMax
				// 8, that is 2 skip keys and 32 time-control keys.
				if(Manager_play.GetInst().rcObjTemp==null) {
					if(PhotonNetwork.isMasterClient) { 
						for(int i=0;i<=Manager_play.GetInst().day;i++) { //낮 투표 스킵 변수 생성

							if((int)PhotonNetwork.room.customProperties[i+"Skip_4_5_6"]==0) {
								Manager.GetInst().setInfo(i+"Skip_4_5_6",2);
							}
						}

						for(int i=0;i<=Manager_play.GetInst().day;i++) { //시간 변경 신청 초기화
							for(int j=1;j<(int)PhotonNetwork.room.customProperties["roomMax"]+1;j++) {

								if((int)PhotonNetwork.room.customProperties[i+"TC_Up"+j]==0) {
									Manager.GetInst().setInfo(i+"TC_Up"+j,2);
								}
							
								if((int)PhotonNetwork.room.customProperties[i+"TC_Down"+j]==0) {
									Manager.GetInst().setInfo(i+"TC_Down"+j,2);
								}
							}
						}
					}
				}
			}
		}
		else if(time==9) { //아침 알림
			if(!playInfoLabel[0].text.Equals("잠시후 아침이 됩니다.")) {
				playInfoLabel[0].text = "잠시후 아침이 됩니다.";
				Manager_play.GetInst().bgColorStart(1); //배경색 변경
				Chat_wait.GetInst().system_sync("[00DD00]잠시후 아침이 됩니다.[sub]("+(Manager_play.GetInst().day+1)+")");
				Skill.GetInst().Invoke_skillSync();

				//능력 사용 오브젝트 강제 닫기
				GameObject[] jobSelects = GameObject.FindGameObjectsWithTag("play_Job_select");
				for(int i=0;i<jobSelects.GetLength(0);i++) {
					jobSelects[i].active = false;
				}
			}
		}

		/////////////////////////////////////////////////

		if(time!=0) { //시간 버튼 닫기
			// These checks run on every update, so a panel opened earlier is closed once its phase
			// ends. Its flag is reset so it can reopen the next time that phase begins.
			if(tsw[0]==true) { 
				tsw[0] = false;
				TimeControl.GetInst().TCClose();
			}
		}

		if(time!=2) { //투표창 닫기
			if(tsw[2]==true) { 
				tsw[2] = false;
				Vote.GetInst().voteClose();
			}
		}

		if(time!=5) { //찬반투표창 닫기
			if(tsw[5]==true) { 
				tsw[5] = false;
				Vote.GetInst().yesornoClose();
			}
		}

		if(time!=8) { //능력창 닫기
			if(tsw[8]==true) { 
				tsw[8] = false;
				Skill.GetInst().skillClose();
			}
		}
	}

}
