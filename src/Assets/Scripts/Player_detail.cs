/*
 * Shows another player's profile in a popup and sends that player a friend request. playerView
 * puts the popup into a loading state and starts pir. pir posts the name to the server, splits the
 * reply into one profile record and several job records, and fills the labels, the sprites and the
 * job_master slots. addRequest starts ar, which posts the name that pir wrote into label[0], so a
 * request should follow a loaded profile. The dsw and arsw flags each block a second request of
 * their kind until the earlier reply or error arrives.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Player_detail : MonoBehaviour {

	public GameObject[]	iobj;
	public job_master[]	jobj;
	public UILabel[]	label;
	public UISprite[]	sprite;
	public bool dsw = false; // detail Switch
	public string[] requestMessage;
	public bool arsw; // add request Switch
	
	
	//////////////////////////////////////////////////////////////////////////
	private static Player_detail inst = null;
	
	/// <summary>
	/// Returns the instance stored in Awake; it is null until some Player_detail has woken.
	/// </summary>
	public static Player_detail 	GetInst(){
		return inst;
	}
	
	void Awake()
	{
		// The last Player_detail to wake is the one GetInst returns.
		inst = this;
	}

	public void playerView(string value){
		if(dsw){	return;	}
		dsw = true;
		// iobj[1] is shown while loading and iobj[2] holds the filled content; pir swaps them back
		// when a reply or an error arrives.
		iobj[0].active = true;
		iobj[1].active = true;
		iobj[2].active = false;
		sprite[0].spriteName = "1";
		// Clearing these labels keeps the previous player's data hidden while the new request is
		// pending; label[4] is not cleared here.
		label[0].text = string.Empty;
		label[1].text = string.Empty;
		label[2].text = string.Empty;
		label[3].text = string.Empty;

		StartCoroutine(pir(value));
	}
	public void exit(){
		iobj[0].active = false;
	}
	//////////////////////////////////////////////////////////////////////////
	
	public	System.Collections.IEnumerator pir(string value) { // Player Infomation Request
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().e(value));

		WWW webSite = new WWW(U.R().L[34],sendData);
		yield return webSite;
		if (webSite.error == null) {
			if(webSite.text.Trim().ToString().StartsWith("ok")){
				// After the leading ok is dropped, unit[2] separates records: the first is the
				// profile and the ones after it are jobs, and the job loop skips the final piece.
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2),Manager.GetInst().unit[2]);
				
				if(temp.GetLength(0)>0){
					// Profile fields by position: 0 is the nameLabel text, 1-2 and 3-4 are two
					// win/loss pairs, 5 is the level value, 6 is the label[4] text, 7 is a sprite
					// name, and 8 is the icon used when maxLvCheck passes.
					string[] info = Regex.Split(temp[0],Manager.GetInst().unit[1]);
					if(info[0].Length==0){	info[0]= Manager.GetInst().en[1];	}
					sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(info[0]);
					string lvIcon = Manager.GetInst().lv_func(info[5]).ToString();
					if(Manager.GetInst().maxLvCheck(info[5])){	lvIcon = Manager.GetInst().lvicon_func(info[8]);	}
					sprite[1].spriteName = lvIcon;
					label[0].text = value;
					label[1].text = Manager.GetInst().d(info[1])+"승 "+Manager.GetInst().d(info[2])+"패";
					label[2].text = Manager.GetInst().d(info[3])+"승 "+Manager.GetInst().d(info[4])+"패";
					label[4].text = Manager.GetInst().d(info[6]);
					sprite[2].spriteName = Manager.GetInst().d(info[7]);
					// A sprite name of "0" or empty dims the sprite to 0.2 alpha instead of hiding
					// it.
					if(sprite[2].spriteName.Equals("0") ||sprite[2].spriteName.Equals(string.Empty)){	sprite[2].alpha = 0.2f;	} else {	sprite[2].alpha = 1f;	}

					// Record i fills jobj[i-1], so there must be a job_master slot for each job
					// record. Job fields split by "/" are: 0 xp, 1 "wins,losses", 2 gem number, 3
					// the label[4] text.
					for(int i = 1; i<temp.GetLength(0)-1; i++){
						string[] temp2 = Regex.Split(Manager.GetInst().d(temp[i]),"/");
						// 9999 marks that no threshold has been found yet; the downward scan keeps
						// the highest index j whose jxp value is at most the xp.
						int levelTemp = 9999;
						for(int j = Manager.GetInst().jxp.GetLength(0)-1; j>= 0; j--){
							if(levelTemp == 9999 && System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[j]))<= System.Convert.ToInt32(temp2[0])){	levelTemp = j;	}
						}
						jobj[i-1].label[0].text = "Lv."+levelTemp;
						jobj[i-1].label[1].text = temp2[0]+" xp";
						string[] temp3 = Regex.Split(temp2[1],",");
						jobj[i-1].label[2].text = temp3[0]+" 승 "+temp3[1]+" 패";
						// At the last threshold there is no next level to measure against, so the
						// bar is shown full.
						if(Manager.GetInst().jxp.GetLength(0)-2>=levelTemp){
							// Worked case: with thresholds 0, 100, 250 and xp 175, levelTemp is 1,
							// tExp is 150 and cExp is 75, so the bar is 1 - 75/150 = 0.5.
							int tExp = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[levelTemp+1])) - System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[levelTemp]));
							int cExp = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[levelTemp+1])) - System.Convert.ToInt32(temp2[0]);
							jobj[i-1].bar.value = 1f-System.Convert.ToSingle(cExp)/System.Convert.ToSingle(tExp);
						} else {
							jobj[i-1].bar.value = 1f;
						}
						jobj[i-1].sprite[2].spriteName = "gem_"+System.Convert.ToInt32(temp2[2]);
						// Both bonuses come from the jrw list, one indexed by levelTemp and one by
						// the gem number; a value of 0.05 is shown as 5%.
						float lvrw = System.Convert.ToSingle(Manager.GetInst().d(Manager.GetInst().jrw[levelTemp]));
						float enrw = System.Convert.ToSingle(Manager.GetInst().d(Manager.GetInst().jrw[System.Convert.ToInt32(temp2[2])]));
						float trw = lvrw+enrw;
						jobj[i-1].label[3].text = "추가 보상\n"+(lvrw*100f).ToString("#0")+"% + "+(enrw*100f).ToString("#0")+"%";
						jobj[i-1].label[4].text = temp2[3];
					}

				}

			}else{	Manager.GetInst().Message("Error(pir)");	}
			// This runs for both an ok and a non-ok reply, so the popup leaves its loading state
			// and accepts a new request.
			iobj[1].active = false;
			iobj[2].active = true;
			dsw = false;
		}else{	Manager.GetInst().Message("Error(pir)");	iobj[1].active = false;	iobj[2].active = true;	dsw = false;	}
	}
	public void addRequest(){
		if(arsw){	return;	}
		arsw = true;
		Manager.GetInst().Message("친구 추가 요청중.");
		StartCoroutine(ar());
	}
	public	System.Collections.IEnumerator ar() { // add request
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		sendData.AddField("i3",label[0].text);
		// Random.Range with int bounds excludes the upper bound, so any entry of requestMessage
		// can be picked.
		sendData.AddField("i4",requestMessage[Random.Range(0,requestMessage.GetLength(0))]);
		
		WWW webSite = new WWW(U.R().L[64],sendData);
		yield return webSite;
		if (webSite.error == null) {
			// The Length>1 check lets Substring(0,2) run only on replies of at least two
			// characters. Each two-letter code maps to its own message, and any other reply
			// reports Error(ar).
			if(webSite.text.Trim().ToString().Length>1 && webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				Manager.GetInst().Message("친구 추가 요청 완료.");
			}else if(webSite.text.Trim().ToString().Length>1 && webSite.text.Trim().ToString().Substring(0,2).Equals("al")){
				Manager.GetInst().Message("이미 친구 요청 하였습니다.");
			}else if(webSite.text.Trim().ToString().Length>1 && webSite.text.Trim().ToString().Substring(0,2).Equals("ex")){
				Manager.GetInst().Message("해당 플레이어를 찾을 수 없습니다.");
			}else if(webSite.text.Trim().ToString().Length>1 && webSite.text.Trim().ToString().Substring(0,2).Equals("fu")){
				Manager.GetInst().Message("해당 플레이어의 친구 요청이 가득차서 요청할 수 없습니다.");
			}else if(webSite.text.Trim().ToString().Length>1 && webSite.text.Trim().ToString().Substring(0,2).Equals("me")){
				Manager.GetInst().Message("본인을 친구 추가 요청하실 수 없습니다.");
			}else{	Manager.GetInst().Message("Error(ar)");	}
			// arsw is cleared on every path so the button works again.
			arsw = false;
		}else{	Manager.GetInst().Message("Error(ar)");	arsw = false;	}
	}
}
