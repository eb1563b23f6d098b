/*
 * Lets the player reveal the job of one dead seat per use and counts the reveals. OnEnable picks
 * the panel by day, as Skill_4 does. It then shows only the seats whose job HP is zero or below
 * and that are not yet in selectTemp. targetSelect looks up the job name through Manager.jname and
 * posts it. After the third reveal by a job 6 player, it fires a one-time q_jc[5] call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_6 : MonoBehaviour {
	public GameObject[] sObj;
	public UISprite[] targetBtn;
	public int vCount = 0;

	public List<int> selectTemp = new List<int>();

	void OnEnable () {
        if (Manager_play.GetInst().day > 0)
        {
            sObj[0].active = false;
            sObj[1].active = true;
            Chat_wait.GetInst().system_sync("[DDDD00]스킬로 죽은 플레이어의 직업을 확인해 보세요.");
        }
        else
        {
            sObj[0].active = true;
            sObj[1].active = false;
            Chat_wait.GetInst().system_sync("[DDDD00]1일째 밤부터 스킬 사용가능 합니다.");
        }

		// The loop bound comes from the length of targetBtn, not from roomMax, so it covers every
		// button in the array.
		for(int i = 1; i < targetBtn.GetLength(0) + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn[i-1].active = false;
			}else{
				// The filter is reversed from the other skills: a seat that is still alive is
				// hidden.
				if((int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[i.ToString()].ToString()+"HP"] > 0){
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
	}
	
	public void targetSelect(string target){
		Skill.GetInst().skillObj[6].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			selectTemp.Add(System.Convert.ToInt32(target));
			int jobF = (int)PhotonNetwork.room.customProperties[target];
			Manager.GetInst().jc(Manager.GetInst().jt[5]);
			string jobName = Manager.GetInst().jname[jobF];
			Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 [ff0000]" + jobName + "[-] 입니다.");
			if(Manager.GetInst().ajm){
				playerList.GetInst().list_7[System.Convert.ToInt32(target) - 1].playSprite[0].spriteName = jobF.ToString();
				playerList.GetInst().DJSW[System.Convert.ToInt32(target) - 1] = true;
			}
			
			// vCount only counts successful reveals and is never reset here. For example, the
			// third call brings it to 3 and meets the condition below.
			vCount++;
			int myPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];
			int job = (int)PhotonNetwork.room.customProperties[myPos.ToString()];
			
			if( job == 6 && !Skill.GetInst().jqsw[6] && vCount >= 3){
				Skill.GetInst().jqsw[6] = true;
				Manager.GetInst().qu(Manager.GetInst().q_jc[5]);
			}
		}else{
			Chat_wait.GetInst().system_sync("영매 스킬 오류");
		}
	}
}
