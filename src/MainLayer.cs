/*
 * Builds and drives the main in-game menu tree, made up of the respawn buttons, a
 * context-dependent activity entry, the altar entry and the feature buttons that open other UI
 * layers. InitMenu runs once to create every entry, and most feature buttons start hidden.
 * SetPlatform later reveals them as their functions open, and the network-driven methods keep
 * rewriting the activity entry's label, focus handlers and children for the current map. These
 * include UpdateOnEnterMap, SetBattleFocus, UpdateGangWarData, UpdateElement and InvadeFunc. Most
 * public methods call InitMenu first, because they dereference menus that only exist after it has
 * run.
 */
using System;
using System.Collections.Generic;
using static MapDataClientCmd;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainLayer : UIBase
{
	/// <summary>
	/// Both buttons stay hidden until ShowRespawnOption shows them; HideRespawnOption hides them
	/// again.
	/// </summary>
	public MenuButton respawnSecurity, respawnSkill;
	/// <summary>
	/// Activity entry whose label, onfocus/onclick handlers and children are rewritten per map by
	/// UpdateOnEnterMap and by the score, gang-war, element and ranking updates.
	/// </summary>
	Menu CommomActi;
	/// <summary>
	/// Visible only on map 52. Its focus handler speaks altarPower1 and altarPower2.
	/// </summary>
	Menu altar;
	/// <summary>
	/// Time of the last war-score request, used to rate-limit requests from the activity entry's
	/// focus handler to one per 2 seconds.
	/// </summary>
	float getBattleTime;
	MenuButton beibao;
	Menu assets;
	MenuButton zhuangbei;
	MenuButton warSpirit;
	MenuButton artifa;
	MenuButton duiwu;
	MenuButton jineng;
	MenuButton chongwu;
	Menu socialize;
	MenuButton haoyou;
	MenuButton bangpai;
	MenuButton shangcheng;
	MenuButton richeng;
	MenuButton zuoqi;
	MenuButton paihang;
	MenuButton dragonspirit;
	MenuButton xingPan;
	MenuButton acuPoint;
	MenuButton jingMai;
	MenuButton bagua;//八卦-卦象
	MenuButton weishi;//威势
	MenuButton shengxiao;//生肖
	MenuButton shenjing;//神境
	/// <summary>
	/// Set by SetBattlePower for requests 11 and 12, and reset to 50 when entering map 52.
	/// </summary>
	uint altarPower1 = 0;
	uint altarPower2 = 0;
	/// <summary>
	/// Last scores passed to SetBattleFocus, cached so a focus inside the 2-second window can
	/// re-speak them without asking the server again.
	/// </summary>
	uint camp11Score;
	uint camp12Score;
	/// <summary>
	/// Pending gang-war score data. It is consumed and set back to null once UpdateGangWarData has
	/// built menus from it.
	/// </summary>
	public QuestClientCmd.stUnionFightScoreClientCmd gangWarData;
	/// <summary>
	/// Current element board. Entries are addressed as pos - 1, so pos is 1-based.
	/// </summary>
	public MapDataClientCmd.stElementInfo[] Elementinfo;

	/// <summary>
	/// Creates every menu entry and its handlers. The feature buttons are hidden so SetPlatform can
	/// reveal them later; navigation, attributes, strengthen, missions, award, mail and settings
	/// are left visible.
	/// </summary>
	void InitMenu()
	{
		// baseMenu.isHide acts as the "already built" marker. It is set on the first run, so later
		// calls return here and handlers are not registered twice.
		if (baseMenu.isHide)
		{
			return;
		}

		baseMenu.isHide = true;
		// Once the main menu is being built, any login layer still loaded is destroyed.
		LoginLayer loginLayer = GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>();
		if (loginLayer != null)
		{
			loginLayer.DestroySelf();
		}

		respawnSkill = CreateMenuButton("接受原地复活", "Accept respawn by the skill at current point");
		respawnSecurity = CreateMenuButton("安全区复活", "Respawn at the security zone");
		// While forbidClick is set, focus announces the remaining auto-respawn seconds (reliveTime
		// minus now). Once that is zero or negative it announces that the button cannot be
		// clicked.
		respawnSecurity.onfocus = () =>
		{
			if (respawnSecurity.forbidClick)
			{
				var relife = (int)(GlobalData.GetInstance.reliveTime - CGameTime.Instance.GetTimestamp());
				if (relife > 0)
				{
					GlobalBehaviour.GetInstance.PlayTts(relife + "秒后自动复活", "Respawn automatically in " + relife + " seconds");
				}
				else
				{
					GlobalBehaviour.GetInstance.PlayTts("安全区复活按钮不可点击", "Respawn at the security zone button, Non clickable");
				}
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("安全区复活按钮", "Respawn at the security zone button");
			}
		};
		// Sends the security-zone relive request unless the server has forbidden relive or the
		// current map is 97.
		respawnSecurity.onclick = () =>
		{
			if (GlobalData.GetInstance.ForbidRelive || GlobalData.GetInstance.GetMapID == 97)
			{
				GlobalBehaviour.GetInstance.PlayTts("当前地图禁止复活", "Current scene prohibits Resurrection");
			}
			else
			{
				NetClient.ClientSendCommand(new UserMagicClientCmd.stOKReliveClientCmd() { byType = (int)UserMagicClientCmd.ReliveType.RELIVE_ON_SECURITY });
			}
		};
		respawnSecurity.onhold = () =>
		{
			if (GlobalData.GetInstance.ForbidRelive)
			{
				GlobalBehaviour.GetInstance.PlayTts("当前地图禁止复活", "Current scene prohibits Resurrection");
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("在附近安全区复活，30级后除部分活动外复活都会损失部分经验，其他玩家对你使用复活技能可以原地复活并减少一定经验损失", "Respawn in the nearby security zone, you will lose part of the experience when your level is higher than 30. Other players can resurrect you with the respawn skill and reduce the loss of experience.");
			}
		};

		respawnSkill.onclick = () =>
		{
			if (GlobalData.GetInstance.ForbidRelive)
			{
				GlobalBehaviour.GetInstance.PlayTts("当前地图禁止复活", "Current scene prohibits Resurrection");
			}
			else
			{
				NetClient.ClientSendCommand(new UserMagicClientCmd.stOKReliveClientCmd() { byType = (int)UserMagicClientCmd.ReliveType.RELIVE_ON_SKILLPOINT });
			}
		};

		// Both respawn buttons stay hidden until ShowRespawnOption is called on death.
		HideMenu(respawnSkill);
		HideMenu(respawnSecurity);

// battle focus

		CommomActi = CreateMenu(); //活动
		CommomActi.menuList = new List<Menu>();
		altar = CreateMenu(); //圣坛
		altar.onfocus = () =>
		{
			GlobalBehaviour.GetInstance.PlayTts(string.Format("1号圣坛权值{0}，2号圣坛权值{1}", altarPower1, altarPower2), 
				string.Format("The weight of altar No.1 is {0} and altar No.2 is {1} ", altarPower1, altarPower2));
		};

		HideMenu(CommomActi);
		// Must run after CommomActi is created: gang-war data that arrived before the menus
		// existed is stored by the public overload and built into children here.
		UpdateGangWarData();
		HideMenu(altar);

// Personal Information

		MenuButton daohang = CreateMenuButton("导航", "Navigation");
		daohang.helpId = 30001;
		daohang.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<NavgationLayer>();
		};

		MenuButton role = CreateMenuButton("属性", "Attributes");
		role.helpId = 30005;
		role.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<RoleAttrLayer>();
		};

		beibao = CreateMenuButton("背包", "Bag");
		beibao.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<BagLayer>();
		};
		beibao.helpId = 30009;

		// Parent entry; the buttons created with assets as their third argument become its
		// children.
		assets = CreateMenuButton("资产", "Assets");

		zhuangbei = CreateMenuButton("装备", "Equipment", assets);
		zhuangbei.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<EquipLayer>();
		};
		zhuangbei.helpId = 30016;

		warSpirit = CreateMenuButton("战灵", "War Spirits", assets);
		warSpirit.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<SpiritLayer>();
		};
		warSpirit.helpId = 30182;

		chongwu = CreateMenuButton("宠物", "Pet", assets);
		chongwu.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<PetLayer>();
		};

		zuoqi = CreateMenuButton("坐骑", "Mounts", assets);
		zuoqi.onclick = () =>
		{
			var horseList = GlobalData.GetInstance.HorseDic;
			// A null or empty mount list gets a spoken message instead of opening the mount layer.
			if (horseList == null || horseList.Length == 0)
			{
				GlobalBehaviour.GetInstance.PlayMsgTts("你没有任何坐骑", "Your mout list is empty.");
			}
			else
			{
				GlobalBehaviour.GetInstance.LoadUI<HorseLayer>();
			}
		};

		zuoqi.helpId= 30059;

		var qianghua = CreateMenuButton("强化", "Strengthen");
		jineng = CreateMenuButton("技能", "Skills", qianghua);
		jineng.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<SkillLayer>();
		};
		jineng.helpId = 30054;

		acuPoint = CreateMenuButton("穴位", "Acupoints", qianghua);
		acuPoint.helpId = 30213;
		acuPoint.onclick = () => { GlobalBehaviour.GetInstance.LoadUI<AcuPointLayer>(); };
		jingMai = CreateMenuButton("经脉", "Meridians", qianghua, null, 30221);
		jingMai.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<JingMaiLayer>();
		};

		dragonspirit = CreateMenuButton("龙魂", "Dragon Spirit", qianghua);
		dragonspirit.helpId = 30206;
		dragonspirit.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<DragonSpiritLayer>();
		};
		bagua = CreateMenuButton("卦象", "Eight Divination", qianghua, null, 30248); //八卦
		bagua.onclick = () => { GlobalBehaviour.GetInstance.LoadUI<BaGuaLayer>(); };
		weishi = CreateMenuButton("威势", "Sect Power", qianghua, null, 30249);
		weishi.onclick = () => { GlobalBehaviour.GetInstance.LoadUI<WeiShiLayer>(); };
		shengxiao = CreateMenuButton("生肖", "Chinese Zodiac", qianghua, null, 30250);
		shengxiao.onclick = () => { GlobalBehaviour.GetInstance.LoadUI<ShengXiaoLayer>(); };
		xingPan = CreateMenuButton("星盘", "Astrolabe", qianghua, null, 30251); //祈星台
		xingPan.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<AstrolabeLayer>();
		};
		shenjing = CreateMenuButton("神境", "Meditation State", qianghua, null, 30252);
		shenjing.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<ShenJingLayer>();
		};

		artifa = CreateMenuButton("神器图鉴", "Artifact", qianghua);
		artifa.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<ArtifactLayer>();
		};
		artifa.helpId = 30214;

		socialize = CreateMenuButton("社交", "Socialize");

		haoyou = CreateMenuButton("好友", "Friends", socialize);
		haoyou.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<FriendLayer>();
		};
		haoyou.helpId = 30132;
		bangpai = CreateMenuButton("帮派", "Gang", socialize);
		bangpai.onclick = OnUnionBtnClick;
		bangpai.helpId = 30133;
		paihang = CreateMenuButton("排行", "Rank", socialize);
		paihang.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<RankLayer>();
		};
		paihang.helpId = 30088;
		duiwu = CreateMenuButton("队伍", "Team");
		duiwu.onclick = () =>
		{
			//如果本地缓存了邀请，那么优先处理所有邀请
			if (GlobalData.GetInstance.teamInviteList.Count > 0)
			{
				var hasinvite = false;
				foreach (ChatClientCmd.stRequestTeamClientCmd msg in GlobalData.GetInstance.teamInviteList)
				{
					// The top bit of dwTimestamp is masked off before comparing. An invite counts
					// only if it is at most 60 seconds old; with now = 1000, a stamp of 950 is
					// handled and 900 is dropped.
					if ((CGameTime.Instance.GetTimestamp() - (msg.dwTimestamp & 0x7fffffff)) <= 60)
					{
						hasinvite = true;
						GlobalData.GetInstance.HandleTeamReq(msg);
					}
				}

				// Every cached invite is discarded, handled or expired, so each invite is acted on
				// at most once.
				GlobalData.GetInstance.teamInviteList.Clear();

				if (hasinvite)
				{
					return;
				}
			}

			GlobalBehaviour.GetInstance.LoadUI<TeamLayer>();
		};

		duiwu.helpId = 30129;

		var renwu = CreateMenuButton("任务", "Missions");
		renwu.helpId = 30053;
		renwu.onclick = () =>
		{
			if (GlobalData.GetInstance.AllTaskList.Count > 0)
			{
				GlobalBehaviour.GetInstance.LoadUI<TaskLayer>();
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("没有进行中的任务", "No tasks in progress ");
			}
		};
		richeng = CreateMenuButton("日程", "Schedule");
		richeng.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<CalendarLayer>();
		};
		richeng.helpId = 30078;

		var jiangli = CreateMenuButton("奖励", "Award");
		jiangli.helpId = 30079;
		jiangli.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<AwardLayer>();
		};
		shangcheng = CreateMenuButton("商城", "Shop");
		shangcheng.onclick = () =>
		{
			var shopLayer = GlobalBehaviour.GetInstance.LoadUI<ShopLayer>();
			// Default shop IDs. Active Jade or Pet activities add their shop at the front, and the
			// layer is opened on index 0.
			var shopIdList = new List<uint> { 1, 2, 11, 45 };
			{
				if (GlobalData.GetInstance.spActivityDict.ContainsKey((byte)ActivityType.Jade) &&
				    GlobalData.GetInstance.spActivityDict[(byte)ActivityType.Jade].npc == 43)
				{
					// Insert(0) prepends, so when both activities apply the order becomes 46, 43,
					// 1, 2, 11, 45.
					shopIdList.Insert(0, 43);
				}

				if (GlobalData.GetInstance.spActivityDict.ContainsKey((byte)ActivityType.Pet) &&
				    GlobalData.GetInstance.spActivityDict[(byte)ActivityType.Pet].npc == 46)
				{
					shopIdList.Insert(0, 46);
				}
			}
			shopLayer.SetShopIdArray(shopIdList, 0);
			shopLayer.ShowRecharge();
		};
		shangcheng.helpId = 30135;
		MenuButton mail = CreateMenuButton("邮件", "Mail");
		mail.helpId = 30137;
		mail.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<MailLayer>();
		};
		MenuButton seting = CreateMenuButton("设置", "Settings");
		seting.helpId = 30099;
		seting.onclick = () =>
		{
			GlobalBehaviour.GetInstance.LoadUI<SettingLayer>();
		};
		// These are hidden until SetPlatform finds their function open. Buttons not listed here
		// remain visible from the start.
		HideMenu(beibao);
		HideMenu(assets); //资产
		HideMenu(zhuangbei);
		HideMenu(warSpirit);
		HideMenu(duiwu);
		HideMenu(jineng);
		HideMenu(dragonspirit); //龙魂
		HideMenu(xingPan); //祈星台
		HideMenu(jingMai); //经脉
		HideMenu(shenjing); //神境
		HideMenu(bagua);
		HideMenu(weishi);
		HideMenu(shengxiao);
		HideMenu(acuPoint); //穴位
		HideMenu(chongwu);
		HideMenu(zuoqi);
		HideMenu(socialize);
		HideMenu(haoyou);
		HideMenu(bangpai);
		HideMenu(richeng);
		HideMenu(shangcheng);
		HideMenu(paihang);
		// Initial focus lands on the Navigation button.
		JumpMenu(daohang, true, false);
	}

	/// <summary>
	/// Shown on death. expdata sets up the skill-respawn button, then the security button is made
	/// unclickable in PvP (except map 59) and on maps 57 and 70.
	/// </summary>
	public void ShowRespawnOption(ushort expdata)
	{
		InitMenu();
		SetReliveForbid(expdata);
		if ((GlobalData.GetInstance.IsInPVP(true) && GlobalData.GetInstance.GetMapID != 59) || GlobalData.GetInstance.GetMapID == 57 ||
		    GlobalData.GetInstance.GetMapID == 70)
		{
			respawnSecurity.forbidClick = true;
		}
		else
		{
			respawnSecurity.forbidClick = false;
		}

		ShowMenu(respawnSecurity);
		ShowMenu(respawnSkill);
	}

	/// <summary>
	/// A positive expdata enables the skill-respawn button, and its hold text quotes expdata as the
	/// experience-loss reduction percentage (20 gives "reduced by 20%"). With 0 the button is
	/// forbidden and the hold text only explains the option.
	/// </summary>
	public void SetReliveForbid(ushort expdata)
	{
		if (expdata > 0)
		{
			respawnSkill.forbidClick = false;
			respawnSkill.onhold = () =>
			{
				GlobalBehaviour.GetInstance.PlayTts("你拥有神佑状态或其他玩家对你使用了复活技能，你可以选择接受原地复活，同时复活损失经验也会减少" + expdata + "%",
					"You have the divine state or other players used respawn skill to you, you can choose to accept the respawn in the original place, while loss experience will also be reduced by " + expdata + "%.");
			};
		}
		else
		{
			respawnSkill.forbidClick = true;
			respawnSkill.onhold = () =>
			{
				GlobalBehaviour.GetInstance.PlayTts("其他玩家对你使用复活技能后可选择接受原地复活，同时复活损失经验也会减少",
					"You can choose the option after other player using the respawn skill, while loss experience will also reduce.");
			};
		}
	}

	public void HideRespawnOption()
	{
		HideMenu(respawnSkill);
		HideMenu(respawnSecurity);
	}

	/// <summary>
	/// Without a gang, recent cached gang invites are handled first, using the same 60-second
	/// window and clearing rule as team invites. If none were handled, a join/create choice opens
	/// the union list with type 0 or 1. Members go straight to their own union layer.
	/// </summary>
	void OnUnionBtnClick()
	{
		if (!GlobalData.GetInstance.HaveMyUnion())
		{
			//如果本地缓存了邀请，那么优先处理所有邀请
			if (GlobalData.GetInstance.unionInviteMsgList.Count > 0)
			{
				var hasinvite = false;
				foreach (UnionClientCmd.stAddMemberToUnionClientCmd msg in GlobalData.GetInstance.unionInviteMsgList)
				{
					if ((CGameTime.Instance.GetTimestamp() - (msg.dwTimestamp & 0x7fffffff)) <= 60)
					{
						hasinvite = true;
						GlobalData.GetInstance.OnInviteMember(msg);
					}
				}

				GlobalData.GetInstance.unionInviteMsgList.Clear();

				if (hasinvite)
				{
					return;
				}
			}

			// Reached only when no cached invite was still fresh.
			var select = CreateMakeSelect("您没有加入任何帮派，请选择加入或创建一个帮派", "You are not part of any Gang, please join or create a gang first");
			select.AddOption("加入帮派", "Join a Gang", () => { GlobalBehaviour.GetInstance.LoadUI<UnionListLayer>().SetType(0); });
			select.AddOption("创建帮派", "Found a Gang", () => { GlobalBehaviour.GetInstance.LoadUI<UnionListLayer>().SetType(1); });
		}
		else
		{
			GlobalBehaviour.GetInstance.LoadUI<MyUnionLayer>();
		}
	}

	/// <summary>
	/// Ignores its argument and reveals the mount button if it is still hidden.
	/// </summary>
	public void SetPlatform(uint platform)
	{
		InitMenu();

		if (zuoqi.isHide)
		{
			ShowMenu(zuoqi);
		}
	}

	/// <summary>
	/// Reveals each hidden feature button whose function is open. The isHide checks keep repeated
	/// calls from re-showing entries. assets and socialize are shown together with equipment and
	/// friends respectively.
	/// </summary>
	public void SetPlatform() //功能开放
	{
		InitMenu();

		if (beibao.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_beibao))
		{
			ShowMenu(beibao);
		}

		if (zhuangbei.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_zhuangbei))
		{
			ShowMenu(assets);
			ShowMenu(zhuangbei);
		}

		if (jineng.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_jineng))
		{
			ShowMenu(jineng);
		}

		if (dragonspirit.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_dragon))
		{
			ShowMenu(dragonspirit);
		}

		// The astrolabe is not tied to a function flag; it appears only when zhuansheng equals 2.
		if (xingPan.isHide && RoleController.GetInstance.zhuansheng == 2)
		{
			ShowMenu(xingPan);
		}

		if (jingMai.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_jingMai))
		{
			ShowMenu(jingMai);
		}

		if (chongwu.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_pet))
		{
			ShowMenu(chongwu);
		}

		if (acuPoint.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_weekcopy))
		{
			ShowMenu(acuPoint);
		}

		if (haoyou.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_haoyou))
		{
			ShowMenu(socialize);
			ShowMenu(haoyou);
		}

		if (duiwu.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_team))
		{
			ShowMenu(duiwu);
		}

		if (bangpai.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_bangpai))
		{
			ShowMenu(bangpai);
		}

		if (shangcheng.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_shangcheng))
		{
			ShowMenu(shangcheng);
		}

		if (richeng.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_richeng))
		{
			ShowMenu(richeng);
		}

		if (paihang.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_paihang))
		{
			ShowMenu(paihang);
		}

		if (warSpirit.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_zhanling))
		{
			ShowMenu(warSpirit);
		}

		if (bagua.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_bagua))
		{
			ShowMenu(bagua);
		}

		if (weishi.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_weishi))
		{
			ShowMenu(weishi);
		}

		if (shengxiao.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_shengxiao))
		{
			ShowMenu(shengxiao);
		}

		if (shenjing.isHide && GlobalData.GetInstance.IsFuncOpen(eFuncOpen.ePlatForm_shenjing))
		{
			ShowMenu(shenjing);
		}
	}

	/// <summary>
	/// Caches both scores, works out which is "ours" from the role's campID, and writes a
	/// map-specific label into CommomActi before speaking it. On maps with no branch here the label
	/// is left as it was and the old name is spoken.
	/// </summary>
	public void SetBattleFocus(uint camp11Score, uint camp12Score)
	{
		this.camp11Score = camp11Score;
		this.camp12Score = camp12Score;
		var id = (byte)GlobalData.GetInstance.RoleInfo.campID;
		string name = null;
		string uname = null;
		float score, oscore;
		var mapid = GlobalData.GetInstance.GetMapID;
		// On maps 72/73, camp 13 is treated as Red using camp11Score and camp 12 as Blue using
		// camp12Score. Any other camp gets the unallocated text.
		if (mapid == 72 || mapid == 73) //俘虏
		{
			if (id == 13)
			{
				score = camp11Score;
				oscore = camp12Score;
				name = "红";
				uname = "Red";
				SetMenuName(CommomActi, string.Format("我方{0}方，阵营积分{1}，敌方阵营积分{2}", name, score, oscore),
					string.Format("Our camp is {0}, score is {1}，enemy camp score is {2}", uname, score, oscore));
			}
			else if (id == 12)
			{
				score = camp12Score;
				oscore = camp11Score;
				name = "蓝";
				uname = "Blue";
				SetMenuName(CommomActi, string.Format("我方{0}方，阵营积分{1}，敌方阵营积分{2}", name, score, oscore),
					string.Format("Our camp is {0}, score is {1}，enemy camp score is {2}", uname, score, oscore));
			}
			else
			{
				SetMenuName(CommomActi, "未分配阵营", "Unallocated camp");
			}
		}
		else
		{
			// On the other maps camp 11 is Red and every other ID is treated as Blue.
			if (id == 11)
			{
				score = camp11Score;
				oscore = camp12Score;
				name = "红";
				uname = "Red";
			}
			else
			{
				score = camp12Score;
				oscore = camp11Score;
				name = "蓝";
				uname = "Blue";
			}

			if (mapid == 52) //守护圣灵
			{
				// On map 52 the raw scores are divided by 100 before being spoken, so 2550 becomes
				// 25.5.
				var e1 = ((float)score) / 100.0f;
				var e2 = ((float)oscore) / 100.0f;
				SetMenuName(CommomActi, string.Format("我方阵营能量{0}，敌方阵营能量{1}", e1, e2),
					string.Format("Our camp energy is {0}，enemy camp energy is {1}", e1, e2));
			}
			else if (mapid == 53 || mapid == 69) //跨服修罗
			{
				SetMenuName(CommomActi, string.Format("我方{0}方，阵营积分{1}，敌方阵营积分{2}", name, score, oscore),
					string.Format("Our camp is {0}, score is {1}，enemy camp score is {2}", uname, score, oscore));
			}
			else if (mapid == 80 || mapid == 81)
			{
				// On maps 80/81 only camp11Score is used, spoken as the remaining target count.
				SetMenuName(CommomActi, string.Format("剩余试练目标数量{0}", camp11Score), string.Format("The remaining target number of trial is {0}", camp11Score));
			}
		}

		GlobalBehaviour.GetInstance.PlayTts(CommomActi.name);
	}

	/// <summary>
	/// Stores altar power and sets the matching tower audio pitch as 0.5 + 0.015 * power, so 50
	/// gives 1.25 and 100 gives 2.0. reqID 11 maps to audio 0 and altarPower1, and 12 to audio 1
	/// and altarPower2.
	/// </summary>
	public void SetBattlePower(ushort reqID, uint reqPower)
	{
		// With fewer than two tower audio sources the power is not even stored.
		if (Tower.Audios == null || Tower.Audios.Length < 2)
		{
			return;
		}

		if (reqID == 11)
		{
			if (Tower.Audios[0] != null)
			{
				Tower.Audios[0].pitch = (float)(0.5 + 0.015 * reqPower);
			}

			altarPower1 = reqPower;
		}
		else if (reqID == 12)
		{
			if (Tower.Audios[1] != null)
			{
				Tower.Audios[1].pitch = (float)(0.5 + 0.015 * reqPower);
			}

			altarPower2 = reqPower;
		}
	}

	/// <summary>
	/// Stores the data and builds it at once if the menus exist; otherwise InitMenu builds it when
	/// it creates CommomActi.
	/// </summary>
	public void UpdateGangWarData(QuestClientCmd.stUnionFightScoreClientCmd data)
	{
		gangWarData = data;
		if (CommomActi != null)
		{
			UpdateGangWarData();
		}
	}

	/// <summary>
	/// Replaces CommomActi's children with gang-war info. First comes a kills/deaths entry, then an
	/// entry for our gang's score taken from the last element of info, then one entry per remaining
	/// element, spoken as name and score.
	/// </summary>
	void UpdateGangWarData()
	{
		if (gangWarData != null)
		{
			var score = gangWarData.info;
			var killnum = gangWarData.totalKill;
			var deathnum = gangWarData.totalDeath;
			DelAllMenu(CommomActi);
			var menu = CreateMenu(null, null, CommomActi);
			menu.onfocus = () =>
			{
				GlobalBehaviour.GetInstance.PlayTts(string.Format("我的总击杀数：{0}，总死亡数{1}", killnum, deathnum), string.Format("My total number of killings: {0}, total number of deaths {1}", killnum, deathnum));
			};
			menu = CreateMenu(null, null, CommomActi);
			menu.onfocus = () =>
			{
				// The last element of info is treated as the player's own gang.
				var info = score[score.Length - 1];
				GlobalBehaviour.GetInstance.PlayTts("我的帮派积分：" + info.score, "My union score is " + info.score);
			};
			// temp is declared inside the loop, so each closure captures its own entry. A union
			// name missing from mDicUnionNames is spoken as its numeric ID.
			for (int i = 0; i < score.Length - 1; i++)
			{
				var temp = score[i];
				menu = CreateMenu(null, null, CommomActi);
				menu.onfocus = () =>
				{
					string name;
					if (!GlobalData.GetInstance.mDicUnionNames.TryGetValue(temp.unionID, out name))
					{
						name = temp.unionID.ToString();
					}
					GlobalBehaviour.GetInstance.PlayTts(string.Format("帮派名称：{0},积分{1}", name, temp.score), string.Format("Gang {0},score is {1}", name, temp.score));
				};
			}

			// Consumed, so the same data is not rebuilt on a later call.
			gangWarData = null;
		}
	}

	/// <summary>
	/// Runs up to 6 passes over the living elements. Each pass removes at most one group of 3 or
	/// more consecutive living elements that share an npcID, plays a sound for the group size
	/// (capped at 5) and marks its members dead. Dead entries are skipped, so living elements
	/// separated only by dead ones count as neighbours.
	/// </summary>
	public void DeleteElement(uint finalscore)
	{
		var temp = "";
		foreach (var info in Elementinfo)
		{
			temp += " " + (info.isDie == 1 ? 0 : info.npcID % 8050);
		}

		List<int> infos = new List<int>();
		var count = 0;
		var total = 0;
		uint score = 0;
		// Trace with npcIDs A,A,B,B,B,A, all alive. Pass 1 restarts the run at B, grows it to 3
		// and stops at the final A, removing positions 2 to 4. Pass 2 sees A,A,A and removes them.
		// count is 2 and total is 6.
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < Elementinfo.Length; j++)
			{
				if (Elementinfo[j].isDie != 1)
				{
					if (infos.Count == 0)
					{
						infos.Add(j);
					}
					else if (Elementinfo[infos[0]].npcID == Elementinfo[j].npcID)
					{
						infos.Add(j);
					}
					else
					{
						// When a run of 3 or more meets a different npcID the scan stops and that
						// run is used. A shorter run is dropped and a new run starts at j.
						if (infos.Count >= 3)
						{
							break;
						}
						else
						{
							infos.Clear();
							infos.Add(j);
						}
					}
				}
			}

			// Also catches a run that reaches the end of the array without being interrupted.
			if (infos.Count >= 3)
			{
				count++;
				total += infos.Count;
				if (infos.Count >= 5)
				{
					AudioManager.GetInstance.PlayAudio("Sound/Tips/Element" + (5));
				}
				else
				{
					AudioManager.GetInstance.PlayAudio("Sound/Tips/Element" + (infos.Count));
				}

				score += (uint)(infos.Count * 2 + 4);
				for (int j = 0; j < infos.Count; j++)
				{
					Elementinfo[infos[j]].isDie = 1;
				}
			}

			infos.Clear();
		}

		score = (uint)(score * (count * 0.2 + 0.8));
		var msg0 = "本次一共碰撞了{0}次，消除了{1}个元素，获得了{2}分";
		if (GlobalBehaviour.GetInstance.UseEnglish)
		{
			msg0 = "This time, {0} collisions were made, {1} elements were eliminated, and {2} points were obtained.";
		}

		// The chat line reports the number of removed groups, the removed element count and the
		// finalscore passed in by the caller.
		GlobalData.GetInstance.AddChatToList(6, new GlobalData.ChatDataBuff(string.Format(msg0, count, total, finalscore)), false);
	}

	/// <summary>
	/// Handles an element-board update. action 1 is a result step that reports the score, runs the
	/// removal and, from step 4 on, reports the award tier. The board itself is then replaced in
	/// full, patched for one entry, or cleared, and CommomActi's children are rebuilt from it.
	/// </summary>
	public void UpdateElement(MapDataClientCmd.stElementListClientCmd cmd)
	{
		var totalscore = cmd.totalscore;

		// The focus handler captures this command's totalscore, so it keeps speaking the latest
		// total between updates.
		CommomActi.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts(string.Format("元素排布，当前积分{0}", totalscore), string.Format("Element Arrangement,current score {0}", totalscore)); };
		if (cmd.action == 1)
		{
			// forbidTag is raised for the duration of the result handling; SetChild's mark handler
			// returns early while it is set.
			forbidTag = true;
			if (cmd.score == 0)
			{
				var msg0 = "真遗憾，本次没有获得积分，请再接再厉";
				if (GlobalBehaviour.GetInstance.UseEnglish)
				{
					msg0 = "It's a pity that we didn't get points this time.";
				}

				GlobalData.GetInstance.AddChatToList(6, new GlobalData.ChatDataBuff(msg0), false);
			}
			else
			{
				DeleteElement(cmd.score);
			}

			var check = new byte[] { 80, 126, 159 };
			{
				//检查是否通关，有无资格获得奖励
				if (cmd.step >= 4)
				{
					byte awardLevel = 4;
					int needScore = 0;
					if (totalscore < check[0])
					{
						awardLevel = 1;
						needScore = (byte)(check[0] - (byte)totalscore);
					}
					else if (totalscore < check[1])
					{
						awardLevel = 2;
						needScore = (byte)(check[1] - (byte)totalscore);
					}
					else if (totalscore < check[2])
					{
						awardLevel = 3;
						needScore = (byte)(check[2] - (byte)totalscore);
					}

					var msg0 = "恭喜您，本场游戏一共获得{0}分，获得第{1}档奖励";
					var msg1 = "距离下一档奖励还差{0}分";
					if (GlobalBehaviour.GetInstance.UseEnglish)
					{
						msg0 = "Congratulations, this game has a total of {0} points, won the {1} file award.";
						msg1 = "You also need {0} points to receive the next prize.";
					}

					GlobalData.GetInstance.AddChatToList(6, new GlobalData.ChatDataBuff(string.Format(msg0, totalscore, awardLevel)), false);

					GlobalData.GetInstance.AddChatToList(6, new GlobalData.ChatDataBuff(string.Format(msg1, needScore)), false);
				}
			}
			forbidTag = false;
		}

		Menu oldmenu = null;
		// An empty list clears the board and its menus and moves focus back to CommomActi.
		if (cmd.info.Length == 0)
		{
			Elementinfo = null;
			DelAllMenu(CommomActi);
			JumpMenu(CommomActi);
			return;
		}
		else if (cmd.info.Length == 1)
		{
			// A single entry patches one slot by its 1-based pos and remembers the child currently
			// selected, so focus can be restored after the rebuild.
			Elementinfo[cmd.info[0].pos - 1] = cmd.info[0];
			oldmenu = CommomActi.menuList[CommomActi.curIndex];
		}
		else
		{
			Elementinfo = cmd.info;
		}

		// Children are rebuilt only for slots with a non-zero npcID that are not dead.
		DelAllMenu(CommomActi);

		for (int i = 0; i < Elementinfo.Length; i++)
		{
			var temp = Elementinfo[i];
			if (temp.npcID != 0 && temp.isDie != 1)
			{
				SetChild(Elementinfo[i].npcID, CreateMenu(null, null, CommomActi), temp);
			}
		}

		// If focus was on CommomActi or the replaced child, it moves to the child at curIndex. If
		// the board is empty, focus goes to CommomActi itself.
		if (IsFocusInMenu(CommomActi) || IsFocusInMenu(oldmenu))
		{
			if (CommomActi.menuList.Count > 0)
			{
				JumpMenu(CommomActi.menuList[CommomActi.curIndex]);
			}
			else
			{
				JumpMenu(CommomActi);
			}
		}
		else
		{
			if (CommomActi.menuList.Count == 0)
			{
				JumpMenu(CommomActi);
				return;
			}
		}
	}

	/// <summary>
	/// Set only around the result handling in UpdateElement; it blocks the mark toggle in SetChild.
	/// </summary>
	private bool forbidTag = false;

	/// <summary>
	/// Fills one element entry with its label (pos, NPC name, mark state), a back handler and two
	/// children: "Go there" and a mark toggle.
	/// </summary>
	void SetChild(ushort npcid, Menu temp, MapDataClientCmd.stElementInfo tempinfo)
	{
		var npc = CTableManagerSys.GetNpcBase(npcid);
		var name = npc.strName;
		SetMenuName(temp, string.Format("{0}，{1}，{2}", tempinfo.pos, name, tempinfo.isNote == 1 ? "已标记" : "未标记"),
			string.Format("{0}, {1}, {2}", tempinfo.pos, name, tempinfo.isNote == 1 ? "Marked" : "Un-marked"));
		// Going back records this child's index in CommomActi so the rebuild in UpdateElement can
		// restore the same position.
		temp.onback = () =>
		{
			CommomActi.curIndex = CommomActi.menuList.IndexOf(temp);
			JumpMenu(CommomActi);
		};
		temp.isHide = false;
		DelAllMenu(temp);
		// Walks to x = 5 + pos * 10, z = 5; pos 3 targets x = 35.
		CreateMenu("前往", "Go there", temp).onclick = () => { RoleController.GetInstance.AutoMove(new Vector3(5 + (tempinfo.pos) * 10, 0, 5f), null, 0, 1.6f); };
		Menu child2 = CreateMenu(null, null, temp);
		child2.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts(tempinfo.isNote == 1 ? "取消标记" : "标记", tempinfo.isNote == 1 ? "Cancel mark" : "Mark"); };
		child2.onclick = () =>
		{
			if (forbidTag)
			{
				return;
			}

			// Only a player without a team (teamId 0) or the team leader may toggle a mark.
			if (GlobalData.GetInstance.teamId == 0 || GlobalData.GetInstance.IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
			{
				MapDataClientCmd.stElementListClientCmd note = new MapDataClientCmd.stElementListClientCmd();
				note.info = new MapDataClientCmd.stElementInfo[1];
				note.info[0] = new MapDataClientCmd.stElementInfo();
				note.info[0].pos = tempinfo.pos;
				// The request carries one entry with the same pos and the inverted isNote; the
				// board change arrives back through UpdateElement.
				note.info[0].isNote = (byte)(tempinfo.isNote == 1 ? 0 : 1);
				NetClient.ClientSendCommand(note);
				JumpMenu(child2.parentMenu, false);
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("只有队长可以操作", "Only the team leader can operate");
			}
		};
	}

	/// <summary>
	/// Non-null only between a ranking request from the rank entry and the reply that fills it.
	/// </summary>
	QuestClientCmd.stNotifyCopyScorePaiHangClientCmd invadeCmd;

	/// <summary>
	/// Relies on the layout built for map 61: menuList[0] is the rank entry and menuList[2] is "my
	/// score". The rank list is filled only when type is non-zero and a request is pending. Every
	/// call updates the score label.
	/// </summary>
	public void InvadeFunc(ushort myScore, byte type, QuestClientCmd.stScoreUserInfo[] info)
	{
		if (CommomActi == null || CommomActi.isHide)
		{
			return;
		}

		// Ranks are numbered i + 1 in the order received. Clearing invadeCmd means later pushes
		// update only the score.
		if (type != 0 && invadeCmd != null)
		{
			if (info.Length != 0)
			{
				var rankMenu = CommomActi.menuList[0];
				DelAllMenu(rankMenu);
				for (int i = 0; i < info.Length; i++)
				{
					CreateMenu(string.Format("{0}，积分{1}，排名{2}", info[i]._name, info[i].score, i + 1),
						string.Format("{0}，Contribution points {1}, ranking {2}", info[i]._name, info[i].score, i + 1), rankMenu);
				}

				JumpMenu(rankMenu.menuList[0], true, false);
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("暂无排行数据", "No Ranking data");
			}

			invadeCmd = null;
		}

		SetMenuName(CommomActi.menuList[2], string.Format("我的积分{0}", myScore), string.Format("My Contribution points {0}", myScore));
	}

	/// <summary>
	/// Cached faction type; 0 means not yet derived.
	/// </summary>
	byte tMScoreType = 0;

	/// <summary>
	/// Derives the type once from dwBodyID as its half rounded up, with 0 mapped to 1: 5 gives 3
	/// and 4 gives 2. After that the cached value is returned, including any value chosen from the
	/// other-faction list.
	/// </summary>
	byte GetTianMoType
	{
		get
		{
			if (tMScoreType == 0)
			{
				var index = GlobalData.GetInstance.RoleInfo.dwBodyID;
				if (index == 0)
				{
					tMScoreType = 1;
				}
				else
				{
					tMScoreType = (byte)(index / 2);
					if (index % 2 == 1)
					{
						tMScoreType++;
					}
				}
			}
			return tMScoreType;
		}
	}

	/// <summary>
	/// Map of the previous UpdateOnEnterMap call; repeated calls for the same map do nothing.
	/// </summary>
	uint lastMap = 0;
	/// <summary>
	/// Resets CommomActi's label and handlers and configures them for the new map. It then sets up
	/// the altar and moves focus off CommomActi if the entry just disappeared.
	/// </summary>
	public void UpdateOnEnterMap()
	{
		InitMenu();
		var mapID = GlobalData.GetInstance.GetMapID;
		if (lastMap == mapID)
		{
			return;
		}

		lastMap = mapID;
		SetMenuName(CommomActi, null, null);
		CommomActi.onfocus = null;
		CommomActi.onclick = null;
		// Remembered so the method can tell later whether this map change toggled CommomActi's
		// visibility.
		var oldHide = CommomActi.isHide;
		switch (mapID)
		{
			//限时秘境-神秘宝箱
			case 47:
				// Speaks remaining time only when task 11020 exists and its copyStart value
				// parses; otherwise it says the area has not started.
				CommomActi.onfocus = () =>
				{
					var task = GlobalData.GetInstance.AllTaskList.Find(x => x.TaskID == 11020);
					if (task != null)
					{
						uint copyStart;
						if (uint.TryParse(task.GetDataValue("copyStart"), out copyStart))
						{
							var value = CGameTime.Instance.GetSecStamp(copyStart + 600);
							GlobalBehaviour.GetInstance.PlayTts("秘境剩余时间" + value, "Remaining time in secret is " + value);
							return;
						}
					}

					GlobalBehaviour.GetInstance.PlayTts("秘境还未开启", "not start yet");
				};
				CommomActi.isHide = false;
				break;
			//火炎森林-争夺圣火
			case 52:
			case 53:
			case 69:
			case 72:
			case 73:
			case 80:
			case 81:
				// campID 255 means no camp has been allocated yet. Otherwise focus requests fresh
				// scores at most every 2 seconds, and within that window it re-speaks the cached
				// ones.
				CommomActi.onfocus = () =>
				{
					if (GlobalData.GetInstance.RoleInfo.campID == 255)
					{
						GlobalBehaviour.GetInstance.PlayTts("活动即将开始，正在等待系统分配阵营", "Waiting for the system to allocate the camp");
					}
					else if (Time.time - getBattleTime >= 2)
					{
						//向服务器要求战局得分
						NetClient.ClientSendCommand(new QuestClientCmd.stCheckWarScoreClientCmd());
						getBattleTime = Time.time;
					}
					else
					{
						SetBattleFocus(camp11Score, camp12Score);
					}
				};
				// Resetting the request time lets the first focus on the new map ask the server
				// right away.
				getBattleTime = 0;
				CommomActi.isHide = false;
				break;
			case 55://灵池
				SetMenuName(CommomActi, "查看太虚幻境剩余修炼时间", "View the remaining TaiXu time");
				CommomActi.onclick = () => { NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd() { type = StTiliDataType.TILI_QUERY_LEFT_TIME }); };
				CommomActi.isHide = false;
				break;
			//帮会战
			case 56:
				CommomActi.isHide = false;
				CommomActi.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("帮战列表", "Gang war List"); };
				break;
			//北凤新亭
			case 57:
				CommomActi.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("唤灵阵剩余生命" + GlobalData.GetInstance.HUANGLINGHP, "Remaining life of Calling Array is " + GlobalData.GetInstance.HUANGLINGHP); };
				CommomActi.isHide = false;
				break;
			//相逢大厅
			case 58:
				CommomActi.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts(string.Format("元素排布，当前积分{0}", (ushort)0), string.Format("Element Arrangement,current score {0}", (ushort)0)); };
				CommomActi.isHide = false;
				break;
			case 59: //培育
				CommomActi.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts(string.Format("目前临时积分{0}", GlobalData.GetInstance.GetPersonValue("zhenWuTempScore")), string.Format("Temporary ZhenWu points is {0}", GlobalData.GetInstance.GetPersonValue("zhenWuTempScore"))); };
				CommomActi.isHide = false;
				break;
			//天魔大阵
			case 61:
				SetMenuName(CommomActi, "贡献排名", "Contribution ranking");
				// The order of the three children created here is the order InvadeFunc depends on:
				// rank, other factions, my score.
				var rankInfo = CreateMenu(null, null, CommomActi);
				rankInfo.onfocus = () =>
				{
					string name = null;

					if (GetTianMoType != 0)
					{
						var cardb = CTableManagerSys.GetCardBase((byte)(tMScoreType * 2));
						if (cardb != null)
						{
							name = cardb.strName;
						}
					}

					GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}门派贡献排行", name), string.Format("{0} Faction contribution points ranking", name));
				};
				rankInfo.onclick = () =>
				{
					DelAllMenu(rankInfo);
					CreateMenu("暂无排行数据", "No Ranking data", rankInfo);
					JumpMenu(rankInfo.menuList[0], false);
					// Marks a ranking request as pending so InvadeFunc fills the rank list with
					// the reply.
					invadeCmd = new QuestClientCmd.stNotifyCopyScorePaiHangClientCmd();
					invadeCmd.type = GetTianMoType;
					NetClient.ClientSendCommand(invadeCmd);
				};

				var proMenu = CreateMenu("其他门派贡献排名", "Contribution Ranking of Other Factions", CommomActi);
				var myScore = CreateMenu("我的积分0，排名0", "My Contribution points 0, ranking 0", CommomActi);
				// Lists only card records with even IDs. Picking one sets tMScoreType to dwID / 2,
				// which the rank entry turns back into dwID via tMScoreType * 2.
				CTableManagerSys.ExecEveryRecord<CardBase>(cb =>
				{
					if (cb.dwID % 2 == 0)
					{
						var applyType = (byte)(cb.dwID / 2);
						CreateMenu(cb.strName, cb.strName, proMenu).onclick = () =>
						{
							tMScoreType = applyType;
							JumpParent();
						};
					}
					return true;
				});
				CommomActi.isHide = false;
				break;
			//战场信息
			case 70:
				SetMenuName(CommomActi, "战场信息", "The War Infomation");
				CommomActi.onclick = () => { GlobalBehaviour.GetInstance.LoadUI<MobaLayer>(); };
				CommomActi.isHide = false;
				break;
			case 77:  //社区
				CommomActi.isHide = false;
				break;
			case 82: //奇妙界任务得分
				CommomActi.onfocus = GlobalData.GetInstance.PlayTtsQiMiaoJieScore;
				CommomActi.isHide = false;
				break;
			case 83: //魇境夙剑
				CommomActi.onfocus = MengHuaiJian.PlayTtsInfo;
				CommomActi.isHide = false;
				break;
			case 85: //幽野深渊
				CommomActi.onfocus = ShiningAbyss.PlayTtsInfo;
				CommomActi.isHide = false;
				break;
			default:
				GlobalData.GetInstance.HUANGLINGHP = 0;
				CommomActi.isHide = true;
				CommomActi.onfocus = null;
				DelAllMenu(CommomActi);
				break;
		}

		// oldHide now means "visibility changed on this map change".
		oldHide = oldHide != CommomActi.isHide;
		// The altar entry exists only on map 52. Entering it resets both powers to 50, and leaving
		// it drops the tower audio array, which makes SetBattlePower return early.
		altar.isHide = mapID != 52;
		if (!altar.isHide)
		{
			altarPower1 = altarPower2 = 50;
		}
		else
		{
			Tower.Audios = null;
		}

		// When focus was inside CommomActi, or its visibility changed, and it is now hidden, focus
		// moves to the first visible entry of the base menu.
		if (!IsFocusInMenu(baseMenu) && (oldHide || IsFocusInMenu(CommomActi)))
		{
			if (CommomActi.isHide)
			{
				for (int i = 0; i < baseMenu.menuList.Count; i++)
				{
					if (!baseMenu.menuList[i].isHide)
					{
						JumpMenu(baseMenu.menuList[i], false);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Alt-key shortcuts for the main features. It returns early while no user ID is set, with no
	/// role controller, when no key or joystick button is down, while the input box is active, or
	/// while Ctrl is held.
	/// </summary>
	protected override void KeyBoardEvent()
	{
		if (GlobalData.GetInstance.RoleInfo.dwUserID == 0)
		{
			return;
		}

		if (RoleController.GetInstance == null)
		{
			return;
		}

		base.KeyBoardEvent();
		if (!KeyInput.anyKey && !JoystickInput.anyJoyDown)
		{
			return;
		}

		if (GlobalBehaviour.GetInstance.inputInstance.gameObject.activeInHierarchy)
		{
			return;
		}

		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			return;
		}

		// Q, C and D always open their layer. From E onward the checks form one else-if chain, so
		// a pressed key whose button is hidden does nothing.
		if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
		{
			if (KeyInput.GetKeyDown(KeyCode.Q))
			{
				var layer = GlobalBehaviour.GetInstance.LoadUI<TaskLayer>();
				return;
			}
			if (KeyInput.GetKeyDown(KeyCode.C))
			{
				var layer = GlobalBehaviour.GetInstance.LoadUI<RoleAttrLayer>();
				return;
			}

			if (KeyInput.GetKeyDown(KeyCode.D))
			{
				var layer = GlobalBehaviour.GetInstance.LoadUI<NavgationLayer>();
				return;
			}
			if (KeyInput.GetKeyDown(KeyCode.E))
			{
				if (!zhuangbei.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<EquipLayer>();
					return;
				}
			}
			//队伍
			else if (KeyInput.GetKeyDown(KeyCode.T))
			{
				if (!duiwu.isHide)
				{
					// Invokes the button's own handler so pending team invites are handled first,
					// as on click.
					duiwu.onclick();
					return;
				}
			}
			//物品栏
			else if (KeyInput.GetKeyDown(KeyCode.B))
			{
				if (!beibao.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<BagLayer>();
					return;
				}
			}
			//好友
			else if (KeyInput.GetKeyDown(KeyCode.F))
			{
				if (!haoyou.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<FriendLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.S))
			{
				if (!shangcheng.isHide)
				{
					// Goes through the button handler so the shop ID list is built as on click.
					shangcheng.onclick();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.J))
			{
				if (!jineng.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<SkillLayer>();
					return;
				}
			}
			//战盟
			else if (KeyInput.GetKeyDown(KeyCode.G))
			{
				if (!bangpai.isHide)
				{
					OnUnionBtnClick();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.M))
			{
				var layer = GlobalBehaviour.GetInstance.LoadUI<SettingLayer>();
				return;
			}
			else if (KeyInput.GetKeyDown(KeyCode.N))
			{
				var layer = GlobalBehaviour.GetInstance.LoadUI<MailLayer>();
				return;
			}
			else if (KeyInput.GetKeyDown(KeyCode.R))
			{
				if (!richeng.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<CalendarLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.V))
			{
				if (!warSpirit.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<SpiritLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.A))
			{
				var layer = GlobalBehaviour.GetInstance.LoadUI<AwardLayer>();
				return;
			}
			else if (KeyInput.GetKeyDown(KeyCode.H))
			{
				if (!paihang.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<RankLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.Z))
			{
				if (!zuoqi.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<HorseLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.W))
			{
				if (!chongwu.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<PetLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.X))
			{
				if (!xingPan.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<AstrolabeLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.Comma))
			{
				if (!dragonspirit.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<DragonSpiritLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.Period))
			{
				if (!acuPoint.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<AcuPointLayer>();
					return;
				}
			}
			else if (KeyInput.GetKeyDown(KeyCode.Slash))
			{
				if (!jingMai.isHide)
				{
					var layer = GlobalBehaviour.GetInstance.LoadUI<JingMaiLayer>();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Labels CommomActi with the survivor count and scales the object tagged "Sand" to the current
	/// ring. A curHoop of 5 gives a scale of 20 on x and z, with y left at 1.
	/// </summary>
	internal void SetTaoShaDaoInfo(byte userCount, byte curHoop)
	{
		InitMenu();
		SetMenuName(CommomActi, "当前淘沙岛存活人数为" + userCount, "The current number of survivors on Washing Island is " + userCount);
		CommomActi.isHide = false;
		GameObject go = GameObject.FindWithTag("Sand");//设置范围
		if (null != go)
		{
			int scale_value = curHoop * 4;
			go.transform.localScale = new Vector3(scale_value,1,scale_value);
			Debug.Log("scale="+ scale_value);
		}
	}
}
