using UnityEngine;

public class target_follow_3D : MonoBehaviour {
	public Transform target;
	public Transform tf;
	// Use this for initialization
	void Start () {
		tf = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Copies the target position every frame with no smoothing.
		tf.position = target.position;
	}
}
