// The play room's game part of the scene table: phase lengths and HP inspector values on Manager_play and
// Skill, the night skill panels (Skill.skillObj[job] with Skill_job), the vote panels, TimeControl, playBar_Day, the
// result screen (Gstate), the job list (Join_Job) and the job memo on each player card (play_Job_select).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Phase lengths in seconds on days >= 1 (Manager_play.day_unit): morning, vote soon, vote, vote result, last words,
	// yes/no vote, yes/no result, night soon, night, morning soon. Day 0 is fixed by the code (night 3..23 s).
	public static readonly int[] DayUnit = { 40, 3, 12, 4, 8, 10, 4, 4, 18, 3 };
	// Skill.info0: HP by job; job 3 dodges one attack (HP 2 -> 1).
	static readonly int[] Hp = { 0, 1, 1, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
	static readonly Type[] SkillTypes = {
		null, typeof(Skill_1), typeof(Skill_2), typeof(Skill_3), typeof(Skill_4), typeof(Skill_5), typeof(Skill_6), typeof(Skill_7),
		typeof(Skill_8), typeof(Skill_9), null, null, null, typeof(Skill_13), typeof(Skill_14) };

	static partial void GameTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs)
	{
		lengths["Manager.SE_list"] = 18; // effect sound ids up to 17
		lengths["playerList_list.playSprite"] = 9; // [2] attacked [4] executed [6] smash [7] found by the seer [8] assassinated
		lengths["Manager_play.day_unit"] = 10; lengths["Manager_play.day_unit_Temp"] = 10;
		lengths["Manager_play.rcTemp"] = 3; lengths["Manager_play.backgroundColor"] = 3;
		lengths["Skill.skillObj"] = 15; lengths["Skill.info0"] = 15; lengths["Skill.jqsw"] = 15; lengths["Skill.sqsw"] = 1;
		foreach (string s in new[] { "Skill_1", "Skill_2", "Skill_4", "Skill_5", "Skill_6", "Skill_8", "Skill_9", "Skill_13", "Skill_14" })
			lengths[s + ".targetBtn"] = 11;
		lengths["Skill_2.targetBtn_2"] = 11; lengths["Skill_8.S8_Button"] = 11;
		lengths["Skill_1.panelObj"] = 2; lengths["Skill_1.attackBtn"] = 2; lengths["Skill_8.panelObj"] = 4; lengths["Skill_8.attackBtn"] = 2;
		lengths["Skill_2.sObj"] = 3; lengths["Skill_2.skillBtnObj"] = 2; lengths["Skill_4.sObj"] = 2; lengths["Skill_6.sObj"] = 2;
		lengths["Vote.targetBtn"] = 11; lengths["Vote.voteLabel"] = 11; lengths["Vote.yesornoLabel"] = 2;
		lengths["TimeControl.timeBtn"] = 2; lengths["playBar_Day.dayLabel"] = 10;
		lengths["Gstate.obj"] = 2; lengths["Gstate.rsobj"] = 3; lengths["Gstate.rwSprite"] = 1; lengths["Gstate.rwLabel"] = 13;
		lengths["Gstate.rwTemp"] = 10; lengths["Gstate.tTemp"] = 0; lengths["Gstate.Button"] = 1; lengths["Gstate.wSound"] = 2;
		lengths["Join_Job.sprite"] = 11; lengths["play_Job_select.iconSprite"] = 11;
	}

	static partial void Game(string scene, List<GameObject> roots)
	{
		if (scene != "Play") return;
		foreach (GameObject r in roots)
		{
			Manager_play mp = r.GetComponent<Manager_play>();
			if (mp != null) mp.day_unit = (int[])DayUnit.Clone();
		}

		GameObject skillRoot = Obj("Skill", typeof(Skill));
		Skill skill = skillRoot.GetComponent<Skill>();
		skill.info0 = (int[])Hp.Clone();
		for (int job = 0; job < skill.skillObj.Length; job++)
		{
			if (SkillTypes[job] != null) skill.skillObj[job].AddComponent(SkillTypes[job]);
			skill.skillObj[job].AddComponent<UIPanel>();
			skill.skillObj[job].SetActive(false);
		}
		roots.Add(skillRoot);

		GameObject voteRoot = Obj("Vote", typeof(Vote), typeof(PhotonView));
		Vote vote = voteRoot.GetComponent<Vote>();
		HiddenPanel(vote.voteObj, vote.targetBtn);
		HiddenPanel(vote.voteObj, vote.voteLabel);
		HiddenPanel(vote.yesornoObj, vote.yesornoLabel);
		HiddenPanel(vote.yesornoObj, vote.yesornoTarget);
		roots.Add(voteRoot);

		GameObject tcRoot = Obj("TimeControl", typeof(TimeControl));
		TimeControl tc = tcRoot.GetComponent<TimeControl>();
		HiddenPanel(tc.TCObj, tc.timeBtn);
		roots.Add(tcRoot);
		roots.Add(Obj("playBar_Day", typeof(playBar_Day)));

		GameObject gsRoot = Obj("Gstate", typeof(Gstate));
		Gstate gs = gsRoot.GetComponent<Gstate>();
		gs.wSound = new[] { 7, 8 };
		string[] sides = { "시민팀 승리", "늑대인간팀 승리", "쥐인간 승리" };
		for (int i = 0; i < gs.rsobj.Length; i++) gs.rsobj[i].AddComponent<UILabel>().text = sides[i];
		HiddenPanel(gs.obj[0], gs.rwSprite);
		HiddenPanel(gs.obj[0], gs.rwLabel);
		HiddenPanel(gs.obj[0], gs.Button);
		HiddenPanel(gs.obj[0], gs.rsobj);
		HiddenPanel(gs.obj[0], gs.gemObj.transform);
		foreach (GameObject g in gs.rsobj) g.SetActive(false);
		gs.gemObj.SetActive(false);
		HiddenPanel(gs.obj[1]);
		roots.Add(gsRoot);

		GameObject jjRoot = Obj("Join_Job", typeof(Join_Job));
		Join_Job jj = jjRoot.GetComponent<Join_Job>();
		HiddenPanel(jj.obj, jj.sprite);
		roots.Add(jjRoot);

		// The job memo of each player card: card/play/memo/play_Job_select (the label reads the card's name).
		foreach (GameObject r in roots)
		{
			playerList pl = r.GetComponent<playerList>();
			if (pl == null || pl.list_7 == null) continue;
			foreach (playerList_list card in pl.list_7)
			{
				if (card == null) continue;
				foreach (int mark in new[] { 2, 4, 6, 7, 8 }) card.playSprite[mark].gameObject.SetActive(false);
				var mid = new GameObject("play", true);
				mid.transform.parent = card.transform;
				var memo = new GameObject("memo", true);
				memo.transform.parent = mid.transform;
				GameObject js = Obj("play_Job_select", typeof(play_Job_select), typeof(UIPanel));
				js.tag = "play_Job_select";
				js.transform.parent = memo.transform;
				js.GetComponent<play_Job_select>().playerJob = card.playSprite[0];
				js.SetActive(false);
			}
		}
	}

	// A hidden panel holding the given objects and widgets.
	static void HiddenPanel(GameObject panel, params object[] parts)
	{
		if (panel.GetComponent<UIPanel>() == null) panel.AddComponent<UIPanel>();
		Put(panel, parts);
		panel.SetActive(false);
	}
}
