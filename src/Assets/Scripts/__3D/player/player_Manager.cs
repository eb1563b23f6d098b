/*
 * Sets up a networked player. The owner publishes its name, its LB value and a random skin index
 * as room properties keyed by view id. Every copy then builds a name plate under the 3D UI, links
 * its chat bubble and applies the skin texture. While the player touches a HouseWall, it is pinned
 * back to where that contact began.
 */
using UnityEngine;

public class player_Manager : Photon.MonoBehaviour {
	public GameObject[] obj; 
	public playerTalk_3D talk;
	public Texture[] texture;
	public GameObject skin;
	public Vector3 collPos;
	
	void OnCollisionEnter(Collision coll)
	{
		if(coll.gameObject.CompareTag("HouseWall"))
		{
			collPos = transform.position;
		}
	}
	
	void OnCollisionStay(Collision coll)
	{
		if(coll.gameObject.CompareTag("HouseWall"))
		{
			transform.position = collPos;
		}
	}
	
	void Awake()
	{
		if (PhotonNetwork.connected)
		{
			if(photonView.isMine)
			{
				Manager.GetInst().setInfo(photonView.viewID + "NM", PhotonNetwork.playerName);
				Manager.GetInst().setInfo(photonView.viewID + "LB", Manager.GetInst().d(Manager.GetInst().ui[6]));
				// Random.Range with ints excludes its upper bound, so the index is always valid
				// for texture.
				Manager.GetInst().setInfo(photonView.viewID + "SK", Random.Range(0, texture.GetLength(0)));
			}
			else
			{
				gameObject.rigidbody.useGravity = false;
			}
		}
	}
	
	void Start () {
		if (PhotonNetwork.connected)
		{
			GameObject namePlate = (GameObject)Instantiate(obj[0], Vector3.zero, Quaternion.identity);
			namePlate.transform.parent = Manager_3D.GetInst().obj[1].transform;
			namePlate.transform.localScale = new Vector3(1, 1, 1);
			
			namePlate.transform.GetComponent<playerName_3D>().label[0].text = PhotonNetwork.room.customProperties[photonView.viewID + "NM"].ToString();
			namePlate.transform.GetComponent<playerName_3D>().sprite[0].GetComponent<nameLabel>().lc = PhotonNetwork.room.customProperties[photonView.viewID + "LB"].ToString();

			talk = namePlate.transform.GetComponent<playerTalk_3D>();
			talk.label[0].text = namePlate.transform.GetComponent<playerName_3D>().label[0].text;
			talk.player = this.gameObject;

			// The plate follows this player's obj[1] and is projected with the 3D game camera and
			// the UI camera.
			namePlate.transform.GetComponent<playerName_3D>().follow.target = obj[1].transform;
			namePlate.transform.GetComponent<playerName_3D>().follow.gameCamera = Manager_3D.GetInst().camera[0];
			namePlate.transform.GetComponent<playerName_3D>().follow.uiCamera =  Manager_3D.GetInst().camera[1];
			
			skin.renderer.material.mainTexture = texture[(int)PhotonNetwork.room.customProperties[photonView.viewID + "SK"]];
		}
	}
}
