/*
 * Builds one row per slot of list under the grid. Once a second it then hides every row and
 * refills one row for each object tagged Player, using the name and LB value stored in room
 * properties keyed by view id.
 */
using UnityEngine;
using System.Collections;

public class playerList_3D : MonoBehaviour {
	public playerList_list_3D[] list;
	
	public GameObject rObj;
	public UIGrid grid;
	// Use this for initialization
	void Start () {
		for (int i = 0; i < list.GetLength (0); i++)
		{
			GameObject row = (GameObject)Instantiate(rObj, Vector3.zero, Quaternion.identity);
			row.transform.parent = grid.transform;
			row.transform.localScale = new Vector3(1, 1, 1);
			row.transform.localPosition = Vector3.zero;
			list[i] =  row.GetComponent<playerList_list_3D>();
		}
		StartCoroutine (playerListSyncLoop ());
	}
	
	public void playerListSync()
	{
		for (int i = 0; i < list.GetLength (0); i++)
		{
			list[i].gameObject.active = false;
		}
		
		GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
		
		for(int a = 0; a < players.GetLength(0); a++)
		{
			// Keys are the view id followed by NM or LB, so view 1001 reads 1001NM and 1001LB, the
			// keys that player_Manager writes.
			list[a].label[0].text = PhotonNetwork.room.customProperties[players[a].transform.GetComponent<PhotonView>().viewID + "NM"].ToString();
			list[a].sprite[0].GetComponent<nameLabel>().lc = PhotonNetwork.room.customProperties[players[a].transform.GetComponent<PhotonView>().viewID + "LB"].ToString();
			list[a].gameObject.active = true;
		}
		
		grid.Reposition();
	}

	IEnumerator playerListSyncLoop()
	{
		playerListSync();
		yield return new WaitForSeconds(1.0f);
		// Restarts itself as a new coroutine after each one-second wait.
		StartCoroutine( playerListSyncLoop() );
	} 
}
