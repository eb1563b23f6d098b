/*
 * Drives the login screen: it signs a player in with Google Play Games or with email and password,
 * registers new accounts and sets a nickname, each through a posted form whose reply starts with a
 * two-character status code. Each request runs as a coroutine guarded by a bool flag, so a second
 * tap does nothing until the reply arrives, and a network error restarts the same coroutine. Once
 * lg accepts an "ok" reply, connectSW is set and Update follows the Photon connection state,
 * loading the Main scene once the lobby is joined and the table flag is set. The remembered email
 * and the optional password live in the PlayerPrefs keys "em" and "ps", controlled by "as".
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class connect_server : MonoBehaviour {
	/// <summary>
	/// Singleton reference set in Awake; GetInst returns null until Awake has run.
	/// </summary>
	private static connect_server inst = null;
	public static connect_server GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
	}

	public GameObject[] stateLabel;
	/// <summary>
	/// Set only after lg accepts an "ok" reply; until then Update shows the first state label
	/// whatever the Photon state is.
	/// </summary>
	public bool connectSW;
	/// <summary>
	/// Latches when the Main scene load starts, so Update never starts it twice.
	/// </summary>
	public bool sceneMoveSW;
	/// <summary>
	/// Last Photon state already reported, so each progress message is shown once per state change.
	/// </summary>
	public string cTemp = string.Empty;
	public GameObject resetBtn;
	public UIInput name;
	public GameObject nameSetObj; // 0:이름창 //
	public GameObject channelObj;
	public GameObject[] lObj; // 0:보통 1:가입 2:로딩//
	public UIInput[] input_login; // 0:Email 1:Password //
	public UIInput[] input_register; // 0:Email 1:Password 2:PasswordSelfCheck 3:nick //
	public UISprite[] login_sprite; // 0:account //
	/// <summary>
	/// Cleared by lg on every reply that is not "ok".
	/// </summary>
	public bool csw;
	/// <summary>
	/// Guard for Google sign-in that also blocks email login while set; it is cleared when sign-in
	/// fails or the server replies "em".
	/// </summary>
	public bool lsw;
	/// <summary>
	/// Nickname request guard, cleared by ns after any server reply.
	/// </summary>
	public bool nsw;
	/// <summary>
	/// Email login guard, cleared by el after any server reply.
	/// </summary>
	public bool elsw;
	/// <summary>
	/// Registration guard, cleared by ar after any server reply.
	/// </summary>
	public bool arsw;

	void Start()
	{
		// Panel 2, marked as loading in its declaration comment, is turned on, and the login panel
		// is shown with the register panel hidden.
		lObj[2].SetActive(true);

		PlayGamesPlatform.Activate();

		StartCoroutine(Manager.GetInst().ucLoop());

		lObj[0].SetActive(true);
		lObj[1].SetActive(false);

		// The stored email comes back through Manager.d; the password field is filled only when
		// "as" is "on", which matches what el saves.
		input_login[0].value = Manager.GetInst().d(PlayerPrefs.GetString("em", string.Empty));
		string asState = PlayerPrefs.GetString("as", "off");
		if(asState.Equals("on"))
		{
			input_login[1].value = Manager.GetInst().d(PlayerPrefs.GetString("ps", string.Empty));
			login_sprite[0].gameObject.SetActive(true);
		}
	}

	#region PHOTON
	void Update()
	{
		// A login not yet accepted and every disconnecting or disconnected Photon state are
		// treated alike, showing the first state label.
		if(!connectSW || PhotonNetwork.connectionStateDetailed == PeerState.Disconnected || PhotonNetwork.connectionStateDetailed == PeerState.Disconnecting || 
		   PhotonNetwork.connectionStateDetailed == PeerState.DisconnectingFromGameserver || PhotonNetwork.connectionStateDetailed == PeerState.DisconnectingFromMasterserver ||
		   PhotonNetwork.connectionStateDetailed == PeerState.DisconnectingFromNameServer)
		{
			stateLabel[0].SetActive(true);
			stateLabel[1].SetActive(false);
		}
		else
		{
			stateLabel[0].SetActive(false);
			stateLabel[1].SetActive(true);

			// The scene change waits on both the table flag and the lobby; before the lobby is
			// joined, connection progress is reported instead.
			if(!sceneMoveSW && table.GetInst().csw)
			{
				if(PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
				{
					sceneMoveSW = true;
					StartCoroutine(Manager.GetInst().sceneLoad("Main"));
				}
				else
				{
					// Example: the state goes from PeerCreated to ConnectingToNameServer; cTemp
					// changes each time, so "Peer Create[1/4]" and then "NameServer Connect[2/4]"
					// appear once each, and states outside the four listed leave st empty and show
					// nothing.
					if(!cTemp.Equals(PhotonNetwork.connectionStateDetailed.ToString()))
					{
						cTemp = PhotonNetwork.connectionStateDetailed.ToString();
						string st = string.Empty;
						if(PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
						{
							st = "Peer Create[1/4]";
						}
						else if(PhotonNetwork.connectionStateDetailed == PeerState.ConnectingToNameServer)
						{
							st = "NameServer Connect[2/4]";
						}
						else if(PhotonNetwork.connectionStateDetailed == PeerState.ConnectingToMasterserver)
						{
							st = "Masterserver Connect[3/4]";
						}
						else if(PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToMaster)
						{
							st = "Master Connect[4/4]";
						}
						if(st.Length > 0)
						{
							Manager.GetInst().Message(st);
						}
					}
				}
			}
			else if(!table.GetInst().csw)
			{
				// While the table flag is false, the waiting message is shown only if no object
				// tagged Message is active, so it is not reissued every frame.
				bool sw = false;
				GameObject[] msg = GameObject.FindGameObjectsWithTag("Message");
				for(int i = 0; i < msg.GetLength(0); i++)
				{
					if(msg[i].activeSelf)
					{
						sw = true;
					}
				}
				if(!sw)
				{
					Manager.GetInst().Message("서버 정보를 가져오는 중입니다.");
				}
			}
		}

		// Runs every frame in any state; for example, 3 of 12 tables checked gives 3 / 12 * 100 =
		// 25, shown as "Data Loading 25%".
		table.GetInst().label.text = "Data Loading " + (Convert.ToSingle(table.GetInst().tableCheckCount) / Convert.ToSingle(table.GetInst().tableCount) * 100f).ToString("#0") + "%";

		// The password field shows plain text while it has focus and returns to masked input when
		// focus leaves, with UpdateLabel redrawing the text masked.
		if(input_login[1].isSelected)
		{
			if(input_login[1].inputType == UIInput.InputType.Password)
			{
				input_login[1].inputType = UIInput.InputType.Standard;
			}
		}
		else
		{
			if(input_login[1].inputType == UIInput.InputType.Standard)
			{
				input_login[1].inputType = UIInput.InputType.Password;
				input_login[1].UpdateLabel();
			}
		}
	}
	#endregion

	#region GOOGLE
	public void connectBtn()
	{
		// A Google or email login already in flight blocks a new Google attempt.
		if(lsw || elsw)
		{
			return;
		}
		lsw = true;
		Manager.GetInst().Message("로그인 중입니다.");
		Social.localUser.Authenticate((bool result) => {
			LoginCallBackGPGS(result);
		});
	}

	public void LoginCallBackGPGS(bool result)
	{
		// On success, the Google user id and "google" pass through Manager.e into ui slots 0 and
		// 1, bc starts with them, and the channel panel is shown fully opaque.
		if(result)
		{
			Manager.GetInst().ui[0] = Manager.GetInst().e(Social.localUser.id);
			Manager.GetInst().ui[1] = Manager.GetInst().e("google");
			StartCoroutine(bc(Manager.GetInst().ui[0], Manager.GetInst().ui[1]));
			channelObj.SetActive(true);
			channelObj.transform.GetComponent<UIPanel>().alpha = 1f;
			Manager.GetInst().closeMessage();
		}
		else
		{
			lsw = false;
			Manager.GetInst().Message("로그인 실패");
		}
	}

	/// <summary>
	/// Posts ui slots 0 and 1 and branches on the first two characters of the trimmed reply.
	/// </summary>
	public IEnumerator lg()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		
		WWW webSite = new WWW(U.R().L[3], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
			Manager.GetInst().Message("정보 불러오는 중..");
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				// After "ok", records split by unit[2] and fields split by unit[1] are flattened
				// into ui from slot 2; for example, two records of three and two fields fill slots
				// 2 to 6.
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				int index = 2;
				for(int i = 0; i < temp.GetLength(0); i++)
				{
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					for(int j = 0; j < temp2.GetLength(0); j++)
					{
						Manager.GetInst().ui[index] = temp2[j];
						index++;
					}
				}
				StartCoroutine(Manager.GetInst().uc());
                Manager.GetInst().closeMessage();
                
                // Setting connectSW here hands control to Update, which then follows the Photon
                // state.
                connectSW = true;
                PhotonNetwork.automaticallySyncScene = false;
				
                nameSetObj.SetActive(false);

				Manager.GetInst().lssw = true;
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("em"))
            {
				// An "em" reply signs the player out of Play Games, hides the channel panel and
				// clears lsw so another login can start.
				Manager.GetInst().Message("구글 로그인은 더 이상 가입하실 수 없습니다. 화면 중앙 회원가입 해주세요.");
				GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
				channelObj.SetActive(false);
				lsw = false;
				csw = false;
            }
			else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
				// An "ex" reply carries a number of seconds after the code, which is shown to the
				// player.
				Manager.GetInst().Message("접속 정보가 존재 합니다. (" + webSite.text.Trim().ToString().Substring(2) + "초 후) 접속을 시도해 주세요.");
				csw = false;
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("nm"))
            {
				// An "nm" reply opens the nickname panel; ns sends the name and starts lg again
				// when it gets "ok".
				Manager.GetInst().closeMessage();
				nameSetObj.SetActive(true);
				csw = false;
            }
            else
            {
				Manager.GetInst().Message("Error(" + webSite.text.Trim().ToString() + ")");
				csw = false;
            }
		}
		else
		{
			// A network error starts a fresh lg with the same ui values, with no limit on retries.
			StartCoroutine(lg());
		}
	}
	#endregion

	#region NickName
	/// <summary>
	/// nsw keeps only one ns request active at a time.
	/// </summary>
	public void nameSet()
	{
		if(nsw)
		{
			return;
		}
		nsw = true;
		StartCoroutine(ns());
	}
	public IEnumerator ns()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		// The nickname is sent together with ui slots 0 and 1.
		sendData.AddField("i3", name.value);

		WWW webSite = new WWW(U.R().L[4], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
            // "ok" closes the panel and repeats the login, "dp" and "uu" show their messages, and
            // any other code shows nothing.
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				nameSetObj.SetActive(false);
				StartCoroutine(lg());
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("dp"))
            {
				Manager.GetInst().Message("중복된 닉네임 입니다.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("uu"))
            {
				Manager.GetInst().Message("한글, 영어, 숫자만 사용이 가능합니다.");
			}
			nsw = false;
		}
		else
		{
			StartCoroutine(ns());
		}
	}
	#endregion

	#region PHOTON CALLBACK
	private void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Debug.Log(cause.ToString());
	}
	#endregion

	#region Badge
	/// <summary>
	/// Posts both values plus Manager.di and, on an "ok" reply, fills the ChatCliant fields bt, bn,
	/// br and bd.
	/// </summary>
	public IEnumerator bc(string value1, string value2)
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", value1);
		sendData.AddField("i2", value2);
		sendData.AddField("i3", Manager.GetInst().di);
		
		WWW webSite = new WWW(U.R().L[36], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
			// The length check makes sure two characters exist before the prefix is read.
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
			{
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				string brTemp = string.Empty;
				// The d value of the first field picks a brList entry: "i" gives entry 0, "d"
				// gives 1, "a" gives 2, and anything else leaves bt empty.
				if(Manager.GetInst().d(temp[0]).Equals("i"))
				{
					brTemp = ChatCliant.GetInst().brList[0];
				}
				else if(Manager.GetInst().d(temp[0]).Equals("d"))
				{
					brTemp = ChatCliant.GetInst().brList[1];
				}
				else if(Manager.GetInst().d(temp[0]).Equals("a"))
				{
					brTemp = ChatCliant.GetInst().brList[2];
				}
				ChatCliant.GetInst().bt = brTemp;

				ChatCliant.GetInst().bn = Manager.GetInst().d(temp[1]);
				ChatCliant.GetInst().br = Manager.GetInst().d(temp[2]);
				// The fourth field gets a suffix that means "until".
				ChatCliant.GetInst().bd = Manager.GetInst().d(temp[3]) + " 까지";
			}
		}
		else
		{
			// A network error retries with the same two values.
			StartCoroutine(bc(value1, value2));
		}
	}
	#endregion

	#region Login
	public void Login_email()
	{
		// An empty email or password is rejected before the busy flags are checked, so no flag is
		// set.
		if(input_login[0].value.Length <= 0)
		{
			Manager.GetInst().Message("이메일을 입력해주세요.");
			return;	
		}
		if(input_login[1].value.Length <= 0)
		{
			Manager.GetInst().Message("비밀번호를 입력해주세요.");
			return;	
		}
		if(lsw || elsw)
		{
			return;
		}
		elsw = true;
		Manager.GetInst().Message("로그인 정보 확인중입니다.");
		// ui slots 0 and 1 get the e form of the email and the password; bc and el then run side
		// by side with them.
		Manager.GetInst().ui[0] = Manager.GetInst().e(input_login[0].value);
		Manager.GetInst().ui[1] = Manager.GetInst().e(input_login[1].value);
		StartCoroutine(bc(Manager.GetInst().ui[0], Manager.GetInst().ui[1]));
		StartCoroutine(el());
	}
	public IEnumerator el()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);

		WWW webSite = new WWW(U.R().L[92], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				// On "ok", the first two reply fields replace ui slots 0 and 1, and both login
				// panels are hidden.
				Manager.GetInst().ui[0] = temp[0];
				Manager.GetInst().ui[1] = temp[1];
	
				channelObj.SetActive(true);
				channelObj.transform.GetComponent<UIPanel>().alpha = 1f;
				Manager.GetInst().closeMessage();

				lObj[0].SetActive(false);
				lObj[1].SetActive(false);
				
				// The email is always remembered, and the password only when "as" is "on"; Start
				// reads both back.
				PlayerPrefs.SetString("em", Manager.GetInst().e(input_login[0].value));
				string asState = PlayerPrefs.GetString("as", "off");
				if(asState.Equals("on"))
				{
					PlayerPrefs.SetString("ps", Manager.GetInst().e(input_login[1].value));
				}
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("em"))
            {
				Manager.GetInst().Message("잘못된 이메일 입니다.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ps"))
            {
				Manager.GetInst().Message("비밀번호가 틀립니다.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ne"))
            {
				Manager.GetInst().Message("이메일을 입력해주세요.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("np"))
            {
				Manager.GetInst().Message("비밀번호를 입력해주세요.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
				Manager.GetInst().Message("다른 웹에 접속 정보가 있습니다. (" + webSite.text.Trim().ToString().Substring(2) + "초 후) 접속을 시도해 주세요.");
			}
			else
			{
				Manager.GetInst().Message("Error(el)");
			}
			// Cleared for every reply, including errors, so the player can try again.
			elsw = false;
		}
		else
		{
			StartCoroutine(el());
		}
	}
	#endregion

	#region Register
	/// <summary>
	/// Toggles the remember-password setting and its check sprite; Start and el read the same "as"
	/// key.
	/// </summary>
	public void account_state()
	{
		string asState = PlayerPrefs.GetString("as", "off");
		if(asState.Equals("off"))
		{
			PlayerPrefs.SetString("as", "on");
			login_sprite[0].gameObject.SetActive(true);
		}
		else
		{
			PlayerPrefs.SetString("as", "off");
			login_sprite[0].gameObject.SetActive(false);
		}
	}
	public void registerOpen()
	{
		lObj[0].SetActive(false);
		lObj[1].SetActive(true);
		NGUIText.Update();
	}
	public void registerClose()
	{
		lObj[0].SetActive(true);
		lObj[1].SetActive(false);
	}
	public void account_register()
	{
		// The checks run in order and stop at the first failure, and the confirmation must equal
		// the password; the nickname field is not checked here.
		if(input_register[0].value.Length <= 0)
		{
			Manager.GetInst().Message("이메일을 입력해주세요.");
			return;	
		}
		if(input_register[1].value.Length <= 0)
		{
			Manager.GetInst().Message("비밀번호를 입력해주세요.");
			return;	
		}
		if(input_register[2].value.Length <= 0)
		{
			Manager.GetInst().Message("비밀번호 확인을 입력해주세요.");
			return;
		}
		if(!input_register[2].value.Equals(input_register[1].value))
		{
			Manager.GetInst().Message("비밀번호와 비밀번호 확인이 다릅니다.");
			return;
		}
		if(arsw)
		{
			return;
		}
		arsw = true;
		Manager.GetInst().Message("회원가입 작성중 입니다.");
		StartCoroutine(ar());
	}
	public IEnumerator ar()
	{
		WWWForm sendData = new WWWForm();
		// The four register fields are sent as typed, without passing through Manager.e.
		sendData.AddField("i1", input_register[0].value);
		sendData.AddField("i2", input_register[1].value);
		sendData.AddField("i3", input_register[2].value);
		sendData.AddField("i4", input_register[3].value);

		WWW webSite = new WWW(U.R().L[93], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
            // On "ok", all register and login fields are cleared and the login panel returns.
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				lObj[0].SetActive(true);
				lObj[1].SetActive(false);

				input_register[0].value = string.Empty;
				input_register[1].value = string.Empty;
				input_register[2].value = string.Empty;
				input_register[3].value = string.Empty;
				
				input_login[0].value = string.Empty;
				input_login[1].value = string.Empty;

				Manager.GetInst().Message("회원가입 완료.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ni"))
            {
				Manager.GetInst().Message("잘못된 이메일 형식 입니다. ex)user@mail.example");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("np"))
            {
				Manager.GetInst().Message("비밀번호를 입력해주세요.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("nc"))
            {
				Manager.GetInst().Message("비밀번호 확인을 입력해주세요.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ne"))
            {
				Manager.GetInst().Message("비밀번호와 비밀번호 확인이 다릅니다.");
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
				Manager.GetInst().Message("존재하는 이메일 입니다.");
			}
			else
			{
				Manager.GetInst().Message("Error(ar)");
			}
			// Cleared after any reply so registration can be tried again.
			arsw = false;
		}
		else
		{
			StartCoroutine(ar());
		}
	}
	#endregion

	public void Quit()
	{
		Application.Quit();
	}
}
