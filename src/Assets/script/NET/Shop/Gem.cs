/*
 * Singleton shop root that shows its panel and fetches the values that Currency_buy displays. open
 * activates obj and objList[0], hides every other objList entry, and starts cit unless isw shows a
 * fetch is running. cit splits the text after "ok" on Manager.unit[2] and stores the first three
 * pieces in a new Manager.currencyInfo.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Gem : MonoBehaviour {
    public GameObject obj;
    public GameObject[] objList;

    private static Gem inst = null;
    public static Gem GetInst() {
        return inst;
    }

    void Awake() {
        // inst is set in Awake, so GetInst returns null before any Gem wakes.
        inst = this;
    }

    public bool isw;

    public void open() {
        obj.active = true;

        objList[0].active = true;

        for(int a = 1; a < objList.GetLength(0); a++) {
            objList[a].active = false;
        }

        if(isw == true)
            return;
        isw = true;

        StartCoroutine("cit");
    }

    public void close() {
        obj.active = false;
    }

    public IEnumerator cit() {
        WWW webSite = new WWW(U.R().L[21]);
        yield return webSite;
        if(webSite.error == null) {
            if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok") == true) {
                string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
                // The array is sized to the piece count, but only indices 0 to 2 are filled. A
                // reply without "ok" leaves the previous array in place.
                Manager.GetInst().currencyInfo = new string[temp.GetLength(0)];

                Manager.GetInst().currencyInfo[0] = temp[0];
                Manager.GetInst().currencyInfo[1] = temp[1];
                Manager.GetInst().currencyInfo[2] = temp[2];
            }
            isw = false;
        } else {
            StartCoroutine("cit");
        }
    }
}
