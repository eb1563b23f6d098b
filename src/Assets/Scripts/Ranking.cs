/*
 * Shows a paged leaderboard and a name search in one list of reused rows. Start clones rObj once
 * per listObj slot under grid, and rr and se later fill and activate those rows. receive_rr,
 * pageUp, pageDown and tab_swap hide the rows, show loadingObj and start rr, with rsw stopping a
 * second rr until one gets an error-free reply; searchExcute does the same with se and ssw. Both
 * coroutines post a form and expect a reply starting with "ok". They split the rest into records
 * with Manager's unit separators, then reset the slider, hide loadingObj, clear their flag and
 * reposition the grid.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Ranking : MonoBehaviour {
	
	public GameObject rankObj;
	public GameObject[] listObj;
	public GameObject loadingObj;
	/// <summary>
	/// Set when an rr request starts and cleared only when rr gets an error-free reply; while it is
	/// set, receive_rr, pageUp and pageDown return without starting another request.
	/// </summary>
	public bool rsw = false;
	public GameObject[] pageBtn;
	public UILabel pageInfo;
	/// <summary>
	/// Zero-based page, 30 ranks per page; page itself is not clamped, so its 0 to 9 range depends
	/// on pageBtnManager hiding the buttons at the ends.
	/// </summary>
	public int page = 0;
	public UISlider pageSlider;
	public GameObject[] tabObj;
	public int tab = 0;
	public GameObject rObj;
	public UIGrid grid;
	public GameObject searchObj;
	public UIInput searchInput;
	public bool ssw = false;
	
	/// <summary>
	/// The length given to listObj in the inspector fixes how many rows exist; rr and se write
	/// record i into listObj[i], so a reply must carry no more records than there are rows.
	/// </summary>
	void Start(){
		for(int i = 0; i < listObj.GetLength(0); i++){
			GameObject clone = Instantiate(rObj, Vector3.zero, Quaternion.identity) as GameObject;
			clone.transform.parent = grid.transform;
			clone.transform.localScale = new Vector3(1f, 1f, 1f);
			clone.transform.localPosition = Vector3.zero;
			listObj[i] = clone;
		}
	}
	
	/// <summary>
	/// If rsw is already set, receive_rr returns without a new request, though the buttons and
	/// label below are still updated for page 0.
	/// </summary>
	public void rankOpen(){//reload
		page = 0;
		receive_rr();//initial receive
		pageBtnManager();//page button manager;
		rankObj.active = true;
	}
	
	public void rankClose(){
		rankObj.active = false;
	}
	
	public void pageUp(){
		if(rsw)//if rsw is true, return protocol!
			return;
		rsw = true;
		for(int i = 0; i < listObj.GetLength(0); i++)
			listObj[i].active=false;
		loadingObj.active = true;
		page++;
		pageBtnManager();
		StartCoroutine(rr(page, tab));
	}
	
	public void pageDown(){
		if(rsw)//if rsw is true, return protocol!
			return;
		rsw = true;
		for(int i = 0; i < listObj.GetLength(0); i++)
			listObj[i].active=false;
		loadingObj.active = true;
		page--;
		pageBtnManager();
		StartCoroutine(rr(page, tab));
	}
	
	public void pageBtnManager(){
		//page button active!
		if(page <= 0){
			pageBtn[0].active = false;
			pageBtn[1].active = true;
		}
		else if(page >= 9){
			pageBtn[0].active = true;
			pageBtn[1].active = false;
		}
		else{
			pageBtn[0].active = true;
			pageBtn[1].active = true;
		}
		
		// pageBtn[0] is hidden at page 0 or below and pageBtn[1] at 9 or above; the label shows
		// the page's rank span, so page 2 gives 61위 - 90위.
		pageInfo.text = (page * 30 + 1) + "위 - " + (page * 30 + 30) + "위";
		
		//tab active
		for(int i = 0; i < tabObj.GetLength(0); i++){
			if(i==tab)
				tabObj[i].transform.GetComponent<UISprite>().alpha = 1f;
			else
				tabObj[i].transform.GetComponent<UISprite>().alpha = 0.5f;
		}
	}
	
	public void receive_rr(){//receive recordlist
		if(rsw) return;
		rsw = true;
		for(int i = 0; i < listObj.GetLength(0); i++)
			listObj[i].active = false;
		loadingObj.active = true;
		StartCoroutine(rr(page, tab));
	}
	
	/// <summary>
	/// value must be an integer string or Convert.ToInt32 throws; pageBtnManager runs before
	/// receive_rr, so the tab highlight changes even when a request is in flight and receive_rr
	/// returns early.
	/// </summary>
	public void tab_swap(string value){//swap tab (value is page type)
		tab = Convert.ToInt32(value);
		page = 0;
		pageBtnManager();
		receive_rr();
	}
	
	/// <summary>
	/// Posts page as i1 and type as i2 to U.R().L[11]. Record fields split by unit[1] are: 0 level
	/// value, 1 name, 2 name plate, 3 colour, 4 shown value, 5 emblem, 6 value for the max-level
	/// icon; guild rows read field 0 as their emblem instead.
	/// </summary>
	public IEnumerator rr(int value, int type){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", value.ToString());
		sendData.AddField("i2", type.ToString());
		WWW webSite = new WWW(U.R().L[11], sendData);
		yield return webSite;	
		if(webSite.error == null){
			// A reply under two characters or not starting with ok fills no rows; they stay
			// hidden, but the loading state still ends below.
			if(webSite.text.Trim().ToString().Length > 1){
				if(webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
					string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
					// The last split element is skipped, so the reply is expected to end with a
					// unit[2] separator: three records plus the trailing separator give four
					// elements and three rows.
					for(int i = 0; i < temp.GetLength(0) - 1; i++){
						string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
						
						Ranking_list rl = listObj[i].GetComponent<Ranking_list>();
						// Absolute rank: page 1 with record index 4 gives 35 위.
						rl.rankLabel[0].text = (value * 30 + (i + 1)) + " 위.";
						rl.rankLabel[1].text = Manager.GetInst().d(temp2[1]);
						// Non-guild rows show the level icon, name plate and emblem, and a "0" or
						// empty emblem is drawn faint at 0.2 alpha; the guild branch hides the
						// level icon and plate.
						if(type!=4){
							string lvIcon = Manager.GetInst().lv_func(temp2[0]).ToString();
							if(Manager.GetInst().maxLvCheck(temp2[0]))//if value over max, use merit's leveldata
								lvIcon = Manager.GetInst().lvicon_func(temp2[6]);
							rl.rankSprite[0].spriteName = lvIcon;
							rl.rankSprite[1].enabled = true;//name plate
							rl.rankSprite[0].gameObject.active = true;
							rl.rankSprite[3].gameObject.active = false;
							rl.rankSprite[4].spriteName = Manager.GetInst().d(temp2[5]);
							if(rl.rankSprite[4].spriteName.Equals("0") || rl.rankSprite[4].spriteName.Equals(string.Empty))
								rl.rankSprite[4].alpha = 0.2f;
							else
								rl.rankSprite[4].alpha = 1f;
							
							rl.guild_obj[0].active = false;
							rl.guild_obj[1].active = true;
							rl.guild_obj[2].active = true;
							rl.guild_obj[3].active = false;
							
							rl.rankSprite[1].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp2[2]);
						}
						else{
							rl.rankSprite[3].spriteName = Manager.GetInst().d(temp2[0]);
							if(rl.rankSprite[3].spriteName.Equals("0") || rl.rankSprite[3].spriteName.Equals(string.Empty))
								rl.rankSprite[3].alpha = 0.2f;
							else
								rl.rankSprite[3].alpha = 1f;
							
							rl.rankSprite[4].alpha = 0f;
							rl.rankSprite[0].gameObject.active = false;
							rl.guild_obj[0].active = true;
							rl.guild_obj[1].active = false;
							rl.guild_obj[2].active = false;
							rl.guild_obj[3].active = true;
							rl.rankSprite[1].enabled = false;//name plate
						}
						
						if(type!=4){//if tab is not guild type
							// Field 3 after d must be three slash-separated numbers such as
							// 0.2/0.8/0.4, or Convert.ToSingle throws.
							string[] colorTemp = Regex.Split(Manager.GetInst().d(temp2[3]), "/"); 
							rl.rankLabel[1].color = new Color(Convert.ToSingle(colorTemp[0]),Convert.ToSingle(colorTemp[1]),Convert.ToSingle(colorTemp[2]));
							//color effect check
							float cTemp = rl.rankLabel[1].color.r;
							if(cTemp < rl.rankLabel[1].color.g){cTemp = rl.rankLabel[1].color.g;}
							if(cTemp < rl.rankLabel[1].color.b){cTemp = rl.rankLabel[1].color.b;}
							cTemp = 1f - cTemp;
							rl.rankLabel[1].effectColor = new Color(cTemp, cTemp, cTemp);
							
							// Medal colours go by absolute rank, so only ranks 1 to 3 on page 0
							// get the gold, silver or bronze backgrounds.
							if(((value * 30) + (i + 1)) == 1)//gold
								rl.rankSprite[2].color = Color.yellow;
							else if(((value * 30) + (i + 1)) == 2)//silver
								rl.rankSprite[2].color = new Color(0.35f, 0.35f, 0.35f, 1f);
							else if(((value * 30) + (i + 1)) == 3)//bronze
								rl.rankSprite[2].color = new Color(1f, 0.643f, 0f, 1f);
							else//normal
								rl.rankSprite[2].color = new Color(0.847f, 0.757f, 0.596f, 1f);//(216f/255f)(193f/255f)(152f/255f)
						}
						else{//if tab is guild type
							string[] colorTemp = Regex.Split("1/1/1", "/"); 
							rl.rankLabel[1].color = new Color(Convert.ToSingle(colorTemp[0]),Convert.ToSingle(colorTemp[1]),Convert.ToSingle(colorTemp[2]));
							//color effect check
							float cTemp = rl.rankLabel[1].color.r;
							if(cTemp < rl.rankLabel[1].color.g){cTemp = rl.rankLabel[1].color.g;}
							if(cTemp < rl.rankLabel[1].color.b){cTemp = rl.rankLabel[1].color.b;}
							cTemp = 1f - cTemp;
							rl.rankLabel[1].effectColor = new Color(cTemp, cTemp, cTemp);
							
							if(((value * 30) + (i + 1)) == 1)//gold
								rl.rankSprite[2].color = Color.yellow;
							else if(((value * 30) + (i + 1)) == 2)//silver
								rl.rankSprite[2].color = new Color(0.35f, 0.35f, 0.35f, 1f);
							else if(((value * 30) + (i + 1)) == 3)//bronze
								rl.rankSprite[2].color = new Color(1f, 0.643f, 0f, 1f);
							else//normal
								rl.rankSprite[2].color = new Color(0.847f, 0.757f, 0.596f, 1f);//(216f/255f)(193f/255f)(152f/255f)
						}
						rl.gameObject.active = true;
						// Every rankObj label gets field 4 through numberUnit, but only the entry
						// whose index equals type stays active.
						for(int j = 0; j < rl.rankObj.GetLength(0); j++){
							rl.rankObj[j].GetComponent<UILabel>().text = Manager.GetInst().numberUnit(temp2[4]);//value
							if(j == type)
								rl.rankObj[j].active = true;
							else
								rl.rankObj[j].active = false;
						}
					}
				}
			}
			
			//pageSlider
			pageSlider.value = 0;

			// Only an error-free reply gets here: loadingObj hides, rsw clears so the next request
			// can start, and the grid lays out the rows just activated.
			loadingObj.active = false;
			rsw=false;
			grid.Reposition();
		}
		else{
			// On a network error rr starts again at once with the same page and type; rsw and the
			// loading display stay on until a request succeeds.
			StartCoroutine(rr(value, type));
		}
	}
	
	public void openSearch(){
		searchInput.value = string.Empty;
		searchObj.active = true;
	}
	
	public void closeSearch(){
		searchInput.value = string.Empty;
		searchObj.active = false;
	}
	
	/// <summary>
	/// se receives the input text as its argument before closeSearch clears the field, so clearing
	/// it does not change the query.
	/// </summary>
	public void searchExcute(){
		if(ssw) return;
		ssw = true;
		StartCoroutine(se(searchInput.value));
		//loading animation
		for(int i = 0; i < listObj.GetLength(0); i++)
			listObj[i].active = false;
		loadingObj.active = true;
		closeSearch();
	}
	
	/// <summary>
	/// Posts the query as i1 to U.R().L[61]. After "ok" the reply ends with two extra elements that
	/// the loop stops before: the second-to-last is the emblem name shown on every row, and the
	/// last goes through e and lvicon_func for max-level icons.
	/// </summary>
	public IEnumerator se(string value){
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", value);
		WWW webSite = new WWW(U.R().L[61], sendData);
		yield return webSite;	
		if(webSite.error == null){
			if(webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0,2).Equals("ok")){
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				for(int i = 0; i < temp.GetLength(0) - 2; i++){
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					
					Ranking_list rl = listObj[i].GetComponent<Ranking_list>();
					// Field 5 after d is a zero-based position, so "29" shows as 30 위.
					rl.rankLabel[0].text = Convert.ToInt32(Manager.GetInst().d(temp2[5])) + 1 + " 위.";
					rl.rankLabel[1].text = Manager.GetInst().d(temp2[1]);
					rl.rankSprite[0].gameObject.active = true;
					rl.rankSprite[3].gameObject.active = false;
					rl.rankSprite[1].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp2[2]);
					
					rl.rankSprite[4].spriteName = temp[temp.GetLength(0) - 2];
					if(rl.rankSprite[4].spriteName.Equals("0") || rl.rankSprite[4].spriteName.Equals(string.Empty))
						rl.rankSprite[4].alpha = 0.2f;
					else
						rl.rankSprite[4].alpha = 1f;
					
					string lvIcon = Manager.GetInst().lv_func(temp2[0]).ToString();
					if(Manager.GetInst().maxLvCheck(temp2[0]))//if value over max, use merit's leveldata
						lvIcon = Manager.GetInst().lvicon_func(Manager.GetInst().e(temp[temp.GetLength(0) - 1]));
					rl.rankSprite[0].spriteName = lvIcon;
					
					string[] colorTemp = Regex.Split(Manager.GetInst().d(temp2[3]), "/"); 
					rl.rankLabel[1].color = new Color(Convert.ToSingle(colorTemp[0]),Convert.ToSingle(colorTemp[1]),Convert.ToSingle(colorTemp[2]));
					//color effect check
					float cTemp = rl.rankLabel[1].color.r;
					if(cTemp < rl.rankLabel[1].color.g){cTemp = rl.rankLabel[1].color.g;}
					if(cTemp < rl.rankLabel[1].color.b){cTemp = rl.rankLabel[1].color.b;}
					cTemp = 1f - cTemp;
					rl.rankLabel[1].effectColor = new Color(cTemp, cTemp, cTemp);
					
					rl.rankSprite[2].color = new Color(0.847f, 0.757f, 0.596f, 1f);//(216f/255f)(193f/255f)(152f/255f)
					
					rl.gameObject.active = true;
					for(int j = 0; j < rl.rankObj.GetLength(0); j++){
						rl.rankObj[j].GetComponent<UILabel>().text = Manager.GetInst().numberUnit(temp2[4]);//value
						// Here the visible value label is picked by row position i, not by tab:
						// row 0 shows rankObj[0], row 1 shows rankObj[1], and rows at or past the
						// rankObj count show none.
						if(j == i)
							rl.rankObj[j].active = true;
						else
							rl.rankObj[j].active = false;
					}
				}
			}
			else{
				// An error-free reply without ok shows a no-results message and leaves the rows
				// hidden.
				Manager.GetInst().Message("검색된 내용이 없습니다.");
			}
			//pageSlider
			pageSlider.value = 0;
			
			loadingObj.active = false;
			ssw = false;
			grid.Reposition();
			
		}
		else{
			StartCoroutine(se(value));
		}
	}
}
