using UnityEngine;

/// <summary>
/// Holds the widgets for one ranking row and has no behaviour.
/// </summary>
public class Ranking_list : MonoBehaviour {
	public UILabel[] rankLabel;//rank = ranking label (0=rank, 1=name)
	public UISprite[] rankSprite;//rank = ranking sprite (0=lv, 1=namePlate, 2=bg, 3=guild emblem, 4=emblem)
	public GameObject[] rankObj;
	public GameObject[] guild_obj;
	
}
