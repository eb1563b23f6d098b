/*
 * Polls web addresses held in inspector fields and keeps the results in static fields. a()
 * downloads u, splits the trimmed text on "/" into v, i and n, and repeats every t seconds through
 * waitAndReload. Update starts st(0) once; it stores the number after an "ok" reply in temp[0],
 * and t seconds later, through t2, st(1) fills temp[1] for Update to compare. bc posts Manager
 * ui[0] and ui[1] as a form and fills bt, bn, br and bd from the reply.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class ChatCliant : MonoBehaviour
{
    public static float v;

    public static string i;

    public static string n;

    //num A
    public string u;

    //Time
    public float t;

    //num B
    public string tu;

    //BSTitle
    public string bt;

    //BNotice
    public string bn;

    //BReward
    public string br;

    //BDate
    public string bd;

    /// <summary>
    /// Shared by every instance: temp[0] is 0 before the first request, 1 while st(0) is pending,
    /// then holds the returned value.
    /// </summary>
    public static int[] temp = new int[2];

    //봇 온/오프
    public static bool sw = false;

    //broswerNotice값 List화
    public string[] brList;

    //Object Syn
    private static ChatCliant inst = null;

    public static ChatCliant GetInst()
    {
        return inst;
    }

    private void Awake()
    {
        inst = this;
    }

    // Use this for initialization
    private void Start()
    {
        StartCoroutine(a());
    }

    // Update is called once per frame
    private void Update()
    {
        if (temp[0] == 0)
        {
            // Setting temp[0] to 1 first stops later frames from starting st(0) again before the
            // reply arrives.
            temp[0] = 1;

            StartCoroutine(st(0));

            // Together the two tests require ui[0] to be at least 2 characters long.
            if (Manager.GetInst().ui[0].Length > 0 && Manager.GetInst
                                        ().ui[0].Length > 1)
            {
                StartCoroutine(bc());
            }
        }
        else if (temp[0] > 1 && temp[1] > 1)
        {
            // Example: t = 60 gives a limit of 45, and values 1000 and 1040 differ by 40, so sw
            // becomes true. A larger gap resets temp to zeros, which restarts the whole check next
            // frame; sw is never set back to false here.
            if (temp[1] - temp[0] <
                System.Convert.ToInt32((t * 0.75f).ToString("#0")))
            {
                sw = true;
            }
            else
            {
                temp = new int[2];
            }
        }
    }

    public IEnumerator a()
    {
        WWW webSite = new WWW(u);
        yield return webSite;

        if (webSite.error == null)
        {
            string[] temp = Regex.Split(webSite.text.Trim().ToString(), "/");

            // Needs at least three "/"-separated parts and a numeric first part; otherwise this
            // throws and the coroutine stops without rescheduling.
            v = System.Convert.ToSingle(temp[0]);
            i = temp[1];
            n = temp[2];

            StartCoroutine(waitAndReload());
        }
        else
        {
            // Errors retry at once, with no delay.
            StartCoroutine(a());
        }
    }

    public IEnumerator st(int value)
    {
        WWW webSite = new WWW(tu);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().StartsWith("ok"))
            {
                // A reply not starting with "ok" leaves temp[value] unchanged and schedules
                // nothing further.
                temp[value] = System.Convert.ToInt32(webSite.text.Trim().ToString().Substring(2));

                if (value == 0)
                {
                    Invoke("t2", t);
                }
            }
        }
        else
        {
            StartCoroutine(st(value));
        }
    }

    public void t2()
    {
        StartCoroutine(st(1));
    }

    //브라우저 -> br 문자열 어드레스
    // i1:가입자 이메일 / i2:가입자 인증KEY
    public IEnumerator bc()
    {
        WWWForm sendData = new WWWForm();

        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);

        WWW webSite = new WWW(U.R().L[36], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Length > 1)
            {
                if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
                {
                    // The text after "ok" is split on Manager unit[2] and needs at least four
                    // parts. The first part, read through d, picks brList entry 0, 1 or 2 for "i",
                    // "d" or "a"; any other value leaves bt empty.
                    string[] temp = Regex.Split(webSite.text.Trim().ToString().
                                Substring(2), Manager.GetInst().unit[2]);

                    string brTemp = string.Empty;
                    if (Manager.GetInst().d(temp[0]).Equals("i"))
                    {
                        brTemp = brList[0];
                    }
                    else if (Manager.GetInst().d(temp[0]).Equals("d"))
                    {
                        brTemp = brList[1];
                    }
                    else if (Manager.GetInst().d(temp[0]).Equals("a"))
                    {
                        brTemp = brList[2];
                    }

                    bt = brTemp;
                    bn = Manager.GetInst().d(temp[1]);
                    br = Manager.GetInst().d(temp[2]);
                    bd = Manager.GetInst().d(temp[3]) + " 까지";
                }
            }
        }
        else
        {
            StartCoroutine(bc());
        }
    }

    private IEnumerator waitAndReload()
    {
        yield return new WaitForSeconds(t);

        StartCoroutine(a());
    }
}
