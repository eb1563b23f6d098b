/*
 * Lets the player choose one living player other than themself as a target. Enabling posts a chat
 * notice and switches on one button per eligible seat, and a button's handler hides the panel and
 * records the chosen seat in room state under a key built from the current day.
 */
using UnityEngine;

public class Skill_14 : MonoBehaviour {
	public UISprite[] targetBtn;

	void OnEnable () {
		Chat_wait.GetInst().system_sync("[DDDD00]추적 대상이 공격에 죽으면 늑대인간이 누군지 알 수 있습니다.");
		
		// Seats run from 1 to roomMax, and seat i uses button i-1. The player's own seat is read
		// from the property named rcTemp[0] plus "P".
		for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn[i-1].active = false;
			}else{
				// The value stored under the seat number, followed by "HP", names that player's HP
				// property. For example, seat 3 holding 7 reads "7HP", and a value of 0 or below
				// hides the button.
				if((int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[i.ToString()].ToString()+"HP"] <= 0){
					targetBtn[i-1].active = false;
				}else{
					targetBtn[i-1].active = true;
				}
			}
		}
	}

	public void targetSelect(string target){
		Skill.GetInst().skillObj[14].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			Manager.GetInst().setInfo(Manager_play.GetInst().day + "S14", System.Convert.ToInt32(target));
			Manager.GetInst().jc(Manager.GetInst().jt[13]);
			Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어의 뒤를 밟아봅니다.");
		}else{
			Chat_wait.GetInst().system_sync("추적자 스킬 오류");
		}
	}
}
