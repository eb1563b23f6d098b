/*
 * Drives a buy-and-sell dialog for a currency, using the values Gem caches in
 * Manager.currencyInfo. currencyOpen fills three labels from currencyInfo[0..2] through Manager.d
 * and hides Gem's main list. buyOpen and sellOpen check the typed amount, show the confirmation
 * panel and compute a total. buyDiaBtn and sellDiaBtn then post the confirmed amount through bd or
 * sd. Every reply resets the dialog with cancelBtn, and success also starts
 * Manager.update_currency; bdsw and sdsw block a second post while one is pending.
 */
using UnityEngine;
using System;
using System.Collections;

public class Currency_buy : MonoBehaviour {
    public GameObject[] obj;
    public UILabel[] label;
    public UIInput[] input;
    public GameObject[] answerObj;
    public UILabel[] answer_buy;
    public UILabel[] answer_sell;

    public bool bdsw;
    public bool sdsw;

    public void currencyOpen() {
        obj[0].active = true;
        Gem.GetInst().objList[0].active = false;
        input[0].value = string.Empty;
        input[1].value = string.Empty;

        label[0].text = Manager.GetInst().d(Manager.GetInst().currencyInfo[0]);
        label[1].text = Manager.GetInst().d(Manager.GetInst().currencyInfo[1]);
        // Only label[2] gets a percent sign appended.
        label[2].text = Manager.GetInst().d(Manager.GetInst().currencyInfo[2]) + "%";
    }

    public void currencyClose() {
        obj[0].active = false;
        Gem.GetInst().objList[0].active = true;
    }

    public void buyOpen() {
        if(input[0].value.Length == 0) {
            Manager.GetInst().Message("구매 수량을 입력해주세요.");
            return;
        }

        // answerObj[0] is shown for both actions, answerObj[1] only for buying and answerObj[2]
        // only for selling.
        answerObj[0].active = true;
        answerObj[1].active = true;
        answerObj[2].active = false;

        answer_buy[0].text = input[0].value;
        // The total is the amount times the number shown in label[1]. For example, 3 typed with
        // label[1] reading 150 gives 450.
        int temp = Convert.ToInt32(answer_buy[0].text) * Convert.ToInt32(label[1].text);
        answer_buy[1].text = temp.ToString();
    }

    public void sellOpen() {
        if(input[1].value.Length == 0) {
            Manager.GetInst().Message("판매 수량을 입력해주세요.");
            return;
        }

        answerObj[0].active = true;
        answerObj[1].active = false;
        answerObj[2].active = true;

        answer_sell[0].text = input[1].value;
        // Selling multiplies by the same label[1] value as buying.
        int temp = Convert.ToInt32(answer_sell[0].text) * Convert.ToInt32(label[1].text);
        answer_sell[1].text = temp.ToString();
    }

    public void cancelBtn() {
        answerObj[0].active = false;
        answerObj[1].active = false;
        answerObj[2].active = false;

        // This resets both inputs and the four answer labels to "0", which are the values bd and
        // sd read from.
        input[0].value = string.Empty;
        input[1].value = string.Empty;

        answer_buy[0].text = "0";
        answer_buy[1].text = "0";

        answer_sell[0].text = "0";
        answer_sell[1].text = "0";
    }

    public void buyDiaBtn() {
        // The message is shown even when a purchase is pending. Only the coroutine start is
        // blocked by bdsw.
        Manager.GetInst().Message("핑크 다이아 구매중 입니다.");
        if(bdsw == true)
            return;

        bdsw = true;
        StartCoroutine("bd");
    }

    public void sellDiaBtn() {
        Manager.GetInst().Message("핑크 다이아 판매중 입니다.");
        if(sdsw == true)
            return;

        sdsw = true;
        StartCoroutine("sd");
    }

    public IEnumerator bd() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        // The amount sent is the copy buyOpen placed in answer_buy[0], not the live input field.
        sendData.AddField("i3", answer_buy[0].text);

        WWW webSite = new WWW(U.R().L[22], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("핑크 다이아 구매 완료.");

                StartCoroutine(Manager.GetInst().update_currency());
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("gd") == true) {
                // For a "gd" reply, the text after the code is placed before the shortage message.
                Manager.GetInst().Message(webSite.text.Trim().ToString().Substring(2) + " 골드가 부족 합니다.");
            } else {
                Manager.GetInst().Message("Error(bd)");
            }

            // cancelBtn runs for every reply, closing the confirmation and resetting the amounts
            // before the flag clears.
            cancelBtn();
            bdsw = false;
        } else {
            StartCoroutine("bd");
        }
    }

    public IEnumerator sd() {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        sendData.AddField("i3", answer_sell[0].text);

        WWW webSite = new WWW(U.R().L[23], sendData);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                Manager.GetInst().Message("핑크 다이아 판매 완료.");
                
                StartCoroutine(Manager.GetInst().update_currency());
            } else if(webSite.text.Trim().ToString().Substring(0, 2).Equals("gd") == true) {
                // On the sell side, "gd" reports that the amount exceeds what is held.
                Manager.GetInst().Message("소지하신 핑크 다이아보다 판매량이 더 많습니다.");
            } else {
                Manager.GetInst().Message("Error(sd)");
            }
            cancelBtn();
            sdsw = false;
        } else {
            StartCoroutine("sd");
        }
    }
}
