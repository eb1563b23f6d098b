/*
 * Holds the labels and sprites of one player list row.
 */
using UnityEngine;

public class playerList_list_3D : MonoBehaviour {
	public UILabel[] label;
	public UISprite[] sprite;
}
