/*
 * Shows obj while Photon is not connected and hides it once connected, rechecking every 0.2
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class serverCheck : MonoBehaviour {
	public GameObject obj;
	void Start () {
		StartCoroutine (sc ());
	}

	IEnumerator sc(){
		if (PhotonNetwork.connectionState == ConnectionState.Connected){
			obj.active=false;
		}
		else{
			obj.active=true;
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine (sc ());
	}
}
