/*
 * Fills a job-guess panel with the jobs in play and lets the user copy one onto a player's job
 * sprite. OnEnable reads every seat's job from the room properties, sorts them and shows all but
 * jobs 8 and 11. selectJob and exit close the panel.
 */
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
		// The player number in the label is the name of the transform three levels up.
		label.text = transform.parent.parent.parent.name + "번 플레이어 예상 직업 선택";
	}


	void OnEnable()
	{
		int[] jobs = new int[(int)PhotonNetwork.room.customProperties["roomMax"]];
		
		for(int i = 1 ; i < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; i++)
		{
			jobs[i-1] = (int)PhotonNetwork.room.customProperties[i.ToString()];
		}
		
		
		// Exchange sort into ascending order, so {5, 2, 9} gives {2, 5, 9}.
		for(int i = 0 ; i < jobs.GetLength(0) ; i++)
		{
			for(int j = i+1 ; j < jobs.GetLength(0) ; j++)
			{
				if(jobs[i] > jobs[j])
				{
					int temp = jobs[i];
					jobs[i] = jobs[j]; 
					jobs[j] = temp; 
				}
			}
		}


		int count = 0;

		for(int i = 0 ; i < jobs.GetLength(0) ; i++)
		{
			// Jobs 8 and 11 get no icon; iconSprite needs one entry for each other seat.
			if(jobs[i] != 8 && jobs[i] != 11)
			{
				iconSprite[count].spriteName = jobs[i].ToString();
				count++;
			}
		}

		for(int i = count ; i < iconSprite.GetLength(0) ; i++)
		{
			iconSprite[i].enabled = false;
		}

	}






	/// <summary>
	/// Icons with an empty sprite name are ignored, so they can't clear the current choice.
	/// </summary>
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
