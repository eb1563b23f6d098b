/*
 * Lets the player test one other seat, dead or alive, against the job named by jname[2]. OnEnable
 * shows every seat's button except the caller's. targetSelect compares job names, posts a yes or
 * no line and, on a match, stores the seat under S9. A first match by a job 9 player before day 3
 * fires a one-time q_jc[8] call.
 */
using UnityEngine;

public class Skill_9 : MonoBehaviour {
	public UISprite[] targetBtn;
	
	void OnEnable () {
		for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn[i-1].active = false;
			}else{
				targetBtn[i-1].active = true;
			}
		}
	}
	
	public void targetSelect(string target){
		Skill.GetInst().skillObj[9].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			Manager.GetInst().jc(Manager.GetInst().jt[8]);
			// Names are compared rather than ids, so any job whose jname entry equals jname[2]
			// counts as a match.
			if( (Manager.GetInst().jname[(int)PhotonNetwork.room.customProperties[target]] == Manager.GetInst().jname[2]) ){
				Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 배신자 입니다!");
				Manager.GetInst().setInfo("S9", System.Convert.ToInt32(target));
				if(Manager.GetInst().ajm){
					// The sprite name is set to the target's job id as text, the same form used by
					// the other skills.
					playerList.GetInst().list_7[System.Convert.ToInt32(target) - 1].playSprite[0].spriteName = PhotonNetwork.room.customProperties[target].ToString();
					playerList.GetInst().DJSW[System.Convert.ToInt32(target) - 1] = true;
				}
				
				int myPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];
				int job = (int)PhotonNetwork.room.customProperties[myPos.ToString()];
				
				if( job == 9 && !Skill.GetInst().jqsw[9] && Manager_play.GetInst().day < 3){
					Skill.GetInst().jqsw[9] = true;
					Manager.GetInst().qu(Manager.GetInst().q_jc[8]);
				}
			}else{
				Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 배신자가 아닙니다...");
			}
		}else{
			Chat_wait.GetInst().system_sync("감시자 스킬 오류");
		}
	}
}
