/*
 * Runs the job enchant screen: an animated gem sequence, a server request, and a success or
 * failure result. enchant locks with esw, hides both buttons, hides the previous result, and
 * restarts the gem's scale, alpha and position tweens. anim0, anim1, je_excute and show_eBtn are
 * separate public steps of the sequence. A success refreshes the info panel's job data, and a
 * failure or shortage refreshes currency. show_eBtn always brings back exit, and brings back
 * enchant only when no success was recorded.
 */
using UnityEngine;
using System.Collections;

public class job_enchant : MonoBehaviour
{
    public GameObject gemObj;
    public GameObject resultObj;
    public GameObject loadingObj;
    public GameObject Result;
    public GameObject eBtn;
    public GameObject exitBtn;

    public UILabel[] label;
    public UISprite[] sprite;

    public bool esw = false;

    /// <summary>
    /// Sent as i3 by je; it must be set before the request runs.
    /// </summary>
    public string num = string.Empty;

    /// <summary>
    /// Holds 'su' after a success and is empty otherwise; show_eBtn reads it to decide whether
    /// enchanting may be repeated.
    /// </summary>
    public string resultTemp = string.Empty;

    public void enchant()
    {
        if(esw)
        {
            return;
        }
        esw = true;

        Manager.GetInst().soundEffectExcute(7, 1);

        resultTemp = string.Empty;

        eBtn.active = false;
        exitBtn.active = false;

        // Result starts at zero scale, so the previous outcome stays hidden until je's tween grows
        // it again.
        Result.transform.localScale = new Vector3(0, 0, 0);

        loadingObj.active = true;
        loadingObj.transform.GetComponent<UISprite>().enabled = false;

        resultObj.transform.localScale = new Vector3(1, 1, 1);

        // Setting the scale tween to grow from 1 to 3 also marks the first stage: anim0 recognizes
        // it by the 'to' value of (3,3,3) and switches the tween to shrink from 3 to 0.
        gemObj.transform.GetComponent<TweenScale>().from = new Vector3(1, 1, 1);
        gemObj.transform.GetComponent<TweenScale>().to = new Vector3(3, 3, 3);

        gemObj.transform.GetComponent<TweenScale>().ResetToBeginning();
        gemObj.transform.GetComponent<TweenScale>().ResetToBeginning();
        gemObj.transform.GetComponent<TweenAlpha>().ResetToBeginning();
        gemObj.transform.GetComponent<TweenAlpha>().ResetToBeginning();
        gemObj.transform.GetComponent<TweenPosition>().ResetToBeginning();
        gemObj.transform.GetComponent<TweenPosition>().ResetToBeginning();

        gemObj.transform.GetComponent<TweenAlpha>().enabled = true;
        gemObj.transform.GetComponent<TweenPosition>().enabled = true;
        gemObj.transform.GetComponent<TweenScale>().enabled = true;

        // resultObj shows sprite[0], the same sprite used for a failed result.
        resultObj.transform.GetComponent<UISprite>().spriteName = sprite[0].spriteName;

        gemObj.active = true;
    }

    public void anim0()
    {
        // Acts only during the grow stage; once 'to' is (0,0,0), further calls do nothing, so the
        // shrink starts once per enchant.
        if (gemObj.transform.GetComponent<TweenScale>().to == new Vector3(3, 3, 3))
        {
            gemObj.transform.GetComponent<TweenScale>().from = new Vector3(3, 3, 3);
            gemObj.transform.GetComponent<TweenScale>().to = new Vector3(0, 0, 0);
            gemObj.transform.GetComponent<TweenScale>().ResetToBeginning();
            gemObj.transform.GetComponent<TweenScale>().ResetToBeginning();
            gemObj.transform.GetComponent<TweenScale>().enabled = true;
        }
    }

    public void anim1()
    {
        // Starts resultObj's scale tween and reveals the loading sprite that enchant hid.
        resultObj.transform.GetComponent<TweenScale>().ResetToBeginning();
        resultObj.transform.GetComponent<TweenScale>().ResetToBeginning();
        resultObj.transform.GetComponent<TweenScale>().enabled = true;
        loadingObj.transform.GetComponent<UISprite>().enabled = true;
    }

    public void je_excute()
    {
        StartCoroutine(je());
    }

    public void show_eBtn()
    {
        // After a success the enchant button stays hidden, leaving only exit.
        if(resultTemp.Length == 0)
        {
            eBtn.active = true;
        }
        exitBtn.active = true;
    }

    public void exit()
    {
        gameObject.active = false;
    }

    public IEnumerator je()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", num);

        WWW webSite = new WWW(U.R().L[20], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            // Cleared again so that any reply other than 'su' leaves it empty.
            resultTemp = string.Empty;

            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("su"))
            {
                Result.transform.GetComponent<TweenScale>().ResetToBeginning();
                Result.transform.GetComponent<TweenScale>().ResetToBeginning();
                Result.transform.GetComponent<TweenScale>().enabled = true;
                Result.transform.GetComponent<UISprite>().spriteName = sprite[1].spriteName;
                resultTemp = "su";

                // jsw is set before mji is started directly, so an infoOpen during this refresh
                // does not start a second fetch.
                info.GetInst().jsw = true;
                StartCoroutine(info.GetInst().mji());
                Manager.GetInst().soundEffectExcute(8, 1);
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("fa"))
            {
                Result.transform.GetComponent<TweenScale>().ResetToBeginning();
                Result.transform.GetComponent<TweenScale>().ResetToBeginning();
                Result.transform.GetComponent<TweenScale>().enabled = true;
                Result.transform.GetComponent<UISprite>().spriteName = sprite[0].spriteName;

                StartCoroutine(Manager.GetInst().update_currency());
                Manager.GetInst().soundEffectExcute(9, 0.2f);
            }
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("gd"))
            {
                // 'gd' means the player lacks the enchant currency; no result animation plays, so
                // the exit button is shown here.
                Manager.GetInst().Message("'핑크 다이아'가 부족 합니다.");
                StartCoroutine(Manager.GetInst().update_currency());
                exitBtn.active = true;
            }
            else
            {
                Manager.GetInst().Message("Error(je)");
                exitBtn.active = true;
            }
            // Every reply unlocks esw and hides the loading object; after 'su' or 'fa', the
            // buttons are left for show_eBtn to restore.
            esw = false;
            loadingObj.active = false;
        }
        else
        {
            Manager.GetInst().Message("Error(je)");
            exitBtn.active = true;
            esw = false;
            loadingObj.active = false;
        }
    }
}
