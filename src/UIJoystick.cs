using UnityEngine;

// 광장 조이스틱: 내 플레이어와 탭 횟수 //
public class UIJoystick : MonoBehaviour {
	private static UIJoystick inst = null;
	public static UIJoystick GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
	}

	public GameObject player;
	public int tapCount;
}
