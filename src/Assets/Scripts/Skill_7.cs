/*
 * Gives the player a notice button in chat unless their seat was seduced for the current day. The
 * button is shown on enable and hidden on disable or after a send. Send_Notice passes the chat
 * input to Manager, stores the text under S7 and clears the input. After three notices by a job 7
 * player, it fires a one-time q_jc[6] call.
 */
using UnityEngine;

public class Skill_7 : MonoBehaviour {
	public int nCount = 0;
    
	void OnEnable () {
		// This key matches the one that Skill_8.S8_target writes for the following day, so a seat
		// picked there on day 1 is read here as "2S8" on day 2.
		int seducedPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().day + "S8"];
		int myPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];

		if(seducedPos == myPos){
			Chat_wait.GetInst().system_sync("[DDDD00]유혹에 걸려 공지를 하실 수 없습니다.");
		}else{
			Chat.GetInst().chatBtnObj[2].gameObject.active = true;
			Chat_wait.GetInst().system_sync("[DDDD00]공지로 시민팀을 도와주세요.");
		}
	}
	
	void OnDisable(){
		Chat.GetInst().chatBtnObj[2].gameObject.active = false;
	}
	
	public void Send_Notice(string notice){
		// An empty notice only posts a prompt, and the button stays visible.
		if(notice.Length > 0){
			Manager.GetInst().inputMessage(Chat.GetInst().chatInput);
			Manager.GetInst().setInfo("S7", notice);
			Manager.GetInst().jc(Manager.GetInst().jt[6]);
			Chat.GetInst().chatInput.value = string.Empty;
			Chat.GetInst().chatBtnObj[2].gameObject.active = false;
			
			nCount++;
			int myPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];
			int job = (int)PhotonNetwork.room.customProperties[myPos.ToString()];
			
			if( job == 7 && !Skill.GetInst().jqsw[7] && nCount >= 3){
				Skill.GetInst().jqsw[7] = true;
				Manager.GetInst().qu(Manager.GetInst().q_jc[6]);
			}
		}else{
			Chat_wait.GetInst().system_sync("공지 내용을 입력해 주세요.");
		}
	}
}
