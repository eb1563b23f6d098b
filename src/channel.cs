using UnityEngine;

// 채널 선택 창: 선택하면 계정 정보를 불러온다 (lg) //
public class channel : MonoBehaviour {
	public void select()
	{
		if(connect_server.GetInst().csw)
		{
			return;
		}
		connect_server.GetInst().csw = true;
		connect_server.GetInst().StartCoroutine(connect_server.GetInst().lg());
	}
}
