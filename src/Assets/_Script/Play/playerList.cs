/*
 * Spawns this client's networked player object and writes its profile into room properties keyed
 * by the object's viewID. It then runs three 0.2-second polling loops that repaint the list_7 rows
 * according to the room's roomState. In the wait state it lists who is in the room. In the play
 * and end states it shows each seat's alive, disconnected or dead status and the seat's name. DJSW
 * holds one flag per seat and is set once the room reaches the end state.
 */
using UnityEngine;
using System.Collections;

public class playerList : MonoBehaviour {

	public playerList_list[] list_7;
	public playerList_list[] list_11;
	public PhotonView p;
	public Transform playerTemp;
	public bool[] DJSW;

	static playerList inst = null;
	public static playerList GetInst(){
		return inst;
	}
	void Awake(){
		inst = this;
	}
		
	void Start () {
		PhotonNetwork.automaticallySyncScene = false;
		GameObject player = PhotonNetwork.Instantiate(playerTemp.name, Vector3.zero, Quaternion.identity, 0);
		p = player.GetComponent<PhotonView>();
		miSet();
		// Sized by roomMax because playerSync_play indexes it by seat, 0 to roomMax-1.
		DJSW = new bool[(int)PhotonNetwork.room.customProperties["roomMax"]];
		StartCoroutine(playerSyncLoop_wait());
		StartCoroutine(playerSyncLoop_play());
		StartCoroutine(playerSyncLoop_end());
	}

	public void miSet(){
		// Keys are the viewID followed by a suffix, e.g. viewID 1001 gives "1001xp". rcTemp[0]
		// keeps the viewID text so playerSync_play can read rcTemp[0]+"P".
		Manager.GetInst().setInfo(p.viewID + Manager.GetInst().variables[0],Manager.GetInst().d(Manager.GetInst().ui[6]));
		// ui[7], after d, must hold three numbers split by "/". They are rejoined with unit[0],
		// and playerSync_wait splits on unit[0] again to build the name colour; e.g. "1/0.5/0"
		// becomes the colour (1, 0.5, 0).
		string[] s = System.Text.RegularExpressions.Regex.Split(Manager.GetInst().d(Manager.GetInst().ui[7]),"/");
		Manager.GetInst().setInfo(p.viewID + Manager.GetInst().variables[1],System.Convert.ToSingle(s[0])+Manager.GetInst().unit[0]+System.Convert.ToSingle(s[1])+Manager.GetInst().unit[0]+System.Convert.ToSingle(s[2]));
		Manager.GetInst().setInfo(p.viewID + "xp",Manager.GetInst().ui[3]);
		Manager.GetInst().setInfo(p.viewID + "trial",Manager.GetInst().ui2[0]);
		Manager.GetInst().setInfo(p.viewID + "emblem",Manager.GetInst().guild_emblem);
		Manager.GetInst().setInfo(p.viewID + "xp_rank",Manager.GetInst().mer);
		Manager_play.GetInst().rcTemp[0] = p.viewID.ToString();
	}

	/// <summary>
	/// Each loop runs its body if the room is in the matching state, waits 0.2 s and then starts a
	/// fresh copy of itself, so it polls for as long as this object lives; the null check skips
	/// work outside a room.
	/// </summary>
	IEnumerator playerSyncLoop_wait(){
		if(PhotonNetwork.room!=null && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.Wait){
			playerSync_wait();
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(playerSyncLoop_wait());
	}

	IEnumerator playerSyncLoop_play(){
		if(PhotonNetwork.room!=null && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.Play){
			playerSync_play();
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(playerSyncLoop_play());
	}

	/// <summary>
	/// The end state reuses playerSync_play, whose End branch reveals every seat's sprite.
	/// </summary>
	IEnumerator playerSyncLoop_end(){
		if(PhotonNetwork.room!=null && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.End){
			playerSync_play();
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(playerSyncLoop_end());
	}

	/// <summary>
	/// Rows are filled in order: one per tagged player object, then noneLabel rows up to the player
	/// count, then blank rows. For example, 3 objects, 5 players and 8 rows give rows 0-2 filled,
	/// 3-4 noneLabel and 5-7 empty. In roomMode 2 the filled rows show rankLabel instead of
	/// details.
	/// </summary>
	public void playerSync_wait(){
		GameObject[] player = GameObject.FindGameObjectsWithTag("player");
		PhotonView[] p = new PhotonView[player.GetLength(0)];
		for(int i=0;i<p.GetLength(0);i++){
			p[i] = player[i].GetComponent<PhotonView>();
		}
		PhotonPlayer[] pl = PhotonNetwork.playerList;
		for(int i=0;i<p.GetLength(0);i++){
			if((int)PhotonNetwork.room.customProperties["roomMode"]!=2){
				list_7[i].playerState = 1;
				for(int i2=0;i2<pl.GetLength(0);i2++){
					if(p[i].owner.name.Equals(pl[i2].name)){
						list_7[i].waitLabel[0].text = pl[i2].name;
						// The level icon comes from lv_func of the xp property; when maxLvCheck
						// says xp is at the top level, it is replaced by lvicon_func of xp_rank.
						string temp = Manager.GetInst().lv_func((PhotonNetwork.room.customProperties[p[i].viewID + "xp"]).ToString()).ToString();
						if(Manager.GetInst().maxLvCheck(PhotonNetwork.room.customProperties[p[i].viewID + "xp"].ToString())){
							temp = Manager.GetInst().lvicon_func(PhotonNetwork.room.customProperties[p[i].viewID + "xp_rank"].ToString());
						}
							
						list_7[i].waitSprite[0].spriteName = temp;
						list_7[i].waitSprite[1].GetComponent<nameLabel>().lc = Manager.GetInst().getInfo(p[i].viewID + Manager.GetInst().variables[0]).ToString();
						if(System.Convert.ToInt32(Manager.GetInst().d(PhotonNetwork.room.customProperties[p[i].viewID + "trial"].ToString()))>30){
							list_7[i].waitSprite[3].gameObject.active = true;
						}else{
							list_7[i].waitSprite[3].gameObject.active = false;
						}
						list_7[i].waitSprite[4].spriteName = PhotonNetwork.room.customProperties[p[i].viewID + "emblem"].ToString();
						// An emblem of "0" or empty is dimmed to 0.2 rather than hidden.
						if(list_7[i].waitSprite[4].spriteName.Equals("0") || list_7[i].waitSprite[4].spriteName.Equals(string.Empty)){
							list_7[i].waitSprite[4].alpha = 0.2f;
						}else{
							list_7[i].waitSprite[4].alpha = 1;
						}
						string[] s = System.Text.RegularExpressions.Regex.Split(Manager.GetInst().getInfo(p[i].viewID + Manager.GetInst().variables[1]).ToString(),Manager.GetInst().unit[0]);
						list_7[i].waitLabel[0].color = new Color(System.Convert.ToSingle(s[0]),System.Convert.ToSingle(s[1]),System.Convert.ToSingle(s[2]));
					}
				}
			}else{
				list_7[i].playerState = 0;
				list_7[i].noneLabel.active = false;
				list_7[i].rankLabel.active = true;
			}
			list_7[i].playerStateSync();
		}
		for(int i=p.GetLength(0);i<pl.GetLength(0);i++){
			list_7[i].playerState = 0;
			list_7[i].noneLabel.active = true;
			list_7[i].rankLabel.active = false;
			list_7[i].playerStateSync();
		}
		for(int i=pl.GetLength(0);i<list_7.GetLength(0);i++){
			list_7[i].playerState = 0;
			list_7[i].noneLabel.active = false;
			list_7[i].rankLabel.active = false;
			list_7[i].playerStateSync();
		}
	}
	/// <summary>
	/// Seats are numbered from 1 in the room properties, and row i is seat i+1. The seat value is a
	/// member id whose "HP" property decides alive or dead. A live seat is black if its "dc" flag
	/// is set, green if it is this client's own seat (myID-1 == i) and white otherwise; a dead seat
	/// is red.
	/// </summary>
	public void playerSync_play(){
		for(int i=0;i<(int)PhotonNetwork.room.customProperties["roomMax"];i++){
			list_7[i].playerState = 2;
			int myID=(int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0]+"P"];
			string index = (i+1).ToString();
			int memberID=(int)PhotonNetwork.room.customProperties[index];
			int memberHP=(int)PhotonNetwork.room.customProperties[memberID+"HP"];
			if(memberHP>0){
				if(!(bool)PhotonNetwork.room.customProperties[index+"dc"]){
					if(myID-1 == i){
						list_7[i].playSprite[1].color = Color.green;
					}else{
						list_7[i].playSprite[1].color = Color.white;
					}
				}else{
					list_7[i].playSprite[1].color = Color.black;
				}
			}else{
				bool fk=false;
				// Scans the properties "0FK" to the maxDay-1 "FK" entry for this seat number; a
				// match shows playSprite[4]. The sound plays only when that sprite first turns on
				// during Play.
				for(int i2=0;i2<Manager_play.GetInst().maxDay;i2++){
					if((int)PhotonNetwork.room.customProperties[i2+"FK"] == i+1){
						fk=true;
					}
				}
				if(fk && !list_7[i].playSprite[4].active){
					list_7[i].playSprite[4].active=true;
					if((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play){
						Manager.GetInst().soundEffectExcute(5,1);
					}
				}
				list_7[i].playSprite[1].color = Color.red;
			}
			if(DJSW[i]){
				list_7[i].playSprite[3].active = true;
			}else{
				list_7[i].playSprite[3].active = false;
			}
			list_7[i].playSprite[5].GetComponent<nameLabel>().lc = PhotonNetwork.room.customProperties[index+"LB"].ToString();
			list_7[i].playLabel[1].text = PhotonNetwork.room.customProperties[index+"NM"].ToString();
			if(PhotonNetwork.room!=null && (int)PhotonNetwork.room.customProperties["roomState"]==roomState.End){
				//sprite img change
				list_7[i].playSprite[0].spriteName = PhotonNetwork.room.customProperties[(i+1).ToString()].ToString();
				DJSW[i] = true;
				list_7[i].playObj[0].active = false;
				list_7[i].playObj[1].active = true;
			
			}
			list_7[i].playerStateSync();
		}
		// Each chat line's label starts with a seat number before the character "번"; "4번..." maps
		// to row 3, whose job sprite is copied onto the chat line.
		for(int i=0;i<Chat_wait.GetInst().play_chat_object.Count;i++){
			string[] s = System.Text.RegularExpressions.Regex.Split(Chat_wait.GetInst().play_chat_object[i].chatLabel[0].text,"번");
			int index = System.Convert.ToInt32(s[0])-1;
			Chat_wait.GetInst().play_chat_object[i].jobSprite.spriteName = list_7[index].playSprite[0].spriteName;
		}
	}
}
