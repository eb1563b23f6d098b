/*
 * Drives one numbered slot in the player list. The object's name is the player number, and
 * playerState picks the state panel to show. The other methods handle job selection, effects,
 * sounds and messaging for the slot.
 */
using UnityEngine;

public class playerList_list : MonoBehaviour {

	public GameObject[] playerStateObj;
	public int playerState;
	public GameObject noneLabel;
	public GameObject rankLabel;
	public UISprite[] waitSprite;
	public UILabel[] waitLabel;
	public UISprite[] playSprite;
	public UILabel[] playLabel;
	public GameObject[] playObj;

	void Start(){
		playLabel[0].text = transform.name + "번 플레이어";
	}

	public void playerStateSync(){
		// Activates only the panel at index playerState; a value outside the array hides them all.
		for(int i=0;i<playerStateObj.GetLength(0);i++){
			if(i==playerState){
				playerStateObj[i].active = true;
			}else{
				playerStateObj[i].active = false;
			}
		}
		// The outline grey is 1 minus the brightest text channel, so text colour (0.2, 0.8, 0.5)
		// gives 0.2, a dark outline for light text.
		float f = waitLabel[0].color.r;
		if(f<waitLabel[0].color.g){
			f = waitLabel[0].color.g;
		}
		if(f<waitLabel[0].color.b){
			f = waitLabel[0].color.b;
		}
		f=1-f;
		waitLabel[0].effectColor = new Color(f,f,f);
		f = playLabel[1].color.r;
		if(f<playLabel[1].color.g){
			f = playLabel[1].color.g;
		}
		if(f<playLabel[1].color.b){
			f = playLabel[1].color.b;
		}
		f=1-f;
		playLabel[1].effectColor = new Color(f,f,f);
	}

	public void openJobSelect(GameObject obj){
		// The object name, counted from 1, indexes DJSW; a non-numeric name makes Convert throw.
		if(playerList.GetInst().DJSW[System.Convert.ToInt32(transform.name)-1]){
			Chat_wait.GetInst().system_sync("확정된 직업 입니다.");
			return;
		}
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("play_Job_select");
		for(int i=0;i<gameObjects.GetLength(0);i++){
			gameObjects[i].active=false;
		}
		obj.active = true;
	}
	public void HAEffect(){
		playSprite[6].gameObject.active=true;
	}
	public void DJSoundEffect(){
		Manager.GetInst().soundEffectExcute(3,0.15f);
	}
	public void deathSoundEffect(){
		Invoke ("delayDeathSoundEffect",0.6f);
	}
	void delayDeathSoundEffect(){
		Manager.GetInst().soundEffectExcute(0,0.7f);
	}

	public void pmOpen(){
		// Skips opening a window to the local player.
		if(playLabel[1].text.Equals(PhotonNetwork.playerName)){
			return;
		}
		EM.GetInst ().mOpen (playLabel[1].text,playSprite[0].spriteName);
	}
}
