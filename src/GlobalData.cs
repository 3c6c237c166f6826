/*
 * Handles server replies about awards, invitations and quests, and decides which NPC dialogue
 * branches to show. Award replies update the pending and claimed award lists and are announced
 * through PlayMsgTts in both Chinese and English. Quest variable updates keep AllTaskList sorted
 * by TaskID and keep m_personVarMap current, then refresh the open task layer. A dialogue reply
 * flows AddTalk → HandleEmbranch → DoMainMenuData, which gates every menu on IsMainOpOk.
 * IsMainOpOk first asks IsMainTypeOk for a measured value, then compares it with the configured
 * operand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using UnityEngine.Events;

public partial class GlobalData
{
	#region 奖励相关
	/// <summary>
	/// The reply code in cmd.ret picks the branch. Only a successful non-sign-in claim moves the
	/// entry from AwardNewList to AwardGotList and tells an open AwardLayer.
	/// </summary>
	public void OnGetAwardResult(ItemClientCmd.stGiveAwardTradeClientCmd cmd)
	{
		// The award table row is looked up once up front, because the success and failure branches
		// both read its bType.
		Award aw = CTableManagerSys.GetAward(cmd.id);
		if (cmd.ret == (byte)EOprationresultType.SUCCESS)//领取成功
		{
			// A bType of 1 is a sign-in award, which only gets a spoken message and no list
			// change.
			if (aw.bType == 1)//签到
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("签到成功", "Signing success");
			}
			else
			{
				// Entries are matched on award id and user id together, so the same award for
				// different users stays separate.
				var v = AwardNewList.Find(a => a.id == cmd.id && a.userID == cmd.userid);
				if (v != null)
				{
					AwardNewList.Remove(v);
					AwardGotList.Add(v);
				}
				GlobalBehaviour.GetInstance.PlayMsgTts("领取奖励成功", "Get award success");
				AwardLayer ay = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
				if (ay != null)
					ay.OnGetAwardSuccess(aw, cmd.userid);
			}
		}
		else if (cmd.ret == (byte)EOprationresultType.ReSign)//补签成功
		{
			GlobalBehaviour.GetInstance.PlayMsgTts("补签成功", "Signing supplementary success");
		}
		else if (cmd.ret == (byte)EOprationresultType.NotSign)//领取失败
		{
			if (aw.bType == 1)//签到
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("签到失败", "Signing failure");
			}
			else if (aw.bType == (byte)AwardType.holiday)
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("你今天已经领取过此节日礼物了", "You have already received this festival gift today.");
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("领取奖励失败", "Get award failure");
			}
		}
		else if (cmd.ret == (byte)EOprationresultType.NewUnsign)//领取成功，字段值更新
		{
			// The award is added to the pending list only if that id and user pair is not already
			// there, so repeated notices create no duplicates.
			var v = AwardNewList.Find(awards => awards.id == cmd.id && awards.userID == cmd.userid);
			if (v == null)
				AwardNewList.Add(new ItemClientCmd.AwardListInfo(cmd.id, cmd.userid));
		}
		else if (cmd.ret == (byte)EOprationresultType.NewNotice)//新的礼盒
		{
			var v = AwardNewList.Find(awards => awards.id == cmd.id && awards.userID == cmd.userid);
			if (v == null)
				AwardNewList.Add(new ItemClientCmd.AwardListInfo(cmd.id, cmd.userid));
			// Only level, achievement and total-recharge award types are announced. Other types
			// are still added to the pending list, but silently.
			byte type = CTableManagerSys.GetAward(cmd.id).bType;
			if (type == (byte)AwardType.level)
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("您有新的等级礼包可在奖励界面领取", "You have a new level award to receive at the reward interface.");
			}
			else if (type == (byte)AwardType.mouth)
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("您有新的成就礼包可在奖励界面领取", "You have a new achievement award to receive at the reward interface.");
			}
			else if (type == (byte)AwardType.totalCharge)
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("您有新的累计充值礼包可在奖励界面领取", "You have a new total recharge award to receive at the reward interface.");
			}
		}
	}

	/// <summary>
	/// Builds one Chinese and one English line listing every received item, then plays at most one
	/// rarity sound and one spoken message.
	/// </summary>
	public void OnGetAward(ItemClientCmd.stAwardNotifyClientCmd cmd)
	{
		string strName = "";
		string strName2 = "";
		// 0 means no equipment was received, 1 means only common equipment, and 2 means at least
		// one equipment item had dwRareSign above 2. Once set to 2 it cannot drop back to 1.
		byte qualityType = 0;
		for (int i = 0; i < cmd.info.Length; i++)
		{
			var v = CTableManagerSys.GetObjectBase(cmd.info[i].item);
			if (v != null)
			{
				string content = null;
				string content2 = null;
				// Separators go before every item except the first in the array, so the text reads
				// as a joined list.
				if (i > 0)
				{
					content += "，";
					content2 += ", ";
				}
				content += cmd.info[i].num.ToString();
				content2 += cmd.info[i].num.ToString() + " ";
				// Non-equipment items get a count word and may be marked unbound. Equipment
				// instead feeds the rarity sound choice.
				if (v != null && v.dwType != (uint)EElementType.EElementType_Equip)
				{
					content += "个";
					if (cmd.info[i].bind == (byte)Bindtype.unbind)
					{
						content += "未绑定的";
						content2 += "unbound ";
					}
				}
				else
				{
					if (v.dwRareSign > 2)
						qualityType = 2;
					else if (qualityType == 0)
						qualityType = 1;
				}
				content += v.strName;
				content2 += v.strName;
				if (v.dwID == 665)
				{
					AudioManager.GetInstance.PlayAudio("Sound/Tips/GetXianbi", AudioManager.AudioType.twoenvironment);
				}

				// While the hang-up reading preference is on and the last state was hang-up, only
				// items with dwRareSign of 3 or more are spoken. Common loot from idle play is
				// skipped this way. Sounds are still chosen from every item.
				if (!GamePrefs.IsHangUpRead.IsOn || !GlobalBehaviour.GetInstance.IsLastHangUp || v.dwRareSign >= 3)
				{
					strName += content;
					strName2 += content2;
				}
			}
		}
		if (qualityType == 1)
		{
			AudioManager.GetInstance.PlayAudio("Sound/Tips/UnRareAward", AudioManager.AudioType.twoenvironment);
		}
		else if (qualityType == 2)
		{
			AudioManager.GetInstance.PlayAudio("Sound/Tips/RareAward", AudioManager.AudioType.twonormal);
		}
		// If no item passed the filter, both strings stay empty and nothing is spoken.
		if (strName.Length > 0 && strName2.Length > 0)
		{
			GlobalBehaviour.GetInstance.PlayMsgTts("获得" + strName, "Got " + strName2);
		}
	}
	#endregion

	#region 推荐系统相关
	/// <summary>
	/// Replaces the whole invite list with the server's copy, not merging it, then lets an open
	/// AwardLayer redraw.
	/// </summary>
	public void UpdateNominateAward(RelationClientCmd.stInviteUserListInfoClientCmd cmd)
	{
		MyNominated = cmd.meInvite;
		NominateList.Clear();
		NominateList.AddRange(cmd.info);
		AwardLayer ay = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
		if (ay != null)
			ay.UpdateNominateAward();
	}
	#endregion

	#region 任务相关
	/// <summary>
	/// Splits finished quest ids into hidden and main lists, without duplicates. This runs only
	/// while TaskMemLayer is open, so the data is dropped otherwise.
	/// </summary>
	public void OnGetFinishedBranchTaskList(QuestClientCmd.stReqFinQuestSetClientCmd cmd)
	{
		TaskMemLayer tm = GlobalBehaviour.GetInstance.GetUILayer<TaskMemLayer>();
		if (tm != null)
		{
			List<ushort> mainList = new List<ushort>();  //主线列表  
			List<ushort> stagList = new List<ushort>();  //隐藏任务列表 
			foreach (ushort qid in cmd.info)
			{
				// Ids strictly between 7100 and 7812 count as hidden. For example, 7101 is hidden,
				// while 7100 and 7812 go to the main list.
				if (qid > 7100 && qid < 7812)//隐藏任务
				{
					if (!stagList.Contains(qid))
					{
						stagList.Add(qid);
					}
				}
				else
				{
					if (!mainList.Contains(qid))
					{
						mainList.Add(qid);
					}
				}
			}
			tm.UpdateBranch(stagList, mainList);
		}
	}
	/// <summary>
	/// 获取主任务id
	/// </summary>
	/// <returns></returns>
	public uint GetMainTaskId()
	{
		// Returns the first id in list order that lies strictly between 1000 and 2000. If there is
		// none, it returns 2000.
		for (int i = 0; i < AllTaskList.Count; i++)
		{
			uint taskid = AllTaskList[i].TaskID;
			if (taskid > 1000 && taskid < 2000)
			{
				return taskid;
			}
		}
		return 2000;
	}
	public bool IsNoticeTask(uint id)
	{
		return id >= 8501 && id <= 8699;
	}

	public stTaskData FindTask(uint id)
	{
		return AllTaskList.Find(x => x.TaskID == id);
	}

	//更新任务的变量值=================================
	public void UpdateVarChange(QuestClientCmd.stQuestVarsClientCmd pcmd)
	{
		// Quest variables go through UpdateQuestVars. Person variables are merged into
		// m_personVarMap.
		QuestClientCmd.eQuestVarType eQvt = (QuestClientCmd.eQuestVarType)pcmd.varType;
		switch (eQvt)
		{
			case QuestClientCmd.eQuestVarType.eQuestVarType_quest:
			{
				if (UpdateQuestVars(pcmd))//是否需要刷新界面
					UpdateTaskUIList();
				break;
			}
			case QuestClientCmd.eQuestVarType.eQuestVarType_persion:
			{
				bool isNew = false;
				for (int i = 0; i < pcmd.count; i++)
				{
					ushort value;
					// A value that fails to parse as ushort is stored as 0.
					ushort.TryParse(pcmd.vars_list[i].value, out value);
					// The task UI is refreshed only when a variable name appears for the first
					// time. Changed values of names already present do not trigger a redraw.
					if (!m_personVarMap.ContainsKey(pcmd.vars_list[i].name))
						isNew = true;
					m_personVarMap[pcmd.vars_list[i].name] = value;
				}
				if (isNew)
				{
					UpdateTaskUIList();
				}
			}
			break;
		}
	}
	//获得任务变量==========================================
	private bool UpdateQuestVars(QuestClientCmd.stQuestVarsClientCmd pcmd)
	{
		// Quests missing from the table, or with an empty name, are ignored and never enter
		// AllTaskList.
		QuestElement qe = CTableManagerSys.GetQuestElement(pcmd.id);
		if (qe == null) return false;
		//角色的任务页面过滤隐藏变量的任务(任务名称为空不添加)
		if (string.IsNullOrEmpty(qe.mName))
		{
			return false;
		}
		bool isNew = false;
		// Binary search requires AllTaskList to stay sorted ascending by TaskID. The insertion
		// below keeps that order.
		stTaskData task = null;//折半查找
		int low = 0;
		int high = AllTaskList.Count - 1;
		ushort tId = (ushort)pcmd.id;
		while (low < high)
		{
			int mid = (low + high) / 2;
			if (AllTaskList[mid].TaskID < tId)
			{
				low = mid + 1;
			}
			else if (AllTaskList[mid].TaskID > tId)
			{
				high = mid - 1;
			}
			else
			{
				task = AllTaskList[mid];
				break;
			}
		}
		// When the loop ends without a match, low is the closest slot. For example, with ids
		// [3,5,9] and tId 7, mid=1 gives low=2, and 9>7 inserts at 2, giving [3,5,7,9]. If the
		// entry at low equals tId, it is the existing task the loop missed.
		if (task == null)
		{
			task = new stTaskData(tId);
			if (AllTaskList.Count > low)
			{
				if (AllTaskList[low].TaskID < tId)
					AllTaskList.Insert(++low, task);
				else if (AllTaskList[low].TaskID > tId)
					AllTaskList.Insert(low, task);
				else
					task = AllTaskList[low];
			}
			else
			{
				AllTaskList.Add(task);
			}
		}
		// isNew becomes true if any single variable update reports a change.
		for (int i = 0; i < pcmd.count; i++)
		{
			if (task.UpdateTaskData(pcmd.vars_list[i].name, pcmd.vars_list[i].value))
				isNew = true;
		}
		// A finished task is removed through AbandonTask, which redraws the UI itself. Returning
		// false avoids a second redraw by the caller.
		if (task.bIsFinish)
		{
			AbandonTask(task.TaskID);
			isNew = false;
		}
		else if (IsNoticeTask(pcmd.id))
		{
			uint tmKill = 0;
			// A notice task whose killtm timestamp is already past is abandoned on the server. It
			// stays in the list until the server answers.
			if (uint.TryParse(task.GetDataValue("killtm"), out tmKill) && tmKill < CGameTime.Instance.GetTimestamp())
			{
				QuestClientCmd.stAbandonQuestClientCmd poast = new QuestClientCmd.stAbandonQuestClientCmd();
				poast.id = pcmd.id;
				NetClient.ClientSendCommand(poast);
				isNew = false;
			}
		}
		else if (pcmd.id == 10110)
		{
			// This one quest switches background music depending on whether it was accepted or
			// finished.
			if (task.TaskState == (byte)QuestClientCmd.eQuestState.eQuestState_Accept)
				AudioManager.GetInstance.PlayBgMusic("guardarray", true);
			else if (task.TaskState == (byte)QuestClientCmd.eQuestState.eQuestState_Finish)
				AudioManager.GetInstance.PlayBgMusic("m81", true);
		}
		return isNew;
	}

	/// <summary>
	/// Unknown names read as 0, so callers cannot tell a missing variable from a zero value.
	/// </summary>
	public ushort GetPersonValue(string name)
	{
		if (m_personVarMap.ContainsKey(name))
			return m_personVarMap[name];
		return 0;
	}

	public void ClearMapTaskVar()//退出项目清掉地图变量
	{
		// Iterating backwards keeps RemoveAt from shifting elements that have not been visited
		// yet. Every task id above 10000 is removed.
		for (int i = AllTaskList.Count - 1; i >= 0; i--)
		{
			if (AllTaskList[i].TaskID > 10000)
				AllTaskList.RemoveAt(i);
		}
	}

	/// <summary>
	/// If the traced task is abandoned, tracing moves on to the next id. The UI is refreshed even
	/// when no task matched.
	/// </summary>
	public void AbandonTask(ushort id)
	{
		stTaskData task = AllTaskList.Find(o => o.TaskID == id);
		if (curTraceTask == id)
			curTraceTask += 1;
		if (task != null)
			AllTaskList.Remove(task);

		UpdateTaskUIList();
	}

	public void UpdateTaskUIList()
	{
		TaskLayer taskLayer = GlobalBehaviour.GetInstance.GetUILayer<TaskLayer>();
		if (taskLayer != null)
		{
			// With no tasks left, the layer announces this and closes itself instead of showing an
			// empty list.
			if (AllTaskList.Count > 0)
				taskLayer.UpdateMainTask();
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("没有进行中的任务", "No tasks in progress ");
				taskLayer.DestroySelf();
			}
		}
	}
	#endregion

	#region 分支任务1

	/// <summary>
	/// Validates the quest, event and branch named by the reply before running the branch. Each
	/// check that fails logs a warning and stops.
	/// </summary>
	public void AddTalk(ItemClientCmd.stMobileVisitNpcTradeClientCmd cmd, uint tempid = 0)
	{
		//qe不为空，且任务事件不为空
		QuestElement qe = CTableManagerSys.GetQuestElement(cmd.questID);
		if (qe == null || qe.mQuestEventList.Count <= 0)
		{
			UnityEngine.Debug.LogWarning("AddTalk,if (qe == null || qe.mQuestEventList.Count <= 0)");
			return;
		}

		//任务完成，NPC交互事件---
		QuestEvent qevent = qe.mQuestEventList.Find((x) =>
		{
			return x.id == cmd.eventID;
		});

		// The event's key must map to the same event type the server sent, or the reply is
		// rejected.
		if (qevent == null || (int)QuestClientCmd.eventKeyByName(qevent.key) != cmd.eventType)
		{
			UnityEngine.Debug.LogWarning("AddTalk,if (qevent == null || (int)eqe != cmd.eventType)");
			return;
		}

		// 交互事件下的分支--
		uint branchid = cmd.embrID >> 1;
		bool actionElse = (cmd.embrID & 1) == 1;//是否为else，最后一位为1时 为else
		QEmbranchment qbranch = qevent.mQEmbranchment.Find((x) =>
		{
			return x.id == branchid;
		});

		//分支结果为空,或者表示为else却无结果/表示非else但结果为空
		if (qbranch == null || (actionElse && qbranch.mQActionsElse.Count == 0) || (!actionElse && qbranch.mQActions.Count == 0))
		{
			UnityEngine.Debug.LogWarning("AddTalk,if (qbranch == null || actionElse && qbranch.mQActionsElse.Count == 0 || !actionElse && qbranch.mQActions.Count == 0),branchid=" + branchid + ",actionElse=" + actionElse);
			return;
		}

		// npcLayer is passed by ref through the menu walk. It comes back non-null only when a menu
		// step opened one, and only then is it bound to the NPC, or to null if tempid is not in
		// npcDict.
		CallNpcLayer npcLayer = null;
		HandleEmbranch(ref npcLayer, qbranch, cmd.eventID, tempid, actionElse);
		//npcLayer为空时显示的是上一层
		if (npcLayer != null)
			npcLayer.SetCallNpc(GlobalNpc, tempid, NpcController.npcDict.TryGetValue(tempid, out NpcController npc) ? npc : null);
	}

	/// <summary>
	/// Parses text of the form "questId-eventId-branchId". It succeeds only when all three resolve
	/// and the branch has if actions. A part that fails to parse becomes 0 and usually finds
	/// nothing.
	/// </summary>
	public bool GetEmbranch(string text, out QEmbranchment embra)
	{
		embra = null;
		uint qid;//	//任务id	
		string[] ss = text.Split('-');
		if (ss.Length != 3)
			return false;
		uint.TryParse(ss[0], out qid);
		//qe不为空，且任务事件不为空
		QuestElement qe = CTableManagerSys.GetQuestElement(qid);
		if (qe == null || qe.mQuestEventList.Count <= 0)
			return false;
		uint eventid;//	//eventid s_quest的mQuestEventList的id相对应
		uint.TryParse(ss[1], out eventid);
		QuestEvent qevent = qe.mQuestEventList.Find((x) => { return x.id == eventid; });//任务完成，NPC交互事件
		if (qevent == null || qevent.mQEmbranchment.Count <= 0)
			return false;
		byte branchid;//	//分支ID
		byte.TryParse(ss[2], out branchid);
		embra = qevent.mQEmbranchment.Find((x) => { return x.id == branchid; });// 交互事件下的分支	
		return embra != null && embra.mQActions.Count > 0;
	}

	public void HandleEmbranch(ref CallNpcLayer npcLayer, QEmbranchment qbranch, uint eventID, uint tempid = 0, bool actionElse = false)
	{
		// An eventID of 1 is replaced by GlobalNpc before being passed on.
		if (eventID == 1)
		{
			eventID = GlobalNpc;
		}
		List<QActions> list;
		if (actionElse)
		{
			list = qbranch.mQActionsElse;
		}
		else
		{
			list = qbranch.mQActions;//mQActions表示是if的结果
		}
		for (int i = 0; i < list.Count; i++)
		{
			QActions action = list[i];
			// The first action without a main menu ends the whole branch, so later actions in the
			// list do not run.
			if (action.mQMainMenu == null)
			{
				return;
			}
			DoMainMenuData(ref npcLayer, action.mQMainMenu, eventID, tempid, true);
		}
	}

	/// <summary>
	/// At the top level (stop true), only the first main menu whose prerequisite passes runs.
	/// Nested levels (stop false) run every passing entry.
	/// </summary>
	void DoMainMenuData(ref CallNpcLayer npcLayer, List<QMainMenu> menuList, uint eventID, uint tempid, bool stop)
	{
		for (int i = 0; i < menuList.Count; i++)
		{
			QMainMenu main = menuList[i];
			if (IsMainOpOk(main.presite))
			{
				if (main.mQMenu != null)
				{
					DoMenuData(ref npcLayer, main.mQMenu, eventID, tempid);
				}
				if (main.mQMainMenu != null)
				{
					DoMainMenuData(ref npcLayer, main.mQMainMenu, eventID, tempid, false);
				}
				if (stop)
					break;
			}
		}
	}

	/// <summary>
	/// 任务分支显示操作
	/// </summary>
	/// <param name="qmain"></param>
	/// <returns></returns>
	private bool IsMainTypeOk(Prerequisite qmain, out uint result)
	{
		result = 0;
		switch ((QCheckType)qmain.pretype)
		{
			case QCheckType.eLevel:
			{//检测等级
				result = RoleController.GetInstance.level;
				return true;
			}
			case QCheckType.XianBi:
			{//检测仙币
				result = XianBi;
				return true;
			}
			case QCheckType.XianShi:
			{//检测仙石
				result = XianShi;
				return true;
			}
			case QCheckType.eUserVar:
			{//检测玩家（person）变量
				if (m_personVarMap.ContainsKey(qmain.para))
					result = m_personVarMap[qmain.para];
				return true;
			}
			case QCheckType.eHasQuest:
			{//检测角色是否已领取任务 
				// val lists quest ids joined by '-'. result becomes uint.MaxValue if any listed
				// quest is in AllTaskList.
				if (!string.IsNullOrEmpty(qmain.val))
				{
					string[] SS = qmain.val.Split('-');
					for (int i = 0; i < SS.Length; i++)
					{
						uint id;
						if (uint.TryParse(SS[i], out id))
						{
							stTaskData task = AllTaskList.Find(o => o.TaskID == id);
							if (task != null)
							{
								result = uint.MaxValue;
								break;
							}
						}
					}
				}
				return true;
			}
			case QCheckType.eState:
			{//检测角色是否接了指定任务
				stTaskData task = AllTaskList.Find(o => o.TaskID == uint.Parse(qmain.para));
				if (task != null && !task.bIsFinish)
				{
					result = (uint)task.TaskState;
					return true;
				}
				return false;
			}
			case QCheckType.eTeam:
			{//检测玩家组队状态
				// val 0 passes when not in a team, val 1 passes when in a team led by someone
				// else, and any other value passes when not in a team or leading one.
				byte val = byte.Parse(qmain.val);
				if (val == 0)
				{
					if (teamId == 0 || teamMemberList.Count == 0)
						result += 1;
				}
				else if (val == 1)
				{
					if (teamId != 0 && teamId != RoleInfo.dwUserID)
						result += 1;
				}
				else
				{
					if (teamId == 0 || (teamId != 0 && RoleInfo.dwUserID == teamId))
						result += 1;
				}
				return true;
			}
			case QCheckType.eItemNum:
			{//检测玩家背包中物品数量
				// para is either a literal item id or the name of a person variable holding the
				// id. An unknown name makes the check fail.
				uint constItemId = 0;
				if (!uint.TryParse(qmain.para, out constItemId))
				{
					if (m_personVarMap.ContainsKey(qmain.para))
					{
						constItemId = m_personVarMap[qmain.para];
					}
					else return false;
				}
				result = GetItemNum(constItemId);
				return true;
			}
			case QCheckType.eSexMale:
			{//检测玩家性别为男性
				if (IsMale())
				{
					result += 1;
				}
				return true;
			}
			case QCheckType.eUnionPos:
			{//检测玩家是工会中的哪种职位
				enumPosType pos = (enumPosType)Enum.Parse(typeof(enumPosType), qmain.para);
				if (IsGovernPower(pos))
				{
					result += 1;
				}
				return true;
			}
			case QCheckType.eUnionLv:
			{//检测玩家工会建筑的具体等级
				// A known building name gives a yes/no from IsBuidUp. Any other para compares
				// against the union level itself.
				if (Enum.IsDefined(typeof(UnionClientCmd.eUnionBuild), qmain.para))
				{
					object eu = Enum.Parse(typeof(UnionClientCmd.eUnionBuild), qmain.para);
					if (IsBuidUp((UnionClientCmd.eUnionBuild)eu))
					{
						result += 1;
					}
				}
				else
				{
					result = myUnion.dwlevel;
				}
				return true;
			}
			case QCheckType.eUnionFund:
			{//检测玩家工会资金是否做建设足够
				byte buildType = 0;
				// An unknown building or a level of 0 fails the check. Elite unions pay an eighth
				// of the table cost, for example 800 becomes 100.
				byte unionLv = GetUninBuildLv(qmain.para, ref buildType);
				if (unionLv == 0) return unionLv != 0;
				int mony = CTableManagerSys.GetUnionExp(buildType, unionLv);
				if (myUnion.isEliteUnion)
				{
					mony /= 8;
				}
				if (myUnion.dwMoney >= mony)
				{
					result += 1;
				}
				return true;
			}
			case QCheckType.eVIP:
			{//检测玩家是VIP几或者在双倍状态
				byte vipLv = 0;
				// A numeric val checks jieDanTime. A non-numeric val checks instead whether normal
				// state 210 is present.
				if (byte.TryParse(qmain.val, out vipLv))
				{
					if (jieDanTime > 0)
						result += 1;
				}
				else if (GetNormalState(210) != null)
				{
					result += 1;
				}
				return true;
			}
			case QCheckType.ePlatWin:
			{//检测玩家进入（各大平台微端?）的游戏
				result += 1;
				return true;
			}
			case QCheckType.eServerId:
			{//检测玩家是哪一个服务器区
				result = GlobalBehaviour.GetInstance.serverId;
				return true;
			}
			case QCheckType.eSpActive:
			{//玩家是否参加某节日活动
				if (spActivityDict.ContainsKey(byte.Parse(qmain.val)))
					result += 1;
				return true;
			}
			case QCheckType.eArti:
			{//神器相关
				if (ArtifInfo == null)
					return false;
				byte val = byte.Parse(qmain.val);
				// A val larger than the number of artifact entries fails. Otherwise result is the
				// level of the entry whose id equals val, or 0 if no entry matches.
				if (val > ArtifInfo.Length)
					return false;
				for (int i = 0; i < GlobalData.instance.ArtifInfo.Length; i++)
				{
					if (ArtifInfo[i].id == val)
					{
						result = ArtifInfo[i].lv;  //所在等级
					}
				}
				return true;
			}
			default:
				return false;
		}
	}

	/// <summary>
	/// Returns the level of the named union building and writes its enum value into buildType.
	/// Names outside the enum, or buildings not handled by the switch, return 0.
	/// </summary>
	public byte GetUninBuildLv(string buildName, ref byte buildType)
	{
		if (Enum.IsDefined(typeof(UnionClientCmd.eUnionBuild), buildName))
		{
			UnionClientCmd.eUnionBuild union = (UnionClientCmd.eUnionBuild)Enum.Parse(typeof(UnionClientCmd.eUnionBuild), buildName);
			buildType = (byte)union;
			switch (union)
			{
				case UnionClientCmd.eUnionBuild.eUnion_base://houTinglv
					return myUnion.dwlevel;
				case UnionClientCmd.eUnionBuild.eUnion_qinglong://qinglongLv
					return myUnion.qingLongLevel;
				case UnionClientCmd.eUnionBuild.eUnion_baihu://baihuLv
					return myUnion.baiHuLevel;
				case UnionClientCmd.eUnionBuild.eUnion_zhuque://zhuqueLv
					return myUnion.zhuQueLevel;
				case UnionClientCmd.eUnionBuild.eUnion_xuanwu://xuanwuLv
					return myUnion.xuanWuLevel;
			}
		}
		return 0;
	}

	/// <summary>
	/// NPC对话分支选项是否满足显示的条件，隐藏则为满足，不显示为不满足
	/// </summary>
	/// <param name="qmain"></param>
	/// <returns></returns>
	public bool IsMainOpOk(Prerequisite qmain)
	{
		// No prerequisite means the option is always shown.
		if (qmain == null)//无前置条件
			return true;
		uint result = 0;
		if (IsMainTypeOk(qmain, out result))
		{
			switch ((QCheckOp)qmain.oper)
			{
				case QCheckOp.Great://是大于则显示
				{
					uint val = 0;//经验捐赠任务 需求数量取决玄武坛等级
					// The donation keywords resolve to the xuanwu building level, plus 4 for
					// XianShi. For example, level 2 gives 6. A player without a union gets 0.
					if (qmain.val == "MaxDonateMaterial" || qmain.val == "MaxDonateXianBi")
						val = (uint)(HaveMyUnion() == false ? 0 : myUnion.xuanWuLevel);
					else if (qmain.val == "MaxDonateXianShi")
						val = (uint)(HaveMyUnion() == false ? 0 : myUnion.xuanWuLevel + 4);
					else
						val = uint.Parse(qmain.val);
					return val < result;
				}
				case QCheckOp.Lower:
				{
					// Besides returning the result, a failed-looking Lower check on level or item
					// count also pops up a message telling the player what is missing.
					bool lower = uint.Parse(qmain.val) > result;
					if (lower)
					{
						if (qmain.pretype == (byte)QCheckType.eLevel)
						{
							UIBase.CreateMakeSure(string.Format("少侠等实力足够{0}级再来吧", qmain.val), string.Format("Hero, your level is less than {0}", qmain.val), isCloseNomore: true);
						}
						else if (qmain.pretype == (byte)QCheckType.eItemNum)
						{
							uint constItemId = 0;
							if (!uint.TryParse(qmain.para, out constItemId))
							{
								if (m_personVarMap.ContainsKey(qmain.para))
								{
									constItemId = m_personVarMap[qmain.para];
								}
							}
							string itemName = CTableManagerSys.GetObjectBase(constItemId).strName;
							string msg = string.Format("少侠还是集齐{0}个{1}再来吧", qmain.val, itemName);
							string msg2 = string.Format("Hero, you lack {0} {1}", qmain.val, itemName);
							// These three item ids also get a note that the item is sold at the
							// grocery store.
							if (constItemId == 6901 || constItemId == 6902 || constItemId == 6903)
							{
								msg += "，"+itemName+"可在杂货铺购买";
								msg2 += ","+itemName+"can be purchased at the grocery store";
							}
							UIBase.CreateMakeSure(msg, msg2, isCloseNomore: true);
						}
					}
					return lower;
				}
				case QCheckOp.Equal:
				{
					uint val = 0;//经验捐赠任务 需求数量取决玄武坛等级
					if (qmain.val == "MaxDonateMaterial" || qmain.val == "MaxDonateXianBi")
						val = (uint)(HaveMyUnion() == false ? 0 : myUnion.xuanWuLevel);
					else if (qmain.val == "MaxDonateXianShi")
						val = (uint)(HaveMyUnion() == false ? 0 : myUnion.xuanWuLevel + 4);
					else
						val = uint.Parse(qmain.val);
					return val == result;
				}
				case QCheckOp.NoEqual://不等于则显示
				{
					uint val = 0;//经验捐赠任务 需求数量取决玄武坛等级
					if (qmain.val == "MaxDonateMaterial" || qmain.val == "MaxDonateXianBi")
						val = (uint)(HaveMyUnion() == false ? 0 : myUnion.xuanWuLevel);
					else if (qmain.val == "MaxDonateXianShi")
						val = (uint)(HaveMyUnion() == false ? 0 : myUnion.xuanWuLevel + 4);
					else
						val = uint.Parse(qmain.val);
					return val != result;
				}
				case QCheckOp.Between://区间
				{
					// val is "min-max" and is inclusive. For example, "3-10" accepts 3 through 10,
					// and any other number of parts fails.
					string[] sval = qmain.val.Split('-');
					if (sval.Length != 2)//长度有问题
						return false;
					ushort min = ushort.Parse(sval[0]);
					ushort max = ushort.Parse(sval[1]);
					return min <= result && result <= max;
				}
				case QCheckOp.True://命题“真”（表示非0即是）
				{
					return result != 0;
				}
				case QCheckOp.False://命题“假”（表示0）
				{
					return result == 0;
				}
				case QCheckOp.In://字段有交集
				{
					// val lists allowed values joined by '-', and they are compared as decimal
					// strings. For example, "1-4-7" matches a result of 4.
					string strRes = result.ToString();
					string[] sval = qmain.val.Split('-');
					for (int j = 0; j < sval.Length; j++)
					{
						if (sval[j] == strRes)
							return true;
					}
					return false;
				}
				default:
				{
					return false;
				}
			}
		}
		else//未知的类型隐藏
		{
			// Check types that IsMainTypeOk cannot measure hide the option.
			return false;
		}
	}
	#endregion
}
