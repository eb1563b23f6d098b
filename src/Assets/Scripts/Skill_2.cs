/*
 * Drives a two-skill panel. Enabling returns to panel 0, dims each skill button whose use is
 * already recorded in room properties, and fills two target button sets. skillBtn switches panels
 * only after checking those same records. Both target handlers look up the target's job index,
 * compare its jname entry with entries 1 and 8, write the result to room properties and, when ajm
 * is set, reveal sprites in playerList.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_2 : MonoBehaviour {
	public GameObject[] sObj;
	public UISprite[] targetBtn;
	public UISprite[] targetBtn_2;
	
	public int type = 0;
	
	public UISprite[] skillBtnObj;
	
	/// <summary>
	/// Seats in this list get their button in the first target set hidden on enable.
	/// </summary>
	public List<int> selectTemp = new List<int>();
	
	void OnEnable () {
		// Resetting type means only panel 0 is visible each time the panel opens.
		type = 0;
		for(int i = 0; i < sObj.GetLength(0); i++){
			if(i == type){
				sObj[i].active = true;
			}else{
				sObj[i].active = false;
			}
		}
		
		for(int i = 0; i < skillBtnObj.GetLength(0); i++){
			skillBtnObj[i].alpha = 1;
		}
		
		// A nonzero S2_1 entry on any day from 0 to maxDay-1 dims button 0.
		for(int j = 0; j < Manager_play.GetInst().maxDay; j++){
			if((int)PhotonNetwork.room.customProperties[j + "S2_1"] > 0){
				skillBtnObj[0].alpha = 0.5f;
			}
		}
		
		// S2_2 is a single room-wide value rather than a per-day one, so once it is set, button 1
		// stays dimmed.
		if((int)PhotonNetwork.room.customProperties["S2_2"] > 0){
			skillBtnObj[1].alpha = 0.5f;
		}
		
		// The first set hides the player's own seat, dead players and seats in selectTemp.
		for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn[i-1].active = false;
			}else{
				if((int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[i.ToString()].ToString()+"HP"] <= 0){
					targetBtn[i-1].active = false;
				}else{
					bool swTemp = false;
					for(int j = 0; j < selectTemp.Count; j++){
						if(i == selectTemp[j]){
							swTemp = true;
						}
					}
					if(!swTemp){
						targetBtn[i-1].active = true;
					}else{
						targetBtn[i-1].active = false;
					}
				}
			}
		}
		
		// The second set hides only the player's own seat, so dead players remain selectable here.
		for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn_2[i-1].active = false;
			}else{
				targetBtn_2[i-1].active = true;
			}
		}
	}
	
	public void skillBtn(string skill){
		// type is assigned before the checks, so a call that returns early leaves type changed
		// while the visible panels stay as they were.
		type = System.Convert.ToInt32(skill);
		
		bool sw = true;
		for(int i = 0; i < Manager_play.GetInst().maxDay; i++){
			// The loop does not stop at the first match, so one message is posted for each day
			// with a recorded find.
			if(type == 1 && (int)PhotonNetwork.room.customProperties[i + "S2_1"] > 0){
				Chat_wait.GetInst().system_sync("이미 늑대인간을 찾았습니다.");
				sw = false;
			}
		}
		
		if(!sw){return;}
		
		if(type == 2 && (int)PhotonNetwork.room.customProperties["S2_2"] > 0){
			Chat_wait.GetInst().system_sync("더 이상 독심술을 사용하실 수 없습니다.");
			return;
		}
		
		for(int i = 0; i < sObj.GetLength(0); i++){
			if(i == type){
				sObj[i].active = true;
			}else{
				sObj[i].active = false;
			}
		}
	}
	
	public void targetSelect(string target){
		Skill.GetInst().skillObj[2].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			Manager.GetInst().jc(Manager.GetInst().jt[1]);
			// The room property keyed by the target's seat number gives the job index. A match
			// means its name equals jname[1] or jname[8].
			if( (Manager.GetInst().jname[(int)PhotonNetwork.room.customProperties[target]] == Manager.GetInst().jname[1] ) || ( Manager.GetInst().jname[(int)PhotonNetwork.room.customProperties[target]] == Manager.GetInst().jname[8] )){
				Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 늑대인간 입니다!");
				// The target is stored under the day key, and the player's own seat is stored
				// under the plain "S2_1" key.
				Manager.GetInst().setInfo(Manager_play.GetInst().day + "S2_1", System.Convert.ToInt32(target));
				Manager.GetInst().setInfo("S2_1", (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]);
				
				if(Manager.GetInst().ajm){
					for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
						// Every seat whose job equals the value d returns for en[1] or en[8] has
						// its sprite set to its job number and its DJSW flag raised.
						if( (int)PhotonNetwork.room.customProperties[i.ToString()] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[1])) || (int)PhotonNetwork.room.customProperties[i.ToString()] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[8]))){
							playerList.GetInst().list_7[i-1].playSprite[0].spriteName = PhotonNetwork.room.customProperties[i.ToString()].ToString();
							playerList.GetInst().DJSW[i-1] = true;
						}
					}
				}
				Chat.GetInst().chatBtnObj[1].gameObject.active = true;
			}else{
				Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 늑대인간이 아닙니다...");
			}
		}else{
			Chat_wait.GetInst().system_sync("배신자 스킬 오류");
		}
	}
	
	public void targetSelect_2(string target){
		Skill.GetInst().skillObj[2].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			// S2_2 is written before the job check, so the second skill is dimmed on the next
			// enable whatever the result.
			Manager.GetInst().setInfo("S2_2", System.Convert.ToInt32(target));
			Manager.GetInst().jc(Manager.GetInst().jt[1]);
			
			// job and jobName are read once and reused in the closing message for both branches.
			int job = (int)PhotonNetwork.room.customProperties[target];
			string jobName = Manager.GetInst().jname[job];
			
			if( (Manager.GetInst().jname[(int)PhotonNetwork.room.customProperties[target]] == Manager.GetInst().jname[1] ) || ( Manager.GetInst().jname[(int)PhotonNetwork.room.customProperties[target]] == Manager.GetInst().jname[8] )){
				Manager.GetInst().setInfo(Manager_play.GetInst().day + "S2_1", System.Convert.ToInt32(target));
				Manager.GetInst().setInfo("S2_1", (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]);
				Chat.GetInst().chatBtnObj[1].gameObject.active = true;
				
				if(Manager.GetInst().ajm){
					for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
						if( (int)PhotonNetwork.room.customProperties[i.ToString()] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[1])) || (int)PhotonNetwork.room.customProperties[i.ToString()] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[8]))){
							playerList.GetInst().list_7[i-1].playSprite[0].spriteName = PhotonNetwork.room.customProperties[i.ToString()].ToString();
							playerList.GetInst().DJSW[i-1] = true;
						}
					}
				}
			}else{
				if(Manager.GetInst().ajm){
					// On a non-match, only the target's own entry at index target-1 is revealed.
					playerList.GetInst().list_7[System.Convert.ToInt32(target) - 1].playSprite[0].spriteName = job.ToString();
					playerList.GetInst().DJSW[System.Convert.ToInt32(target) - 1] = true;
				}
			}
			// This message is posted for every positive target, whether or not it matched.
			Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 [ff0000]" + jobName + "[-] 입니다.");
		}else{
			Chat_wait.GetInst().system_sync("배신자 스킬 오류");
		}
	}
}
