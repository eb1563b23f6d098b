/*
 * Shows the player's quest slots and lets one be removed. qsw tracks the list: 0 before any load,
 * 1 while ql runs, and 2 once a reply has arrived. ql stores each quest's fields in qlTemp after
 * passing them through Manager's e. q_view passes them back through d to fill one row of labels
 * per slot, and shows a waiting object for empty slots. quest_remove sends a slot index and that
 * slot's field 8 through qr, which reloads the list on success.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Quest : MonoBehaviour {
	
	public GameObject[]	obj;
	public GameObject[] infoObj;
	public GameObject[] waitObj;
	public UILabel[]	titleLabel;
	public UILabel[]	contentLabel;
	public UILabel[]	countLabel;
	public UILabel[]	rewardLabel;
	public UILabel[]	rankLabel;
	public string[,]	qlTemp;
	public Color[]		levelColor;
	public int			qsw = 0;
	public bool			rsw = false;
	
	//////////////////////////////////////////////////////////////////////////
	private static Quest inst = null;
	public static Quest 	GetInst(){	return inst;	}
	void Awake()				{	inst = this;	}
	void Start(){
		Manager.GetInst().qc();
	}
	//////////////////////////////////////////////////////////////////////////
	public void open(){
		obj[0].active = true;
		obj[1].active = true;
		obj[2].active = false;
		// open only redraws from qlTemp; loading the list is left to quest_list.
		q_view();
	}
	public void close(){
		obj[0].active = false;
	}
	public void quest_list(){
		// qsw 1 blocks overlapping loads; after a reply it becomes 2, so later calls load again.
		if(qsw == 1){	return;	}
		qsw = 1;
		StartCoroutine(ql());
	}

	public	System.Collections.IEnumerator ql() { // Quest List
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		WWW webSite = new WWW(U.R().L[100],sendData);
		yield return webSite;
		// A network error restarts ql with qsw left at 1.
		if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2),Manager.GetInst().unit[2]);
				// Each row has room for ten fields.
				qlTemp = new string[temp.GetLength(0),10];
				for(int i = 0; i < temp.GetLength(0); i++){
					string[] temp2 = Regex.Split(Manager.GetInst().d(temp[i]),Manager.GetInst().unit[1]);
					for(int j = 0; j < temp2.GetLength(0); j++){	qlTemp[i,j] = Manager.GetInst().e(temp2[j]);	}
				}
				obj[1].active = false;
				obj[2].active = true;
				q_view();
			}else{	Manager.GetInst().Message("Error(ql)");	}
			// qsw becomes 2 even after a non-ok reply, so open then shows the content panel with
			// whatever qlTemp already held.
			qsw = 2;
		}else{	StartCoroutine(ql());	}
	}
	public void q_view(){
		if(qsw == 2){
			obj[1].active = false;
			obj[2].active = true;
		}

		// Before the first successful load qlTemp is null, so the loop does nothing and every slot
		// stays as it was.
		for(int i = 0; qlTemp != null && i<titleLabel.GetLength(0); i++){
			// Columns used: 0 title, 1 content, 2 target count, 3 rank, 5 reward, 6 current count.
			// For example, 3 in column 6 and 10 in column 2 show "(3/10)".
			if(qlTemp[i,0].Length>0){
				rankLabel[i].text = Manager.GetInst().d(qlTemp[i,3])+" Rank";
				// Ranks D, C, B, A and S take levelColor[0] to levelColor[4]; any other rank keeps
				// the label's current color.
				if(Manager.GetInst().d(qlTemp[i,3]).ToString().Equals("D")){	rankLabel[i].color = levelColor[0];}
				else if(Manager.GetInst().d(qlTemp[i,3]).ToString().Equals("C")){	rankLabel[i].color = levelColor[1];}
				else if(Manager.GetInst().d(qlTemp[i,3]).ToString().Equals("B")){	rankLabel[i].color = levelColor[2];}
				else if(Manager.GetInst().d(qlTemp[i,3]).ToString().Equals("A")){	rankLabel[i].color = levelColor[3];}
				else if(Manager.GetInst().d(qlTemp[i,3]).ToString().Equals("S")){	rankLabel[i].color = levelColor[4];}
				titleLabel[i].text = Manager.GetInst().d(qlTemp[i,0]);
				contentLabel[i].text = Manager.GetInst().d(qlTemp[i,1]);
				countLabel[i].text = "("+Manager.GetInst().d(qlTemp[i,6])+"/"+Manager.GetInst().d(qlTemp[i,2])+")";
				rewardLabel[i].text = Manager.GetInst().d(qlTemp[i,5]);
				infoObj[i].active = true;
				waitObj[i].active = false;
			} else {
				infoObj[i].active = false;
				waitObj[i].active = true;
			}
		}
	}

	public void quest_remove(string value1){
		if(rsw){	return;	}
		rsw = true;
		// value1 is read as the row number in qlTemp, and that row's field 8 goes to the server
		// along with it.
		StartCoroutine(qr(value1, Manager.GetInst().d(qlTemp[System.Convert.ToInt32(value1),8])));
	}
	
	public	System.Collections.IEnumerator qr(string value1, string value2) { // Quest remove
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		sendData.AddField("i3",value1);
		sendData.AddField("i4",value2);
		WWW webSite = new WWW(U.R().L[103],sendData);
		yield return webSite;
		// A network error retries qr with rsw still set.
		if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				Manager.GetInst().Message("퀘스트를 제거하였습니다.");
				// The panel goes back to its loading state until the reloaded list arrives; qsw is
				// 2 at this point, so quest_list starts a fresh ql.
				obj[0].active = true;
				obj[1].active = true;
				obj[2].active = false;
				quest_list();
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("ex")){	Manager.GetInst().Message("해당 퀘스트가 없습니다.");}
			else{	Manager.GetInst().Message("Error(qr)");	}
			rsw = false;
		}else{	StartCoroutine(qr(value1,value2));	}
	}
}
