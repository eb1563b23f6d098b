/*
 * Runs a two-mode night skill that depends on whether job 1's HP is still positive. While it is,
 * OnEnable offers a seduce list of living seats that are not job 1 and not the caller. Once job
 * 1's HP is gone, OnEnable shows the attack panel: skillBtn picks type 1 (attack) or 2 (one-shot
 * strike), then targetSelect sends the seat to NA or HA. S8_target handles the seduce list on its
 * own, and every path hides the skill panel.
 */
using UnityEngine;

public class Skill_8 : MonoBehaviour {
	public GameObject[] panelObj;
	public UISprite[] attackBtn;
	public UISprite[] targetBtn;
	public UISprite[] S8_Button;
	
	/// <summary>
	/// type is 0 until skillBtn is called, and targetSelect refuses type 0. Each enable resets it,
	/// so a choice never carries over from an earlier night.
	/// </summary>
	public int type = 0;
    public int sCount = 0;
	
	void OnEnable () {
		type = 0;
		if((int)PhotonNetwork.room.customProperties["1HP"] > 0){
			panelObj[0].active = false;
			panelObj[1].active = false;
			
			// roomMode 0 shows panelObj[3], and any other mode shows panelObj[2].
			if((int)PhotonNetwork.room.customProperties["roomMode"] == 0){
				panelObj[2].active = false;
				panelObj[3].active = true;
			}else{
				panelObj[2].active = true;
				panelObj[3].active = false;
			}
			
			for(int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++){
				if(i == (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"]){
					S8_Button[i-1].active = false;
				}else{
					if((int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[i.ToString()].ToString()+"HP"] <= 0){
						S8_Button[i-1].active = false;
					}else{
						// Seats holding job id 1 are left out of the seduce targets.
						if((int)PhotonNetwork.room.customProperties[i.ToString()] == 1){
							S8_Button[i-1].active = false;
						}else{
							S8_Button[i-1].active = true;
						}
					}
				}
			}
			
			Chat_wait.GetInst().system_sync("[DDDD00]늑대인간이 죽으면 유혹이 공격으로 변경됩니다.");
			Chat_wait.GetInst().system_sync("[DDDD00]유혹된 대상은 하루 동안 스킬을 사용할 수 없습니다.");
		}else{
			Chat_wait.GetInst().system_sync("[DDDD00]공격으로 시민을 죽이세요.");
			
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
			
			// The strike button is dimmed at 0.5 alpha once S1_2_Count is used up, but it stays
			// clickable. skillBtn then rejects it.
			if((int)PhotonNetwork.room.customProperties["S1_2_Count"] <= 0){
				attackBtn[1].alpha = 0.5f;
			}else{
				Chat_wait.GetInst().system_sync("[DDDD00]강타 사용 가능. (단 한번 스킬을 무시하고 죽인다)");
			}
			
			panelObj[0].active = true;
			panelObj[1].active = false;
			panelObj[2].active = false;
			panelObj[3].active = false;
		}
	}
	
	public void skillBtn(string skill){
		type = System.Convert.ToInt32(skill);
		
		if(type == 2 && (int)PhotonNetwork.room.customProperties["S1_2_Count"] <= 0){
			Chat_wait.GetInst().system_sync("더 이상 강타를 사용하실 수 없습니다.");
		}else{
			panelObj[0].active = false;
			panelObj[1].active = true;
		}
	}
	
	public void targetSelect(string target){
		// Target clicks are ignored unless skillBtn has opened the target panel, so the type has
		// to be chosen first.
		if(!panelObj[1].active) return;
		panelObj[0].active = false;
		panelObj[1].active = false;
		panelObj[2].active = false;
		panelObj[3].active = false;
		
		Skill.GetInst().skillObj[8].active = false;
		
		if( type == 0 || target.Equals("0") || target.Equals(string.Empty)){
			Chat_wait.GetInst().system_sync("늑대인간 스킬 오류");
		}else if(type == 1){
			NA(target);
		}else if(type == 2){
			HA(target);
		}
	}
	
	public void NA(string target){
		Manager.GetInst().setInfo(Manager_play.GetInst().day + "S1_1", System.Convert.ToInt32(target));
		Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어를 [ff0000]공격[-] 하였습니다.");
        int excuter = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];
        Manager.GetInst().setInfo(Manager_play.GetInst().day + "S1_1_excuter", excuter);

		// If the target's job id equals the decoded en[3] value from Manager, the S3 room counter
		// is lowered by one.
		if((int)PhotonNetwork.room.customProperties[target] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[3]))){
			int s3Count = (int)PhotonNetwork.room.customProperties["S3"];
            Manager.GetInst().setInfo("S3", s3Count-1);
		}
	}
	
	public void HA(string target){
		// Zeroing the count before storing the target is what makes the strike usable once.
		Manager.GetInst().setInfo("S1_2_Count", 0);
		Manager.GetInst().setInfo(Manager_play.GetInst().day + "S1_2", System.Convert.ToInt32(target));
		Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어에게 [ff0000]강타[-]를 사용 하였습니다.");
	}
	
	public void S8_target(string target){
		panelObj[0].active = false;
		panelObj[1].active = false;
		panelObj[2].active = false;
		panelObj[3].active = false;
		
		Skill.GetInst().skillObj[8].active = false;
		
		if(System.Convert.ToInt32(target) > 0){
			// The seduction is stored for the next day: on day 2 the int sum is formed first,
			// giving key "3S8". From day 9 on, nothing is stored, but the chat line and the count
			// still happen.
			if( Manager_play.GetInst().day < 9){
				Manager.GetInst().setInfo(Manager_play.GetInst().day + 1 + "S8", System.Convert.ToInt32(target));
			}
			Manager.GetInst().jc(Manager.GetInst().jt[7]);
			Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어를 [ff0000]유혹[-]하였습니다.");
            
            sCount++;
			int myPos = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];
			int job = (int)PhotonNetwork.room.customProperties[myPos.ToString()];
			
			if( job == 8 && !Skill.GetInst().jqsw[8] && sCount >= 3){
				Skill.GetInst().jqsw[8] = true;
				Manager.GetInst().qu(Manager.GetInst().q_jc[7]);
			}
		}else{
			Chat_wait.GetInst().system_sync("늑대아가씨 스킬 오류");
		}
	}
}
