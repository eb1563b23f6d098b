/*
 * Shows chat messages as rows under a UIGrid and keeps their names and texts in two parallel
 * lists. Awake stores the instance that other scripts reach through GetInst. Start fills the grid
 * with twelve blank rows from nullList. Each dead_chat_sync call records the name and content,
 * spawns a row from list[0], fills its labels and job sprite, and then repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chat_dead : MonoBehaviour
{
    public GameObject[] list;
    public GameObject nullList;
    public UIGrid grid;

    public List<string> dead_chat_name = new List<string>(),
                        dead_chat_content = new List<string>();

    //Object Syn
    private static Chat_dead inst = null;

    public static Chat_dead GetInst()
    {
        return inst;
    }

    private void Awake()
    {
        inst = this;
    }

    // Use this for initialization
    private void Start()
    {
        // Twelve blank rows are added first, so the grid starts full before any message arrives.
        for (int i = 0; i < 12; i++)
        {
            GameObject tempObj = (GameObject)Instantiate(nullList, Vector3.
                zero, Quaternion.identity);
            tempObj.transform.parent = grid.transform;
            tempObj.transform.localPosition = Vector3.zero;
            tempObj.transform.localScale = new Vector3(1, 1, 1);
            tempObj.name = "Chat";
        }
        grid.Reposition();
    }

    public void dead_chat_sync(string name, string content, string num)
    {
        dead_chat_name.Add(name);
        dead_chat_content.Add(content);

        // Every message gets a new row, and this class never removes rows.
        GameObject itemList = (GameObject)Instantiate(list[0], Vector3.zero,
                                    Quaternion.identity);
        itemList.transform.parent = grid.transform;
        itemList.transform.localPosition = Vector3.zero;
        itemList.transform.localScale = new Vector3(1, 1, 1);
        itemList.name = "Chat";

        Chat_dead_list dList = itemList.transform.GetComponent<Chat_dead_list>();
        // The labels read the last entry of each list, which is the name and content just added
        // above.
        dList.chatLabel[0].text = dead_chat_name[dead_chat_name.Count - 1];
        dList.chatLabel[1].text = dead_chat_content[dead_chat_content.Count - 1];
        dList.chatLabel[2].text = "［" + num + "］";
        // num must parse as an integer, or Convert.ToInt32 throws; the value pj returns becomes
        // the sprite name.
        dList.jobSprite.spriteName = Manager_play.GetInst().pj(System.Convert.ToInt32(num)) + "";
        grid.Reposition();
    }
}
