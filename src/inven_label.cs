/*
 * Shows the player's name labels and lets them buy more capacity or discard a label. OnEnable
 * resets the view with ill[0] always shown and the rest hidden, then, unless lsw marks a load in
 * progress, starts mli for owned labels and capacity and liep for the expansion price table.
 * expandBtn posts through lie and sellBtn through ls; esw and ssw keep each from being sent twice
 * while waiting. Labels are identified by the lc string on their nameLabel component, and "1" is
 * refused for discarding.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class inven_label : MonoBehaviour
{
    public inven_label_list[] ill;
    public inven_label_list myLabel;
    public UILabel[] label;
    public GameObject[] obj;
    public bool lsw;

    /// <summary>
    /// Raw capacity value from mli; expandOpen passes it through d and Convert.ToInt32, so it needs
    /// a loaded value before the dialog opens.
    /// </summary>
    public string c_count = string.Empty;
    public string[] e_count;
    public string[] e_price;
    public UILabel[] e_label;
    public GameObject[] e_obj;

    public inven_label_list s_label;
    public GameObject[] s_obj;

    public bool esw;
    public bool ssw;

    private static inven_label inst = null;

    public static inven_label GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    void OnEnable()
    {
        myLabel.label[0].text = PhotonNetwork.playerName;
        myLabel.sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(Manager.GetInst().ui[6]);
        for (int i = 0; i < ill.GetLength(0); i++)
        {
            ill[i].label[0].text = PhotonNetwork.playerName;
            ill[i].gameObject.SetActive(false);
        }
        ill[0].gameObject.SetActive(true);
        label[0].text = "?";
        label[1].text = "/ ?";
        obj[0].SetActive(true);
        obj[1].SetActive(false);

        if (lsw)
            return;
        lsw = true;

        StartCoroutine(mli());
        StartCoroutine(liep());
    }

    public void expandOpen()
    {
        for (int i = 0; i < e_count.GetLength(0); i++)
        {
            // Looks for the price of capacity + 1: if c_count gives 5, the entry whose count
            // equals "6" supplies the label text; without a match the text is left unchanged.
            if (Manager.GetInst().d(e_count[i]).Equals(
                (Convert.ToInt32(Manager.GetInst().d(c_count)) + 1).ToString()))
            {
                e_label[0].text = Manager.GetInst().d(e_price[i]);
            }
        }
        e_obj[0].SetActive(true);
    }

    public void expandClose()
    {
        e_label[0].text = "0";
        e_obj[0].SetActive(false);
    }

    public void expandBtn()
    {
        if (esw)
            return;
        esw = true;

        StartCoroutine(lie());
    }

    public void sellOpen(string value)
    {
        s_label.label[0].text = PhotonNetwork.playerName;
        // The chosen label code lives on the preview s_label; sellBtn reads it back from there and
        // sellClose clears it.
        s_label.sprite[0].GetComponent<nameLabel>().lc = value;
        s_obj[0].SetActive(true);
    }

    public void sellClose()
    {
        s_label.sprite[0].GetComponent<nameLabel>().lc = string.Empty;
        s_obj[0].SetActive(false);
    }

    public void sellBtn()
    {
        // Label "1" is refused before the ssw check, so this message appears on every press.
        if (s_label.sprite[0].GetComponent<nameLabel>().lc.Equals("1"))
        {
            Manager.GetInst().Message("기본 라벨은 버리실 수 없습니다.");
            return;
        }

        if (ssw)
            return;
        ssw = true;

        StartCoroutine(ls(s_label.sprite[0].GetComponent<nameLabel>().lc.ToString()));
    }

    public IEnumerator mli()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[24], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                string[] temp =
                    Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

                // ill[i] takes temp[i] from index 1, so ill[0] keeps its fixed entry and the last
                // split element is skipped. label[0] counts ill[0] plus the loaded labels:
                // "ok5<sep>A<sep>B<sep>" splits into ["5","A","B",""], fills ill[1] and ill[2],
                // and shows 3, with "/ " plus d of "5" as capacity.
                for (int i = 1; i < (temp.GetLength(0) - 1); i++)
                {
                    ill[i].sprite[0].GetComponent<nameLabel>().lc = Manager.GetInst().d(temp[i]);
                    ill[i].gameObject.SetActive(true);
                }

                label[0].text = (temp.GetLength(0) - 1).ToString();

                c_count = temp[0];
                label[1].text = "/ " + Manager.GetInst().d(temp[0]);
            }
            else
            {
                Manager.GetInst().Message("Error(mli)");
            }

            // Loading ends on any reply without a transport error, clearing lsw for the next
            // OnEnable.
            obj[0].SetActive(false);
            obj[1].SetActive(true);
            lsw = false;
        }
        else
        {
            StartCoroutine(mli());
        }
    }

    public IEnumerator liep()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[26], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                string[] temp =
                    Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

                // Same layout as the item price table: the trailing element is dropped and each
                // entry split by unit[1] into count and price.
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
                Manager.GetInst().Message("Error(liep)");
            }
        }
        else
        {
            StartCoroutine(liep());
        }
    }

    /// <summary>
    /// An "ok" reply refreshes currency and reruns OnEnable; "gd" reports too little gold. Any
    /// reply without a transport error closes the dialog and clears esw; a transport error retries.
    /// </summary>
    public IEnumerator lie()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[27], sendData);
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
                Manager.GetInst().Message("Error(lie)");
            }
            expandClose();
            esw = false;
        }
        else
        {
            StartCoroutine(lie());
        }
    }

    /// <summary>
    /// Sends the label code as i3 to entry 28 of U.R().L; an "ex" reply means the label is not in
    /// storage.
    /// </summary>
    public IEnumerator ls(string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", value);
        WWW webSite = new WWW(U.R().L[28], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("제거 완료.");
                StartCoroutine(Manager.GetInst().update_label());
                OnEnable();

                // Runs after OnEnable has reset myLabel from ui[6], so if that value still names
                // the removed label, the display falls back to "1".
                if (myLabel.sprite[0].GetComponent<nameLabel>().lc.Equals(value))
                {
                    myLabel.sprite[0].GetComponent<nameLabel>().lc = "1";
                }
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
                Manager.GetInst().Message("보관함에 없는 라벨 입니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(ls)");
            }
            sellClose();
            ssw = false;
        }
        else
        {
            StartCoroutine(ls(value));
        }
    }
}
