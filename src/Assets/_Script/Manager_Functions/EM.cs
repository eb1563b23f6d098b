/*
 * Runs a per-player popup for commending or reporting another player. mOpen stores the target's
 * name and job, then rOpen or cOpen switches to the report or commend panel. reportType and
 * rTypeManager track the chosen report category. report and commend post a form to a server
 * address from U.R().L and map the two-letter reply to a message through Manager. csw and rsw
 * block a second send while one is pending, and a successful commend keeps csw set and dims
 * commendObj[0], which also closes cOpen.
 */
using UnityEngine;
using System.Collections;

public class EM : MonoBehaviour {

	public UILabel[] label;
	public UIInput[] input;
	public GameObject[] obj;
	public int reportIndex;
	public string[] type_info;
	public GameObject[] commendObj;
	/// <summary>
	/// Set when a commend send starts; em_c clears it on error or any reply except "ok", where it
	/// stays true, so commend() then returns at once.
	/// </summary>
	public bool csw;
	/// <summary>
	/// Set when a report send starts; em_r clears it after any reply or error.
	/// </summary>
	public bool rsw;
	/// <summary>
	/// Job text given to mOpen, sent as the job field by both requests.
	/// </summary>
	public string spj = string.Empty;
	
	/// <summary>
	/// Assigned in Awake, so GetInst returns null until an EM has woken, and the last one to wake
	/// if there are several.
	/// </summary>
	static EM inst = null;
	public static EM GetInst(){
		return inst;
	}
	void Awake(){
		inst = this;
	}
	/// <summary>
	/// Buttons obj[1]..obj[4] match reportIndex 1..4; for reportIndex 3, obj[3] gets alpha 1 and
	/// the rest 0.5. Index 0 means no category yet: all four dim and obj[5] is hidden.
	/// </summary>
	public void rTypeManager(){
		for(int i=1;i<5;i++){
			if(i == reportIndex){
				obj[i].GetComponent<UISprite>().alpha = 1;
			}else{
				obj[i].GetComponent<UISprite>().alpha = 0.5f;
			}
		}
		if(reportIndex==0){
			obj[5].active = false;
		}else{
			obj[5].active = true;
		}
		label[1].text = type_info[reportIndex];
	}
	public void reportType(string value){
		// Convert.ToInt32 throws if value is not numeric text; the result indexes type_info
		// directly.
		reportIndex = System.Convert.ToInt32(value);
		label[1].text = type_info[reportIndex];
		obj[5].active= true;
		rTypeManager();
	}
	public void mOpen(string name,string job){
		label[0].text = name;
		spj = job;
		obj[6].active = true;
		obj[7].active = true;
		obj[8].active = false;
		obj[9].active = false;
	}
	/// <summary>
	/// Resets the category to 0 and clears the text box so an earlier report's choice and text do
	/// not carry into this one.
	/// </summary>
	public void rOpen(){
		reportIndex=0;
		input[0].value =string.Empty;
		obj[7].active = false;
		obj[8].active = true;
		rTypeManager();
	}
	public void exit(){
		obj[6].active = false;
	}

	public void cOpen(){
		// The commend button's alpha doubles as the gate: em_c lowers it to 0.5 after a successful
		// commend, so the panel will not reopen.
		if(commendObj[0].GetComponent<UISprite>().alpha != 1){
			return;
		}
		reportIndex=0;
		input[0].value =string.Empty;
		obj[7].active = false;
		obj[9].active = true;
	}
	
	public void commend(){
		if(csw){
			return;
		}
		csw=true;
		// Values go through Manager's e before sending; em_c passes name through d when putting it
		// in a message.
		string name = Manager.GetInst().e (label [0].text);
		string job = Manager.GetInst ().e (spj);
		StartCoroutine (em_c (name,job));
		exit ();
	}
	public void report(){
		// The length check comes before rsw is set, so text under 10 characters shows a message
		// without locking further reports.
		if(input[0].value.Length<10){
			Manager.GetInst ().Message ("신고 내용을 10자 이상 작성해 주세요.");
			return;
		}
		if(rsw){
			return;
		}
		rsw=true;
		Manager.GetInst ().inputMessage (input [0]);
		string name = Manager.GetInst ().e (label [0].text);
		string content = Manager.GetInst ().e (input [0].value);
		string type = Manager.GetInst ().e (reportIndex.ToString());
		string job = Manager.GetInst ().e (spj);
		input [0].value = string.Empty;
		StartCoroutine (em_r (name,content,type,job));
		exit ();
	}

	/// <summary>
	/// Sends the first two Manager.ui entries plus the target name and job, then compares the first
	/// two characters of the trimmed reply against the known codes.
	/// </summary>
	public IEnumerator em_c(string name,string job){
		WWWForm sendData = new WWWForm();
		sendData.AddField ("i1", Manager.GetInst ().ui [0]);
		sendData.AddField ("i2", Manager.GetInst ().ui [1]);
		sendData.AddField ("i3", name);
		sendData.AddField ("i4", job);
		WWW webSite = new WWW (U.R().L[49], sendData);
		yield return webSite;
		if (webSite.error == null) {
			csw=false;
			// On "ok", commendObj[0] drops to 0.5 alpha and csw is set back to true, disabling
			// both cOpen and commend.
			if (webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("ok")) {
				Manager.GetInst ().Message ("［" + Manager.GetInst ().d (name) + "］ 칭찬 완료.");
				commendObj[0].GetComponent<UISprite>().alpha = 0.5f;
				csw=true;
			}else if(webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("al")){
				Manager.GetInst ().Message ("［" + Manager.GetInst ().d (name) + "］ 이미 칭찬한 플레이어 입니다.");
			}else if(webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("gd")){
				Manager.GetInst ().Message ("핑크 다이아가 부족합니다.");
			}else if(webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("rd")){
				Manager.GetInst ().Message ("칭찬 기능이 준비중 입니다.");
			}else if(webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("me")){
				Manager.GetInst ().Message ("본인을 칭찬할 수 없습니다.");
			}else{
				Manager.GetInst().Message("Error(em_c)");
			}
		} else {
			csw=false;
			Manager.GetInst().Message("Error(em_c)");
		}
	}
	/// <summary>
	/// Same form as em_c plus the report text and category index, posted to a different address
	/// from the same table.
	/// </summary>
	public IEnumerator em_r(string name,string content,string type,string job){
		WWWForm sendData = new WWWForm();
		sendData.AddField ("i1", Manager.GetInst ().ui [0]);
		sendData.AddField ("i2", Manager.GetInst ().ui [1]);
		sendData.AddField ("i3", name);
		sendData.AddField ("i4", content);
		sendData.AddField ("i5", type);
		sendData.AddField ("i6", job);
		WWW webSite = new WWW (U.R().L[50], sendData);
		yield return webSite;
		if (webSite.error == null) {
			if (webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("ok")) {
				Manager.GetInst ().Message ("［" + Manager.GetInst().d(name) + "］ 신고 완료.");
			}else if(webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("al")){
				Manager.GetInst ().Message ("［" + Manager.GetInst ().d (name) + "］ 이미 신고한 플레이어 입니다.");
			}else if(webSite.text.Trim ().ToString ().Substring (0, 2).Equals ("me")){
				Manager.GetInst ().Message ("본인을 신고할 수 없습니다.");
			}else{
				Manager.GetInst().Message("Error(em_r)");
			}
			// Cleared whatever the reply, so another report can be sent after any answer.
			rsw=false;
		} else {
			Manager.GetInst().Message("Error(em_r)");
			rsw=false;
		}
	}
}
