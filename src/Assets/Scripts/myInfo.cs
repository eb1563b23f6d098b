/*
 * Keeps the player's own info panel current. Start zeroes the XP bar, begins a once-a-second
 * refresh through myInfoSet, starts pn and three Manager update coroutines, calls Admanager's
 * adon, builds player and guild info and starts labelRefresh. myInfoSet copies Manager's ui array,
 * mer and guild_emblem into labels and sprites. updateBtn starts one Manager update chosen by a
 * string key.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class myInfo : MonoBehaviour {

	public UILabel[] infoLabel;//0=name,1=xp,2=current,3=investment,4=record1,5=record2
	public UISprite[] infoSprite;//0=lv,1=content,2=namePlate,(3=content)4=guild_emblem
	public UIProgressBar[] infoBar;
	
	void Start(){
		//set
		infoBar[0].value=0;//xpbar
		
		//coroutine
		StartCoroutine(myInfoSetLoop());
		StartCoroutine(pn());
		StartCoroutine(Manager.GetInst().update_trial());
		StartCoroutine(Manager.GetInst().update_guild());
		StartCoroutine(Manager.GetInst().update_xp_rank());
		
		//admob
		Admanager.GetInst().adon();
		
		//create interface
		Manager.GetInst().create_PlayerInfo();
		Manager.GetInst().create_GuildInfo();
		
		//userData
		StartCoroutine(Manager.GetInst().labelRefresh());
	}
	
	IEnumerator myInfoSetLoop(){
		myInfoSet();
		
		yield return new WaitForSeconds(1f);
		// Each run starts a fresh copy of itself after one second and then ends, so one chain
		// refreshes the panel every second.
		StartCoroutine(myInfoSetLoop());
	}
	
	public void myInfoSet(){
		
		//xp
		infoBar[0].value = Manager.GetInst().expbar_func(Manager.GetInst().ui[3]);
		
		infoLabel[0].text = PhotonNetwork.playerName;//0=name
		// ui[7] after d must be slash-separated numbers such as 1/0.5/0; the outline is one minus
		// the brightest channel, here 0, black.
		string[] colorTemp = Regex.Split(Manager.GetInst().d(Manager.GetInst().ui[7]), "/");
		infoLabel[0].color = new Color(Convert.ToSingle(colorTemp[0]),Convert.ToSingle(colorTemp[1]),Convert.ToSingle(colorTemp[2]));
		//color effect check
		float cTemp = infoLabel[0].color.r;
		if(cTemp < infoLabel[0].color.g){cTemp = infoLabel[0].color.g;}
		if(cTemp < infoLabel[0].color.b){cTemp = infoLabel[0].color.b;}
		cTemp = 1f - cTemp;
		infoLabel[0].effectColor = new Color(cTemp, cTemp, cTemp);
			
		// The percent is the bar value times 100, rounded, so 0.456 shows as 46%.
		infoLabel[1].text = Manager.GetInst().numberUnit(Manager.GetInst().ui[3]) 
			+ " XP [sub](" + (infoBar[0].value*100).ToString("#0") + "%)[-]";//1=xp
		
		infoLabel[2].text = Manager.GetInst().numberUnit(Manager.GetInst().ui[4]);//2=현재(ui[4])
		infoLabel[3].text = Manager.GetInst().numberUnit(Manager.GetInst().ui[5]);//3=투자(ui[5])
		infoLabel[6].text = Manager.GetInst().numberUnit(Manager.GetInst().ui[12]);//6=경험치(ui[12])
		infoLabel[4].text = Manager.GetInst().d(Manager.GetInst().ui[8]) + " 승 " 
			+ Manager.GetInst().d(Manager.GetInst().ui[9]) + " 패" ;//4=(ui[8])pros.승(ui[9])pros.패
		infoLabel[5].text = Manager.GetInst().d(Manager.GetInst().ui[10]) + " 승 "
			+ Manager.GetInst().d(Manager.GetInst().ui[11]) + " 패" ;//5=(ui[10])defen.승(ui[11])defen.패
		
		string lvIcon = Manager.GetInst().lv_func(Manager.GetInst().ui[3]).ToString();//lv
		// The merit icon replaces the level icon only at max level and only when mer is non-empty.
		if(Manager.GetInst().maxLvCheck(Manager.GetInst().ui[3]) && Manager.GetInst().mer.Length > 0)//if value over max, use merit's leveldata
			lvIcon = Manager.GetInst().lvicon_func(Manager.GetInst().mer);
		infoSprite[0].spriteName = lvIcon;
		
		infoSprite[2].GetComponent<nameLabel>().lc = Manager.GetInst().d(Manager.GetInst().ui[6]);//namePlate
		
		infoSprite[4].spriteName = Manager.GetInst().guild_emblem;//guild_emblem
	}
	
	/// <summary>
	/// Keys "1" to "4" start the XP, currency, label and record updates; any other value does
	/// nothing.
	/// </summary>
	public void updateBtn(string value){
		if(value.Equals("1")){
			StartCoroutine(Manager.GetInst().update_xp());
		}
		else if(value.Equals("2")){
			StartCoroutine(Manager.GetInst().update_currency());
		}
		else if(value.Equals("3")){
			StartCoroutine(Manager.GetInst().update_label());
		}
		else if(value.Equals("4")){
			StartCoroutine(Manager.GetInst().update_record());
		}
	}
	
	//check receive post
	public IEnumerator pn(){
		// Posts ui[0] and ui[1]; an ok reply turns on Post's obj[3], other error-free replies
		// change nothing, and a network error restarts the check at once.
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		WWW webSite = new WWW(U.R().L[59], sendData);
		yield return webSite;	
		if(webSite.error == null){
			if(webSite.text.Trim().ToString().Length > 1){
				if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
					Post.GetInst().obj[3].active=true;
				}
			}
		}else{
			StartCoroutine(pn());
		}
	}
}
