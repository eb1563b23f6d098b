using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

public class Manager : MonoBehaviour {
	private static Manager inst = null;
	public static Manager GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);
		// en must already be sized in the inspector; each slot gets the Base64 of its own index.
		for(int i = 0; i < en.Length; i++) en[i] = e(i);
		ui2[0] = e(0); // 재판 횟수 //
	}

	public string[] ui; // 0:i1 1:i2 2:이름 3:경험치 4:현재 5:투자 6:라벨 7:색 8~11:전적 12:경험치 //
	public string[] ui2; // 0:재판 //
	public string[] unit = { "#0#", "#1#", "#2#" };
	public string[] en; // en[k] = e(k) //
	public string[] variables = { "LB", "RGB" };
	public string di;
	public bool lssw; // 로그인 완료 -> 포톤 접속 //
	public bool leaveSW;
	public bool viewSW;
	public bool ajm;
	public string guild;
	public string guild_emblem;
	public string mer;
	public double refreshTime;
	public int maxDay = 10;
	public int maxLv = 60;
	public string version = "1.0";

	public GameObject messageObj; // 메시지 창 //
	public UILabel messageLabel;
	public GameObject playerInfoObj;
	public GameObject guildInfoObj;

	public AudioSource BGM;
	public AudioClip[] BGM_list;
	public AudioSource SE;
	public AudioClip[] SE_list;

	public string[] hideRoom;
	public string[] modeName = { "일반", "랭크", "광장" };
	public string[] modeInfo = { "일반 모드", "랭크 모드", "광장 모드" };
	public Color[] modeColor = { Color.white, Color.yellow, Color.green };
	public Color[] currency_color = { Color.yellow, new Color(1, 0.5f, 0.8f), Color.green };
	public string[] currencyInfo;

	// 테이블 (table.cs) //
	public string[] jname;
	public string[] jinfo;
	public Color[] jcolor;
	public string[] jxp;
	public string[] jrw;
	public JobLine[] jnList;
	public string[] jt;

	// 퀘스트 //
	public string[] q_sc;
	public string[] q_wc;
	public string[] q_jc;

	#region Encode
	public string e(object value)
	{
		// Formats with the invariant culture, then UTF-8, then Base64. For example e(12) gives
		// "MTI=". d() reverses this and throws FormatException on text that is not Base64.
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)));
	}

	public string d(string value)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(value));
	}
	#endregion

	#region Message
	public void Message(string value)
	{
		messageLabel.text = value;
		messageObj.SetActive(true);
	}

	public void closeMessage()
	{
		messageObj.SetActive(false);
	}

	public void inputMessage(UIInput input)
	{
		// Square brackets become full-width ones so NGUI does not read typed text as colour or
		// markup tags.
		input.value = input.value.Replace("[", "［").Replace("]", "］");
	}
	#endregion

	#region Connect
	// 로그인 후 (lssw) 포톤 로비 접속, 끊기면 다시 접속 (connect_server 가 시작, 다음부터는 Manager 가 돌린다) //
	public IEnumerator ucLoop()
	{
		// Checks once a second. It reconnects only after login (lssw) and only from the fully
		// Disconnected state.
		if(lssw && PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
			StartCoroutine(uc());
		yield return new WaitForSeconds(1f);
		StartCoroutine(ucLoop());
	}

	public IEnumerator uc()
	{
		PhotonNetwork.playerName = d(ui[2]);
		if(PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
			PhotonNetwork.ConnectUsingSettings(version);
		yield break;
	}

	// 방 입장: 방 장면으로 (장면을 불러오는 동안 포톤 메시지는 멈춘다), 재접속 (Reconnect) 이면 장면 그대로 //
	void OnJoinedRoom()
	{
		if(Manager_play.GetInst() != null && Manager_play.GetInst().rcObjTemp != null) return;
		PhotonNetwork.isMessageQueueRunning = false;
		// The queue stays paused until OnLevelWasLoaded, so room events are not handled in the old
		// scene. roomMax 10 selects the Plaza scene.
		StartCoroutine(sceneLoad((int)PhotonNetwork.room.customProperties["roomMax"] == 10 ? "Plaza" : "Play")); // 광장 방 (로비처럼 roomMax 10) //
	}

	void OnLevelWasLoaded(int level)
	{
		PhotonNetwork.isMessageQueueRunning = true;
	}

	// 방 나가기 (Exit: leaveSW) 후 로비로 //
	void OnLeftRoom()
	{
		if(leaveSW)
		{
			leaveSW = false;
			StartCoroutine(sceneLoad("Main"));
		}
	}

	public IEnumerator sceneLoad(string value)
	{
		// Waits one frame before loading the scene.
		yield return null;
		Application.LoadLevel(value);
	}
	#endregion

	#region Sound
	public void soundEffectExcute(int value, float volume)
	{
		// EffectState 0, the default, means effects are on; any other value mutes them.
		if(PlayerPrefs.GetInt("EffectState", 0) == 0)
			SE.PlayOneShot(SE_list[value], volume);
	}
	#endregion

	#region Level
	// 레벨 L 에 필요한 경험치: 50*L*(L+1) //
	public int lv_func(string xp)
	{
		// Convert.ToInt32 throws on text that is not a number or is beyond the int range.
		int value = Convert.ToInt32(xp);
		int lv = 0;
		while(lv < maxLv && 50 * (lv + 1) * (lv + 2) <= value) lv++;
		return lv;
	}

	public float expbar_func(string xp)
	{
		int lv = lv_func(xp);
		if(lv >= maxLv) return 1;
		// The fraction of the way through the current level. For 450 xp: level 2 spans 300 to 600,
		// so (450 - 300) / 300 = 0.5.
		return (Convert.ToSingle(xp) - 50 * lv * (lv + 1)) / (100f * (lv + 1));
	}

	public bool maxLvCheck(string xp)
	{
		return lv_func(xp) >= maxLv;
	}

	public string lvicon_func(string value)
	{
		return d(value);
	}

	public string numberUnit(string value)
	{
		// Groups digits with the current culture, e.g. 1234567 becomes "1,234,567" in an English
		// culture.
		return Convert.ToInt64(value).ToString("#,0");
	}
	#endregion

	#region Room
	public void setInfo(string key, object value)
	{
		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		// Enums are stored as int because every reader casts the property back with (int). Each
		// call sends its own one-key update.
		properties.Add(key, value is Enum ? (object)Convert.ToInt32(value) : value); // enum 값은 int 로 //
		PhotonNetwork.room.SetCustomProperties(properties);
	}

	public object getInfo(string key)
	{
		return PhotonNetwork.room.customProperties[key];
	}
	#endregion

	// 이름 색 (e("r/g/b")) //
	public UILabel label_color(UILabel label, string value)
	{
		string[] rgb = Regex.Split(d(value), "/");
		label.color = new Color(Convert.ToSingle(rgb[0]), Convert.ToSingle(rgb[1]), Convert.ToSingle(rgb[2]));
		return label;
	}

	// 길드 창 (GuildInfo) 이 없는 장면에 만든다 //
	public void create_GuildInfo()
	{
		if(GuildInfo.GetInst() == null)
			Instantiate(guildInfoObj, Vector3.zero, Quaternion.identity);
	}

	// 내 길드 이름과 엠블렘 //
	public IEnumerator update_guild()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", ui[0]);
		sendData.AddField("i2", ui[1]);
		WWW webSite = new WWW(U.R().L[75], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
			if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
			{
				// After "ok" come the guild name and the emblem, split by unit[2] and each in
				// Base64. An "ex" reply clears both.
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), unit[2]);
				guild = d(temp[0]);
				guild_emblem = d(temp[1]);
			}
			else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
			{
				guild = "";
				guild_emblem = "";
			}
			else
			{
				Message("Error(update_guild)");
			}
		}
		else
		{
			// A network error retries at once and keeps retrying, with no delay.
			StartCoroutine(update_guild());
		}
	}

	// 플레이어 정보창 (Player_detail) 생성: 로비 (myInfo) 와 게임방 (Manager_play) 에서 //
	public void create_PlayerInfo()
	{
		Instantiate(playerInfoObj, Vector3.zero, Quaternion.identity);
	}

	// 퀘스트 첫 로딩 (Quest.Start) //
	public void qc()
	{
		Quest.GetInst().quest_list();
	}

	// 퀘스트 진행: 조건 코드 (q_sc, q_wc, q_jc) 를 서버에 알린다 //
	public void qu(string value)
	{
		StartCoroutine(post(102, value));
	}

	// 직업 스킬 사용 기록 (value: jt[직업-1] = e(직업)) //
	public void jc(string value)
	{
		StartCoroutine(post(41, value));
	}

	// 진행중인 게임을 나감 (value: 방 인원): 패배로 기록 //
	public IEnumerator pr(string value)
	{
		// The room size goes to the server Base64-encoded through e().
		return post(43, e(value));
	}

	// 내 계정과 값 하나를 L[n] 에 보낸다 (접속 오류면 다시) //
	IEnumerator post(int n, string value)
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", ui[0]);
		sendData.AddField("i2", ui[1]);
		sendData.AddField("i3", value);
		WWW webSite = new WWW(U.R().L[n], sendData);
		yield return webSite;
		// Retries immediately and without limit until the request gets through.
		if(webSite.error != null)
			StartCoroutine(post(n, value));
	}

	#region Update
	// 내 정보 다시 받기 (L[3]: ui[2]~ui[12] 순서): 주어진 ui 번호만 바꾼다 //
	IEnumerator update_ui(params int[] index)
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", ui[0]);
		sendData.AddField("i2", ui[1]);
		WWW webSite = new WWW(U.R().L[3], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
			if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
			{
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), unit[2]);
				// The reply lists ui[2] to ui[12] in order, hence temp[i - 2]. Only the indices
				// passed in are overwritten.
				foreach(int i in index) ui[i] = temp[i - 2];
				// When the nickname was refreshed, the Photon player name is updated to match.
				if(Array.IndexOf(index, 2) >= 0) PhotonNetwork.playerName = d(ui[2]);
			}
		}
		else
		{
			StartCoroutine(update_ui(index));
		}
	}

	public IEnumerator update_currency() { return update_ui(4, 5, 12); } // 골드, 핑크 다이아, 명성 //
	public IEnumerator update_label() { return update_ui(6, 7); } // 라벨, 닉네임 색상 //
	public IEnumerator update_record() { return update_ui(8, 9, 10, 11); } // 전적 //
	public IEnumerator update_xp() { return update_ui(3); }
	public IEnumerator un() { return update_ui(2); } // 닉네임 //
	public IEnumerator labelRefresh() { return update_ui(2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12); }

	// 재판 (L[17]): 내가 받은 신고 수 -> ui2[0] //
	public IEnumerator update_trial()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", ui[0]);
		sendData.AddField("i2", ui[1]);
		WWW webSite = new WWW(U.R().L[17], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
			// Everything after "ok" is stored as it came back.
			if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
				ui2[0] = webSite.text.Trim().ToString().Substring(2);
		}
		else
		{
			StartCoroutine(update_trial());
		}
	}

	// 경험치 순위 (L[18]): 만렙의 공적 아이콘 -> mer (만렙이 아니면 빈 값) //
	public IEnumerator update_xp_rank()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", ui[0]);
		sendData.AddField("i2", ui[1]);
		WWW webSite = new WWW(U.R().L[18], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
			if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
				mer = webSite.text.Trim().ToString().Substring(2);
		}
		else
		{
			StartCoroutine(update_xp_rank());
		}
	}
	#endregion
}
