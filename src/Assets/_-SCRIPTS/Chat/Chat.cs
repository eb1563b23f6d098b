/*
 * Runs the chat panel for a Photon room: it decides whether the local player may send, spends and
 * refills a message allowance, broadcasts messages by RPC and windows the visible rows. Each
 * Send_*_Btn rejects empty input, hands the UIInput to Manager's inputMessage and, 0.035 s later
 * through Invoke, runs a matching execute method. That method checks room state and the local
 * seat, job and HP before calling an RPC on every client. Receiving RPCs filter again locally and
 * pass text to Chat_wait, which creates rows and appends them to chatListObj. chatBtnSyncLoop
 * records the current phase restriction in chatBtnObj[0].alpha, which chatInput_Excute reads back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deriving from Photon.MonoBehaviour provides the photonView used by every RPC call below; the
/// [RPC] method names are passed as strings and must stay in step with those calls.
/// </summary>
public class Chat : Photon.MonoBehaviour
{
    //Public - Object
    public GameObject[] ChatObj;

    //Public - Input
    public UIInput chatInput;

    //Public - Btn_spite
    public UISprite[] chatBtnObj;

    //Public - Slider
    public UISlider chatSlider;

    //Public - TEMP
    public string[] stTemp;

    /// <summary>
    /// Shows the allowance as current / cap, i.e. stTemp[0] and stTemp[1] read through d; stTemp[2]
    /// holds the refill delay in seconds, and all three are kept in the form Manager's e returns.
    /// </summary>
    public UILabel cCount;
    /////////////////////////////////////////
    public List<GameObject> chatListObj = new List<GameObject>();

    ///////////////////////////////////////
    public bool gridSW = true;

    //Object Syn
    private static Chat inst = null;

    /// <summary>
    /// Returns the instance last stored by Awake; callers get null if no Chat has woken yet.
    /// </summary>
    public static Chat GetInst()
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
        // Runs each stTemp entry through Manager's e exactly once, so from here on every read of
        // stTemp goes through d and every write through e, as chatCountRefill and chatInput_Excute
        // do.
        for (int i = 0; i < stTemp.GetLength(0); i++)
            stTemp[i] = Manager.GetInst().e(stTemp[i]);

        cCount.text = (Manager.GetInst().d(stTemp[0]) + " / " + Manager.GetInst().d(stTemp[1]));
    }

    /// <summary>
    /// Started once per message sent, so several refills can be pending at once; each waits
    /// stTemp[2] seconds and then adds one en[1] step to the current count, e.g. current 3, cap 5,
    /// step 1 gives 4. The addition is not capped, so a step of 2 from 4 gives 6 until a later
    /// refill finds current &gt;= cap and sets it back to 5.
    /// </summary>
    public IEnumerator chatCountRefill()
    {
        // The label is refreshed before the delay so a message just spent shows at once.
        cCount.text = (Manager.GetInst().d(stTemp[0]) + " / " + Manager.GetInst().d(stTemp[1]));

        yield return new WaitForSeconds(
                            System.Convert.ToSingle(Manager.GetInst().d(stTemp[2])));

        if (System.Convert.ToInt32(Manager.GetInst().d(stTemp[0]))
            < System.Convert.ToInt32(Manager.GetInst().d(stTemp[1])))
        {
            stTemp[0] = Manager.GetInst().e((System.Convert.ToInt32
                                                (Manager.GetInst().d
                                                    (stTemp[0])) +
                                             System.Convert.ToInt32
                                                (Manager.GetInst().d
                                                    (Manager.GetInst().en[1])))
                                                .ToString());
        }
        else
        {
            stTemp[0] = stTemp[1];
        }

        cCount.text = (Manager.GetInst().d(stTemp[0]) + " / " + Manager.GetInst().d(stTemp[1]));
    }

    /// <summary>
    /// Keeps at most 150 rows active and shows a slider-controlled window over the rest. Rows
    /// beyond the newest 150 are deactivated outright; e.g. with 160 rows, indices 0–9 go inactive.
    /// With more than 15 rows, max older rows are shown in addition to the newest 15. ChatChild
    /// off/on is applied only to rows still active, so rows removed by the 150 limit are left
    /// alone.
    /// </summary>
    public void chatListState()
    {
        if (chatListObj.Count > 150)
        {
            for (int i = 0; i < chatListObj.Count - 150; i++)
            {
                if (chatListObj[i] != null)
                {
                    chatListObj[i].gameObject.active = false;
                }
            }
        }

        if (chatListObj.Count > 15)
        {
            // Example: 40 rows and slider 0.6 give max = round(25 * 0.4) = 10, so rows 0–14 get
            // off() and rows 15–39 (25 rows) get on(). A slider of 1 leaves only the newest 15; a
            // slider of 0 shows them all.
            int max = System.Convert.ToInt32(((chatListObj.Count - 15) *
                                     (1 - chatSlider.value)).ToString("#0"));

            for (int i = 0; i < chatListObj.Count - (15 + max); i++)
            {
                if (chatListObj[i].gameObject.active)
                {
                    chatListObj[i].transform.GetComponent<ChatChild>().off();
                }
            }

            for (int i = chatListObj.Count - (15 + max);
                i < chatListObj.Count; i++)
            {
                if (chatListObj[i].gameObject.active)
                {
                    chatListObj[i].transform.GetComponent<ChatChild>().on();
                }
            }
        }
    }

    /// <summary>
    /// Copies each row's stored ChatContent.content into its "content" UILabel when it is
    /// non-empty, then reactivates every row, including those hidden by the 150-row limit.
    /// chatListState must run last, because it is what deactivates the overflow again and reapplies
    /// the slider window. A row without a "content" child makes the chained FindChild calls throw.
    /// </summary>
    public void chatListStateRefesh2()
    {
        for (int i = 0; i < chatListObj.Count; i++)
        {
            if (chatListObj[i].transform.FindChild("content")
                         .transform.GetComponent<ChatContent>()
                         .content.Length > 0)
            {
                chatListObj[i]
                    .transform.FindChild("content")
                    .transform.GetComponent<UILabel>().text =
                    chatListObj[i]
                    .transform.FindChild("content")
                    .transform.GetComponent<ChatContent>()
                    .content;
            }

            chatListObj[i].active = true;
        }

        Chat_wait.GetInst().grid.Reposition();
        chatListState();
    }

    /// <summary>
    /// Not a loop by itself: each run sets the alpha and button states, waits 0.2 s, starts a fresh
    /// copy of itself and then finishes its own HP check. So one call keeps it going for the
    /// object's lifetime, and a second call would run two chains. The alpha of chatBtnObj[0]
    /// doubles as a flag that chatInput_Excute compares by exact float equality: 0.49 on day 0 at
    /// time 8 or 9, 0.5 on later days at those times, 0.51 at time 4 for players other than the
    /// day's "VR" seat, and 1 otherwise.
    /// </summary>
    public IEnumerator chatBtnSyncLoop()
    {
        if (PhotonNetwork.room != null &&
            (int)PhotonNetwork.room.customProperties["roomState"] == roomState.End)
        {
            chatBtnObj[0].alpha = 1;

            chatBtnObj[1].active = false;
            chatBtnObj[2].active = false;
            chatBtnObj[3].active = false;
            chatBtnObj[4].active = false;

            ChatObj[1].active = false;
        }
        else
        {
            if (Manager_play.GetInst().day == 0 &&
                (Manager_play.GetInst().time == 8 ||
                        Manager_play.GetInst().time == 9))
            {
                chatBtnObj[0].alpha = 0.49f;
            }
            else if (Manager_play.GetInst().time == 8 ||
                        Manager_play.GetInst().time == 9)
            {
                chatBtnObj[0].alpha = 0.5f;
            }
            else if (Manager_play.GetInst().time == 4)
            {
                // At time 4 the alpha is lowered only when the room's "<day>VR" value differs from
                // the local player's "<rcTemp[0]>P" value; when they match, alpha keeps whatever
                // an earlier tick set.
                if (PhotonNetwork.room != null &&
                    (int)PhotonNetwork.room.customProperties
                                [Manager_play.GetInst().day +
                                "VR"] !=
                    (int)PhotonNetwork.room.customProperties
                                [Manager_play.GetInst().rcTemp[0] + "P"])
                {
                    chatBtnObj[0].alpha = 0.51f;
                }
            }
            else
            {
                chatBtnObj[0].alpha = 1;
            }
        }

        yield return new WaitForSeconds(0.2f);
        // The next run is scheduled before the HP block below, so an exception there ends only
        // this run, not the chain.
        StartCoroutine(chatBtnSyncLoop());

        if (PhotonNetwork.room != null &&
            (int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
        {
            // HP is found in three hops, e.g. rcTemp[0] "3" reads "3P" = 5, key "5" gives 2, and
            // "2HP" gives the HP value.
            int ppt = mj_hp_1(Manager_play.GetInst().rcTemp[0]);
            int pjt = mj_hp_2(ppt + "");
            int hpt = mj_hp_3(pjt + "");

            // At HP 0 or below only button 3 and the dead-chat panel ChatObj[1] are shown;
            // Send_Dead receivers need ChatObj[1] active to display anything.
            if (hpt <= 0)
            {
                chatBtnObj[1].active = false;
                chatBtnObj[2].active = false;
                chatBtnObj[3].active = true;
                chatBtnObj[4].active = false;

                ChatObj[1].active = true;

                // sqsw[0] makes this Manager qu call happen once, and only while day is 0 or less.
                if (!Skill.GetInst().sqsw[0] &&
                    Manager_play.GetInst().day <= 0)
                {
                    Skill.GetInst().sqsw[0] = true;
                    Manager.GetInst().qu(Manager.GetInst().q_sc[0]);
                }
            }
            else
            {
                chatBtnObj[3].active = false;
                ChatObj[1].active = false;
            }
        }
    }

    private int mj_hp_1(string value)
    {
        // Each mj_hp_* reads one room custom property and unboxes it to int; the stored value must
        // be an int or the cast throws.
        int temp = ((int)PhotonNetwork.room.customProperties[value + "P"]);
        return temp;
    }

    private int mj_hp_2(string value)
    {
        int temp = ((int)PhotonNetwork.room.customProperties[value]);
        return temp;
    }

    private int mj_hp_3(string value)
    {
        int temp = ((int)PhotonNetwork.room.customProperties[value + "HP"]);
        return temp;
    }

    //Web Chat
    public void Send_All_Web()
    {
    }

    //Wait Send
    public void Send_All_Btn()
    {
        //버튼 눌럿을 때 혹시 있을 수 있는 버그 현상 방지책
        if (chatInput.value.Length == 0)
        {
            // Empty input sends nothing and spends nothing.
            return;
        }

        Manager.GetInst().inputMessage(chatInput);
        // The execute step runs by method name 0.035 s after inputMessage, so renaming
        // chatInput_Excute breaks it silently; it reads chatInput.value at that later time.
        Invoke("chatInput_Excute", 0.035f);
    }

    public void chatInput_Excute()
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }
        // In a mode-2 room no chat is allowed while waiting; every other check lies in the else
        // branch.
        if (PhotonNetwork.room != null &&
            (int)PhotonNetwork.room.customProperties["roomState"] == roomState.Wait &&
            (int)PhotonNetwork.room.customProperties["roomMode"] == 2)
        {
            Chat_wait.GetInst().system_sync
                    ("게임 시작전에는 대화를 하실 수 없습니다.");
        }
        else
        {
            int seat = 0;
            int job = 0;
            int hp = 0;

            // Seat, job and HP stay 0 outside Play, so the HP refusal below applies only in Play.
            if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
            {
                seat = mj_hp_1(Manager_play.GetInst().rcTemp[0]);
                job = mj_hp_2(seat + "");
                hp = mj_hp_3(job + "");
            }

            // These checks depend on chatBtnSyncLoop assigning exactly these literal alphas;
            // refusal branches keep the typed text in chatInput.
            if (chatBtnObj[0].alpha == 0.49f)
            {
                Chat_wait.GetInst().system_sync
                        ("밤에는 전체 채팅을 하실 수 없습니다.");
            }
            else if (chatBtnObj[0].alpha == 0.5f)
            {
                Chat_wait.GetInst().system_sync
                        ("밤에는 전체 채팅을 하실 수 없습니다.");
            }
            else if (chatBtnObj[0].alpha == 0.51f)
            {
                Chat_wait.GetInst().system_sync
                ("최후의 발언 대상자만 전체 채팅이 가능 합니다.");
            }
            else if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play &&
                            hp <= 0)
            {
                Chat_wait.GetInst().system_sync
                        ("죽은 플레이어는 전체 채팅이 불가능 합니다.");
            }
            else
            {
                // Sending needs the current count to exceed en[0]; e.g. current 3, en[0] 0 and
                // en[1] 1 pass and leave 2, which then starts a refill coroutine.
                if (System.Convert.ToInt32(Manager.GetInst().d(stTemp[0])) <=
                    System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[0])))
                {
                    Chat_wait.GetInst().system_sync
                            ("대화 가능 횟수가 없습니다.");
                    return;
                }

                stTemp[0] = Manager.GetInst().e((System.Convert.ToInt32
                                                (Manager.GetInst().d
                                                (stTemp[0])) -
                                             System.Convert.ToInt32
                                                (Manager.GetInst().d
                                                (Manager.GetInst().en[1]))).ToString());
                StartCoroutine(chatCountRefill());

                // Wait and End send the sender's nickname through Send_All_Wait, while Play sends
                // the seat number from "<rcTemp[0]>P" instead. PhotonTargets.All includes the
                // sender, so their own row also comes from the RPC. In any other room state, the
                // count is spent but no RPC is made.
                if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Wait ||
                    (int)PhotonNetwork.room.customProperties["roomState"] == roomState.End)
                {
                    photonView.RPC("Send_All_Wait", PhotonTargets.All, 
                                                                chatInput.value);
                }
                else if ((int)PhotonNetwork.room.customProperties
                                ["roomState"] == roomState.Play)
                {
                    photonView.RPC("Send_All_Play", PhotonTargets.All,
                        chatInput.value,
                        PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"] + "");
                }

                chatInput.value = string.Empty;
            }
        }
    }

    //dead Send
    public void Send_Dead_Btn()
    {
        //버튼 눌럿을 때 혹시 있을 수 있는 버그 현상 방지책
        if (chatInput.value.Length == 0)
        {
            return;
        }

        Manager.GetInst().inputMessage(chatInput);
        Invoke("chatInput_dead_Excute", 0.035f);
    }

    /// <summary>
    /// Dead chat spends no allowance; in Play only players at HP 0 or below may send, and outside
    /// Play the input is cleared without sending anything.
    /// </summary>
    public void chatInput_dead_Excute()
    {
        int seat = 0;
        int job = 0;
        int hp = 0;

        if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
        {
            seat = mj_hp_1(Manager_play.GetInst().rcTemp[0]);
            job = mj_hp_2(seat + "");
            hp = mj_hp_3(job + "");
        }

        if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play && hp > 0)
        {
            Chat_wait.GetInst().system_sync("죽은 플레이어만 채팅이 가능합니다.");
        }
        else
        {
            if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
            {
                photonView.RPC("Send_Dead", PhotonTargets.All, chatInput.value,
                PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"] + "");
            }
            
            chatInput.value = string.Empty;
        }
    }

    /// <summary>
    /// Sends the literal "..." on the dead channel with the local seat, during Play only.
    /// </summary>
    public void dead_notice()
    {
        if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
        {
            photonView.RPC("Send_Dead", PhotonTargets.All, "...",
            PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"] + "");
        }
    }

    /// <summary>
    /// Every client receives this, but each shows it only if its own player is at HP 0 or below in
    /// Play with ChatObj[1] active, so living players drop it; both the sender nickname and the
    /// seat reach Chat_dead.
    /// </summary>
    [RPC]
    private void Send_Dead(string value1, string value2, PhotonMessageInfo info)
    {
        int seat = 0;
        int job = 0;
        int hp = 0;

        if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
        {
            seat = mj_hp_1(Manager_play.GetInst().rcTemp[0]);
            job = mj_hp_2(seat + "");
            hp = mj_hp_3(job + "");
        }
        if (PhotonNetwork.room != null && hp <= 0 &&
            (int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play &&
            ChatObj[1].active)
        {
            Chat_dead.GetInst().dead_chat_sync(info.sender.name, value1, value2);
        }
    }

    [RPC]
    private void Send_All_Wait(string value, PhotonMessageInfo info)
    {
        // Wait-phase rows show the sender's Photon nickname rather than a seat.
        Chat_wait.GetInst().wait_chat_sync(info.sender.name, value);
    }

    [RPC]
    private void Send_All_Play(string value1, string value2, PhotonMessageInfo info)
    {
        // The seat gets "번" appended; Chat_wait parses that prefix back into a playerList index.
        Chat_wait.GetInst().play_chat_sync(value2 + "번", value1);
    }

    //0 Send
    public void Send_Partner_0_Btn()
    {
        //버튼 눌럿을 때 혹시 있을 수 있는 버그 현상 방지책
        if (chatInput.value.Length == 0)
        {
            return;
        }

        Manager.GetInst().inputMessage(chatInput);
        Invoke("chatInput_partner_0_Excute", 0.035f);
    }

    /// <summary>
    /// Jobs 1, 2 and 8 may send on this channel; the input is cleared whether or not anything was
    /// sent.
    /// </summary>
    private void chatInput_partner_0_Excute()
    {
        if (PhotonNetwork.room == null)
            return;

        if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
        {
            int nT = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];

            int jT = (int)PhotonNetwork.room.customProperties[nT + ""];

            if (jT == 1 || jT == 2 || jT == 8)
            {
                photonView.RPC("Send_Partner_0", PhotonTargets.All, chatInput.value, nT + "");
            }
        }

        chatInput.value = string.Empty;
    }

    /// <summary>
    /// Receivers filter by their own job: 1 and 8 always see it, while 2 sees it only while room
    /// property "S2_1" is above 0. So a job-2 player can send but sees nothing, own messages
    /// included, while S2_1 is 0 or less.
    /// </summary>
    [RPC]
    private void Send_Partner_0(string value1, string value2)
    {
        if (PhotonNetwork.room == null)
            return;

        int nT = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];

        int jT = (int)PhotonNetwork.room.customProperties[nT + ""];

        bool expSW = false;

        if (jT == 2)
        {
            if ((int)PhotonNetwork.room.customProperties["S2_1"] > 0)
                expSW = true;
        }

        if (jT == 1 || jT == 8 || expSW)
        {
            Chat_wait.GetInst().partner_chat_sync(value2 + "번", value1);
        }
    }

    //2 Send
    public void Send_Partner_2_Btn()
    {
        //버튼 눌럿을 때 혹시 있을 수 있는 버그 현상 방지책
        if (chatInput.value.Length == 0)
        {
            return;
        }

        Manager.GetInst().inputMessage(chatInput);
        Invoke("chatInput_partner_2_Excute", 0.035f);
    }

    /// <summary>
    /// Same pattern as channel 0, but only jobs 10 and 11 may send, and receivers check the same
    /// two jobs.
    /// </summary>
    private void chatInput_partner_2_Excute()
    {
        if (PhotonNetwork.room == null)
            return;

        if ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
        {
            int nT = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];

            int jT = (int)PhotonNetwork.room.customProperties[nT + ""];

            if (jT == 10 || jT == 11)
            {
                photonView.RPC("Send_Partner_2", PhotonTargets.All, chatInput.value, nT + "");
            }
        }

        chatInput.value = string.Empty;
    }

    [RPC]
    private void Send_Partner_2(string value1, string value2)
    {
        if (PhotonNetwork.room == null)
            return;

        int nT = (int)PhotonNetwork.room.customProperties[Manager_play.GetInst().rcTemp[0] + "P"];

        int jT = (int)PhotonNetwork.room.customProperties[nT + ""];

        if (jT == 10 || jT == 11)
        {
            Chat_wait.GetInst().partner_chat_sync(value2 + "번", value1);
        }
    }
}
