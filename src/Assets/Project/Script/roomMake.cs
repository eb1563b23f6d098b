/*
 * Builds Photon room creation requests for normal and rank rooms. Awake stores a static instance
 * so roomList can call rankMakeBtn. Start restores the last seat count from PlayerPrefs and shows
 * one of two limit controls depending on lv_func. roomMakeOpen, countSet and modeSet keep
 * countState, mode and the highlighting in step. roomMakeBtn turns them and the text inputs into a
 * custom-property Hashtable and passes every key as a lobby-listed property, so roomList can read
 * them from the room list. entersw and enterReset block repeat creation for three seconds.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.Collections.Generic;

public class roomMake : MonoBehaviour {
	public UIInput titleInput;
	public string[] randomTitle;
	public UISprite[] countSprite;
	public UIInput secretInput;
	public UIInput limitInput; 
	public GameObject[] limitObj;
	
	public bool entersw;
	
	
	/// <summary>
	/// Seat count for the next room: 7, 11 or plazaMax, saved under the PlayerPrefs key
	/// "countState".
	/// </summary>
	public int countState=7;
	
	/// <summary>
	/// Indexes modeSprite and Manager's modeInfo, and is sent as roomMode.
	/// </summary>
	public int mode;
	public GameObject modeObj;
	public UISprite[] modeSprite;
	public UILabel modeLabel;
	
	/// <summary>
	/// The seat count for the third option; Start copies it into every plazaBtn's name.
	/// </summary>
	public int plazaMax=12;
	public GameObject[] plazaBtn;
	
	/// <summary>
	/// Set in Awake, so GetInst returns null until a roomMake has woken, and the latest one after
	/// that.
	/// </summary>
	private static roomMake inst = null;	
	public static roomMake GetInst()
	{
		return inst;
	}
	
	void Awake()
	{
		inst = this;
	}
	
	void Start () {
		// Defaults to 7 when nothing is saved.
		countState=PlayerPrefs.GetInt("countState",7);
		if (countState == plazaMax) {
		}
		for (int i=0;i<plazaBtn.GetLength(0);i++)
		{
			plazaBtn[i].name=plazaMax.ToString();
		}

		// lv_func above 40 shows limitObj[0]; otherwise limitObj[1].
		if (Manager.GetInst().lv_func(Manager.GetInst().ui[3]) > 40) {
			limitObj[0].active=true;
			limitObj[1].active=false;
		}
		else {
			limitObj[1].active=true;
			limitObj[0].active=false;
		}
	}
	
	/// <summary>
	/// Shows the panel and fills a random title: a randomTitle entry, "#", and a number from 0 to
	/// 998. Seven seats force mode 0 and plazaMax forces mode 2; eleven keeps mode and shows the
	/// mode picker. modeManager runs before this reset, so its label shows the earlier mode.
	/// </summary>
	public void roomMakeOpen(GameObject obj){
		modeManager ();
		obj.active = true;
		titleInput.value = randomTitle [Random.Range (0, randomTitle.GetLength (0))] + "#" + Random.Range (0, 999);
		if (countState == 7) {
			countSprite[0].alpha=1;
			countSprite[1].alpha=0.5f;			
			countSprite[2].alpha=0.5f;
			modeObj.active=false;
			mode=0;
		}
		else if (countState == 11) {
			countSprite[0].alpha=0.5f;
			countSprite[1].alpha=1;			
			countSprite[2].alpha=0.5f;
			modeObj.active=true;
		}
		else if (countState == plazaMax) {
			countSprite[0].alpha=0.5f;
			countSprite[1].alpha=0.5f;			
			countSprite[2].alpha=1;
			modeObj.active=false;
			mode=2;
		}
		secretInput.value = string.Empty;
		limitInput.value = "0";
	}

	/// <summary>
	/// value must be numeric text and a valid index into modeInfo.
	/// </summary>
	public void modeSet(string value){
		mode = System.Convert.ToInt32 (value);
		modeManager ();
	}

	public void modeManager(){
		for(int i=0;i<modeSprite.GetLength(0);i++)
		{
			if(i==mode)
			{
				modeSprite[i].alpha=1;
			}
			else
			{
				modeSprite[i].alpha=0.5f;
			}
		}
		modeLabel.text=Manager.GetInst ().modeInfo [mode];
	}
	
	/// <summary>
	/// Resets limitInput to "0", the same value roomMakeOpen uses.
	/// </summary>
	public void roomMakeClose(GameObject obj){
		obj.active = false;
		titleInput.value = string.Empty;
		secretInput.value = string.Empty;
		limitInput.value = "0";
	}
	
	/// <summary>
	/// A repeat of the current value is ignored. Otherwise the value is saved and the highlighting
	/// updated. Here plazaMax resets mode to 0. Values other than 7, 11 and plazaMax are saved but
	/// change no highlighting.
	/// </summary>
	public void countSet(string value){
		int get=System.Convert.ToInt32 (value);
		
		if(countState==get)return;
		
		countState=get;		
		PlayerPrefs.SetInt("countState",countState);
		if (countState == 7) {
			countSprite[0].alpha=1;
			countSprite[1].alpha=0.5f;			
			countSprite[2].alpha=0.5f;
			modeObj.active=false;
			mode=0;
		}
		else if (countState == 11) {
			countSprite[0].alpha=0.5f;
			countSprite[1].alpha=1;			
			countSprite[2].alpha=0.5f;
			modeObj.active=true;
		}
		else if (countState == plazaMax) {
			countSprite[0].alpha=0.5f;
			countSprite[1].alpha=0.5f;			
			countSprite[2].alpha=1;
			modeObj.active=false;
			mode=0;
		}
	}
	
	/// <summary>
	/// Returns on an empty title, then hands titleInput to Manager.inputMessage before the
	/// eleven-seat level check. A title equal to a listed room name is dropped without a message,
	/// after entersw is set.
	/// </summary>
	public void roomMakeBtn(){
		if(titleInput.value.Length==0){
			return;
		}
		Manager.GetInst ().inputMessage (titleInput);
		if (countState == 11 && Manager.GetInst().lv_func(Manager.GetInst().ui[3]) <= 15)
		{
			Manager.GetInst().Message("'11인'방은 15레벨 부터 만드실 수 있습니다.");
			return;
		}
		// Set before any Photon call, so repeat presses are ignored until enterReset clears it.
		if(entersw)return;
		entersw=true;
		StartCoroutine (enterReset());

		bool check = true;
		RoomInfo[] rfarray = PhotonNetwork.GetRoomList ();
		for (int i=0;i<rfarray.GetLength(0);i++)
		{
			if(rfarray[i].name.Equals(titleInput.value))check=false;
		}

		if (check == false)
			return;
		
		int rn = Random.Range (0, 99999);
		
		ExitGames.Client.Photon.Hashtable p=new ExitGames.Client.Photon.Hashtable();
		List<string> md= new List<string>();
		
		p.Add("roomState",roomState.Wait);
		md.Add("roomState");
		
		p.Add("roomMaker",PhotonNetwork.playerName);
		md.Add("roomMaker");
		
		p.Add("roomSecret",secretInput.value);
		md.Add("roomSecret");

		int limitTemp;
		// A non-numeric limit becomes "0", and a limit above lv_func drops to lv_func minus 1;
		// lv_func 20 with limit 25 gives "19". It is stored as a string, which roomList reads back
		// with Convert.ToInt32.
		if (!int.TryParse(limitInput.value, out limitTemp)) {
			limitInput.value = "0";
		}
		if (Manager.GetInst().lv_func(Manager.GetInst().ui[3]) < System.Convert.ToInt32(limitInput.value)) {
			limitInput.value=(Manager.GetInst().lv_func(Manager.GetInst().ui[3])-1).ToString();
		}
		
		p.Add("roomLimit",limitInput.value);
		md.Add("roomLimit");
		
		p.Add("roomMax",countState);
		md.Add("roomMax");
		
		p.Add("roomMode",mode);
		md.Add("roomMode");

		// plazaMax rooms get an empty type.
		string type = string.Empty;
		if (countState == 7) {
			type="n_7";
		} else if (countState == 11) {
			type="n_11";
		}
		p.Add("type",type);	
		md.Add("type");
		p.Add("PO",string.Empty);
		md.Add("PO");

		
		p.Add("startBtn",0);
		md.Add("startBtn");
		
		// Plaza rooms skip the per-day keys. For each day below maxDay there are countState Vote
		// keys plus VR, FK, FK_Y, FK_N, Skip_4_5_6 and S7, then a TC_Up and TC_Down pair per seat.
		// maxDay 5 with 7 seats gives 5*13 + 5*14 = 135 keys.
		if (countState != plazaMax) {
			for (int i=0;i<Manager.GetInst().maxDay;i++)
			{
				for (int j=1;j<countState+1;j++) {
					p.Add (i + "Vote" + j, 0);
					md.Add (i + "Vote" + j);
				}
				p.Add(i+"VR",0);
				md.Add(i+"VR");
				p.Add(i+"FK",0);
				md.Add(i+"FK");		
				
				p.Add(i+"FK_Y",0);
				md.Add(i+"FK_Y");
				p.Add(i+"FK_N",0);
				md.Add(i+"FK_N");
				
				p.Add(i+"Skip_4_5_6",0);
				md.Add(i+"Skip_4_5_6");
				p.Add(i+"S7",0);
				md.Add(i+"S7");
			}
			
			for (int i=0;i<Manager.GetInst().maxDay;i++)
			{
				for (int j=1;j<countState+1;j++) {
					p.Add (i + "TC_Up" + j, 0);
					md.Add (i + "TC_Up" + j);
					
					p.Add (i + "TC_Down" + j, 0);
					md.Add (i + "TC_Down" + j);
				}
			}
		}

		// CreateRoom takes the lobby-listed names as a string array.
		string[] mdNames=new string[md.Count];
		for (int i=0;i<md.Count;i++)
		{
			mdNames[i]=md[i];
		}
		
		// The room name is the title itself; the room is visible and open, with countState as its
		// player limit.
		PhotonNetwork.CreateRoom(titleInput.value, true, true,countState, p, mdNames);
		
		Manager.GetInst().Message ("방 만드는 중입니다.");
	}
	
	/// <summary>
	/// Creates an eleven-seat mode 2 room named "rank#" plus a random 0 to 999998. It requires
	/// lv_func above 30 and uses the same entersw lock. Its keys match roomMakeBtn's, with an empty
	/// secret, limit "0" and no per-day S7 key.
	/// </summary>
	public void rankMakeBtn(){
		int countState = 11; // 랭크 방은 11인 //
		
		if(Manager.GetInst().lv_func(Manager.GetInst().ui[3]) <=30)
		{
			Manager.GetInst().Message("랭크 게임은 30레벨 이상부터 하실 수 있습니다.");
			return;
		}
		
		if(entersw)return;
		entersw=true;
		StartCoroutine (enterReset());
		
		int rn = Random.Range (0, 999999);
		
		ExitGames.Client.Photon.Hashtable p=new ExitGames.Client.Photon.Hashtable();
		List<string> md= new List<string>();
		
		p.Add("roomState",roomState.Wait);
		md.Add("roomState");
		
		p.Add("roomMaker",PhotonNetwork.playerName);
		md.Add("roomMaker");
		
		p.Add("roomSecret",string.Empty);
		md.Add("roomSecret");
		p.Add("roomLimit","0");
		md.Add("roomLimit");
		p.Add("roomMax",11);
		md.Add("roomMax");
		p.Add("roomMode",2);
		md.Add("roomMode");
		string type = string.Empty;
		if (countState == 7) {
			type="n_7";
		} else if (countState == 11) {
			type="n_11";
		}
		p.Add("type",type);
		md.Add("type");
		p.Add("PO",string.Empty);
		md.Add("PO");
		
		p.Add("startBtn",0);
		md.Add("startBtn");
		
		for (int i=0;i<Manager.GetInst().maxDay;i++){
			for (int j=1;j<countState+1;j++) {
				p.Add (i + "Vote" + j, 0);
				md.Add (i + "Vote" + j);
			}
			p.Add(i+"VR",0);
			md.Add(i+"VR");
			p.Add(i+"FK",0);
			md.Add(i+"FK");		
			p.Add(i+"FK_Y",0);
			md.Add(i+"FK_Y");
			p.Add(i+"FK_N",0);
			md.Add(i+"FK_N");				
			p.Add(i+"Skip_4_5_6",0);
			md.Add(i+"Skip_4_5_6");
		}		
		for (int i=0;i<Manager.GetInst().maxDay;i++)
		{
			for (int j=1;j<countState+1;j++) {
				p.Add (i + "TC_Up" + j, 0);
				md.Add (i + "TC_Up" + j);
				
				p.Add (i + "TC_Down" + j, 0);
				md.Add (i + "TC_Down" + j);
			}
		}		
		
		string[] mdNames=new string[md.Count];
		for (int i=0;i<md.Count;i++)
		{
			mdNames[i]=md[i];
		}
		

		PhotonNetwork.CreateRoom("rank#"+rn, true, true,11, p, mdNames);
	}
	
	/// <summary>
	/// Clears entersw three seconds after a creation attempt starts.
	/// </summary>
	IEnumerator enterReset(){
		yield return new WaitForSeconds(3);
		entersw=false;
	}
	
}
