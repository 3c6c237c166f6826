/*
 * Builds a spoken gang-management menu tree and keeps it in step with gang data held in the
 * GlobalData singleton. Each Menu gets an onfocus handler that voices text through PlayTts and an
 * onclick handler that acts on it. Init builds the whole tree once, and the player's gang position
 * decides which branches exist. Most clicks only send a command through NetClient; public methods
 * such as UpDateKey, UpdateApplyHandle, UpdateUnionInfo and onRecvWareHouseItemList later delete
 * and rebuild the children of the matching menu from data passed in or stored in GlobalData.
 * Coroutines run through GlobalBehaviour.RequestServer wait for a reply before building the pet
 * and event-log menus. The member list is sorted and filtered with sortType, the career flags from
 * GetCardSearch and the sexCheck field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using static UnionClientCmd;
using dreamland;
using static ItemClientCmd;
using static ChatClientCmd;

public class MyUnionLayer : UIBase
{
    /// <summary>
    /// Two filter flags written by the male and female toggles under unionSet. UpdateMember skips a
    /// member when the flag at index occupation % 2 is set. The toggle handlers keep at most one
    /// flag on, and both off means no filtering by this rule.
    /// </summary>
    bool[] sexCheck;
    Menu unionHome;
    Menu seeMsg;
    Menu unionInfo;
    Menu unionMember;
    Menu unionApply;

    Menu unionSet;
    Menu cdKeyNew;
    Menu cdKeyUsed;
    /// <summary>
    /// Page number taken from the high nibble of the first byte in UpDateKey, so it can only hold 0
    /// to 15. The previous-page and next-page handlers also change it before they ask for the new
    /// page.
    /// </summary>
    byte curCDKPage=0;
    Menu menuWarehouse;
    Menu menuEventLog;
    Menu menuPet;
    string CN = "";
    string EN = "";
    /// <summary>
    /// Low nibble of the same byte. Zero sends the page to cdKeyNew and any other value sends it to
    /// cdKeyUsed.
    /// </summary>
    byte curCDKType=0;
    /// <summary>
    /// Maps each key string on the current CDK page to its tag byte. UpDateKey clears and refills
    /// it for every page, and SetKeyTag updates single entries. The focus handlers look the key up
    /// when they run, so a tag change is heard without rebuilding the page.
    /// </summary>
    Dictionary<string, byte> cdkDic=new Dictionary<string, byte>();
    /// <summary>
    /// Passed as the first argument of SendTaskQL when teleporting to the gang base in
    /// OnGangHomeClick.
    /// </summary>
    const ushort NEWEVENTID = 50000;

    /// <summary>
    /// Stored in GlobalData instead of on this layer, so it keeps its value as long as that
    /// singleton lives. The values 0 to 4 are set by the five sort menus below and read by
    /// MemberSortByAll: 0 comprehensive, 1 level, 2 position, 3 contribution, 4 offline time.
    /// </summary>
    byte sortType
    {
        get
        {
            return GlobalData.GetInstance.sortType;
        }
        set
        {
            GlobalData.GetInstance.sortType = value;
        }
    }

    /// <summary>
    /// Creates every menu of the layer in one pass. Top-level menus are created without a parent,
    /// and children are created by passing the parent as the third argument. Lists that handlers
    /// later read through menuList.Count are created here so those reads work before any rebuild.
    /// FocusCurMenu runs last, once the whole tree exists.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio(@"Sound/ui/Gang");
        unionHome = CreateMenu("进入帮派基地", "Gang Base");
        unionHome.helpId = 30069;
        unionHome.menuList = new List<Menu>();
        unionHome.onfocus = this.GangHomeFocus;
        unionHome.onclick = OnGangHomeClick;

        sexCheck = new bool[2];

        unionInfo = CreateMenu("帮派信息", "Gang Information");
        unionInfo.helpId = 30070;
        // unionInfo starts empty, and OnUnionInfoClick relies on that empty list to know it must
        // call UpdateUnionInfo before jumping in.
        unionInfo.menuList = new List<Menu>();
        unionInfo.onclick = OnUnionInfoClick;

        unionMember = CreateMenu();
        unionMember.menuList = new List<Menu>();
        // The total comes from dwMemberNum, but the online count is taken from memberSortList by
        // counting byStatus == 1. For example, dwMemberNum 30 with four entries at status 1 is
        // spoken as thirty members, four online.
        unionMember.onfocus = () => {
            uint all = GlobalData.GetInstance.dwMemberNum;
            uint online = (uint)GlobalData.GetInstance.memberSortList.FindAll(member => member.byStatus == 1).Count;
            GlobalBehaviour.GetInstance.PlayTts((@"帮派成员共" + all.ToString() + @"项，在线成员共" + online.ToString() + @"项"), (@"The number of gang members is " + all.ToString() + @", with " + online.ToString() + @" online members"));
        };
        unionMember.onclick = OnUnionMemberClick;

        // Unnamed menu whose spoken text comes from onfocus. Its five children each store a
        // sortType and call JumpParent to come back here. The new order only shows the next time
        // UpdateMember sorts the list.
        Menu unionMemberSortSet = CreateMenu();
        unionMemberSortSet.onfocus = () => {
            // Any value outside 1 to 4, including 0, is described as comprehensive sorting, which
            // matches how MemberSortByAll treats 0.
            if(sortType == 1)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"帮派成员按等级排序，点击切换排序方式", @"Gang members are sorted by level,click to switch sort order");
            }else if(sortType == 2)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"帮派成员按职位排序，点击切换排序方式", @"Gang members are sorted by position,click to switch sort order");
            }else if (sortType == 3)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"帮派成员按贡献排序，点击切换排序方式", @"Gang members are sorted by contribution,click to switch sort order");
            }else if(sortType == 4)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"帮派成员按离线时间排序，点击切换排序方式", @"Gang members are sorted by offline time,click to switch sort order");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(@"帮派成员综合排序，点击切换排序方式", @"Gang members are sorted by comprehensive aspects,click to switch sort order");
            }

        };
        Menu unionComprehensiveSortSet = CreateMenu(@"综合排序，点击选择", @"Gang members are sorted by comprehensive aspects,click to switch sort order", unionMemberSortSet);
        unionComprehensiveSortSet.onclick = () => {
            sortType = 0;
            JumpParent();
        };
        Menu unionLevelSortSet = CreateMenu(@"等级排序，点击选择", @"Gang members are sorted by level,click to switch sort order", unionMemberSortSet);
        unionLevelSortSet.onclick = () => {
            sortType = 1;
            // Setting curIndex to 0 makes OnUnionMemberClick land on the first row of the newly
            // sorted list instead of the row focused earlier.
            unionMember.curIndex = 0;
            JumpParent();
        };
        Menu unionPowerSortSet = CreateMenu(@"职位排序，点击选择", @"Gang members are sorted by position,click to switch sort order", unionMemberSortSet);
        unionPowerSortSet.onclick = () => {
            sortType = 2;
            JumpParent();
        };
        Menu unionContributeSortSet = CreateMenu(@"贡献排序，点击选择", @"Gang members are sorted by contribution,click to switch sort order", unionMemberSortSet);
        unionContributeSortSet.onclick = () => {
            sortType = 3;
            JumpParent();
        };
        Menu unionOfflineSortSet = CreateMenu(@"离线时间排序，点击选择", @"Gang members are sorted by offline time,click to switch sort order", unionMemberSortSet);
        unionOfflineSortSet.onclick = () => {
            sortType = (byte)4;
            JumpParent();
        };
        // Filter settings menu. Its children are the show-all toggle, one toggle per career slot,
        // and the two sex toggles, all created against unionSet.
        unionSet = CreateMenu();
        // Slot 0 means show every career. Each slot i from 1 up is named by the card base with id
        // i * 2, and the closures below read and write these flags.
        bool[] cardSearch = GlobalData.GetInstance.GetCardSearch;
        // The local CN and EN hide the fields of the same name. With show-all off, each selected
        // slot adds its career name, and a count of exactly 8 selected slots is spoken as
        // show-all. An active sex flag then adds male or female, and the text ends with a click
        // hint.
        unionSet.onfocus = () => {
            string CN = null, EN = null;
            if (cardSearch[0])
            {
                CN = @"帮派成员显示全部职业，";
                EN = @"Show all members,";
            }
            else
            {
                CN = @"帮派成员显示";
                EN = @"Gang members show Faction that is ";
                int k = 0;
                for (int i = 1; i < cardSearch.Length; i++)
                {
                    if (cardSearch[i])
                    {
                        string CareerNm = CTableManagerSys.GetCardBase((byte)(i * 2)).strName;
                        CN += CareerNm + @"，";
                        EN += CareerNm + @",";
                        k++;
                    }
                }
                if (k == 8)
                {
                    CN = @"帮派成员显示全部职业，";
                    EN = @"Show all gang member,";
                }
            }
            if (sexCheck[0])
            {
                CN += @"男性，";
                EN += @"Male,";
            }
            else if (sexCheck[1])
            {
                CN += @"女性，";
                EN += @"Female,";
            }
            GlobalBehaviour.GetInstance.PlayTts(CN + @"点击切换", EN + @"click to switch");
        };

        // Holds one toggle for each cardSearch slot at the same index, so allShow[i] always
        // mirrors cardSearch[i].
        MenuToggle[] allShow = new MenuToggle[cardSearch.Length];
        allShow[0] = CreateMenuToggle(@"显示全部职业", @"Show all menber", null, unionSet);
        allShow[0].isOn = cardSearch[0];
        // Copies the show-all state into slot 0 and sets every career slot to the opposite state.
        // Turning show-all on clears each single career, and turning it off selects them all. The
        // cached member rows are deleted so the next open rebuilds them with the new filter.
        allShow[0].onclick = () => {
            cardSearch[0] = allShow[0].isOn;
            if (unionMember.menuList.Count > 0)
            {
                DelAllMenu(unionMember);
            }
            for (int i = 1; i < cardSearch.Length; i++)
            {
                cardSearch[i] = !allShow[0].isOn;
                allShow[i].isOn = !allShow[0].isOn;
            }
        };

        for (int i = 1; i < cardSearch.Length; i++)
        {
            // A separate copy for each loop pass, so every toggle's closure refers to its own slot
            // and not to the final value of i.
            int idx = i;
            string s = CTableManagerSys.GetCardBase((byte)(idx * 2)).strName;
            allShow[idx] = CreateMenuToggle(@"帮派成员显示" + s, @"Gang member show " + s, null, unionSet);
            allShow[idx].isOn = cardSearch[idx];
            // Turning a career on also turns show-all off. Turning a career off, when no other
            // career is still on, turns show-all back on. As a result this handler never leaves
            // every slot unselected.
            allShow[idx].onclick = () => {
                cardSearch[idx] = allShow[idx].isOn;
                if (unionMember.menuList.Count > 0)
                {
                    DelAllMenu(unionMember);
                }
                if (allShow[idx].isOn)
                {
                    cardSearch[0] = false;
                    allShow[0].isOn = false;
                    return;
                }
                for (int j = 1; j < cardSearch.Length; j++)
                {
                    if (cardSearch[j] && j != idx)
                    {
                        return;
                    }
                }
                cardSearch[0] = true;
                allShow[0].isOn = true;
            };
        }

        MenuToggle sexTog1 = CreateMenuToggle(@"性别男", @"Male", null, unionSet);
        MenuToggle sexTog2 = CreateMenuToggle(@"性别女", @"Female", null, unionSet);
        // Turning male on while female is on clears female, and the female handler mirrors this.
        // At most one sex filter is active, and both may be off. Either change deletes the cached
        // member rows.
        sexTog1.onclick = () => {
            sexCheck[0] = sexTog1.isOn;
            if (sexTog1.isOn && sexTog2.isOn)
            {
                sexCheck[1] = !sexTog1.isOn;
                sexTog2.isOn = !sexTog1.isOn;
            }
            if (unionMember.menuList.Count > 0)
            {
                DelAllMenu(unionMember);
            }
        };

        sexTog2.onclick = () => {
            sexCheck[1] = sexTog2.isOn;
            if (sexTog1.isOn && sexTog2.isOn)
            {
                sexCheck[0] = !sexTog2.isOn;
                sexTog1.isOn = !sexTog2.isOn;
            }
            if (unionMember.menuList.Count > 0)
            {
                DelAllMenu(unionMember);
            }
        };

        unionApply = CreateMenu("申请列表", "Gang Application");
        unionApply.helpId = 30071;
        unionApply.menuList = new List<Menu>();
        unionApply.onclick = OnApplyHandleClick;

        GlobalData globalData = GlobalData.GetInstance;
        // Officers and higher positions, as judged by IsGovernPower, get the management branch:
        // clearing applicants, editing the note and declaration, the message submenu, the chat-ban
        // menu and impeachment.
        if (globalData.IsGovernPower(enumPosType.ePosTypeOfficer))
        {

            Menu unionApplyAllAgree = CreateMenu(@"一键清空申请列表", @"Quick clear applicants list ");
            unionApplyAllAgree.onclick = () => {
                // SetCancelSafe returning true stops the action. The same guard comes before most
                // state-changing clicks in this class.
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                CreateMakeSure(@"你确定要清空申请列表吗", @"Do you want to clear applicants list", () => {
                    // Sends the clear request and then empties the local menus and mVecApplys at
                    // once. The success message is spoken without waiting for a server reply.
                    NetClient.ClientSendCommand(new UnionClientCmd.stApplyForAddUnionClientCmd()
                    {
                        status = (byte)UnionClientCmd.applyState.CLEAR_FOR_APPLY
                    }, false);
                    DelAllMenu(unionApply);
                    GlobalData.GetInstance.mVecApplys.Clear();
                    GlobalBehaviour.GetInstance.PlayTts(@"操作成功", @"Successful operation");
                });
            };

            Menu editNote = CreateMenu(@"修改公告", @"Edit note");
            editNote.helpId = 30072;
            editNote.onclick = () => {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                CreateMakeSure(@"你想修改公告吗", @"Do you want to change the gang note", () => {
                    // ShowInput takes its texts as prompt and cancel label in Chinese, then prompt
                    // and cancel label in English. Every ShowInput call in this class uses that
                    // order. The entered text goes straight to SendNoteCmd with no local checks.
                    string[] str = new string[] { @"请输入修改后的公告信息，最多85个字符", @"取消修改", "Input new bulletin information", "Cancel the modification" };
                    GlobalBehaviour.GetInstance.ShowInput(str, SendNoteCmd);
                });
            };
            Menu editXuanYan = CreateMenu(@"修改宣言", @"Edit declaration");
            editXuanYan.helpId = 30073;
            editXuanYan.onclick = () => {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                CreateMakeSure(@"你想修改宣言吗", @"Do you want to change the gang note", () => {
                    string[] str = new string[] { @"请输入修改后的宣言信息，最多30个字符", @"取消修改", "Input new declaration information", "Cancel the modification" };
                    GlobalBehaviour.GetInstance.ShowInput(str, SendXuanYanCmd, 90);
                });
            };
            var gangMessage = CreateMenu("帮派留言", "Gang message");
            gangMessage.helpId = 30074;
            // In this branch seeMsg sits under the gang-message submenu. The first click, with no
            // cached message, only sends a request; later clicks go straight to the message child
            // created after this if block.
            seeMsg = CreateMenu(@"查看留言", "View messages", gangMessage);
            seeMsg.onclick = () => {
                if (globalData.unionMessage == null)
                {
                    NetClient.ClientSendCommand(new UnionClientCmd.stReqUnionOfflineMsgClientCmd
                    {
                    }, false);
                }
                else
                {
                    JumpMenu(seeMsg.menuList[0]);
                }
            };
            Menu modifymessage = CreateMenu(@"设置留言", "Setting up Gang messages",gangMessage);
            modifymessage.onclick = () => {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                string[] str = new string[] { @"请输入留言内容，最多99个字符", @"取消设置", "Please enter the message content", "Cancel settings" };
                GlobalBehaviour.GetInstance.ShowInput(str, (text) => {
                    // Empty text is refused. Text that FilterInfo would change is refused as
                    // containing sensitive words. Only text that passes both checks reaches the
                    // confirmation and then the send.
                    if (string.IsNullOrEmpty(text))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("留言内容不能为空", "Message content should not be empty");
                        return;
                    }
                    if (text != CTableManagerSys.FilterInfo(text))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("不可使用敏感词", " Do not use sensitive words");
                        return;
                    }
                    CreateMakeSure(@"你确定要修改帮派留言吗", @"Are you sure you want to change the gang message", () => {
                        NetClient.ClientSendCommand(new UnionClientCmd.stUnionOfflineMsgClientCmd
                        {
                            message = text
                        }, false);
                    });
                }, 299);
            };
            CreateMenuJinyan();

            Menu fireMaster = CreateMenu(@"弹劾帮主", "Impeachment gang master");
            fireMaster.helpId = 30075;
            fireMaster.onclick = OnFireMasterClick;
        }
        else
        {
            // This branch runs when IsGovernPower(ePosTypeOfficer) is false, but a member whose
            // position equals ePosTypeOfficer still gets the chat-ban menu.
            if (globalData.GetMyUnionPos == enumPosType.ePosTypeOfficer)
            {
                CreateMenuJinyan();
            }
            Menu fireMaster = CreateMenu(@"弹劾帮主", "Impeachment gang master");
            fireMaster.helpId = 30075;
            fireMaster.onclick = OnFireMasterClick;

            // Here seeMsg is a top-level menu rather than a child of a message submenu. Both
            // branches assign seeMsg before curMessage is attached to it below.
            seeMsg = CreateMenu(@"帮派留言", "Gang message");
            seeMsg.onclick = () => {
                if (globalData.unionMessage == null)
                {
                    NetClient.ClientSendCommand(new UnionClientCmd.stReqUnionOfflineMsgClientCmd
                    {
                    }, false);
                }
                else
                {
                    JumpMenu(seeMsg.menuList[0]);
                }
            };
        }

        // Mail to all members is built only for the position ePosTypeMaster. It uses the same
        // empty-text and sensitive-word checks as the gang message, then asks for confirmation.
        if(globalData.GetMyUnionPos == enumPosType.ePosTypeMaster)
        {
            Menu sendMsgMenu = CreateMenu(@"帮派邮件", "Gang mail");
            sendMsgMenu.onclick = () => {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                string[] str = new string[] { @"帮主每周可群发5次邮件给所有帮派成员，请输入邮件内容，最多80个字符", @"取消发送", "Gang leaders can send mails to all gang members five times a week. Please enter the email content", "Cancel sending" };
                GlobalBehaviour.GetInstance.ShowInput(str, (text) => {
                    if (string.IsNullOrEmpty(text))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("发送内容不能为空", "Mail content should not be empty");
                        return;
                    }
                    if (text != CTableManagerSys.FilterInfo(text)) {
                        GlobalBehaviour.GetInstance.PlayTts("不可使用敏感词", " Do not use sensitive words");
                        return;
                    }
                    CreateMakeSure(@"你确定要发送帮派邮件吗", @"Are you sure you want to send the gang mail", () => {
                        NetClient.ClientSendCommand(new UnionClientCmd.stSendUnionMailClientCmd
                        {
                            content = text
                        }, false);
                    });
                }, 240);
            };
        }
        // The only child of seeMsg, so seeMsg.menuList[0] in the click handlers and in OnUpdateMsg
        // points here. Its text is read from globalData.unionMessage each time it gains focus, so
        // a newer message is heard without rebuilding.
        Menu curMessage = CreateMenu(null, null, seeMsg);
        curMessage.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts(globalData.unionMessage.chatStr);
        };
        curMessage.onclick = () => {
            GlobalBehaviour.GetInstance.Translate(globalData.unionMessage.voicechat);
        };

        if (globalData.GetMyUnionPos == enumPosType.ePosTypeMaster)
        {
            // Master-only gift-key menus. The two lists ask for type 0 or type 1, always starting
            // at page 1, and the pages are then built by UpDateKey.
            Menu editCDKey = CreateMenu(@"帮派礼包码", "Gang Gift Keys");
            CreateMenu(@"说明：上个月全帮派总充值超过五千可获得礼包码奖励，总充值越多，可获得礼包码数量越多，每月1日发放。丹个礼包码内涵一万灵石，每个角色最多使用三个。", @"Note: Last month the total value of more than 5,000 gangs can get gift bag code rewards, the more the total value, can get gift bag code number, issued on the 1st of each month. Dan a gift bag code contains a magic stone, a maximum of three for each character.", editCDKey);
            cdKeyNew = CreateMenu(@"未使用列表", @"Raw keys", editCDKey);
            cdKeyNew.onclick = () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                OnCDKeyClick(0, 1);
            };

            cdKeyUsed = CreateMenu(@"已使用列表", @"Invalid keys", editCDKey);
            cdKeyUsed.onclick = () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                OnCDKeyClick(1, 1);
            };
        }

        menuWarehouse= CreateMenu("帮派拍卖行", "Gang auction house", null, 62132);
        // Only sends the list request. The auction entries are built later by
        // onRecvWareHouseItemList.
        menuWarehouse.onclick = () =>
        {
            NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd
            {
                type = (byte)MapDataClientCmd.enumSetTiliType.UNIONWAREHOUSE_LIST
            }, false);
        };

        menuEventLog= CreateMenu("帮派事件", "Gang event");
        menuEventLog.onclick = () => {
            // The log is fetched only while the menu has no children. After that, clicks reuse the
            // built entries. An empty reply builds nothing, so the next click asks the server
            // again.
            if (menuEventLog.menuList == null || menuEventLog.menuList.Count == 0)
            {
                GlobalBehaviour.GetInstance.RequestServer(getUnionEventLog());
            }
            else
            {
                JumpMenu(menuEventLog.menuList[0]);
            }
        };

        menuPet = CreateMenu("帮派守护兽", "Guardian beast");
        // Blocked when IsCrossServer(true) returns true. Otherwise the pet list is fetched again
        // on every click, so the entries always come from the latest reply.
        menuPet.onclick = () => {
            if (GlobalData.GetInstance.IsCrossServer(true))
            {
                return;
            }
            GlobalBehaviour.GetInstance.RequestServer(getUnionPet());
        };

        Menu unionQuit = CreateMenu(@"退出帮派", "Quit Gang");
        unionQuit.onclick = OnLeaveUnionClick;

        Menu unionRTVInOrOut= CreateMenu(@"加入/退出帮派实时语音", "Join in or Leave from the gang realtime voice");
        unionRTVInOrOut.onclick = () => {
            RoleController.GetInstance.SwitchGangVoice();
        };

        Menu unionRTVMicInOrOut = CreateMenu(@"打开/关闭实时语音话筒", "Open or close the Mic for realtime voice");
        unionRTVMicInOrOut.onclick = () => {
            RoleController.GetInstance.SwitchVoiceMic();
        };
        

        FocusCurMenu();
    }

    /// <summary>
    /// Builds the chat-ban submenu with one entry that adds the ban and one that lifts it. Both
    /// send stUnionForbiddenChatClientCmd and share one throttle.
    /// </summary>
    void CreateMenuJinyan()
    {
        Menu gangJinyan = CreateMenu(@"设置禁言", "Gang chat ban");

        Menu menuJinyan = CreateMenu(@"启用帮派聊天禁言，不允许帮派普通成员在帮派聊天频道发言", "Enable ban on gang chat and prohibit ordinary members of the gang from speaking on the gang chat channel",gangJinyan);
        menuJinyan.onclick = () => {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            // Shares lastForbidTime with the lift entry and uses scaled game time. A click at 10.0
            // followed by one at 12.5 is refused as too frequent; at 13.0 the difference is
            // exactly 3, which is not less than 3, so it goes through.
            if (UnityEngine.Time.time - lastForbidTime < 3)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"操作过于频繁", "Frequent operation");
                return;
            }
            lastForbidTime = UnityEngine.Time.time;
            NetClient.ClientSendCommand(new UnionClientCmd.stUnionForbiddenChatClientCmd { op = (byte)UnionClientCmd.stUnionForbiddenChatClientCmd.enumForbiddenOp.eUnionAdd }, false);
        };
        Menu menuJiechu = CreateMenu(@"解除帮派聊天禁言", "Lift the ban on gang chat", gangJinyan);
        menuJiechu.onclick = () => {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            if (UnityEngine.Time.time - lastForbidTime < 3)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"操作过于频繁", "Frequent operation");
                return;
            }
            lastForbidTime = UnityEngine.Time.time;
            NetClient.ClientSendCommand(new UnionClientCmd.stUnionForbiddenChatClientCmd { op = (byte)UnionClientCmd.stUnionForbiddenChatClientCmd.enumForbiddenOp.eUnionSub }, false);
        };
    }

    /// <summary>
    /// Static, so every instance and any caller of getPet see the list stored by the latest
    /// getUnionPet reply.
    /// </summary>
    public static List<UnionPet> listPet;
    /// <summary>
    /// Returns null when no list has been received yet or when no pet has the given npc_id.
    /// getUnionPet treats null as not summoned.
    /// </summary>
    public static UnionPet getPet(uint idNpc)
    {
        if (listPet == null)
        {
            return null;
        }

        return listPet.Find(pet => pet.npc_id == idNpc);
    }
    /// <summary>
    /// Sends the fight request with the NPC id carried in dwTili. The success message is spoken
    /// only after RequestServerYieldReturn resumes the coroutine.
    /// </summary>
    IEnumerator petFight(uint idNpcLocal)
    {
        MapDataClientCmd.stSetTiliDataClientCmd cmdSend = new MapDataClientCmd.stSetTiliDataClientCmd();
        cmdSend.type = (byte)MapDataClientCmd.enumSetTiliType.UNIONPET_FIGHT;
        cmdSend.dwTili = idNpcLocal;
        yield return GlobalBehaviour.RequestServerYieldReturn(cmdSend, cmdSend);
        GlobalBehaviour.GetInstance.PlayTts(@"出战成功", "Successed to fight");
    }
    /// <summary>
    /// After the buy reply it speaks success and starts a new getUnionPet request, so the menu is
    /// rebuilt to show the new pet.
    /// </summary>
    IEnumerator buyUnionPet(uint idNpcLocal)
    {
        MapDataClientCmd.stSetTiliDataClientCmd cmdSend = new MapDataClientCmd.stSetTiliDataClientCmd();
        cmdSend.type = (byte)MapDataClientCmd.enumSetTiliType.UNIONPET_BUY;
        cmdSend.dwTili = idNpcLocal;
        yield return GlobalBehaviour.RequestServerYieldReturn(cmdSend, cmdSend);
        GlobalBehaviour.GetInstance.PlayTts(@"召唤成功", "Successed to summon");
        GlobalBehaviour.GetInstance.RequestServer(getUnionPet());
        GlobalData.GetInstance.myUnion.dwMoney = cmdSend.dwTili;
    }

    /// <summary>
    /// Replaces listPet with the server's union_pet list, or null when the reply carries no
    /// protobuf object. It then rebuilds menuPet with one entry per id in petIds, followed by a
    /// fixed help submenu. Focus moves to the first entry.
    /// </summary>
    IEnumerator getUnionPet()
    {
        MapDataClientCmd.stSetTiliDataClientCmd cmdSend = new MapDataClientCmd.stSetTiliDataClientCmd();
        cmdSend.type = (byte)MapDataClientCmd.enumSetTiliType.UNIONPET_LIST;
        UnionClientCmd.stUnionPetClientCmd cmdRecv = new UnionClientCmd.stUnionPetClientCmd();
        yield return GlobalBehaviour.RequestServerYieldReturn(cmdSend, cmdRecv);
        if (cmdRecv.objProtobuf != null)
        {
            listPet = cmdRecv.objProtobuf.union_pet;
        }
        else
        {
            listPet = null;
        }

        // Fixed set of NPC ids looked up in the NPC table. Their order here is the order of the
        // menu entries, and each id picks its description in the branches below.
        uint[] petIds = new uint[] {
            8411,
            8412,
            8413,
            8414,
            8415
        };
        DelAllMenu(menuPet);
        foreach (var idNpcLocal in petIds)
        {
            var nb = CTableManagerSys.GetNpcBase(idNpcLocal);
            var pet = getPet(idNpcLocal);
            // A pet missing from listPet gets a summon entry with its description and cost. A pet
            // already present gets a status entry whose click sends it to fight.
            if (pet == null)
            {
                string szAttr=null;
                if(idNpcLocal == 8411)
                {
                    szAttr = @"，近战物理攻击，高生命，超高攻击，擅长群体攻击并提升自身攻击";
                }
                else if (idNpcLocal == 8412)
                {
                    szAttr = @"，远程法术攻击，中生命，高攻击，擅长单体持续攻击";
                }
                else if (idNpcLocal == 8413)
                {
                    szAttr = @"，近战物理攻击，高生命，中攻击，擅长群体攻击并减速";
                }
                else if (idNpcLocal == 8414)
                {
                    szAttr = @"，远程法术攻击，中生命，低攻击，擅长群体高攻击";
                }
                else if (idNpcLocal == 8415)
                {
                    szAttr = @"，远程法术攻击，中生命，低攻击，擅长单体攻击并冰冻";
                }
                string szAttrEn = null;
                if (idNpcLocal == 8411)
                {
                    szAttrEn = @", Melee physical attack, high HP, super Attack, good at multi-target attack and improve own Attack";
                }
                else if (idNpcLocal == 8412)
                {
                    szAttrEn = @", Ranged magical attack, middle HP, high Attack, good at single continuous attack";
                }
                else if (idNpcLocal == 8413)
                {
                    szAttrEn = @", Melee physical attack, high HP, middle Attack, good at multi-target attack and slow targets";
                }
                else if (idNpcLocal == 8414)
                {
                    szAttrEn = @", Ranged magical attack, middle HP, low Attack, good at multi-target high attack";
                }
                else if (idNpcLocal == 8415)
                {
                    szAttrEn = @", Ranged magical attack, middle HP, low Attack, good at single attack and freezing target";
                }
                // The cost is integer-divided by 3 for elite gangs, so 2100 becomes 700. This
                // matches the figures in the help text further down.
                int needUnionContribute = 2100;
                if (GlobalData.GetInstance.myUnion.isEliteUnion)
                {
                    needUnionContribute = needUnionContribute / 3;
                }
                CreateMenu(nb.strName + szAttr+@"，需要" + needUnionContribute+@"帮派资金，点击召唤", nb.strName + szAttrEn+", require "+needUnionContribute+" Gang funds, click to summon", menuPet).onclick = () => {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    // The cross-server check is repeated inside the confirmation, because that
                    // state can change while the dialog is open.
                    CreateMakeSure(string.Format(@"你确定要花费{0}帮派资金召唤{1}吗",needUnionContribute, nb.strName), string.Format(@"Are you sure to cost {0} Gang funds to summon {1}", needUnionContribute, nb.strName), () =>
                    {
                        if (!GlobalData.GetInstance.IsCrossServer(true))
                        {
                            GlobalBehaviour.GetInstance.RequestServer(buyUnionPet(idNpcLocal));
                        }
                    });
                };
            }
            else
            {
                var lastFightTime = CGameTime.GetDateTimeBySecond((uint)pet.last_fight_time);
                var lastDeadTime = CGameTime.GetDateTimeBySecond((uint)pet.last_dead_time);
                // The fighting part with the remaining seconds is added only when
                // left_stand_seconds is greater than 0. Expiry is spoken as a remaining duration
                // through GetTimeRemain.
                CreateMenu(nb.strName + @"，饱食度：" + pet.satiety + @"，上次阵亡时间：" + lastDeadTime + @"，攻击资质：" + pet.talent_attack + @"，生命资质：" + pet.talent_hp + @"，防御资质：" + pet.talent_defence+(0< pet.left_stand_seconds?@"，正在战斗,"+ pet.left_stand_seconds+ @"秒后休息":"")+@"，"+ CGameTime.Instance.GetTimeRemain((uint)pet.out_of_date_seconds) +@"后过期，点击出战", nb.strName + @", Satiety:" + pet.satiety + @", Last death time:"+ lastDeadTime + @", Attack talent: " + pet.talent_attack + @", HP talent: " + pet.talent_hp + @", Defence talent: "+ pet.talent_defence + (0 < pet.left_stand_seconds ? @"，on fighting,Break in "+ pet.left_stand_seconds + " 5 seconds" : @"") + @",Expires in "+ CGameTime.Instance.GetTimeRemain((uint)pet.out_of_date_seconds) + @", click to fight", menuPet).onclick = () => {
                    GlobalBehaviour.GetInstance.RequestServer(petFight(idNpcLocal));
                };
            }
        }
        Menu menuPetHelp = CreateMenu("守护兽简介", "Introduction to Guardian Beasts",menuPet);
        CreateMenu("帮主或副帮主在此界面花费2100帮派资金（精英帮派只需花费700）在朱雀堂召唤一个持续60天的守护兽，最多可同时召唤5个守护兽", "The Gang Leader or Deputy Leader can spend 2100 Gang Funds (the Elite Gang only needs to spend 700) on this interface to summon a guardian beast that lasts for 60 days in the Zhuque Hall. Up to 5 guardian beasts can be summoned at the same time", menuPetHelp);
        CreateMenu("烈火牛，近战物理攻击，高生命，超高攻击，擅长群体攻击并提升自身攻击", "Fiery Bull, Melee physical attack, high HP, super Attack, good at multi-target attack and improve own Attack", menuPetHelp);
        CreateMenu("黑岩蟒，远程法术攻击，中生命，高攻击，擅长单体持续攻击", "Black Rock Python, Ranged magical attack, middle HP, high Attack, good at single continuous attack", menuPetHelp);
        CreateMenu("黄金力士，近战物理攻击，高生命，中攻击，擅长群体攻击并减速", "Golden Hercules, Melee physical attack, high HP, middle Attack, good at multi-target attack and slow targets", menuPetHelp);
        CreateMenu("五爪神龙，远程法术攻击，中生命，低攻击，擅长群体高攻击", "Five Clawed Dragon, Ranged magical attack, middle HP, low Attack, good at multi-target high attack", menuPetHelp);
        CreateMenu("雪麒麟，远程法术攻击，中生命，低攻击，擅长单体攻击并冰冻", "Snow unicorn, Ranged magical attack, middle HP, low Attack, good at single attack and freezing target", menuPetHelp);
        CreateMenu("守护兽饱食度：初始200点，每小时消耗3点，最多降低至0，饱食度150以下守护兽攻击减半，100以下守护兽无法出战", "Satiety of Guardian Beasts: initial 200 points, 3 points to cost per hour, reduced to 0 at most. Attack of Guardian Beasts below 150 points of Satiety is halved, and Guardian Beasts below 100 points of Satiety cannot fight", menuPetHelp);
        CreateMenu("击杀以下怪物有概率获得提升守护兽饱食度的道具", "Killing the following monsters has a chance to obtain items that can increase the satiety of guardian beasts", menuPetHelp);
        CreateMenu("击杀野猪(1级)获得猪肉，喂养守护兽增加1点饱食度", "Kill Wild boar (Level 1) to obtain Pork, and feeding guardian beasts can increase their satiety by 1 point", menuPetHelp);
        CreateMenu("击杀牦牛妖(25级)获得牛肉，喂养守护兽增加2点饱食度", "Kill Yak sprite (Level 25) to obtain Beef, and feeding guardian beasts can increase their satiety by 2 point", menuPetHelp);
        CreateMenu("击杀赤焰鹰(43级)获得鹰肉，喂养守护兽增加3点饱食度", "Kill Red flame Eagle (Level 43) to obtain Hawk meat, and feeding guardian beasts can increase their satiety by 3 point", menuPetHelp);
        CreateMenu("击杀黑血狼(76级)获得狼肉，喂养守护兽增加4点饱食度", "Kill Black blood wolf (Level 76) to obtain Wolf meat, and feeding guardian beasts can increase their satiety by 4 point", menuPetHelp);
        CreateMenu("击杀焰毛豹(96级)获得豹肉，喂养守护兽增加5点饱食度", "Kill Flaming Leopard (Level 96) to obtain Leopard meat, and feeding guardian beasts can increase their satiety by 5 point", menuPetHelp);
        CreateMenu("击杀重日熊(116级)获得熊肉，喂养守护兽增加6点饱食度", "Kill Bear (Level 116) to obtain Bear meat, and feeding guardian beasts can increase their satiety by 6 point", menuPetHelp);
        CreateMenu("每人每天最多可喂养帮派守护兽5次，精英帮派喂养效果提升至3倍", "Each player can feed Gang Guardian Beasts up to 5 times a day, and the feeding effect of elite gang will be increased to 3 times", menuPetHelp);
        CreateMenu("守护兽资质：影响守护兽属性，守护兽属性与守护兽资质和服务器等级有关", "Talents of Guardian Beasts: affects the attributes of the guardian beast. The attributes of the guardian beast are related to its talents and server level", menuPetHelp);
        CreateMenu("供奉守护兽可增加守护兽资质，每人每天最多供奉守护兽5次，每个守护兽每天最多被供奉30次，精英帮派供奉增加的资质效果为3倍，每个守护兽每天最多被供奉10次", "Consecrating a guardian beast can increase its talent. Each player can consecrate a guardian beast up to 5 times a day, and each guardian beast can be consecrated up to 30 times a day. In elite gang, the increased talent effect is increased by 3 times, and each guardian beast can be consecrated up to 10 times a day.", menuPetHelp);
        CreateMenu("帮主、副帮主或长老可在此界面选择帮派已召唤的守护兽出战", "Gang leader, Deputy leader or Senior member can select a summoned Guardian Beast to fight", menuPetHelp);
        CreateMenu("守护兽只能在以下场景出战：帮派领地争夺战图腾附近50米内，蚁族洞穴，元辰试练", "Guardian beasts can only fight in the following scenarios: Gang territory battle, within 50 meters of totems, Ant Hole, and Yuanchen Trial", menuPetHelp);
        CreateMenu("守护兽出战后会自动攻击附近非本帮玩家，持续30分钟", "The guardian beast will automatically attack non same gang players in the vicinity when fighting, lasting for 30 minutes", menuPetHelp);
        CreateMenu("守护兽被击杀则降低20饱食度，30分钟后才可再次出战", "If a guardian beast is killed, its satiety will be reduced by 20. It can only fight again after 30 minutes", menuPetHelp);

        // The loop adds an entry for every id in petIds, so menuList[0] exists here.
        JumpMenu(menuPet.menuList[0]);
    }

    /// <summary>
    /// Asks for the log of the player's own union with the LogQuery action. An empty reply returns
    /// without touching the menu or moving focus. Otherwise the entries are rebuilt walking logList
    /// from the end, so the last element received becomes the first menu entry.
    /// </summary>
    IEnumerator getUnionEventLog()
    {
        UnionClientCmd.stReqUnionActCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionActCopyInfoClientCmd
        {
            act = (byte)UnionClientCmd.enumUnionCopyAct.eUnionAct_LogQuery,
            dwUnionID = GlobalData.GetInstance.myUnion.unionID,
        };
        UnionClientCmd.stReqUnionLogCopyInfoClientCmd cmdRecv = new UnionClientCmd.stReqUnionLogCopyInfoClientCmd();
        yield return GlobalBehaviour.RequestServerYieldReturn(cmd, cmdRecv);
        if (cmdRecv.logList.Length == 0)
        {
            yield break;
        }
        DelAllMenu(menuEventLog);
        for (int i = cmdRecv.logList.Length - 1; i >= 0; i--)
        {
            var info = cmdRecv.logList[i];
            CreateMenu(GetOptStrCn(info) + @"," + CGameTime.GetDateTimeBySecond((uint)info.time)
            , GetOptStrEn(info) + @"," + CGameTime.GetDateTimeBySecond((uint)info.time), menuEventLog);
        }
        JumpMenu(menuEventLog.menuList[0]);
    }

    /// <summary>
    /// Turns one log entry into English text. name is the acting or affected member. name2 is a
    /// second member used by the join and kick cases. extraInfo carries a packed value whose
    /// meaning depends on opt. Unlisted values fall through to a generic text that includes the raw
    /// opt number.
    /// </summary>
    string GetOptStrEn(dreamland.UnionLog info)
    {
        var opt = (UnionClientCmd.enumUnionLogType)info.opt;
        switch (opt)
        {
            case UnionClientCmd.enumUnionLogType.eUnionLog_addMem:
                if (!string.IsNullOrEmpty(info.name2))
                {
                    return info.name + " joined the gang by " + info.name2;
                }
                else
                {
                    return info.name + " joined the gang";
                }
            case UnionClientCmd.enumUnionLogType.eUnionLog_delMem:
                return info.name + " was kicked out from the gang by " + info.name2;
            case UnionClientCmd.enumUnionLogType.eUnionLog_creatCopy:
                return info.name + " created copy";
            case UnionClientCmd.enumUnionLogType.eUnionLog_powerUp:
                // Packed as the old position shifted left by 8 plus the new position in the low 8
                // bits. For example, 0x0302 gives fromPos 3 and toPos 2.
                int fromPos = info.extraInfo >> 8;
                int toPos = info.extraInfo & 255;
                return info.name + @"'s job was changed from " + GlobalData.GetInstance.GetGangPosName((enumPosType)fromPos) + @" to " + GlobalData.GetInstance.GetGangPosName((enumPosType)toPos);
            case UnionClientCmd.enumUnionLogType.eUnionLog_leaveMem:
                return info.name + " left the gang";
            case UnionClientCmd.enumUnionLogType.eUnionLog_resetCopy:
                return info.name + " opened the magic deployment";
            case UnionClientCmd.enumUnionLogType.eUnionLog_buildingUplevel:
                // Same packing: the building type is in the high bits and the level in the low 8
                // bits. For example, 0x0205 is type 2 at level 5, and the type id is turned into a
                // name by stReqUpUnionLevelClientCmd.GetName.
                int idType = info.extraInfo >> 8;
                int level = info.extraInfo & 255;
                return stReqUpUnionLevelClientCmd.GetName((uint)idType) + @" had been upgraded to level " + level + @" by " + info.name;
            case UnionClientCmd.enumUnionLogType.eUnionLog_petFight:
                // For the three pet cases, extraInfo is read as an NPC id and only used to look up
                // the pet's name.
                var nb = CTableManagerSys.GetNpcBase((uint)info.extraInfo);
                return nb.strName + @" was summoned by " + info.name;
            case UnionClientCmd.enumUnionLogType.eUnionLog_petBuyTalent:
                var nb1 = CTableManagerSys.GetNpcBase((uint)info.extraInfo);
                return nb1.strName + @" was Consecrated  by " + info.name;
            case UnionClientCmd.enumUnionLogType.eUnionLog_petFeed:
                var nb2 = CTableManagerSys.GetNpcBase((uint)info.extraInfo);
                return info.name + @" fed " + nb2.strName;
            case UnionClientCmd.enumUnionLogType.eUnionLog_donate:
                return info.name + @" donated " + info.extraInfo + @" Diamonds";
            default:
                break;
        }
        return @"Unknown op "+ info.opt;
    }

    /// <summary>
    /// Chinese counterpart of GetOptStrEn, decoding the same opt values and extraInfo packing.
    /// Sentence order differs: in the join case with name2, name2 is named first as the one who
    /// approved name.
    /// </summary>
    string GetOptStrCn(dreamland.UnionLog info)
    {
        var opt = (UnionClientCmd.enumUnionLogType)info.opt;
        switch (opt)
        {
            case UnionClientCmd.enumUnionLogType.eUnionLog_addMem:
                if (!string.IsNullOrEmpty(info.name2))
                {
                    return info.name2 + @"同意" + info.name + @"加入了帮派";
                }
                else
                {
                    return info.name + @"加入了帮派";
                }
            case UnionClientCmd.enumUnionLogType.eUnionLog_delMem:
                return info.name + " 被 " + info.name2 + " 请离了帮派";
            case UnionClientCmd.enumUnionLogType.eUnionLog_creatCopy:
                return info.name + @"创建了副本";
            case UnionClientCmd.enumUnionLogType.eUnionLog_powerUp:
                int fromPos = info.extraInfo >> 8;
                int toPos = info.extraInfo & 255;
                return info.name + @"的职位由" + GlobalData.GetInstance.GetGangPosName((enumPosType)fromPos) + @"变更为" + GlobalData.GetInstance.GetGangPosName((enumPosType)toPos);
            case UnionClientCmd.enumUnionLogType.eUnionLog_leaveMem:
                return info.name + @"离开了帮派";
            case UnionClientCmd.enumUnionLogType.eUnionLog_resetCopy:
                return info.name + @"开启了一元阵";
            case UnionClientCmd.enumUnionLogType.eUnionLog_buildingUplevel:
                int idType = info.extraInfo >> 8;
                int level = info.extraInfo & 255;
                return info.name + " 将 " + stReqUpUnionLevelClientCmd.GetName((uint)idType) + " 升级到" + level + "级";
            case UnionClientCmd.enumUnionLogType.eUnionLog_petFight:
                var nb = CTableManagerSys.GetNpcBase((uint)info.extraInfo);
                return info.name + "放出了" + nb.strName;
            case UnionClientCmd.enumUnionLogType.eUnionLog_petBuyTalent:
                var nb1 = CTableManagerSys.GetNpcBase((uint)info.extraInfo);
                return info.name + "供奉了" + nb1.strName;
            case UnionClientCmd.enumUnionLogType.eUnionLog_petFeed:
                var nb2 = CTableManagerSys.GetNpcBase((uint)info.extraInfo);
                return info.name + "喂养了" + nb2.strName;
            case UnionClientCmd.enumUnionLogType.eUnionLog_donate:
                return info.name + @"捐献了" + info.extraInfo + @"仙石";
            default:
                break;
        }
        return @"未知操作" + info.opt;
    }

    void OnFireMasterClick()
    {
        // Everything is checked only after the player confirms: still in a union, not the master,
        // and the master found in memberSortList by name. If no member matches the master's name,
        // the dialog closes with nothing spoken.
        CreateMakeSure(@"帮主离线时间超过7天后，帮派成员可弹劾帮主让自己成为帮主。弹劾帮主需要所有职位比自身高的帮派成员离线时间都超过7天。你确定要弹劾帮主吗", @"If the gang master has been offline for more than seven days, any gang member may initiate an impeachment to claim the leadership position. To successfully impeach the master, every gang member whose job is higher than the initiator’s must also have been offline for more than seven days. Are you sure you want to proceed with the impeachment of the gang master", () =>
        {
            if (!GlobalData.GetInstance.HaveMyUnion())
            {
                GlobalBehaviour.GetInstance.PlayTts(@"你已离开帮派，不可弹劾", "You've left the gang and you can't impeached gang master.");
                return;
            }

            if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster)
            {
                GlobalBehaviour.GetInstance.PlayTts(@"你是帮主，不可弹劾自己", "You are gang master, you can't impeach yourself");
                return;
            }
            var master = GlobalData.GetInstance.memberSortList.Find(mem => mem.memberName == GlobalData.GetInstance.myUnion.master);
            if (master != null) {
                uint timeSpan = CGameTime.Instance.GetTimestamp() - master.lastOfflineTime;
                // Integer division turns seconds into whole days. 604800 seconds is exactly 7 days
                // and passes, while 604799 gives 6 and is refused.
                if (timeSpan / 3600 / 24 >= 7)
                {
                    NetClient.ClientSendCommand(new UnionClientCmd.stFireUnionMasterClientCmd
                    {
                    }, false);
                }else
                {
                    GlobalBehaviour.GetInstance.PlayTts(@"帮主离线时间不足7天", "gang master's offline time is less than 7 days ");
                }
            }
        });
	}

    /// <summary>
    /// The focus text follows IsInGang in the same way the click handler below does, so the spoken
    /// action is always the one a click would perform.
    /// </summary>
    void GangHomeFocus()
    {
        if (GlobalData.GetInstance.IsInGang)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"离开帮派基地", "Leave the gang base ");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(@"进入帮派基地", "Enter the gang base ");
        }
    }

    void OnGangHomeClick()
    {
        // Checks run in order: in combat, dead, then a 2-second throttle on unscaled real time.
        // enterTimer is only updated when a teleport request is sent, so leaving the base does not
        // reset the throttle.
        if (RoleController.GetInstance.IsInFight)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"只能在非战斗状态传送", @"Can only be transmitted in non-fighting state");
            return;
        }
        if (RoleController.GetInstance.IsDead)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"你已死亡，不可操作", "You're dead. You can't operate.");
            return;
        }
        if (Time.realtimeSinceStartup - GlobalData.GetInstance.enterTimer < 2)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"操作太频繁了", "The operation is too frequent");
            return;
        }

        if (GlobalData.GetInstance.IsInGang)
        {
            GlobalData.GetInstance.SendQuitCopyCmd();
        }else
        {
            if (GlobalData.GetInstance.IsInMainCity)
            {
                // A non-null building state of type ECBT_GATHER means the player is gathering. The
                // teleport then waits for confirmation, and enterTimer is set only if the player
                // agrees.
                if (RoleController.GetInstance.GetStateB((uint)CtlBuildingCmd.ECOMMONBUILDINGTYPE.ECBT_GATHER)!=null)
                {
                    CreateMakeSelect(@"你正在采集，确定要传送吗？", @"You are collecting, are you sure you want to transfer yourself?", 1, false).AddOption(@"确定",@"Yes, Go ahead", () => {
                        GlobalData.GetInstance.SendTaskQL(NEWEVENTID, 5000001, 1, 0);
                        GlobalData.GetInstance.enterTimer = Time.realtimeSinceStartup;
                    });
                }
                else
                {
                    GlobalData.GetInstance.SendTaskQL(NEWEVENTID, 5000001, 1, 0);
                    GlobalData.GetInstance.enterTimer = Time.realtimeSinceStartup;
                }
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(@"不在世界地图，不可传送", @"You can only send it on the world map.");
            }
        }
    }

    void OnGangFightClick(Menu par)
    {
        if (par.menuList.Count == 0)
            return;
        JumpMenu(par.menuList[0]);
    }


    void OnUnionInfoClick()
    {
        // Builds the info children on the first click only. UpdateUnionInfo always adds children,
        // so menuList[0] exists for the jump.
        if (unionInfo.menuList.Count <= 0)
        {
            UpdateUnionInfo();
        }
        JumpMenu(unionInfo.menuList[0]);
    }

    void OnUnionMemberClick()
    {
        // Rebuilds the rows on every click, so the current sort and filters always apply. It then
        // returns to the row index the menu last remembered.
        UpdateMember();
        if (unionMember.menuList.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"帮派成员不存在", "No gang member meet the requirements");
            return;
        }
        JumpMenu(unionMember.menuList[unionMember.curIndex]);
    }

    void OnLeaveUnionClick()
    {
        if (GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        // Leaving only happens through the confirm option, which calls SendLeaveUnionCmd; its own
        // checks run after confirmation.
        MakeSelect select=CreateMakeSelect(@"你确定离开帮派吗？离开后24小时内不能加入任何帮派", @"Are you sure to leave the gang? You can't join any gangs in 24 hours if you leave the gang");
        select.AddOption(@"确定", @"Yes,I'm sure", SendLeaveUnionCmd);
        select.IsAutoSpeak = false;
    }
    void OnApplyHandleClick()
    {
        // Clears the old rows before asking for the list, so stale applicants are not read out.
        // UpdateApplyHandle builds the new rows from mVecApplys.
        DelAllMenu(unionApply);
        NetClient.ClientSendCommand(new UnionClientCmd.stReqApplyListClientCmd
        {
        }, false);
    }

    /// <summary>
    /// Parses a gift-key page starting at unpackpos. The first byte holds the page in the high
    /// nibble and the list type in the low nibble; 0x21, for example, is page 2 of the used list.
    /// Then come the total key count and this page's count, both as ushort. Each key follows as a
    /// 32-byte string plus one tag byte.
    /// </summary>
    public void UpDateKey(byte[] msg, int unpackpos)
    {
        byte page = msg[unpackpos++];
        curCDKPage = (byte) (page>>4);
        curCDKType = (byte)(page & 0x0f);
        ushort totalKeyCount = CUtility.BytesToUshort(msg, ref unpackpos);
        // A total of zero keeps the old menus and only speaks that the list is empty. A page with
        // no entries is spoken as the last page and also leaves the menus untouched.
        if (totalKeyCount == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"列表为空", "No keys");
            return;
        }
        ushort countOfPage = CUtility.BytesToUshort(msg, ref unpackpos);
        if (countOfPage == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"已是最后一页", "it's the last page.");
            return;
        }
        cdkDic.Clear();
        var parMenu = curCDKType > 0?cdKeyUsed: cdKeyNew;
        DelAllMenu(parMenu);
        // From page 2 on, a previous-page entry is placed before the keys. Its click lowers
        // curCDKPage and asks the server for that page.
        if (curCDKPage > 1)
        {
            Menu lastPage = CreateMenu(string.Format(@"上一页，当前第{0}页",curCDKPage), string.Format(@"Last Page, now it's page {0}", curCDKPage),parMenu);
            lastPage.onclick = () =>
            {
                OnCDKeyClick(curCDKType, --curCDKPage);
            };
        }
        for (int i = 0; i < countOfPage; i++)
        {
            string cdKey = CUtility.BytesToString(msg, ref unpackpos, (ushort)32);
            byte flag = msg[unpackpos++];
            cdkDic[cdKey] = flag;
            Menu menuItem = CreateMenu((i + 1).ToString(), (i + 1).ToString(), parMenu);
            // Reads the tag from cdkDic when focused, so a SetKeyTag update is heard right away.
            // Only the values 1 and 0 add a tagged or untagged suffix.
            menuItem.onfocus = () =>
            {
                string CN1 = null, EN1 = null;
                if (cdkDic[cdKey] == 1)
                {
                    CN1 = @"，已标记";
                    EN1 = @",tagged";
                }
                else if (cdkDic[cdKey] == 0)
                {
                    CN1 = @"，未标记";
                    EN1 = @",untag";
                }
                GlobalBehaviour.GetInstance.PlayTts(string.Format(@"{0}，{1}", cdKey, CN1),string.Format(@"{0},{1}", cdKey, EN1));
            };
            // Every click sends stSetUnionCdkTag for this key with tag 0. The answer arrives
            // through SetKeyTag.
            menuItem.onclick = () =>
            {
                NetClient.ClientSendCommand(new UnionClientCmd.stSetUnionCdkTag
                {
                    key = cdKey,
                    tag = 0
                }, false);
            };
        }
        // A next-page entry appears while the page is below total / 20 + 1. With 45 keys, 45 / 20
        // + 1 = 3, so pages 1 and 2 get one and page 3 does not.
        if (curCDKPage < (totalKeyCount/20+1))
        {
            Menu nextPage = CreateMenu(string.Format(@"下一页，当前第{0}页", curCDKPage), string.Format(@"Next Page, now it's page {0}", curCDKPage), parMenu);
            nextPage.onclick = () =>
            {
                OnCDKeyClick(curCDKType, ++curCDKPage);
            };
        }
        // On pages after the first, index 0 is the previous-page entry, so focus skips it and goes
        // to the first key at index 1.
        if (curCDKPage > 1)
        {
            JumpMenu(parMenu.menuList[1]);
        }else if (!parMenu.IsEmpty){
            JumpMenu(parMenu.menuList[0]);
        }
    }

    /// <summary>
    /// Time.time of the last accepted ban or lift request, used by the 3-second throttle in
    /// CreateMenuJinyan.
    /// </summary>
    private float lastForbidTime = 0;

    /// <summary>
    /// Stores the new tag so the key's focus text changes. Any tag above 0 is confirmed aloud as
    /// tagged, and 0 as untagged.
    /// </summary>
    public void SetKeyTag(string key,byte tag)
	{
        cdkDic[key] = tag;
        if (tag > 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"增加标记", "tagged");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(@"取消标记", "untagged");
        }
    }

    /// <summary>
    /// Does nothing if seeMsg was never created. Otherwise focus goes to its only child, the
    /// message entry, which reads unionMessage when focused.
    /// </summary>
    public void OnUpdateMsg()
    {
        if (seeMsg == null)
        {
            return;
        }
        JumpMenu(seeMsg.menuList [0]);
    }

    public void UpdateMyUnionMember()
    {
        // Rebuilds only while focus is inside the member list. In any other case the next
        // OnUnionMemberClick rebuilds it anyway.
        if (IsFocusInMenu(unionMember))
        {
            UpdateMember();
        }
    }

    /// <summary>
    /// Deletes and recreates one row per member who passes the filters. Sort is called on the list
    /// object returned by memberSortList, so any other reader of that list sees the new order.
    /// </summary>
    void UpdateMember()
    {
        DelAllMenu(unionMember);
        List<GlobalData.CUnionMember> unionMemberList = GlobalData.GetInstance.memberSortList;
        unionMemberList.Sort(MemberSortByAll);


        bool[] cardSearch = GlobalData.GetInstance.GetCardSearch;
        for (int iCnt = 0; iCnt < unionMemberList.Count; iCnt++)
        {
            string CareerNm = null;
            GlobalData.CUnionMember member = unionMemberList[iCnt];
            // A member is hidden when the sexCheck flag at occupation % 2 is set. Otherwise the
            // career filter below is checked.
            if (!sexCheck[member.occupation % 2])
            {
                // Maps the occupation to its career slot by rounding occupation / 2 up.
                // Occupations 5 and 6 both give slot 3, which the settings menu names by card id
                // 6.
                int home = member.occupation % 2 == 0 ? (member.occupation / 2) : ((member.occupation + 1) / 2);
                if (cardSearch[home] || cardSearch[0])
                {
                    CareerNm = CTableManagerSys.GetCardBase((byte)member.occupation).strName;
                    Menu item = CreateMenu(null, null, unionMember);

                    // Online status text comes from OnLineStr. For an offline member, byStatus 0,
                    // the time since going offline is appended.
                    item.onfocus = () =>
                    {
                        string CN = CUtility.OnLineStr(member.byStatus, 0);
                        if (member.byStatus == 0)
                        {
                            CN = CN + CGameTime.Instance.GetTimeRemain(member.GetOffLineTime);
                        }
                        string szRemark = GlobalData.GetRelationRemark(member.dwCharID, member.memberName);
                        string tmpCN = (member.zhuansheng == 1 ? @"转生" : member.zhuansheng == 2 ?@"飞升":@"") + member.level;
                        string tmpEN = (member.zhuansheng == 1 ? @"Reincarnation " : member.zhuansheng == 2 ? @"Wing-soared" : @"") + member.level;
                        string sVocation1 = string.Format(@"{0}，{1}，等级{2}，{3}，{4}", szRemark, member.GetPosStr, tmpCN, CareerNm, CN);
                        string sVocation2 = string.Format(@"{0}, {1}, level {2}, {3}, {4}", szRemark, member.GetPosStr, tmpEN, CareerNm, CN);
                        GlobalBehaviour.GetInstance.PlayTts(sVocation1, sVocation2);
                    };
                    item.menuList = new List<Menu>();
                    // The player's own row gets a detail submenu with position, level, career,
                    // current and weekly contribution, last online time and join time. Every other
                    // row opens a user detail view instead.
                    if (member.dwCharID == GlobalData.GetInstance.RoleInfo.dwUserID)
                    {
                        Menu menu = CreateMenu(null, null, item);
                        menu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts(@"职位" + member.GetPosStr, "Member alias is " + member.GetPosStr);
                        };
                        menu = CreateMenu(null, null, item);
                        menu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts(@"等级" + (member.zhuansheng == 1 ? @"转生" : member.zhuansheng == 2 ? @"飞升" : @"") + member.level.ToString(), "Membership grade is " + (member.zhuansheng == 1 ? @"Reincarnation " : member.zhuansheng == 2 ? @"Wing-soared" : @"") + member.level.ToString());
                        };
                        menu = CreateMenu(null, null, item);
                        menu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts(@"门派" + CareerNm, "Faction is " + CareerNm);
                        };
                        menu = CreateMenu(null, null, item);
                        menu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts(@"当前贡献值" + member.curContribute.ToString(), "Current contribution value  is " + member.curContribute.ToString());
                        };
                        menu = CreateMenu(null, null, item);
                        menu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts(@"本周贡献值" + member.contribute.ToString(), "Contribution Value of this Week is " + member.contribute.ToString());
                        };
                        menu = CreateMenu(null, null, item);
                        menu.onfocus = () =>
                        {
                            string lastTime = CGameTime.Instance.GetCertainTime(member.lastOfflineTime);
                            string CN = string.Format(@"上次上线时间{0}", lastTime);
                            string EN = string.Format(@"Last time online is at {0}", lastTime);
                            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
                        };
                        {
                            string CN, EN;
                            // A join time of 0 is spoken with a fixed wording instead of being
                            // passed to GetCertainTime.
                            if (member.joinUnionTime == 0)
                            {
                                CN=@"加入帮派时间2022年以前";
                                EN = @"Time of joining gang is before 2022";
                            }
                            else
                            {
                                string tmp = CGameTime.Instance.GetCertainTime(member.joinUnionTime);
                                CN = string.Format(@"加入帮派时间{0}", tmp);
                                EN = string.Format(@"Time of joining gang is at {0}", tmp);
                            }
                            CreateMenu(CN, EN, item);
                        }
                        enumPosType posType = GlobalData.GetInstance.GetMyUnionPos;
                        
                        // Only ePosTypeOfficer and ePosTypePremier get the option to resign. It
                        // sends a power command for the player's own user id after confirmation.
                        if (posType == enumPosType.ePosTypeOfficer || posType == enumPosType.ePosTypePremier)
                        {
                            Menu quitPower = CreateMenu(@"辞去职位", @"Quit job", item);
                            quitPower.helpId = 30077;
                            quitPower.onclick = () =>
                            {
                                if (GlobalData.GetInstance.SetCancelSafe())
                                {
                                    return;
                                }
                                CreateMakeSure(@"你确定要辞去职务吗", @"Are you sure to qiut job", () =>
                                {
                                    NetClient.ClientSendCommand(new UnionClientCmd.stUnionMemberPowerClientCmd
                                    {
                                        dwUserID = GlobalData.GetInstance.RoleInfo.dwUserID,
                                        byPower = 1,
                                        byType = 2
                                    }, false);
                                });
                            };
                        }
                    }else
                    {
                        item.onclick = () =>
                        {
                            // Offline members are shown from the cached member data through
                            // SetInfo. Online members, byStatus 1, go through UserDetail.Create
                            // with their char id.
                            if (member.byStatus != 1)
                            {
                                GlobalBehaviour.GetInstance.LoadUI<UserDetail>().SetInfo(member);
                            }
                            else
                            {
                                UserDetail.Create(member.dwCharID, UserDetail.eUserInfo.eMainUser_union);
                            }
                        };
                    }
                    // Going back from a member row deletes every row and puts focus on the list
                    // menu itself. Opening it again goes through OnUnionMemberClick, which
                    // rebuilds the rows.
                    item.onback = () =>
                    {
                        DelAllMenu(unionMember);
                        JumpMenu(unionMember);
                    };
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the info children from the myUnion object. Most entries format their text only on
    /// focus, from the captured info object and the GlobalData counts. The shared CN and EN locals
    /// are only scratch space for each handler.
    /// </summary>
    public void UpdateUnionInfo()
    {
        UnionBaseInfo info = GlobalData.GetInstance.myUnion;
        DelAllMenu(unionInfo);
        CreateMenu("帮派名称" + info.unionName, "UnionName" + info.unionName, unionInfo);
        string CN, EN;
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            CN = string.Format(@"帮派等级{0}", info.dwlevel);
            EN = string.Format(@"Gang level {0}", info.dwlevel);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            CN = string.Format(@"帮主{0}", info.master);
            EN = string.Format(@"The Master is {0}", info.master);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            CN = string.Format(@"帮派公告，{0}", info.dwNote);
            EN = string.Format(@"Bulletin of the gang read that {0}", info.dwNote);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            CN = string.Format(@"帮派宣言，{0}", info.xuanyan);
            EN = string.Format(@"Declaration of the gang read that {0}", info.xuanyan);
            GlobalBehaviour.GetInstance.PlayTts(CN,EN);
        };
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            CN = string.Format(@"帮派资金{0}，今日获得{1}，今日获得上限{2}", info.dwMoney, info.dwDailyMoney, info.dwDailyMaxMoney);
            EN = string.Format(@"The gang funds is {0}, Today's growth is {1}, upper limit of today's growth is {2}", info.dwMoney, info.dwDailyMoney, info.dwDailyMaxMoney);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        // Speaks the daily fund deduction. Each of the first five levels adds 350 + i * 100, each
        // level above 5 adds 500, and elite gangs pay an eighth, rounded down. Level 3 gives 350 +
        // 450 + 550 = 1350. Level 7 gives 2750 + 2 * 500 = 3750. Elite level 1 gives 350 / 8 = 43.
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            int addMoney = 0;
            int limit = Mathf.Min(5, (int)info.dwlevel);
            for (int i = 0; i < limit; i++)
            {
                addMoney += 350 + i * 100;
            }
            if (info.dwlevel > 5)
                addMoney += ((int)info.dwlevel - 5) * 500;
            if (info.isEliteUnion)
                addMoney = addMoney / 8;
            GlobalBehaviour.GetInstance.PlayTts("今日扣除帮派资金：" + addMoney, "Deduction of gang funds today:" + addMoney);
        };

        Menu eliteMenu = CreateMenu(null, null, unionInfo);
        eliteMenu.onfocus = () =>
        {
            if (info.isEliteUnion)
                GlobalBehaviour.GetInstance.PlayTts(@"本帮为精英帮派，点击查看精英帮派说明", "Our gang is an elite gang, click to view the elite gang description");
            else if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster)
                GlobalBehaviour.GetInstance.PlayTts(@"本帮为普通帮派，点击转换为精英帮派", "Ordinary gang is an ordinary gang, click to convert to an elite gang");
            else
                GlobalBehaviour.GetInstance.PlayTts(@"本帮为普通帮派，点击查看精英帮派说明", "Our gang is an ordinary gang, click to view the elite gang description");
        };
        eliteMenu.onclick = () =>
        {
            // Only a master of a gang that is not elite gets the conversion dialog. Every other
            // click just speaks the description.
            if (!info.isEliteUnion && GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster)
                CreateMakeSure(@"转换为精英帮派需要当前帮派等级为1级，帮派成员数量不超过10人，转换后帮派成员数量上限将固定为10人，帮派维护资金和升级建筑所需资金降为普通帮派的八分之一，击杀元辰可获得1.2倍奖励，击杀野外BOSS可获得双倍通宝奖励，参加帮战可获得双倍参与奖励，可进入精英帮派专属蚁族巢穴，转换后将不能再转换为普通帮派，你确定要转换吗", "To convert to an elite Gang, the current Gang level is required being 1, and the number of gang members is no more than 10. After the conversion, the upper limit of the number of gang members will be fixed to 10. The gang funds needed for the maintenance and upgrading will be reduced to one eighth of that of the ordinary gang. Killing Yuanchen will get 1.2 times of the reward, killing the wild boss will get double Currency, you can get double participation reward when you participate in the Gang warfare, and you can enter the ant hole exclusive to elite gangs. After conversion, you can't convert to an ordinary gang. Are you sure you want to convert", () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    // Checks the gang level and dwMemberNum locally before sending. Both checks
                    // run after confirmation, inside the dialog callback.
                    if (info.dwlevel != 1)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(@"1级帮派才能转换为精英帮派", "Only level 1 gang can be converted into elite gang");
                        return;
                    }
                    if (GlobalData.GetInstance.dwMemberNum > 10)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(@"帮派成员数量不超过10人才能转换为精英帮派", "Only when the number of gang members does not exceed 10 can be converted into elite gang");
                        return;
                    }
                    NetClient.ClientSendCommand(new UnionClientCmd.stReqConvertEliteUnionClientCmd
                    {
                    }, false);
                });
            else
                GlobalBehaviour.GetInstance.PlayTts(@"普通帮派转换为精英帮派需要当前帮派等级为1级，帮派成员数量不超过10人，转换后帮派成员数量上限将固定为10人，帮派维护资金和升级建筑所需资金降为普通帮派的八分之一，击杀元辰可获得1.2倍奖励，击杀野外BOSS可获得双倍通宝奖励，参加帮战可获得双倍参与奖励，可进入精英帮派专属蚁族巢穴，转换后将不能再转换为普通帮派", "To convert to an elite Gang, the current Gang level is required being 1, and the number of gang members is no more than 10. After the conversion, the upper limit of the number of gang members will be fixed to 10. The gang funds needed for the maintenance and upgrading will be reduced to one eighth of that of the ordinary gang. Killing Yuanchen will get 1.2 times of the reward, killing the wild boss will get double Currency, you can get double participation reward when you participate in the Gang warfare, and you can enter the ant hole exclusive to elite gangs. After conversion, you can't convert to an ordinary gang.");
        };

        Menu menuBuild = CreateMenu("帮派建筑", "Gang building", unionInfo);
        menuBuild.helpId = 30076;
        CreateMenu(null, null, menuBuild).onfocus = () =>
        {
            CN = string.Format(@"青龙堂，等级{0}", info.qingLongLevel);
            EN = string.Format(@"QingLong level is {0}", info.qingLongLevel);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, menuBuild).onfocus = () =>
        {
            CN = string.Format(@"白虎堂，等级{0}", info.baiHuLevel);
            EN = string.Format(@"BaiHu level is {0}", info.baiHuLevel);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, menuBuild).onfocus = () =>
        {
            CN = string.Format(@"朱雀堂，等级{0}", info.zhuQueLevel);
            EN = string.Format(@"ZhuQue level is {0}", info.zhuQueLevel);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, menuBuild).onfocus = () =>
        {
            CN = string.Format(@"玄武堂，等级{0}", info.xuanWuLevel);
            EN = string.Format(@"XuanWu level is {0}", info.xuanWuLevel);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        CreateMenu(null, null, unionInfo).onfocus = () =>
        {
            string numOnline = string.Format(@"在线成员数量{0}", GlobalData.GetInstance.dwOnlineNum);
            string numInGang = string.Format(@"帮派成员数量{0}", GlobalData.GetInstance.dwMemberNum);
            string numLimit = string.Format(@"成员上限数量{0}", info.dwMaxMember);
            string numOnlineEn = string.Format(@"The number of members online is {0}", GlobalData.GetInstance.dwOnlineNum);
            string numInGangEn = string.Format(@"The number of members is {0}", GlobalData.GetInstance.dwMemberNum);
            string numLimitEn = string.Format(@"Maximum number of members is {0}", info.dwMaxMember);
            CN = string.Format(@"{0}，{1}，{2}", numOnline, numInGang, numLimit);
            EN = string.Format(@"{0}，{1}，{2}", numOnlineEn, numInGangEn, numLimitEn);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
    }

    public void UpdateApplyHandle()
    {
        // Noted before clearing so that, when the list was empty, focus moves onto the new
        // applicants even if it was not inside this menu.
        bool noMenu = unionApply.menuList.Count == 0;
        DelAllMenu(unionApply);
        List<UnionClientCmd.stUnionApplicant> myApplys = GlobalData.GetInstance.mVecApplys;

        for (int i = 0; i < myApplys.Count; i++)
        {
            var itemData = myApplys[i];
            string itemNm = CTableManagerSys.GetCardBase((byte)itemData.wdOccupation).strName;
            // {3} is the rebirth prefix and stands before the level {1}. For zhuansheng 1 at level
            // 80 the English text reads Level Reincarnation 80.
            string szTmp = string.Format(@"{0}，等级{3}{1}，{2}", itemData.pName, itemData.level, itemNm, itemData.zhuansheng == 1 ? @"转生" : itemData.zhuansheng == 2 ?@"飞升":@"");
            string szTmpEn = string.Format(@"{0}, Level {3}{1}, Faction {2}", itemData.pName, itemData.level, itemNm, itemData.zhuansheng == 1 ? @"Reincarnation " : itemData.zhuansheng == 2 ? @"Wing-soared" : @"");
            Menu applyItem = CreateMenu(szTmp, szTmpEn, unionApply);
            applyItem.menuList = new List<Menu>();
            // Checks the ADD_MEMBER power and SetCancelSafe on every click. The accept and reject
            // children are created on the first click only, because later clicks find them already
            // in menuList.
            applyItem.onclick = () =>
            {
                if (!GlobalData.GetInstance.IsManager(UnionClientCmd.UNIONPOWER.ADD_MEMBER, @"您不具备人事处理权", @"dealing with the application"))
                {
                    return;
                }
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }

                if (applyItem.menuList.Count == 0)
                {
                    CreateMenu(@"同意入帮", "Accept Appply", applyItem).onclick = () =>
                    {
                        SendHandApplyCmd(itemData, UnionClientCmd.applyState.ACCEPT_FOR_APPLY);
                    };

                    CreateMenu(@"拒绝入帮", "Reject Apply", applyItem).onclick = () =>
                    {
                        SendHandApplyCmd(itemData, UnionClientCmd.applyState.REFUSE_FOR_APPLY);
                        GlobalData.GetInstance.RemoveApply(itemData.dwCharID);
                    };
                }
                JumpMenu(applyItem.menuList[0]);
            };
        }

        // Focus moves to the first applicant when the list was empty before or focus is already
        // inside it, and there is at least one applicant. In every other case focus lands on the
        // application menu itself.
        if (noMenu || IsFocusInMenu(unionApply))
        {
            if (unionApply.menuList.Count > 0)
            {
                JumpMenu(unionApply.menuList[0]);
                return;
            }
        }
        JumpMenu(unionApply);
    }

    /// <summary>
    /// Sends the applicant's details with the chosen status, then deletes the row at
    /// unionApply.curIndex, the applicant whose accept or reject child was clicked. With rows left,
    /// focus moves to the same index clamped to the new end. For example, handling index 2 of 3
    /// leaves 2 rows, and focus moves to index 1.
    /// </summary>
    void SendHandApplyCmd(UnionClientCmd.stUnionApplicant itemData, UnionClientCmd.applyState type, byte dir = 0)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stApplyForAddUnionClientCmd
        {
            pName = itemData.pName,
            dwUnionID = GlobalData.GetInstance.myUnion.unionID,
            dwCharID = itemData.dwCharID,
            wdOccupation = itemData.wdOccupation,
            level = itemData.level,
            dwApplyTime = itemData.dwApplyTime,
            directAdd = dir,
            status = (byte)type
        }, false);
        int curMenu = unionApply.curIndex;
        DelMenu(unionApply.menuList[curMenu]);
        if (unionApply.menuList.Count == 0)
        {
            JumpMenu(unionApply);
            return;
        }

        if (curMenu > unionApply.menuList.Count - 1)
        {
            curMenu = unionApply.menuList.Count - 1;
        }
        JumpMenu(unionApply.menuList[curMenu]);
    }

    void AgreeOrRejectAllApply(UnionClientCmd.applyState type)
    {
        List<UnionClientCmd.stUnionApplicant> myApplys = GlobalData.GetInstance.mVecApplys;
        for (int i = 0; i < myApplys.Count; i++)
        {
            SendHandApplyCmd(myApplys[i], type);
        }
    }
    void SendHanleApplySet(UnionClientCmd.eUNIONDO type)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stSetUnionAutoprocessClientCmd
        {
            status = (byte)type
        }, false);
    }

    /// <summary>
    /// Callback for the note input in Init. The entered text is sent unchanged under the Note_Note
    /// type.
    /// </summary>
    void SendNoteCmd(string note)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stNoteUnionClientCmd
        {
            type = (byte)UnionClientCmd.Note_UnionType.Note_Note,
            noteBuf = note
        }, false);
    }

    /// <summary>
    /// Rebuilds the auction entries from the list passed in. An empty list speaks a text taken from
    /// the phrase table and puts focus on the auction menu itself. Each entry carries a 1-based
    /// number in its label, while the 0-based byteIdx is what the bid commands send as idx.
    /// </summary>
    internal void onRecvWareHouseItemList(List<UnionWarehouseItem> listItem)
    {
        DelAllMenu(menuWarehouse);
        if (listItem.Count == 0)
        {
            string tmp = CTableManagerSys.GetYuyanbaoDes(62126);
            GlobalBehaviour.GetInstance.PlayTts(tmp);
            JumpMenu(menuWarehouse,false);
            return;
        }

        byte itemCounter=0;
        foreach (var item in listItem)
        {
            byte byteIdx = itemCounter;
            itemCounter++;
            var item_count = item.item_count;
            var base_price = item.base_price;
            ObjectBase ob = CTableManagerSys.GetObjectBase((uint)item.item_id);
            // The remaining time counts down from 24 hours after create_time and is worked out on
            // each focus. For example, create_time 1000 and a current timestamp of 50000 give
            // 87400 - 50000 = 37400 seconds. Zero or less is spoken as 0.
            var timer = (uint)item.create_time + 24*3600;

            Menu menuItem = CreateMenu(string.Format("{4}{1}{0}个，底价{2}帮贡{3}，剩余时间", item.item_count, ob.strName, item.base_price, item.user.Count==0?"":"，已参与竞拍，出价" + item.user[0].money + "帮贡",byteIdx + 1),
                string.Format("{4}: {0} {1}, base price: {2} Gang contribution{3}, remain time: ", item.item_count, ob.strName, item.base_price, item.user.Count == 0 ? "" : ", bade : "+item.user[0].money+ " Gang contribute", byteIdx + 1), menuWarehouse);
            menuItem.onfocus = () =>
            {
                string szTimeRemain = @"0";
                long iTimeRemain = (int)(timer - CGameTime.Instance.GetTimestamp());
                if(iTimeRemain > 0)
                {
                    szTimeRemain = CGameTime.Instance.GetTimeRemain((uint)iTimeRemain);
                }
                GlobalBehaviour.GetInstance.PlayTts(menuItem.name + szTimeRemain);
            };
            // When item.user is empty, the entry offers a bid field filled with the base price and
            // a submit button. Otherwise it offers cancelling, which sends op 1 with the stored
            // bid in user[0].money.
            if (item.user.Count == 0)
            {
                MenuInputField appliterContent = CreateMenuInputField(@"我的出价", @"My bid", menuItem, 8, InputField.ContentType.IntegerNumber, item.base_price.ToString(),true);
                Menu menuApply = CreateMenu(@"确定出价", "Submit bid", menuItem);
                menuApply.onclick = () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    uint dwMyPrice = 1;
                    // TryParse refuses empty text, anything that is not digits, negative numbers
                    // and values above uint.MaxValue, and in each case the player is asked for a
                    // correct bid.
                    if (!uint.TryParse(appliterContent.text, out dwMyPrice))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(@"请输入正确的出价", "Please enter the correct bid .");
                        return;
                    }
                    NetClient.ClientSendCommand(new stUnionWareHouseAuctionHighPrice
                    {
                        idx = byteIdx,
                        itemId = ob.dwID,
                        itemCount = (uint)item_count,
                        basePrice = (uint)base_price,
                        myPrice = dwMyPrice,
                    }, false);
                };
            }
            else
            {
                Menu menuApply = CreateMenu(@"取消出价", "Cancel the bid", menuItem);
                menuApply.onclick = () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    NetClient.ClientSendCommand(new stUnionWareHouseAuctionHighPrice
                    {
                        op = 1,
                        idx = byteIdx,
                        itemId = ob.dwID,
                        itemCount = (uint)item_count,
                        basePrice = (uint)base_price,
                        myPrice = (uint)item.user[0].money,
                    }, false);
                };
            }
        }
        JumpMenu(menuWarehouse.menuList[0]);
    }

    /// <summary>
    /// Callback for the declaration input. It sends the same note command as SendNoteCmd, but with
    /// the Note_XuanYan type.
    /// </summary>
    void SendXuanYanCmd(string note)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stNoteUnionClientCmd
        {
            type = (byte)UnionClientCmd.Note_UnionType.Note_XuanYan,
            noteBuf = note
        }, false);
    }

    /// <summary>
    /// Refused when IsGovernPower(ePosTypeGeneral) holds and memberSortList has more than one
    /// member. If currealId equals this union's id, the gang voice channel is left before the leave
    /// command is sent.
    /// </summary>
    void SendLeaveUnionCmd()
    {
        if (GlobalData.GetInstance.IsGovernPower(enumPosType.ePosTypeGeneral)&& GlobalData.GetInstance.memberSortList.Count > 1)
        {
            GlobalBehaviour.GetInstance.PlayTts(@"您有职务在身，无法离开帮派", "You serve as an important position, and you can't leave the gang");
            return;
        }
        if (GlobalBehaviour.GetInstance.currealId == GlobalData.GetInstance.myUnion.unionID)
        {
            RoleController.GetInstance.QuitGangVoice();
        }

        NetClient.ClientSendCommand(new UnionClientCmd.stUnionMemberLeaveClientCmd
        {
        }, false);
    }

    /// <summary>
    /// Asks for one page of gift keys. The reply is handled by UpDateKey, which rebuilds cdKeyNew
    /// or cdKeyUsed depending on type.
    /// </summary>
    private void OnCDKeyClick(byte type,byte page)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stReqUnionCdkList
        {
            type = type,
            page = page,
        }, false);
    }

    void GetLeaveName()
    {
        bool bUseEn = GlobalBehaviour.GetInstance.UseEnglish;

        string tmpName = @"离开帮派";
        if (bUseEn) tmpName = "Leave Gang";

        if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster)
        {
            tmpName = @"解散帮派";
            if (bUseEn)
                tmpName = "Dissmiss Gang";
        }
        GlobalBehaviour.GetInstance.PlayTts(tmpName);
    }
    string GetAutoHandleApply(byte type)
    {
        bool bUseEn = GlobalBehaviour.GetInstance.UseEnglish;

        string strRet = null;
        switch ((UnionClientCmd.eUNIONDO)type)
        {
            case UnionClientCmd.eUNIONDO.NOPROCESS:
                strRet = bUseEn ? "The owner decides all applications" : @"帮主决定所有申请";
                break;
            case UnionClientCmd.eUNIONDO.ATUOACCEPT:
                strRet = bUseEn ? "Automatically pass all applications" : @"自动通过所有申请";
                break;
            case UnionClientCmd.eUNIONDO.AUTOREFUCE:
                strRet = bUseEn ? "Automatically reject all applications" : @"自动拒绝所有申请";
                break;
        }
        return strRet;
    }

    /// <summary>
    /// Comparison for List.Sort. A return of 1 places data1 after data2, so every key below sorts
    /// descending: position type, rebirth tier, level, weekly contribution and online status. Which
    /// keys count depends on sortType, and 0 uses all of them. Ties fall through to the next key
    /// and finally to string.Compare on the names.
    /// </summary>
    private int MemberSortByAll(GlobalData.CUnionMember data1, GlobalData.CUnionMember data2)
    {
        // A null on either side, or the same character on both sides, compares equal.
        if (data1 == null || data2 == null || data1.dwCharID == data2.dwCharID)
        {
            return 0;
        }
        if (sortType == 0 || sortType == 2)
        {
            if (data1.memberPosType != data2.memberPosType)
            {
                if (data1.memberPosType <= data2.memberPosType)
                {
                    return 1;
                }
                return -1;
            }
        }
        if (sortType == 0 || sortType == 1)
        {
            // Rebirth tier is compared before level. With sortType 1, a tier-1 member at level 90
            // comes before a tier-0 member at level 100, because the tier differs and 1 is
            // greater.
            if (data1.zhuansheng != data2.zhuansheng)
            {
                if (data1.zhuansheng <= data2.zhuansheng)
                {
                    return 1;
                }
                return -1;
            }
        }
        if (sortType == 0 || sortType == 1)
        {
            if (data1.level != data2.level)
            {
                if (data1.level <= data2.level)
                {
                    return 1;
                }
                return -1;
            }
        }
        if (sortType == 0 || sortType == 3)
        {
            if (data1.contribute != data2.contribute)
            {
                if (data1.contribute <= data2.contribute)
                {
                    return 1;
                }
                return -1;
            }
        }
        if (sortType == 0 || sortType == 4)
        {
            if (data1.byStatus != data2.byStatus)
            {
                if (data1.byStatus <= data2.byStatus)
                {
                    return 1;
                }
                return -1;
            }
            // Only for offline-time sorting, when both members are offline, the one with the
            // larger lastOfflineTime, who went offline more recently, comes first.
            if (sortType == 4 && data1.byStatus == 0 && data2.byStatus == 0)
            {
                if (data1.lastOfflineTime <= data2.lastOfflineTime)
                {
                    return 1;
                }
                return -1;
            }
        }
        return string.Compare(data1.memberName, data2.memberName);
    }
}
