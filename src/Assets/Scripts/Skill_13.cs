/*
 * Lets the player pick one other living seat as a skill target and records that choice. OnEnable
 * turns each seat's button on or off from room properties. targetSelect is called with the seat
 * number and hides the skill panel. It then resets S13_Count and stores the target under the
 * current day's S13 key. It also posts chat lines, with an extra reveal when the target holds job
 * id 12.
 */
using UnityEngine;

public class Skill_13 : MonoBehaviour {
	public UISprite[] targetBtn;

	void OnEnable () {
		// Seats run from 1 to roomMax, and button i-1 belongs to seat i. A seat's job id is the
		// room property keyed by the seat number, and that job's HP is keyed by the job id plus
		// "HP".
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
	}

	public void targetSelect(string target){
		Skill.GetInst().skillObj[13].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			// The count is zeroed before the day's target is stored.
			Manager.GetInst().setInfo("S13_Count", 0);
			Manager.GetInst().setInfo(Manager_play.GetInst().day + "S13", System.Convert.ToInt32(target));
			Manager.GetInst().jc(Manager.GetInst().jt[12]);
			Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어에게 [ff0000]암살[-]을 사용 하였습니다.");
			
			if((int)PhotonNetwork.room.customProperties[target] == 12){
				Chat_wait.GetInst().system_sync("[DDDD00]쥐인간은 암살로 죽일 수 없습니다.");
				if(Manager.GetInst().ajm){
					playerList.GetInst().list_7[System.Convert.ToInt32(target) - 1].playSprite[0].spriteName = "12";
					playerList.GetInst().DJSW[System.Convert.ToInt32(target) - 1] = true;
				}
			}
		}else{
			Chat_wait.GetInst().system_sync("살인자 스킬 오류");
		}
	}
}
