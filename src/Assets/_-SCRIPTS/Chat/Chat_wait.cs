/*
 * Creates chat rows as children of a UIGrid and registers each one with Chat, which later hides
 * and windows them. Start adds 30 blank nullList rows. Each sync method records its text in its
 * own list, instantiates a prefab from list (0 wait, 1 play, 3 partner, 2 system), parents it to
 * the grid, appends it to Chat.chatListObj, fills its labels and lays the grid out again. Play and
 * partner rows also turn their "N번" label into a playerList index to pick the job sprite.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class Chat_wait : MonoBehaviour
{
    public GameObject[] list;
    public GameObject nullList;
    public UIGrid grid;

    public List<string> wait_chat_name = new List<string>(),
                        wait_chat_content = new List<string>();

    public List<string> play_chat_num = new List<string>(),
                        play_chat_content = new List<string>();

    public List<Chat_play_list> play_chat_object = new List<Chat_play_list>();

    public List<string> partner_chat_num = new List<string>(),
                        partner_chat_content = new List<string>();

    public List<string> play_system = new List<string>();

    //Object Syn
    private static Chat_wait inst = null;

    public static Chat_wait GetInst()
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
        // The 30 blank rows sit first in chatListObj, so they are the oldest entries and the first
        // to be windowed out by chatListState.
        for (int i = 0; i < 30; i++)
        {
            GameObject tempObj = (GameObject)Instantiate(nullList, Vector3.zero,
                                                             Quaternion.identity);
            addChatListObj(tempObj, 0);
            // The row is parented after creation and its local position and scale reset, so the
            // grid places it on Reposition.
            tempObj.transform.parent = grid.transform;
            tempObj.transform.localPosition = Vector3.zero;
            tempObj.transform.localScale = new Vector3(1, 1, 1);
            tempObj.name = "Chat";
        }
        grid.Reposition();
    }

    public void addChatListObj(GameObject obj, int type)
    {
        // Every row is appended in creation order whatever type is given, and Chat relies on that
        // order for oldest-first trimming. Chat.GetInst must already be set, which holds once
        // Chat's Awake has run.
        Chat.GetInst().chatListObj.Add(obj);
    }

    public void wait_chat_sync(string name, string content)
    {
        wait_chat_name.Add(name);
        wait_chat_content.Add(content);

        GameObject itemList = (GameObject)Instantiate(list[0], Vector3.zero,
                                                    Quaternion.identity);
        addChatListObj(itemList, 1);
        itemList.transform.parent = grid.transform;
        itemList.transform.localPosition = Vector3.zero;
        itemList.transform.localScale = new Vector3(1, 1, 1);
        itemList.name = "Chat";

        Chat_wait_list wList = itemList.transform.GetComponent<Chat_wait_list>();
        // Reads back the entries just added, i.e. the name and content passed in.
        wList.chatLabel[0].text = wait_chat_name[wait_chat_name.Count - 1];
        wList.chatLabel[1].text = wait_chat_content[wait_chat_content.Count - 1];
        grid.Reposition();
    }

    public void play_chat_sync(string num, string content)
    {
        play_chat_num.Add(num);
        play_chat_content.Add(content);

        GameObject itemList = (GameObject)Instantiate(list[1], Vector3.zero,
                                                    Quaternion.identity);
        addChatListObj(itemList, 1);
        itemList.transform.parent = grid.transform;
        itemList.transform.localPosition = Vector3.zero;
        itemList.transform.localScale = new Vector3(1, 1, 1);
        itemList.name = "Chat";

        Chat_play_list pList = itemList.transform.GetComponent<Chat_play_list>();
        pList.chatLabel[0].text = play_chat_num[play_chat_num.Count - 1];
        pList.chatLabel[1].text = play_chat_content[play_chat_content.Count - 1];
        // Only play rows are kept in play_chat_object.
        play_chat_object.Add(pList);

        string[] temp = Regex.Split(pList.chatLabel[0].text, "번");

        // Example: "3번" splits to "3", giving index 2 into list_7; a prefix that is not a number
        // throws, and seat 0 gives index -1, which is out of range.
        int index = System.Convert.ToInt32(temp[0]) - 1;
        pList.jobSprite.spriteName =
            playerList.GetInst().list_7[index].playSprite[0].spriteName;

        grid.Reposition();
    }

    public void partner_chat_sync(string num, string content)
    {
        partner_chat_num.Add(num);
        partner_chat_content.Add(content);

        GameObject itemList = (GameObject)Instantiate(list[3], Vector3.zero,
                                                    Quaternion.identity);

        addChatListObj(itemList, 1);
        itemList.transform.parent = grid.transform;
        itemList.transform.localPosition = Vector3.zero;
        itemList.transform.localScale = new Vector3(1, 1, 1);
        itemList.name = "Chat";

        Chat_partner_list pList = itemList.transform.GetComponent<Chat_partner_list>();
        pList.chatLabel[0].text = partner_chat_num[partner_chat_num.Count - 1];
        pList.chatLabel[1].text = partner_chat_content[partner_chat_content.Count - 1];

        string[] temp = Regex.Split(pList.chatLabel[0].text, "번");

        // Same seat-to-index rule as play rows, e.g. "1번" gives index 0.
        int index = System.Convert.ToInt32(temp[0]) - 1;
        pList.jobSprite.spriteName =
            playerList.GetInst().list_7[index].playSprite[0].spriteName;

        grid.Reposition();
    }

    public void system_sync(string content)
    {
        // System rows carry only the message, with no name or seat, and hold the refusals raised
        // in Chat.
        play_system.Add(content);

        GameObject itemList = (GameObject)Instantiate(list[2], Vector3.zero,
                                                    Quaternion.identity);

        addChatListObj(itemList, 0);
        itemList.transform.parent = grid.transform;
        itemList.transform.localPosition = Vector3.zero;
        itemList.transform.localScale = new Vector3(1, 1, 1);
        itemList.name = "Chat";

        Chat_system_list sList = itemList.transform.GetComponent<Chat_system_list>();
        sList.chatLabel[0].text = play_system[play_system.Count - 1];

        grid.Reposition();
    }
}
