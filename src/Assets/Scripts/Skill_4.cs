/*
 * Lets the player check one living seat's job each night and remembers every seat already checked.
 * From day 1 on, OnEnable shows the active panel; on day 0 it shows the other panel and a waiting
 * message. It then offers the buttons of other seats that are alive and not yet in selectTemp.
 * targetSelect adds the seat to selectTemp, reads its job id and posts one of three verdicts. Only
 * job id 12 also stores the seat under the day's S4 key.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_4 : MonoBehaviour {
	public UISprite[] targetBtn;
    public GameObject[] sObj;
    /// <summary>
    /// This list lives as long as the component, so seats checked on earlier nights stay hidden on
    /// later enables.
    /// </summary>
    public List<int> selectTemp = new List<int>();
    
	void OnEnable () {
        if (Manager_play.GetInst().day > 0)
        {
            sObj[0].active = false;
            sObj[1].active = true;
            Chat_wait.GetInst().system_sync("[DDDD00]스킬로 플레이어가 시민인지 늑대인간인지 찾아보세요.");
        }
        else
        {
            sObj[0].active = true;
            sObj[1].active = false;
            Chat_wait.GetInst().system_sync("[DDDD00]1일째 밤부터 스킬 사용가능 합니다.");
        }
		for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
			if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
				targetBtn[i-1].active = false;
			}else{
				if((int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[i.ToString()].ToString()+"HP"] <= 0){
					targetBtn[i-1].active = false;
				}else{
					bool swTemp = false;
					// This is a linear scan for a duplicate. A seat listed in selectTemp gets its
					// button hidden even when it is alive.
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
		Skill.GetInst().skillObj[4].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			int jobF = (int)PhotonNetwork.room.customProperties[target];
			selectTemp.Add(System.Convert.ToInt32(target));
			Manager.GetInst().jc(Manager.GetInst().jt[3]);
			// Job ids 1 and 8 share one verdict. When ajm is set, the seat's sprite in list_7 is
			// swapped to its job id and its DJSW flag is set.
			if( jobF == 1 || jobF == 8){
				Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 [ff0000]늑대인간[-] 입니다.");
				if(Manager.GetInst().ajm){
					playerList.GetInst().list_7[System.Convert.ToInt32(target) - 1].playSprite[0].spriteName = jobF.ToString();
					playerList.GetInst().DJSW[System.Convert.ToInt32(target) - 1] = true;
				}
				
				int myPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];
				int job = (int)PhotonNetwork.room.customProperties[myPos.ToString()];
				
				// This fires once, because jqsw[4] latches. It needs the caller's own job to be 4
				// and the check to happen before day 3.
				if( job == 4 && !Skill.GetInst().jqsw[4] && Manager_play.GetInst().day < 3){
					Skill.GetInst().jqsw[4] = true;
					Manager.GetInst().qu(Manager.GetInst().q_jc[3]);
				}
			}else{
				if(jobF == 12){
					Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 [ff0000]쥐인간[-] 입니다.");
					// Only the job 12 result is written to a day-keyed entry, for example "2S4" on
					// day 2.
					Manager.GetInst().setInfo(Manager_play.GetInst().day + "S4", System.Convert.ToInt32(target));
					if(Manager.GetInst().ajm){
						playerList.GetInst().list_7[System.Convert.ToInt32(target) - 1].playSprite[0].spriteName = jobF.ToString();
						playerList.GetInst().DJSW[System.Convert.ToInt32(target) - 1] = true;
					}
				}else{
					Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어는 [ff0000]시민[-] 입니다.");
				}
			}
		}else{
			Chat_wait.GetInst().system_sync("예언자 스킬 오류");
		}
	}
}
