/*
 * Backs one row of a guild applicant list, with accept and reject actions for the applicant given
 * by num. Each action posts ui[0], ui[1] and num, then shows the server's outcome as a message. On
 * success, accept reopens Guild and reloads the admin applicant list, while reject only reloads
 * the list. asw and rsw stop either action from running twice at once, and both coroutines restart
 * on a network error.
 */
using UnityEngine;
using System.Collections;

public class Admin_guild_applicant_list : MonoBehaviour {
    public UILabel[] label;
    public bool asw;
    public bool rsw;
    /// <summary>
    /// Sent as i3 by both requests, so it must be set before accept or reject is called.
    /// </summary>
    public string num = string.Empty;

    public void accept() {
        if(asw == true)
            return;

        asw = true;
        StartCoroutine("gaa");
    }

    public IEnumerator gaa() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", num);

        WWW webSite = new WWW(U.R().L[83], sendData);
        yield return webSite;
        if(webSite.error == null) {
            // "fu" (guild full) and "al" (player already in a guild) only show a message; the list
            // is refreshed only on "ok".
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("길드 가입 신청 수락 완료.");
                Guild.GetInst().open();
                Guild_admin.GetInst().admin_applicant_list();
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("fu") == true) {
                Manager.GetInst().Message("길드원을 더이상 받을 수 없습니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("al") == true) {
                Manager.GetInst().Message("이미 길드가 있는 플레이어 입니다.");
            } else {
                Manager.GetInst().Message("Error(gaa)");
            }

            // Any server reply clears asw, but a network error does not, because the restart keeps
            // the action pending.
            asw = false;
        } else {
            StartCoroutine("gaa");
        }
    }

    public void reject() {
        if(rsw == true)
            return;

        rsw = true;
        StartCoroutine("gar");
    }

   public IEnumerator gar() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", num);

        WWW webSite = new WWW(U.R().L[84], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("길드 가입 신청 거절 완료.");
                // Unlike accept, this does not reopen Guild.
                Guild_admin.GetInst().admin_applicant_list();
            } else {
                Manager.GetInst().Message("Error(gar)");
            }

            rsw = false;
        } else {
            StartCoroutine("gar");
        }
    }
}
