/*
 * Shows a popup menu for a chosen player whose name is held in menuLabel[0]. menuOpen refuses once
 * the game has started, and shows menuObj[0] only to the master client. po appends the name to the
 * room's "PO" property, and profile opens a detail view.
 */
using UnityEngine;

public class playerMenu : MonoBehaviour {

	public GameObject menuDisplay;
	public GameObject[] menuObj;
	public UILabel[] menuLabel;
	
	public void menuOpen(){

		// With startBtn at 1 during Play, the menu is closed instead of opened.
		if((int)PhotonNetwork.room.customProperties["startBtn"] ==1 && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.Play){
			menuDisplay.active = false;
			return;
		}

		if(PhotonNetwork.playerName.Equals(PhotonNetwork.masterClient.name)){
			if(menuObj[0]!=null){
				menuObj[0].active =true;
			}
		}else{
			if(menuObj[0]!=null){
				menuObj[0].active =false;
			}
		}
		// Hides every job-selection object before showing the menu.
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("play_Job_select");
		for(int i=0;i<gameObjects.GetLength(0);i++){
			gameObjects[i].active=false;
		}
		menuLabel[1].text = menuLabel[0].text;
		menuDisplay.active = true;
	}
	public void menuClose(){
		menuDisplay.active = false;
	}
	
	public void po(){
		// po needs startBtn not at 1, a level of at least 20 from ui[3], and a target other than
		// the master client.
		if((int)PhotonNetwork.room.customProperties["startBtn"] ==1){
			menuDisplay.active = false;
			return;
		}
		if(Manager.GetInst().lv_func(Manager.GetInst().ui[3])<20){
			Chat_wait.GetInst().system_sync("20레벨 부터 사용하실 수 있습니다.");
			menuDisplay.active = false;
			return;
		}
		if(menuLabel[0].text.Equals(PhotonNetwork.masterClient.name)){
			Chat_wait.GetInst().system_sync("방장은 강제 퇴장시킬 수 없습니다.");
			menuDisplay.active = false;
			return;
		}
		// "PO" grows as a list: each call appends the name followed by unit[2] to the existing
		// value.
		string temp = (string)PhotonNetwork.room.customProperties["PO"];
		Manager.GetInst().setInfo("PO",temp+menuLabel[0].text+Manager.GetInst().unit[2]);
		menuDisplay.active = false;
	}

	public void profile(string value){
		Player_detail.GetInst().playerView(value);
		menuDisplay.active = false;
	}
}
