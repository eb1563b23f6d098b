/*
 * Runs a jury panel for one case. open resets the tab and opinion box, destroys rows tagged
 * Trial_List and starts ut_info. ut_info fetches the case and builds request and judgement rows
 * into two grids with per-category tallies, then chains to aj to check this user's juror status.
 * jjBtn gates a verdict on level 30, the refreshTime wait set by open and a 10-character opinion
 * before jj posts it. usw, jjsw and ajsw keep a coroutine from running twice, and each coroutine
 * restarts itself on a network error.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Trial : MonoBehaviour {
	public GameObject[] obj;
	public GameObject listObj;//trial_list
	public UIGrid[] grid;
	public UILabel[] label;//0=case,1=danger,2=nomal,3=slight
	public UISprite[] sprite;
	public UIInput[] input;
	public UILabel[] jLabel;//juror Label
	public GameObject[] jurorObj;
	/// <summary>
	/// Set when ut_info starts and cleared after any error-free reply, so open skips the fetch
	/// while one is in flight.
	/// </summary>
	public bool usw;
	public double time;
	public UILabel[] tabObj;
	public UISprite[] tabBtnObj;
	public int tab = 0;
	public bool jjsw;
	public bool ajsw;
	
	public void open(){
		// jjBtn refuses a verdict until PhotonNetwork.time passes this, so a juror waits 15
		// seconds after opening.
		Manager.GetInst().refreshTime = PhotonNetwork.time + 15;
		tab = 0;
		tabManager();
		input[0].value = string.Empty;
		
		//delete childobj existed
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Trial_List");
		for(int i = 0; i < objects.GetLength(0); i++){
			Destroy(objects[i]);
		}
		
		//active
		obj[0].active = true;
		obj[1].active = true;
		obj[2].active = false;
		jurorObj[0].active = false;
		jurorObj[1].active = false;
		jurorObj[2].active = false;
		
		if(usw) return;
		usw = true;
		StartCoroutine(ut_info(string.Empty));
	}
	
	public void close(){
		//delete childobj existed
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Trial_List");
		for(int i = 0; i < objects.GetLength(0); i++){
			Destroy(objects[i]);
		}
		obj[0].active = false;
	}
	
	public void jjBtn(string value){
		// Checks run in the order level, wait, opinion length; each failure shows a message and
		// returns before jj can start.
		if(Manager.GetInst().lv_func(Manager.GetInst().ui[3])<30) {
			Chat_wait.GetInst().system_sync("30레벨 부터 판결하실 수 있습니다.");
			return;
		}
		
		// Example: refreshTime 100 and time 93.4 show 7 seconds, because "#0" rounds 6.6.
		if(PhotonNetwork.time <= Manager.GetInst().refreshTime){
			Manager.GetInst().Message((Manager.GetInst().refreshTime - PhotonNetwork.time).ToString("#0") + "초 후 판결하실 수 있습니다. 신중히 판단해주세요.");
			return;
		}
		
		if(input[0].value.Length < 10){
			Manager.GetInst().Message("의견을 10자 이상 작성해 주세요.");
			return;
		}else{
			Manager.GetInst().inputMessage(input[0]);
		}
		if(jjsw) return;
		jjsw = true;
		StartCoroutine(jj(value));
	}
	
	public void ajBtn(string value){
		if(ajsw) return;
		ajsw = true;
		StartCoroutine(aj(value));
	}
	
	public void tabSwap(string value){
		tab = Convert.ToInt32(value);
		tabManager();
	}
	
	public void tabManager(){
		for(int i = 0; i < tabObj.GetLength(0); i++){
			if(i == tab) tabObj[i].alpha = 1f;
			else tabObj[i].alpha = 0.005f;
		}
		for(int i = 0; i < tabBtnObj.GetLength(0); i++){
			if(i == tab) tabBtnObj[i].alpha = 1f;
			else tabBtnObj[i].alpha = 0.5f;
		}
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Trial_List");
		for(int i = 0; i < objects.GetLength(0); i++){
			// A row keeps its BoxCollider only when the UILabel three parents up has alpha exactly
			// 1, so rows under a tab dimmed to 0.005 take no clicks; each tagged row needs a
			// UILabel at that ancestor.
			if(objects[i].transform.parent.parent.parent.transform.GetComponent<UILabel>().alpha != 1){
				objects[i].GetComponent<BoxCollider>().enabled = false;
			}else{
				objects[i].GetComponent<BoxCollider>().enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Sends value through e as i1, and open passes an empty string. After "ok" the reply holds
	/// three unit[2] sections: case info, request records and judgement records. Records in each
	/// section split by unit[1] and fields by unit[0].
	/// </summary>
	public IEnumerator ut_info(string value){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().e(value));
		WWW webSite = new WWW(U.R().L[51], sendData);
		yield return webSite;
		if(webSite.error == null){
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				// The obj[2] panel replaces obj[1], and jurorObj[2] stays shown until aj answers.
				obj[1].active = false;
				obj[2].active = true;
				jurorObj[2].active = true;
				
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				string[] uti = Regex.Split(temp[0], Manager.GetInst().unit[1]);//0=case,1=name,2=lv
				label[0].text = Manager.GetInst().d(uti[0]);
				sprite[1].GetComponent<nameLabel>().lc = Manager.GetInst().d(uti[1]);
				sprite[0].spriteName = Manager.GetInst().lv_func(uti[2]).ToString();
				
				// The business field after d indexes this array, so it must be 0 to 19; label[1]
				// onward show the counts for categories 1 up, and each loop skips the last split
				// element.
				int[] count = new int[20];
				string[] ri = Regex.Split(temp[1], Manager.GetInst().unit[1]);//request => name , business , what , timeplus
				for(int i = 0; i < ri.GetLength(0) - 1; i++){
					string[] riTemp = Regex.Split(ri[i], Manager.GetInst().unit[0]);//name , business , what , timeplus
					GameObject listTemp = Instantiate(listObj, Vector3.zero, Quaternion.identity) as GameObject;
					listTemp.transform.parent = grid[0].transform;
					listTemp.transform.localPosition = Vector3.zero;
					listTemp.transform.localScale = new Vector3(1f, 1f, 1f);
					
					Trial_List tl = listTemp.GetComponent<Trial_List>();
					tl.label[0].text = Manager.GetInst().d(riTemp[0]);//name
					tl.label[1].text = Manager.GetInst().d(riTemp[2]);//what
					if(tl.label[1].text.Length > 20){
						tl.label[1].text = tl.label[1].text.Substring(0,20) + "...";
					}
					
					count[Convert.ToInt32(Manager.GetInst().d(riTemp[1]))]++;//business++
				}
				for(int i = 1; i < label.GetLength(0); i++){
					// Count colours: 0-4 white, 5-9 yellow, 10-19 orange, 20 or more red, so 7
					// becomes [ffff00]7[-]건.
					if(count[i] >= 0 && count[i] < 5){
						label[i].text = "[ffffff]" + count[i] + "[-]건";
					}else if(count[i] >= 5 && count[i] < 10){
						label[i].text = "[ffff00]" + count[i] + "[-]건";
					}else if(count[i] >= 10 && count[i] < 20){
						label[i].text = "[ff8800]" + count[i] + "[-]건";
					}else{
						label[i].text = "[ff0000]" + count[i] + "[-]건";
					}
				}
				grid[0].Reposition();
				
				// The judgement field after d must be 0 to 2; index 1 feeds the 유죄 label and index
				// 2 the 무죄 label.
				int[] judgeCount = new int[3];
				string[] ji = Regex.Split(temp[2], Manager.GetInst().unit[1]);//judge_input => name , what , judge
				for(int i = 0; i < ji.GetLength(0) - 1; i++){
					string[] jiTemp = Regex.Split(ji[i], Manager.GetInst().unit[0]);//name , what , judge
					GameObject listTemp = Instantiate(listObj, Vector3.zero, Quaternion.identity) as GameObject;
					listTemp.transform.parent = grid[1].transform;
					listTemp.transform.localPosition = Vector3.zero;
					listTemp.transform.localScale = new Vector3(1f, 1f, 1f);
					
					Trial_List tl = listTemp.GetComponent<Trial_List>();
					tl.label[0].text = Manager.GetInst().d(jiTemp[0]);//name
					tl.label[1].text = Manager.GetInst().d(jiTemp[1]);//what
					if(tl.label[1].text.Length > 30){
						tl.label[1].text = tl.label[1].text.Substring(0,30) + "...";
					}
					
					// The field is compared as received, before d, with en[1] for red and en[2]
					// for green; other values keep the prefab colour.
					if(jiTemp[2].Equals(Manager.GetInst().en[1])){//judge
						tl.sprite[0].color = Color.red;
					}else if(jiTemp[2].Equals(Manager.GetInst().en[2])){
						tl.sprite[0].color = Color.green;
					}
					
					judgeCount[Convert.ToInt32(Manager.GetInst().d(jiTemp[2]))]++;//judge++
					
				}
				jLabel[0].text = "유죄 " + judgeCount[1];
				jLabel[1].text = "무죄 " + judgeCount[2];
				grid[1].Reposition();
			
				// Started directly rather than through ajBtn, so ajsw is not set for this call; it
				// passes the case name shown in label[0].
				StartCoroutine(aj(Manager.GetInst().d(uti[0])));
			}else{
				Manager.GetInst().Message("Error(ut_info)");
			}
			usw = false;
		}else{
			// On a network error ut_info restarts at once with the same value, and usw stays set
			// until a reply arrives.
			StartCoroutine(ut_info(value));
		}
	}
	
	/// <summary>
	/// Posts ui[0], ui[1], the case name from label[0], the opinion and the verdict, the last three
	/// through e. "ok" closes the panel and "al" reports an earlier verdict; jjsw clears on any
	/// error-free reply.
	/// </summary>
	public IEnumerator jj(string value){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);//name
		sendData.AddField("i3", Manager.GetInst().e(label[0].text));//victim_name
		sendData.AddField("i4", Manager.GetInst().e(input[0].value));
		sendData.AddField("i5", Manager.GetInst().e(value));
		WWW webSite = new WWW(U.R().L[52], sendData);
		yield return webSite;
		if(webSite.error == null){
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				Manager.GetInst().Message("배심원 판결이 등록되었습니다.");
				close();
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("al")){
				Manager.GetInst().Message("이미 판결하신 재판 입니다.");
			}else{
				Manager.GetInst().Message("Error(jj)");
			}
			jjsw = false;
		}else{
			StartCoroutine(jj(value));
		}
	}
	
	/// <summary>
	/// An ok reply shows jurorObj[0] and al shows jurorObj[1]; any error-free reply hides
	/// jurorObj[2], the indicator ut_info turned on.
	/// </summary>
	public IEnumerator aj(string value){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);//name
		sendData.AddField("i3", Manager.GetInst().e(value));//victim_name
		WWW webSite = new WWW(U.R().L[53], sendData);
		yield return webSite;
		if(webSite.error == null){
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				jurorObj[0].active = true;
				jurorObj[1].active = false;
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("al")){
				jurorObj[0].active = false;
				jurorObj[1].active = true;
			}else{
				Manager.GetInst().Message("Error(aj)");
			}
			jurorObj[2].active = false;
			ajsw = false;
		}else{
			StartCoroutine(aj(value));
		}
	}
}
