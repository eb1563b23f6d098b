/*
 * When owned locally, sends this object's position and rotation over Photon; remote copies ease
 * toward the last received pose at rate 5 per second.
 */
using UnityEngine;

public class object_sync_3D : Photon.MonoBehaviour {
/// <summary>
/// Starts far below the scene, so a remote copy slides toward that point until its first update
/// arrives.
/// </summary>
private Vector3 correctPlayerPos = new Vector3(0, -1000, 0);
private Quaternion correctPlayerRot = Quaternion.identity;
     
    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
		}
		else
		{
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
		}
    }
 
    void Update()
    {
	    if (!PhotonNetwork.connected)
        {return;}
    	
            if (!photonView.isMine)
            {
	            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
	            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
	        }
  	}
}
