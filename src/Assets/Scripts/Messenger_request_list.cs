/*
 * Request row reporting its name to Messenger.request_result, with 1 from request_ok and 2 from
 * request_no.
 */
using UnityEngine;

public class Messenger_request_list : MonoBehaviour {
	
	public UILabel[] label;
	public UISprite[] sprite;
	
	public void request_ok(){ Messenger.GetInst().request_result(label[0].text, 1); }
	
	public void request_no(){ Messenger.GetInst().request_result(label[0].text, 2); }
}
