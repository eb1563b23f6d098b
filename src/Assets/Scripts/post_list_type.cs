/*
 * Holds the label and sprite slots that Post.pl fills for one kind of mailbox row.
 */
using UnityEngine;

public class post_list_type : MonoBehaviour {

	public UILabel[] label;
	public UISprite[] sprite;
}
