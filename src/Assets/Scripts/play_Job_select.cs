using UnityEngine;

public class play_Job_select : MonoBehaviour 
{
	public UISprite playerJob;

	public UILabel label;

	public UISprite[] iconSprite;

	static play_Job_select inst = null;
	public static play_Job_select GetInst() {return inst;}

	void Awake()
	{
		inst = this;
	}
	// Use this for initialization
	void Start () 
	{
		label.text = transform.parent.parent.parent.name + "번 플레이어 예상 직업 선택";
	}


	void OnEnable()
	{
		int[] iArray = new int[(int)PhotonNetwork.room.customProperties["roomMax"]];
		
		for(int i = 1 ; i < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; i++)
		{
			iArray[i-1] = (int)PhotonNetwork.room.customProperties[i.ToString()];
		}
		
		
		for(int i = 0 ; i < iArray.GetLength(0) ; i++)
		{
			for(int j = i+1 ; j < iArray.GetLength(0) ; j++)
			{
				if(iArray[i] > iArray[j])
				{
					int tCha = iArray[i];
					iArray[i] = iArray[j]; 
					iArray[j] = tCha; 
				}
			}
		}


		int count = 0;

		for(int i = 0 ; i < iArray.GetLength(0) ; i++)
		{
			if(iArray[i] != 8 && iArray[i] != 11)
			{
				iconSprite[count].spriteName = iArray[i].ToString();
				count++;
			}
		}

		for(int i = count ; i < iconSprite.GetLength(0) ; i++)
		{
			iconSprite[i].enabled = false;
		}

	}






	public void selectJob(UISprite value)
	{
		if(string.IsNullOrEmpty(value.spriteName))
		{
			return;
		}

		playerJob.spriteName = value.spriteName;

		gameObject.active = false;
	}




	public void exit()
	{
		gameObject.active = false;
	}

}
