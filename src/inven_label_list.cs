/*
 * Posts Manager.ui[0], Manager.ui[1] and the code held in the first sprite's nameLabel to a
 * server, then reports the reply as a message. setLabel uses ssw so that only one request runs at
 * a time, and sellOpen passes the same code to inven_label.
 */
using UnityEngine;
using System.Collections;

public class inven_label_list : MonoBehaviour
{
    public UILabel[] label;
    public UISprite[] sprite;

    public bool ssw;

    public void setLabel()
    {
        if (ssw)
            return;
        // Set before the coroutine starts, so repeated calls do nothing until sl clears the flag
        // after a reply.
        ssw = true;
        
        StartCoroutine(sl());
    }

    public void sellOpen()
    {
        inven_label.GetInst().sellOpen(sprite[0].GetComponent<nameLabel>().lc.ToString());
    }

    public IEnumerator sl()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", sprite[0].GetComponent<nameLabel>().lc.ToString());
        WWW webSite = new WWW(U.R().L[25], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            // Only the first two characters of the trimmed reply are compared; on "ok" this code
            // is copied onto the shared myLabel and the labels are refreshed.
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("착용 완료.");
                inven_label.GetInst().myLabel.sprite[0].GetComponent<nameLabel>().lc
                    = sprite[0].GetComponent<nameLabel>().lc.ToString();
                StartCoroutine(Manager.GetInst().update_label());
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
                Manager.GetInst().Message("보관함에 없는 라벨입니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(sl)");
            }
            ssw = false;
        }
        else
        {
            // On a network error the request is retried at once and ssw stays set, so setLabel
            // stays blocked until a reply arrives.
            StartCoroutine(sl());
        }
    }
}
