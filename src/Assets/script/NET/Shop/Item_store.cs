/*
 * Drives a shop panel that loads an item list from the server and shows one item's details on
 * request. open swaps the panel objects and hides Gem's first list object, then sil fetches the
 * list once and fills the isl rows. answerOpen posts one chosen value, and ibr fills the
 * Item_store_answer on obj[3] from the reply. Both requests look for a two-character "ok" prefix,
 * split the rest with Manager's unit separators and restart themselves on a network error. The lsw
 * and rsw flags stop a second request while one is pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class Item_store : MonoBehaviour {
    public Item_store_list[] isl;
    public GameObject[] obj;

    /// <summary>
    /// Set in Awake, so GetInst returns null until an instance has woken, and the last instance to
    /// wake replaces any earlier one.
    /// </summary>
    private static Item_store inst = null;
    public static Item_store GetInst() {
        return inst;
    }

    void Awake() {
        inst = this;
    }

    void OnEnable() {

    }

    /// <summary>
    /// obj[1] stays active until sil succeeds, which then shows obj[0] and hides obj[1].
    /// </summary>
    public void open() {
        obj[0].active = false;
        obj[1].active = true;
        obj[2].active = true;
        obj[3].active = false;

        Gem.GetInst().objList[0].active = false;

        // The panel objects are switched even while a load is running, so reopening during a load
        // only skips the second request.
        if(lsw == true)
            return;

        lsw = true;
        StartCoroutine("sil"); // 아이템 리스트 불러오기

    }

    public void close() {
        Gem.GetInst().objList[0].active = true;
        obj[2].active = false;
    }

    /// <summary>
    /// True while sil is in flight; any server reply clears it, but a network error does not,
    /// because sil restarts.
    /// </summary>
    public bool lsw;

    public IEnumerator sil() {
        WWW webSite = new WWW(U.R().L[47]);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                // The text after "ok" is split into records by unit[2], and the last piece is not
                // read as a record: three pieces fill rows 0 and 1 only.
                string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
                
                for(int a = 0; a < temp.GetLength(0) - 1; a++) {
                    // Each record splits by unit[1] into a sprite name and then label text, and
                    // both pass through d.
                    string[] temp2 = Regex.Split(temp[a], Manager.GetInst().unit[1]);
                    isl[a].sprite[0].spriteName = Manager.GetInst().d(temp2[0]);
                    isl[a].label[0].text = Manager.GetInst().d(temp2[1]);
                }

                // Rows from the last piece's index to the end of isl are blanked so entries from
                // an earlier load don't linger; with three pieces, rows 2 onward are cleared.
                for(int a = temp.GetLength(0) - 1; a < isl.GetLength(0); a++) {
                    isl[a].sprite[0].spriteName = string.Empty;
                    isl[a].label[0].text = string.Empty;
                }

                obj[0].active = true;
                obj[1].active = false;

                lsw = false;
            } else {
                Manager.GetInst().Message("Error(sil)");
                lsw = false;
            }
        } else {
            // lsw stays true during the restart, so open cannot start a parallel load.
            StartCoroutine("sil");
        }
    }

    public bool rsw;

    /// <summary>
    /// rsw blocks a second detail request until ibr gets a server reply.
    /// </summary>
    public void answerOpen(string value) {
        if(rsw == true)
            return;
        rsw = true;

        StartCoroutine(ibr(value));
    }

    public IEnumerator ibr(string value1) {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", value1);

        WWW webSite = new WWW(U.R().L[48], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                // Fields by position, each passed through d: 0 the main sprite, 1 the name, 2
                // label[1], 3 label[3], 4 a count, 5 a currency sprite name.
                string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
                Item_store_answer isa = obj[3].transform.GetComponent<Item_store_answer>();

                isa.label[0].text = Manager.GetInst().d(temp[1]);
                isa.label[1].text = Manager.GetInst().d(temp[2]);

                string countTemp = string.Empty;
                // The count suffix is added only when field 4 is above zero, so 3 gives the name
                // plus " 3개", and 0 leaves the name alone.
                if(Convert.ToInt32(Manager.GetInst().d(temp[4])) > 0) {
                    countTemp = " " + Manager.GetInst().d(temp[4]) + "개";
                }

                isa.label[2].text = Manager.GetInst().d(temp[1]) + countTemp;
                isa.label[3].text = Manager.GetInst().d(temp[3]);
                isa.sprite[0].spriteName = Manager.GetInst().d(temp[0]);
                isa.sprite[1].spriteName = Manager.GetInst().d(temp[5]);

                // label[3] takes currency_color 0, 1 or 2 for gold, diamond or fame; any other
                // name keeps the label's previous color.
                if(Manager.GetInst().d(temp[5]).Equals("gold") == true) {
                    isa.label[3].color = Manager.GetInst().currency_color[0];
                } else if(Manager.GetInst().d(temp[5]).Equals("diamond") == true) {
                    isa.label[3].color = Manager.GetInst().currency_color[1];
                } else if(Manager.GetInst().d(temp[5]).Equals("fame") == true) {
                    isa.label[3].color = Manager.GetInst().currency_color[2];
                }

                // obj[3] is shown only after every field has been set.
                obj[3].active = true;
            } else {
                Manager.GetInst().Message("Error(ibr)");
            }
            rsw = false;
        } else {
            StartCoroutine(ibr(value1));
        }
    }
}
