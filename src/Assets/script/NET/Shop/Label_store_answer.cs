/*
 * Confirms buying a name label. change_label posts the lc value from sprite[0]'s nameLabel through
 * bl and reports the server's two-letter status code. csw blocks a second purchase until a reply
 * arrives. After any reply, closeDisplay hides the popup 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Label_store_answer : MonoBehaviour {
    public GameObject obj;
    public GameObject[] closeObj;
    public UISprite[] sprite;
    public UILabel[] label;

    private bool csw;

    public void change_label() {
        if(csw == true)
            return;

        csw = true;
        Manager.GetInst().Message("라벨 구입중 입니다.");
        // lc is read once and passed as value1, so a retry resends the same value even if the
        // sprite changes meanwhile.
        StartCoroutine(bl(sprite[0].GetComponent<nameLabel>().lc.ToString()));
    }
    
    public void close() {
        gameObject.active = false;
    }

    public IEnumerator bl(string value1) {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        sendData.AddField("i3", value1);

        WWW webSite = new WWW(U.R().L[14], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("라벨 구입 완료.");

                // update_currency is started only for "ok". The other codes just show a message.
                StartCoroutine(Manager.GetInst().update_currency());
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("gd") == true) {
                Manager.GetInst().Message("핑크 다이아가 부족합니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("dp") == true) {
                Manager.GetInst().Message("보관함에 있는 라벨은 구입할 수 없습니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("fu") == true) {
                Manager.GetInst().Message("보관함이 가득 찼습니다.");
            } else {
                Manager.GetInst().Message("Error(cl)");
            }
            csw = false;

            // closeDisplay is scheduled only after a reply. On a transport error the popup stays
            // open and bl is restarted with the same value1.
            StartCoroutine(this.closeDisplay());
        } else {
            StartCoroutine(bl(value1));
        }
    }

    private IEnumerator closeDisplay() {
        yield return new WaitForSeconds(0.1f);
        gameObject.active = false; 
    }
}
