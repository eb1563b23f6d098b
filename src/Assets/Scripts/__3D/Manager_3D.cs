/*
 * Spawns the local player over the network at a random spot, then watches its vertical velocity to
 * end jumps and return the animator to Idle. Jump starts only when the player is at rest
 * vertically. Behavior stores a parsed value and sets Idle, then after a short delay applies that
 * value as a Behavior state and hides bObj. bTemp is reset to 999 after use, and a 999 value is
 * never applied.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class Manager_3D : MonoBehaviour
{
	//플레이어에 관한 정보
	public GameObject[] obj;
	public Camera[] camera;
	public UIJoystick UJ;
	public playerObjectAnimator playerAnim;
	public GameObject player;
	public GameObject playerShadow;
	public bool JumpSW;
	bool fallSW;
	public GameObject bObj;
	private static Manager_3D inst = null;
	public static Manager_3D GetInst(){return inst;}
	
	void Awake(){inst = this;}
	
	//게임에 변하는 요소
	public float bTemp;

	// Use this for initialization
	void Start ()
	{
		Vector3 pos = Vector3.zero;
		pos.x = Random.Range(25.0f, 30.0f);
		pos.y = Random.Range(1.0f, 2.0f);
		pos.z = Random.Range(-50.0f, -54.0f);
		
		UJ.player = PhotonNetwork.Instantiate (player.transform.name, pos, Quaternion.identity, 0);
		// Expects the spawned prefab to have a child named player that carries the animator.
		playerAnim = UJ.player.transform.FindChild ("player").transform.GetComponent<playerObjectAnimator>();
	}

	void Update()
	{
		if(PhotonNetwork.room == null)
		{return;}
		
		if(UJ.player.rigidbody.velocity.y < -0.1f)
		{
			fallSW = true;
		}
		else if(UJ.player.rigidbody.velocity.y <=0.1f && (fallSW || !JumpSW))//점프는 내려온 뒤에 끝난다
		{
			// Reached once a fall has stopped, or whenever no jump is pending; a running Behavior
			// animation is left alone.
			JumpSW = false;
			fallSW = false;
			
			if(playerAnim.state != State.Behavior)
			{
				playerAnim.state = State.Idle;
			}
		}
	}
	
	public void Jump()
	{
		if(!JumpSW)
		{
			if(UJ.player.rigidbody.velocity.y >= -0.1f)
			{
				if(UJ.player.rigidbody.velocity.y <= 0.1f)
				{
					UJ.player.rigidbody.velocity = new Vector3(0,10,0);
					JumpSW = true;
					playerAnim.state = State.Jump;
				}
			}
		}
	}
	
	public void Behavior(string value)
	{
		bTemp = System.Convert.ToSingle(value);
		
		playerAnim.state = State.Idle;
		
		Invoke("Manager_3D_anim_excute", 0.035f);
	}
	
	public void bOpen()
	{
		bObj.active = true;
	}
	
	public void bClose()
	{
		bObj.active = false;
	}
	
	public void Manager_3D_anim_excute()
	{
		if(bTemp != 999.0f)
		{
			playerAnim.state = State.Behavior;
			playerAnim.behavior = bTemp;
			bTemp = 999.0f;
			
			bClose();
		}
	}
}
