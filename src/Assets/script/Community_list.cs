/*
 * Opens the player detail view for the name in the first label, when that label is not empty.
 */
using UnityEngine;

public class Community_list : MonoBehaviour {
	public UILabel[] label;
	public UISprite[] sprite;

	public void detail()
	{
		if(label[0].text.Length > 0)
		{
			Player_detail.GetInst().playerView(label[0].text);
		}
	}
}
