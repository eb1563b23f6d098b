using UnityEngine;

// 라벨(명찰) 스프라이트: lc 라벨 코드 //
public class nameLabel : MonoBehaviour {
	public string lc;
}
