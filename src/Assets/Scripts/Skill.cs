/*
 * Runs the role skills of a networked werewolf-themed game, with Photon room custom properties as
 * the shared state that clients read. At start the master client seeds HP per role and the per-day
 * skill keys. skillOpen then checks the local player's role, life and limits before showing that
 * role's skill object. After a night, Invoke_skillSync leads to skillSync, which resolves each day
 * up to the current one once on this client through jsync_1, jsync_2, jsync_3 and jsync_4 in that
 * order, posting chat lines, sounds and list sprites and writing HP back. A property-change
 * callback reacts to traitor linking and notice updates.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Scene singleton; only sync_9 is allocated here, so the other arrays must already hold enough
/// entries for the indexes used below.
/// </summary>
public class Skill : MonoBehaviour {
    /// <summary>
    /// Indexed by role type in skillOpen, so it needs an entry for every type number a player can
    /// have.
    /// </summary>
    public GameObject[] skillObj;
	/// <summary>
	/// Starting HP per role type; initInfoSet writes entry i to key i+"HP", so the index is the
	/// role type, not the player number.
	/// </summary>
	public int[] info0;
	/// <summary>
	/// One flag per day, set once that day's night results have been applied on this client so
	/// skillSync never repeats them.
	/// </summary>
	public bool[] sync_9;
    /// <summary>
    /// One-shot flags guarding Manager.qu calls; the indexes used here are 1, 2, 3, 5, 10, 11 and
    /// 12.
    /// </summary>
    public bool[] jqsw;
    public bool[] sqsw;
    
    // Skill 처음 시작
    private static Skill inst = null;
    /// <summary>
    /// Returns the instance stored in Awake; null until that scene object has awoken.
    /// </summary>
    public static Skill GetInst () {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

	// Use this for initialization
	void Start () {
		// maxDay must be set on Manager_play before this Start runs, since it fixes how many days
		// skillSync can resolve.
		sync_9 = new bool[Manager_play.GetInst().maxDay];

		// Only the master client seeds the room keys, so they are written once per room rather
		// than by each client.
		if (PhotonNetwork.isMasterClient) {
			initInfoSet ();
		}
	}

	#region Skill Open (스킬 열기)

	public void skillOpen() {
		// The local player's number is read from key rcTemp[0]+"P", and that number used as a key
		// gives the role type; the methods below resolve the local role the same way.
		string rcTemp = PhotonNetwork.room.customProperties [Manager_play.GetInst().rcTemp [0] + "P"].ToString();	// 자신의 플레이어번호 체크
		// HP is stored under the role type (type+"HP"), not the player number, so a role whose HP
		// reached 0 gets no skill.
		int type = System.Convert.ToInt32 ((PhotonNetwork.room.customProperties [rcTemp]).ToString ());				// 자신의 직업 번호 체크

		// 죽었으면 패쓰
		if ((int)PhotonNetwork.room.customProperties [type + "HP"] <= 0) {
			return;
		}

		// 탈취당하였는가?
		int tarStealPlayer = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst().day + "S8"];
		// day+"S8" holds the player number targeted that day; a match blocks the skill for every
		// type except the five listed.
		if (tarStealPlayer == System.Convert.ToInt32(rcTemp) && type != 1 && type != 8 && type != 12 && type != 10 && type != 11) {	// 늑대인간, 배신자, 늑대 아가씨, 늑대남매는 제외
			Chat_wait.GetInst ().system_sync ("[DDDD00]유혹에 걸려 스킬을 사용할 수 없습니다.");
			return;
		}

		// For this role the method returns only when both are used: any day's S2_1 above 0 and
		// S2_2 above 0. With just one of them used it prints the other hint and still opens the
		// skill.
		if (type == System.Convert.ToInt32 (Manager.GetInst ().d (Manager.GetInst ().en [2]))) {	// 점쟁이인가?
			bool foundWolf = false;
			bool mindReadUsed = false;

			// Scans every day, not just today, so a success on any earlier day counts.
			for (int i = 0; i < Manager_play.GetInst ().maxDay; i++) {				// 배신자 찾기 완료한 날짜는? 
				if ((int)PhotonNetwork.room.customProperties [i + "S2_1"] > 0) {
					foundWolf = true;
				}
			}
				
			if (!foundWolf) {
				Chat_wait.GetInst ().system_sync ("[DDDD00]늑대인간을 찾아서 도와주세요. (배신자는 늑대인간팀 입니다)");
			}

			if ((int)PhotonNetwork.room.customProperties ["S2_2"] > 0) {			// 플레이어 직업을 볼 수 있는가?
				mindReadUsed = true;
			} else {
				Chat_wait.GetInst ().system_sync ("[DDDD00]독심술 사용 가능. (단 한명의 플레이어 직업을 볼 수 있음)");
			}

			if (foundWolf && mindReadUsed) {
				return;
			}
		}

		// For this role a nonzero S9 keeps the skill closed from then on.
		if (type == System.Convert.ToInt32 (Manager.GetInst ().d (Manager.GetInst ().en [9]))) {	// 배신자인가?
			if ((int)PhotonNetwork.room.customProperties ["S9"] > 0) {
				Chat_wait.GetInst ().system_sync ("[DDDD00]배신자를 이미 찾았습니다.");
				return;
			} else {
				Chat_wait.GetInst ().system_sync ("[DDDD00]배신자를 찾아 보세요.");
			}
		}

		// S13_Count starts at 1 in initInfoSet; once it is 0 or below the skill stays closed.
		if (type == System.Convert.ToInt32 (Manager.GetInst ().d (Manager.GetInst ().en [13]))) {	// 살인자인가?
			if ((int)PhotonNetwork.room.customProperties ["S13_Count"] <= 0) {
				Chat_wait.GetInst ().system_sync ("[DDDD00]암살을 이미 사용하였습니다.");
				return;
			} else {
				Chat_wait.GetInst ().system_sync ("[DDDD00]암살 대상을 선택해주세요. (단 한번만 사용 가능)");
			}
		}

		// Reached only after every check above has passed.
		skillObj[type].SetActive(true);	// 자기 스킬 활성화
	}

	#endregion

	#region Skill Close (스킬 닫기)

	public void skillClose() {
		// Hides every skill object, whichever role opened one.
		for (int i = 0; i < skillObj.GetLength (0); i++) {
			skillObj [i].SetActive (false);
		}
	}

	#endregion

	#region 초기화

	/// <summary>
	/// Resets each per-day key for days 0 to maxDay-1 to 0, so the night resolution reads 0,
	/// meaning no action, for any day nobody acted.
	/// </summary>
	public void initInfoSet() {
		// 플레이어 체력 셋팅
		for (int i = 0; i < info0.GetLength (0); i++) {
			Manager.GetInst ().setInfo (i + "HP", info0 [i]);
		}

		// Day 초기화
		for (int i = 0; i < Manager_play.GetInst().maxDay; i++) {
			// Per-day keys are the day number plus a suffix, e.g. day 3 gives "3S1_1"; the
			// resolvers cast them straight to int, so each must exist before it is read.
			Manager.GetInst ().setInfo (i + "S1_1", 0);
			Manager.GetInst ().setInfo (i + "S1_2", 0);
			Manager.GetInst ().setInfo (i + "S1_1_excuter", 0);
			Manager.GetInst ().setInfo (i + "S2_1", 0);
			Manager.GetInst ().setInfo (i + "S4", 0);
			Manager.GetInst ().setInfo (i + "S5", 0);
			Manager.GetInst ().setInfo (i + "S13", 0);
			Manager.GetInst ().setInfo (i + "S14", 0);
			Manager.GetInst ().setInfo (i + "S8", 0);
		}
			
		// 2회 한정 스테이터스
		Manager.GetInst().setInfo ("S3", 2);
		// Game-wide counters: S3 starts at 2, is lowered in Skill_1.NA and allows type-3 dodges
		// while above 0; S1_2_Count and S13_Count each allow one use.
		Manager.GetInst().setInfo ("S2_2", 0);
		Manager.GetInst().setInfo ("S1_2_Count", 1);
		Manager.GetInst().setInfo ("S9", 0);
		Manager.GetInst().setInfo ("S2_1", 0);
		Manager.GetInst().setInfo ("S13_Count", 1);

		// S7 is a string, unlike the int keys; the property callback copies it to the top bar
		// notice.
		Manager.GetInst().setInfo ("S7", "공지사항");
	}

	#endregion

	#region 각종 스킬 싸이클

	public void Invoke_skillSync() {
		// Invoke calls by method name after 1.5 seconds, so renaming skillSync breaks this without
		// a compile error.
		Invoke ("skillSync", 1.5f);
	}

	public void skillSync() {
		// Catches up on every day up to the current one that this client has not resolved yet. For
		// example, on day 2 with no flags set it resolves days 0, 1 and 2 in order; a second call
		// on day 2 does nothing.
		for (int i = 0; i < sync_9.GetLength (0); i++) {
			// The flag is set before resolving, so the day counts as done even if its resolution
			// stops partway.
			if (i <= Manager_play.GetInst ().day && sync_9 [i] == false) {
				sync_9 [i] = true;
				sync_time_9_excute (i);
			}
		}
	}

	/// <summary>
	/// Order matters for the chat: attack results from jsync_1 print before the assassination from
	/// jsync_2. The two checks after jsync_4 read HP keys and sprites these calls may have just
	/// changed.
	/// </summary>
	public void sync_time_9_excute(int day) {
		jsync_1 (day);
        jsync_2(day);
        jsync_3(day);

        jsync_4(day);

        // 시민 -> 경찰 
        if (jqsw[1] == false)
        {
            // Only checked while jqsw[1] is false, so this qu call happens at most once per
            // client.
            string sync_rcTemp = PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"].ToString();
            int type_con = System.Convert.ToInt32((PhotonNetwork.room.customProperties[sync_rcTemp]).ToString());

            if (type_con == 1)
            {
                int cnt = 0;

                for (int i = 0; i < playerList.GetInst().list_7.GetLength(0); i++)
                {
                    // playSprite[2] is the marker jsync_1 switches on for a player the wolf attack
                    // hit, so cnt counts attacked players shown in the list.
                    if (playerList.GetInst().list_7[i].playSprite[2].gameObject.active)
                    {
                        cnt++;
                    }
                }

                // Fires once three or more players carry that marker, e.g. landed attacks on days
                // 0, 1 and 2.
                if (cnt >= 3)     // 장소 절대로 바뀌면 안된다
                {
                    jqsw[1] = true;
                    Manager.GetInst().qu(Manager.GetInst().q_jc[0]);
                }
            }
        }

        // 늑대남매 성공 
        if (jqsw[10] == false)
        {
            string sync_rcTemp = PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"].ToString();
            int type_con = System.Convert.ToInt32((PhotonNetwork.room.customProperties[sync_rcTemp]).ToString());

            if (type_con == 10 || type_con == 11)
            {
                // Requires day 2 or later and both role 10 and role 11 still alive, read from
                // their keys 10HP and 11HP.
                if (Manager_play.GetInst().day >= 2)
                {
                    if ((int)PhotonNetwork.room.customProperties["10HP"] > 0 && (int)PhotonNetwork.room.customProperties["11HP"] > 0)
                    {
                        GetInst().jqsw[10] = true;
                        Manager.GetInst().qu(Manager.GetInst().q_jc[9]);
                    }
                }
            }
        }
	}

	void jsync_4(int day) {
		int tarStealPlayer = 0;
		// Reads the following day's S8 entry; for day 9 and later no key is read and the target
		// stays 0, so nothing is announced.
		if (day < 9) {
			// This is the key skillOpen checks once the current day has advanced to day+1, so the
			// player is told ahead of time whether the skill will be blocked.
			tarStealPlayer = (int)PhotonNetwork.room.customProperties [(day + 1) + "S8"];
		}
			
		if (tarStealPlayer > 0) {
			string rcTemp = PhotonNetwork.room.customProperties [Manager_play.GetInst().rcTemp [0] + "P"].ToString();
			int type = System.Convert.ToInt32 ((PhotonNetwork.room.customProperties [rcTemp]).ToString());

			if (tarStealPlayer == System.Convert.ToInt32(rcTemp)) {
				// Same five exempt types as skillOpen, so the message matches whether skillOpen
				// will block the skill.
				if (type != 12 && type != 10 && type != 11 && type != 1 && type != 8) {	// 늑대 아가씨, 늑대남매(체포후), 늑대인간	
					Chat_wait.GetInst ().system_sync ("[FF00FF]늑대 아가씨의 유혹에 넘어갔습니다. (하루동안 스킬 사용 불가)");
				} else {
					Chat_wait.GetInst ().system_sync ("[FF00FF]늑대 아가씨의 유혹을 무시하였습니다.");
				}
			}
		}
	}

    #region 살해 시간 스킬 수식

    /// <summary>
    /// 경비발동 존부
    /// </summary>
	void jsync_3(int day) {
        // Only the local player whose role matches Manager.d(en[14]) goes on; for anyone else this
        // returns with no effect.
        string rcTemp = PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"].ToString();
        int type = System.Convert.ToInt32((PhotonNetwork.room.customProperties[rcTemp]).ToString());

		if (type == System.Convert.ToInt32 (Manager.GetInst ().d (Manager.GetInst ().en [14]))) {	// 예언자
			int elect = (int)PhotonNetwork.room.customProperties [day + "S1_1"];

			if (elect > 0) {	// 늑대인간 공격이 들어오면!
				// elect is a player number; its key gives the attacked player's role type.
				int tarType = (int)PhotonNetwork.room.customProperties [elect + ""];

				int tarRPKill = (int)PhotonNetwork.room.customProperties [day + "S5"];
				// Runs only when S5 did not protect the attacked player: either nobody was
				// protected (0) or someone else was.
				if (tarRPKill == 0 || tarRPKill != elect) {	// 타겟페어 없을 시
					bool sqRP_off = false;	// 보스 끄기 스위치
					// 789 뇌물 체크
					if (tarType == 3 && (int)PhotonNetwork.room.customProperties ["S3"] > 0) {	// 경비병일 때
						// A type-3 target with S3 above 0 dodges in jsync_1, so no reveal is
						// attempted for that attack.
						sqRP_off = true;	// 보스 실패 스위치 발동
					}
						
					if (sqRP_off == false) {		// 늑대인간 습격 체크
						int Target_N_Howl = (int)PhotonNetwork.room.customProperties [day + "S14"];
						// The reveal needs the day's S14 pick to be the very player the wolves
						// attacked; e.g. attack on 4 with S14 = 4 reveals, S14 = 5 does not.
						if (elect == Target_N_Howl) {	// 타겟 체크;
							int excuteP = (int)PhotonNetwork.room.customProperties [day + "S1_1_excuter"];

							// S1_1_excuter is the attacker's player number written by Skill_1.NA;
							// 0 means none was recorded.
							if (excuteP > 0) {	// 늑대인간이 돌아갔는가?
								// DJSW is indexed by player number minus 1 and marks a player
								// already revealed, so the first reveal changes the sprite and
								// later ones only repeat the confirmation.
								if (playerList.GetInst ().DJSW [excuteP - 1] != true) {	// 늑대인간 밝힘 여부
									playerList.GetInst ().list_7 [excuteP - 1].playSprite [0].spriteName = "1";	// 늑대인간 밝힘
									playerList.GetInst().DJSW [excuteP - 1] = true;	// 성공 하였을 시는 누구인지 공개
									Chat_wait.GetInst ().system_sync ("[DDDD00]늑대인간이 누군지 알아냈습니다.");
									Chat_wait.GetInst ().system_sync ("[ff0000]" + (excuteP) + "번[-] 플레이어가 [ff0000]늑대인간[-] 입니다.");
								} else {
									Chat_wait.GetInst ().system_sync ("[ff0000]" + (excuteP) + "번[-] 플레이어가 [ff0000]늑대인간[-]이 확실합니다!");
								}

                                // jqsw[12] limits this qu call to once; jsync_1 uses the same flag
                                // for type 12.
                                if (type == 14 && jqsw[12] == false)        // 예언자 늑대인간 발견
                                {
                                    jqsw[12] = true;
                                    Manager.GetInst().qu(Manager.GetInst().q_jc[11]);
                                }
                            }
                        }
					}
				}
			}
		}
	}

    /// <summary>
    /// 살인자 존부
    /// </summary>
	void jsync_2(int day) {
		// Reads the same three day keys as jsync_1; 0 in any of them means no action that day.
		int elect = (int)PhotonNetwork.room.customProperties [day + "S1_1"];	// 늑대인간 데이터
		int elect2 = (int)PhotonNetwork.room.customProperties [day + "S1_2"];	// 늑대인간 강타 데이터
		int killTarget = (int)PhotonNetwork.room.customProperties [day + "S13"];	// 살인자 데이터

		if (killTarget > 0) {	// 살인자에게 습격 당하느냐?
			int elect_type = 0;
			int elect_play = 0;
			int killTarget_type = (int)PhotonNetwork.room.customProperties [killTarget + ""];

			// When both attacks exist the normal attack wins, the same choice jsync_1 makes.
			if (elect > 0 || elect2 > 0) {
				if (elect > 0) {
					elect_type = (int)PhotonNetwork.room.customProperties [elect + ""];
					elect_play = elect;
				} else if (elect2 > 0) {
					elect_type = (int)PhotonNetwork.room.customProperties [elect2 + ""];
					elect_play = elect2;
				}
			}

			// Announced only if the assassin picked someone other than the wolves' target and the
			// target's role is not Manager.d(en[12]); e.g. wolves on 4 and assassin on 4 give no
			// assassination here, leaving jsync_1's result to stand.
			if (elect_play != killTarget && killTarget_type != System.Convert.ToInt32(Manager.GetInst ().d (Manager.GetInst ().en [12]))) {	// 쥐인간, 살이깡패 습격이 아닐 때!!!
				Chat_wait.GetInst ().system_sync ("[ff0000]" + killTarget + "번[-] 플레이어가 [ff0000]살인자[-]에게 [ff0000]암살[-]을 당했습니다.");
				Manager.GetInst ().soundEffectExcute (17, 1.0f);
				// list_7 is indexed by player number minus 1, so player 3 is entry 2.
				playerList.GetInst ().list_7 [killTarget - 1].playSprite [8].gameObject.SetActive (true);

				// HP is zeroed under the target's role type, which also closes skillOpen for that
				// player.
				Manager.GetInst ().setInfo (killTarget_type + "HP", 0);

				int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst ().rcTemp [0] + "P"];
				int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];

				// Only the assassin's own client gets this once-per-game qu call.
				if (type == 13 && jqsw[11] == false) {	// 살인자 암살 체크!!!
					jqsw [11] = true;
					Manager.GetInst ().qu (Manager.GetInst ().q_jc [10]);
				}
			}
		}
	}

	/// <summary>
	/// A target is taken from S1_1, or from S1_2 when no normal attack was made. A target of the
	/// en[12] role survives unless that day's S4 also names a player of that role; any other target
	/// is shielded by S5, dodges as type 3 while S3 is above 0, or loses its HP. An S4 pick of an
	/// en[12] player kills that role as a separate step.
	/// </summary>
	void jsync_1(int day) {
		int elect = (int)PhotonNetwork.room.customProperties [day + "S1_1"];	// 늑대인간 데이터
		int elect2 = (int)PhotonNetwork.room.customProperties [day + "S1_2"];	// 늑대인간 강타 데이터
		int killTarget = (int)PhotonNetwork.room.customProperties [day + "S13"];	// 살인자 데이터
		int killTarget_type = 0;

		// killTarget_type stays 0 when no assassination was chosen, which the peaceful-night
		// checks below rely on.
		if (killTarget > 0) {
			killTarget_type = (int)PhotonNetwork.room.customProperties [killTarget + ""];
		}
			
		if (elect > 0 || elect2 > 0) {
			int elect_type = 0;
			int elect_play = 0;

			if (elect > 0) {
				elect_type = (int)PhotonNetwork.room.customProperties [elect + ""];
				elect_play = elect;
			} else if (elect2 > 0) {
				elect_type = (int)PhotonNetwork.room.customProperties [elect2 + ""];
				elect_play = elect2;
			}
				
			if (elect_type == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[12]))) {	// 습격 대상이 쥐인간인가?
				// S4 holds a player number; the role stored under that number must equal the
				// attacked role for the kill to happen.
				if ((int)PhotonNetwork.room.customProperties [day + "S4"] > 0 && elect_type == (int)PhotonNetwork.room.customProperties [(int)PhotonNetwork.room.customProperties [day + "S4"] + ""]) {
					Chat_wait.GetInst ().system_sync ("[DDDD00]예언자[-]가 [DDDD00]쥐인간[-]을 찾아 죽였습니다.");
					Manager.GetInst ().soundEffectExcute (14, 1.0f);
					// The sprite name is set to the role value from Manager.d and DJSW marks that
					// player as revealed.
					playerList.GetInst().list_7 [elect_play - 1].playSprite [0].spriteName = Manager.GetInst().d(Manager.GetInst().en[12]);	
					playerList.GetInst().DJSW [elect_play - 1] = true;

					playerList.GetInst().list_7 [elect_play - 1].playSprite [7].gameObject.SetActive (true);

					// The HP key is built from the role value, not the player number.
					Manager.GetInst ().setInfo (System.Convert.ToInt32(Manager.GetInst ().d (Manager.GetInst ().en [12])) + "HP", 0);
				} else {
					// 노출 스킬 부여!!!

					int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst ().rcTemp [0] + "P"];
					int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];

					// Without the S4 kill the attack fails, but viewers of role en[1] or en[8]
					// still learn the target's role.
					if (type == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[1])) 
						|| type == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[8]))) {
						playerList.GetInst().list_7 [elect_play - 1].playSprite [0].spriteName = Manager.GetInst().d(Manager.GetInst().en[12]);	
						playerList.GetInst().DJSW [elect_play - 1] = true;
						Chat_wait.GetInst ().system_sync ("제기랄!!!");
						Manager.GetInst ().soundEffectExcute (13, 1.0f);
					} else if (type == 12 && jqsw[12] == false) {	// 늑대 아가씨 곁으로 오다
						jqsw [12] = true;
						Manager.GetInst ().qu (Manager.GetInst ().q_jc [11]);
					}

					// Suppressed while returnSW is set, and printed only if there was no
					// assassination or it targeted type 12.
					if (!(Manager_play.GetInst().returnSW)) {
                        if (killTarget_type == 0 || killTarget_type == 12)
                        {
                            Chat_wait.GetInst().system_sync("[DDDD00]평화로운 밤이었습니다.");
                        }
                    }
				}
			} else {
				if (elect > 0) {
					int tarType = (int)PhotonNetwork.room.customProperties [elect + ""];
					int temp_HP = (int)PhotonNetwork.room.customProperties [tarType + "HP"];	

					int tarRPKill = (int)PhotonNetwork.room.customProperties [day + "S5"];
					// S5 names the protected player; when it equals the attacked player no HP
					// changes.
					if (tarRPKill > 0 && tarRPKill == elect) {	// 경찰 보호 발동!!!
						Chat_wait.GetInst ().system_sync ("[ff0000]늑대인간 공격[-]을 [ff0000]경비병[-]이 막았습니다.");
						Manager.GetInst ().soundEffectExcute (4, 1.0f);

						int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst ().rcTemp [0] + "P"];
						int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];
						if (type == 5 && jqsw[5] == false) {	// 보호 체크!!!
							jqsw [5] = true;
							Manager.GetInst ().qu (Manager.GetInst ().q_jc [4]);
						}
							
						// If the attack had lowered S3 from 2 to 1, this puts it back to 2 for a
						// protected type-3 target.
						if (tarType == 3 && (int)PhotonNetwork.room.customProperties ["S3"] == 1) {	// 경비병 뇌물 체크
							Manager.GetInst ().setInfo ("S3", 2);
						}
					} else {
						// S3 above 0 lets a type-3 target dodge, and the day's S8 naming a type-3
						// player takes that away.
						bool useRPSkill = false;	// 보스 체크

						if (tarType == 3) {	// 경찰 체크
							if ((int)PhotonNetwork.room.customProperties ["S3"] > 0) {	// 경비병 깨어있는 상황!!!
								useRPSkill = true;
							}
								
							// 047 잠고 체크
							int cctv_o = (int)PhotonNetwork.room.customProperties [day + "S8"];	// 해당 날짜 체킹
							if (cctv_o > 0) {
								// Loops player numbers 1 to roomMax; e.g. roomMax 6 with S8 = 4
								// and player 4 of type 3 cancels the dodge.
								for (int i = 1; i < (int)PhotonNetwork.room.customProperties ["roomMax"] + 1; i++) {
									if ((int)PhotonNetwork.room.customProperties [i + ""] == 3 && cctv_o == i) {
										useRPSkill = false;
									}
								}
							}
						}

						if (useRPSkill) {
							Chat_wait.GetInst ().system_sync ("[ff0000]" + elect + "번[-] 플레이어가 [ff0000]노련한 움직임[-]으로 늑대인간의 [ff0000]공격[-]을 피했습니다.");
							Manager.GetInst ().soundEffectExcute (2, 1f);

							int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst().rcTemp [0] + "P"];
							int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];
							if (type == 3 && jqsw[3] == false) {	// 공격 체크!!!
								jqsw [3] = true;
								Manager.GetInst ().qu (Manager.GetInst ().q_jc [2]);
							}
								
							// 경비병은 잠을 깬다(바로는 아니고)
							if(temp_HP == 2) {
								// A dodge lowers HP only from 2 to 1; any other value is left as
								// is.
								Manager.GetInst ().setInfo (tarType + "HP", 1);
							}

							// With ajm set, the dodging player's sprite becomes "3" and DJSW marks
							// that player as revealed.
							if (Manager.GetInst ().ajm) {
								playerList.GetInst().list_7 [elect - 1].playSprite [0].spriteName = "3";	
								playerList.GetInst().DJSW [elect - 1] = true;	// 늑대인간 쉴드에 당하언 경찰을 밝힘
							}
						} else {
							// Any attack that is neither blocked nor dodged sets HP to 0 whatever
							// it was, so the check below always writes 0.
							temp_HP = 0;

							Chat_wait.GetInst ().system_sync ("[ff0000]" + elect + "번[-] 플레이어가 [ff0000]늑대인간[-]에게 [ff0000]공격[-]을 당했습니다.");
							Manager.GetInst ().soundEffectExcute (1, 0.8f);
							// This is the marker sync_time_9_excute counts for its three-player
							// check.
							playerList.GetInst().list_7 [elect - 1].playSprite [2].gameObject.SetActive (true);

							if (temp_HP >= 0) {
								Manager.GetInst ().setInfo (tarType + "HP", temp_HP);
							}
						}
					}					
				} else if (elect2 > 0) {
                    int tarType = (int)PhotonNetwork.room.customProperties[elect2 + ""];
                    int temp_HP = (int)PhotonNetwork.room.customProperties[tarType + "HP"];
                    // The strong strike ignores S5 protection and the type-3 dodge and always
                    // writes HP 0.
                    temp_HP = 0;	// 피 마저 없앰.

                    Chat_wait.GetInst ().system_sync ("[ff0000]" + elect2 + "번[-] 플레이어가 [ff0000]늑대인간[-]에게 [ff0000]무참히 살해[-]당했습니다.");
                    Manager.GetInst ().soundEffectExcute (1, 0.8f);
                    playerList.GetInst().list_7 [elect2 - 1].playSprite [2].gameObject.SetActive (true);
                    // HAEffect plays only for the strong strike; the normal attack does not call
                    // it.
                    playerList.GetInst().list_7 [elect2 - 1].HAEffect ();

                    Manager.GetInst().setInfo(tarType + "HP", temp_HP);
				} else {
					if (!(Manager_play.GetInst().returnSW)) {
                        if (killTarget_type == 0 || killTarget_type == 12)
                        {
                            Chat_wait.GetInst().system_sync("[DDDD00]평화로운 밤이었습니다.");
                        }
                    }
				}
					
				// Runs after the attack result whenever the target was not the en[12] role, so one
				// night can report both a death and this kill.
				if ((int)PhotonNetwork.room.customProperties [day + "S4"] > 0 && (int)PhotonNetwork.room.customProperties [(int)PhotonNetwork.room.customProperties [day + "S4"] + ""] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[12]))) {
					Chat_wait.GetInst ().system_sync ("[DDDD00]예언자[-]가 [DDDD00]쥐인간[-]을 찾아 죽였습니다.");
					Manager.GetInst ().soundEffectExcute(14, 1.0f);
					int ratPos = (int)PhotonNetwork.room.customProperties [day + "S4"];	
					playerList.GetInst().list_7 [ratPos - 1].playSprite [0].spriteName = Manager.GetInst().d(Manager.GetInst().en[12]);	
					playerList.GetInst().DJSW [ratPos - 1] = true;

					playerList.GetInst().list_7 [ratPos - 1].playSprite [7].gameObject.SetActive (true);

					Manager.GetInst().setInfo (System.Convert.ToInt32(Manager.GetInst ().d (Manager.GetInst ().en [12])) + "HP", 0);
				}
			}
		} else {	// 습격 대상이 없을 때!!!
			// With no wolf target, the S4 kill of an en[12] player is the only death this method
			// can report; otherwise the peaceful-night message is the path that runs.
			if ((int)PhotonNetwork.room.customProperties [day + "S4"] > 0 && (int)PhotonNetwork.room.customProperties [(int)PhotonNetwork.room.customProperties [day + "S4"] + ""] == System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[12]))) {
				Chat_wait.GetInst ().system_sync ("[DDDD00]예언자[-]가 [DDDD00]쥐인간[-]을 찾아 죽였습니다.");
				Manager.GetInst ().soundEffectExcute(14, 1.0f);
				int ratPos = (int)PhotonNetwork.room.customProperties [day + "S4"];	
				playerList.GetInst().list_7 [ratPos - 1].playSprite [0].spriteName = Manager.GetInst().d(Manager.GetInst().en[12]);	
				playerList.GetInst().DJSW [ratPos - 1] = true;

				playerList.GetInst().list_7 [ratPos - 1].playSprite [7].gameObject.SetActive (true);

				Manager.GetInst().setInfo (System.Convert.ToInt32(Manager.GetInst ().d (Manager.GetInst ().en [12])) + "HP", 0);
			} else {
				if (elect > 0) {
					int tarType = (int)PhotonNetwork.room.customProperties [elect + ""];
					int temp_HP = (int)PhotonNetwork.room.customProperties [tarType + "HP"];	

					int tarRPKill = (int)PhotonNetwork.room.customProperties [day + "S5"];
					if (tarRPKill > 0 && tarRPKill == elect) {	// 경찰 보호 발동!!!
						Chat_wait.GetInst ().system_sync ("[ff0000]늑대인간 공격[-]을 [ff0000]경비병[-]이 막았습니다.");
						Manager.GetInst ().soundEffectExcute (4, 1.0f);

						int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst ().rcTemp [0] + "P"];
						int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];
						if (type == 5 && jqsw[5] == false) {	// 보호 체크!!!
							jqsw [5] = true;
							Manager.GetInst ().qu (Manager.GetInst ().q_jc [4]);
						}

						if (tarType == 3 && (int)PhotonNetwork.room.customProperties ["S3"] == 1) {	// 경비병 뇌물 체크
							Manager.GetInst ().setInfo ("S3", 2);
						}
					} else {
						bool useRPSkill = false;	// 보스 체크

						if (tarType == 3) {	// 경찰 체크
							if ((int)PhotonNetwork.room.customProperties ["S3"] > 0) {	// 경비병 깨어있는 상황!!!
								useRPSkill = true;
							}

							// 047 잠고 체크
							int cctv_o = (int)PhotonNetwork.room.customProperties [day + "S8"];	// 해당 날짜 체킹
							if (cctv_o > 0) {
								for (int i = 1; i < (int)PhotonNetwork.room.customProperties ["roomMax"] + 1; i++) {
									if ((int)PhotonNetwork.room.customProperties [i + ""] == 3 && cctv_o == i) {
										useRPSkill = false;
									}
								}
							}
						}

						if (useRPSkill) {
							Chat_wait.GetInst ().system_sync ("[ff0000]" + elect + "번[-] 플레이어가 [ff0000]노련한 움직임[-]으로 늑대인간의 [ff0000]공격[-]을 피했습니다.");
							Manager.GetInst ().soundEffectExcute (2, 1f);

							int rcTemp = (int)PhotonNetwork.room.customProperties [Manager_play.GetInst ().rcTemp [0] + "P"];
							int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];
							if (type == 3 && jqsw[3] == false) {	// 공격 체크!!!
								jqsw [3] = true;
								Manager.GetInst ().qu (Manager.GetInst ().q_jc [2]);
							}
								
							// 경비병은 잠을 깬다(바로는 아니고)
							if(temp_HP == 2) {
								Manager.GetInst ().setInfo (tarType + "HP", 1);
							}

							if (Manager.GetInst ().ajm) {
								playerList.GetInst().list_7 [elect -1].playSprite [0].spriteName = "3";	
								playerList.GetInst().DJSW [elect -1] = true;	// 늑대인간 쉴드에 당하언 경찰을 밝힘
							}
						} else {
							temp_HP = 0;

							Chat_wait.GetInst ().system_sync ("[ff0000]" + elect + "번[-] 플레이어가 [ff0000]늑대인간[-]에게 [ff0000]공격[-]을 당했습니다.");
							Manager.GetInst ().soundEffectExcute (1, 0.8f);
							playerList.GetInst().list_7 [elect - 1].playSprite [2].gameObject.SetActive (true);

							if (temp_HP >= 0) {
								Manager.GetInst ().setInfo (tarType + "HP", temp_HP);
							}
						}
					}
				} else if (elect2 > 0) {
					int tarType = (int)PhotonNetwork.room.customProperties [elect2 + ""];
					int temp_HP = (int)PhotonNetwork.room.customProperties [tarType + "HP"];	
					temp_HP = 0;	// 피 마저 없앰.

					Chat_wait.GetInst ().system_sync ("[ff0000]" + elect2 + "번[-] 플레이어가 [ff0000]늑대인간[-]에게 [ff0000]무참히 살해[-]당했습니다.");
					Manager.GetInst ().soundEffectExcute (1, 0.8f);
					playerList.GetInst().list_7 [elect2 - 1].playSprite [2].gameObject.SetActive (true);
					playerList.GetInst().list_7 [elect2 - 1].HAEffect ();

					Manager.GetInst().setInfo (tarType + "HP", temp_HP);
				} else {
					if (!(Manager_play.GetInst().returnSW)) {
                        if (killTarget_type == 0 || killTarget_type == 12)
                        {
                            Chat_wait.GetInst().system_sync("[DDDD00]평화로운 밤이었습니다.");
                        }
                    }
				}
			}
		}
	}

    #endregion

    #endregion
        
	#region 연결 배신자
	/// <summary>
	/// Photon PUN calls this on each client whenever room custom properties change, with only the
	/// changed keys in the table.
	/// </summary>
	public void OnPhotonCustomRoomPropertiesChanged (ExitGames.Client.Photon.Hashtable propertiesThatChanged) {
		// 배신자 연결!!
		if (propertiesThatChanged.ContainsKey ("S2_1")) {
			int traitorPos = (int)propertiesThatChanged ["S2_1"];

			if (traitorPos > 0) {
				string rcTemp = PhotonNetwork.room.customProperties [Manager_play.GetInst().rcTemp [0] + "P"].ToString();
				int type = (int)PhotonNetwork.room.customProperties [rcTemp + ""];
				// Types 1 and 8 get chat button 1 switched on, and with ajm set the traitor's
				// sprite becomes "2".
				if (type == 1 || type == 8) {
					Chat.GetInst ().chatBtnObj [1].gameObject.SetActive (true);

					if(Manager.GetInst().ajm) {
						playerList.GetInst ().list_7 [traitorPos - 1].playSprite [0].spriteName = "2";	// 늑대인간 밝힘
						playerList.GetInst().DJSW [traitorPos - 1] = true;
					}

					// Returns before the link message when rcObjTemp is set, after the button and
					// sprite changes are already made.
					if (Manager_play.GetInst ().rcObjTemp != null) {
						return;
					}
					Chat_wait.GetInst().system_sync ("[ffff00] " + traitorPos + "번 플레이어[-]" + "［배신자］" + "와 [ffff00]연결" + "[-]되었습니다.");
				} else if (type == 2) {
					// Type 2 gets the qu call once, and only if the link arrives before day 3.
					if (jqsw [2] == false && Manager_play.GetInst ().day < 3) {
						jqsw [2] = true;
						Manager.GetInst ().qu (Manager.GetInst ().q_jc [1]);
					}
				}
			}
		}

		// 공지사항
		if (propertiesThatChanged.ContainsKey ("S7")) {
			// Copies the notice string into the top bar on every client, including the first value
			// set in initInfoSet.
			TopBar.GetInst ().playNotice.text = propertiesThatChanged ["S7"].ToString ();
		}
	}
	#endregion
}
