/*
 * Runs an email panel that looks up, registers and recovers the account email through form posts.
 * open shows the panel and calls email_info, whose coroutine ei posts the first two Manager ui
 * entries and shows either the returned text or the alternate view. email_register and
 * password_find start er and pf the same way. Each entry point sets its own bool (esw, ersw,
 * pfsw), so repeat calls are ignored until a reply arrives. On a transport error each coroutine
 * restarts itself and its flag stays set; any reply clears the flag.
 */
using UnityEngine;
using System.Collections;

public class Email_Manager : MonoBehaviour {
    public UILabel[] label;
    public UIInput[] input;
    public GameObject[] obj;
    public bool esw;
    public bool ersw;
    public bool pfsw;

    void Start() {
        // obj[0] is switched on once at start. open and close toggle obj[1], while ei picks
        // between obj[2] and obj[3].
        obj[0].active = true;
    }

    public void open() {
        obj[1].active = true;

        // Both views are hidden before the lookup, so neither shows until ei chooses one.
        obj[2].active = false;
        obj[3].active = false;

        email_info();
    }

    public void close() {
         obj[1].active = false;
    }

    public void email_info() {
        if(esw == true)
            return;
        esw = true;
        StartCoroutine("ei");
    }

    public IEnumerator ei() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        WWW webSite = new WWW(U.R().L[95], sendData);
        yield return webSite;
        if(webSite.error == null) {
            // A reply of "ok" followed by more text puts that text in label[0] and shows obj[3]. A
            // bare "ok" shows obj[2] instead.
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                if(webSite.text.Trim().ToString().Substring(2).Length > 0) {
                    label[0].text = webSite.text.Trim().ToString().Substring(2);

                    obj[2].active = false;
                    obj[3].active = true;
                } else {
                    obj[2].active = true;
                    obj[3].active = false;
                }
            } else {
                Manager.GetInst().Message("Error(ei)");
            }
            esw = false;
        } else {
            // The request is resent by restarting the coroutine by name. esw stays true, so
            // email_info calls are still ignored meanwhile.
            StartCoroutine("ei");
        }
    }

    public void email_register() {
        if(ersw == true)
            return;
        ersw = true;
        Manager.GetInst().Message("이메일 작성중...");
        StartCoroutine("er");
    }

    public IEnumerator er() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        // i3 and i4 carry the two input fields. The first two characters of the reply choose the
        // message below.
        sendData.AddField("i3", input[0].value);
        sendData.AddField("i4", input[1].value);

        WWW webSite = new WWW(U.R().L[96], sendData);
        yield return webSite;
        if(webSite.error == null) {
            Debug.Log(webSite.text.Trim().ToString());
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("이메일 등록 완료.");
                // After a successful registration, open reruns the lookup so the panel switches to
                // the view for a stored email.
                open();
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ni") == true) {
                Manager.GetInst().Message("잘못된 이메일 형식입니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("np") == true) {
                Manager.GetInst().Message("비밀번호를 입력해주세요.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("al") == true) {
                Manager.GetInst().Message("이 계정에 이미 등록된 이메일이 있습니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("us") == true) {
                Manager.GetInst().Message("다른 플레이어가 사용중인 이메일 입니다.");
            } else {
                Manager.GetInst().Message("Error(er)");
            }
            // The flag is cleared for every reply, including unknown codes.
            ersw = false;
        } else {
            StartCoroutine("er");
        }
    }

    public void password_find() {
        if(pfsw == true)
            return;
        pfsw = true;

        StartCoroutine("pf");
    }

    public IEnumerator pf() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        WWW webSite = new WWW(U.R().L[97], sendData);
        yield return webSite;
        if(webSite.error == null) {
            // Only the first two characters are compared, so "ok" and "yt" pick the known messages
            // and anything else reports Error(pf).
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("해당 이메일로 비밀번호를 전송하였습니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("yt") == true) {
                Manager.GetInst().Message("하루에 한번만 비밀번호 찾기를 이용하실 수 있습니다.");
            } else {
                Manager.GetInst().Message("Error(pf)");
            }
            pfsw = false;
        } else {
            StartCoroutine("pf");
        }
    }
}
