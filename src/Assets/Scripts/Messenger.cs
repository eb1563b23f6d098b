/*
 * Runs a friend messenger panel. Start fills three UIGrids with row prefabs. Coroutines then post
 * form data to server endpoints and parse replies that start with "ok" into friend rows, request
 * rows and chat history, splitting records with Manager's unit separators. Update repaints the
 * friend rows every frame against M_Chat's friendList, friendState and new_chat lists, and redraws
 * chat rows from M_Chat.friendChat while the chat panel is open. The obj array picks which panel
 * is visible, and each coroutine has a bool flag that stops a second copy from starting while one
 * is pending.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Messenger : MonoBehaviour {
	
	public GameObject[] obj; // [0:box obj] [1:friend obj] [2:request obj] [3:chat obj] [4,tab obj] [5:add obj] [6:remove obj]
	public UILabel title;
	public string[] titleName;
	/// <summary>
	/// Start replaces every slot of these three arrays with a freshly cloned row, so only their
	/// inspector lengths matter; each length sets how many rows exist.
	/// </summary>
	public Messenger_chat_list[] friend_chat;
	public Messenger_list[] friend_list;
	public Messenger_request_list[] friend_request;
	
	public GameObject mObj;	
	
	public UIInput[] requestInput; // [0:id input] [1:mid input]
	public UILabel[] removeLabel;
	public UISprite[] removeSprite;
	
	public UIInput chatInput;
	public UILabel[] chatLabel;
	public UISprite[] chatSprite;
	
	public UISprite[] tabObj;
	/// <summary>
	/// Index of the highlighted tab, compared against tabObj indices in tabManager and set from a
	/// string in tabSwap.
	/// </summary>
	public int tab;
	
	public GameObject lobj;
	public UIGrid grid;

	public GameObject lobj2;
	public UIGrid grid2;
	
	public GameObject lobj3;
	public UIGrid grid3;
	
	/// <summary>
	/// Busy flags, one per coroutine, set before its request and cleared once a reply is handled,
	/// whether good or bad; a network error retries without clearing, so the flag stays set through
	/// retries.
	/// </summary>
	public bool flsw = false;
	public bool frsw = false;
	public bool arsw = false;
	public bool rrsw = false;
	public bool fmsw = false;
	public bool rsw = false;
	public bool clsw = false;
	
	/// <summary>
	/// Assigned in Awake, so GetInst returns null before any Messenger wakes and the last one to
	/// wake afterwards.
	/// </summary>
	static Messenger inst = null;
	public static Messenger GetInst() { return inst; }
	
	void Awake(){ inst = this; }
	
	// Use this for initialization
	void Start () {	
		GameObject[] messenger = GameObject.FindGameObjectsWithTag("Messenger");
		// Spawns mObj only when no object in the scene carries the Messenger tag.
		if(messenger.GetLength(0) == 0) Instantiate(mObj, Vector3.zero, Quaternion.identity);
		
		// Setting transform.parent keeps the world transform, so scale and local position are
		// reset afterwards; grid.Reposition later lays the rows out. Chat rows start with
		// sprite[1] at alpha 0.01 instead of being deactivated.
		for(int i=0; i<friend_chat.GetLength(0); i++){
			GameObject box = (GameObject) Instantiate(lobj, Vector3.zero, Quaternion.identity);
			box.transform.parent = grid.transform;
			box.transform.localScale = new Vector3(1, 1, 1);
			box.transform.localPosition = Vector3.zero;
			friend_chat[i] = box.GetComponent<Messenger_chat_list>();
			friend_chat[i].sprite[1].alpha = 0.01f;
		}
		
		for(int i=0; i<friend_request.GetLength(0); i++){
			GameObject box2 = (GameObject) Instantiate(lobj2, Vector3.zero, Quaternion.identity);
			box2.transform.parent = grid2.transform;
			box2.transform.localScale = new Vector3(1, 1, 1);
			box2.transform.localPosition = Vector3.zero;
			friend_request[i] = box2.GetComponent<Messenger_request_list>();
		}
		
		// Friend rows are cloned the same way under grid3 and stay active until open hides them
		// before loading.
		for(int listCNT=0; listCNT<friend_list.GetLength(0); listCNT++){
			GameObject box3 = (GameObject) Instantiate(lobj3, Vector3.zero, Quaternion.identity);
			box3.transform.parent = grid3.transform;
			box3.transform.localScale = new Vector3(1, 1, 1);
			box3.transform.localPosition = Vector3.zero;
			friend_list[listCNT] = box3.GetComponent<Messenger_list>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// While the friend panel is shown, each active row is matched by its label[0] name against
		// M_Chat.friendList. A match with a nonzero friendState, or with label[1] showing the text
		// fl writes for under two minutes, turns the row white. new_chat enables tc; otherwise tc
		// is disabled and sprite[3] goes mid-grey.
		if(obj[1].active){
			for(int listCNT=0; listCNT<friend_list.GetLength(0); listCNT++){
				if(friend_list[listCNT].gameObject.active){
					Color spriteState = UnityEngine.Color.grey;
					for(int chatCNT=0; chatCNT<M_Chat.GetInst().friendList.Count; chatCNT++){
						if(friend_list[listCNT].label[0].text.Equals(M_Chat.GetInst().friendList[chatCNT])){
							if(M_Chat.GetInst().friendState[chatCNT] != 0 || friend_list[listCNT].label[1].text.Equals("접속중")) spriteState = Color.white;
							if(M_Chat.GetInst().new_chat[chatCNT]) friend_list[listCNT].tc.enabled = true;
							else {
								friend_list[listCNT].tc.enabled = false;
								friend_list[listCNT].sprite[3].color = new Color(0.5f, 0.5f, 0.5f);
							}
						}
					}
					// Written even when no name matched, so rows missing from friendList stay
					// grey.
					friend_list[listCNT].transform.GetComponent<UISprite>().color = spriteState;
				}
			}
		}
		
		// Walks friendChat from the newest entry back and fills friend_chat from slot 19 downward,
		// so with 20 rows the newest entry lands in the last row. Empty entries use no slot, and
		// once boardCNT drops below zero, older entries only decrement it.
		if(obj[3].active){
			int boardCNT = 19;
			for(int textCNT=M_Chat.GetInst().friendChat.Count-1; textCNT>=0; textCNT--){
				if(M_Chat.GetInst().friendChat[textCNT].Length != 0){
					// board_list_friend builds each entry with five unit[2] fields: the "name:"
					// prefix, the name, the message with its age, the level icon, and the value
					// copied into nameLabel.lc.
					string[] temp = System.Text.RegularExpressions.Regex.Split(M_Chat.GetInst().friendChat[textCNT], Manager.GetInst().unit[2]);
					// A substring test, so any entry whose first field contains the open chat's
					// name fills the slot; other entries blank their slot but still use it up.
					if(temp[0].ToString().Contains(chatLabel[0].text)){
						if(boardCNT >= 0){
							friend_chat[boardCNT].label[0].text = temp[1];
							friend_chat[boardCNT].label[1].text = temp[2];
							if(temp.GetLength(0) > 3) friend_chat[boardCNT].sprite[0].GetComponent<nameLabel>().lc = temp[4];
							friend_chat[boardCNT].sprite[1].alpha = 1;
						}
						boardCNT -= 1;
					} else {
						if(boardCNT >= 0){
							friend_chat[boardCNT].label[0].text = string.Empty;
							friend_chat[boardCNT].label[1].text = string.Empty;
							friend_chat[boardCNT].sprite[1].alpha = 0.01f;
						}
						boardCNT -= 1;
					}
				}
			}
			
			// new Messeger icon check
			for(int friend=0; friend<M_Chat.GetInst().friendList.Count; friend++){
				// Runs every frame while the chat is open, so this friend's new_chat stays false
				// and their row's tc remains off.
				if(M_Chat.GetInst().friendList[friend].Equals(chatLabel[0].text)) M_Chat.GetInst().new_chat[friend] = false;
			}
		}
	}	
	
	/// <summary>
	/// The selected tab is drawn at full alpha and the rest at half.
	/// </summary>
	public void tabManager(){
		for(int i=0; i<tabObj.GetLength(0); i++){	
			if(i == tab) tabObj[i].alpha = 1;
			else tabObj[i].alpha = 0.5f;
		}
	}
	
	/// <summary>
	/// Convert.ToInt32 throws on text that is not a number. Values other than 0 and 1 only move the
	/// highlight; 0 reloads the friend list and 1 the request list.
	/// </summary>
	public void tabSwap(string value){
		tab = System.Convert.ToInt32(value);
		tabManager();
		if(tab == 0) open();
		else if(tab == 1) frTab();
	}
	
	/// <summary>
	/// Shows the box and the tab strip and hides every subpanel; the friend panel (obj[1]) stays
	/// hidden until fl gets a reply. While flsw is set, the call only switches panels and does not
	/// reload.
	/// </summary>
	public void open(){
		obj[0].active = true;
		obj[1].active = false;
		obj[2].active = false;
		obj[3].active = false;
		obj[4].active = true;
		obj[5].active = false;
		obj[6].active = false;
		title.text = titleName[0];
		tabManager();
		
		if(!flsw){
			flsw = true;
			// Hides rows before reloading so rows from an earlier load don't linger when the new
			// list is shorter.
			for(int i=0; i<friend_list.GetLength(0); i++) friend_list[i].gameObject.active = false;
			StartCoroutine(fl());
		}
	}
	
	public void close(){
		obj[0].active = false;
	}
	
	/// <summary>
	/// The reply is "ok" followed by records split by unit[2], with fields split by unit[1]: 0
	/// level, 1 name, 2 lc, 3 "r/g/b" colour, 4 icon for max level, 5 elapsed seconds. The loop
	/// stops one short because the text after the last separator is empty; for
	/// "okA&lt;sep&gt;B&lt;sep&gt;" it fills two rows.
	/// </summary>
	public IEnumerator fl(){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		
		WWW webSite = new WWW(U.R().L[62], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				// Each filled row is renamed a to f below by recency (a is most recent), so rows
				// left unfilled keep "z".
				for(int a=0; a<friend_list.GetLength(0); a++) friend_list[a].gameObject.name = "z";
				for(int i=0; i<temp.GetLength(0)-1; i++){
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					Messenger_list box = friend_list[i].GetComponent<Messenger_list>();

					box.label[0].text = Manager.GetInst().d(temp2[1]);
					string lvIcon = Manager.GetInst().lv_func(temp2[0]).ToString();
					if(Manager.GetInst().maxLvCheck(temp2[0])) lvIcon = Manager.GetInst().lvicon_func(temp2[4]);
					box.sprite[1].spriteName = lvIcon;
					
					box.sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp2[2]);
					
					string[] colorTemp = Regex.Split(Manager.GetInst().d(temp2[3]), "/");
					box.label[0].color = new Color(System.Convert.ToSingle(colorTemp[0]), System.Convert.ToSingle(colorTemp[1]), System.Convert.ToSingle(colorTemp[2]));
					
                    // The outline is 1 minus the brightest channel: a name colour of (0.2, 0.8,
                    // 0.4) gives a 0.2 grey outline, so bright names get dark outlines.
                    float cTemp = box.label[0].color.r;
                    if(cTemp < box.label[0].color.g) cTemp = box.label[0].color.g;
                    if(cTemp < box.label[0].color.b) cTemp = box.label[0].color.b;
                    cTemp = 1f - cTemp;
                    box.label[0].effectColor = new Color(cTemp, cTemp, cTemp);
					
                    // The elapsed seconds are tried against years, 30-day months, days, hours and
                    // minutes in that order, and the first unit to reach 1 wins (minutes need 2).
                    // For 7200 s, hh = 2 gives "2" with the hour suffix, yellow, name "c"; 5400 s
                    // rounds 1.5 to "2"; under 120 s gives the green text with name "a".
                    float tTemp = System.Convert.ToSingle(Manager.GetInst().d(temp2[5]));
                    string strTemp = string.Empty;
					Color color = UnityEngine.Color.white;

					float YY = tTemp / 60f / 60f / 24f / 30f / 12f;
                    if(strTemp.Length == 0 && YY >= 1f){ strTemp = YY.ToString("#0")+"년전"; color = new Color(0.9f, 0, 0.9f, 1); box.gameObject.name = "f"; }
					float MM = tTemp / 60f / 60f / 24f / 30f;
                    if(strTemp.Length == 0 && MM >= 1f){ strTemp = MM.ToString("#0")+"달전"; color = new Color(0.9f, 0, 0, 1); box.gameObject.name = "e"; }
					float dd = tTemp / 60f / 60f / 24f;
                    if(strTemp.Length == 0 && dd >= 1f){ strTemp = dd.ToString("#0")+"일전"; color = new Color(0.9f, 0.5f, 0, 1); box.gameObject.name = "d"; }
					float hh = tTemp / 60f / 60f;
                    if(strTemp.Length == 0 && hh >= 1f){ strTemp = hh.ToString("#0")+"시간전"; color = new Color(0.9f, 0.9f, 0, 1); box.gameObject.name = "c"; }
					float mm = tTemp / 60f;
                    if(strTemp.Length == 0 && mm >= 2f){ strTemp = mm.ToString("#0")+"분전"; color = new Color(0.9f, 0.9f, 0.9f, 1); box.gameObject.name = "b"; }
                    if(strTemp.Length == 0){ strTemp = "접속중"; color = new Color(0, 0.9f, 0, 1); box.gameObject.name = "a"; }
					box.label[1].text = strTemp;
					box.label[1].color = color;
					box.gameObject.active = true;
				}
				
				// After the rows are filled, this also starts M_Chat.fl_server.
				StartCoroutine(M_Chat.GetInst().fl_server());
			}
			else Manager.GetInst().Message("Error(fl)");
			// Runs after both accepted and rejected replies, so the friend panel is shown and flsw
			// cleared either way; Reposition lays out the rows just activated.
			obj[1].active = true;
			obj[2].active = false;
			obj[3].active = false;
			obj[4].active = false;
			flsw = false;
			grid3.Reposition();
        } else StartCoroutine(fl());
    }
	
	/// <summary>
	/// Same as open, for the request list, with frsw guarding fr.
	/// </summary>
	public void frTab(){
		obj[0].active = true;
		obj[1].active = false;
		obj[2].active = false;
		obj[3].active = false;
		obj[4].active = true;
		obj[5].active = false;
		obj[6].active = false;
		title.text = titleName[1];
		
		if(!frsw){
			frsw = true;
			for(int i=0; i<friend_request.GetLength(0); i++) friend_request[i].gameObject.active = false;
			StartCoroutine(fr());
		}
	}
	
	/// <summary>
	/// Uses the same record format as fl, with fields 0 level, 1 name, 2 lc, 3 colour and 4 the
	/// second label. There is no recency naming or max-level icon, and rows beyond the reply stay
	/// hidden because frTab deactivated them.
	/// </summary>
	public IEnumerator fr(){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		
		WWW webSite = new WWW(U.R().L[63], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				for(int i=0; i<temp.GetLength(0)-1; i++){
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					Messenger_request_list box = friend_request[i].GetComponent<Messenger_request_list>();
					
					box.label[0].text = Manager.GetInst().d(temp2[1]);
					box.label[1].text = Manager.GetInst().d(temp2[4]);
					
					box.sprite[1].spriteName = Manager.GetInst().lv_func(temp2[0]).ToString();
					
					box.sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp2[2]);
					
					string[] colorTemp = Regex.Split(Manager.GetInst().d(temp2[3]), "/");
					box.label[0].color = new Color(System.Convert.ToSingle(colorTemp[0]), System.Convert.ToSingle(colorTemp[1]), System.Convert.ToSingle(colorTemp[2]));
					
                    float cTemp = box.label[0].color.r;
                    if(cTemp < box.label[0].color.g) cTemp = box.label[0].color.g;
                    if(cTemp < box.label[0].color.b) cTemp = box.label[0].color.b;
                    cTemp = 1f - cTemp;
                    box.label[0].effectColor = new Color(cTemp, cTemp, cTemp);
                    
                    box.gameObject.active = true;
				}
				
			} else Manager.GetInst().Message("Error(fr)");
			obj[1].active = false;
			obj[2].active = true;
			obj[3].active = false;
			obj[4].active = false;
			frsw = false;
			grid2.Reposition();
        } else StartCoroutine(fr());
    }
	
	
	// request box
	public void addOpen(){
		// Opening and closing the add box both clear the two inputs, so each request starts from
		// empty fields.
		obj[5].active = true;
		requestInput[0].value = string.Empty;
		requestInput[1].value = string.Empty;
	}
	
	public void addClose(){
		obj[5].active = false;
		requestInput[0].value = string.Empty;
		requestInput[1].value = string.Empty;
	}
	
	public void addRequest(){
		if(!arsw){
			arsw = true;
			// inputMessage is applied to both inputs before the post. StartCoroutine runs ar up to
			// its first yield at once, so the form takes the input values immediately.
			Manager.GetInst().inputMessage(requestInput[0]);
			Manager.GetInst().inputMessage(requestInput[1]);
			Manager.GetInst().Message("친구 추가 요청중.");
			StartCoroutine(ar());
		}
	}
	
	/// <summary>
	/// The first two characters of the reply pick the message: ok also closes the add box, al, ex,
	/// fu and me each show their own text, and anything else shows Error(ar).
	/// </summary>
	public IEnumerator ar(){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", requestInput[0].value);
		sendData.AddField("i4", requestInput[1].value);
		
		WWW webSite = new WWW(U.R().L[64], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok")){
				Manager.GetInst().Message("친구 추가 요청 완료.");
				addClose();
			}
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("al")) Manager.GetInst().Message("이미 친구 요청 하였습니다.");
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ex")) Manager.GetInst().Message("해당 플레이어를 찾을 수 없습니다.");
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("fu")) Manager.GetInst().Message("해당 플레이어의 친구 요청이 가득차서 요청할 수 없습니다.");
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("me")) Manager.GetInst().Message("본인을 친구 추가 요청하실 수 없습니다.");
			else Manager.GetInst().Message("Error(ar)");
			arsw = false;
        } else StartCoroutine(ar());
    }
	
	
	
	// request_list event
	public void request_result(string value, int value2){
		// value2 is posted as i4. A value of 1 or 2 picks a progress message; any other value
		// posts without one.
		if(!rrsw){
			rrsw = true;
			if(value2 == 1)	Manager.GetInst().Message("친구 요청 수락중.");
			else if(value2 == 2) Manager.GetInst().Message("친구 요청 거절중.");
			StartCoroutine(rr(value, value2));
		}
	}
	
	/// <summary>
	/// On ok, value2 1 also restarts M_Chat.fl_server. Both outcomes then call tabSwap("1") to
	/// reload the request list, while the other codes only show a message.
	/// </summary>
	public IEnumerator rr(string value1, int value2){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", value1);
		sendData.AddField("i4", value2);
		
		WWW webSite = new WWW(U.R().L[65], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok")){
				if(value2 == 1){ Manager.GetInst().Message("친구 요청 수락 완료."); StartCoroutine(M_Chat.GetInst().fl_server()); }
				else if(value2 == 2) Manager.GetInst().Message("친구 요청 거절 완료.");
				tabSwap("1");
			}
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("al")) Manager.GetInst().Message("이미 친구 상태 입니다.");
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("fu")) Manager.GetInst().Message("내 친구 목록이 가득차서 수락할 수 없습니다.");
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("f2")) Manager.GetInst().Message("상대 친구 목록이 가득차서 수락할 수 없습니다.");
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ex")) Manager.GetInst().Message("존재하지 않는 요청 목록 입니다.");
			else Manager.GetInst().Message("Error(rr)");
			rrsw = false;
        } else StartCoroutine(rr(value1, value2));
    }
	
	
	
	// remove box
	public void removeOpen(){ obj[6].active = true; }
	
	/// <summary>
	/// fm posts removeLabel[0].text as i3, so it must hold the friend's name before friend_remove
	/// is called. Clearing it here happens only after fm's form is built.
	/// </summary>
	public void removeClose(){
		obj[6].active = false;
		removeLabel[0].text = string.Empty;
		removeSprite[0].GetComponent<nameLabel>().lc = string.Empty;
		removeSprite[1].spriteName = string.Empty;
	}
	
	/// <summary>
	/// Guarded by fmsw; the progress message and request come only from the first click.
	/// </summary>
	public void friend_remove(){
		if(!fmsw){	
			fmsw = true;
			Manager.GetInst().Message("친구 제거 중.");
			StartCoroutine(fm());
		}
	}
	
	public IEnumerator fm(){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", removeLabel[0].text);
		
		WWW webSite = new WWW(U.R().L[66], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok")){
				Manager.GetInst().Message("친구 제거 완료.");
				StartCoroutine(M_Chat.GetInst().fl_server());
				// Reloads the friend list before the remove box is cleared; the name was already
				// sent.
				tabSwap("0");
				removeClose();
			}
			
			else if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ex")) Manager.GetInst().Message("존재하지 않는 제거 목록 입니다.");
			else Manager.GetInst().Message("Error(fm)");
			fmsw = false;
        } else StartCoroutine(fm());
    }
	
	
	
	// chat box
	public void chatOpen(){
		// Hides both lists, shows the chat panel, lays out the chat rows and starts loading
		// history for the name in chatLabel[0].
		obj[1].active = false;
		obj[2].active = false;
		obj[3].active = true;
		title.text = titleName[2];
		grid.Reposition();
		
		board_list_view();
	}
	
	public void chatClose(){
		obj[1].active = true;
		obj[2].active = false;
		obj[3].active = false;
	}
	
	/// <summary>
	/// Sends text, icon and d(ui[6]) joined by unit[2] through M_Chat.sendFriendChat. The level
	/// icon is replaced only at max level when mer is non-empty. An empty input returns before
	/// anything is sent.
	/// </summary>
	public void chat_send(){
		if(chatInput.value.Length == 0) return;
		Manager.GetInst().inputMessage(chatInput);
		string lvIcon = Manager.GetInst().lv_func(Manager.GetInst().ui[3]).ToString();
		if(Manager.GetInst().maxLvCheck(Manager.GetInst().ui[3])){
			if(Manager.GetInst().mer.Length > 0) lvIcon = Manager.GetInst().lvicon_func(Manager.GetInst().mer);
		}
		M_Chat.GetInst().sendFriendChat(chatLabel[0].text, chatInput.value + Manager.GetInst().unit[2] + lvIcon + Manager.GetInst().unit[2] + Manager.GetInst().d(Manager.GetInst().ui[6]));
		chatInput.value = string.Empty;
	}
	
	/// <summary>
	/// The input is not cleared here: chat_send reads chatInput again when board_reg_friend's reply
	/// arrives, so it sends whatever the field holds then.
	/// </summary>
	public void ok(){
		if(chatInput.value.Length == 0) return;
		Manager.GetInst().inputMessage(chatInput);
		
		if(!rsw){
			rsw = true;
			StartCoroutine(board_reg_friend(chatLabel[0].text, chatInput.value));
		}
	}
	
	public IEnumerator board_reg_friend(string value1, string value2){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", value1);
		sendData.AddField("i4", value2);
		
		WWW webSite = new WWW(U.R().L[108], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			// Sending over chat happens only after the server accepts the post.
			if(webSite.text.Trim().ToString().StartsWith("ok")) chat_send();
			else Manager.GetInst().Message("Error(board_reg_friend)");
			rsw = false;
        } else StartCoroutine(board_reg_friend(value1, value2));
    }
	
	/// <summary>
	/// Clears friendChat and blanks every chat row before the request, so Update shows nothing from
	/// the previous conversation while history loads.
	/// </summary>
	public void board_list_view(){
		if(!clsw){
			clsw = true;
			if(M_Chat.GetInst().friendChat.Count > 0) M_Chat.GetInst().friendChat.Clear();
			for(int initCNT=0; initCNT<friend_chat.GetLength(0); initCNT++){
				friend_chat[initCNT].sprite[1].alpha = 0.01f;
				friend_chat[initCNT].label[0].text = string.Empty;
				friend_chat[initCNT].label[1].text = string.Empty;
			}
			StartCoroutine(board_list_friend(chatLabel[0].text));
		}
	}
	
	/// <summary>
	/// Records run from the second-to-last back to the first, skipping the empty text after the
	/// last separator and adding entries in reverse server order. Fields: 0 level, 1 name, 2 lc, 4
	/// message, 5 icon for max level, 6 elapsed seconds.
	/// </summary>
	public IEnumerator board_list_friend(string value){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", value);
		
		WWW webSite = new WWW(U.R().L[109], sendData);
		yield return webSite;
		
		if(webSite.error == null) {	
			if(webSite.text.Trim().ToString().StartsWith("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				for(int i=temp.GetLength(0)-2; i>=0; i--){
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					string lvIcon = Manager.GetInst().lv_func(temp2[0]).ToString();
					if(Manager.GetInst().maxLvCheck(temp2[0])){
						if(temp2[5].Length > 0) lvIcon = Manager.GetInst().lvicon_func(temp2[5]);
					}

                    float tTemp = System.Convert.ToSingle(Manager.GetInst().d(temp2[6]));
                    string strTemp = string.Empty;
					
					// Same unit cascade as fl but wrapped in [sub]…[-] markup, with a minutes
					// threshold of 1 and a seconds fallback: 45 s gives "45" seconds and 90 s
					// gives "2" minutes.
					float YY = tTemp / 60f / 60f / 24f / 30f / 12f;
                    if(strTemp.Length == 0 && YY >= 1f) strTemp = " [sub]" + YY.ToString("#0")+"년전[-]";
					float MM = tTemp / 60f / 60f / 24f / 30f;
                    if(strTemp.Length == 0 && MM >= 1f) strTemp = " [sub]" + MM.ToString("#0")+"달전[-]";
					float dd = tTemp / 60f / 60f / 24f;
                    if(strTemp.Length == 0 && dd >= 1f) strTemp = " [sub]" + dd.ToString("#0")+"일전[-]";
					float hh = tTemp / 60f / 60f;
                    if(strTemp.Length == 0 && hh >= 1f) strTemp = " [sub]" + hh.ToString("#0")+"시간전[-]";
					float mm = tTemp / 60f;
                    if(strTemp.Length == 0 && mm >= 1f) strTemp = " [sub]" + mm.ToString("#0")+"분전[-]";
                    if(strTemp.Length == 0) strTemp = " [sub]" + tTemp.ToString("#0")+"초전[-]";
					// The "value:" prefix puts the chat partner's name in field 0, so Update's
					// Contains test matches every entry loaded here.
					M_Chat.GetInst().friendChat.Add(value + ":" + Manager.GetInst().d(temp2[1]) + Manager.GetInst().unit[2] + Manager.GetInst().d(temp2[1]) + Manager.GetInst().unit[2] + M_Chat.GetInst().check(Manager.GetInst().d(temp2[4])) + strTemp + Manager.GetInst().unit[2] + lvIcon + Manager.GetInst().unit[2] + Manager.GetInst().d(temp2[2]));
				}
			}
			else Manager.GetInst().Message("Error(board_list_friend)");
			// Cleared after both ok and error replies; a network error instead retries with the
			// same name and leaves clsw set.
			clsw = false;
        } else StartCoroutine(board_list_friend(value));
    }
}
