/*
 * Lists the player's mailbox in a UIGrid of reusable rows. Start creates one row from the obj[4]
 * prefab for each postList slot, and pl later fills and shows as many rows as the server returns.
 * open and postRefresh both show the panel in its loading state (obj[1]) and start pl. plsw blocks
 * a second load while one is running. postRefresh also updates currency, and post_list calls it
 * after a post is claimed.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Post : MonoBehaviour {
	
	public GameObject[]	obj;
	public UIGrid		grid;
	public post_list[]	postList;
	public bool			plsw				= false;
	//////////////////////////////////////////////////////////////////////////
	private static Post inst = null;
	public static Post 	GetInst(){
		return inst;
	}
	
	void Awake()	{	inst = this;	}
	void Start(){
		for(int i =0; i< postList.GetLength(0); i++){
			GameObject temp = (GameObject)Instantiate(obj[4],Vector3.zero,Quaternion.identity);
			// Scale and local position are reset after reparenting, so each row sits at the grid
			// origin at unit scale until Reposition lays the rows out.
			temp.transform.parent = grid.transform;
			temp.transform.localScale = new Vector3(1f,1f,1f);
			temp.transform.localPosition = Vector3.zero;
			postList[i] = temp.transform.GetComponent<post_list>();
		}
	}
	
	public void open(){
		obj[0].active = true;
		obj[1].active = true;
		obj[2].active = false;
		obj[3].active = false;
		// The panel is shown even when a load is already running; only the request is skipped.
		if(plsw){	return;	}
		plsw = true;
		StartCoroutine(pl());
	}
	public void close(){
		obj[0].active =false;
	}
	
	public void postRefresh(){
		obj[0].active = true;
		obj[1].active = true;
		obj[2].active = false;
		StartCoroutine(Manager.GetInst().update_currency());
		if(plsw){	return;	}
		plsw = true;
		StartCoroutine(pl());
	}
	//////////////////////////////////////////////////////////////////////////
	public	System.Collections.IEnumerator pl() { // Post List
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		
		WWW webSite = new WWW(U.R().L[57],sendData);
		yield return webSite;
		// On a network error pl starts itself again with plsw still set, and repeats until a
		// request gets through.
		if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2),Manager.GetInst().unit[2]);
				// All rows are hidden first so that rows from a longer earlier list do not stay
				// visible.
				for(int i = 0; i< postList.GetLength(0); i++){
					postList[i].gameObject.active = false;
				}
				// The first and last unit[2] pieces are skipped; record temp[i+1] fills row i.
				for(int i = 0; i < temp.GetLength(0)-2; i++){
					string[] temp2 = Regex.Split(temp[i+1],Manager.GetInst().unit[1]);
					// Field 1 is the post type. Its d value picks the typeList child, and the type
					// decides whether fields 2 and 3 fill a sprite name, a nameLabel or label[2].
					// Fields 0 and 4 always fill label[0] and label[1], and field 6 is kept as the
					// index that post_list sends when claiming.
					if(temp2[1].Equals(Manager.GetInst().en[0]) || temp2[1].Equals(Manager.GetInst().en[1]) || temp2[1].Equals(Manager.GetInst().en[2])){
						postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].label[2].text = Manager.GetInst().d(temp2[3]);
					}
					else if(temp2[1].Equals(Manager.GetInst().en[3])){
						postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].sprite[0].spriteName = Manager.GetInst().d(temp2[2]).ToString();
						postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].label[2].text = Manager.GetInst().d(temp2[3]);
					}
					else if(temp2[1].Equals(Manager.GetInst().en[4])){
						postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp2[2]).ToString();
					}
					
					postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].label[0].text = Manager.GetInst().d(temp2[0]);
					postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].label[1].text = Manager.GetInst().d(temp2[4]);
					postList[i].index = temp2[6];
					for(int j =0; j<postList[i].typeList.GetLength(0); j++){
						postList[i].typeList[j].gameObject.active = false;
					}
					postList[i].typeList[System.Convert.ToInt32(Manager.GetInst().d(temp2[1]))].gameObject.active = true;
					postList[i].gameObject.active = true;
					
				}
			}else{	Manager.GetInst().Message("Error(pl)");	}
			obj[1].active = false;
			obj[2].active = true;
			
			// The grid lays its rows out again after their visibility has changed.
			grid.Reposition();
			plsw = false;
		}else{	StartCoroutine(pl());	}
	}
}
