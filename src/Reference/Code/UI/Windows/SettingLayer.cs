/*
 * Builds the in-game settings screen as a tree of spoken menus. Each entry is tied to a stored
 * preference, a server command or another layer. Init creates the top-level entries in order and
 * hands each section to a *SettingInit method. Value pickers speak the current GamePrefs value on
 * focus, write a new value on click, then JumpMenu back to their parent. The security center
 * chains web requests through coroutines: fetch bind info, pick a verification channel, send and
 * check a code, then submit. These coroutines share the isReq flag so only one request runs at a
 * time, while two fields pass the last successful code send to the cooldown checks and the code
 * check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.Networking;

public class SettingLayer : UIBase
{
    /// <summary>
    /// Parent of the account-binding submenu. GetBindInfo rebuilds its children, and OnSubmit jumps
    /// back to it after a change succeeds.
    /// </summary>
    UIBase.Menu bindMenu;
    /// <summary>
    /// Busy flag shared by every web-request coroutine here. Each coroutine sets it on start and
    /// clears it at the end. A coroutine started while it is set exits at once with no message.
    /// GetBindInfo is the exception: its caller sets the flag before starting it.
    /// </summary>
    bool isReq;
    /// <summary>
    /// Time.time of the last successful reset-code send, 0 until one succeeds. The send buttons
    /// block a new request until 300 seconds after this value.
    /// </summary>
    float lastGetValidCodeSucessTime;
    /// <summary>
    /// Channel of that last successful send, true for SMS. It is reused as isSms when the code is
    /// checked, so the check names the same channel. It stays false if no send has succeeded.
    /// </summary>
    bool lastGetValidCodeIsSms;
    /// <summary>
    /// Builds the whole top-level menu in display order. It ends with FocusCurMenu so that focus
    /// lands only after every entry exists. Sections built by helper calls appear where the call is
    /// made.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Setting", AudioManager.AudioType.twonormal, null);//播放设置界面声音
        MenuButton returnload = CreateMenuButton("返回角色列表", "Return to Role List");
        returnload.helpId = 30100;
        // Returning to the role list is refused during combat and on map ID 63. Otherwise the
        // server is asked to go back to role selection.
        returnload.onclick = delegate
        {
            if (RoleController.GetInstance.IsInFight)
            {
                GlobalBehaviour.GetInstance.PlayTts("正在战斗，不能返回", "You are fighting. Can not return");
                return;
            }
            if (GlobalData.GetInstance.GetMapID == 63)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前场景不能返回", "You can not return at current scene");
                return;
            }
            NetClient.ClientSendCommand(new LoginClientCmd.stReturnSelectUserClientCmd());
        }; //返回角色列表
        // Each section builder hangs its own submenu off the top level, so the order of these
        // calls is the order the entries appear.
        FunctionSettingInit();//功能设置
        FightSettingInit();//战斗设置
        MessageSettingInit();//消息设置
        AudioSettingInit();//声音设置
        Menu setTTS = CreateMenuButton("TTS设置", "TTS setting", null, delegate
        {
            GlobalBehaviour.GetInstance.LoadUI<TTSLayer>();
        });
        Menu helpMenu = CreateMenuButton("游戏帮助", "Help", null, delegate //游戏帮助
        {
            GlobalBehaviour.GetInstance.LoadUI<HelpLayer>();
        });
        helpMenu.helpId = 30138;
        Menu noticeMenu = CreateMenuButton("游戏公告", "Change log", null, delegate //游戏更新公告
        {
            GlobalBehaviour.GetInstance.LoadUI<NoticeLayer>();
        });
        Menu adviceMenu = CreateMenuButton("游戏反馈", "Game advise", null, delegate //游戏反馈
        {
            // When SetCancelSafe() returns true the feedback layer is not opened. The wealth log
            // and real name entries use the same guard.
            if (GlobalData.GetInstance.SetCancelSafe()) { return; }
            GlobalBehaviour.GetInstance.LoadUI<AdviseLayer>();
        });
        Menu taskMemMenu = CreateMenuButton("任务回忆", "Task memory", null, delegate //任务回忆
        {
            GlobalBehaviour.GetInstance.LoadUI<TaskMemLayer>();
        });
        taskMemMenu.helpId = 30140;
        Menu collectMenu = CreateMenuButton("迷梦文集", "Dream collection", null, delegate //迷梦文集
        {
            GlobalBehaviour.GetInstance.LoadUI<CollectLayer>();
        });
        // CreateMenu is used here rather than CreateMenuButton, so the handler is attached
        // afterwards through onclick.
        Menu MoneyLogMenu = CreateMenu("财富变动记录（游戏中的操作在约3到7分钟后才会在此处记录）", "Wealth change record (Actions in the game will not be recorded here until about 3 to 7 minutes later)");
        MoneyLogMenu.onclick = delegate
        {
            if (GlobalData.GetInstance.SetCancelSafe()) { return; }
            GlobalBehaviour.GetInstance.LoadUI<MoneyLogLayer>();
        };
        // The security center is inserted here, between the wealth log and the return-to-login
        // entry.
        SafeSettingInit();
        Menu backLoginLayer = CreateMenuButton("返回登录", "Back Login", null, delegate//返回登录界面
        {
            if (RoleController.GetInstance.IsInFight)
            {
                GlobalBehaviour.GetInstance.PlayTts("正在战斗，不能返回", "You are fighting.Can not return.");
                return;
            }
            // BackLogin runs before forceLogin is reset to 0. As with returning to the role list,
            // the player must first be out of combat.
            GlobalBehaviour.GetInstance.BackLogin(true);
            CNetSys.forceLogin = 0;
        });
        backLoginLayer.helpId = 30141;
        FocusCurMenu();
    }
    /// <summary>
    /// 功能设置
    /// </summary>
    void FunctionSettingInit()
    {
        // In function settings, each value picker is a nameless menu whose onfocus speaks the
        // current GamePrefs value. Its children each store one value and JumpMenu back to the
        // picker, so the new value is spoken. Toggles take their initial state from GamePrefs and
        // write it back in onclick.
        UIBase.Menu fuctionSetting = CreateMenu("功能设置", "Function setting");
        fuctionSetting.helpId = 30101;
        Menu turnCtl = CreateMenu(null, null, fuctionSetting);
        turnCtl.helpId = 30102;
        turnCtl.onfocus = delegate//转向控制
        {
            // The turn angle is read fresh on every focus. The spoken value therefore always
            // matches the stored one, including after the reset below changes it.
            GlobalBehaviour.GetInstance.PlayTts("转向控制，当前角度" + GamePrefs.IsTurnAngle45.Value.ToString(), "Steering Control, Current angle is " + GamePrefs.IsTurnAngle45.Value.ToString());
        };
        // Only 45, 90 and 180 are offered. The reset below stores 90.
        CreateMenu("45度转向", "45 degrees", turnCtl).onclick = delegate//45度
        {
            GamePrefs.IsTurnAngle45.Value = 45;
            JumpMenu(turnCtl);
        };
        CreateMenu("90度转向", "90 degrees", turnCtl).onclick = delegate//90度
        {
            GamePrefs.IsTurnAngle45.Value = 90;
            JumpMenu(turnCtl);
        };
        CreateMenu("180度转向", "180 degrees", turnCtl).onclick = delegate//180度
        {
            GamePrefs.IsTurnAngle45.Value = 180;
            JumpMenu(turnCtl);
        };
        Menu followLeader = CreateMenu(null, null, fuctionSetting);//队长范围
        followLeader.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("跟随队长范围" + GamePrefs.FollowLeader.Value.ToString() + "米", "Follow team leader range is " + GamePrefs.FollowLeader.Value.ToString() + " meters");
        };
        followLeader.helpId = 30224;
        CreateMenu("12米", "12 meters", followLeader).onclick = delegate//短1
        {
            GamePrefs.FollowLeader.Value = 12;
            JumpMenu(followLeader);
        };
        CreateMenu("18米", "18 meters", followLeader).onclick = delegate//短2
        {
            GamePrefs.FollowLeader.Value = 18;
            JumpMenu(followLeader);
        };
        // After the fixed 12 and 18 entries, i = 1..4 gives 25, 50, 75 and 100 metres. dis is a
        // new local on each pass, so each closure stores its own distance.
        for (byte i = 1; i < 5; i++)
        {
            byte dis = (byte)(25 * i);
            CreateMenu(dis.ToString() + "米", dis.ToString() + " meters", followLeader).onclick = delegate//中长
            {
                GamePrefs.FollowLeader.Value = dis;
                JumpMenu(followLeader);
            };
        }
        // Parallel labels indexed by the byte values stored in GamePrefs.SpeakTargetSetting, 0 to
        // 7. Both arrays must keep the same order and length.
        string[] speakTargetOptions = new string[]
        {"序号","名称","生命","等级","门派","位置","状态","目标"};
        string[] speakTargetEnOptions = new string[]
        {"Index","Name","HP","Level","Faction","Position","State","Target"};
        {//朗读目标设置
            Menu speakTargetSetting = CreateMenu("朗读目标设置", "Speak target setting", fuctionSetting);
            speakTargetSetting.helpId = 30103;
            speakTargetSetting.onfocus = delegate//朗读目标设置
            {
                // Builds the spoken list in stored order, with a separator before every item but
                // the first. For example, stored [1, 2, 5] gives "Name, HP, Position".
                string str = "朗读目标设置，当前为";
                string str1 = "Speak target setting, currently ";
                List<byte> speakTargetSettingList = GamePrefs.SpeakTargetSetting;
                for (int i = 0; i < speakTargetSettingList.Count; i++)
                {
                    if (i > 0)
                    {
                        str += "、";
                        str1 += ", ";
                    }
                    str += speakTargetOptions[speakTargetSettingList[i]];
                    str1 += speakTargetEnOptions[speakTargetSettingList[i]];
                }
                GlobalBehaviour.GetInstance.PlayTts(str, str1);
            };
            // Selection buffer shared by the toggles and the Submit button. Items are appended in
            // the order they are switched on, and that becomes the speaking order.
            List<byte> tempList = new List<byte>();
            // Opening the submenu restarts the selection: it clears the buffer and switches off
            // every toggle. menuList holds the eight toggles followed by Submit, so Count - 1
            // skips the button, which is not a MenuToggle.
            speakTargetSetting.onclick = delegate
            {
                tempList.Clear();
                for (int i = 0; i < speakTargetSetting.menuList.Count - 1; i++)
                {
                    (speakTargetSetting.menuList[i] as MenuToggle).isOn = false;
                }
                // Focus goes to the first option toggle, not to the Submit button.
                JumpMenu(speakTargetSetting.menuList[0]);
            };
            for (byte i = 0; i < speakTargetOptions.Length; i++)
            {
                // idx copies the loop byte so each toggle's closure keeps its own option index.
                byte idx = i;
                Menu menu = CreateMenuToggle(speakTargetOptions[i], speakTargetEnOptions[i], null, speakTargetSetting, null, false);
                (menu as MenuToggle).onclick = delegate
                {
                    // Switching on appends the index to the buffer. Switching off removes it
                    // wherever it sits in the list.
                    if ((menu as MenuToggle).isOn)
                    {
                        tempList.Add(idx);
                    }
                    else
                    {
                        tempList.Remove(idx);
                    }
                };
            }
            CreateMenuButton("确定", "Submit", speakTargetSetting, delegate
            {
                // Fewer than two chosen items is refused and nothing is saved. The buffer is kept,
                // so the user can go on toggling.
                if (tempList.Count < 2)
                {
                    GlobalBehaviour.GetInstance.PlayTts("请至少选择两项目标信息", "Please select at least two target information");
                    return;
                }
                // The buffer is assigned to the preference as it stands, and focus returns to the
                // picker.
                GamePrefs.SpeakTargetSetting = tempList;
                JumpMenu(speakTargetSetting);
            });
        }
        MenuToggle autoSpeakPos = CreateMenuToggle("停下自动朗读位置", "Auto speak pos when stop", "IsAutoSpeakPos", fuctionSetting, null, GamePrefs.IsAutoSpeakPos.IsOn);//停止后自动朗读目标方位
        autoSpeakPos.helpId = 30104;
        autoSpeakPos.onclick = delegate
        {
            GamePrefs.IsAutoSpeakPos.IsOn = autoSpeakPos.isOn;
        };
        MenuToggle preSpeakOb = CreateMenuToggle("预读前方障碍", "Pre-speak obstacles", "IsPreSpeakOb", fuctionSetting, null, GamePrefs.IsPreSpeakOb.IsOn);//前方障碍预读
        preSpeakOb.helpId = 30105;
        preSpeakOb.onclick = delegate
        {
            GamePrefs.IsPreSpeakOb.IsOn = preSpeakOb.isOn;
        };
        Menu newTargetSetting = CreateMenu("视野内新增目标提示设置", "New target prompt setting in field of view", fuctionSetting);//视野目标提示
        newTargetSetting.helpId = 30225;
        // For each target kind, onclick stores the toggle state and onhold plays that kind's alert
        // sound. This lets the user hear the sound before choosing.
        MenuToggle newMonster = CreateMenuToggle("怪物", "Monster", "IsNewMonsterTips", newTargetSetting, null, GamePrefs.IsNewMonsterTips.IsOn);
        newMonster.onclick = delegate
        {
            GamePrefs.IsNewMonsterTips.IsOn = newMonster.isOn;
        };
        newMonster.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/NewMonster", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle newNpc = CreateMenuToggle("Npc", "Npc", "IsNewNpcTips", newTargetSetting, null, GamePrefs.IsNewNpcTips.IsOn);
        newNpc.onclick = delegate
        {
            GamePrefs.IsNewNpcTips.IsOn = newNpc.isOn;
        };
        newNpc.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/NewNpc", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle newSpecialNpc = CreateMenuToggle("特殊Npc（神秘宝箱、野花等）", "Special Npc (Mysterious treasure, Wildflower, etc)", "IsNewSpecialNpcTips", newTargetSetting, null, GamePrefs.IsNewSpecialNpcTips.IsOn);
        newSpecialNpc.onclick = delegate
        {
            GamePrefs.IsNewSpecialNpcTips.IsOn = newSpecialNpc.isOn;
        };
        newSpecialNpc.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/TransRole", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle newEnemyPlayer = CreateMenuToggle("敌对玩家", "Enemy player", "IsNewEnemyPlayerTips", newTargetSetting, null, GamePrefs.IsNewEnemyPlayerTips.IsOn);
        newEnemyPlayer.onclick = delegate
        {
            GamePrefs.IsNewEnemyPlayerTips.IsOn = newEnemyPlayer.isOn;
        };
        newEnemyPlayer.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/NewEnemy", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle newFriendPlayer = CreateMenuToggle("友好玩家", "Friendly player", "IsNewFriendPlayerTips", newTargetSetting, null, GamePrefs.IsNewFriendPlayerTips.IsOn);
        newFriendPlayer.onclick = delegate
        {
            GamePrefs.IsNewFriendPlayerTips.IsOn = newFriendPlayer.isOn;
        };
        newFriendPlayer.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/NewTarget", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle AutoHorse = CreateMenuToggle("自动骑乘坐骑", "Auto ride", "IsAutoHorse", fuctionSetting, null, GamePrefs.IsAutoHorse.IsOn);//自动骑乘坐骑
        AutoHorse.helpId = 30226;
        AutoHorse.onclick = delegate
        {
            GamePrefs.IsAutoHorse.IsOn = AutoHorse.isOn;
        };
        MenuToggle MaskHorse = CreateMenuToggle("屏蔽周围玩家骑乘坐骑音效", "Mask ride sound from other player", "IsMaskHorse", fuctionSetting, null, GamePrefs.IsMaskHorse.IsOn);//屏蔽周围玩家骑乘音效
        MaskHorse.onclick = delegate
        {
            GamePrefs.IsMaskHorse.IsOn = MaskHorse.isOn;
        };
        MaskHorse.helpId = 30227;
        MenuToggle MaskHorseIdle = CreateMenuToggle("屏蔽坐骑飞行器休闲音效", "Mask mount and aircraft idle sound", "IsMaskHorseIdle", fuctionSetting, null, GamePrefs.IsMaskHorseIdle.IsOn);//屏蔽坐骑飞行器音效
        MaskHorseIdle.helpId = 30228;
        MaskHorseIdle.onclick = delegate
        {
            GamePrefs.IsMaskHorseIdle.IsOn = MaskHorseIdle.isOn;
        };
        MenuToggle MaskPetIdle = CreateMenuToggle("屏蔽周围玩家宠物休闲音效", "Mask pet idle sound from other player", "IsMaskPetIdle", fuctionSetting, null, GamePrefs.IsMaskPetIdle.IsOn);//屏蔽周围玩家宠物音效
        MaskPetIdle.onclick = delegate
        {
            GamePrefs.IsMaskPetIdle.IsOn = MaskPetIdle.isOn;
        };
        MenuToggle MaskEnemyPet = CreateMenuToggle("屏蔽敌对玩家宠物", "Mask enemy pets", "IsMaskEnemyPet", fuctionSetting, null, GamePrefs.IsMaskEnemyPet.IsOn);//屏蔽敌对玩家宠物
        MaskEnemyPet.helpId = 30229;
        MaskEnemyPet.onclick = delegate
        {
            GamePrefs.IsMaskEnemyPet.IsOn = MaskEnemyPet.isOn;
            // Besides storing the flag, this refreshes the enemy pet list with the new value so
            // the change takes effect at once. The reset below repeats this call.
            PetController.UpdateEnemyPetList(MaskEnemyPet.isOn);
        };
        MenuToggle RecordPetAttacked = CreateMenuToggle("宠物被攻击时提示并记录", "Prompt and record when your pet are attacked", "IsRecordPetAttacked", fuctionSetting, null, GamePrefs.IsRecordPetAttacked.IsOn);//提示并记录宠物被攻击
        RecordPetAttacked.helpId = 30247;
        RecordPetAttacked.onclick = delegate
        {
            GamePrefs.IsRecordPetAttacked.IsOn = RecordPetAttacked.isOn;
        };
        MenuToggle FriendLine = CreateMenuToggle("好友上下线提醒", "Tell friend whether online or offline", "IsFriendOnline", fuctionSetting, null, GamePrefs.IsFriendOnline.IsOn);//好友上下限提醒
        FriendLine.helpId = 30106;
        FriendLine.onclick = delegate
        {
            GamePrefs.IsFriendOnline.IsOn = FriendLine.isOn;
        };
        MenuToggle unionMemberOnline = CreateMenuToggle("帮派成员上下线提醒", "Tell gang member whether online or offline", "IsUnionMemberOnline", fuctionSetting, null, GamePrefs.IsUnionMemberOnline.IsOn);
        unionMemberOnline.helpId = 30230;
        unionMemberOnline.onclick = delegate
        {
            GamePrefs.IsUnionMemberOnline.IsOn = unionMemberOnline.isOn;
        };
        MenuToggle ShowPetOwner = CreateMenuToggle("显示宠物主人", "Show pet's owner", "IsShowPetOwner", fuctionSetting, null, GamePrefs.IsShowPetOwner.IsOn);//显示宠物主人
        ShowPetOwner.helpId = 30231;
        ShowPetOwner.onclick = delegate
        {
            GamePrefs.IsShowPetOwner.IsOn = ShowPetOwner.isOn;
            // Pet names are rebuilt right away, so the owner part appears or disappears at once.
            PetController.UpdateAllPetsName();
        };
        // The default for fast teammate selection depends on the role body ID. It is on when
        // dwBodyID is 3 to 6 inclusive, and that result is passed to GetToggleValue as its second
        // argument.
        byte bdID = GlobalData.GetInstance.RoleInfo.dwBodyID;
        MenuToggle teamMemSel = CreateMenuToggle("快捷键选中队友", "Fast select teammate", "IsTeamMemSel", fuctionSetting, null, GamePrefs.GetToggleValue("IsTeamMemSel", bdID >= 3 && bdID <= 6));//快速选择队友
        teamMemSel.helpId = 30142;
        teamMemSel.onclick = delegate
        {
            // Unlike the other toggles, IsTeamMemSel is assigned as a plain bool rather than
            // through IsOn.
            GamePrefs.IsTeamMemSel = teamMemSel.isOn;
        };
        MenuToggle AllTargetMode = CreateMenuToggle("Tab键切换全部目标", "Switch all targets using the tab key", "IsAllTarget", fuctionSetting, null, GamePrefs.IsAllTarget.IsOn);//切全部目标
        AllTargetMode.helpId = 30107;
        AllTargetMode.onclick = delegate
        {
            GamePrefs.IsAllTarget.IsOn = AllTargetMode.isOn;
        };
        MenuToggle autoConn = CreateMenuToggle("自动重连", "Automatically connect to the network", "IsAutoConn", fuctionSetting, null, GamePrefs.IsAutoConnect.IsOn);
        autoConn.helpId = 30198;
        autoConn.onclick = delegate
        {
            GamePrefs.IsAutoConnect.IsOn = autoConn.isOn;
        };
        MenuToggle bagTip = CreateMenuToggle("背包满格提示", "Full-bag Tip", "FullBagTip", fuctionSetting, null, GamePrefs.IsBagTip.IsOn);//背包满格提示
        bagTip.helpId = 30201;
        bagTip.onclick = delegate
        {
            GamePrefs.IsBagTip.IsOn = bagTip.isOn;
        };
        MenuToggle navTip = CreateMenuToggle("导航转向提示", "Tip when turning in navigation", "NavTipDir", fuctionSetting, null, GamePrefs.IsNavTipDir.IsOn);//导航转向提示
        navTip.helpId = 30202;
        navTip.onclick = delegate
        {
            GamePrefs.IsNavTipDir.IsOn = navTip.isOn;
        };
        Menu enermyNum = CreateMenu(null, null, fuctionSetting);//查询敌人数目
        enermyNum.helpId = 30232;
        enermyNum.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("查询敌人范围" + GamePrefs.EnermyRange.Value.ToString() + "米", "Surrounding enemy range is " + GamePrefs.EnermyRange.Value.ToString() + " meters");
        };
        // The enemy query ranges offered, in metres. Each closure keeps its own copy in dis.
        byte[] enermyNums = new byte[] { 4, 6, 8, 10, 12, 25 };
        for (int i = 0; i < enermyNums.Length; i++)
        {
            byte dis = enermyNums[i];
            CreateMenu(dis.ToString() + "米", dis.ToString() + " meters", enermyNum).onclick = delegate//查询敌人范围
            {
                GamePrefs.EnermyRange.Value = dis;
                JumpMenu(enermyNum);
            };
        }
        Menu readRegion = CreateMenu(null, null, fuctionSetting);//播报区域
        readRegion.helpId = 30210;
        readRegion.onfocus = delegate
        {
            // GetReadRegionStr returns null for a mode outside 1..3. Concatenating null adds
            // nothing, so the speech then ends right after "currently".
            GlobalBehaviour.GetInstance.PlayTts("播报区域，当前为" + GetReadRegionStr(GamePrefs.ReadRegion.Value), "Region Tip, currently " + GetReadRegionStr(GamePrefs.ReadRegion.Value));
        };
        // Modes 1..3 are normal channel, chat channel and no speaking. Both label arguments come
        // from the same helper, which picks the language itself.
        for (byte i = 1; i < 4; i++)
        {
            byte index = i;
            CreateMenu(GetReadRegionStr(index), GetReadRegionStr(index), readRegion).onclick = delegate//播报区域选择
            {
                GamePrefs.ReadRegion.Value = index;
                JumpMenu(readRegion);
            };
        }
        MenuToggle MaskCardDes = CreateMenuToggle("迷梦传说屏蔽卡牌描述", "Mask card describe in Dreamland Legend", "IsMaskCardDes", fuctionSetting, null, GamePrefs.IsMaskCardDes.IsOn);//迷梦传说屏蔽卡牌朗读
        MaskCardDes.helpId = 30233;
        MaskCardDes.onclick = delegate
        {
            GamePrefs.IsMaskCardDes.IsOn = MaskCardDes.isOn;
        };
        // Reset asks for confirmation first. Only the "Reset" option applies the defaults;
        // "Cancel" passes no action.
        CreateMenuButton("重置所有功能设置为默认设置", "Reset all function settings to default", fuctionSetting, delegate//恢复所有设置为默认
        {
            MakeSelect ms = CreateMakeSelect("你确定要重置所有功能设置为默认设置吗？", "Are you sure you want to reset all function settings to default?", 1);
            ms.AddOption("确定重置", "Reset", () =>
            {  //转向控制设置，默认90
                GamePrefs.IsTurnAngle45.Value = 90;
                GamePrefs.FollowLeader.Value = 25;
                // The default speaking order is all eight items, 0 to 7, in array order.
                List<byte> speakTargetSettingList = new List<byte>();
                speakTargetSettingList.Add(0);
                speakTargetSettingList.Add(1);
                speakTargetSettingList.Add(2);
                speakTargetSettingList.Add(3);
                speakTargetSettingList.Add(4);
                speakTargetSettingList.Add(5);
                speakTargetSettingList.Add(6);
                speakTargetSettingList.Add(7);
                GamePrefs.SpeakTargetSetting = speakTargetSettingList;
                autoSpeakPos.isOn = false;
                GamePrefs.IsAutoSpeakPos.IsOn = false;
                preSpeakOb.isOn = true;
                GamePrefs.IsPreSpeakOb.IsOn = true;
                newMonster.isOn = false;
                GamePrefs.IsNewMonsterTips.IsOn = false;
                newNpc.isOn = false;
                GamePrefs.IsNewNpcTips.IsOn = false;
                newSpecialNpc.isOn = false;
                GamePrefs.IsNewSpecialNpcTips.IsOn = false;
                newEnemyPlayer.isOn = false;
                GamePrefs.IsNewEnemyPlayerTips.IsOn = false;
                newFriendPlayer.isOn = false;
                GamePrefs.IsNewFriendPlayerTips.IsOn = false;
                AutoHorse.isOn = true;
                GamePrefs.IsAutoHorse.IsOn = true;
                MaskHorse.isOn = false;
                GamePrefs.IsMaskHorse.IsOn = false;
                MaskHorseIdle.isOn = false;
                GamePrefs.IsMaskHorseIdle.IsOn = false;
                MaskPetIdle.isOn = false;
                GamePrefs.IsMaskPetIdle.IsOn = false;
                MaskEnemyPet.isOn = false;
                GamePrefs.IsMaskEnemyPet.IsOn = false;
                PetController.UpdateEnemyPetList(false);
                RecordPetAttacked.isOn = false;
                GamePrefs.IsRecordPetAttacked.IsOn = false;
                FriendLine.isOn = false;
                GamePrefs.IsFriendOnline.IsOn = false;
                unionMemberOnline.isOn = false;
                GamePrefs.IsUnionMemberOnline.IsOn = false;
                ShowPetOwner.isOn = true;
                GamePrefs.IsShowPetOwner.IsOn = true;
                PetController.UpdateAllPetsName();
                // The teammate selection default is recomputed from the current body ID, using the
                // same 3..6 rule as when the toggle was built.
                byte roleBodyId = GlobalData.GetInstance.RoleInfo.dwBodyID;
                teamMemSel.isOn = roleBodyId >= 3 && roleBodyId <= 6;
                GamePrefs.IsTeamMemSel = teamMemSel.isOn;  //快速队友选择
                AllTargetMode.isOn = false;
                GamePrefs.IsAllTarget.IsOn = false;
                autoConn.isOn = true;
                GamePrefs.IsAutoConnect.IsOn = true;
                bagTip.isOn = true;
                GamePrefs.IsBagTip.IsOn = true;
                navTip.isOn = false;
                GamePrefs.IsNavTipDir.IsOn = false;
                GamePrefs.EnermyRange.Value = 25;
                GamePrefs.ReadRegion.Value = 1;
                MaskCardDes.isOn = false;
                GamePrefs.IsMaskCardDes.IsOn = false;
                GlobalBehaviour.GetInstance.PlayTts("已重置所有功能设置为默认设置", "All function settings have been reset to default");
            });
            ms.AddOption("取消", "Cancel", null);
        });
    }
    /// <summary>
    /// Writes a label for target speaking modes 1 to 4 into cn, in the current UI language. For any
    /// other mode, cn keeps the value passed in.
    /// </summary>
    public void GetSpeakTargetModeName(byte mode, ref string cn)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: cn = "name first"; break;
                case 2: cn = "hp first"; break;
                case 3: cn = "position first"; break;
                case 4: cn = "state first"; break;
            }
        }
        else
        {
            switch (mode)
            {
                case 1: cn = "优先名称"; break;
                case 2: cn = "优先生命"; break;
                case 3: cn = "优先方位"; break;
                case 4: cn = "优先状态"; break;
            }
        }
    }
    /// <summary>
    /// Returns the label for broadcast region mode 1 to 3 in the language chosen by UseEnglish. Any
    /// other value returns null.
    /// </summary>
    string GetReadRegionStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "Speaking by normal channel";
                case 2: return "Speaking by chat channel";
                case 3: return "No speaking";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "通用频道播报";
                case 2: return "聊天频道播报";
                case 3: return "不播报";
            }
        }
        return null;
    }
    /// <summary>
    /// 战斗设置
    /// </summary>
    void FightSettingInit()
    {
        // Fight settings are built like function settings: pickers speak the stored preference on
        // focus, toggles write back on click, and a reset button restores the defaults.
        UIBase.Menu fightSetting = CreateMenu("战斗设置", "Fight setting");
        fightSetting.helpId = 30109;//战斗设置
        Menu pkmode = CreateMenu(null, null, fightSetting);
        pkmode.helpId = 30110;
        pkmode.onfocus = delegate//PK模式
        {
            string str = null;
            string str1 = null;
            // Only three modes have their own case. The default branch speaks good-evil mode, so
            // any other stored value is also reported as good-evil.
            switch ((UserMagicClientCmd.PKMODE)GlobalData.GetInstance.RoleInfo.pkmode)
            {
                case UserMagicClientCmd.PKMODE.PKMODE_TONG: str = "帮派模式，攻击非本帮玩家"; str1 = "gang mode, attack players of other gangs"; break;
                case UserMagicClientCmd.PKMODE.PKMODE_ENTIRE: str = "自由模式，攻击除队友外的所有玩家"; str1 = "freedom mode, attack all players except teammates"; break;
                case UserMagicClientCmd.PKMODE.PKMODE_NORMAL: str = "和平模式，不攻击任何玩家"; str1 = "peace mode, don't attack any players"; break;
                default: str = "善恶模式，只攻击罪恶玩家"; str1 = "good-evil mode, only attack evil players"; break;
            }
            GlobalBehaviour.GetInstance.PlayTts("PK模式选择，当前为" + str, "PK mode select, current mode is " + str1);
        };
        // Clicking the picker jumps straight to the child at curIndex.
        pkmode.onclick = delegate
            {
                JumpMenu(pkmode.menuList[pkmode.curIndex]);
            };
        // PK mode changes are not stored locally. The chosen mode goes to the server in
        // stPKModeClientCmd, and the picker reads it back from RoleInfo.pkmode on focus.
        CreateMenu("善恶模式，只攻击罪恶玩家", "Good-Evil mode, only attack evil players", pkmode).onclick = delegate
        {
            UserMagicClientCmd.stPKModeClientCmd pm = new UserMagicClientCmd.stPKModeClientCmd(); //善恶模式
            pm.byPKMode = (byte)UserMagicClientCmd.PKMODE.PKMODE_GOODEVIL;
            NetClient.ClientSendCommand(pm);
            JumpMenu(pkmode);
        };
        CreateMenu("帮派模式，攻击非本帮玩家", "Gang mode, attack players of other gangs", pkmode).onclick = delegate
        {
            UserMagicClientCmd.stPKModeClientCmd pm = new UserMagicClientCmd.stPKModeClientCmd();//帮派模式
            pm.byPKMode = (byte)UserMagicClientCmd.PKMODE.PKMODE_TONG;
            NetClient.ClientSendCommand(pm);
            JumpMenu(pkmode);
        };
        CreateMenu("自由模式，攻击除队友外的所有玩家", "Freedom mode, attack all players except teammates", pkmode).onclick = delegate
        {
            UserMagicClientCmd.stPKModeClientCmd pm = new UserMagicClientCmd.stPKModeClientCmd();//自由模式
            pm.byPKMode = (byte)UserMagicClientCmd.PKMODE.PKMODE_ENTIRE;
            NetClient.ClientSendCommand(pm);
            JumpMenu(pkmode);
        };
        CreateMenu("和平模式，不攻击任何玩家", "Peace mode, don't attack any players", pkmode).onclick = delegate
        {
            UserMagicClientCmd.stPKModeClientCmd pm = new UserMagicClientCmd.stPKModeClientCmd();//和平模式
            pm.byPKMode = (byte)UserMagicClientCmd.PKMODE.PKMODE_NORMAL;
            NetClient.ClientSendCommand(pm);
            JumpMenu(pkmode);
        };
        MenuToggle playFightingMusic = CreateMenuToggle("进入战斗播放战斗音乐", "Play fighting music when fighting", "IsPlayFightingMusic", fightSetting, null, GamePrefs.IsPlayFightingMusic.IsOn);//进入战斗播放战斗音乐
        playFightingMusic.onclick = delegate
        {
            GamePrefs.IsPlayFightingMusic.IsOn = playFightingMusic.isOn;
            // Switching fight music off during combat calls PlayLastMusic, so the earlier music
            // plays again at once. Outside combat, storing the flag is all that happens.
            if (!playFightingMusic.isOn
                && RoleController.GetInstance.IsInFight)
            { //重新播放地图音
                RoleController.GetInstance.PlayLastMusic();
            }
        };
        Menu hangUp = CreateMenu(null, null, fightSetting);//挂机范围
        hangUp.helpId = 30111;
        hangUp.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("挂机范围" + GamePrefs.HangUpRange.Value.ToString() + "米", "HangUp Range is " + GamePrefs.HangUpRange.Value.ToString() + " meters ");
        };
        // Offers 25, 50, 75, 100, 125 and 150 metres (i = 1..6). The int is cast to byte when
        // stored, and all these values fit.
        for (int i = 1; i < 7; i++)
        {
            int dis = 25 * i;
            CreateMenu(dis.ToString() + "米", dis.ToString() + " meters", hangUp).onclick = delegate//挂机范围选择
            {
                GamePrefs.HangUpRange.Value = (byte)dis;
                JumpMenu(hangUp);
            };
        }
        MenuToggle hangUpRead = CreateMenuToggle("挂机精简朗读", "Streamlined speaking when hang-up", "IsHangUpRead", fightSetting, null, GamePrefs.IsHangUpRead.IsOn);//挂机精简朗读
        hangUpRead.helpId = 30188;
        hangUpRead.onclick = delegate
        {
            GamePrefs.IsHangUpRead.IsOn = hangUpRead.isOn;
        };
        //挂机降低技能音量
        MenuToggle hangUpVolume = CreateMenuToggle("挂机降低技能音量", "Set down the skill volume on hang-up", "IsVolumeDownByHangUp", fightSetting, null, GamePrefs.IsVolumeDownByHangUp.IsOn);
        hangUpVolume.helpId = 30190;
        hangUpVolume.onclick = delegate
        {
            GamePrefs.IsVolumeDownByHangUp.IsOn = hangUpVolume.isOn;
            // The lowered skill volume is pushed to AudioManager only while hang-up is active.
            // Otherwise just the preference changes.
            if (GlobalBehaviour.GetInstance.IsLastHangUp)
            {
                AudioManager.GetInstance.AutoAtkMode = hangUpVolume.isOn;
            }
        };
        //自动选中被玩家攻击目标
        MenuToggle hangUpCs = CreateMenuToggle("挂机被玩家攻击自动选中攻击者", "Automatically select attacker as skill target when attacked by player during hang-up", "IsHangUpCs", fightSetting, null, GamePrefs.IsHangUpCs.IsOn);
        hangUpCs.helpId = 30244;
        hangUpCs.onclick = delegate
        {
            GamePrefs.IsHangUpCs.IsOn = hangUpCs.isOn;
        };
        //自动选中目标设置
        Menu autoSelectTargetMode = CreateMenu(null, null, fightSetting);
        autoSelectTargetMode.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("自动选择敌对玩家目标设置，当前为" + GetAutoSelectTargetStr(GamePrefs.AutoSelectTargetMode.Value), "Auto select enemy player target setting, currently " + GetAutoSelectTargetStr(GamePrefs.AutoSelectTargetMode.Value));
        };
        // The three targeting rules are closest, lowest HP and lowest HP percentage. Their labels
        // limit the last two to 15 metres.
        for (byte i = 1; i < 4; i++)
        {
            byte index = i;
            CreateMenu(GetAutoSelectTargetStr(index), GetAutoSelectTargetStr(index), autoSelectTargetMode).onclick = delegate//目标选择设置
            {
                GamePrefs.AutoSelectTargetMode.Value = index;
                JumpMenu(autoSelectTargetMode);
            };
        }
        MenuToggle autoMoveWhenAtk = CreateMenuToggle("攻击自动寻路", "Auto move when attack", "IsAutoMoveWhenAtk", fightSetting, null, GamePrefs.IsAutoMoveWhenAtk.IsOn);//攻击自动寻路
        autoMoveWhenAtk.helpId = 30112;
        autoMoveWhenAtk.onclick = delegate
        {
            GamePrefs.IsAutoMoveWhenAtk.IsOn = autoMoveWhenAtk.isOn;
        };
        MenuToggle alignDirectionWhenAtk = CreateMenuToggle("攻击对正方向", "Align direction when attack", "IsAlignDir", fightSetting, null, GamePrefs.IsAlignDir.IsOn);//攻击对正方向
        alignDirectionWhenAtk.helpId = 30234;
        alignDirectionWhenAtk.onclick = delegate
        {
            GamePrefs.IsAlignDir.IsOn = alignDirectionWhenAtk.isOn;
        };
        MenuToggle onlyReadLife = CreateMenuToggle("只朗读目标生命", "Speak fighting data", "OnlyReadLife", fightSetting, null, GamePrefs.OnlyReadLife.IsOn);//只朗读目标生命
        onlyReadLife.helpId = 30189;
        onlyReadLife.onclick = delegate
        {
            GamePrefs.OnlyReadLife.IsOn = onlyReadLife.isOn;
        };
        Menu speakFightingData = CreateMenu(null, null, fightSetting);//朗读战斗数值
        speakFightingData.helpId = 30113;
        speakFightingData.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("朗读战斗数值，当前为" + GetSpeakFightingDataStr(GamePrefs.SpeakFightingData.Value), "Speak fighting data, currently " + GetSpeakFightingDataStr(GamePrefs.SpeakFightingData.Value));
        };
        for (byte i = 1; i < 4; i++)
        {
            byte index = i;
            CreateMenu(GetSpeakFightingDataStr(index), GetSpeakFightingDataStr(index), speakFightingData).onclick = delegate//朗读选择
            {
                GamePrefs.SpeakFightingData.Value = index;
                JumpMenu(speakFightingData);
            };
        }
        MenuToggle speakSummonData = CreateMenuToggle("朗读召唤物数值", "Speak summoned data", "IsSpeakSummonData", fightSetting, null, GamePrefs.IsSpeakSummonData.IsOn);//朗读召唤物数值
        speakSummonData.helpId = 30114;
        speakSummonData.onclick = delegate
        {
            GamePrefs.IsSpeakSummonData.IsOn = speakSummonData.isOn;
        };
        Menu speakBuffData = CreateMenu(null, null, fightSetting);
        speakBuffData.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("朗读附加状态，当前为" + GetSpeakBuffDataStr(GamePrefs.SpeakBuffData.Value), "Speak buff state when obtaining, currently " + GetSpeakBuffDataStr(GamePrefs.SpeakBuffData.Value));
        };
        for (byte i = 1; i < 4; i++)
        {
            byte index = i;
            CreateMenu(GetSpeakBuffDataStr(index), GetSpeakBuffDataStr(index), speakBuffData).onclick = delegate//朗读选择
            {
                GamePrefs.SpeakBuffData.Value = index;
                JumpMenu(speakBuffData);
            };
        }
        MenuToggle playTargetSound = CreateMenuToggle("播放技能目标音效", "Play sound at skill target", "IsPlayTargetSound", fightSetting, null, GamePrefs.IsPlayTargetSound.IsOn);//播放技能目标音效
        playTargetSound.onclick = delegate
        {
            GamePrefs.IsPlayTargetSound.IsOn = playTargetSound.isOn;
        };
        playTargetSound.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/SkillTarget", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle playSkillSound = CreateMenuToggle("朗读技能名称", "Play skill Name", "IsPlaySkillSound", fightSetting, null, GamePrefs.IsPlaySkillSound.IsOn);//朗读技能名称
        playSkillSound.helpId = 30116;
        playSkillSound.onclick = delegate
        {
            GamePrefs.IsPlaySkillSound.IsOn = playSkillSound.isOn;
        };
        MenuToggle speakSkillPropTime = CreateMenuToggle("朗读技能道具使用间隔", "Speak time for using skill or prop", "IsSpeakSkillPropTime", fightSetting, null, GamePrefs.IsSpeakSkillPropTime.IsOn);//朗读技能道具使用间隔
        speakSkillPropTime.helpId = 30235;
        speakSkillPropTime.onclick = delegate
        {
            GamePrefs.IsSpeakSkillPropTime.IsOn = speakSkillPropTime.isOn;
        };
        Menu autoUseDrug = CreateMenu(null, null, fightSetting);//自动使用药品设置
        autoUseDrug.helpId = 30117;
        autoUseDrug.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("自动使用药品生命条件设置，当前为" + GetAutoUseDrugStr(GamePrefs.AutoUseDrugMode.Value), "Auto use drug hp setting, currently " + GetAutoUseDrugStr(GamePrefs.AutoUseDrugMode.Value));
        };
        // The drug use thresholds 1 to 4 are never, below 70, below 50 and below 30 percent HP.
        for (byte i = 1; i < 5; i++)
        {
            byte index = i;
            CreateMenu(GetAutoUseDrugStr(index), GetAutoUseDrugStr(index), autoUseDrug).onclick = delegate
            {
                GamePrefs.AutoUseDrugMode.Value = index;
                JumpMenu(autoUseDrug);
            };
        }
        Menu autoUseDrugType = CreateMenu(null, null, fightSetting);//自动使用药品优先级设置
        autoUseDrugType.helpId = 30236;
        autoUseDrugType.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("自动使用药品优先级设置，当前为" + GetAutoUseDrugTypeStr(GamePrefs.AutoUseDrugType.Value), "Auto use drug priority setting, currently " + GetAutoUseDrugTypeStr(GamePrefs.AutoUseDrugType.Value));
        };
        // The priority options 1 to 4 come from GetAutoUseDrugTypeStr; the reset below picks 4.
        for (byte i = 1; i < 5; i++)
        {
            byte index = i;
            //自动使用药品优先级设置，默认优先高级益气丹
            CreateMenu(GetAutoUseDrugTypeStr(index), GetAutoUseDrugTypeStr(index), autoUseDrugType).onclick = delegate
            {
                GamePrefs.AutoUseDrugType.Value = index;
                JumpMenu(autoUseDrugType);
            };
        }
        MenuToggle autoAtkSameType = CreateMenuToggle("跨区域攻击", "Cross region attack", "IsAtkType", fightSetting, null, GamePrefs.IsAtkType.IsOn);//跨区域攻击
        autoAtkSameType.helpId = 30215;
        autoAtkSameType.onclick = delegate
        {
            GamePrefs.IsAtkType.IsOn = autoAtkSameType.isOn;
        };
        MenuToggle autoLook = CreateMenuToggle("攻击或寻路自动转向", "Auto rotate when attacking or navigating", "IsAutoLook", fightSetting, null, GamePrefs.IsAutoLook.IsOn);//自动转向
        autoLook.helpId = 30216;
        autoLook.onclick = delegate
        {
            GamePrefs.IsAutoLook.IsOn = autoLook.isOn;
            if (RoleController.GetInstance != null)
            {
                // NavMeshAgent.angularSpeed is in degrees per second. A value of 0 stops the agent
                // from turning the role, and 180 lets it turn while attacking or navigating. This
                // is skipped when no RoleController instance exists.
                RoleController.GetInstance.GetComponent<NavMeshAgent>().angularSpeed = autoLook.isOn ? 180 : 0;
            }
        };
        MenuToggle autoSelectTarget = CreateMenuToggle("切换目标自动选中", "Auto select target when switching in list", "IsAutoSelectTarget", fightSetting, null, GamePrefs.IsAutoSelectTarget.IsOn);//切换目标是否自动选中
        autoSelectTarget.helpId = 30223;
        autoSelectTarget.onclick = delegate
        {
            GamePrefs.IsAutoSelectTarget.IsOn = autoSelectTarget.isOn;
        };
        Menu SkillCooldownTip = CreateMenu(null, null, fightSetting);
        SkillCooldownTip.helpId = 30246;
        SkillCooldownTip.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("技能冷却完毕提示，当前为" + GetSkillCooldownCompletedPromptStr(GamePrefs.SkillCooldownTip.Value), "Skill cooldown completed prompt, currently " + GetSkillCooldownCompletedPromptStr(GamePrefs.SkillCooldownTip.Value));
        };
        for (byte i = 1; i < 4; i++)
        {
            byte index = i;
            CreateMenu(GetSkillCooldownCompletedPromptStr(index), GetSkillCooldownCompletedPromptStr(index), SkillCooldownTip).onclick = delegate
            {
                GamePrefs.SkillCooldownTip.Value = index;
                JumpMenu(SkillCooldownTip);
            };
        }
        //英雄技能设置
        Menu heroSkill = CreateMenu("落日谷英雄技能排序", "Order of Hero Skills in Sunset Valley", fightSetting);
        // Builds one submenu per hero from the CardHero table. Only entries whose dwID is at least
        // 100, or is even, get one.
        foreach (CardHero item in CTableManagerSys.GetInstance.GetTable<CardHero>().mItemList)
        {
            if (item.dwID >= 100 || (item.dwID & 1) == 0)
            {
                // cardId is the PlayerPrefs key id. IDs below 100 are halved with rounding up, so
                // dwID 4 gives (4 + 1) / 2 = 2; IDs of 100 and above are kept. mcId then lowers
                // IDs above 100 by 92, so 101 gives 9, and keeps 100 and below unchanged.
                int cardId = item.dwID;
                if (cardId < 100) cardId = (cardId + 1) / 2;
                int mcId = cardId > 100 ? cardId - 92 : cardId;
                Menu heros = CreateMenu(item.strName, item.strName, heroSkill);
                // First skill id of this hero's block. It is 9004 plus ten for each mcId step, so
                // mcId 2 gives 9014. Each slot adds the digit stored for it.
                int sklid = 9004 + (mcId - 1) * 10;
                // Swap state for this hero. 255 means nothing is selected; otherwise it holds the
                // slot index chosen first. It is shared only by this hero's five slot closures.
                byte firstIndex = 255;
                for (byte i = 0; i < 5; i++)
                {
                    byte idx = i;
                    Menu skToggle = CreateMenu(null, null, heros);
                    skToggle.onfocus = delegate
                    {
                        // The order string has one digit per slot, defaulting to "01234". The
                        // digit at idx is parsed and added to sklid to find the skill spoken for
                        // this slot.
                        string skl = PlayerPrefs.GetString("hs" + cardId, "01234");
                        SkillBase skla = CTableManagerSys.GetSkillBase((ushort)(sklid + byte.Parse(skl.Substring(idx, 1))));
                        GlobalBehaviour.GetInstance.PlayTts(SkillLayer.skillPosNameArray[idx] + skla.pstrName + (firstIndex == 255 ? "，点击选择" : (firstIndex == idx ? "，点击取消选择" : "，点击交换技能位置")), SkillLayer.skillPosEnNameArray[idx] + skla.pstrName + (firstIndex == 255 ? ", click to select" : (firstIndex == idx ? ", click to cancel selection" : ", click to exchange the skill position")));
                    };
                    skToggle.onclick = delegate
                    {
                        // A first click selects a slot. A click on another slot swaps their digits
                        // and saves. Clicking the same slot again cancels. In the last two cases
                        // firstIndex returns to 255.
                        if (firstIndex == 255)
                        {
                            firstIndex = idx;
                            GlobalBehaviour.GetInstance.PlayTts("已选择，点击另一个技能交换位置", "Selected, click on another skill to exchange the skill position");
                            return;
                        }
                        else if (firstIndex != idx)
                        {
                            // Swap example: starting from "01234", selecting slot 1 then slot 3
                            // stores "03214".
                            string skl = PlayerPrefs.GetString("hs" + cardId, "01234");
                            char[] chs = skl.ToCharArray();
                            char ch = chs[firstIndex];
                            chs[firstIndex] = chs[idx];
                            chs[idx] = ch;
                            skl = string.Empty;
                            foreach (char item1 in chs)
                            {
                                skl += item1.ToString();
                            }
                            PlayerPrefs.SetString("hs" + cardId, skl);
                            firstIndex = 255;
                            GlobalBehaviour.GetInstance.PlayTts("已交换", "Exchanged");
                        }
                        else
                        {
                            firstIndex = 255;
                            GlobalBehaviour.GetInstance.PlayTts("已取消选择", "Canceled");
                        }
                    };
                }
            }
        }
        // Fight reset uses the same confirm-then-apply flow. Toggles get both isOn and GamePrefs
        // set; pickers get only the preference.
        CreateMenuButton("重置所有战斗设置为默认设置", "Reset all combat settings to default", fightSetting, delegate//恢复所有设置为默认
        {
            MakeSelect ms = CreateMakeSelect("你确定要重置所有战斗设置为默认设置吗？", "Are you sure you want to reset all fight settings to default?", 1);
            ms.AddOption("确定重置", "Reset", () =>
            {//重置战斗设置
                playFightingMusic.isOn = true;//播放战斗音乐
                GamePrefs.IsPlayFightingMusic.IsOn = true;
                if (!playFightingMusic.isOn
                    && RoleController.GetInstance.IsInFight)
                { //重新播放地图音
                    RoleController.GetInstance.PlayLastMusic();
                }
                // 150 is the last hang-up range offered above.
                GamePrefs.HangUpRange.Value = 150;//挂机范围
                hangUpRead.isOn = true;//挂机精简朗读
                GamePrefs.IsHangUpRead.IsOn = true;
                hangUpVolume.isOn = true;
                GamePrefs.IsVolumeDownByHangUp.IsOn = true;
                // As with the toggle, the lowered volume reaches AudioManager only while hang-up
                // is active.
                if (GlobalBehaviour.GetInstance.IsLastHangUp)
                {
                    AudioManager.GetInstance.AutoAtkMode = true;
                }
                hangUpCs.isOn = false;
                GamePrefs.IsHangUpCs.IsOn = false;
                GamePrefs.AutoSelectTargetMode.Value = 1;//目标选择设置
                autoMoveWhenAtk.isOn = true;//攻击自动寻路
                GamePrefs.IsAutoMoveWhenAtk.IsOn = true;
                alignDirectionWhenAtk.isOn = false;
                GamePrefs.IsAlignDir.IsOn = false;
                onlyReadLife.isOn = false;
                GamePrefs.OnlyReadLife.IsOn = false;
                GamePrefs.SpeakFightingData.Value = 1;//朗读战斗数值
                speakSummonData.isOn = true;
                GamePrefs.IsSpeakSummonData.IsOn = true;
                GamePrefs.SpeakBuffData.Value = 1;
                playTargetSound.isOn = false;
                GamePrefs.IsPlayTargetSound.IsOn = false;
                playSkillSound.isOn = true;
                GamePrefs.IsPlaySkillSound.IsOn = true;
                speakSkillPropTime.isOn = true;
                GamePrefs.IsSpeakSkillPropTime.IsOn = true;
                GamePrefs.AutoUseDrugMode.Value = 3;
                GamePrefs.AutoUseDrugType.Value = 4;//优先高级益气丹
                autoAtkSameType.isOn = false;
                GamePrefs.IsAtkType.IsOn = false;
                autoLook.isOn = true;//攻击寻路自动转向默认开
                GamePrefs.IsAutoLook.IsOn = true;
                // Matches the toggle's on state, restoring rotation speed to 180 when a role
                // controller exists.
                if (RoleController.GetInstance != null)
                {
                    RoleController.GetInstance.GetComponent<NavMeshAgent>().angularSpeed = 180;
                }
                autoSelectTarget.isOn = false;
                GamePrefs.IsAutoSelectTarget.IsOn = false;
                GamePrefs.SkillCooldownTip.Value = 3;
                GlobalBehaviour.GetInstance.PlayTts("已重置所有战斗设置为默认设置", "All fight settings have been reset to default");
            });
            ms.AddOption("取消", "Cancel", null);
        });
    }
    /// <summary>
    /// The label helpers from here down share one shape. Modes 1..N give a fixed label in the
    /// current language, and any other value gives null, which the pickers' speech then drops.
    /// </summary>
    string GetAutoSelectTargetStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "Closest";
                case 2: return "Lowest HP (within 15 meters)";
                case 3: return "Lowest HP Percentage (within 15 meters)";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "距离最近";
                case 2: return "生命值最低（15米范围内）";
                case 3: return "生命百分比最低（15米范围内）";
            }
        }
        return null;
    }
    string GetAutoUseDrugStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "Never auto use";
                case 2: return "Auto use when less than 70% of hp";
                case 3: return "Auto use when less than 50% of hp";
                case 4: return "Auto use when less than 30% of hp";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "不自动使用";
                case 2: return "百分之70生命以下自动使用";
                case 3: return "百分之50生命以下自动使用";
                case 4: return "百分之30生命以下自动使用";
            }
        }
        return null;
    }
    string GetSpeakFightingDataStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "Speaking damage caused";
                case 2: return "Speaking damage suffered";
                case 3: return "No speaking";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "朗读造成伤害";
                case 2: return "朗读承受伤害";
                case 3: return "不朗读伤害";
            }
        }
        return null;
    }
    string GetSpeakBuffDataStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "No speaking";
                case 2: return "Speaking negative states";
                case 3: return "Speaking all states";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "不朗读";
                case 2: return "只朗读负面状态";
                case 3: return "朗读所有状态";
            }
        }
        return null;
    }
    string GetAutoUseDrugTypeStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "Lower Yiqi Wan";
                case 2: return "Senior Yiqi Wan";
                case 3: return "Lower Yiqi Dan";
                case 4: return "Senior Yiqi Dan";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "优先低级益气丸";
                case 2: return "优先高级益气丸";
                case 3: return "优先低级益气丹";
                case 4: return "优先高级益气丹";
            }
        }
        return null;
    }
    string GetSkillCooldownCompletedPromptStr(byte mode)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (mode)
            {
                case 1: return "Tips by normal channel";
                case 2: return "Tips by chat channel";
                case 3: return "No tips";
            }
        }
        else
        {
            switch (mode)
            {
                case 1: return "通用频道提示";
                case 2: return "聊天频道提示";
                case 3: return "不提示";
            }
        }
        return null;
    }
    /// <summary>
    /// 消息设置
    /// </summary>
    void MessageSettingInit()
    {
        // Message settings cover sound-tip and auto-speak toggles per channel, voice speaking,
        // quick-send slots and blocking options. They also cover the record count, the translation
        // language and a reset.
        UIBase.Menu messageSetting = CreateMenu("消息设置", "Message setting");
        messageSetting.helpId = 30118;//消息设置
        Menu promptSetting = CreateMenu("消息播放提示设置", "Message sound tips setting", messageSetting);
        promptSetting.helpId = 30119;//消息播放提示设置
        Menu speakSetting = CreateMenu("消息自动朗读设置", "Message auto speak setting", messageSetting);
        speakSetting.helpId = 30120;
        //提示项
        MenuToggle mapTip = CreateMenuToggle("附近频道", "Map channel", "MapTip", promptSetting, null, GamePrefs.GetToggleValue("MapTip", true));
        // Holding a channel toggle previews that channel's message sound.
        mapTip.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgMap", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle teamTip = CreateMenuToggle("队伍频道", "Team channel", "TeamTip", promptSetting, null, GamePrefs.GetToggleValue("TeamTip", true));
        teamTip.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgTeam", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle gangTip = CreateMenuToggle("帮派频道", "Gang channel", "GangTip", promptSetting, null, GamePrefs.GetToggleValue("GangTip", true));
        gangTip.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgGang", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle worldTip = CreateMenuToggle("世界频道", "World channel", "WorldTip", promptSetting, null, GamePrefs.GetToggleValue("WorldTip", true));
        worldTip.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/msg", AudioManager.AudioType.twonormal, null);
        };
        MenuToggle privateTip = CreateMenuToggle("私聊频道", "Private channel", "PrivateTip", promptSetting, null, GamePrefs.GetToggleValue("PrivateTip", true));
        privateTip.onhold = delegate
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgPrivate", AudioManager.AudioType.twonormal, null);
        };
        //播放项
        MenuToggle mapSpeak = CreateMenuToggle("附近频道", "Map channel", "MapSpeak", speakSetting, null, GamePrefs.GetToggleValue("MapSpeak", true));
        MenuToggle teamSpeak = CreateMenuToggle("队伍频道", "Team channel", "TeamSpeak", speakSetting, null, GamePrefs.GetToggleValue("TeamSpeak", true));
        MenuToggle gangSpeak = CreateMenuToggle("帮派频道", "Gang channel", "GangSpeak", speakSetting, null, GamePrefs.GetToggleValue("GangSpeak", true));
        // World channel is the only speaking channel that defaults to off; the reset below follows
        // the same rule.
        MenuToggle worldSpeak = CreateMenuToggle("世界频道", "World channel", "WorldSpeak", speakSetting, null, GamePrefs.GetToggleValue("WorldSpeak", false));
        MenuToggle privateSpeak = CreateMenuToggle("私聊频道", "Private channel", "PrivateSpeak", speakSetting, null, GamePrefs.GetToggleValue("PrivateSpeak", true));
        // Unlike the other channel entries, the record toggle also writes GamePrefs.IsRecordTip in
        // onclick.
        MenuToggle rerd = CreateMenuToggle("记录频道", "Record channel", "RecordSpeak", speakSetting, null, GamePrefs.IsRecordTip.IsOn);
        rerd.onclick = delegate
        {
            GamePrefs.IsRecordTip.IsOn = rerd.isOn;
        };
        Menu speakVoice = CreateMenu("语音消息自动朗读设置", "Voice Message auto speak setting", messageSetting);
        speakVoice.helpId = 30121;
        //语音项
        MenuToggle isMapSpeak = CreateMenuToggle("附近频道", "Map channel", "IsMapSpeak", speakVoice, null, GamePrefs.GetToggleValue("IsMapSpeak", true));
        MenuToggle isTeamSpeak = CreateMenuToggle("队伍频道", "Team channel", "IsTeamSpeak", speakVoice, null, GamePrefs.GetToggleValue("IsTeamSpeak", true));
        MenuToggle isGangSpeak = CreateMenuToggle("帮派频道", "Gang channel", "IsGangSpeak", speakVoice, null, GamePrefs.GetToggleValue("IsGangSpeak", true));
        MenuToggle isWorldSpeak = CreateMenuToggle("世界频道", "World channel", "IsWorldSpeak", speakVoice, null, GamePrefs.GetToggleValue("IsWorldSpeak", false));
        MenuToggle isPrivateSpeak = CreateMenuToggle("私聊频道", "Private channel", "IsPrivateSpeak", speakVoice, null, GamePrefs.GetToggleValue("IsPrivateSpeak", true));
        //快捷发送
        Menu quickSendSetting = CreateMenu("快捷发送消息设置", "Quick send message setting", messageSetting);
        // The number of quick-send slots is the length of the array GamePrefs returns. Each slot
        // is one nameless menu, and index copies i for its closures.
        string[] quickSendMsg = GamePrefs.GetQuickSend();
        for (byte i = 0; i < quickSendMsg.Length; i++)
        {
            byte index = i;
            Menu inputView = CreateMenu(null, null, quickSendSetting);
            inputView.onfocus = delegate
            {
                // The message is read again on each focus, so an edit made through the input box
                // is spoken at once. An empty slot is announced as not configured, with slots
                // numbered from 1.
                string msg = GamePrefs.GetQuickSend()[index];
                if (string.Empty == msg)
                    GlobalBehaviour.GetInstance.PlayTts((index + 1).ToString() + "未设置", (index + 1).ToString() + " not configured");
                else
                    GlobalBehaviour.GetInstance.PlayTts((index + 1).ToString() + msg, (index + 1).ToString() + " " + msg);
            };
            inputView.onclick = delegate
            {
                // ShowInput receives four strings: a Chinese prompt, an empty entry, the English
                // prompt and another empty entry. The password prompt later uses the same layout,
                // with a cancel label in those places.
                string[] tip = new string[] { "请输入快捷发送消息，默认发送到队伍频道，开头加@符号发送到帮派频道，$p符号携带当前位置信息", string.Empty,
                "Please enter a quick send message, which will be sent to the team channel by default, and the @ symbol at the beginning will be sent to the gang channel. The $p symbol carries current location information.", string.Empty
                };
                GlobalBehaviour.GetInstance.ShowInput(tip, delegate (string text)
                {
                    // The entered text is stored as-is in the slot at index, and "Configured" is
                    // spoken.
                    GamePrefs.SetQuikSend(index, text);
                    GlobalBehaviour.GetInstance.PlayTts("已设置", "Configured");
                }, 384);
            };
        }
        //屏蔽非好友私聊
        MenuToggle maskPrivate = CreateMenuToggle("屏蔽非好友私聊消息", "Mask private chat messages from non friends", "MaskPrivate", messageSetting, null, GamePrefs.GetToggleValue("MaskPrivate", false));
        MenuToggle maskTeam = CreateMenuToggle("屏蔽非好友添加好友与组队请求提示", "Mask tips of friend and team applying from non friends", "MaskTeam", messageSetting, null, GamePrefs.GetToggleValue("MaskTeam", false));
        MenuToggle teamDeadTips = CreateMenuToggle("队员阵亡提示", "Show tips when team members die", "IsTeamDeadTips", messageSetting, null, GamePrefs.IsTeamDeadTips.IsOn);
        teamDeadTips.onclick = delegate
        {
            GamePrefs.IsTeamDeadTips.IsOn = teamDeadTips.isOn;
        };
        MenuToggle maskBroadcast = CreateMenuToggle("落日谷中屏蔽不重要的广播", "Mask unimportant broadcasts in Sunset Valley", "MaskBroadcast", messageSetting, null, GamePrefs.GetToggleValue("MaskBroadcast", false));
        MenuToggle isMsgShowSendTime = CreateMenuToggle("消息记录显示发送时间", "Message record shows the sending time", "IsMsgShowSendTime", messageSetting, null, GamePrefs.GetToggleValue("IsMsgShowSendTime", false));
        MenuToggle isPublicChatSave = CreateMenuToggle("公聊频道消息离线后保留2小时", "Retain public chat channel messages for 2 hours after the character goes offline", "IsPublicChatSave", messageSetting, null, GamePrefs.GetToggleValue("IsPublicChatSave", false));
        MenuToggle textReplace = CreateMenuToggle("启用文本替换", "Enable text replacement", "IsTextReplacement", messageSetting, null, GamePrefs.IsTextReplacement.IsOn);//文本替换
        textReplace.helpId = 30242;
        textReplace.onclick = delegate
        {
            GamePrefs.IsTextReplacement.IsOn = textReplace.isOn;
        };
        MenuInputField recordsInput = CreateMenuInputField("每个聊天频道消息记录保存条数(10-250)", "Number of message records saved for each chat channel (10-250)", messageSetting, 3, InputField.ContentType.IntegerNumber, GamePrefs.MsgRecordCount.Value.ToString());//每个聊天频道消息记录保存数量
        recordsInput.onEndEdit = delegate (string text)
        {
            // Clamps the typed count to 10..250 before saving, and rewrites the field when it was
            // out of range. A failed parse leaves 0, so empty or non-numeric input becomes 10. For
            // example, "5" becomes 10, "999" becomes 250 and "60" stays 60. After clamping, the
            // value fits a byte.
            short recordCount;
            short.TryParse(text, out recordCount);
            if (recordCount < 10)
            {
                recordCount = 10;
                recordsInput.text = recordCount.ToString();
            }
            if (recordCount > 250)
            {
                recordCount = 250;
                recordsInput.text = recordCount.ToString();
            }
            GamePrefs.MsgRecordCount.Value = (byte)recordCount;
        };
        // Parallel name lists of 35 entries each. GamePrefs.TranslateTl stores the position, so
        // both lists must keep the same order and length.
        string[] languageNames = new string[] { "默认(中文/英文)", "阿拉伯语", "波兰语", "丹麦语", "德语", "俄语",
            "法语", "菲律宾语", "芬兰语", "韩语", "荷兰语", "老挝语", "马来语", "缅甸语", "葡萄牙语", "日语",
            "瑞典语", "泰语", "土耳其语", "乌克兰语", "西班牙语", "希腊语", "意大利语", "越南语", "希伯来语", "尼泊尔语", "捷克语", "斯洛伐克语", "塞尔维亚语", "拉丁语", "印地语",
            "印尼语", "孟加拉语", "乌尔都语", "波斯语" 
        };//翻译目标语言
        string[] enLanguageNames = new string[] { "Default (Chinese / English)", "Arabic", "Polski", "Dansk", "Deutsch", "Russian",
            "French", "Filipino", "Finnish", "Korean", "Dutch", "Lao", "Malay", "Burmese", "Portuguese", "Japanese",
            "Swedish", "Thai", "Turkish", "Ukrainian", "Spanish", "Greek", "Italian", "Vietnamese", "Hebrew", "Nepali",
            "Czech", "Slovak", "Serbian", "Latin", "Hindi",
            "Indonesian", "Bengali", "Urdu", "Persian" 
        };//翻译目标语言
        UIBase.Menu translateTl = CreateMenu(null, null, messageSetting);
        translateTl.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("消息翻译目标语言设置，当前为" + languageNames[GamePrefs.TranslateTl], "Message translation target language setting, currently " + enLanguageNames[GamePrefs.TranslateTl]);
        };
        for (int i = 0; i < languageNames.Length; i++)
        {
            int idx = i;
            // idx copies i so every entry stores its own index.
            CreateMenu(languageNames[i], enLanguageNames[i], translateTl).onclick = delegate
            {
                GamePrefs.TranslateTl = idx;
                JumpMenu(translateTl);
            };
        }
        // This last child has no handler; it only carries the spoken notice.
        CreateMenu("如果没有您需要的语言，请联系我们", "If there is no language you need, please contact us", translateTl);
        CreateMenuButton("重置所有消息设置为默认设置", "Reset all message settings to default", messageSetting, delegate//恢复所有设置为默认
        {
            MakeSelect ms = CreateMakeSelect("你确定要重置所有消息设置为默认设置吗？", "Are you sure you want to reset all message settings to default?", 1);
            ms.AddOption("确定重置", "Reset", () =>
            {
                mapTip.isOn = true;
                teamTip.isOn = true;
                gangTip.isOn = true;
                worldTip.isOn = true;
                privateTip.isOn = true;
                mapSpeak.isOn = true;
                teamSpeak.isOn = true;
                gangSpeak.isOn = true;
                worldSpeak.isOn = false;
                privateSpeak.isOn = true; //播报消息开关，除了世界频道，别的全开
                rerd.isOn = true;
                GamePrefs.IsRecordTip.IsOn = true;
                isMapSpeak.isOn = true;//播报语音开关，除了世界频道，别的全开
                isTeamSpeak.isOn = true;
                isGangSpeak.isOn = true;
                isWorldSpeak.isOn = false;
                isPrivateSpeak.isOn = true;
                maskPrivate.isOn = false;//屏蔽非好友私聊消息
                maskTeam.isOn = false;
                teamDeadTips.isOn = false;
                GamePrefs.IsTeamDeadTips.IsOn = false;
                maskBroadcast.isOn = false;
                isMsgShowSendTime.isOn = false;
                isPublicChatSave.isOn = false;
                textReplace.isOn = true;//文本过滤替换开启
                GamePrefs.IsTextReplacement.IsOn = true;
                // The record count is written to both the preference and the field text, so both
                // read 10.
                GamePrefs.MsgRecordCount.Value = 10;
                recordsInput.text = "10";
                GlobalBehaviour.GetInstance.PlayTts("已重置所有消息设置为默认设置", "All message settings have been reset to default");
            });
            ms.AddOption("取消", "Cancel", null);
        });
    }
    //声音设置
    void AudioSettingInit()
    {
        // Sound settings is a single entry that opens AudioSettingLayer instead of a submenu.
        UIBase.Menu audioSetting = CreateMenu("声音设置", "Sound setting");
        audioSetting.helpId = 30122;
        audioSetting.onclick = delegate//设置界面开启音效设置 
        {
            GlobalBehaviour.GetInstance.LoadUI<AudioSettingLayer>();
        };
    }
    //安全中心
    void SafeSettingInit()
    {
        //取消操作保护
        UIBase.Menu cancelSafeEnter = CreateMenu("安全中心", "Security center", null);
        cancelSafeEnter.helpId = 30143;
        UIBase.Menu cancelSafe = CreateMenu(null, null, cancelSafeEnter);
        cancelSafe.helpId = 30144;
        // The label follows the current state. When HasCancelSafeMode is true the click will
        // enable protection; otherwise it will remove it.
        cancelSafe.onfocus = delegate
        {
            if (GlobalData.GetInstance.HasCancelSafeMode)
            {
                GlobalBehaviour.GetInstance.PlayTts("启用风险操作保护", "Enable risk operation protection");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("解除风险操作保护", "Remove risk operation protection");
            }
        };
        cancelSafe.onclick = delegate//取消操作保护
        {
            // Both actions need a password. With none set, the user is told to set one first and
            // nothing is sent.
            uint st = GlobalData.GetInstance.safeTime;
            if (!GlobalData.GetInstance.HasSetSafePass || (st > 0 && st <= CGameTime.Instance.GetTimestamp()))//没有设置过安全密码
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你没有设置安全密码，请先在安全中心设置安全密码", "If you have not set the security password, please first set the security password in the security center.");
                return;
            }
            // Enabling protection needs no password, so the command goes out with no safepass set.
            if (GlobalData.GetInstance.HasCancelSafeMode)//启用风险操作保护
            {
                NetClient.ClientSendCommand(new MailAuctionClientCmd.stOpenSafePassClientCmd());
            }
            else//解除
            {
                // Removing protection first asks for confirmation, then opens a password prompt.
                UIBase.CreateMakeSure("解除风险操作保护后可以进行交易、出售、分解等风险操作，你确定要继续吗", "After the operation of the risk is lifted, it can be traded, sold, decomposed, and other risk operations. Are you sure to continue", delegate
                {
                    // A remembered password is pre-filled only if the stored save time plus
                    // 2592000 is still later than the current timestamp; otherwise the prompt
                    // starts empty. Each key combines a prefix, userID and channel, so every
                    // account on every channel has its own entries.
                    string lastSpwd = string.Empty;
                    if (CGameTime.Instance.GetTimestamp() < PlayerPrefs.GetInt("SpwdTime" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), 0) + 2592000)
                    {
                        lastSpwd = GamePrefs.StringEncryption.DecryptDES(PlayerPrefs.GetString("Spwd" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), string.Empty), GamePrefs.PrefsKey);
                    }
                    System.Action<string> callback = delegate (string text)
                    {
                        // Empty input is refused before sending. Otherwise the password goes to
                        // the server. When remembering is on, the save time and the password
                        // passed through StringEncryption.EncryptDES with GamePrefs.PrefsKey are
                        // also stored.
                        if (text.Length < 1)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("输入的安全密码为空", "Security password entered is empty");
                            return;
                        }
                        NetClient.ClientSendCommand(new MailAuctionClientCmd.stOpenSafePassClientCmd() { safepass = text });
                        if (PlayerPrefs.GetInt("SpwdSave" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), 0) == 1)
                        {
                            PlayerPrefs.SetInt("SpwdTime" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), (int)CGameTime.Instance.GetTimestamp());
                            PlayerPrefs.SetString("Spwd" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), GamePrefs.StringEncryption.EncryptDES(text, GamePrefs.PrefsKey));
                        }
                    };
                    string[] tip = new string[] { "请输入安全密码", "取消解除", "Please input security password", "Cancel operation" };
                    GlobalBehaviour.GetInstance.ShowInput(tip, callback, 17, lastSpwd, InputField.ContentType.Password);
                });
            }
        };
        // The toggle is created with no key and an initial false. Its state is then set from the
        // account's "SpwdSave" PlayerPrefs flag.
        MenuToggle savePwd = CreateMenuToggle("记住安全密码", "Remember security password", null, cancelSafeEnter, null, false);//记住安全密码
        savePwd.isOn = PlayerPrefs.GetInt("SpwdSave" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), 0) == 1;
        savePwd.onclick = delegate
        {
            // Switching off also clears the stored password. Switching on only sets the flag; the
            // password is stored the next time protection is removed.
            PlayerPrefs.SetInt("SpwdSave" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), savePwd.isOn ? 1 : 0);
            if (savePwd.isOn)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("此账号解除风险操作保护后将会记住安全密码，3日内未进行解除风险操作保护则需要重新输入安全密码", "After \"remove risk operation protection\" at this account, the security password will be remembered. If \"remove risk operation protection\" is not handled within 3 days, the security password needs to be re-entered");
            }
            else
            {
                PlayerPrefs.SetString("Spwd" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), string.Empty);
                GlobalBehaviour.GetInstance.PlayTts("已清除此账号记住的安全密码", "The security password remembered for this account has been cleared");
            }
        };
        //新加与修改安全密码
        UIBase.Menu setSafePass = CreateMenu(null, null, cancelSafeEnter);
        setSafePass.onfocus = delegate
        {
            uint st = GlobalData.GetInstance.safeTime;
            if (!GlobalData.GetInstance.HasSetSafePass || (st > 0 && st <= CGameTime.Instance.GetTimestamp()))
            {
                GlobalBehaviour.GetInstance.PlayTts("设置安全密码", "Set security password");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("修改安全密码", "Modify security password");
            }
        };
        setSafePass.helpId = 30145;
        // Three password fields. The old-password field is hidden when no password is set; see
        // onclick below.
        MenuInputField oldPass = CreateMenuInputField("原密码", "Old security password", setSafePass, 16, InputField.ContentType.Password);//原密码
        MenuInputField newPass = CreateMenuInputField("新密码", "New security password", setSafePass, 16, InputField.ContentType.Password);//新密码
        MenuInputField repeatnewPass = CreateMenuInputField("重复新密码", "Repeat new security password", setSafePass, 16, InputField.ContentType.Password);
        CreateMenuButton("确认修改", "Sure to modify", setSafePass, delegate//确认修改
        {
            // The new password needs at least 4 characters and must match the repeat. The old
            // password is sent as typed, and the server checks it.
            if (newPass.text.Length < 4)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("至少需要输入4位密码", "At least 4 digits of password must be entered");
                return;
            }
            if (!newPass.text.Equals(repeatnewPass.text))
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("两次输入密码不一致", "The two input password is inconsistent");
                return;
            }
            NetClient.ClientSendCommand(new MailAuctionClientCmd.stSetSafePassClientCmd() { oldpass = oldPass.text, newpass = newPass.text });//向服务端发设置安全密码命令
            // The fields are cleared after sending, so the typed passwords are not left in the
            // inputs for the next visit.
            newPass.text = "";
            oldPass.text = "";
            repeatnewPass.text = "";
            JumpMenu(setSafePass);
        });
        setSafePass.onclick = delegate
        {
            uint st = GlobalData.GetInstance.safeTime;
            // While a reset is pending, setting or changing the password is refused with table
            // text 79.
            if (st > CGameTime.Instance.GetTimestamp())
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(79));
                return;
            }
            // With no password set, the old-password field is hidden and focus goes straight to
            // the new one.
            oldPass.isHide = !GlobalData.GetInstance.HasSetSafePass
                || (st > 0 && st <= CGameTime.Instance.GetTimestamp());
            if (oldPass.isHide)
            {
                JumpMenu(newPass);
            }
            else
            {
                JumpMenu(oldPass);
            }
        };
        //重置安全密码
        UIBase.Menu resetPass = CreateMenuButton(null, null, cancelSafeEnter, null);
        resetPass.helpId = 30146;
        resetPass.onfocus = delegate
        {
            if (GlobalData.GetInstance.safeTime > CGameTime.Instance.GetTimestamp())
            {
                GlobalBehaviour.GetInstance.PlayTts("取消安全密码重置", "Cancel security password reset");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("重置安全密码", "Reset security password");
            }
        };
        resetPass.onclick = delegate
        {
            // Three cases. A pending reset can be cancelled, which sends flag 2. With no password
            // there is nothing to reset. Otherwise the user chooses between the waiting reset
            // (flag 1) and an immediate one after code verification.
            if (GlobalData.GetInstance.safeTime > CGameTime.Instance.GetTimestamp())
            {
                // The remaining time is safeTime minus now, formatted by GetTimeRemain for the
                // confirmation text.
                string timeRemain = CGameTime.Instance.GetTimeRemain((GlobalData.GetInstance.safeTime - CGameTime.Instance.GetTimestamp()));
                CreateMakeSure("你正在申请安全密码重置，将在" + timeRemain + "后完成重置，你确定要取消重置吗"
                    , "You are applying for security password reset and will be reset after " + timeRemain + ". Are you sure you want to cancel the reset", delegate
                    {
                        NetClient.ClientSendCommand(new MailAuctionClientCmd.stResetSafePassClientCmd() { flag = 2 }); //发送取消重置安全密码命令
                        return;
                });
            }
            else if (!GlobalData.GetInstance.HasSetSafePass
                || (GlobalData.GetInstance.safeTime > 0 && GlobalData.GetInstance.safeTime <= CGameTime.Instance.GetTimestamp()))
            {
                GlobalBehaviour.GetInstance.PlayTts("你没有设置安全密码，无需重置", "You don't have a security password. You don't need to reset it.");
            }
            else
            {
                MakeSelect ms = CreateMakeSelect("请选择重置方式", "Select a way to reset", 1);
                ms.AddOption("等待48小时重置", "Wait for 48 hours", () =>
                {
                    CreateMakeSure("重置安全密码需要等待48小时，等待期结束后你的安全密码将清空，你确定要重置吗", "It takes 48 hours to reset the security password. Your security password will be empty after the waiting period. Are you sure to reset it", () =>
                    {
                        NetClient.ClientSendCommand(new MailAuctionClientCmd.stResetSafePassClientCmd() { flag = 1 });
                    });
                });
                ms.AddOption("短信或邮件验证码立即重置", "Reset immediately by SMS or email", () =>
                {
                    // The code flow runs in a separate UIBase built on the fly. Its button
                    // closures still start coroutines on this layer, so this layer's isReq and
                    // last-send fields are the ones used.
                    UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
                    ui.CreateMenuButton("获取短信验证码", "Get verification code by mms", null, delegate
                  {
                      // A new code may be requested only 300 seconds after the last successful
                      // send. Example: sent at Time.time 100 and clicked at 250 gives lastDt = 100
                      // + 300 - 250 = 150, so "150 seconds" is spoken and nothing is sent. Both
                      // buttons share the one timestamp.
                      if (this.lastGetValidCodeSucessTime != 0)
                      {
                          int lastDt = (int)(this.lastGetValidCodeSucessTime + 300 - Time.time);
                          if (lastDt >= 0)
                          {
                              GlobalBehaviour.GetInstance.PlayMsgTts("还需要等待" + lastDt + "秒才可以再次发送验证码",
                                  "It will take another" + lastDt + "second to send the verification code again.");
                              return;
                          }
                      }
                      this.StartCoroutine(GetValidateCodeDreamlandTransRole(true));
                  });
                    // Same cooldown as the SMS button, but the email channel is requested.
                    ui.CreateMenuButton("获取邮件验证码", "Get verification code by email", null, delegate
                    {
                        if (this.lastGetValidCodeSucessTime != 0)
                        {
                            int lastDt = (int)(this.lastGetValidCodeSucessTime + 300 - Time.time);
                            if (lastDt >= 0)
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("还需要等待" + lastDt + "秒才可以再次发送验证码",
                                    "It will take another" + lastDt + "second to send the verification code again.");
                                return;
                            }
                        }
                        this.StartCoroutine(GetValidateCodeDreamlandTransRole(false));
                    });
                    var vadinput = ui.CreateMenuInputField("验证码", "Verification code", null, 6, UnityEngine.UI.InputField.ContentType.IntegerNumber);
                    ui.CreateMenu("确定重置", "Sure to reset").onclick = delegate
                    {
                        // The code is checked through the web service only when GlobalBehaviour.ip
                        // equals the literal compared here and the login is not WeChat; that check
                        // then sends flag 3 on success. Otherwise flag 3 is sent at once without a
                        // code, and the temporary UI is closed.
                        if (GlobalBehaviour.ip == "203.0.113.10" && (!GlobalBehaviour.GetInstance.isWeChat))
                        {
                            // An empty code is refused before any request is made.
                            if (string.IsNullOrEmpty(vadinput.text))
                            {
                                GlobalBehaviour.GetInstance.PlayTts("验证码不能为空", "Verification code cannot be empty ");
                                return;
                            }
                            this.StartCoroutine(CheckValidateCodeEmailDreamlandTransRole(vadinput.text, ui));
                        }
                        else
                        {
                            NetClient.ClientSendCommand(new MailAuctionClientCmd.stResetSafePassClientCmd() { flag = 3 });
                            ui.DestroySelf();
                        }
                    };
                    ui.FocusCurMenu();
                });
            }
        };
        // The submenu starts empty, and each click fetches fresh bind info and rebuilds it. isReq
        // is set here because GetBindInfo does not set it itself.
        bindMenu = CreateMenu("账号绑定与银行密码", "Account bind info and bank password", cancelSafeEnter);
        bindMenu.onclick = () =>
        {
            if (!isReq)
            {
                isReq = true;
                StartCoroutine(GetBindInfo(bindMenu));
            }
        };
        // The real name entry is added only when the UI is not in English and the system language
        // is Simplified Chinese.
        if (!GlobalBehaviour.GetInstance.UseEnglish
            && Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            CreateMenu("实名认证", "Real name authentication", cancelSafeEnter).onclick = delegate
            {
                if (GlobalData.GetInstance.SetCancelSafe()) { return; }
                GlobalBehaviour.GetInstance.LoadUI<RealnameLayer>().SetInfo(GlobalBehaviour.GetInstance.realnameType);
            };
        }
    }
    #region 账号绑定与首创账号绑定,及密码重置
    /// <summary>
    /// Clears the old children first, then posts userid and pwd to the bind-info endpoint. On
    /// success it builds phone, email, WeChat and bank-password entries, whose clicks call
    /// OnVerification with types 1 to 4, and jumps to the first. Network or service errors are
    /// spoken and leave the submenu empty. isReq is cleared at the end.
    /// </summary>
    IEnumerator GetBindInfo(Menu bindMenu)
    {
        DelAllMenu(bindMenu);
        WWWForm www_form = new WWWForm();
        www_form.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "api/UserInfo/GameGetBindInfo", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            // The reply body is parsed into JsBindInfoRet; the closures below keep this one parsed
            // result.
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                var menu = CreateMenu(null, null, bindMenu);
                // Phone label: with no phone bound it offers binding. With a phone but no email it
                // offers only changing. With both bound it offers change or release, matching
                // OnCheckSucess, which shows release only when both are bound.
                menu.onfocus = delegate
                {
                    if (string.IsNullOrEmpty(jsRet.phone))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(
                            "绑定手机号：无，点击绑定"
                            , "Bound phone number: None, click to bind"
                            );
                        return;
                    }
                    if (string.IsNullOrEmpty(jsRet.mail))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(
                            "绑定手机号：" + jsRet.phone + "，点击更换绑定"
                            , "Bound phone number: " + jsRet.phone + ", click to change binding"
                            );
                        return;
                    }
                    GlobalBehaviour.GetInstance.PlayTts(
                        "绑定手机号：" + jsRet.phone + "，点击更换或解除绑定"
                        , "Bound phone number: " + jsRet.phone + ", click to change or release binding"
                        );
                };
                menu.onclick = delegate
                {
                    OnVerification(1, jsRet);
                };

                var menu2 = CreateMenu(null, null, bindMenu);
                // Mirror of the phone label, with the roles of phone and email swapped.
                menu2.onfocus = delegate
                {
                    if (string.IsNullOrEmpty(jsRet.mail))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(
                            "绑定邮箱：无，点击绑定"
                            , "Bound email: None, click to bind"
                            );
                        return;
                    }
                    if (string.IsNullOrEmpty(jsRet.phone))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(
                            "绑定邮箱：" + jsRet.mail + "，点击更换绑定"
                            , "Bound email: " + jsRet.mail + ", click to change binding"
                            );
                        return;
                    }
                    GlobalBehaviour.GetInstance.PlayTts(
                        "绑定邮箱：" + jsRet.mail + "，点击更换或解除绑定"
                        , "Bound email: " + jsRet.mail + ", click to change or release binding"
                        );
                };
                menu2.onclick = delegate
                {
                    OnVerification(2, jsRet);
                };

                var menu3 = CreateMenu(null, null, bindMenu);
                menu3.onfocus = delegate
                {
                    if(!jsRet.wechat)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(
                            "绑定微信：未绑定"
                            , "Bound wechat: None"
                            );
                        return;
                    }
                    GlobalBehaviour.GetInstance.PlayTts(
                        "绑定微信：已绑定，点击解除绑定"
                        , "Bound wechat: yes, click to remove binding"
                        );
                };
                menu3.onclick = delegate
                {
                    // With no WeChat bound, the click does nothing; only removal is offered here.
                    if (jsRet.wechat)
                    {
                        OnVerification(3, jsRet);
                    }
                };

                var menu4 = CreateMenu("重置首创平台银行密码，首创平台银行密码可用于首创余额充值", "Reset bank password of CyriVio platform (Bank password of CyriVio platform is used to CyriVio balance payment)"
                    , bindMenu);
                menu4.onclick = delegate
                {
                    OnVerification(4, jsRet);
                };

                // Focus moves to the phone entry once all four entries exist.
                JumpMenu(menu);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Get bind info failed");
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Offers only the channels that are bound; if none are, the select gets no options. type is
    /// passed unchanged to every later request and to OnCheckSucess.
    /// </summary>
    void OnVerification(byte type, JsBindInfoRet bindInfo)
    {
        MakeSelect ms = CreateMakeSelect("请选择验证方式", "Select a way to verify", 1);

        if (!string.IsNullOrEmpty(bindInfo.phone))
        {
            ms.AddOption("绑定手机验证", "Bound phone number", () =>
             {
                 // Each channel opens a temporary UIBase with a send button, a code input and
                 // Next. The code is read from the input when Next is clicked.
                 UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
                 ui.CreateMenuButton("发送验证码", "Send verification code", null, delegate
                 {
                     this.StartCoroutine(OnSendVerificationCode(true, type));
                 });
                 var inputVerCode = ui.CreateMenuInputField("验证码", "Verification code", null, 6, UnityEngine.UI.InputField.ContentType.IntegerNumber);//验证码
                 ui.CreateMenuButton("下一步", "Next step", null, delegate
                 {
                     this.StartCoroutine(OnCheckVerificationCode(true, inputVerCode.text, type, ui, bindInfo));
                 });
             });
        }
        if (!string.IsNullOrEmpty(bindInfo.mail))
        {
            ms.AddOption("绑定邮箱验证", "Bound email", () =>
            {
                UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
                ui.CreateMenuButton("发送验证码", "Send verification code", null, delegate
                {
                    this.StartCoroutine(OnSendVerificationCode(false, type));
                });
                var inputVerCode = ui.CreateMenuInputField("验证码", "Verification code", null, 6, UnityEngine.UI.InputField.ContentType.IntegerNumber);//验证码
                ui.CreateMenuButton("下一步", "Next step", null, delegate
                {
                    this.StartCoroutine(OnCheckVerificationCode(false, inputVerCode.text, type, ui, bindInfo));
                });
            });
        }
        if(bindInfo.wechat)
        {
            ms.AddOption("微信验证", "Bound wechat", () =>
            {
                // WeChat verification is allowed only when the current login is through WeChat.
                // OnCheckWeixinToken sends the stored pwd as the token.
                if(!GlobalBehaviour.GetInstance.isWeChat)
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("你没有使用微信登录", "You are not use wechat to login");
                    return;
                }
                UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
                ui.CreateMenuButton("下一步", "Next step", null, delegate
                {
                    this.StartCoroutine(OnCheckWeixinToken(type, ui, bindInfo));
                });
            });
        }
    }
    /// <summary>
    /// Asks the server to send a code to the bound phone or email. isSms carries the channel as the
    /// bool's text, and type names the change that follows. Only success or the error is spoken;
    /// the cooldown fields are not touched here.
    /// </summary>
    IEnumerator OnSendVerificationCode(bool isPhone, byte type)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("isSms", isPhone.ToString());
        www_form.AddField("type", type);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "api/ValidateCode/GameSendVerCodeOld", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                GlobalBehaviour.GetInstance.PlayTts("验证码发送成功", "Send success");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Send failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Checks the typed code. On success it closes the code UI and moves to OnCheckSucess with the
    /// same channel and type. On failure it speaks the server's error and keeps the UI open for
    /// another try.
    /// </summary>
    IEnumerator OnCheckVerificationCode(bool isPhone, string strVerCode, byte type, UIBase ui, JsBindInfoRet bindInfo)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("type", type);
        www_form.AddField("verCode", strVerCode);
        www_form.AddField("isSms", isPhone.ToString());
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "api/ValidateCode/GameCheckVerCode", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                ui.DestroySelf();
                OnCheckSucess(isPhone, type, bindInfo);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Check failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Same as the code check, but sends the login pwd as weixinToken. Success continues with isSms
    /// false.
    /// </summary>
    IEnumerator OnCheckWeixinToken(byte type, UIBase ui, JsBindInfoRet bindInfo)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userId", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("weixinToken", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("type", type);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "api/ValidateCode/GameCheckWeixinToken", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                ui.DestroySelf();
                OnCheckSucess(false, type, bindInfo);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Check failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Second step after verification, chosen by type. Types 1 (phone) and 2 (email) get a
    /// new-value input, a send-code button and submit, plus release when both are bound. Type 3
    /// (WeChat) only submits. Type 4 (bank password) takes two entries that must match and submits
    /// their Aip.GetPwdMd5 result as the code. Any other type opens nothing.
    /// </summary>
    void OnCheckSucess(bool isSms, byte type, JsBindInfoRet bindInfo)
    {
        if (type == 1)
        {
            UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
            // Release is offered only while both phone and email are bound, so one channel always
            // remains. It submits an empty code.
            if (!string.IsNullOrEmpty(bindInfo.phone) && !string.IsNullOrEmpty(bindInfo.mail))
            {
                ui.CreateMenuButton("提交解除绑定", "Submit to release binding", null, delegate
                {
                    this.StartCoroutine(OnSubmit(isSms, type, string.Empty, ui));
                });
            }
            var inputMenu = ui.CreateMenuInputField("新的手机号", "New phone number", null, 15, UnityEngine.UI.InputField.ContentType.EmailAddress);//新手机
            ui.CreateMenuButton("发送验证码", "Send verification code", null, delegate
            {
                this.StartCoroutine(OnSendVerificationCodeNew(type, inputMenu.text));
            });
            var codeMenu = ui.CreateMenuInputField("验证码", "Verification code", null, 6, UnityEngine.UI.InputField.ContentType.IntegerNumber);//验证码
            ui.CreateMenuButton("提交绑定", "Submit to binding", null, delegate
            {
                this.StartCoroutine(OnSubmit(isSms, type, codeMenu.text, ui));
            });
        }
        else if (type == 2)
        {
            UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
            if (!string.IsNullOrEmpty(bindInfo.phone) && !string.IsNullOrEmpty(bindInfo.mail))
            {
                ui.CreateMenuButton("提交解除绑定", "Submit to release binding", null, delegate
                {
                    this.StartCoroutine(OnSubmit(isSms, type, string.Empty, ui));
                });
            }
            var inputMenu = ui.CreateMenuInputField("新的邮箱", "New email", null, 40, UnityEngine.UI.InputField.ContentType.EmailAddress);//新的邮箱
            ui.CreateMenuButton("发送验证码", "Send verification code", null, delegate
            {
                this.StartCoroutine(OnSendVerificationCodeNew(type, inputMenu.text));
            });
            var codeMenu = ui.CreateMenuInputField("验证码", "Verification code", null, 6, UnityEngine.UI.InputField.ContentType.IntegerNumber);//验证码
            ui.CreateMenuButton("提交绑定", "Submit to binding", null, delegate
            {
                this.StartCoroutine(OnSubmit(isSms, type, codeMenu.text, ui));
            });
        }
        else if (type == 3)//微信
        {
            UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
            ui.CreateMenuButton("提交", "Submit", null, delegate
            {
                this.StartCoroutine(OnSubmit(isSms, type, "", ui));
            });
        }
        else if (type == 4)
        {
            UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
            var inputMenu = ui.CreateMenuInputField("新的银行密码", "New bank password", null, 30, UnityEngine.UI.InputField.ContentType.Password);//新密码
            var inputMenu1 = ui.CreateMenuInputField("重复新的银行密码", "Repeat new bank password", null, 30, UnityEngine.UI.InputField.ContentType.Password);//新密码
            ui.CreateMenuButton("确定重置", "Submit to reset", null, delegate
            {
                if (inputMenu.text != inputMenu1.text)
                {
                    GlobalBehaviour.GetInstance.PlayTts("两次输入密码不一致", "Entered passwords differ");
                    return;
                }
                this.StartCoroutine(OnSubmit(isSms, type, Aip.GetPwdMd5(inputMenu.text), ui));
            });
        }
    }
    /// <summary>
    /// Sends a code to the new phone or email given in strNew, for the chosen type. The result is
    /// spoken as with the other send.
    /// </summary>
    IEnumerator OnSendVerificationCodeNew(byte type, string newPhoneOrEmail)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userId", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("type", type);
        www_form.AddField("strNew", newPhoneOrEmail);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "api/ValidateCode/GameSendVerCodeNew", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                GlobalBehaviour.GetInstance.PlayTts("验证码发送成功", "Send success");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Send failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Final submit of a bind change or bank password. On success it closes the temporary UI if
    /// there is one, speaks success and jumps back to bindMenu. The bind info shown is only
    /// refreshed when bindMenu is clicked again.
    /// </summary>
    IEnumerator OnSubmit(bool isSms, byte type, string code, UIBase ui)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("type", type);
        www_form.AddField("code", code);
        www_form.AddField("isSms", isSms.ToString());
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "api/UserInfo/GameBindSubmit", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                if (ui != null)
                {
                    ui.DestroySelf();
                }
                GlobalBehaviour.GetInstance.PlayMsgTts("操作成功", "Handle success");
                JumpMenu(bindMenu, false);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Handle failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Sends a code for the immediate password reset, always with type 4.
    /// </summary>
    IEnumerator GetValidateCodeDreamlandTransRole(bool bSms)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("isSms", bSms.ToString());
        www_form.AddField("type", 4);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "users/game/bind/sendcode-old", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                // Recorded only on success, so a failed send does not start the 300-second wait
                // and leaves the channel used by the later check unchanged.
                lastGetValidCodeSucessTime = Time.time;
                lastGetValidCodeIsSms = bSms;
                GlobalBehaviour.GetInstance.PlayTts("验证码发送成功", "Send success");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Send failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Checks the reset code, sending the channel of the last successful send as isSms. On success
    /// it sends stResetSafePassClientCmd with flag 3 and closes the code UI.
    /// </summary>
    IEnumerator CheckValidateCodeEmailDreamlandTransRole(string strValidatecode, UIBase ui)
    {
        if (isReq) yield break;
        isReq = true;
        WWWForm www_form = new WWWForm();
        www_form.AddField("userid", GlobalBehaviour.GetInstance.userID.ToString());
        www_form.AddField("pwd", GlobalBehaviour.GetInstance.pwd);
        www_form.AddField("type", 4);
        www_form.AddField("verCode", strValidatecode);
        www_form.AddField("isSms", lastGetValidCodeIsSms.ToString());
        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);
        WWW www = new WWW(GlobalBehaviour.official_website + "users/game/bind/checkcode-old", www_form.data, headers);
        yield return www;
        if (www.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("网络连接失败", "Network connection failure");
        }
        else
        {
            var jsRet = JsonUtility.FromJson<JsBindInfoRet>(www.text);
            if (jsRet.issucceed)
            {
                NetClient.ClientSendCommand(new MailAuctionClientCmd.stResetSafePassClientCmd() { flag = 3 });
                ui.DestroySelf();
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(jsRet.error, "Check failed " + jsRet.error);
            }
        }
        isReq = false;
    }
    /// <summary>
    /// Shape of every web JSON reply here. JsonUtility maps public fields by name, so the names
    /// must match the reply keys. Missing keys leave false or null, which callers read as failure
    /// or as nothing bound.
    /// </summary>
    [Serializable]
    class JsBindInfoRet
    {
        public bool issucceed;
        public string error;
        public string phone;
        public string mail;
        public bool wechat;
    }
    #endregion
}
