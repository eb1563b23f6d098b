/*
 * Picks one living player other than the player themself to protect. Enabling switches on the
 * eligible seat buttons and then posts a prompt. targetSelect hides the panel, stores the chosen
 * seat under a key built from the current day, calls jc with jt[4] and posts a confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_5 : MonoBehaviour {
	public UISprite[] targetBtn;
    public List<int> selectTemp = new List<int>();

    void OnEnable () {
		for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn[i-1].active = false;
			}else{
				if((int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[i.ToString()].ToString()+"HP"] <= 0){
					targetBtn[i-1].active = false;
				}else{
					targetBtn[i-1].active = true;
				}
			}
		}
        Chat_wait.GetInst().system_sync("[DDDD00]늑대인간의 공격으로 부터 보호할 플레이어를 선택해주세요.");
	}
	
	public void targetSelect(string target){
		Skill.GetInst().skillObj[5].active = false;
		
		// A target of 0 or below posts the error message instead, and a non-numeric string makes
		// Convert.ToInt32 throw.
		if(System.Convert.ToInt32(target) > 0){
			// The key prefixes the day, so day 2 gives "2S5" and each day keeps its own choice.
			Manager.GetInst().setInfo(Manager_play.GetInst().day + "S5", System.Convert.ToInt32(target));
			Manager.GetInst().jc(Manager.GetInst().jt[4]);
			
			Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어를 [ff0000]보호[-]합니다.");
		}else{
			Chat_wait.GetInst().system_sync("경비병 스킬 오류");
		}
	}
}
