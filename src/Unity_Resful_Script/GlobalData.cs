/*
 * Handles the client side of relation menu actions (mentor, apprentice, sworn-brother and lover
 * commands), keeps the per-shop item lists, offers gift purchases to friends, and tracks item
 * cooldowns. DoRelateMenu checks local state such as the team list, mFriendRelation, mySpouse and
 * XianBi, and then either plays a spoken refusal or opens a confirmation dialog. Confirmed actions
 * go to the server through SendServerQuest, SendSwornOp or UnMasterCmd. RefreshShopItem and
 * OnItemCDResult store server pushes in shopItemDic and itemUseTimeDict, which GetGoodsInfo and
 * GetItemUseRemainTime later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class GlobalData
{
	/// <summary>
	/// The op byte is cast to RelationClientCmd.RELATION; bt[0] holds the relation type and, for
	/// sworn actions, bt[1] holds the sub-action. qtext is only passed on to SendServerQuest. An op
	/// that matches no case does nothing.
	/// </summary>
	private void DoRelateMenu(byte op, List<byte> bt, string qtext)
	{
		switch ((RelationClientCmd.RELATION)op)
		{
		case RelationClientCmd.RELATION.RELATION_QUESTION:
			// The relation types are tested in a fixed order: master first, then lover (only when
			// CanBeXianLv(1, false) allows it), then sworn.
			if (IsRelation(bt[0], RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
			{
				SendMasterCmd(op);
			}
			else if (IsRelation(bt[0], RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV) && CanBeXianLv(1, false))
			{
				SendServerQuest(qtext, "你确定与对方建立仙侣关系吗", "Are you sure you want to become each other's lovers do");
			}
			else if (IsRelation(bt[0], RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI))
			{
				// Sub-action 1 is an eligibility check, 4 leaves the sworn group, and 5 removes
				// sworn members who are outside the team; any other value is ignored.
				if (bt[1] == 1)
				{
					CanBeSworn();
				}
				else if (bt[1] == 4)
				{
					// Leaving needs both a non-empty mySworn and a sworn name, because swornName
					// is the argument of the later SendSwornOp.
					if (mySworn.Count == 0 || string.IsNullOrEmpty(swornName))
					{
						GlobalBehaviour.GetInstance.PlayTts("你没有结拜，不能脱离", "No sworn realtion to separate");
					}
					else if (!SetCancelSafe())
					{
						UIBase.CreateMakeSure("你确定脱离结拜关系吗", "Are you sure to be out of the sworn relationship", delegate
						{
							SendSwornOp(bt[1], swornName);
						});
					}
				}
				else if (bt[1] == 5 && KickSworn() && !SetCancelSafe())
				{
					UIBase.CreateMakeSure("你确定剔除队伍之外的结拜关系吗", "Are you sure you're going to get rid of the sworn relation that outside the team", delegate
					{
						SendSwornOp(bt[1], swornName);
					});
				}
			}
			break;
		case RelationClientCmd.RELATION.RELATION_MASTER_REMOVE:
			// Each destructive branch in this method goes ahead only when SetCancelSafe returns
			// false.
			if (!SetCancelSafe())
			{
				// A count of 1 means a two-person team, so the one listed member is the partner
				// whose name and id go to UnMasterCmd.
				if (teamMemberList.Count == 1)
				{
					GlobalData.TeamMember teamMember = teamMemberList[0];
					if (teamMember != null)
					{
						UnMasterCmd(teamMember.name, teamMember.id, op);
					}
				}
				else
				{
					GlobalBehaviour.GetInstance.PlayTts("不是二人队伍，不能解除", "It's not a team of two. It can't be lifted.");
				}
			}
			break;
		case RelationClientCmd.RELATION.RELATION_MASTER_FORCE_REMOVE:
			if (!SetCancelSafe())
			{
				// The candidates are the master (when the id is non-zero) plus every student. Any
				// id with no entry in mFriendRelation is then dropped, so the lookups below cannot
				// miss.
				List<uint> list = new List<uint>();
				if (myMaster != 0u)
				{
					list.Add(myMaster);
				}
				if (myStudent.Count > 0)
				{
					list.AddRange(myStudent);
				}
				list.RemoveAll(x => !mFriendRelation.ContainsKey(x));
				if (list.Count > 1)
				{
					// With two or more candidates the player picks one. For example, a master and
					// one student give two options, each ending in its own UnMasterCmd.
					MakeSelect makeSelect = UIBase.CreateMakeSelect("请选择解除对象", "Please choose a tutor or an apprentice to break your relations off!");
					for (int i = 0; i < list.Count; i++)
					{
						// id and relation are declared inside the loop, so each option's delegate
						// captures its own values and not the last iteration's.
						uint id = list[i];
						RelationClientCmd.stRelation relation = mFriendRelation[id];
						string text = relation.name;
						string text2 = relation.name;
						// Each label lists name, online state, every relation flag the entry has,
						// and friendliness, built in parallel for both languages.
						string text3 = CUtility.OnLineStr(relation.online, 0u);
						text = text + "，" + text3;
						text2 = text2 + "," + text3;
						if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI))
						{
							text += "，结拜";
							text2 += ", Brother";
						}
						if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
						{
							text += "，师父";
							text2 += ", Tutor";
						}
						if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
						{
							text += "，徒弟";
							text2 += ", Apprentice";
						}
						if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV))
						{
							text += "，仙侣";
							text2 += ", Lover";
						}
						text = text + "，亲密度" + relation.friendValue;
						text2 = text2 + ",friend value " + relation.friendValue;
						makeSelect.AddOption(text, text2, delegate
						{
							UnMasterCmd(relation.name, id, op);
						});
					}
				}
				else if (list.Count == 1)
				{
					uint num = list[0];
					UnMasterCmd(mFriendRelation[num].name, num, op);
				}
				else
				{
					GlobalBehaviour.GetInstance.PlayTts("你没有师徒，不能解除", "You don't own a Teacher-student relationship, fail to break off");
				}
			}
			break;
		case RelationClientCmd.RELATION.RELATION_MASTER_CHUSHI:
			// Graduation needs a two-person team whose partner is this player's master or student
			// in mFriendRelation. If the single listed member is null, nothing happens.
			if (teamMemberList.Count == 1)
			{
				GlobalData.TeamMember teamMember2 = teamMemberList[0];
				if (teamMember2 != null)
				{
					if (mFriendRelation.ContainsKey(teamMember2.id))
					{
						if (IsRelation(mFriendRelation[teamMember2.id].type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER) || IsRelation(mFriendRelation[teamMember2.id].type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
						{
							if (!SetCancelSafe())
							{
								SendServerQuest(qtext, "你确定要出师吗", "Are you sure you want to be self-supporting without your tutor");
							}
						}
						else
						{
							GlobalBehaviour.GetInstance.PlayTts("你与对方不是师徒关系", "You are not the other's tutor or student");
						}
					}
					else
					{
						GlobalBehaviour.GetInstance.PlayTts("你与对方不是师徒关系", "You are not the other's tutor or student");
					}
				}
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("不是二人队伍，不能出师", "It's not a team of two");
			}
			break;
		case RelationClientCmd.RELATION.RELATION_XIANLV_REMOVE:
			// A normal lover removal needs a lover, a two-person team and at least 500000 XianBi.
			// The forced removal below drops the team check and needs 1000000.
			if (string.IsNullOrEmpty(mySpouse))
			{
				GlobalBehaviour.GetInstance.PlayTts("你没有仙侣，不能解除", "You have no lover");
			}
			else if (teamMemberList.Count != 1)
			{
				GlobalBehaviour.GetInstance.PlayTts("不是二人队伍，不能解除", "It's not a team of two. It can't be lifted.");
			}
			else if (XianBi < 500000u)
			{
				GlobalBehaviour.GetInstance.PlayTts("仙币不足500000，不能解除", "XianBi is less than 500000. It cannot be lifted.");
			}
			else if (!SetCancelSafe())
			{
				SendServerQuest(qtext, "你确定要与对方解除仙侣关系吗", "Are you sure you want to dissolve your relationship with your lover?");
			}
			break;
		case RelationClientCmd.RELATION.RELATION_XIANLV_FORCE_REMOVE:
			if (string.IsNullOrEmpty(mySpouse))
			{
				GlobalBehaviour.GetInstance.PlayTts("你没有仙侣，不能解除", "You have no lover");
			}
			else if (XianBi < 1000000u)
			{
				GlobalBehaviour.GetInstance.PlayTts("仙币不足1000000，不能解除", "XianBi is less than 1000000. It cannot be lifted.");
			}
			else if (!SetCancelSafe())
			{
				SendServerQuest(qtext, "你确定要与对方解除仙侣关系吗", "Are you sure you want to dissolve your relationship with your lover?");
			}
			break;
		case RelationClientCmd.RELATION.RELATION_XIANLV_QUEST:
			// Both luxury-wedding requests call CanBeXianLv with 9. The true flag marks the
			// make-up wedding for an existing lover.
			if (CanBeXianLv(9, false))
			{
				SendServerQuest(qtext, "你确定开启豪华模式与对方结为仙侣吗", "Are you sure you're going to start the luxury model and propose to each other");
			}
			break;
		case RelationClientCmd.RELATION.RELATION_XIANLV_SUP_QUEST:
			if (CanBeXianLv(9, true))
			{
				SendServerQuest(qtext, "你确定要与你的仙侣补办豪华婚礼吗", "Are you sure you want to remake a luxury wedding with your lover");
			}
			break;
		case RelationClientCmd.RELATION.RELATION_XIANLV_SET_TITLE:
			if (string.IsNullOrEmpty(mySpouse))
			{
				GlobalBehaviour.GetInstance.PlayTts("你没有仙侣", "You have no lover");
			}
			else if (teamMemberList.Count != 1 || teamMemberList[0].name != mySpouse)
			{
				GlobalBehaviour.GetInstance.PlayTts("请和你的仙侣组成二人队伍", "Please form a two-team with your lover");
			}
			else if (!IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
			{
				GlobalBehaviour.GetInstance.PlayTts("你不是队长，不能发起", "You are not the team leader");
			}
			else if (!SetCancelSafe())
			{
				SendServerQuest(qtext, "设置仙侣称号需要50仙石，你确定要设置吗", "It takes 50 Diamonds to set the title of couple. Are you sure to set it");
			}
			break;
		}
	}

	/// <summary>
	/// qtext must split on '-' into at least three parts: options ID, event ID and offset. For
	/// "3-12-1", confirming sends SendTaskQL(3, 12, 1, 0). An empty string or any part that fails
	/// to parse shows no dialog.
	/// </summary>
	private void SendServerQuest(string qtext, string tip1, string tip2)
	{
		if (!string.IsNullOrEmpty(qtext))
		{
			string[] array = qtext.Split(new char[]
			{
				'-'
			});
			uint optionsID;
			if (uint.TryParse(array[0], out optionsID))
			{
				uint eventid;
				if (uint.TryParse(array[1], out eventid))
				{
					uint offset;
					if (uint.TryParse(array[2], out offset))
					{
						UIBase.CreateMakeSure(tip1, tip2, delegate
						{
							// The offset is cast to byte, so 300 would be sent as 44.
							SendTaskQL(optionsID, eventid, (byte)offset, 0u);
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when no refresh has yet arrived for that shop id.
	/// </summary>
	public GlobalData.ShopInfo GetGoodsInfo(uint id)
	{
		if (this.shopItemDic.ContainsKey(id))
		{
			return this.shopItemDic[id];
		}
		return null;
	}

	/// <summary>
	/// Creates the shop entry the first time it is seen, then replaces its item map. The new map
	/// groups the incoming items by their type field, with types inserted in ascending order.
	/// </summary>
	public void RefreshShopItem(ItemClientCmd.stShopNpcTradeClientCmd cmd)
	{
		if (!this.shopItemDic.ContainsKey((uint)cmd.shop))
		{
			this.shopItemDic.Add((uint)cmd.shop, new GlobalData.ShopInfo());
		}
		StringBuilder stringBuilder = new StringBuilder();
		Dictionary<ushort, List<ItemClientCmd.stShopItem>> dictionary = new Dictionary<ushort, List<ItemClientCmd.stShopItem>>();
		foreach (ItemClientCmd.stShopItem current in cmd.info)
		{
			if (!dictionary.ContainsKey(current.type))
			{
				dictionary.Add(current.type, new List<ItemClientCmd.stShopItem>());
			}
			dictionary[current.type].Add(current);
			stringBuilder.AppendLine(current.id + ",num=" + current.num + ",stock=" + current.stock);
		}
		// The old map is cleared before the new one is assigned, so stale item types from an
		// earlier refresh do not remain.
		this.shopItemDic[(uint)cmd.shop].itemDic.Clear();
		this.shopItemDic[(uint)cmd.shop].itemDic = (from pair in dictionary
			orderby pair.Key
			select pair).ToDictionary((KeyValuePair<ushort, List<ItemClientCmd.stShopItem>> pair) => pair.Key, (KeyValuePair<ushort, List<ItemClientCmd.stShopItem>> pair) => pair.Value);
		// The open shop UI is redrawn only if that layer currently exists.
		ShopLayer uILayer = GlobalBehaviour.GetInstance.GetUILayer<ShopLayer>();
		if (uILayer != null)
		{
			uILayer.UpdateCurShop();
		}
	}

	public void BuyForFriend()
	{
		if (!this.SetCancelSafe())
		{
			// The candidates are every mFriendRelation entry whose type has the friend flag. Each
			// option label shows name, level prefixed by the rebirth stage (1 or 2), and
			// friendliness.
			List<RelationClientCmd.stRelation> list = this.mFriendRelation.Values.ToList<RelationClientCmd.stRelation>().FindAll((RelationClientCmd.stRelation relation) => this.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND));
			if (list.Count > 0)
			{
				MakeSelect makeSelect = UIBase.CreateMakeSelect("请选择赠送的好友", "Please choose friends to give away.");
				for (int i = 0; i < list.Count; i++)
				{
					RelationClientCmd.stRelation relation = list[i];
					string text = string.Format("{0}，等级{3}{1}，亲密度{2}", new object[]
					{
						relation.name,
						relation.userlevel,
						relation.friendValue,
						relation.zhuansheng == 1 ? "转生" : (relation.zhuansheng == 2 ? "飞升" : "")
					});
					string text2 = string.Format("{0}, Level {3}{1}, friend value {2}", new object[]
					{
						relation.name,
						relation.userlevel,
						relation.friendValue,
						relation.zhuansheng == 1 ? "Reincarnation " : (relation.zhuansheng == 2 ? "Wing-soared" : "")
					});
					// The friend check runs again when the option is chosen. The purchase goes
					// through ShopLayer.OnBuyClick with the friend's userid.
					makeSelect.AddOption(text, text2, delegate
					{
						if (this.IsRelation(relation.userid, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
						{
							GlobalBehaviour.GetInstance.GetUILayer<ShopLayer>().OnBuyClick(relation.userid, false);
						}
						else
						{
							GlobalBehaviour.GetInstance.PlayTts("对方已经不是你的好友", "The other person is no longer your best friend.");
						}
					});
				}
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("你没有好友，不能赠送", "You have no friends, you can't do it");
			}
		}
	}

	public void OnItemCDResult(ItemClientCmd.stItemCDListClientCmd cmd)
	{
		// Reads the first cmd.num entries and overwrites the stored last-use time for each
		// cooldown group id.
		for (int i = 0; i < cmd.num; i++)
		{
			this.itemUseTimeDict[cmd.info[i].id] = cmd.info[i].lastTime;
		}
	}

	/// <summary>
	/// Remaining cooldown is the last use plus dwIntervalTime, minus the current timestamp. With
	/// last use 1000, interval 30 and now 1010, the result is 20. The result is 0 when the group
	/// was never recorded or has already expired.
	/// </summary>
	public uint GetItemUseRemainTime(ObjectBase objectBase)
	{
		if (this.itemUseTimeDict.ContainsKey((ushort)objectBase.dwIntervalID) && this.itemUseTimeDict[(ushort)objectBase.dwIntervalID] + objectBase.dwIntervalTime > CGameTime.Instance.GetTimestamp())
		{
			return this.itemUseTimeDict[(ushort)objectBase.dwIntervalID] + objectBase.dwIntervalTime - CGameTime.Instance.GetTimestamp();
		}
		return 0u;
	}
}
