/*
 * References to the sprites and labels of one row that Trial fills.
 */
using UnityEngine;

public class Trial_List : MonoBehaviour {
	public UISprite[] sprite;
	public UILabel[] label;//0=name,1=what
}
