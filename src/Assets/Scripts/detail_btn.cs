/*
 * Opens the player detail popup for the name shown in the sibling nameLabel/name label.
 */
using UnityEngine;

public class detail_btn : MonoBehaviour {

	public void click () {
		string temp = transform.parent.transform.FindChild("nameLabel").FindChild("name").GetComponent<UILabel>().text;
		if(!Player_detail.GetInst().dsw){	Player_detail.GetInst().playerView(temp);	}
	}
}
