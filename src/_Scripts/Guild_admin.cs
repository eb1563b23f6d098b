/*
 * Drives the guild administration panel: editing the notice, listing applicants, inviting,
 * expelling and handing over leadership. Each public action checks its inputs and sets its own
 * busy flag, so further clicks are ignored while a request is pending. It then starts a coroutine
 * that posts a form and reads the first two characters of the reply as a status code. For the
 * list, invite, expel and delegate requests, a transport error restarts the same coroutine with
 * the flag still set. Results are written back into the shared Guild instance's labels, slot list
 * and confirm dialog.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Guild_admin : MonoBehaviour {
    /// <summary>
    /// Fields by index: 0 the notice text, 1 the name to invite, 2 the member to expel, 3 the
    /// player to receive leadership.
    /// </summary>
    public UIInput[] input;

    /// <summary>
    /// One busy flag per request type; while a flag is true, its action returns immediately.
    /// </summary>
    public bool wsw = false;
    public bool lsw = false;
    public bool isw = false;
    public bool osw = false;
    public bool dsw = false;

    /// <summary>
    /// Assigned in Awake, so GetInst returns null before this component has awoken, and returns the
    /// most recently awoken instance if there are several.
    /// </summary>
    private static Guild_admin inst = null;

    public static Guild_admin GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Loads the displayed notice from Guild's label[1] into the edit field and empties the other
    /// three fields, so the panel starts with no leftover names.
    /// </summary>
    public void noticeSync()
    {
        input[0].value = Guild.GetInst().label[1].text;
        input[1].value = string.Empty;
        input[2].value = string.Empty;
        input[3].value = string.Empty;
    }

    public void noticeModify()
    {
        // An edit that still matches the displayed notice shows a message and sends nothing.
        if (Guild.GetInst().label[1].text.ToString().Equals(input[0].value))
        {
            Manager.GetInst().Message("수정된 내용이 없습니다.");
            return;
        }
        if (wsw)
        {
            return;
        }
        wsw = true;
        StartCoroutine(gnm(input[0].value));
    }
    /// <summary>
    /// Posts the new notice as i3. On 'ok', both the edit field and Guild's label[1] take the new
    /// text, so resubmitting the same text counts as unchanged. Unlike the other requests in this
    /// class, a transport error shows an error and unlocks instead of retrying.
    /// </summary>
    public IEnumerator gnm(string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", value);

        WWW webSite = new WWW(U.R().L[76], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("길드 공지가 수정되었습니다.");
                input[0].value = value;
                Guild.GetInst().label[1].text = value;
            }
            else
            {
                Manager.GetInst().Message("Error(gnm)");
            }
            wsw = false;
        }
        else
        {
            Manager.GetInst().Message("Error(gnm)");
            wsw = false;
        }
    }

    public void admin_applicant_list()
    {
        if (lsw)
        {
            return;
        }
        lsw = true;
        StartCoroutine(gal());
    }
    /// <summary>
    /// Fetches pending applicants. The text after 'ok' is split on Manager's unit[2] into records,
    /// and each record is split on unit[1] into an id and a label, both passed through Manager's d.
    /// </summary>
    public IEnumerator gal()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        WWW webSite = new WWW(U.R().L[77], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                string[] temp2 = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
                // Hides every slot first, so slots filled by a longer earlier list do not stay
                // visible.
                for (int i = 0; i < Guild.GetInst().admin_applicant_list.GetLength(0); i++)
                {
                    Guild.GetInst().admin_applicant_list[i].gameObject.active = false;
                }
                // The last split piece is skipped, because the reply ends with a separator; three
                // records give four pieces and fill slots 0 to 2. Records beyond the number of
                // slots are dropped.
                for (int i = 0; i < temp2.GetLength(0) - 1 && i < Guild.GetInst().admin_applicant_list.GetLength(0); i++)
                {
                    string[] applicant = Regex.Split(temp2[i], Manager.GetInst().unit[1]);

                    Guild.GetInst().admin_applicant_list[i].num = Manager.GetInst().d(applicant[0]);
                    Guild.GetInst().admin_applicant_list[i].label[0].text = Manager.GetInst().d(applicant[1]);

                    Guild.GetInst().admin_applicant_list[i].gameObject.active = true;
                }
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("nt"))
            {
                // 'nt' means there are no applicants: every slot is hidden and no message is
                // shown.
                for (int i = 0; i < Guild.GetInst().admin_applicant_list.GetLength(0); i++)
                {
                    Guild.GetInst().admin_applicant_list[i].gameObject.active = false;
                }
            }
            else
            {
                Manager.GetInst().Message("Error(gal)");
            }
            lsw = false;
        }
        else
        {
            // A transport error restarts the request without clearing lsw, so the list action
            // stays locked until some attempt gets a reply.
            StartCoroutine(gal());
        }
    }

    public void admin_invite()
    {
        // An empty name sends nothing.
        if (input[1].value.ToString().Length <= 0)
        {
            return;
        }
        if (isw)
        {
            return;
        }
        isw = true;
        StartCoroutine(gi(input[1].value));
    }
    /// <summary>
    /// Posts the name to invite as i3. Only 'ok' clears the field; with 'ex' (player not found) or
    /// 'al' (player already in a guild), the typed name stays in the field.
    /// </summary>
    public IEnumerator gi(string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", value);

        WWW webSite = new WWW(U.R().L[78], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("초대장을 보냈습니다.");
                input[1].value = string.Empty;
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
                Manager.GetInst().Message("플레이어를 찾을 수 없습니다.");
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("al"))
            {
                Manager.GetInst().Message("길드가 있는 플레이어 입니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(gi)");
            }
            isw = false;
        }
        else
        {
            StartCoroutine(gi(value));
        }
    }

    public void admin_out()
    {
        if (input[2].value.ToString().Length <= 0)
        {
            return;
        }
        if (osw)
        {
            return;
        }
        osw = true;
        StartCoroutine(go(input[2].value));
    }
    /// <summary>
    /// Expels the named member. On 'ok', Guild.open reloads the panel; 'ex' means the name is not
    /// in the guild, and 'mm' means the target is the guild leader, who cannot be expelled.
    /// </summary>
    public IEnumerator go(string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", value);

        WWW webSite = new WWW(U.R().L[79], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("길드원을 강퇴하였습니다.");
                input[2].value = string.Empty;
                Guild.GetInst().open();
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
                Manager.GetInst().Message("길드에서 해당 플레이어를 찾을 수 없습니다.");
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("mm"))
            {
                Manager.GetInst().Message("길드장을 강퇴할 수 없습니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(go)");
            }
            osw = false;
        }
        else
        {
            StartCoroutine(go(value));
        }
    }

    /// <summary>
    /// Clears the confirm field on opening, so a phrase typed earlier cannot carry over into a new
    /// confirmation.
    /// </summary>
    public void admin_delegate_comfirm_open()
    {
        Guild.GetInst().comfirmInput[0].value = string.Empty;
        Guild.GetInst().comfirmObj[0].active = true;
    }

    public void admin_delegate_comfirm_close()
    {
        Guild.GetInst().comfirmInput[0].value = string.Empty;
        Guild.GetInst().comfirmObj[0].active = false;
    }

    public void admin_delegate()
    {
        if (input[3].value.ToString().Length <= 0)
        {
            return;
        }
        // Sends only when the confirm field holds exactly 길드장위임; any other text returns silently,
        // with no message.
        if(!Guild.GetInst().comfirmInput[0].value.ToString().Equals("길드장위임"))
        {
            return;
        }
        if (dsw)
        {
            return;
        }
        dsw = true;
        StartCoroutine(gmd(input[3].value));
    }
    /// <summary>
    /// On 'ok', the field and dialog are reset, and Guild.tabCount is set to 0 before tabManager
    /// runs, so tabManager acts on the first tab; open then reloads the guild data.
    /// </summary>
    public IEnumerator gmd(string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", value);

        WWW webSite = new WWW(U.R().L[80], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("길드장을 위임하였습니다.");
                input[3].value = string.Empty;
                admin_delegate_comfirm_close();
                Guild.GetInst().tabCount = 0;
                Guild.GetInst().tabManager();
                Guild.GetInst().open();
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
                Manager.GetInst().Message("길드에서 해당 플레이어를 찾을 수 없습니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(gmd)");
            }
            dsw = false;
        }
        else
        {
            StartCoroutine(gmd(value));
        }
    }
}
