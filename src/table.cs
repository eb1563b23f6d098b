/*
 * Fetches three tables from the server at startup and unpacks them into Manager's job arrays.
 * Start runs one tl coroutine per index, and each one fetches L[n], checks the "ok" prefix, splits
 * the rows on unit[2] and the fields on unit[1]. The requests finish in any order; each success
 * bumps a shared counter, and csw turns true once tableCount of them have arrived.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

// One job line-up: the job number of each of the 11 seats (Manager.jnList).
[Serializable]
public class JobLine {
	public int[] jn;
}

public class table : MonoBehaviour {
	private static table inst = null;
	public static table GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);
		// Must equal the number of tl coroutines Start launches, or csw turns true too early or
		// never.
		tableCount = 3;
	}

	public bool csw; // 테이블 로딩 완료 //
	public UILabel label;
	public int tableCheckCount;
	public int tableCount;

	void Start()
	{
		StartCoroutine(tl(0)); // 0:직업 이름/설명/색 //
		StartCoroutine(tl(1)); // 1:직업 경험치/보상 //
		StartCoroutine(tl(2)); // 2:직업 구성 //
	}

	IEnumerator tl(int n)
	{
		WWW webSite = new WWW(U.R().L[n]);
		yield return webSite;
		if(webSite.error == null)
		{
			if(webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
			{
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				// The piece after the last row separator is dropped, so a reply that splits into
				// four pieces gives three rows.
				int count = temp.GetLength(0) - 1;
				if(n == 0)
				{
					Manager.GetInst().jname = new string[count];
					Manager.GetInst().jinfo = new string[count];
					Manager.GetInst().jcolor = new Color[count];
					for(int i = 0; i < count; i++)
					{
						string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
						Manager.GetInst().jname[i] = Manager.GetInst().d(temp2[0]);
						Manager.GetInst().jinfo[i] = Manager.GetInst().d(temp2[1]);
						string[] rgb = Regex.Split(Manager.GetInst().d(temp2[2]), "/");
						Manager.GetInst().jcolor[i] = new Color(Convert.ToSingle(rgb[0]), Convert.ToSingle(rgb[1]), Convert.ToSingle(rgb[2]));
					}
					// 스킬 사용 기록 키: jt[직업-1] = e(직업) (Manager.jc) //
					Manager.GetInst().jt = new string[count - 1];
					// Row 0 gets no key: with count 5, jt holds e(1) to e(4) at indexes 0 to 3.
					for(int i = 1; i < count; i++) Manager.GetInst().jt[i - 1] = Manager.GetInst().e(i);
				}
				else if(n == 1)
				{
					Manager.GetInst().jxp = new string[count];
					Manager.GetInst().jrw = new string[count];
					for(int i = 0; i < count; i++)
					{
						string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
						Manager.GetInst().jxp[i] = temp2[0];
						Manager.GetInst().jrw[i] = temp2[1];
					}
				}
				else
				{
					Manager.GetInst().jnList = new JobLine[count];
					for(int i = 0; i < count; i++)
					{
						string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
						Manager.GetInst().jnList[i] = new JobLine();
						Manager.GetInst().jnList[i].jn = new int[temp2.GetLength(0)];
						for(int j = 0; j < temp2.GetLength(0); j++)
						{
							Manager.GetInst().jnList[i].jn[j] = Convert.ToInt32(Manager.GetInst().d(temp2[j]));
						}
					}
				}
				// A reply without "ok" shows the error and never reaches here, so csw then stays
				// false.
				tableCheckCount++;
				if(tableCheckCount >= tableCount)
				{
					csw = true;
				}
			}
			else
			{
				Manager.GetInst().Message("Error(tl)");
			}
		}
		else
		{
			// A network error asks for the same table again at once; the counter only moves on a
			// parsed reply.
			StartCoroutine(tl(n));
		}
	}
}
