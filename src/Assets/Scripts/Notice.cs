/*
 * Fetches notice entries from a server at start and fills label rows with decoded text and URLs,
 * and clicking a row opens its URL. open and close swap button and background pairs and loosen or
 * restore panel clipping, while objOpen toggles and objClose hides a root object.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Notice : MonoBehaviour {
	
	public GameObject[] nObj;
	public UILabel[] nLabel;
	public string[] nURL;
	
	public GameObject[] showBtn;
	public GameObject[] showBG;
	public UIPanel view;
	
	public GameObject obj;
	
	void Start () {
		obj.active = true;
		StartCoroutine(n());
		if(!Manager.GetInst().viewSW) Manager.GetInst().viewSW = true;
	}
	
	public void open(){
		showBtn[0].active = false;
		showBtn[1].active = true;
		showBG[0].active = true;
		showBG[1].active = false;
		view.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
	}
	
	public void close(){
		showBtn[0].active = true;
		showBtn[1].active = false;
		showBG[0].active = false;
		showBG[1].active = true;
		view.clipping = UIDrawCall.Clipping.SoftClip;
	}
	
	public void noticeClick(string value){
		// value is the row index as text, and rows with an empty URL do nothing.
		if(nURL[System.Convert.ToInt32(value)].Length > 0) Application.OpenURL(nURL[System.Convert.ToInt32(value)]);
	}
	
	
	public void objOpen(){
		if(!obj.active) obj.active = true;
		else obj.active = false;
	}
	
	public void objClose(){
		obj.active = false;
	}
	
	public IEnumerator n(){
		WWW webSite = new WWW(U.R().L[31]);
		yield return webSite;
		if(webSite.error == null) {	
			// The reply must start with "ok", and the rest is split into entries by unit[2], each
			// into text and URL by unit[1].
			if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				// Skips the last split piece, so three pieces fill rows 0 and 1.
				for(int i=0; i<temp.GetLength(0)-1; i++){
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					nLabel[i].text = Manager.GetInst().d(temp2[0]);
					nURL[i] = Manager.GetInst().d(temp2[1]);
					nObj[i].active = true;
				}
			}
        } else StartCoroutine(n());
    }
}
