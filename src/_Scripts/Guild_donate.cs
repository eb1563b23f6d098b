/*
 * Handles donating to the player's guild from a small dialog. open shows the dialog, sets both
 * amount fields to 0 and shows two balances from Manager. donate_gold and donate_gem validate
 * their own field, then share the single flag dsw, so only one donation is in flight at a time.
 * They call gd with type 1 or 2, which posts the amount and reports the server's status.
 */
using UnityEngine;
using System.Collections;

public class Guild_donate : MonoBehaviour {
    public UILabel[] label;
    public UIInput[] input;
    public GameObject donateObj;

    public bool dsw = false;

    public void open()
    {
        donateObj.active = true;
        input[0].value = "0";
        input[1].value = "0";
        label[0].text = Manager.GetInst().numberUnit(Manager.GetInst().ui[4]);
        label[1].text = Manager.GetInst().numberUnit(Manager.GetInst().ui[5]);
    }

    public void close()
    {
        donateObj.active = false;
    }

    public void donate_gold()
    {
        int amount;
        // Only positive integers that fit in an int pass; '0', an empty field, '-5' or 'abc' show
        // a prompt and send nothing. The raw field text, not the parsed number, is what gets sent.
        if (!int.TryParse(input[0].value, out amount) || amount <= 0)
        {
            Manager.GetInst().Message("기부 금액을 입력해 주세요.");
            return;
        }
        if (dsw)
        {
            return;
        }
        dsw = true;
        Manager.GetInst().Message("기부금 입금중 입니다.");
        StartCoroutine(gd(1, input[0].value));
    }

    public void donate_gem()
    {
        int amount;
        if (!int.TryParse(input[1].value, out amount) || amount <= 0)
        {
            Manager.GetInst().Message("기부 금액을 입력해 주세요.");
            return;
        }
        if (dsw)
        {
            return;
        }
        dsw = true;
        Manager.GetInst().Message("기부금 입금중 입니다.");
        StartCoroutine(gd(2, input[1].value));
        
    }

    /// <summary>
    /// Posts the type as i3 and the amount as i4. Status codes: 'gd' means the amount exceeds what
    /// the player holds, 'ex' that the guild is not found, 'st' that donations are under
    /// maintenance, and 'lv' that the level is below 30.
    /// </summary>
    public IEnumerator gd(int type, string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", type.ToString());
        sendData.AddField("i4", value);

        WWW webSite = new WWW(U.R().L[71], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("기부가 완료되었습니다.");
                // On success the currency refresh starts, the guild reload waits 0.2 s in
                // update_delay, and the dialog closes; for every other status the dialog stays
                // open.
                StartCoroutine(Manager.GetInst().update_currency());
                StartCoroutine(update_delay());
                donateObj.active = false;
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("gd"))
            {
                Manager.GetInst().Message("소지금 보다 큰 금액을 기부할 수 없습니다.");
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ex"))
            {
                Manager.GetInst().Message("내 길드를 찾을 수 없습니다.");
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("st"))
            {
                Manager.GetInst().Message("[기부 시스템 점검중]");
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("lv"))
            {
                Manager.GetInst().Message("Lv.30 이상 부터 기부가 가능 합니다.");
            }
            else
            {
                Manager.GetInst().Message("Error(gd)");
            }
            dsw = false;
        }
        else
        {
            // A transport error resends the same type and amount while dsw stays set.
            StartCoroutine(gd(type, value));
        }
    }

    private IEnumerator update_delay()
    {
        yield return new WaitForSeconds(0.2f);
        Guild.GetInst().open();
    }
}
