/*
 * Drives the wolf attack panel: pick normal attack or strong strike, then a target, and the choice
 * is written to today's room keys for Skill.jsync_1 to resolve later.
 */
using UnityEngine;

public class Skill_1 : MonoBehaviour {
	public GameObject[] panelObj;
	public UISprite[] attackBtn;
	public UISprite[] targetBtn;

	public int type;

	/// <summary>
	/// Each opening clears the chosen mode and rebuilds the target buttons, hiding the local
	/// player, dead players and type-8 players; targetBtn is indexed by player number minus 1, so
	/// it needs roomMax entries.
	/// </summary>
	void OnEnable() {
		type = 0;

		for (int i = 1; i < (int)PhotonNetwork.room.customProperties ["roomMax"] + 1; i++) {
			// 내가 있다면 
			if(i == (int)PhotonNetwork.room.customProperties [Manager_play.GetInst().rcTemp [0] + "P"]) {
				targetBtn [i-1].active = false;
			} else if ((int)PhotonNetwork.room.customProperties [PhotonNetwork.room.customProperties [i + ""].ToString() + "HP"] <= 0) {
				// 이사람이 죽었다면!
				targetBtn [i-1].active = false;
			} else if((int)PhotonNetwork.room.customProperties [i+ ""] == 8) {	// 배신자 제거
				targetBtn [i-1].active = false;
			} else {
				targetBtn [i-1].active = true;
			}
		}

		Chat_wait.GetInst ().system_sync ("[DDDD00]공격으로 시민을 죽이세요.");

		// A used strong strike only dims its button here; skillBtn does the refusal.
		if ((int)PhotonNetwork.room.customProperties ["S1_2_Count"] <= 0) {
			attackBtn [1].alpha = 0.5f;
		} else {
			Chat_wait.GetInst ().system_sync ("[DDDD00]강타 사용 가능. (단 한번 스킬을 무시하고 죽인다)");
		}

		panelObj [0].SetActive (true);
		panelObj [1].SetActive (false);
	}

	/// <summary>
	/// skill is "1" for normal attack or "2" for strong strike.
	/// </summary>
	public void skillBtn(string skill) {
		type = System.Convert.ToInt32 (skill);

		if (type == 2 && (int)PhotonNetwork.room.customProperties ["S1_2_Count"] <= 0) {
			Chat_wait.GetInst ().system_sync ("더 이상 강타를 사용하실 수 없습니다.");
			return;
		}

		panelObj [0].SetActive (false);
		panelObj [1].SetActive (true);
	}

	public void targetSelect(string target) {
		// An inactive second panel means no mode is picked or a target was already chosen, so
		// extra presses do nothing.
		if (panelObj [1].active == false) {	// 2회 누르지 못하도록
			return;
		}
			
		panelObj [0].SetActive (false);
		panelObj [1].SetActive (false);
		Skill.GetInst ().skillObj [1].SetActive (false);

		// type 0 means no mode was picked; "0" or empty is not a player number.
		if (type == 0 || target.Equals("0") || target.Equals(string.Empty)) {
			Chat_wait.GetInst ().system_sync ("늑대인간 스킬 오류");
			return;
		} else if (type == 1) {
			NA (target);
		} else if (type == 2) {
			HA (target);
		}
	}

	#region 실행
	public void NA (string target) {
		Manager.GetInst ().setInfo (Manager_play.GetInst ().day + "S1_1", System.Convert.ToInt32 (target));

		Chat_wait.GetInst ().system_sync ("[ff0000]" + target + "번[-] 플레이어를 [ff0000]공격[-] 하였습니다.");

		int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst().rcTemp [0] + "P"];

		// The attacker's player number is stored for jsync_3, which reveals it.
		Manager.GetInst ().setInfo (Manager_play.GetInst ().day + "S1_1_excuter", rcTemp);
		Manager.GetInst ().jc (Manager.GetInst ().jt [0]);

		// 뇌물자 처벌
		if((int)PhotonNetwork.room.customProperties [target] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[3]))) {
			// Lowers S3 by one per recorded attack on that role; jsync_1 lets a type-3 target
			// dodge while it stays above 0.
			int s3Count = (int)PhotonNetwork.room.customProperties ["S3"];
			Manager.GetInst ().setInfo ("S3", s3Count - 1);
		}
	}

	public void HA (string target) {
		// Clearing S1_2_Count first makes the strike single-use.
		Manager.GetInst ().setInfo ("S1_2_Count", 0);
		Manager.GetInst ().jc (Manager.GetInst ().jt [0]);
		Manager.GetInst ().setInfo (Manager_play.GetInst ().day + "S1_2", System.Convert.ToInt32 (target));
		Chat_wait.GetInst ().system_sync ("[ff0000]" + target + "번[-] 플레이어에게 [ff0000]강타[-]를 사용 하였습니다.");
	}
	#endregion
}
