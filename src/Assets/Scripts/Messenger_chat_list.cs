/*
 * Holds label and sprite references for one chat row; no behaviour.
 */
using UnityEngine;

public class Messenger_chat_list : MonoBehaviour {
	
	public UILabel[] label;
	public UISprite[] sprite;
}
