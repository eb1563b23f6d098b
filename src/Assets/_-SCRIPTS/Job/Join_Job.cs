/*
 * Shows the room's jobs as sprites. set reads roomMax and the room properties "1" to roomMax,
 * sorts those values in ascending order, names one sprite after each value, disables the unused
 * sprites and shows obj. info turns a sprite name back into a number and posts that job's name and
 * description to Chat_wait's system chat.
 */
using UnityEngine;

public class Join_Job : MonoBehaviour {
    public UISprite[] sprite;
    public GameObject obj;

    //Object Syn
    private static Join_Job inst = null;

    public static Join_Job GetInst()
    {
        return inst;
    }

    private void Awake()
    {
        inst = this;
    }

    public void set()
    {
        // The room must hold roomMax and the keys "1" through roomMax as ints, or the casts fail;
        // sprite needs at least roomMax entries.
        int[] temp = new int[(int)PhotonNetwork.room.customProperties["roomMax"]];

        for (int i = 1; i < (int)PhotonNetwork.room.customProperties["roomMax"] + 1; i++)
        {
            temp[i - 1] = (int)PhotonNetwork.room.customProperties[i + ""];
        }

        // Exchange sort: after pass i, temp[i] holds the smallest remaining value, so sprite[i]
        // can be named at once. For example, 3,1,2 becomes 1,3,2, then 1,2,3.
        for (int i = 0; i < temp.GetLength(0); i++)
        {
            for (int j = i + 1; j < temp.GetLength(0); j++)
            {
                if (temp[i] > temp[j])
                {
                    int temp2 = temp[i];
                    temp[i] = temp[j];
                    temp[j] = temp2;
                }
            }

            sprite[i].spriteName = temp[i] + "";
        }

        // Sprites beyond roomMax are disabled so that no stale names show.
        for (int i = temp.GetLength(0); i < sprite.GetLength(0); i++)
        {
            sprite[i].enabled = false;
        }

        obj.active = true;
    }

    public void info(UISprite sprite)
    {
        int temp = System.Convert.ToInt32(sprite.spriteName);

        // A sprite name of zero or below posts nothing; a non-numeric name throws in
        // Convert.ToInt32.
        if (temp > 0)
        {
            Chat_wait.GetInst().system_sync
                    ("[DDDD00]" + Manager.GetInst().jname[temp] +
                    "[-] - " + Manager.GetInst().jinfo[temp]);
        }
    }
}
