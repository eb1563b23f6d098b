using UnityEngine;

public class playBar_Day : MonoBehaviour {

	public UILabel[] dayLabel;

	private static playBar_Day inst = null;
	public static playBar_Day GetInst() { return inst; } 
	/// <summary>
	/// Each Awake overwrites inst, so GetInst returns the most recently awakened instance.
	/// </summary>
	void Awake() { inst = this; }

	public void dayLabelInput () {

		// Only slots 0, 2 and 8 get morning, vote and night text; dayLabel needs nine entries once
		// timeSet's second dimension exceeds eight.
		for(int i=0;i<Manager_play.GetInst().timeSet.GetLength(1);i++) {
			if(i==0) { 
				dayLabel[i].text = Manager_play.GetInst().day+"일째 아침";
			}
			else if(i==2) { 
				dayLabel[i].text = Manager_play.GetInst().day+"일째 투표";
			}
			else if(i==8) { 
				dayLabel[i].text = Manager_play.GetInst().day+"일째 밤";
			}
		}
	}

}
