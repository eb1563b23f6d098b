/*
 * Handles a once-per-period attendance check against a server and shows its result in the UI. On
 * start, attend_info posts the two values Manager.ui[0] and ui[1] to the address in U.R().L[29],
 * then shows obj[0] for an "ok" reply and hides it for "no". attendBtn starts attend, which posts
 * the same fields to L[30]; an "ok" reply refreshes currency, hides obj[0], opens a page and shows
 * a delayed reward message. A network error restarts the same coroutine at once, with no delay or
 * retry limit.
 */
using UnityEngine;
using System.Collections;

public class Attend : MonoBehaviour {
	#region INSTANCE
	/// <summary>
	/// Set in Awake, so GetInst returns null until this component has woken.
	/// </summary>
	private static Attend inst = null;
	public static Attend GetInst()
	{
		return inst;
	}
	#endregion

	public GameObject[] obj;
	/// <summary>
	/// True while an attend request is pending; it is cleared only when the server answers, so a
	/// network-error retry keeps further presses blocked.
	/// </summary>
	public bool asw;

	void Awake()
	{
		inst = this;
	}

	void Start()
	{
		StartCoroutine(attend_info());
	}

	public void attendBtn()
	{
		if(asw)
		{
			return;
		}
		asw = true;
		StartCoroutine(attend());
	}

	#region CONNECT
	public IEnumerator attend_info()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);

		WWW webSite = new WWW(U.R().L[29], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
            // The first two characters of the trimmed reply are the status code, and Substring
            // throws if the reply is shorter than two characters.
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				obj[0].SetActive(true);
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("no"))
            {
				obj[0].SetActive(false);
			}
		}
		else
		{
			StartCoroutine(attend_info());
		}
	}
	public IEnumerator attend()
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		
		WWW webSite = new WWW(U.R().L[30], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				StartCoroutine(Manager.GetInst().update_currency());
				obj[0].SetActive(false);
				Application.OpenURL("http://community.example/AttendanceView?clubid=0&menuid=10");

				// The text after the two-character status is the reward count: a reply "ok30"
				// gives "30" here.
				StartCoroutine(showMessage(webSite.text.Trim().ToString().Substring(2)));
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("al"))
            {
				Manager.GetInst().Message("이미 출석체크를 하였습니다.");
			}
			// Any server reply, including an unrecognised one, unblocks the button.
			asw = false;
		}
		else
		{
			StartCoroutine(attend());
		}
	}
	#endregion

	IEnumerator showMessage(string value)
	{
		yield return new WaitForSeconds(1.5f);
		Manager.GetInst().Message("핑크 다이아 " + value + "개를 받았습니다.");
	}
}
