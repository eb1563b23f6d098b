/*
 * A room-list entry that checks the player's level, copies its stored room fields into the shared
 * room-info panel, and then opens that panel.
 */
using UnityEngine;
using System.Collections;

public class roomList_list : MonoBehaviour {
	public UILabel[] infoLabel=new UILabel[4];
	public string secret=string.Empty;
	public string[] strTemp;
	public bool entersw;
	public int roomCount;

	public void enterRoom()
	{
		// Rooms of 11 refuse players whose level, computed from ui[3], is 15 or lower, so level 15
		// itself is still refused.
		if (roomCount == 11 && Manager.GetInst().lv_func(Manager.GetInst().ui[3]) <= 15)
		{
			Manager.GetInst().Message("'11인'방은 15레벨 부터 입장 가능합니다.");
			return;
		}
		roomInfo.GetInst ().label [0].text = strTemp [0];
		roomInfo.GetInst ().label [1].text = strTemp [1];
		roomInfo.GetInst ().label [2].text = strTemp [2];
		roomInfo.GetInst ().label [3].text = strTemp [3]+"인";
		roomInfo.GetInst ().label [4].text = strTemp [4];
		roomInfo.GetInst ().label [5].text = "Lv."+strTemp [5]+" ▲";

		roomInfo.GetInst ().secret = secret;
		// Convert.ToInt32 throws on a non-numeric strTemp[5], after the labels have already been
		// changed.
		roomInfo.GetInst ().limit = System.Convert.ToInt32(strTemp [5]);

		// The second panel object is shown only when this room has a non-empty secret.
		if (secret.Length == 0)
			roomInfo.GetInst ().obj [1].active = false;
		else
			roomInfo.GetInst ().obj [1].active = true;
			
		roomInfo.GetInst().obj[0].active=true;
	}

	IEnumerator enterReset(){
		yield return new WaitForSeconds (3);
		entersw = false;
	}
}
