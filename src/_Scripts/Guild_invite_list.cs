/*
 * One row in the list of guild invitations the player has received, identified by num. accept and
 * reject each use their own flag and post num to the server. Accepting reloads the whole guild
 * view through Guild.open, while rejecting reloads only the list through Guild.list_load. Because
 * the flags are separate, an accept and a reject on the same row can be in flight together.
 */
using UnityEngine;
using System.Collections;

public class Guild_invite_list : MonoBehaviour {
    public UILabel[] label;

    /// <summary>
    /// Sent as i3 by both requests; this class never assigns it, so it must be set before either
    /// button is used.
    /// </summary>
    public string num = string.Empty;

    public bool asw = false;
    public bool rsw = false;

    public void accept()
    {
        if (asw)
        {
            return;
        }
        asw = true;
        StartCoroutine(gia());
    }
    public IEnumerator gia()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", num);

        WWW webSite = new WWW(U.R().L[81], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("길드 가입 완료.");
                Guild.GetInst().open();
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("fu"))
            {
                // 'fu' means the guild is full; the row stays and the accept can be tried again.
                Manager.GetInst().Message("길드원을 더이상 받을 수 없는 길드 입니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(gia)");
            }
            asw = false;
        }
        else
        {
            // Accept reports a transport error and unlocks, whereas reject retries automatically.
            Manager.GetInst().Message("Error(gia)");
            asw = false;
        }
    }

    public void reject()
    {
        if(rsw)
        {
            return;
        }
        rsw = true;
        StartCoroutine(gir());
    }
    public IEnumerator gir()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", num);

        WWW webSite = new WWW(U.R().L[82], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("초대 거절 완료.");
                Guild.GetInst().list_load();
            }
            else
            {
                Manager.GetInst().Message("Error(gir)");
            }
            rsw = false;
        }
        else
        {
            // Retries with rsw still set, so reject stays locked until a reply arrives.
            StartCoroutine(gir());
        }
    }
}
