/*
 * For the owned player, sends pose, animator state and blend over Photon. Remote copies apply the
 * received animation at once and ease toward the received pose.
 */
using UnityEngine;

public class player_object_sync : Photon.MonoBehaviour {
	private Vector3 correctPlayerPos = new Vector3(0, -1000, 0);
	private Quaternion correctPlayerRot = Quaternion.identity;
	public playerObjectAnimator anim;
  
    
    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			// The write order must match the read order below: position, rotation, state,
			// behavior.
			stream.SendNext(anim.state);
			stream.SendNext(anim.behavior);
		}
		else
		{
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			anim.state = (State)((int)stream.ReceiveNext());
			anim.behavior = (float)stream.ReceiveNext();
		}
    }
 
    void Update()
    {
	    if (!PhotonNetwork.connected)
        {return;}
        
        // Within 20 units of the local player, both position and rotation are eased; farther away,
        // only position is.
        if(Vector3.Distance(UIJoystick.GetInst().player.transform.position, transform.position) < 20f)
        {
	        if (!photonView.isMine)
	        {
	            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
	            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
	        }
	    }
	    else
	    {
		    if (!photonView.isMine)
	        {
	            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
	        }
	    }
  	}
}
