/*
 * Shows a chat or board list of fixed length and sends new messages and paid board posts. Start
 * builds a pool of row objects under grid, all nearly transparent, and then loads board posts into
 * M_Chat.allChat through board_list. While chat is connected and obj is active, Update copies the
 * newest allChat entries into the rows every frame and toggles limitObj by the player's level.
 * chat_send publishes the input text to the first joined channel, and board_reg charges for a post
 * and calls chat_send on success. rsw and lsw each allow only one registration and one list fetch
 * to run at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
public class Community : MonoBehaviour {
	public GameObject Community_list_obj;
	/// <summary>
	/// The array length set in the inspector fixes the number of rows; Start replaces each entry
	/// with a newly created row.
	/// </summary>
	public Community_list[] Community_list;
	public UIGrid grid;
	public UIInput chatInput;
	public GameObject obj;
	public GameObject[] limitObj;
	public GameObject regObj;
	public bool rsw;
	public bool lsw;
	
	private void Start()
	{
		//create
		for(int i = 0; i < this.Community_list.GetLength(0); i++)
		{
			GameObject box = (GameObject)Instantiate(Community_list_obj, Vector3.zero, Quaternion.identity);
			box.transform.parent = grid.transform;
			box.transform.localScale = new Vector3(1f, 1f, 1f);
			box.transform.localPosition = Vector3.zero;
			this.Community_list[i] = box.GetComponent<Community_list>();
			this.Community_list[i].sprite[0].alpha = 0.01f;
			this.Community_list[i].sprite[1].alpha = 0.01f;
			this.Community_list[i].sprite[2].alpha = 0.01f;
		}
		grid.Reposition();
		board_list_view();
	}

	private void Update()
	{
		if(M_Chat.GetInst().connecting && obj.activeSelf)
		{
			// Rows are filled from the bottom up with the newest messages: with 10 rows and 3
			// messages, rows 9, 8 and 7 get allChat[2], [1] and [0], and boardCNT ends at 6.
			int boardCNT = this.Community_list.GetLength(0) - 1;
			for(int i = M_Chat.GetInst().allChat.Count - 1; i >= 0 && boardCNT >= 0; boardCNT--, i--)
			{
				// unit[2] is used as a regex pattern. Fields 2 (sprite name) and 3 (lc) are
				// optional and default to "0" and "1".
				string[] temp = Regex.Split(M_Chat.GetInst().allChat[i], Manager.GetInst().unit[2]);
				this.Community_list[boardCNT].label[0].text = temp[0];
				this.Community_list[boardCNT].label[1].text = temp[1];
				this.Community_list[boardCNT].sprite[2].spriteName = "0";
				this.Community_list[boardCNT].sprite[1].GetComponent<nameLabel>().lc = "1";
				if(temp.GetLength(0) > 2)
				{
					this.Community_list[boardCNT].sprite[2].spriteName = temp[2];
				}
				if(temp.GetLength(0) > 3)
				{
					this.Community_list[boardCNT].sprite[1].GetComponent<nameLabel>().lc = temp[3];
				}
				this.Community_list[boardCNT].sprite[0].alpha = 1f;
				this.Community_list[boardCNT].sprite[1].alpha = 1f;
				this.Community_list[boardCNT].sprite[2].alpha = 1f;
			}
			// Blanks every row above the last filled one, which is rows 0 to 6 in the example
			// above.
			for(int i = 0; i <= boardCNT; i++)
			{
				this.Community_list[i].label[0].text = string.Empty;
				this.Community_list[i].label[1].text = string.Empty;
				this.Community_list[i].sprite[0].alpha = 0.01f;
				this.Community_list[i].sprite[1].alpha = 0.01f;
				this.Community_list[i].sprite[2].alpha = 0.01f;
			}

			if(limitObj[3].activeSelf)
			{
				limitObj[3].SetActive(false);
			}

			// A level result of 0 or more shows limitObj[0] and [1] and hides [2]; any other
			// result does the reverse.
			if(Manager.GetInst().lv_func(Manager.GetInst().ui[3]) >= 0)
			{
				if(!limitObj[0].activeSelf)
				{
					limitObj[0].SetActive(true);
				}
				if(!limitObj[1].activeSelf)
				{
					limitObj[1].SetActive(true);
				}
				if(limitObj[2].activeSelf)
				{
					limitObj[2].SetActive(false);
				}
			}
			else
			{
				if(limitObj[0].activeSelf)
				{
					limitObj[0].SetActive(false);
				}
				if(limitObj[1].activeSelf)
				{
					limitObj[1].SetActive(false);
				}
				if(!limitObj[2].activeSelf)
				{
					limitObj[2].SetActive(true);
				}
			}
		}
		else
		{
			// When disconnected or hidden, only limitObj[3] is shown, and this is reapplied every
			// frame.
			limitObj[0].SetActive(false);
			limitObj[1].SetActive(false);
			limitObj[2].SetActive(false);
			limitObj[3].SetActive(true);
		}
	}
	
	public void reg_check()
	{
		regObj.SetActive(true);
	}

	public void ok()
	{
		if(chatInput.value.Length == 0)
		{
			return;
		}

		// inputMessage runs before the rsw check, so it also runs while a registration is still
		// pending.
		Manager.GetInst().inputMessage(chatInput);
		if(rsw)
		{
			return;
		}
		rsw = true;
		regObj.SetActive(false);
		StartCoroutine(board_reg(chatInput.value));
	}
	public void no()
	{
		regObj.SetActive(false);
	}
	public void chat_send()
	{
		if(chatInput.value.Length == 0)
		{
			return;
		}
		Manager.GetInst().inputMessage(chatInput);
		// The level number is the default icon, and it is replaced by the mer icon only at max
		// level with a non-empty mer.
		string lvIcon = Manager.GetInst().lv_func(Manager.GetInst().ui[3]).ToString();
		if(Manager.GetInst().maxLvCheck(Manager.GetInst().ui[3]) && Manager.GetInst().mer.Length > 0)
		{
			lvIcon = Manager.GetInst().lvicon_func(Manager.GetInst().mer);
		}
		// The published format is text, unit[2], icon, unit[2], d(ui[6]).
		M_Chat.GetInst().chatClient.PublishMessage(M_Chat.GetInst().ChannelsToJoinOnConnect[0], chatInput.value + Manager.GetInst().unit[2] + lvIcon + Manager.GetInst().unit[2] + Manager.GetInst().d(Manager.GetInst().ui[6]));
		chatInput.value = string.Empty;
	}

	public IEnumerator board_reg(string value)
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", value);

		WWW webSite = new WWW(U.R().L[105], sendData);
		yield return webSite;
		if(webSite.error == null)
		{
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				// This sends the current chatInput value at the time of the reply, not the value
				// posted to the server.
				chat_send();
				regObj.SetActive(false);
				StartCoroutine(Manager.GetInst().update_currency());
			}
            else if (webSite.text.Trim().ToString().Substring(0, 2).Equals("st"))
            {
				Manager.GetInst().Message("핑크 다이아가 부족합니다.");
			}
			else
			{
				Manager.GetInst().Message("Error(board_reg)");
			}
			// Any server reply clears rsw; a network error retries with the same value and leaves
			// rsw set.
			rsw = false;
		}
		else
		{
			StartCoroutine(board_reg(value));
		}
	}
	
	public void board_list_view()
	{
		if(lsw)
		{
			return;
		}
		lsw = true;

		// allChat is cleared only if an object tagged "Messenger" exists; otherwise the fetched
		// posts are added after the existing entries.
		GameObject[] messenger = GameObject.FindGameObjectsWithTag("Messenger");
		if(messenger.GetLength(0) > 0)
		{
			M_Chat.GetInst().allChat.Clear();
		}

		StartCoroutine(board_list());
	}
	public IEnumerator board_list()
	{
		WWW webSite = new WWW(U.R().L[104]);
		yield return webSite;
		if(webSite.error == null)
		{
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
				// The loop starts at Length-2 and skips the last piece, which is whatever follows
				// the final separator. It walks backwards, so allChat gets the server's entries in
				// reverse order: 4 pieces give indices 2, 1, 0.
				string[] temp = Regex.Split(webSite.text.Trim().ToString().Substring(2), Manager.GetInst().unit[2]);
				for(int i = temp.GetLength(0) - 2; i >= 0; i--)
				{
					string[] temp2 = Regex.Split(temp[i], Manager.GetInst().unit[1]);
					/*
					0:lv
					1:nm
					2:dt
					3:
					4:ch
					5:icon

					6:second
					*/
					string lvIcon = Manager.GetInst().lv_func(temp2[0]).ToString();
					if(Manager.GetInst().maxLvCheck(temp2[0]) && temp2[5].Length > 0)
					{
						lvIcon = Manager.GetInst().lvicon_func(temp2[5]);
					}
					// Field 6, decoded by d, is an age in seconds.
					float tTemp = Convert.ToSingle(Manager.GetInst().d(temp2[6]));
					string strTemp = string.Empty;
					// Months count as 30 days and years as 360, and the largest unit that reaches
					// 1 is used: 7200 s gives " [sub]2시간전[-]".
					float YY = tTemp / 60 / 60 / 24 / 30 / 12;
					if(strTemp.Length == 0 && YY >= 1f)
					{
						strTemp = " [sub]" + YY.ToString("#0") + "년전[-]";
					}
					float MM = tTemp / 60 / 60 / 24 / 30;
					if(strTemp.Length == 0 && MM >= 1f)
					{
						strTemp = " [sub]" + MM.ToString("#0") + "달전[-]";
					}
					float dd = tTemp / 60 / 60 / 24;
					if(strTemp.Length == 0 && dd >= 1f)
					{
						strTemp = " [sub]" + dd.ToString("#0") + "일전[-]";
					}
					float hh = tTemp / 60 / 60;
					if(strTemp.Length == 0 && hh >= 1f)
					{
						strTemp = " [sub]" + hh.ToString("#0") + "시간전[-]";
					}
					float mm = tTemp / 60;
					if(strTemp.Length == 0 && mm >= 1f)
					{
						strTemp = " [sub]" + mm.ToString("#0") + "분전[-]";
					}
					if(strTemp.Length == 0)
					{
						strTemp = " [sub]" + tTemp.ToString("#0") + "초전[-]";
					}

					// The entry layout (name, text plus age, icon, decoded field 2) matches the
					// indices that Update reads.
					M_Chat.GetInst().allChat.Add(Manager.GetInst().d(temp2[1]) + Manager.GetInst().unit[2] + M_Chat.GetInst().check(Manager.GetInst().d(temp2[4])) + strTemp + Manager.GetInst().unit[2] + lvIcon + Manager.GetInst().unit[2] + Manager.GetInst().d(temp2[2]));
				}
			}
			else
			{
				Manager.GetInst().Message("Error(board_list)");
			}
			// Any server reply allows another fetch; a network error retries at once and keeps lsw
			// set.
			lsw = false;
		}
		else
		{
			StartCoroutine(board_list());
		}
	}
}
