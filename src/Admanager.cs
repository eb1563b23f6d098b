/*
 * Keeps a boolean that adon sets and adoff clears, and opens the stored link through
 * Application.OpenURL; Awake registers the instance GetInst returns.
 */
using UnityEngine;

// 광고 (광고 서비스 없음: 상태만 가진다) //
public class Admanager : MonoBehaviour {
	private static Admanager inst = null;
	public static Admanager GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
	}

	public bool adState;
	public string link;

	public void adon()
	{
		adState = true;
	}

	public void adoff()
	{
		adState = false;
	}

	public void sendLink()
	{
		Application.OpenURL(link);
	}
}
