/*
 * Fills the player info panel. infoOpen shows the panel and its loading view, fills the name,
 * level sprite and two win/loss records from Manager data, then starts mji unless a fetch is
 * already running. mji requests the per-job records and derives each job's level from the jxp
 * threshold table. It also sets each job's progress bar and bonus percentage from jrw, then swaps
 * the loading view for the content. job_enchant also sets jsw and starts mji directly to refresh
 * after a successful enchant.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class info : MonoBehaviour {
    /// <summary>
    /// iobj[0] toggles the whole panel; iobj[1] is shown while mji runs and iobj[2] is shown after
    /// it finishes.
    /// </summary>
    public GameObject[] iobj;
    public UITexture mimage;
    public job_master[] jobj;
    public bool jsw = false;

    private static info inst = null;

    public static info GetInst()
    {
        return inst;
    }

    public UISprite[] sprite;
    public UILabel[] label;

    void Awake()
    {
        inst = this;
    }

    public void infoOpen()
    {
        iobj[0].active = true;
        iobj[1].active = true;
        iobj[2].active = false;

        sprite[0].spriteName = Manager.GetInst().lv_func(Manager.GetInst().ui[3]).ToString();
        sprite[1].GetComponent<nameLabel>().lc = Manager.GetInst().d(Manager.GetInst().ui[6]);

        label[0].text = PhotonNetwork.playerName;
        // Two win/loss pairs from ui entries 8/9 and 10/11, each passed through d and shown as
        // wins 승, losses 패.
        label[1].text = Manager.GetInst().d(Manager.GetInst().ui[8]) + "승 " + Manager.GetInst().d(Manager.GetInst().ui[9]) + "패";
        label[2].text = Manager.GetInst().d(Manager.GetInst().ui[10]) + "승 " + Manager.GetInst().d(Manager.GetInst().ui[11]) + "패";

        if (jsw)
        {
            return;
        }
        jsw = true;
        StartCoroutine(mji());
    }

    public void infoClose()
    {
        iobj[0].active = false;
    }

    public IEnumerator mji()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        WWW webSite = new WWW(U.R().L[19], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {

                string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);

                // Each record, after d, splits on '/' into: [0] xp, [1] 'wins,losses', [2] an
                // integer used for the gem sprite and the second jrw lookup, and [3] text shown as
                // is. The final split piece is skipped, and record i fills jobj[i].
                for (int i = 0; i < temp.GetLength(0) - 1; i++)
                {
                    string[] temp2 = Regex.Split(Manager.GetInst().d(temp[i]), "/");

                    // Scans jxp from the highest index down and keeps the first index whose
                    // threshold is at most xp, which is the highest level reached: thresholds 0,
                    // 100, 250 with xp 180 give level 1. The 9999 check stops lower matches from
                    // overwriting it.
                    int levelTemp = 9999;

                    for (int j = (Manager.GetInst().jxp.GetLength(0) - 1); j >= 0; j--)
                    {
                        if (levelTemp == 9999 && System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[j])) <= System.Convert.ToInt32(temp2[0]))
                        {
                            levelTemp = j;
                        }
                    }

                    jobj[i].label[0].text = "Lv." + levelTemp;
                    jobj[i].label[1].text = temp2[0] + " xp";
                    string[] temp3 = Regex.Split(temp2[1], ",");
                    jobj[i].label[2].text = temp3[0] + " 승 " + temp3[1] + " 패";
                    // Below the last level, the bar shows progress within the current band:
                    // thresholds 100 and 250 with xp 180 give tExp 150, cExp 70 and a bar of 1 -
                    // 70/150 ≈ 0.53. At the last jxp index there is no next threshold, so the bar
                    // is full.
                    if (Manager.GetInst().jxp.GetLength(0) - 2 >= levelTemp)
                    {
                        int tExp = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[levelTemp + 1])) - System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[levelTemp]));
                        int cExp = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().jxp[levelTemp + 1])) - System.Convert.ToInt32(temp2[0]);

                        jobj[i].bar.value = 1 - (float)cExp / tExp;
                    }
                    else
                    {
                        jobj[i].bar.value = 1;
                    }

                    jobj[i].sprite[2].spriteName = "gem_" + System.Convert.ToInt32(temp2[2]);

                    // The bonus is the jrw entry at the level index plus the entry at field [2];
                    // 0.05 + 0.10 shows +15%, with '#0' rounding to a whole percent.
                    float lvrw = System.Convert.ToSingle(Manager.GetInst().d(Manager.GetInst().jrw[levelTemp]));
                    float enrw = System.Convert.ToSingle(Manager.GetInst().d(Manager.GetInst().jrw[System.Convert.ToInt32(temp2[2])]));
                    float trw = lvrw + enrw;

                    jobj[i].label[3].text = "추가 보상 +" + (trw * 100).ToString("#0") + "%";
                    jobj[i].label[4].text = temp2[3];
                }
            }
            else
            {
                Manager.GetInst().Message("Error(mji)");
            }
            // Whatever the reply, the loading view is swapped for the content and jsw is cleared,
            // so infoOpen can fetch again.
            iobj[1].active = false;
            iobj[2].active = true;
            jsw = false;
        }
        else
        {
            Manager.GetInst().Message("Error(mji)");
            iobj[1].active = false;
            iobj[2].active = true;
            jsw = false;
        }
    }
}
