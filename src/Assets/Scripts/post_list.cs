/*
 * One mailbox row: it holds the post's server index, claims the post through pr, and then asks
 * Post to reload the list.
 */
using UnityEngine;
using System.Collections;

public class post_list : MonoBehaviour {

	public post_list_type[] typeList; 
	public string index = string.Empty;
	public bool rsw = false;
	/////////////////////////////////////////////////////
	public void receive(string value){
		// rsw blocks a second claim from this row until a reply arrives; a network error retries
		// pr with rsw still set.
		if(rsw){	return;	}
		rsw = true;
		// index is the value that Post.pl stored from the post's field 6; value is used only to
		// choose the message shown.
		StartCoroutine(pr(index,value));
	}
	
	public	System.Collections.IEnumerator pr(string value1, string value2) { // Post Receive
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1",Manager.GetInst().ui[0]);
		sendData.AddField("i2",Manager.GetInst().ui[1]);
		sendData.AddField("i3",value1);
		
		WWW webSite = new WWW(U.R().L[58],sendData);
		yield return webSite;
		if (webSite.error == null) {
			if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				if(value2.Equals("0")){	Manager.GetInst().Message("골드를 받았습니다.");	}
				else if(value2.Equals("1")){	Manager.GetInst().Message("핑크 다이아를 받았습니다.");	}
				else if(value2.Equals("2")){	Manager.GetInst().Message("명성을 받았습니다.");	}
				else if(value2.Equals("3")){	Manager.GetInst().Message("아이템을 받았습니다.");	}
				else if(value2.Equals("4")){	Manager.GetInst().Message("라벨을 받았습니다.");	}
				else if(value2.Equals("5")){	Manager.GetInst().Message("삭제하였습니다.");	}
			}else if(webSite.text.Trim().ToString().Substring(0,2).Equals("ex")){
				Manager.GetInst().Message("이미 확인한 우편 입니다.");
			}else{	Manager.GetInst().Message("Error(pr)");	}
			// Any server reply, ok or not, triggers a reload of the list and the currency.
			Post.GetInst().postRefresh();
			rsw = false;
		}else{	StartCoroutine(pr(value1,value2));	}
	}
}
