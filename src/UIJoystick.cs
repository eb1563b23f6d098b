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

	public GameObject player; // 내 플레이어 (Manager_3D 가 광장에 만든다) //
	public int tapCount; // 0: 기본 시점, 1: 가까이 (playerCamera) //

	// 조이스틱을 탭하면 시점이 바뀐다 (0 -> 1 -> 0) //
	public void OnClick()
	{
		tapCount = (tapCount + 1) % 2;
	}
}
