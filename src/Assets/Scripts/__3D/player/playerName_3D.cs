using UnityEngine;

/// <summary>
/// Only holds references for one name tag and its follow target.
/// </summary>
public class playerName_3D : MonoBehaviour {
	public UILabel[] label;
	public UISprite[] sprite;
	
	public UIFollowTarget follow;
	
	// Use this for initialization
	void Start () {
		
	}
}
