/*
 * Fades a chat bubble in quickly or out slowly with one TweenAlpha, and disables its own object
 * once player is gone.
 */
using UnityEngine;
using System.Collections;

public class playerTalk_3D : Photon.MonoBehaviour {
	public UILabel[] label;
	public TweenAlpha ta;
	
	public GameObject player;
	// Use this for initialization
	void Start () {
		StartCoroutine (playerCheckLoop ());
	}
	
	public void show_chat()
	{
		ta.from = 0f;
		ta.to = 1f;
		ta.duration = 0.2f;
		ta.delay = 0;
		ta.ResetToBeginning ();
		ta.ResetToBeginning ();
		ta.enabled = true;
	}
	
	public void hide_chat()
	{
		// A fade-out starts only after a fade-in has set from to 0, so repeated hides do not
		// restart it.
		if(ta.from == 0)
		{
			ta.from = 1f;
			ta.to = 0f;
			ta.duration = 2f;
			ta.delay = 3f;
			ta.ResetToBeginning ();
			ta.ResetToBeginning ();
			ta.enabled = true;
		}
	}
	
	IEnumerator playerCheckLoop()
	{
		yield return new WaitForSeconds(1f);
		
		if(player == null)
		{
			gameObject.active = false;
		}
		else
		{
			StartCoroutine (playerCheckLoop ());
		}
	}
}
