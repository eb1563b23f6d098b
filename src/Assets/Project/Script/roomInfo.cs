/*
 * Handles entering a Photon room from a room panel: enter works out the player's level with
 * Manager's lv_func on ui[3] and requires it to be at least limit. When secret is non-empty, it
 * also requires the text of obj[1]'s UIInput to equal secret. It then joins the room named in
 * label[0] and hides obj[0].
 */
using UnityEngine;

public class roomInfo : MonoBehaviour {
	public UILabel[] label;//0=roomname, 1=public{people,limit,X,ban}
	public GameObject[] obj;//0=base, 1=lockBase
	public string secret;
	public int limit;
	
	private static roomInfo inst = null;
    public static roomInfo GetInst(){
        return inst;
    }
    void Awake(){ 
        inst = this;
    }
	
	public void close(){
		obj[0].active = false;
	}
	
	public void enter(){
		int lv = Manager.GetInst().lv_func(Manager.GetInst().ui[3]);
		if(secret.Length == 0){//public
			if(limit <= lv){
				PhotonNetwork.JoinRoom(label[0].text);
				Manager.GetInst().Message("방 입장 중입니다.");
				GetInst().obj[0].active = false;
			}else{
				Manager.GetInst().Message("입장 가능한 레벨이 부족합니다..");
			}
		}else{
			if(obj[1].transform.GetComponent<UIInput>().value.Equals(secret)){
				if(limit <= lv){
					PhotonNetwork.JoinRoom(label[0].text);
					Manager.GetInst().Message("방 입장 중입니다.");
					GetInst().obj[0].active = false;
				}else{
					Manager.GetInst().Message("입장 가능한 레벨이 부족합니다..");
				}
			}else{
				Manager.GetInst().Message("비밀번호가 일치하지 않습니다.");
			}
		}
	}
}
