/*
 * Lets the player pick a name color with three sliders and submit it. open fills the preview label
 * from PhotonNetwork.playerName and sets the sliders from the stored color in ui[7]: three
 * slash-separated components, read through d. It also sets the nameLabel from ui[6] and starts ccp
 * to load the label[4] text. sliderValue updates the 0–255 readouts and the preview whenever a
 * slider moves. colorChange sends the slider values through cc, which turns the server's
 * two-character code into a message. psw and csw stop ccp and cc from starting twice.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class name_Color_Change : MonoBehaviour {
    public GameObject[] obj;
    public UILabel[] label;
    public UISprite[] sprite;
    public UISlider[] slider;

    public bool psw;
    public bool csw;

    public void open() {
        label[0].text = PhotonNetwork.playerName;
        // ui[7] read through d must give three floats from 0 to 1 separated by "/"; for example,
        // "1/0.2/0" gives the readouts 255, 51 and 0.
        string[] tempColor = Regex.Split(Manager.GetInst().d(Manager.GetInst().ui[7]), "/");
        slider[0].value = float.Parse(tempColor[0]);
        slider[1].value = float.Parse(tempColor[1]);
        slider[2].value = float.Parse(tempColor[2]);

        label[1].text = (slider[0].value * 255).ToString("#0");
        label[2].text = (slider[1].value * 255).ToString("#0");
        label[3].text = (slider[2].value * 255).ToString("#0");

        sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(Manager.GetInst().ui[6]);
        label[0].color = new Color(slider[0].value, slider[1].value, slider[2].value);
        // The outline is a gray equal to one minus the brightest channel. For (1, 0.2, 0) the
        // brightest is 1, so the outline is black; for (0.1, 0.2, 0.1) it is a 0.8 gray.
        float cTemp = label[0].color.r;

        if(cTemp < label[0].color.g)
            cTemp = label[0].color.g;

        if(cTemp < label[0].color.b)
            cTemp = label[0].color.b;

        cTemp = 1 - cTemp;
        label[0].effectColor = new Color(cTemp, cTemp, cTemp);

        obj[0].active = true;
        Gem.GetInst().objList[0].active = false;

        // The panel is shown before this guard, so reopening still refreshes the preview. psw is
        // never cleared, so ccp runs only on the first open.
        if(psw == true)
            return;
        psw = true;

        StartCoroutine("ccp");
    }

    public void close() {
        obj[0].active = false;
        Gem.GetInst().objList[0].active = true;
    }

    /// <summary>
    /// value1 names the channel that moved. The preview is rebuilt from all three sliders either
    /// way, so an unknown name still updates the color.
    /// </summary>
    public void sliderValue(string value1, float value2) {
        if(value1.Equals("R") == true)
            label[1].text = (value2 * 255).ToString("#0");
        else if(value1.Equals("G") == true)
            label[2].text = (value2 * 255).ToString("#0");
        else if(value1.Equals("B") == true)
            label[3].text = (value2 * 255).ToString("#0");

        label[0].color = new Color(slider[0].value, slider[1].value, slider[2].value);
        float cTemp = label[0].color.r;

        if(cTemp < label[0].color.g)
            cTemp = label[0].color.g;

        if(cTemp < label[0].color.b)
            cTemp = label[0].color.b;

        cTemp = 1 - cTemp;
        label[0].effectColor = new Color(cTemp, cTemp, cTemp);
    }

    public void colorChange() {
        if(csw == true)
            return;

        csw = true;
        // The raw slider values are joined with "/", the same layout that open reads back from
        // ui[7].
        string tempColor = slider[0].value + "/" + slider[1].value + "/" + slider[2].value;

        StartCoroutine(cc(tempColor));
    }

    public IEnumerator ccp() {
        WWW webSite = new WWW(U.R().L[37]);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                label[4].text = Manager.GetInst().d(webSite.text.Trim().ToString().Substring(2));
            }
        } else {
            StartCoroutine("ccp");
        }
    }

    /// <summary>
    /// Posts ui[0], ui[1] and e of the color string as i1–i3. On "ok" it refreshes currency and
    /// label data; "dp" means the same color and "gd" means not enough gold. Any server reply
    /// clears csw, and a network error restarts with the same value.
    /// </summary>
    public IEnumerator cc(string value) {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        sendData.AddField("i3", Manager.GetInst().e(value));

        WWW webSite = new WWW(U.R().L[38], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("색상 변경 완료.");

                StartCoroutine(Manager.GetInst().update_currency());
                StartCoroutine(Manager.GetInst().update_label());
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("dp") == true) {
                Manager.GetInst().Message("같은 색상으로 변경하실 수 없습니다.");
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("gd") == true) {
                Manager.GetInst().Message("골드가 부족 합니다.");
            } else {
                Manager.GetInst().Message("Error(cc)");
            }
            csw = false;
        } else {
            StartCoroutine(cc(value));
        }
    }
}
