/*
 * Confirming the notice turns off Photon scene syncing and loads the Main scene through Manager's
 * coroutine.
 */
using UnityEngine;

public class OutNotice : MonoBehaviour 
{
	public GameObject noticeObj;

	public GameObject noticeObj2;



	static OutNotice inst = null;
	public static OutNotice GetInst() {return inst;}

	void Awake()
	{
		inst = this;
	}

	
	public void ok()
	{
		// Stops this client from following the master client's scene loads.
		PhotonNetwork.automaticallySyncScene = false;
		
		StartCoroutine(Manager.GetInst().sceneLoad("Main"));
	}
}
