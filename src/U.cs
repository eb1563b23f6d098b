using UnityEngine;

// 서버 주소 테이블: L[n] = 서버/L/n (서버 주소는 설정 GAME_SERVER) //
public class U : MonoBehaviour {
	private static U inst = null;
	public static U R()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);
		for(int i = 0; i < L.Length; i++) L[i] = Player.ServerUrl + "/L/" + i;
	}

	public string[] L;
}
