/*
 * Runs the in-match clock and the end-of-game checks for a Photon room. Start turns day_unit into
 * running totals and builds two per-day schedules of phase boundaries as strings from Manager's e.
 * On every check, timeSync rebuilds timeSet from the unchanged timeSetTemp, adding vote shifts and
 * removing skip time, both read from room properties. Once startTime arrives, timeCheckLoop polls
 * every 0.2 s. Each poll, timeCheck finds the current phase against PhotonNetwork.time and
 * stateSync sets result flags in wsw from HP and team properties. The Photon callbacks record this
 * client's identity at game start, time out disconnected players, and react to pause, resume and
 * connection loss.
 */
using UnityEngine;
using System.Collections;

public class Manager_play : MonoBehaviour 
{
	public Color[] backgroundColor;
	public TweenColor TC;
	public int colorIndex;
	public double initTime;
	public double endTime;
	/// <summary>
	/// Rows are days and hold ten phase boundaries each; timeSync_6 rebuilds them from timeSetTemp.
	/// </summary>
	public string[,] timeSet;
	/// <summary>
	/// Base schedule that only Start writes, so repeated timeSync calls never pile offsets on top
	/// of earlier ones.
	/// </summary>
	public string[,] timeSetTemp;
	/// <summary>
	/// Needs at least ten entries, and day_unit_Temp needs as many; Start overwrites it in place
	/// with running totals.
	/// </summary>
	public int[] day_unit;
	public int[] day_unit_Temp;
	/// <summary>
	/// Sum of the raw day_unit[3] through day_unit[6]; each skipped day removes this much time.
	/// </summary>
	public int skipTimeTemp;
	/// <summary>
	/// Row and column of the boundary that ends the current window, as set by timeCheck.
	/// </summary>
	public int day;
	public int time;
	/// <summary>
	/// Whole seconds left until that boundary.
	/// </summary>
	public int cTime;
	int iIndex;
	int jIndex;
	double timeTemp_up;
	double timeTemp_down;
	/// <summary>
	/// 0 until timeCheck first finds a window, then 1, then 2 once timeCheckLoop has opened the
	/// play bar.
	/// </summary>
	public int infoSW;
	public GameObject bbObj;
	/// <summary>
	/// Filled on entering Play: [0] own view ID, [1] room name, [2] roomMax. A non-empty [1] marks
	/// this client as already in a game.
	/// </summary>
	public string[] rcTemp;
	public GameObject rcObj;
	public GameObject rcObjTemp;
	/// <summary>
	/// Keeps destroy_rcobjTemp from being scheduled more than once.
	/// </summary>
	public bool rcsw;
	/// <summary>
	/// True only while OnApplicationPause resyncs after a resume.
	/// </summary>
	public bool returnSW;
	public int upCount;
	public int downCount;
	public double resultTime;
	public double skipTime;
	public double skipCount;
	public GameObject detailObj;
	public GameObject rootObj;
	public int maxDay = 10;
	/// <summary>
	/// Result flags, indexed like the first argument of Gstate.rsOpen; any true flag means the game
	/// has ended.
	/// </summary>
	public bool[] wsw = new bool[3];

	static Manager_play inst = null;
	public static Manager_play GetInst() {return inst;}

	/// <summary>
	/// Takes maxDay from Manager, replacing the inspector default of 10, before Start sizes the
	/// schedules with it.
	/// </summary>
	void Awake()
	{
		inst = this;
		maxDay = Manager.GetInst().maxDay;
	}

	void Start () 
	{
		// Read before the loop below overwrites day_unit with running totals.
		skipTimeTemp = day_unit[3] + day_unit[4] + day_unit[5] + day_unit[6];

		// Running totals: {10, 20, 30} becomes {10, 30, 60}, so day_unit[j] is the offset of
		// column j from the previous row's last boundary.
		for(int i = 0 ; i < day_unit.GetLength(0) ; i++)
		{
			int sum = 0;
			for(int j = i ; j >= 0 ; j--)
			{
				sum += day_unit[j];
			}
			day_unit_Temp[i] = sum;
		}

		for(int i = 0 ; i < day_unit.GetLength(0) ; i++)
		{
			day_unit[i] = day_unit_Temp[i];
		}

		// Row 0 leaves columns 0-6 empty so that timeCheck's search starts at column 7.
		timeSet = new string[maxDay, 10];
		for(int i = 0 ; i < 7 ; i++)
		{
			timeSet[0, i] = string.Empty;
		}
		timeSet[0, 7] = Manager.GetInst().e("3");
		timeSet[0, 8] = Manager.GetInst().e("23");
		timeSet[0, 9] = Manager.GetInst().e("26");

		timeSetTemp = new string[maxDay, 10];
		for(int i = 0 ; i < 7 ; i++)
		{
			timeSetTemp[0, i] = string.Empty;
		}
		timeSetTemp[0, 7] = Manager.GetInst().e("3");
		timeSetTemp[0, 8] = Manager.GetInst().e("23");
		timeSetTemp[0, 9] = Manager.GetInst().e("26");

		// Each later row adds the running totals to the previous row's column 9. If d of that cell
		// gives 100 and day_unit starts {5, 15}, the row begins 105, 115.
		for(int i = 1 ; i < timeSet.GetLength(0) ; i++)
		{
			for(int j = 0 ; j < timeSet.GetLength(1) ; j++)
			{
				timeSet[i, j] = Manager.GetInst().e((System.Convert.ToInt32(Manager.GetInst().d(timeSet[i-1, 9])) + day_unit[j]).ToString());
			}
		}

		for(int i = 1 ; i < timeSetTemp.GetLength(0) ; i++)
		{
			for(int j = 0 ; j < timeSetTemp.GetLength(1) ; j++)
			{
				timeSetTemp[i, j] = Manager.GetInst().e((System.Convert.ToInt32(Manager.GetInst().d(timeSetTemp[i-1, 9])) + day_unit[j]).ToString());
			}
		}

		Manager.GetInst().create_PlayerInfo();
		Manager.GetInst().create_GuildInfo();
	}

	/// <summary>
	/// Starts a fresh copy of itself after every 0.2 s wait, so polling never stops. Time is only
	/// checked while the room is in Play, or in End with no result flag set.
	/// </summary>
	IEnumerator timeCheckLoop()
	{
		if(PhotonNetwork.room != null && 
		   ((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play || 
		    (int)PhotonNetwork.room.customProperties["roomState"] == roomState.End && !wsw[0] && !wsw[1] && !wsw[2]))
		{
			string myNumber = PhotonNetwork.room.customProperties[GetInst().rcTemp[0] + "P"].ToString();
			string myJob = PhotonNetwork.room.customProperties[myNumber].ToString();

			// bbObj shows while this client's own job has HP at or below 0.
			if((int)PhotonNetwork.room.customProperties[myJob + "HP"] <= 0)
			{
				bbObj.active = true;
			}
			else
			{
				bbObj.active = false;
			}

			timeCheck();
		}
		else
		{
			bbObj.active = false;
		}

		yield return new WaitForSeconds(0.2f);

		StartCoroutine(timeCheckLoop());

		// Runs in the first tick after timeCheck has found a window, moving infoSW from 1 to 2.
		if(infoSW == 1)
		{
			infoSW = 2;
			TopBar.GetInst().playBarOpen();
		}
	}

	/// <summary>
	/// Rebuilds the schedule, then scans the cells in row-major order for the first non-empty one
	/// whose window, from that cell up to the next cell, contains PhotonNetwork.time.
	/// </summary>
	public void timeCheck()
	{
		GetInst().timeSync();

		bool searching = true;

		for(int i = 0 ; i < timeSet.GetLength(0) ; i++)
		{
			if(searching)
			{
				for(int j = 0 ; j < timeSet.GetLength(1) ; j++)
				{
					if(searching && !timeSet[i, j].Equals(string.Empty))
					{
						iIndex = i;
						// After column 9 the next cell wraps to column 0 of the next row; from the
						// last row's column 9 it falls outside the table and the cell is skipped.
						jIndex = j + 1;

						if(jIndex >= timeSet.GetLength(1))
						{
							iIndex++;
							jIndex = 0;
						}

						if(iIndex < timeSet.GetLength(0))
						{
							timeTemp_up = initTime + System.Convert.ToDouble(Manager.GetInst().d(timeSet[i, j]));
							timeTemp_down = initTime + System.Convert.ToDouble(Manager.GetInst().d(timeSet[iIndex, jIndex]));

							if(PhotonNetwork.time >= timeTemp_up && PhotonNetwork.time < timeTemp_down)
							{
								day = iIndex;
								time = jIndex;
								searching = false;

								// Rounds the remaining time to whole seconds through the "#0"
								// format, so 12.6 gives 13.
								cTime = System.Convert.ToInt32((timeTemp_down - PhotonNetwork.time).ToString("#0"));

								TopBar.GetInst().playBarUpdate();

								if(infoSW == 0)
								{
									infoSW = 1;
								}
							}
						}
					}
				}
			}
		}

		// If no window holds the current time, day keeps its last value; when that is the last
		// row, result flag 1 is set.
		if(day == maxDay - 1 && searching)
		{
			wsw[1] = true;
			Gstate.GetInst().rsOpen(1, 0);
		}

		playBar_Day.GetInst().dayLabelInput();
		TimeControl.GetInst().buttonState();

		stateSync();

		// Any result flag opens the end bar; roomState is written as End only when it isn't End
		// already.
		if(wsw[0] || wsw[1] || wsw[2])
		{
			TopBar.GetInst().endBarOpen();

			if((int)PhotonNetwork.room.customProperties["roomState"] != roomState.End)
			{
				Manager.GetInst().setInfo("roomState", roomState.End);
			}
		}
	}

	/// <summary>
	/// Order matters: the vote counts feed resultTime, and skipCount scales skipTime, before
	/// timeSync_6 applies both.
	/// </summary>
	public void timeSync()
	{
		timeSync_1();
		timeSync_2();
		timeSync_3();
		timeSync_4();
		timeSync_5();
		timeSync_6();
	}

	/// <summary>
	/// Counts every TC_Up and TC_Down property equal to 1 across all days and seats 1 to roomMax.
	/// </summary>
	public void timeSync_1()
	{
		upCount = 0;
		downCount = 0;

		for(int i = 0 ; i < maxDay ; i++)
		{
			for(int j = 1 ; j < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; j++)
			{
				if((int)PhotonNetwork.room.customProperties[i + "TC_Up" + j] == 1)
				{
					upCount++;
				}

				if((int)PhotonNetwork.room.customProperties[i + "TC_Down" + j] == 1)
				{
					downCount++;
				}
			}
		}
	}

	public void timeSync_2()
	{
		// Each net vote moves every boundary by 10 s, so 3 up and 1 down gives +20.
		resultTime = (upCount - downCount) * 10d;
	}

	public void timeSync_3()
	{
		skipTime = skipTimeTemp;
		skipCount = 0d;
	}

	public void timeSync_4()
	{
		for(int i = 0 ; i < maxDay ; i++)
		{
			if((int)PhotonNetwork.room.customProperties[i + "Skip_4_5_6"] == 1)
			{
				skipCount++;
			}
		}
	}

	public void timeSync_5()
	{
		// With skipTimeTemp at 40 and two skipped days, 80 s are removed.
		skipTime = skipTime * skipCount;
	}

	public void timeSync_6()
	{
		for(int i = 1 ; i < timeSet.GetLength(0) ; i++)
		{
			for(int j = 0 ; j < timeSet.GetLength(1) ; j++)
			{
				// Row 0 is never shifted; every other cell becomes its base value plus resultTime
				// minus skipTime.
				timeSet[i, j] = Manager.GetInst().e(System.Convert.ToDouble(Manager.GetInst().d(timeSetTemp[i, j])) + resultTime - skipTime);
			}
		}
	}

	/// <summary>
	/// The tween starts from the previous target colour, so each call fades on from the last colour
	/// asked for.
	/// </summary>
	public void bgColorStart(int index)
	{
		TC.from = TC.to;
		TC.to = backgroundColor[index];
		TC.ResetToBeginning();
		TC.ResetToBeginning();
		TC.enabled = true;
	}

	/// <summary>
	/// In 7-seat rooms, job 1 at HP 0 or below sets flag 0. In 11-seat rooms, jobs 1 and 8 both
	/// down set flag 2 if job 12 lives, else flag 0.
	/// </summary>
	public void stateSync()
	{
		if((int)PhotonNetwork.room.customProperties["roomMax"] == 7)
		{
			if((int)PhotonNetwork.room.customProperties["1HP"] <= 0)
			{
				wsw[0] = true;
				Gstate.GetInst().rsOpen(0, 0);
			}
		}
		else if((int)PhotonNetwork.room.customProperties["roomMax"] == 11 && 
		        (int)PhotonNetwork.room.customProperties["1HP"] <= 0 && 
		        (int)PhotonNetwork.room.customProperties["8HP"] <= 0)
		{
			bool neutralAlive = neutral_12();

			if(neutralAlive)
			{
				wsw[2] = true;
				Gstate.GetInst().rsOpen(2, 12);
			}
			else
			{
				wsw[0] = true;
				Gstate.GetInst().rsOpen(0, 0);
			}
		}

		// Counts living Human and Wolf players, leaving out the job given by d(en[2]). A tie or a
		// Wolf lead, such as 2 against 2, sets flag 2 if job 12 lives, else flag 1. This runs even
		// when a branch above already set a flag.
		int[] teamCount = new int[2];

		for(int i = 1 ; i < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; i++)
		{
			int job = (int)PhotonNetwork.room.customProperties[i.ToString()];

			if((int)PhotonNetwork.room.customProperties[job + "HP"] > 0)
			{
				if((int)PhotonNetwork.room.customProperties[job + "T"] == Team.Human)
				{
					teamCount[0]++;
				}
				else if((int)PhotonNetwork.room.customProperties[job + "T"] == Team.Wolf && job != System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[2])))
				{
					teamCount[1]++;
				}
			}
		}

		if(teamCount[0] <= teamCount[1])
		{
			bool neutralAlive = neutral_12();

			if(neutralAlive)
			{
				wsw[2] = true;
				Gstate.GetInst().rsOpen(2, 12);
			}
			else
			{
				wsw[1] = true;
				Gstate.GetInst().rsOpen(1, 0);
			}
		}
	}

	/// <summary>
	/// True if any seat holds job 12 with HP above 0.
	/// </summary>
	public bool neutral_12()
	{
		bool alive = false;

		for(int i = 1 ; i < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; i++)
		{
			int job = (int)PhotonNetwork.room.customProperties[i.ToString()];

			if(job == 12 && (int)PhotonNetwork.room.customProperties[job + "HP"] > 0)
			{
				alive = true;
			}
		}

		return alive;
	}

	/// <summary>
	/// Job stored under a seat number.
	/// </summary>
	public int pj(int pos)
	{
		return (int)PhotonNetwork.room.customProperties[pos.ToString()];
	}

	/// <summary>
	/// This client's job, found through the view ID in rcTemp[0], so it works only after entering
	/// Play has filled rcTemp.
	/// </summary>
	public int mj()
	{
		return (int)PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[GetInst().rcTemp[0] + "P"].ToString()];
	}

	/// <summary>
	/// Calls adoff in Play and adon in any other state.
	/// </summary>
	public void am(roomState state)
	{
		if(state == roomState.Play)
		{
			Admanager.GetInst().adoff();
		}
		else
		{
			Admanager.GetInst().adon();
		}
	}

	/// <summary>
	/// Runs 0.5 s after the first property change that follows a reconnect. Clearing this seat's dc
	/// flag stops a pending dcManager from zeroing its HP.
	/// </summary>
	public void destroy_rcobjTemp()
	{
		Destroy(GetInst().rcObjTemp);
		GetInst().rcObjTemp = null;
		rcsw = false;

		int number = (int)PhotonNetwork.room.customProperties[rcTemp[0] + "P"];
		Manager.GetInst().setInfo(number + "dc", false);
	}

	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		if(GetInst().rcObjTemp != null && !rcsw)
		{
			rcsw = true;
			Invoke("destroy_rcobjTemp", 0.5f);
		}

		if(propertiesThatChanged.ContainsKey("roomState"))
		{
			roomState state = (roomState)(int)propertiesThatChanged["roomState"];

			if(state == roomState.Play)
			{
				// A repeat Play notice, as after reconnecting, returns here; this also skips am
				// and the startTime and endTime checks below for this change.
				if(GetInst().rcTemp[1].Length > 0)
				{
					return;
				}

				GetInst().rcTemp[0] = playerList.GetInst().p.viewID.ToString();
				GetInst().rcTemp[1] = PhotonNetwork.room.name;
				GetInst().rcTemp[2] = PhotonNetwork.room.customProperties["roomMax"].ToString();

				// Maps the player name to the view ID so OnPhotonPlayerDisconnected can find the
				// seat later.
				Manager.GetInst().setInfo(PhotonNetwork.playerName + "vi", GetInst().rcTemp[0]);

				// Music plays when the BGMState preference is 0, which is also its default.
				int bgmState = PlayerPrefs.GetInt("BGMState", 0);

				if(bgmState == 0)
				{
					Manager.GetInst().BGM.clip = Manager.GetInst().BGM_list[1];
					Manager.GetInst().BGM.Play();
				}

				TopBar.GetInst().barObj[0].active = false;
				TopBar.GetInst().barObj[3].active = true;

				bgColorStart(0);

				StartCoroutine(Chat.GetInst().chatBtnSyncLoop());

				int myNumber = (int)PhotonNetwork.room.customProperties[GetInst().rcTemp[0] + "P"];
				playerList.GetInst().DJSW[myNumber - 1] = true;

				play_exit_button.GetInst().myPESync_Play();

				StartCoroutine(gs(Manager.GetInst().e(PhotonNetwork.room.customProperties["roomMax"].ToString())));

				// In 11-seat rooms, holders of job1 or job8 see each other's jobs and get chat
				// button 1; holders of job10 or job11 get the same with button 4.
				if((int)PhotonNetwork.room.customProperties["roomMax"] == 11)
				{
					int job1 = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[1]));
					int job8 = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[8]));
					int job10 = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[10]));
					int job11 = System.Convert.ToInt32(Manager.GetInst().d(Manager.GetInst().en[11]));

					if(GetInst().mj() == job1 || GetInst().mj() == job8)
					{
						for(int i = 1 ; i < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; i++)
						{
							if((int)PhotonNetwork.room.customProperties[i.ToString()] == job1 || (int)PhotonNetwork.room.customProperties[i.ToString()] == job8)
							{
								playerList.GetInst().list_7[i-1].playSprite[0].spriteName = PhotonNetwork.room.customProperties[i.ToString()].ToString();
								playerList.GetInst().DJSW[i-1] = true;
							}
						}

						Chat.GetInst().chatBtnObj[1].gameObject.active = true;
					}
					else if(GetInst().mj() == job10 || GetInst().mj() == job11)
					{
						for(int i = 1 ; i < (int)PhotonNetwork.room.customProperties["roomMax"]+1 ; i++)
						{
							if((int)PhotonNetwork.room.customProperties[i.ToString()] == job10 || (int)PhotonNetwork.room.customProperties[i.ToString()] == job11)
							{
								playerList.GetInst().list_7[i-1].playSprite[0].spriteName = PhotonNetwork.room.customProperties[i.ToString()].ToString();
								playerList.GetInst().DJSW[i-1] = true;
							}
						}

						Chat.GetInst().chatBtnObj[4].gameObject.active = true;
					}
				}

				Player_detail.GetInst().iobj[0].active = false;
				GuildInfo.GetInst().obj[0].active = false;

				// Takes the room out of listing once play has started.
				PhotonNetwork.room.visible = false;

				Join_Job.GetInst().set();
			}

			am(state);
		}

		// Only the first startTime is taken, since initTime then stays non-zero; the clock starts
		// unless a reconnect object exists.
		if(propertiesThatChanged.ContainsKey("startTime") && initTime == 0d)
		{
			initTime = (double)propertiesThatChanged["startTime"];

			if(GetInst().rcObjTemp == null)
			{
				StartCoroutine(timeCheckLoop());
			}

			string myJob = PhotonNetwork.room.customProperties[PhotonNetwork.room.customProperties[GetInst().rcTemp[0] + "P"].ToString()].ToString();
			int myNumber = (int)PhotonNetwork.room.customProperties[GetInst().rcTemp[0] + "P"];

			playerList.GetInst().list_7[myNumber - 1].playSprite[0].spriteName = myJob;
		}

		if(propertiesThatChanged.ContainsKey("endTime"))
		{
			endTime = (double)propertiesThatChanged["endTime"];
		}
	}

	/// <summary>
	/// On pause, a client in a waiting room disconnects, and a master client mid-game hands master
	/// to the first other player by name. On resume outside Wait it reruns timeCheck with returnSW
	/// set and syncs skills unless time is 8.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			if(PhotonNetwork.room != null)
			{
				if((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Wait)
				{
					PhotonNetwork.Disconnect();
				}
				else if(PhotonNetwork.isMasterClient && (int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
				{
					bool switched = false;

					foreach(PhotonPlayer player in PhotonNetwork.playerList)
					{
						if(!switched && !player.name.Equals(PhotonNetwork.playerName))
						{
							switched = true;
							PhotonNetwork.SetMasterClient(player);
						}
					}
				}
			}
		}
		else if(PhotonNetwork.room != null && (int)PhotonNetwork.room.customProperties["roomState"] != roomState.Wait)
		{
			returnSW = true;

			GetInst().timeCheck();

			if(time != 8)
			{
				Skill.GetInst().skillSync();
			}

			returnSW = false;

			Chat_wait.GetInst().system_sync("화면 복귀");

			StartCoroutine(Manager.GetInst().labelRefresh());
		}
	}

	public void fontCallBack(UILabel label)
	{
		label.Invalidate(true);
	}

	/// <summary>
	/// Posts i1 and i2 from Manager.ui plus value1 with WWW; on any error it starts a new copy with
	/// the same value at once.
	/// </summary>
	public IEnumerator gs(string value1)
	{
		WWWForm sendData = new WWWForm();
		sendData.AddField("i1", Manager.GetInst().ui[0]);
		sendData.AddField("i2", Manager.GetInst().ui[1]);
		sendData.AddField("i3", value1);

		WWW webSite = new WWW(U.R().L[16], sendData);

		yield return webSite;

		if(webSite.error != null)
		{
			StartCoroutine(gs(value1));
		}
	}

	/// <summary>
	/// During Play, follows the leaver's name to view ID, seat and job; a living player gets a dc
	/// flag and a 60 s dcManager timer. In Wait with startBtn at 1, sets startBtn to 2, and the
	/// master posts a notice.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if(PhotonNetwork.room != null)
		{
			if((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Play)
			{
				string viewId = PhotonNetwork.room.customProperties[player.name + "vi"].ToString();
				int number = (int)PhotonNetwork.room.customProperties[viewId + "P"];
				int job = (int)PhotonNetwork.room.customProperties[number.ToString()];

				if((int)PhotonNetwork.room.customProperties[job + "HP"] > 0)
				{
					if(!(bool)PhotonNetwork.room.customProperties[number + "dc"])
					{
						Manager.GetInst().setInfo(number + "dc", true);
					}

					StartCoroutine(dcManager(Manager.GetInst().e(number.ToString()), Manager.GetInst().e(job.ToString())));
				}
			}
			else if((int)PhotonNetwork.room.customProperties["roomState"] == roomState.Wait && (int)PhotonNetwork.room.customProperties["startBtn"] == 1)
			{
				Manager.GetInst().setInfo("startBtn", 2);

				if(PhotonNetwork.isMasterClient)
				{
					Manager.GetInst().setInfo("MasterNotice", "게임 시작이 취소되었습니다.");
				}
			}
		}
	}

	/// <summary>
	/// After 60 s, if the seat is still flagged and the job still alive, posts a system message and
	/// sets that job's HP to 0.
	/// </summary>
	public IEnumerator dcManager(string pos, string job)
	{
		yield return new WaitForSeconds(60f);

		if((bool)PhotonNetwork.room.customProperties[Manager.GetInst().d(pos) + "dc"] && (int)PhotonNetwork.room.customProperties[Manager.GetInst().d(job) + "HP"] > 0)
		{
			Chat_wait.GetInst().system_sync(Manager.GetInst().d(pos) + "번 플레이어의 접속이 끊어졌습니다.");
			Manager.GetInst().setInfo(Manager.GetInst().d(job) + "HP", 0);
		}
	}

	/// <summary>
	/// Only a client already in a game spawns rcObj, and the next property change schedules its
	/// removal.
	/// </summary>
	void OnConnectionFail(DisconnectCause cause)
	{
		if(GetInst().rcTemp[1].Length > 0)
		{
			GetInst().rcObjTemp = (GameObject)Instantiate(rcObj, Vector3.zero, Quaternion.identity);
		}
	}

	void OnMasterClientSwitched(PhotonPlayer player)
	{
	}
}
