/*
 * Fills the item inventory panel from the server and handles buying one more slot. OnEnable resets
 * the expansion dialog and shows obj[0] while mii loads items and the open count and iiep loads
 * the slot price table; lsw stops a second load from starting before mii finishes. expandOpen
 * looks up the price of the next slot, and expandBtn sends the purchase through iie, which reloads
 * the panel on success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class inven_item : MonoBehaviour
{
    public inven_item_list[] iil;
    public GameObject[] obj;

    public int count;
    public string[] e_count;
    public string[] e_price;
    public UILabel[] e_label;

    public bool lsw;
    public bool esw;

    private static inven_item inst = null;

    public static inven_item GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    void OnEnable()
    {
        e_label[0].text = "?";
        obj[2].SetActive(false);

        obj[0].SetActive(true);
        obj[1].SetActive(false);

        if(lsw)
            return;
        lsw = true;

        StartCoroutine(mii());
        StartCoroutine(iiep());
    }

    public void expandOpen()
    {
        for (int i = 0; i < e_count.GetLength(0); i++)
        {
            // Prices are matched by slot number, not array position: with count 3 it searches for
            // the entry whose e_count, after Manager's d, equals "4". Without a match the label
            // keeps "?".
            if (Manager.GetInst().d(e_count[i]).Equals((count + 1).ToString()))
            {
                e_label[0].text = Manager.GetInst().d(e_price[i]);
            }
        }
        obj[2].SetActive(true);
    }

    public void expandClose()
    {
        e_label[0].text = "?";
        obj[2].SetActive(false);
    }

    public void expandBtn()
    {
        if(esw)
            return;
        esw = true;
        StartCoroutine(iie());
    }

    /// <summary>
    /// After "ok", temp[0] holds the open count and the last split element is skipped; each element
    /// from index 1 is split by unit[1] into sprite name and label text for slot i-1. The count
    /// then sets sprite[1] per slot: with open 3 and five slots, slots 0–2 hide it and 3–4 show it.
    /// </summary>
    public IEnumerator mii()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[44], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().StartsWith("ok"))
            {
                string[] temp =
                    Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

                for (int i = 1; i < (temp.GetLength(0) - 1); i++)
                {
                    string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);

                    iil[i - 1].sprite[0].spriteName = Manager.GetInst().d(temp2[0]);
                    iil[i - 1].label[0].text = Manager.GetInst().d(temp2[1]);
                    iil[i - 1].sprite[1].gameObject.SetActive(false);
                }

                int open = Convert.ToInt32(Manager.GetInst().d(temp[0]));
                for (int i = 0; i < open; i++)
                {
                    iil[i].sprite[1].gameObject.SetActive(false);
                }
                for (int i = open; i < iil.GetLength(0); i++)
                {
                    iil[i].sprite[1].gameObject.SetActive(true);
                }
                count = open;
            }
            else
            {
                Manager.GetInst().Message("Error(mii)");
            }

            // Loading ends on any reply without a transport error, so lsw is cleared and obj[1]
            // shown even after an error reply.
            obj[0].SetActive(false);
            obj[1].SetActive(true);
            lsw = false;
        }
        else
        {
            StartCoroutine(mii());
        }
    }

    public IEnumerator iiep()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[45], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                string[] temp =
                    Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

                // Arrays are sized one less than the split result, dropping the trailing element;
                // each entry is split by unit[1] into slot count and price, both kept raw for
                // expandOpen to pass through d.
                e_count = new string[temp.GetLength(0) - 1];
                e_price = new string[temp.GetLength(0) - 1];

                for (int i = 0; i < e_count.GetLength(0); i++)
                {
                    string[] temp2 =
                        Regex.Split(temp[i], Manager.GetInst().unit[1]);
                    e_count[i] = temp2[0];
                    e_price[i] = temp2[1];
                }
            }
            else
            {
                Manager.GetInst().Message("Error(iiep)");
            }
        }
        else
        {
            StartCoroutine(iiep());
        }
    }

    /// <summary>
    /// An "ok" reply refreshes currency and calls OnEnable to reload slots and prices; "gd" reports
    /// too little gold. Every reply without a transport error closes the dialog and clears esw; a
    /// transport error retries.
    /// </summary>
    public IEnumerator iie()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[46], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("확장 완료.");
                StartCoroutine(Manager.GetInst().update_currency());
                OnEnable();
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("gd"))
            {
                Manager.GetInst().Message("골드가 부족 합니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(iie)");
            }
            expandClose();
            esw = false;
        }
        else
        {
            StartCoroutine(iie());
        }
    }
}
