/*
 * Posts a removal request for the applicant id in num, with two Manager.ui values, to the address
 * in U.R().L[74]. The csw flag lets cancel start only one gac run until a reply arrives, and an
 * "ok" reply reloads the guild list.
 */
using UnityEngine;
using System.Collections;

public class Guild_applicant_list : MonoBehaviour {
    public UILabel[] label;

    public string num = string.Empty;

    public bool csw = false;

    public void cancel()
    {
        if(csw)
        {
            return;
        }
        csw = true;
        StartCoroutine(gac());
    }

    public IEnumerator gac()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", num);

        WWW webSite = new WWW(U.R().L[74], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            Debug.Log(webSite.text.Trim().ToString());
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("가입 신청 삭제 완료");
                Guild.GetInst().list_load();
            }
            else
            {
                Manager.GetInst().Message("Error(gac)");
            }
            csw = false;
        }
        else
        {
            // On a network error gac starts itself again without clearing csw, so cancel keeps
            // ignoring calls.
            StartCoroutine(gac());
        }
    }
}
