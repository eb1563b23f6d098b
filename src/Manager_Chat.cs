/*
 * Keeps one chat client alive across scenes and turns its callbacks into plain string lists for
 * the UI. Start connects with the player's name, and chatCheck reconnects every 10 seconds until
 * the front end is reached; Update calls Service each frame, which is what delivers the callbacks
 * below. Once connected, the configured channels are joined and fl_server loads the friend list
 * from the web server and registers it with the client. new_chat flags drive a notice object that
 * Update creates and destroys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using System.Text.RegularExpressions;

public class M_Chat : MonoBehaviour, IChatClientListener
{
    #region Private Serializable class

    public ChatClient chatClient;

    public string ChatAppId;
    public string[] ChannelsToJoinOnConnect;
    public int HistoryLengthToFetch;

    #endregion

    #region Private Fields

    private ChatChannel selectedChannel;
    private string selectedChannelName;
    private int selectedChannelIndex;
    private bool doingPrivateChat;

    #endregion

    #region Public Fields

    public GameObject notice_new_chat_obj;
    public GameObject notice_new_chat_objTemp;

    /// <summary>
    /// Parallel to friendState and new_chat: entry i of each belongs to friend i, and fl_server
    /// appends to all three at once.
    /// </summary>
    public List<string> friendList = new List<string>();
    public List<int> friendState = new List<int>();

    /// <summary>
    /// Not indexed by friend; each entry holds channel name, sender and text joined by Manager's
    /// unit[2].
    /// </summary>
    public List<string> friendChat = new List<string>();
    public List<bool> new_chat = new List<bool>();

    public List<string> allChat = new List<string>();
    public List<string> guildChat = new List<string>();

    public bool connecting;
    public float timer;

    #endregion
    #region public properties

    public string UserName { get; set; }

    #endregion

    private static M_Chat inst = null;

    public static M_Chat GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    #region UI Unity

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        if (string.IsNullOrEmpty(this.UserName))
        {
            this.UserName = PhotonNetwork.playerName;
        }
        this.chatClient = new ChatClient(this);
        chatClient.Connect(ChatAppId, "Tabula", this.UserName, null);
        StartCoroutine(chatCheck());
    }

    /// <summary>
    /// Ten seconds after each connect attempt, any state other than ConnectedToFrontEnd causes a
    /// full reconnect with a brand-new ChatClient and another check; once the state matches, the
    /// chain ends.
    /// </summary>
    private IEnumerator chatCheck()
    {
        yield return new WaitForSeconds(10);
        if (chatClient.State != ChatState.ConnectedToFrontEnd)
        {
            this.chatClient.Disconnect();
            this.chatClient = new ChatClient(this);
            this.chatClient.Connect(ChatAppId, "Tabula", this.UserName, null);
            StartCoroutine(chatCheck());
        }
    }

    public void OnApplicationQuit()
    {
        if (this.chatClient != null)
        {
            this.chatClient.Disconnect();
        }
    }

    public void Update()
    {
        if (this.chatClient != null)
        {
            this.chatClient.Service();
        }
        // Creates the notice from notice_new_chat_obj as soon as any friend has an unread flag,
        // with its panel alpha set to 0, and destroys it once every flag is false; only one copy
        // exists because creation waits until notice_new_chat_objTemp is null.
        if (notice_new_chat_objTemp == null)
        {
            for (int i = 0; i < new_chat.Count; i++)
            {
                if (new_chat[i])
                {
                    notice_new_chat_objTemp = (GameObject)Instantiate(notice_new_chat_obj, Vector3.zero, Quaternion.identity);
                    notice_new_chat_objTemp.GetComponent<UIPanel>().alpha = 0;
                    break;
                }
            }
        }
        else
        {
            bool sw = false;
            for (int i = 0; i < new_chat.Count; i++)
            {
                if (new_chat[i])
                {
                    sw = true;
                }
            }

            if (!sw)
            {
                Destroy(notice_new_chat_objTemp);
            }
        }
    }

    #endregion

    public void sendFriendChat(string value1, string value2)
    {
        this.chatClient.SendPrivateMessage(value1, value2);
    }

    #region Interface Implementation

    /// <summary>
    /// Called when the client connected to the Chat Server (via nameserver/frontend/loadbalancer).
    /// </summary>
    public void OnConnected()
    {
        // Joins ChannelsToJoinOnConnect, fetching HistoryLengthToFetch past messages, only when
        // any are configured, then loads friends through fl_server.
        this.connecting = true;

        if (this.ChannelsToJoinOnConnect != null && this.ChannelsToJoinOnConnect.Length > 0)
        {
            this.chatClient.Subscribe(this.ChannelsToJoinOnConnect, this.HistoryLengthToFetch);
        }

        StartCoroutine(fl_server()); // 친구 리스트 파싱
    }

    public void friendSet()
    {
        // Copies friendList to an array, removes and re-adds every current friend on the client,
        // then marks this user Online.
        string[] fl_t = new string[friendList.Count];

        for (int i = 0; i < fl_t.GetLength(0); i++)
        {
            fl_t[i] = friendList[i];
        }
        chatClient.RemoveFriends(fl_t);
        chatClient.AddFriends(fl_t);
        chatClient.SetOnlineStatus(ChatUserStatus.Online);
    }

    public void OnDisconnected()
    {
        connecting = false;
    }

    public void OnChatStateChange(ChatState state)
    {
        // use OnConnected() and OnDisconnected()
    }

    /// <summary>
    /// Called once you're subscribed to a channel.
    /// </summary>
    public void OnSubscribed(string[] channels, bool[] results)
    {
    }
    /// <summary>
    /// Swaps ASCII square brackets for their fullwidth forms, so "[b]hi" is stored as "［b］hi";
    /// other characters pass through.
    /// </summary>
    public string check(string value) // 특수 문자 검사
    {
        value = value.Replace("[", "［");
        value = value.Replace("]", "］");

        return value;
    }

    /// <summary>
    /// Called when you unsubscribed from a channel.
    /// </summary>
    public void OnUnsubscribed(string[] channels)
    {

    }

    /// <summary>
    /// The for has no braces, so the whole if/else runs once per message m. First-channel messages
    /// go to allChat as sender + unit[2] + cleaned text. On the second channel the cleaned text is
    /// split with unit[2] as a regex pattern and kept only if its first part equals Manager's
    /// guild: with guild "A", "A"+sep+"hi" goes to guildChat while "B"+sep+"hi" is dropped. Other
    /// channels are ignored.
    /// </summary>
    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        for (int m = 0; m < messages.Length; m++)
        if (channelName.Equals(ChannelsToJoinOnConnect[0])) // 공용 채팅
        {
            allChat.Add(senders[m] + Manager.GetInst().unit[2] + check(messages[m].ToString()));
        }
        else if(channelName.Equals(ChannelsToJoinOnConnect[1])) // 길드 채팅
        {
            string[] mtemp =
                Regex.Split(check(messages[m].ToString()), Manager.GetInst().unit[2]);
            if (mtemp[0].Equals(Manager.GetInst().guild))
            {
                guildChat.Add(senders[m] + Manager.GetInst().unit[2] + check(messages[m].ToString()));
            }
        }
    }

    /// <summary>
    /// Called when a private message arrives.
    /// </summary>
    /// <remarks>
    /// Note the channelName parameter: For incoming messages, channelName is the sender's name (not the name of a chat channel).
    /// </remarks>
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // The message is stored even from someone not in friendList; only a listed sender gets its
        // unread flag set.
        friendChat.Add(channelName + Manager.GetInst().unit[2] + sender + Manager.GetInst().unit[2] + message.ToString());
        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].Equals(sender))
            {
                new_chat[i] = true;
            }
        }
    }


    /// <summary>
    /// Called when the server sent the response to a status request.
    /// </summary>
    /// <remarks>
    /// Please note: "offline" users get ignored unless their status changes and they send a message or enter a channel.
    /// </remarks>
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].Equals(user))
            {
                friendState[i] = status;
            }
        }
    }

    #endregion

    /// <summary>
    /// Expects "ok" followed by entries separated by unit[2]; Length &gt; 1 keeps Substring off
    /// replies shorter than two characters. The last split element is skipped, so
    /// "okX&lt;sep&gt;Y&lt;sep&gt;" yields ["X","Y",""] and only X and Y are read. Each entry goes
    /// through Manager's d and is appended only if friendList lacks it, so repeated connects add no
    /// duplicates; friendSet then registers the full list. Transport errors retry with a new
    /// fl_server.
    /// </summary>
    public IEnumerator fl_server()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[67], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Length > 1 && webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                string[] temp =
            Regex.Split(webSite.text.Trim().ToString().Substring(2),
                        Manager.GetInst().unit[2]);

                for (int i = 0; i < (temp.GetLength(0) - 1); i++)
                {
                    bool sw = true;
                    for (int j = 0; j < GetInst().friendList.Count; j++)
                    {
                        if (Manager.GetInst().d(temp[i]).Equals(friendList[j]))
                        {
                            sw = false;
                        }
                    }
                    if (sw)
                    {
                        friendList.Add(Manager.GetInst().d(temp[i]));
                        friendState.Add(0);
                        new_chat.Add(false);
                    }
                }
                friendSet();
            }
            else
            {
                Manager.GetInst().Message("Error(fl_server)");
            }
        }
        else
        {
            StartCoroutine(fl_server());
        }
    }
}
