/*
 * Each frame eases this rig toward the joystick's player and eases the child camera's local offset
 * toward initpos, or toward a closer point, depending on the tap count.
 */
using UnityEngine;

public class playerCamera : MonoBehaviour {
	
	public Transform tf;
    public Vector3 initpos;
    public Transform cmrtf;
	public float speed = 5.0f;
	public float zoomSpeed = 0.5f;
	
	// Use this for initialization
	void Start () {
		tf = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (UIJoystick.GetInst ().player != null)
		{
			tf.position = Vector3.Lerp (tf.position, UIJoystick.GetInst ().player.transform.position, Time.deltaTime * speed);
	    	
	    	if (UIJoystick.GetInst ().tapCount == 0)
	    	{
	        	cmrtf.localPosition = Vector3.Lerp(cmrtf.localPosition, initpos, Time.deltaTime * zoomSpeed);
	    	}
	    	else if (UIJoystick.GetInst ().tapCount == 1)
	    	{
	    		Vector3 vs = initpos;
	    		// With one tap, y and z are scaled by 0.8, so (0,10,-10) becomes (0,8,-8), and the
	    		// easing runs twice as fast.
	    		vs.y *= 0.8f;
	    		vs.z *= 0.8f;
	        	cmrtf.localPosition = Vector3.Lerp(cmrtf.localPosition, vs, Time.deltaTime * (zoomSpeed * 2.0f));
	    	}
		}
    }
}
