/*
 * Runs a list panel that loads label entries and a countdown from the server. label_list_Open
 * shows the panel and calls label_list_receive, which starts sll to fill the label_list rows and
 * ut to fetch a time value into timeTemp. Update then counts timeTemp down each frame and shows it
 * in minutes. lsw blocks a second load until sll gets a reply, and both requests restart on a
 * network error.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Label_store : MonoBehaviour {
    public GameObject[] listObj;
    public Label_store_list[] label_list;
    public bool lsw;
    public UILabel updateLabel;
    /// <summary>
    /// Stored as the output of e and read back through d; while it is empty, Update shows no
    /// countdown.
    /// </summary>
    public string timeTemp = string.Empty;

    public void label_list_receive() {
        if(lsw == true)
            return;
        lsw = true;

        StartCoroutine("sll");
        // ut starts under the same lsw guard as sll, but it never clears lsw itself.
        StartCoroutine("ut");
    }

    void Update() {
        if(timeTemp.Length > 0) {
            // Shows the value divided by 60 with at least two digits, so 120 gives "02 분". Each
            // frame subtracts three quarters of the frame time, so the countdown runs slower than
            // real time.
            updateLabel.text = (float.Parse(Manager.GetInst().d(timeTemp)) / 60).ToString("#00") + " 분";
        timeTemp = Manager.GetInst().e((float.Parse(Manager.GetInst().d(timeTemp)) - Time.deltaTime * 0.75f).ToString());
        }
    }


    public void label_list_Open() {
        listObj[0].active = false;
        listObj[1].active = true;
        listObj[2].active = true;

        Gem.GetInst().objList[0].active = false;

        label_list_receive();
    }

    public void label_list_Close() {
        listObj[0].active = false;
        listObj[1].active = false;
        listObj[2].active = false;

         Gem.GetInst().objList[0].active = true;
    }

    public IEnumerator sll() {
        WWW webSite = new WWW(U.R().L[13]);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

                // As in the item list, the last split piece is skipped. Each record sets a
                // nameLabel lc value and the listLabel[1] text, and rows beyond the record count
                // are not cleared.
                for(int a = 0; a < temp.GetLength(0) - 1; a++) {
                    string[] temp2 = Regex.Split(temp[a], Manager.GetInst().unit[1]);
                    (label_list[a].listSprite[0]).GetComponent<nameLabel>().lc = Manager.GetInst().d(temp2[0]);
                    label_list[a].listLabel[1].text = Manager.GetInst().d(temp2[1]);
                }

                listObj[0].active = true;
                listObj[1].active = false;

                lsw = false;
            } else {
                Manager.GetInst().Message("Error(sll)");
                lsw = false;
            }
        } else {
            StartCoroutine("sll");
        }
    }

    public IEnumerator ut() {
        WWW webSite = new WWW(U.R().L[15]);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                // Stored as received after "ok"; Update reads it through d and writes it back
                // through e. A reply without "ok" leaves timeTemp unchanged.
                timeTemp = webSite.text.Trim().ToString().Substring(2);
            }
        } else {
            StartCoroutine("ut");
        }
    }

}
