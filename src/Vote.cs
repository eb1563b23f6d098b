using UnityEngine;

// 낮 투표 (TopBar 가 2: 투표, 3: 투표 결과, 5: 찬반 투표, 6: 찬반 결과 에서 부른다) //
// 방 속성: day+"Vote"+투표자 = 고른 번호 (투표자마다 자기 키만 쓴다), day+"VR" = 최후의 발언 대상 (0 없음), //
// day+"Skip_4_5_6" = 1 (아무도 뽑히지 않으면 4,5,6 건너뜀), day+"FK_Y"/"FK_N" = 찬반 수, day+"FK" = 처형된 번호 //
// 규칙: 가장 많은 표를 받은 한 명이 대상 (동점이나 표가 없으면 없음), 찬성이 반대보다 많으면 처형 (같으면 생존) //
// 결과 기록은 방장만 한다 (모두 같은 값을 계산한다), 죽은 플레이어는 투표하지 않는다 //
public class Vote : MonoBehaviour {
	private static Vote inst = null;
	public static Vote GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
	}

	public GameObject voteObj; // 투표창 //
	public UISprite[] targetBtn; // 번호별 투표 버튼 //
	public UILabel[] voteLabel; // 번호별 득표 수 //
	public GameObject yesornoObj; // 찬반 투표창 //
	public UILabel yesornoTarget;
	public UILabel[] yesornoLabel; // 0:찬성 1:반대 //
	public int ynDay = -1; // 찬반 투표를 한 날 //

	int cp(string key)
	{
		return (int)PhotonNetwork.room.customProperties[key];
	}

	int roomMax()
	{
		return cp("roomMax");
	}

	int myPos()
	{
		return cp(Manager_play.GetInst().rcTemp[0] + "P");
	}

	bool alive(int pos)
	{
		return cp(cp(pos.ToString()) + "HP") > 0;
	}

	// 번호별 득표 (살아있는 투표자의 표만) //
	int[] tally(int day)
	{
		int[] count = new int[roomMax() + 1];
		for(int i = 1; i < roomMax() + 1; i++)
		{
			int v = cp(day + "Vote" + i);
			if(v > 0 && v <= roomMax() && alive(i))
				count[v]++;
		}
		return count;
	}

	// 가장 많은 표를 받은 한 명 (동점, 무투표는 0) //
	int elected(int day)
	{
		int[] count = tally(day);
		int best = 0;
		bool tie = false;
		for(int i = 1; i < count.Length; i++)
		{
			if(count[i] == 0) continue;
			if(best == 0 || count[i] > count[best]) { best = i; tie = false; }
			else if(count[i] == count[best]) tie = true;
		}
		return tie ? 0 : best;
	}

	#region 투표
	public void voteOpen()
	{
		if(!alive(myPos())) return;

		for(int i = 1; i < targetBtn.GetLength(0) + 1; i++)
		{
			targetBtn[i-1].gameObject.active = i <= roomMax() && i != myPos() && alive(i);
		}
		voteObj.active = true;
		Chat_wait.GetInst().system_sync("[DDDD00]늑대인간으로 의심되는 플레이어에게 투표해 주세요.");
	}

	public void voteSync()
	{
		int[] count = tally(Manager_play.GetInst().day);
		for(int i = 1; i < voteLabel.GetLength(0) + 1; i++)
		{
			voteLabel[i-1].text = i < count.Length ? count[i] + "표" : string.Empty;
		}
	}

	// 투표 버튼 (번호) //
	public void voteSelect(string target)
	{
		int day = Manager_play.GetInst().day;
		if(Manager_play.GetInst().time != 2 || !alive(myPos()) || cp(day + "Vote" + myPos()) != 0) return;

		for(int i = 0; i < targetBtn.GetLength(0); i++) targetBtn[i].gameObject.active = false;
		Manager.GetInst().setInfo(day + "Vote" + myPos(), System.Convert.ToInt32(target));
		Chat_wait.GetInst().system_sync("[ff0000]" + target + "번[-] 플레이어에게 투표하였습니다.");
	}

	public void voteClose()
	{
		voteObj.active = false;
	}

	public void Invoke_voteResultSync()
	{
		Invoke("voteResultSync", 1f);
	}

	void voteResultSync()
	{
		int day = Manager_play.GetInst().day;
		int vr = elected(day);

		if(vr > 0)
			Chat_wait.GetInst().system_sync("[ff0000]" + vr + "번[-] 플레이어가 [ff0000]최후의 발언[-]을 합니다.");
		else
			Chat_wait.GetInst().system_sync("[DDDD00]투표로 뽑힌 플레이어가 없습니다. 밤이 됩니다.");

		if(!PhotonNetwork.isMasterClient) return;

		Manager.GetInst().setInfo(day + "VR", vr);
		if(vr == 0)
		{
			Manager.GetInst().setInfo(day + "Skip_4_5_6", 1);
			Manager_play.GetInst().timeCheck();
		}
	}
	#endregion

	#region 찬반 투표
	public void yesornoOpen()
	{
		int vr = cp(Manager_play.GetInst().day + "VR");
		if(vr == 0 || !alive(myPos())) return;

		yesornoTarget.text = vr + "번 플레이어";
		yesornoObj.active = vr != myPos();
	}

	public void yesornoDisplay()
	{
		int day = Manager_play.GetInst().day;
		yesornoLabel[0].text = cp(day + "FK_Y").ToString();
		yesornoLabel[1].text = cp(day + "FK_N").ToString();
	}

	public void yes()
	{
		yesorno("FK_Y");
	}

	public void no()
	{
		yesorno("FK_N");
	}

	void yesorno(string key)
	{
		int day = Manager_play.GetInst().day;
		if(Manager_play.GetInst().time != 5 || ynDay == day || !alive(myPos()) || cp(day + "VR") == myPos()) return;

		ynDay = day;
		GetComponent<PhotonView>().RPC("yesornoCount", PhotonTargets.MasterClient, day + key);
	}

	// 찬반 수는 방장만 올린다 (동시에 누른 표가 사라지지 않게) //
	[RPC]
	void yesornoCount(string key)
	{
		Manager.GetInst().setInfo(key, cp(key) + 1);
	}

	public void yesornoClose()
	{
		yesornoObj.active = false;
	}

	public void Invoke_yesornoSync()
	{
		Invoke("yesornoSync", 1f);
	}

	void yesornoSync()
	{
		int day = Manager_play.GetInst().day;
		int vr = cp(day + "VR");
		if(vr == 0) return;

		if(cp(day + "FK_Y") > cp(day + "FK_N"))
		{
			Chat_wait.GetInst().system_sync("[ff0000]" + vr + "번[-] 플레이어가 [ff0000]처형[-]되었습니다.");
			if(PhotonNetwork.isMasterClient)
			{
				Manager.GetInst().setInfo(day + "FK", vr);
				Manager.GetInst().setInfo(cp(vr.ToString()) + "HP", 0);
			}
		}
		else
		{
			Chat_wait.GetInst().system_sync("[DDDD00]" + vr + "번 플레이어가 처형을 면했습니다.");
		}
	}
	#endregion
}
