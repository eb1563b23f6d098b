/*
 * Leaves the current game. Inside a Photon room, it shows a notice, sets Manager's leaveSW flag
 * and leaves the room. Outside a room, it turns off scene syncing and loads the Main scene.
 * die_exit does the same, but first starts update_record when in a room.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void exit()
    {
        if (PhotonNetwork.room != null)
        {
            Manager.GetInst().Message("방을 나가는 중입니다.");
            Manager.GetInst().leaveSW = true;
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            PhotonNetwork.automaticallySyncScene = false;
            StartCoroutine(Manager.GetInst().sceneLoad("Main"));
        }
    }

    public void die_exit()
    {
        if (PhotonNetwork.room != null)
        {
            // The record-update coroutine is only started here; LeaveRoom is then called without
            // waiting for it to finish.
            StartCoroutine(Manager.GetInst().update_record());

            Manager.GetInst().Message("방을 나가는 중입니다.");
            Manager.GetInst().leaveSW = true;
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            PhotonNetwork.automaticallySyncScene = false;
            StartCoroutine(Manager.GetInst().sceneLoad("Main"));
        }
    }
}
