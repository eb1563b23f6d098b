using UnityEngine;

// 라벨(명찰) 스프라이트: lc 라벨 코드 //
public class nameLabel : MonoBehaviour {
	public string lc;

	// 붙어 있는 스프라이트에 라벨 lc 를 그린다 (라벨이 없으면 비운다) //
	void Update() {
		UISprite sprite = GetComponent<UISprite>();
		if(sprite != null)
			sprite.spriteName = (lc != null && lc.Length > 0) ? "label_" + lc : string.Empty;
	}
}
