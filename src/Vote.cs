using UnityEngine;

public class Vote : MonoBehaviour {
	private static Vote inst = null;
	public static Vote GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
	}

	public void voteOpen() { }
	public void voteSync() { }
	public void voteClose() { }
	public void Invoke_voteResultSync() { }
	public void yesornoOpen() { }
	public void yesornoDisplay() { }
	public void yesornoClose() { }
	public void Invoke_yesornoSync() { }
}
