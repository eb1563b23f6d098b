/*
 * Nickname change panel. open clears the input, hides Gem's main list and fetches a value through
 * ncp into label[0]; nameChange posts the typed name through nc. psw and csw stop each request
 * from starting twice. csw clears after any reply, but psw is never cleared, so ncp runs only on
 * the first open.
 */
using UnityEngine;
using System.Collections;

public class name_Change : MonoBehaviour {
    public GameObject[] obj;
    public UILabel[] label;
    public UIInput[] input;

    public bool psw;
    public bool csw;

    public void open() {
        input[0].value = string.Empty;
        obj[0].active = true;

        Gem.GetInst().objList[0].active = false;

        if(psw == true)
            return;
        psw = true;

        StartCoroutine(ncp());
    }

    public void close() {
        obj[0].active = false;
        Gem.GetInst().objList[0].active = true;
    }

    public void nameChange() {
        // An empty name is ignored without a message.
        if(input[0].value.Length == 0)
            return;

        if(csw == true)
            return;
        csw = true;

        StartCoroutine(nc(input[0].value));
    }

    public IEnumerator ncp() {
        WWW webSite = new WWW(U.R().L[39]);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                label[0].text = Manager.GetInst().d(webSite.text.Trim().ToString().Substring(2));
            }
        } else {
            StartCoroutine("ncp");
        }
    }

    public IEnumerator nc(string value) {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        // The name is passed through Manager.e before sending, while the raw value is kept for the
        // retry.
        sendData.AddField("i3", Manager.GetInst().e(value));

        WWW webSite = new WWW(U.R().L[40], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("닉네임 변경 완료.");

                // On success, update_currency and un start as separate coroutines and are not
                // awaited. The input is cleared only here, so a rejected name stays in the field.
                StartCoroutine(Manager.GetInst().update_currency());
                StartCoroutine(Manager.GetInst().un());

                input[0].value = string.Empty;
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("dp") == true) {
                Manager.GetInst().Message("이미 있는 닉네임 입니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("gd") == true) {
                Manager.GetInst().Message("골드가 부족 합니다.");
            } else {
                Manager.GetInst().Message("Error(nc)");
            }
            csw = false;
        } else {
            StartCoroutine(nc(value));
        }
    }
}
