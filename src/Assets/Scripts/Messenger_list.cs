/*
 * Friend row whose two handlers copy this row's name, sprite[0]'s nameLabel lc and sprite[1]'s
 * sprite name into the Messenger singleton's remove or chat widgets, then open that panel.
 */
using UnityEngine;

public class Messenger_list : MonoBehaviour {
	
	public UILabel[] label;
	public UISprite[] sprite;
	public TweenColor tc;

	/// <summary>
	/// Needs label[0], and sprite[0] and removeSprite[0] each carrying a nameLabel component.
	/// </summary>
	public void friend_remove(){
		Messenger.GetInst().removeLabel[0].text = label[0].text;
		Messenger.GetInst().removeSprite[0].GetComponent<nameLabel>().lc = sprite[0].GetComponent<nameLabel>().lc;
		Messenger.GetInst().removeSprite[1].spriteName = sprite[1].spriteName;
		Messenger.GetInst().removeOpen();
	}
	
	public void friend_chat(){
		Messenger.GetInst().chatLabel[0].text = label[0].text;
		Messenger.GetInst().chatSprite[0].GetComponent<nameLabel>().lc = sprite[0].GetComponent<nameLabel>().lc;
		Messenger.GetInst().chatSprite[1].spriteName = sprite[1].spriteName;
		Messenger.GetInst().chatOpen();
	}
}
