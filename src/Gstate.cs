/*
 * Shows the end-of-game result screen and plays the win or loss sound. rsOpen runs once, guarded
 * by rsw. It stamps the room's end time if none is set, passes four values through Manager.e and
 * starts rs. rs posts those values with two user fields and, on an "ok" reply, fills rwTemp,
 * gemCount and the labels. It then writes the win/loss line and chat message and starts Manager's
 * update coroutines. showLabel later reveals the reward labels in timed pairs, then the button.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Gstate : MonoBehaviour {

	/// <summary>
	/// obj[0] is shown when a successful result arrives; obj[1] is toggled by rwOpen and rwClose.
	/// </summary>
	public GameObject[] obj;
	/// <summary>
	/// Indexed by the winner value after Manager.d, so it needs an entry for every winner value the
	/// server sends back.
	/// </summary>
	public GameObject[] rsobj;

	public UISprite[] rwSprite;
	/// <summary>
	/// Entries 0 to 2 take the name, record line and play time; entries from 3 on take rwTemp in
	/// order, so this array must be at least three longer than rwTemp.
	/// </summary>
	public UILabel[] rwLabel;

	public string[] tTemp;
	/// <summary>
	/// Filled in value pairs from the server reply in rs; rewardFunc instead fills eight entries.
	/// </summary>
	public string[] rwTemp;

	public GameObject[] Button;

	/// <summary>
	/// Set on the first rsOpen and never cleared here, so every later call returns at once.
	/// </summary>
	public bool rsw;

	/// <summary>
	/// Taken from the last field of the server reply; showButton_excute reveals gemObj only when it
	/// is above zero.
	/// </summary>
	public int gemCount;
	public GameObject gemObj;

	//승패소리 변수
	public int wSoundIndex;
	/// <summary>
	/// Holds sound effect ids, indexed by wSoundIndex 0 or 1 as set in rsOpen.
	/// </summary>
	public int[] wSound;

	private static Gstate inst = null;
	public static Gstate GetInst() { return inst; } 
	void Awake() { inst = this; }

	void Start () {
		//게임 결과 숫자
		for(int i=0;i<tTemp.GetLength(0);i++) { 
			// Each entry is replaced in place by the Manager.e result of its current text.
			tTemp[i] = Manager.GetInst().e(tTemp[i]);
		}
	}

	public void rsOpen (int value,int winJob) { //게임 결과 화면 열기

		if(rsw==true) { return; }
		rsw = true;

		TopBar.GetInst().endBarOpen();

		//게임 시간 입력
		if((double)PhotonNetwork.room.customProperties["endTime"]==0.0d) { 
			Manager.GetInst().setInfo("endTime",PhotonNetwork.time);
		}

		// Formatted with no decimals, so a difference of 125.6 becomes "126".
		string playTime = Manager.GetInst().e((Manager_play.GetInst().endTime-Manager_play.GetInst().initTime).ToString("#0"));
		string winner = Manager.GetInst().e(value.ToString());
		// Two-step lookup: rcTemp[0]+"P" gives this player's seat, and the seat as a key gives the
		// job id. For example, seat 3 reads property "3".
		string myJob = Manager.GetInst().e(
			(int)PhotonNetwork.room.customProperties[
				((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
			]
		);
		string roomMax = Manager.GetInst().e(PhotonNetwork.room.customProperties["roomMax"].ToString());

		StartCoroutine(rs(playTime,winner,myJob,roomMax));

		//승패소리 재생
		if(value<=1) { 
			wSoundIndex = value;
			// Invoke finds the method by name after one second, so renaming it breaks this
			// silently.
			Invoke("wSoundExcute",1.0f);
		}
		else if(winJob==12) { 
			wSoundIndex = 15;
			Invoke("wSoundExcute2",1.0f);
		}
	}

	void wSoundExcute() { //승패시 효과음
		Manager.GetInst().soundEffectExcute(wSound[wSoundIndex],0.4f);
	}
	void wSoundExcute2() { //승패시 효과음
		Manager.GetInst().soundEffectExcute(wSoundIndex,0.4f);
	}

	/// <summary>
	/// Stores the six inputs as strings. Entry 6 is i1+i3+i5 and entry 7 is i2+i4+i6; inputs
	/// 10,5,20,0,3,1 give "33" and "6".
	/// </summary>
	public void rewardFunc (int i1,int i2,int i3,int i4,int i5,int i6) {
		rwTemp[0] = i1.ToString();
		rwTemp[1] = i2.ToString();
		rwTemp[2] = i3.ToString();
		rwTemp[3] = i4.ToString();
		rwTemp[4] = i5.ToString();
		rwTemp[5] = i6.ToString();
		rwTemp[6] = (System.Convert.ToSingle(rwTemp[0])+System.Convert.ToSingle(rwTemp[2])+System.Convert.ToSingle(rwTemp[4])).ToString("#0");
		rwTemp[7] = (System.Convert.ToSingle(rwTemp[1])+System.Convert.ToSingle(rwTemp[3])+System.Convert.ToSingle(rwTemp[5])).ToString("#0");
	}

	/// <summary>
	/// All coroutines start now, so each delay counts from this call. Label pairs appear 0.3 s
	/// apart from 0.2 s, and the button comes at 1.7 s.
	/// </summary>
	public void showLabel () {
		StartCoroutine(showLabel_excute(0.2f,3));//소요 시간 출력
		StartCoroutine(showLabel_excute(0.2f,4));

		StartCoroutine(showLabel_excute(0.5f,5));//첫번째 경험치 출력
		StartCoroutine(showLabel_excute(0.5f,6));

		StartCoroutine(showLabel_excute(0.8f,7));//두번째 경험치 출력
		StartCoroutine(showLabel_excute(0.8f,8));

		StartCoroutine(showLabel_excute(1.1f,9));//첫번째 재화 출력
		StartCoroutine(showLabel_excute(1.1f,10));

		StartCoroutine(showLabel_excute(1.4f,11));//두번째 재화 출력
		StartCoroutine(showLabel_excute(1.4f,12));

		StartCoroutine(showButton_excute(1.7f));//버튼 출력
	}

	IEnumerator showLabel_excute (float time,int index) {

		yield return new WaitForSeconds(time);
		rwLabel[index].gameObject.active = true;

		// The odd indices are the first label of each pair, so the effect plays once per pair.
		if(index==3 || index==5 || index==7 || index==9 || index==11) { 
			Manager.GetInst().soundEffectExcute(6,0.5f);
		}
	}

	IEnumerator showButton_excute (float time) {

		yield return new WaitForSeconds(time);

		if(gemCount>0) {
			gemObj.active = true;
		}

		Button[0].active = true;
	}

	public void rwOpen () {
		obj[1].active = true;
		play_exit_button.GetInst().rwsw = true;
	}
	public void rwClose () {
		obj[1].active = false;
	}

	public IEnumerator rs(string playTime,string winner,string myJob,string roomMax) {

		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		sendData.AddField("i3",playTime);
		sendData.AddField("i4",winner);
		sendData.AddField("i5",myJob);
		sendData.AddField("i6",roomMax);

		WWW webSite = new WWW(U.R().L[9],sendData);
		yield return webSite;

		if(webSite.error==null) {
			// Anything but a leading "ok" ends the coroutine with no retry and no screen.
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")) {
				// The rest splits by unit[2] into records. All but the last split by unit[1] into
				// a pair for rwTemp, and the last is the gem count. Four records fill
				// rwTemp[0..5].
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2),Manager.GetInst().unit[2]);

				for(int i=0;i<temp.GetLength(0)-1;i++) {
					string[] temp2 = Regex.Split(temp[i],Manager.GetInst().unit[1]);
					rwTemp[i*2] = temp2[0];
					rwTemp[i*2+1] = temp2[1];
				}
				gemCount = System.Convert.ToInt32(temp[temp.GetLength(0)-1]);

				for(int i=0;i<rwTemp.GetLength(0);i++) {
					rwLabel[i+3].text = rwTemp[i];
				}

				// The job id as text is the sprite name, found with the same seat-then-job lookup
				// as in rsOpen.
				rwSprite[0].spriteName = ((int)PhotonNetwork.room.customProperties[
								((int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"]).ToString()
								]).ToString();
				rwLabel[0].text = Manager.GetInst().d(Manager.GetInst().ui[2]);
				int pt = System.Convert.ToInt32(Manager.GetInst().d(playTime));
				// Seconds become "mm : ss": 125 gives "02 : 05".
				rwLabel[2].text = (pt/60).ToString("#00")+" : "+(pt%60).ToString("#00");

				// Win means the decoded winner matches the team stored at myJob+"T": 0 Human, 1
				// Wolf, 2 Neutral. A roomMax matching en[7] or en[11] picks which ui count pair is
				// shown, and any other roomMax leaves the label unchanged.
				if(System.Convert.ToInt32(Manager.GetInst().d(winner))==0 && //결과지 딜레이
					(int)PhotonNetwork.room.customProperties[Manager.GetInst().d(myJob)+"T"]==Team.Human) { //승리

					if(roomMax.Equals(Manager.GetInst().en[7])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[8])+"승(+1) "+Manager.GetInst().d(Manager.GetInst().ui[9])+"패";
					}
					else if(roomMax.Equals(Manager.GetInst().en[11])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[10])+"승(+1) "+Manager.GetInst().d(Manager.GetInst().ui[11])+"패";
					}

					Manager.GetInst().qu(Manager.GetInst().q_wc[1]);

					Chat_wait.GetInst().system_sync("게임에서 [DDDD00]승리[-]하였습니다!");
				}
				else if(System.Convert.ToInt32(Manager.GetInst().d(winner))==1 && //결과지 딜레이
					(int)PhotonNetwork.room.customProperties[Manager.GetInst().d(myJob)+"T"]==Team.Wolf) { //승리

					if(roomMax.Equals(Manager.GetInst().en[7])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[8])+"승(+1) "+Manager.GetInst().d(Manager.GetInst().ui[9])+"패";
					}
					else if(roomMax.Equals(Manager.GetInst().en[11])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[10])+"승(+1) "+Manager.GetInst().d(Manager.GetInst().ui[11])+"패";
					}

					Manager.GetInst().qu(Manager.GetInst().q_wc[0]);

					Chat_wait.GetInst().system_sync("게임에서 [DDDD00]승리[-]하였습니다!");
				}
				else if(System.Convert.ToInt32(Manager.GetInst().d(winner))==2 && //결과지 딜레이
					(int)PhotonNetwork.room.customProperties[Manager.GetInst().d(myJob)+"T"]==Team.Neutral) { //승리

					if(roomMax.Equals(Manager.GetInst().en[7])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[8])+"승(+1) "+Manager.GetInst().d(Manager.GetInst().ui[9])+"패";
					}
					else if(roomMax.Equals(Manager.GetInst().en[11])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[10])+"승(+1) "+Manager.GetInst().d(Manager.GetInst().ui[11])+"패";
					}

					Manager.GetInst().qu(Manager.GetInst().q_wc[2]);

					Chat_wait.GetInst().system_sync("게임에서 [DDDD00]승리[-]하였습니다!");
				}
				else {
					if(roomMax.Equals(Manager.GetInst().en[7])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[8])+"승 "+Manager.GetInst().d(Manager.GetInst().ui[9])+"패(+1)";
					}
					else if(roomMax.Equals(Manager.GetInst().en[11])) {
						rwLabel[1].text = Manager.GetInst().d(Manager.GetInst().ui[10])+"승 "+Manager.GetInst().d(Manager.GetInst().ui[11])+"패(+1)";
					}

					Chat_wait.GetInst().system_sync("게임에서 [FF0000]패배[-]하였습니다...");
				}
				
				Chat.GetInst().chatBtnObj[1].active = false;
				Chat.GetInst().chatBtnObj[2].active = false;
				Chat.GetInst().chatBtnObj[3].active = false;

				obj[0].active = true;
				rsobj[System.Convert.ToInt32(Manager.GetInst().d(winner))].active = true;

				//경험치,재화 수령
				StartCoroutine(Manager.GetInst().update_xp());
				StartCoroutine(Manager.GetInst().update_currency());
				StartCoroutine(Manager.GetInst().update_record());

				//다시 플레이 통계 기록
				if((int)PhotonNetwork.room.customProperties["roomMode"]==1 && PhotonNetwork.isMasterClient) { 
					StartCoroutine(rt(winner));
				}
			}
		}
		else {
			// On a request error, the same arguments are sent again, repeating until a request
			// completes without error.
			StartCoroutine(rs(playTime,winner,myJob,roomMax));
		}
	}

	/// <summary>
	/// Posts the winner with two user fields, ignores the reply text and restarts itself on any
	/// error.
	/// </summary>
	public IEnumerator rt(string winner) { //다시 플레이 통계 기록

		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		sendData.AddField("i3",winner);

		WWW webSite = new WWW(U.R().L[55],sendData);
		yield return webSite;

		if(webSite.error!=null) {
			StartCoroutine(rt(winner));
		}
	}
}
