/*
 * Drives a guild panel in the Unity UI. Awake stores the instance behind GetInst, and Start
 * instantiates a fixed number of row prefabs for members, invites, applications, chat, admin
 * applicants and emblems. Each public handler checks a bool flag, then starts a coroutine that
 * POSTs a WWWForm. On an "ok" reply the coroutine splits the body with the regex separators held
 * in Manager's unit array and fills the rows it made. open() calls gs, whose reply chooses between
 * the guild view (obj[3]) and the join view (obj[2]). Update redraws the chat rows from M_Chat's
 * guildChat list each frame while the chat tab is showing.
 */
using UnityEngine;
using System.Collections;
using System;

public class Guild : MonoBehaviour
{
	/// <summary>
	/// Panel roots. obj[0] is the whole window and obj[1] stays active only while gs is waiting.
	/// obj[2] is shown when gs gets "ex" and obj[3] when it gets "ok".
	/// </summary>
	public GameObject[] obj;
	public GameObject gcObj;
	public UIInput[] input;
	public UILabel[] label;
	public UISprite[] sprite;
	
	public GameObject invite_list_obj;
	
	public Guild_invite_list[] invite_list;
	
	public UIGrid grid2;
	
	public GameObject applicant_list_obj;
	
	public Guild_applicant_list[] applicant_list;
	
	public UIGrid grid3;
	
	public GameObject chat_list_obj;
	
	public Guild_chat_list[] chat_list;
	
	public UIGrid grid4;
	
	public UIInput chatInput;
	
	public GameObject[] tabObj;
	public UISprite[] tabSprite;
	/// <summary>
	/// Index of the active tab. Update redraws chat only when this is 1, tab 3 is gated on
	/// label[2], tab 0 repositions the member grid and tab 2 resets the store sub-panels.
	/// </summary>
	public int tabCount = 0;
	
	public GameObject member_list_obj;
	
	public Guild_member_list[] member_list;
	public UIGrid grid;
	
	public UILabel member_count;
	
	public GameObject admin_applicant_list_obj;
	
	public Admin_guild_applicant_list[] admin_applicant_list;
	
	public UIGrid grid5;
	
	//------------------------
	
	public GameObject[] comfirmObj;
	public UIInput[] comfirmInput;
	
	public GameObject[] storeObj;
	
	public GameObject emblem_list_obj;
	
	public Guild_emblem_list[] emblem_list;
	
	public UIGrid grid6;
	
	public GameObject emblem_comfirm_obj;
	
	public UISprite emblem_sprite;
	public UILabel emblem_price;
	
	public GameObject memberObj;
	
	public UILabel[] storeLabel;
	
	public Guild_store_member_count storeMember;
	
	public GameObject member_comfirm_obj;
	
	public UISprite membersprite;
	public UILabel member_price;
	/// <summary>
	/// Sent as i3 by gme. expandClose resets it to empty, and this class never sets it to anything
	/// else.
	/// </summary>
	public string member_expand_code = "";
	public int member_expand_level;
	public UILabel member_count_label;
	
	//-----------------------
	
	public bool vsw;
	/// <summary>
	/// Each flag blocks a second copy of one coroutine while the first is running: vsw for gs, csw
	/// for gc, asw for gja, lsw for gll, rsw for board_reg_guild, clsw for board_list_guild, wsw
	/// for gw, elsw for gel, ebsw for geb, smsw for gsm and mesw for gme. The flag is cleared once
	/// a reply is handled, but a network error restarts the coroutine without clearing it (gs
	/// excepted).
	/// </summary>
	public bool csw;
	public bool asw;
	public bool lsw;
	public bool rsw;
	public bool clsw;
	public bool wsw;
	public bool elsw;
	public bool esw;
	public bool ebsw;
	public bool smsw;
	public bool mesw;
	//----------------------------------
	void Start ()
	{
		// The lengths of these arrays, set in the inspector, fix how many rows exist. Each loop
		// fills every slot with a new prefab instance parented to its grid at unit scale, so later
		// code can index any slot without null checks.
		for(int i = 0 ; i < member_list.GetLength(0) ; i++){
			GameObject obj1 = (GameObject)Instantiate(member_list_obj, new Vector3(0, 0, 0), Quaternion.identity);
			obj1.transform.parent = grid.transform;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.transform.localPosition = new Vector3(0, 0, 0);
			
			member_list[i] = obj1.GetComponent<Guild_member_list>();
		}
	
		for(int i = 0 ; i < invite_list.GetLength (0) ; i++){
			GameObject obj1 = (GameObject)Instantiate(invite_list_obj, new Vector3(0, 0, 0), Quaternion.identity);
			obj1.transform.parent = grid2.transform;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.transform.localPosition = new Vector3(0, 0, 0);
			
			invite_list[i] = obj1.GetComponent<Guild_invite_list>();
		}
		for(int i = 0 ; i < applicant_list.GetLength (0) ; i++){
			GameObject obj1 = (GameObject)Instantiate(applicant_list_obj, new Vector3(0, 0, 0), Quaternion.identity);
			obj1.transform.parent = grid3.transform;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.transform.localPosition = new Vector3(0, 0, 0);
			
			applicant_list[i] = obj1.GetComponent<Guild_applicant_list>();
		}
		for(int i = 0 ; i < chat_list.GetLength(0) ; i++){
			GameObject obj1 = (GameObject)Instantiate(chat_list_obj, new Vector3(0, 0, 0), Quaternion.identity);
			obj1.transform.parent = grid4.transform;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.transform.localPosition = new Vector3(0, 0, 0);
			
			chat_list[i] = obj1.GetComponent<Guild_chat_list>();
			// Chat rows start almost transparent, and Update raises alpha to 1 only on rows it
			// fills.
			chat_list[i].sprite[0].alpha = 0.01f;
			chat_list[i].sprite[1].alpha = 0.01f;
		}
		
		for(int i = 0 ; i < admin_applicant_list.GetLength (0) ; i++){
			GameObject obj1 = (GameObject)Instantiate(admin_applicant_list_obj, new Vector3(0, 0, 0), Quaternion.identity);
			obj1.transform.parent = grid5.transform;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.transform.localPosition = new Vector3(0, 0, 0);
			
			admin_applicant_list[i] = obj1.GetComponent<Admin_guild_applicant_list>();
		}
		
		for(int i = 0 ; i < emblem_list.GetLength (0) ; i++){
			GameObject obj1 = (GameObject)Instantiate(emblem_list_obj, new Vector3(0, 0, 0), Quaternion.identity);
			obj1.transform.parent = grid6.transform;
			obj1.transform.localScale = new Vector3(1, 1, 1);
			obj1.transform.localPosition = new Vector3(0, 0, 0);
			
			emblem_list[i] = obj1.GetComponent<Guild_emblem_list>();
			// Emblem sprites are named "1", "2", … by slot. gel matches server data against these
			// names, and geb sends the chosen name.
			emblem_list[i].sprite.spriteName = (i+1).ToString ();
		}
		
		// One store-member widget goes under storeObj[2], 300 units up. gsm later enables or
		// disables its list entries and fills in their prices.
		GameObject obj2 = (GameObject)Instantiate(memberObj, new Vector3(0, 0, 0), Quaternion.identity);
		obj2.transform.parent = storeObj[2].transform;
		obj2.transform.localScale = new Vector3(1, 1, 1);
		obj2.transform.localPosition = new Vector3(0, 300, 0);
		
		storeMember = obj2.GetComponent<Guild_store_member_count>();
		
		for(int i = 0 ; i < storeMember.list.GetLength(0) ; i++){
			storeMember.list[i].initState();
		}
		
		// Loads the guild board into M_Chat's guildChat once at startup, so Update has entries to
		// show.
		board_list_view ();
	}
	
	void Update ()
	{
		// Fills chat rows from the bottom up with the newest entries. Example: with 10 rows and 3
		// entries, entry 2 goes to row 9, entry 1 to row 8 and entry 0 to row 7. count ends at 6,
		// and rows 0–6 are then blanked.
		if(obj[3].active == true && tabCount == 1){
			int count = chat_list.GetLength(0)-1;
		 	for(int i = M_Chat.GetInst().guildChat.Count-1; i >= 0 && count >= 0; --i , --count) 
			{   
				// Each chat entry is split by unit[2]. Field 0 fills the first label, field 2 the
				// second label, and field 4 goes to the nameLabel's lc.
				string[] temp = System.Text.RegularExpressions.Regex.Split (M_Chat.GetInst().guildChat[i], Manager.GetInst().unit[2]);
				chat_list[count].label[0].text = temp[0];
				chat_list[count].label[1].text = temp[2];
				chat_list[count].sprite[0].GetComponent<nameLabel>().lc = "1";
				chat_list[count].sprite[0].GetComponent<nameLabel>().lc = temp[4];
				chat_list[count].sprite[0].alpha = 1;
				chat_list[count].sprite[1].alpha = 1;
			}		

			// count is the last row the loop above did not fill, so this clears only the unused
			// rows at the top.
			for(int i = 0; i <= count; i++){
				chat_list[i].label[0].text = "";
				chat_list[i].label[1].text = "";
				chat_list[i].sprite[0].alpha = 0.01f;
				chat_list[i].sprite[1].alpha = 0.01f;
			}
		}
	}
	
	/// <summary>
	/// Resets both inputs and shows the window with the waiting panel. Both guild panels stay
	/// hidden until gs's reply picks one.
	/// </summary>
	public void open ()
	{
		input[0].value = "";
		input[1].value = "";
		obj[0].active = true;
		obj[1].active = true;
		obj[2].active = false;
		obj[3].active = false;
		gcObj.active = false;
		tabManager();
		state();
	}
	public void close ()
	{
		obj[0].active = false;
	}
	/// <summary>
	/// Highlights the selected tab at full alpha, dims the others to 0.5 and shows only the
	/// matching tab object.
	/// </summary>
	public void tabManager ()
	{
		for(int i = 0 ; i < tabSprite.GetLength(0) ; i++){
			if(i == tabCount){
				tabSprite[i].alpha = 1;
				tabObj[i].active = true;
			}else{
				tabSprite[i].alpha = 0.5f;
				tabObj[i].active = false;
			}
		}
		
		// Opening tab 3 triggers Guild_admin syncing only when label[2] is non-empty and equals
		// the Photon player name.
		if(tabCount == 3 && label[2].text.ToString().Length > 0 && label[2].text.ToString().Equals(PhotonNetwork.playerName)){
			Guild_admin.GetInst().noticeSync ();
			Guild_admin.GetInst().admin_applicant_list();
		}else if(tabCount == 0){
			grid.Reposition();
		}else if(tabCount == 2){
			storeObj[0].active = true;
			storeObj[1].active = false;
			storeObj[2].active = false;
		}
	}
	/// <summary>
	/// value comes from the UI as a numeric string, and Convert.ToInt32 throws if it is not one.
	/// Tab 3 is refused with a message unless label[2], filled by gs, matches the local Photon
	/// player name.
	/// </summary>
	public void tabSwap (string value)
	{
		int num = Convert.ToInt32(value);
		if(num == 3 && !label[2].text.ToString().Equals(PhotonNetwork.playerName)){
			Manager.GetInst().Message("길드장만 볼 수 있습니다.");
			return;
		}
		tabCount = num;
		tabManager();
	}
	/// <summary>
	/// vsw stops a repeated open() from starting a second gs while one is pending.
	/// </summary>
	public void state()
	{
		if(vsw == true)return;
		vsw = true;
		StartCoroutine(gs());
	}
	
	/// <summary>
	/// Asks the server for the player's guild state. "ok" means the player is in a guild: the reply
	/// fills the header labels and member rows and shows obj[3]. "ex" shows obj[2] and loads the
	/// invite and application lists. Unlike the other coroutines, gs shows an error on a network
	/// failure instead of retrying.
	/// </summary>
	public IEnumerator gs()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[70], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			// The first two characters of the trimmed reply are the status code, and everything
			// after them is data.
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
	            string[] temp = System.Text.RegularExpressions.Regex.Split (webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				label[0].text = Manager.GetInst().d(temp[0]);
				label[1].text = Manager.GetInst().d(temp[1]);
				label[2].text = Manager.GetInst().d(temp[2]);
				label[3].text = Manager.GetInst().numberUnit(temp[3]);
				label[4].text = Manager.GetInst().numberUnit(temp[4]);

				
	            // Field 6 holds the member records, separated by unit[1]. Field 5 holds the member
	            // cap, which goes to member_count further down.
	            string[] temp2 = System.Text.RegularExpressions.Regex.Split (temp[6], Manager.GetInst().unit[1]);
				for(int i = 0; i < member_list.GetLength(0) ; i++){
					// Every row is hidden and named "z" first, so rows left over from a longer
					// earlier reply do not remain visible.
					member_list[i].gameObject.active = false;
					member_list[i].gameObject.name = "z";
				}
				// The last split element is skipped, and records beyond the number of rows are
				// dropped.
				for(int i = 0; i < temp2.GetLength(0)-1 && i < member_list.GetLength(0) ; i++){
		            string[] temp3 = System.Text.RegularExpressions.Regex.Split (temp2[i], Manager.GetInst().unit[0]);
					string lvIcon =Manager.GetInst().lv_func(temp3[0]).ToString ();
					// For players that pass maxLvCheck, the icon comes from field 6 through
					// lvicon_func instead of the plain level number.
					if(Manager.GetInst().maxLvCheck (temp3[0])){
						lvIcon = Manager.GetInst().lvicon_func(temp3[6]);
					}
					member_list[i].sprite[0].spriteName = lvIcon;
					
					member_list[i].label[0].text = Manager.GetInst().d(temp3[1]);
					member_list[i].sprite[1].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp3[2]);
					member_list[i].label[0] = Manager.GetInst().label_color(member_list[i].label[0], temp3[3]);
					member_list[i].label[1].text = Manager.GetInst().numberUnit(temp3[4]);
					member_list[i].label[2].text = Manager.GetInst().numberUnit(temp3[5]);
					
					// Field 7 is an elapsed time in seconds. The checks below use the largest unit
					// that reaches 1, with 30-day months and 360-day years, and "#0" rounds the
					// value. Example: 90000 s gives 1.04 days, shown as "1" plus the Korean
					// day-ago suffix, in orange, with the row named "d".
					float tTemp = Convert.ToSingle (Manager.GetInst().d(temp3[7]));
					string strTemp = "";
					Color color = Color.white;
					
					// The row's GameObject name is set by bucket: "f" for years, "e" months, "d"
					// days, "c" hours, "b" minutes and "a" for the online state.
					float YY = tTemp/ 60/ 60/ 24/ 30/ 12;
					if(strTemp.Length == 0 && YY >= 1){
						strTemp = YY.ToString ("#0")+"년전";
						color = new Color(0.9f, 0, 0.9f, 1);
						member_list[i].gameObject.name = "f";
					}
					float MM = tTemp/ 60/ 60/ 24/ 30;
					if(strTemp.Length == 0 && MM >= 1){
						strTemp = MM.ToString ("#0")+"달전";
						color = new Color(0.9f, 0, 0, 1);
						member_list[i].gameObject.name = "e";
					}
					float dd = tTemp/ 60/ 60/ 24;
					if(strTemp.Length == 0 && dd >= 1){
						strTemp = dd.ToString ("#0")+"일전";
						color = new Color(0.9f, 0.5f, 0, 1);
						member_list[i].gameObject.name = "d";
					}
					float hh = tTemp/ 60/ 60;
					if(strTemp.Length == 0 && hh >= 1){
						strTemp = hh.ToString ("#0")+"시간전";
						color = new Color(0.9f, 0.9f, 0, 1);
						member_list[i].gameObject.name = "c";
					}
					// Minutes need to reach 2 here, so anything under 120 seconds counts as online
					// (green). board_list_guild uses a threshold of 1 instead.
					float mm = tTemp/ 60;
					if(strTemp.Length == 0 && mm >= 2){
						strTemp = mm.ToString ("#0")+"분전";
						color = new Color(0.9f, 0.9f, 0.9f, 1);
						member_list[i].gameObject.name = "b";
					}
					if(strTemp.Length == 0){
						strTemp = "접속중";
						color = new Color(0, 0.9f, 0, 1);
						member_list[i].gameObject.name = "a";
					}
					
					member_list[i].label[3].text = strTemp;
					member_list[i].label[3].color = color;
					
					member_list[i].gameObject.active = true;
				}
				
				// The left number is the count of records in the reply, not the number of rows
				// shown. The right number is field 5.
				member_count.text = (temp2.GetLength(0)-1)+"명 [sub]/ "+Manager.GetInst().d(temp[5])+"명";
				// Repositioning waits 0.1 s, after the rows activated above are in place.
				StartCoroutine(reposition_delay());

				obj[2].active = false;
				obj[3].active = true;
				StartCoroutine(Manager.GetInst().update_guild());

			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("ex")){
				obj[2].active = true;
				obj[3].active = false;
				list_load();
				StartCoroutine(Manager.GetInst().update_guild());
			}else{
				Manager.GetInst().Message ("Error(gs)");
			}
			// vsw is cleared and the waiting panel hidden on every reply, so open() can be called
			// again.
			vsw = false;
			obj[1].active = false;
        } else {
			Manager.GetInst().Message ("Error(gs)");
			vsw = false;
			obj[1].active = false;
		}
	}
	IEnumerator reposition_delay()
	{
		yield return new WaitForSeconds(0.1f);
		grid.Reposition();
	}
	
	//--------------
	
	public void create_check_open()
	{
		// Shows the creation confirmation only when a guild name has been typed.
		if(input[0].value.Length <= 0)return;
		gcObj.active = true;
	}
	public void create_check_no()
	{
		gcObj.active = false;
	}
	/// <summary>
	/// Checks the name again, since this can be called without the confirmation step.
	/// </summary>
	public void create()
	{
		if(input[0].value.Length <= 0)return;
		if(csw == true)return;
		csw = true;
		StartCoroutine(gc());
	}
	
	/// <summary>
	/// Sends the name in input[0] as i3. "ok" reloads the whole panel through open(). "lv" and "ex"
	/// each show a specific message. A network error restarts the request with the same input
	/// field.
	/// </summary>
	public IEnumerator gc()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		sendData.AddField ("i3", input[0].value);
        WWW webSite = new WWW(U.R().L[69], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				open();	
				Manager.GetInst().Message ("축하합니다! 길드 생성이 완료되었습니다.");
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("lv")){
				Manager.GetInst().Message ("Lv.50 이상 부터 길드 생성이 가능합니다.");
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("ex")){
				Manager.GetInst().Message ("이미 있는 길드명 입니다.");
			}else{
				Manager.GetInst().Message ("Error(gc)");
			}
			csw = false;
        } else {
			StartCoroutine(gc());
		}
	}
	
	//---------------
	
	public void applicant()
	{
		// Sends the guild name typed in input[1]. The name is captured now, so the retries in gja
		// reuse it even if the field is edited later.
		if(input[1].value.Length <= 0)return;
		if(asw == true)return;
		asw = true;
		Manager.GetInst().Message ("길드 가입 신청서 작성중...");
		StartCoroutine(gja(input[1].value));
	}
	
	/// <summary>
	/// On "ok", clears the field and reloads the lists so the new application appears. "ex" shows a
	/// not-found message.
	/// </summary>
	public IEnumerator gja(string value)
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		sendData.AddField ("i3", value);
        WWW webSite = new WWW(U.R().L[72], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			Debug.Log (webSite.text.Trim().ToString());
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				Manager.GetInst().Message("길드 가입 신청 완료.");
				input[1].value = "";
				list_load ();
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("ex")){
				Manager.GetInst().Message ("길드를 찾을 수 없습니다.");
			}else{
				Manager.GetInst().Message ("Error(gja)");
			}
			asw = false;
        } else {
			StartCoroutine(gja(value));
		}
	}
	
	/// <summary>
	/// lsw keeps calls from both gs and gja from running gll twice at once.
	/// </summary>
	public void list_load()
	{
		if(lsw == true)return;
		lsw = true;
		StartCoroutine (gll());
	}
	
	/// <summary>
	/// Reply field 0 holds invite records and field 1 holds application records, each split by
	/// unit[1] and then unit[0]. Record part 0 goes to num and part 1 to the label.
	/// </summary>
	public IEnumerator gll()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[73], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
	            string[] temp = System.Text.RegularExpressions.Regex.Split (webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
	            string[] temp2 = System.Text.RegularExpressions.Regex.Split (temp[0], Manager.GetInst().unit[1]);
				for(int i = 0; i < invite_list.GetLength(0) ; i++){
					invite_list[i].gameObject.active = false;
				}
				// As with members, the last split element is skipped and overflow beyond the row
				// arrays is dropped.
				for(int i = 0; i < temp2.GetLength(0)-1 && i < invite_list.GetLength(0) ; i++){
		            string[] invite = System.Text.RegularExpressions.Regex.Split (temp2[i], Manager.GetInst().unit[0]);
					invite_list[i].num = Manager.GetInst().d(invite[0]);
					invite_list[i].label[0].text = Manager.GetInst().d(invite[1]);
					invite_list[i].gameObject.active = true;
				}
				
	            string[] temp3 = System.Text.RegularExpressions.Regex.Split (temp[1], Manager.GetInst().unit[1]);
				for(int i = 0; i < applicant_list.GetLength(0) ; i++){
					applicant_list[i].gameObject.active = false;
				}
				for(int i = 0; i < temp3.GetLength(0)-1 && i < applicant_list.GetLength(0) ; i++){
		            string[] application = System.Text.RegularExpressions.Regex.Split (temp3[i], Manager.GetInst().unit[0]);
					applicant_list[i].num = Manager.GetInst().d(application[0]);
					applicant_list[i].label[0].text = Manager.GetInst().d(application[1]);
					applicant_list[i].gameObject.active = true;
				}
				StartCoroutine(reposition_delay2());
			}else{
				Manager.GetInst().Message ("Error(gll)");
			}
			lsw = false;
        } else {
			StartCoroutine(gll());
		}
	}
	IEnumerator reposition_delay2()
	{
		yield return new WaitForSeconds(0.1f);
		grid2.Reposition();
		grid3.Reposition();
	}
	
	//----------------------
	public void chat_send ()
	{
		// Builds a message of unit[2]-separated fields: Manager's guild, the typed text, the level
		// icon and a value from ui[6]. It is published on the second channel in
		// ChannelsToJoinOnConnect, and the input is then cleared.
		if(chatInput.value.Length == 0)return;
		Manager.GetInst().inputMessage(chatInput);
		
		string lvIcon =Manager.GetInst().lv_func(Manager.GetInst().ui[3]).ToString ();
		// The max-level icon is used only when mer is non-empty. Otherwise the plain level number
		// stays.
		if(Manager.GetInst().maxLvCheck (Manager.GetInst().ui[3]) && Manager.GetInst().mer.Length > 0){
			lvIcon = Manager.GetInst().lvicon_func(Manager.GetInst().mer);
		}
		M_Chat.GetInst().chatClient.PublishMessage(M_Chat.GetInst().ChannelsToJoinOnConnect[1], Manager.GetInst().guild+Manager.GetInst().unit[2]+chatInput.value+Manager.GetInst().unit[2]+lvIcon+Manager.GetInst().unit[2]+Manager.GetInst().d(Manager.GetInst().ui[6]));
		chatInput.value = "";
	}
	
	/// <summary>
	/// Saves the message on the server board first. Only an "ok" from board_reg_guild publishes it
	/// to chat through chat_send.
	/// </summary>
	public void ok ()
	{
		if(chatInput.value.Length == 0)return;
		Manager.GetInst().inputMessage(chatInput);
		if(rsw == true)return;
		rsw = true;
		StartCoroutine (board_reg_guild (chatInput.value));
	}
	
	/// <summary>
	/// value is captured when ok() runs. Because chat_send reads chatInput.value again, the
	/// published text is whatever is in the field when the reply arrives.
	/// </summary>
	public IEnumerator board_reg_guild(string value)
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		sendData.AddField ("i3", value);
		
        WWW webSite = new WWW(U.R().L[106], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				chat_send ();
			}else{
				Manager.GetInst().Message ("Error(board_reg_guild)");
			}
			rsw = false;
        } else {
			StartCoroutine(board_reg_guild(value));
		}
	}
	
	/// <summary>
	/// Clears guildChat only when some object tagged "Messenger" exists, then loads the board. The
	/// loaded entries are appended after whatever guildChat already holds.
	/// </summary>
	public void board_list_view ()
	{
		if(clsw == true)return;
		clsw = true;
		GameObject[] messengers = GameObject.FindGameObjectsWithTag("Messenger");
		if(messengers.GetLength (0) > 0){
			M_Chat.GetInst().guildChat.Clear();
		}
		StartCoroutine (board_list_guild());
	}
	
	public IEnumerator board_list_guild()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[107], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
	            string[] temp = System.Text.RegularExpressions.Regex.Split (webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				// Walks the records from the second-to-last back to the first, so the last split
				// element is skipped and entries go into guildChat in reverse reply order.
				for(int i = temp.GetLength(0)-2 ; i >= 0 ; i--) {
		            string[] temp2 = System.Text.RegularExpressions.Regex.Split (temp[i], Manager.GetInst().unit[1]);
					string lvIcon =Manager.GetInst().lv_func(temp2[0]).ToString ();
					if(Manager.GetInst().maxLvCheck (temp2[0]) && temp2[5].Length > 0){
						lvIcon = Manager.GetInst().lvicon_func(temp2[5]);
					}
		            // Same bucketing as in gs, but minutes count from 1 and anything shorter is
		            // shown in seconds. The text is wrapped in [sub]…[-] markup and added to the
		            // message field.
		            float tTemp = Convert.ToSingle (Manager.GetInst().d(temp2[6]));
					string strTemp = "";
					float YY = tTemp/ 60/ 60/ 24/ 30/ 12;
					if(strTemp.Length == 0 && YY >= 1){
						strTemp = " [sub]"+YY.ToString ("#0")+"년전[-]";
					}
					float MM = tTemp/ 60/ 60/ 24/ 30;
					if(strTemp.Length == 0 && MM >= 1){
						strTemp = " [sub]"+MM.ToString ("#0")+"달전[-]";
					}
					float dd = tTemp/ 60/ 60/ 24;
					if(strTemp.Length == 0 && dd >= 1){
						strTemp = " [sub]"+dd.ToString ("#0")+"일전[-]";
					}
					float hh = tTemp/ 60/ 60;
					if(strTemp.Length == 0 && hh >= 1){
						strTemp = " [sub]"+hh.ToString ("#0")+"시간전[-]";
					}
					float mm = tTemp/ 60;
					if(strTemp.Length == 0 && mm >= 1){
						strTemp = " [sub]"+mm.ToString ("#0")+"분전[-]";
					}
					if(strTemp.Length == 0){
						strTemp = " [sub]"+tTemp.ToString ("#0")+"초전[-]";
					}
					
					// Builds the same five-field layout that Update reads: field 0 name, field 1
					// empty, field 2 message plus age, field 3 icon, field 4 the value that goes
					// to the nameLabel.
					M_Chat.GetInst().guildChat.Add(Manager.GetInst().d(temp2[1])+
					Manager.GetInst().unit[2]+""+
					Manager.GetInst().unit[2]+
					M_Chat.GetInst().check (Manager.GetInst().d(temp2[4]))+
					strTemp+
					Manager.GetInst().unit[2]+
					lvIcon+
					Manager.GetInst().unit[2]+
					Manager.GetInst().d(temp2[2])
					);
				}
			}else{
				Manager.GetInst().Message ("Error(board_list_guild)");
			}
			clsw = false;
        } else {
			StartCoroutine (board_list_guild());
		}
	}
	
	///--------------
	
	public void withdraw_comfirm_open ()
	{
		GetInst ().comfirmInput[1].value = "";
		GetInst().comfirmObj[1].active = true;
	}
	public void withdraw_comfirm_close ()
	{
		GetInst ().comfirmInput[1].value = "";
		GetInst().comfirmObj[1].active = false;
	}
	
	/// <summary>
	/// Goes ahead only when the confirmation input matches the fixed Korean phrase exactly.
	/// </summary>
	public void withdraw ()
	{
		if(!GetInst().comfirmInput[1].value.ToString().Equals("길드탈퇴")){
			return;
		}
		
		if(wsw == true)return;
		
		wsw = true;
		StartCoroutine (gw());
	}
	
	/// <summary>
	/// "ok" closes the confirmation and reloads the panel through open(). "ma" shows a message that
	/// the guild master cannot leave.
	/// </summary>
	public IEnumerator gw ()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		
        WWW webSite = new WWW(U.R().L[85], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				Manager.GetInst().Message ("길드 탈퇴 완료.");
				withdraw_comfirm_close ();
				open ();
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("ma")){
				Manager.GetInst().Message ("길드장은 탈퇴하실 수 없습니다.");
			}else{
				Manager.GetInst().Message ("Error(gw)");
			}
			wsw = false;
        } else {
			StartCoroutine(gw());
		}
	}
	
	//--------------------------
	
	public void store_emblem_open()
	{
		store_emblem_list ();
	}
	
	public void store_emblem_list ()
	{
		if(elsw == true)return;
		elsw = true;
		StartCoroutine (gel());
	}
	
	/// <summary>
	/// Dims every emblem to 0.2, then sets to alpha 1 each emblem whose sprite name equals a reply
	/// record with its first 11 characters removed. Then it switches the store to the emblem
	/// sub-panel.
	/// </summary>
	public IEnumerator gel ()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		
        WWW webSite = new WWW(U.R().L[86], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
	            string[] temp = System.Text.RegularExpressions.Regex.Split (webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				
				for(int i = 0; i < emblem_list.GetLength (0); i++){
					emblem_list[i].sprite.alpha = 0.2f;
				}
				
				for(int i = 0; i < temp.GetLength(0)-1 ; i++){
		            // Substring(11) throws if a record is shorter than 11 characters. Only
		            // non-empty remainders are compared.
		            string temp2 = Manager.GetInst().d(temp[i]).Substring (11);
					for(int j = 0; j < emblem_list.GetLength (0); j++){
						if(temp2.Length > 0 && emblem_list[j].sprite.spriteName.Equals (temp2)){
							emblem_list[j].sprite.alpha = 1;
						}
					}
				}

				storeObj[0].active = false;
				storeObj[1].active = true;
				storeObj[2].active = false;
			}else{
				Manager.GetInst().Message ("Error(gel)");
			}
			elsw = false;
        } else {
			StartCoroutine(gel());
		}
	}
	
	public void store_emblem_buy ()
	{
		if(ebsw == true)return;
		ebsw = true;
		
		StartCoroutine (geb());
	}

	public void store_emblem_buy_cancel ()
	{
		emblem_comfirm_obj.active = false;
	}
	
	/// <summary>
	/// Sends emblem_sprite's current name as i3, so emblem_sprite must already hold the chosen
	/// emblem. "st" shows an insufficient-funds message.
	/// </summary>
	public IEnumerator geb ()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		sendData.AddField ("i3", emblem_sprite.spriteName);
        WWW webSite = new WWW(U.R().L[88], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				Manager.GetInst().Message ("길드 엠블렘 구입 완료.");
				store_emblem_buy_cancel ();
				open ();
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("st")){
				Manager.GetInst().Message ("길드 자금이 부족합니다.");
			}else{
				Manager.GetInst().Message ("Error(geb)");
			}
			ebsw = false;
        } else {
			StartCoroutine(geb());
		}
	}
	
	//---------------------------
	
	public void store_member_open()
	{
		store_member_list ();
	}
	
	public void store_member_list ()
	{
		if(smsw == true)return;
		smsw = true;
		StartCoroutine (gsm());
	}
	
	/// <summary>
	/// Each reply record gives, in unit[1]-separated parts, an open count and a price for a block
	/// of five store slots. Slot = i*5+j. Example: record 1 with count 3 enables slots 5–7 and
	/// disables 8–9, and all five get that price, code "1" and their own slot number as level.
	/// </summary>
	public IEnumerator gsm ()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		
        WWW webSite = new WWW(U.R().L[89], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
	            string[] temp = System.Text.RegularExpressions.Regex.Split (webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

				for(int i = 0; i < storeMember.list.GetLength(0) ; i++){
					storeMember.list[i].disable();
				}
				// Restarted at zero on every reply, then raised by one for each enabled slot. The
				// label then shows the maximum as 20 plus this level.
				member_expand_level = 0;
				for(int i = 0; i < temp.GetLength(0)-1 ; i++){
		            string[] temp2 = System.Text.RegularExpressions.Regex.Split (temp[i], Manager.GetInst().unit[1]);
					for(int j = 0; j < 5 ; j++){
						int openCount = Convert.ToInt32(Manager.GetInst().d(temp2[0]));
						int slot = i*5+j;
						// Slots past the end of storeMember's list are skipped, both when enabling
						// and when setting prices.
						if(j < openCount && slot < storeMember.list.GetLength(0)){
							storeMember.list[slot].enable();
							member_expand_level++;
						}
						if(slot < storeMember.list.GetLength(0)){
							storeMember.list[slot].price = Manager.GetInst().d(temp2[1]);
							storeMember.list[slot].code = i.ToString ();
							storeMember.list[slot].level = slot.ToString ();
						}

					}
				}
				member_count_label.text = "확장 레벨 "+member_expand_level+" [sub][길드 최대 인원 "+(20+member_expand_level)+"명]";
				storeObj[0].active = false;
				storeObj[1].active = false;
				storeObj[2].active = true;
			}else{
				Manager.GetInst().Message ("Error(gsm)");
			}
			smsw = false;
        } else {
			StartCoroutine(gsm());
		}
	}
	/// <summary>
	/// Clears the pending expansion's sprite, price and code, then hides its confirmation.
	/// </summary>
	public void expandClose()
	{
		GetInst().membersprite.spriteName="";
		GetInst().member_price.text = "";
		member_expand_code = "";
		GetInst().member_comfirm_obj.active = false;
		
	}
	public void store_member_expand ()
	{
		if(mesw == true)return;
		mesw = true;
		
		StartCoroutine (gme());
	}
	
	/// <summary>
	/// On "ok", reloads the store slots and the panel, then clears the pending expansion. "gd" and
	/// "fa" each show their own message.
	/// </summary>
	public IEnumerator gme ()
    {
		WWWForm sendData = new WWWForm ();
		sendData.AddField ("i1", Manager.GetInst().ui[0]);
		sendData.AddField ("i2", Manager.GetInst().ui[1]);
		sendData.AddField ("i3", member_expand_code);
        WWW webSite = new WWW(U.R().L[90], sendData);
		
		yield return webSite;
		
        if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				store_member_open ();
				open ();
				expandClose ();
				Manager.GetInst().Message ("길드원 확장 완료.");
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("gd")){
				Manager.GetInst().Message ("길드 자금이 부족합니다.");
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("fa")){
				Manager.GetInst().Message ("잘못된 접근 입니다.");
			}else{
				Manager.GetInst().Message ("Error(gme)");
			}
			mesw = false;
        } else {
			StartCoroutine(gme());
		}
	}
	
	
	//--------------------------
	static Guild inst = null;
	/// <summary>
	/// Returns the instance most recently assigned in Awake, or null before any Awake has run.
	/// </summary>
	public static Guild GetInst()
	{
		return inst;
	}
	void Awake()
	{		
		inst = this;
	}
	
}
