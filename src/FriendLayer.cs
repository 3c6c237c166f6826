/*
 * Builds a spoken friends screen: a top-level row of menus for friends, a friend filter,
 * recommended players, incoming friend requests, the blacklist and adding by ID, each read out
 * through text-to-speech on focus. Init creates the menus and filter toggles once, then
 * OnFriendUpdate rebuilds the friend, request and blacklist children from GlobalData's relation
 * tables. Filter toggles don't rebuild at once; they store OnFriendUpdate in updateAction, which
 * OnMenuClick runs the next time a list menu is clicked. Request actions rebuild through
 * UpdateCurList, which restores focus, and RefreshSearch with OnReserchBack fills the recommended
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendLayer : UIBase
{
 
    
    /// <summary>
    /// Top-level menus whose children are deleted and recreated, by OnFriendUpdate for friends,
    /// requests and blacklist, and by OnReserchBack for recommended players.
    /// </summary>
    Menu friendMenu;
    Menu questMenu;
    Menu badMenu;
    Menu addFriendMenu;

    /// <summary>
    /// Time.realtimeSinceStartup of the last search sent by RefreshSearch; it starts at zero, so a
    /// call in the first five seconds after startup is refused.
    /// </summary>
    float mLastRefreshTime;
    

    /// <summary>
    /// A rebuild put off by the filter toggles; OnMenuClick runs it once and clears it, so several
    /// toggle changes cost a single rebuild.
    /// </summary>
    System.Action updateAction;
    private class FriendMenu
    {
        Menu menu;
        RelationClientCmd.stRelation relation;
    }
    Dictionary<uint, FriendMenu> relDic = new Dictionary<uint, FriendMenu>();

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Friend", AudioManager.AudioType.twonormal);
        friendMenu = CreateMenu("好友列表", "Friends List", null);
        friendMenu.onfocus = () => {
            int online, total;
            // Counts are taken at focus time from the global table, so they follow changes made
            // since the list was built.
            GetFriendNum(out online, out total);
            GlobalBehaviour.GetInstance.PlayTts("好友列表，" + online + "人在线，共" + total + "人", "Friends List, online: " + online + ", total: " + total);
            
            
        };

        friendMenu.helpId = 30063;
        friendMenu.menuList = new List<Menu>();
        friendMenu.onclick = () => {
            OnMenuClick("好友列表为空", "Friends list is empty");
        };

        // sexCheck must exist before the setting's focus handler and OnFriendUpdate read it; both
        // flags start false, so nobody is hidden by gender at first.
        sexCheck = new bool[2];
        // Slot 0 of this shared array means show every faction; slot i for i >= 1 covers the
        // faction whose card is looked up as i * 2. The toggles write straight into it, so the
        // choice is kept in GlobalData beyond this screen.
        var searchs = GlobalData.GetInstance.FriendSearch;
        var friendSetting = CreateMenu(null, null, null);
        friendSetting.helpId = 30064;
        friendSetting.onfocus = () =>
        {
            var str = string.Empty;
            var enStr = string.Empty;
            if (searchs[0])
            {
                str = "好友成员显示全部职业，";
                enStr = "Show all friends,";
            }
            else
            {
                str = "好友显示";
                enStr = "Friends show Faction that is ";
                int number = 0;
                // Only ticked slots whose card exists are spoken and counted.
                for (int i = 1; i < searchs.Length; ++i)
                {
                    if (searchs[i])
                    {
                        CardBase card = CTableManagerSys.GetCardBase((byte)(i * 2));
                        if (card != null)
                        {
                            string name = card.strName;
                            str += name + "，";
                            enStr += name + ",";
                            number++;
                        }
                    }
                }
                // When the counted factions reach 8, the list is replaced by the show-all wording.
                if (number == 8)
                {
                    str = "好友成员显示全部职业，";
                    enStr = "Show all friends,";
                }
            }

            // The two toggles below switch each other off, so at most one flag is set and the
            // else-if covers both.
            if (sexCheck[0])
            {
                str += "男性，";
                enStr += "Male,";
            }
            else if (sexCheck[1])
            {
                str += "女性，";
                enStr += "Female,";
            }

            GlobalBehaviour.GetInstance.PlayTts(str + "点击切换", enStr + "click to switch");
        };
        // Indexed like searchs, so func[i] is the toggle for slot i.
        var func = new MenuToggle[searchs.Length];
        func[0] = CreateMenuToggle("显示全部职业", "Show all menber", null, friendSetting);
        func[0].isOn = searchs[0];
        // Switching show-all on unticks every faction and switching it off ticks every faction,
        // keeping slot 0 the opposite of the rest.
        func[0].onclick = () => {
            searchs[0] = func[0].isOn;
            for (int i = 1; i < searchs.Length; ++i)
            {
                searchs[i] = !func[0].isOn;
                func[i].isOn = !func[0].isOn;
            }

            updateAction = OnFriendUpdate;
        };
        for (int i = 1; i < searchs.Length; ++i)
        {
            // Copy of i for the closures; C# shares one for-loop variable across iterations, so
            // capturing i would give every handler its final value.
            int id = i;
            CardBase card = CTableManagerSys.GetCardBase((byte)(id * 2));
            if (card != null)
            {
                string str = card.strName;
                func[id] = CreateMenuToggle("好友显示" + str, "Friends show " + str, null, friendSetting);
                func[id].isOn = searchs[id];
                func[id].onclick = () =>
                {
                    searchs[id] = func[id].isOn;
                    // Ticking a faction turns show-all off; unticking returns early if another
                    // faction is still ticked, and otherwise turns show-all back on. E.g. only
                    // slot 3 ticked, untick it: the loop finds no other, so slot 0 becomes true.
                    if (func[id].isOn)
                    {
                        searchs[0] = false;
                        func[0].isOn = false;
                    }
                    else
                    {
                        for (int j = 1; j < searchs.Length; ++j)
                        {
                            if (searchs[j] && j != id)
                                return;
                        }
                        searchs[0] = true;
                        func[0].isOn = true;
                    }

                    updateAction = OnFriendUpdate;
                };
            }
        }

        var sexTog1 = CreateMenuToggle("性别男", "Male", null, friendSetting);
        var sexTog2 = CreateMenuToggle("性别女", "Female", null, friendSetting);
        // Male and Female exclude each other: turning one on while the other is on switches the
        // other off, in both the toggle and sexCheck.
        sexTog1.onclick = () =>
        {
            sexCheck[0] = sexTog1.isOn;
            if (sexTog1.isOn && sexTog2.isOn)
            {
                sexCheck[1] = !sexTog1.isOn;
                sexTog2.isOn = !sexTog1.isOn;
            }

            updateAction = OnFriendUpdate;
        };
        sexTog2.onclick = () =>
        {
            sexCheck[1] = sexTog2.isOn;
            if (sexTog1.isOn && sexTog2.isOn)
            {
                sexCheck[0] = !sexTog2.isOn;
                sexTog1.isOn = !sexTog2.isOn;
            }

            updateAction = OnFriendUpdate;
        };

        addFriendMenu = CreateMenu("推荐玩家", "Add Friends", null);
        addFriendMenu.helpId = 30065;
        addFriendMenu.menuList = new List<Menu>();
        // Clicking sends a search through RefreshSearch; the results are laid out by
        // OnReserchBack.
        addFriendMenu.onclick = RefreshSearch;
        

        questMenu = CreateMenu("好友申请", "Friend Apply", null);
        questMenu.onfocus = () => {
            // Reads the global request table at focus time.
            GlobalBehaviour.GetInstance.PlayTts(questMenu.name + "，共" + GlobalData.GetInstance.mQusetRelation.Count + "项", questMenu.name + ", total: " + GlobalData.GetInstance.mQusetRelation.Count);
        };

        questMenu.helpId = 30066;
        questMenu.menuList = new List<Menu>();
        questMenu.onclick = () => {
            OnMenuClick("申请列表为空", "The application list is empty.");
        };
        

        badMenu = CreateMenu("黑名单", "BlackList", null);
        badMenu.onfocus = () => {
            // The count is of the blacklist children built by the last OnFriendUpdate.
            GlobalBehaviour.GetInstance.PlayTts(badMenu.name + "，共" + badMenu.menuList.Count + "人，上限50", badMenu.name + ", total: " + badMenu.menuList.Count + ", upper limit: 50");
        };

        badMenu.helpId = 30067;
        badMenu.menuList = new List<Menu>();
        badMenu.onclick = () => {
            OnMenuClick("黑名单列表为空", "Blacklist is empty");
        };
        

        var addMenu = CreateMenu("输入ID添加好友", "Add new friend by ID", null);
        addMenu.helpId = 30068;
        // Limited to 10 characters of integer input, yet the click handler still parses, since
        // 9999999999 exceeds uint.MaxValue (4294967295) and a leading minus also fails uint
        // parsing.
        var addId = CreateMenuInputField("玩家ID", "Player ID", addMenu, 10, InputField.ContentType.IntegerNumber, "");

         
        CreateMenu("发送申请", "Sending application", addMenu).onclick = () => {
            if (string.IsNullOrEmpty(addId.text))
            {
                GlobalBehaviour.GetInstance.PlayTts("输入ID不能为空", "ID input box cannot be empty");
                return;
            }

            uint value = 0;
            if (!uint.TryParse(addId.text, out value))
            {
                GlobalBehaviour.GetInstance.PlayTts("请输入正确的玩家ID", "Please enter the correct player ID");
                return;
            }

            // The request carries an empty name and only the parsed ID.
            GlobalData.GetInstance.AddAsFriend(string.Empty, value);
        };


        // Fills the lists once so the first focus has entries to report.
        OnFriendUpdate();
        FocusCurMenu();
    }

    /// <summary>
    /// Shared by the three list menus: runs any pending filter rebuild first, so the jump lands in
    /// the refreshed list, then enters the current top-level menu at its remembered index, or
    /// speaks the given message when it has no children.
    /// </summary>
    void OnMenuClick(string cn, string en)
    {
        if (updateAction != null)
        {
            updateAction();
            updateAction = null;
        }
        if (CurMenu.menuList.Count > 0)
        {
            int idx = CurMenu.curIndex;
            JumpMenu(CurMenu.menuList[idx]);
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        }
    }
    void GetFriendNum(out int online, out int total)
    {
        // Counts only FRIEND relations, so blacklisted entries in the same table are left out; any
        // online value above zero counts as online.
        online = total = 0;
        
        foreach (var pair in GlobalData.GetInstance.mFriendRelation.Values)
        {
            if (GlobalData.GetInstance.IsRelation(pair.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                ++total;
                if (pair.online > 0)
                    ++online;
            }
        }
    }


    /// <summary>
    /// The top-level menu now selected in baseMenu, or null while baseMenu has no list.
    /// </summary>
    Menu CurMenu
    {
        get
        {
            if (baseMenu.menuList == null)
                return null;
            return baseMenu.menuList[baseMenu.curIndex];
        }
    }
    /// <summary>
    /// Recreates every child of the friend, request and blacklist menus from GlobalData; the
    /// faction and gender filters apply only to friends.
    /// </summary>
    void OnFriendUpdate()
    {
        DelAllMenu(friendMenu);
        DelAllMenu(questMenu);
        DelAllMenu(badMenu);
        
        var searchValue = GlobalData.GetInstance.FriendSearch;
        // Order: online before offline (false sorts before true), then the XIANLV, JIEBAI, MASTER
        // and STUDENT flags in that order, special attention, higher friendValue, higher
        // userlevel, and lower user ID as the last tiebreak. The new dictionary is filled in this
        // order and replaces mFriendRelation.
        var sortDictionary = GlobalData.GetInstance.mFriendRelation.OrderBy(pair => pair.Value.online == 0)
                                   .ThenByDescending(pair => GlobalData.GetInstance.IsRelation(pair.Value.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV))
                                   .ThenByDescending(pair => GlobalData.GetInstance.IsRelation(pair.Value.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI))
                                   .ThenByDescending(pair => GlobalData.GetInstance.IsRelation(pair.Value.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
                                   .ThenByDescending(pair => GlobalData.GetInstance.IsRelation(pair.Value.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
                                   .ThenByDescending(pair => GlobalData.GetRelationConfig(pair.Key).specialAttention)
                                   .ThenByDescending(pair => pair.Value.friendValue)
                                   .ThenByDescending(pair => pair.Value.userlevel)
                                   .ThenBy(pair => pair.Key)
                                   .ToDictionary(pair => pair.Key, pair => pair.Value);
        GlobalData.GetInstance.mFriendRelation.Clear();
        GlobalData.GetInstance.mFriendRelation = sortDictionary;
        foreach (var relation in sortDictionary.Values)
        {
            if (GlobalData.GetInstance.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                // An even profession gives 0 and an odd one 1; a set sexCheck at that index hides
                // the entry. The variable is then reused as the faction slot: professions 5 and 6
                // both give slot 3, as (5+1)/2 and 6/2.
                var sex = relation.profession % 2;
                if (sexCheck[sex])
                {
                    continue;
                }
                if(sex == 0)
                    sex = relation.profession / 2;
                else
                    sex = (relation.profession + 1) / 2;

                // Hidden unless its faction slot is ticked or show-all is on.
                if (!searchValue[sex] && !searchValue[0])
                    continue;

                
                Menu temp = CreateMenu(null, null, friendMenu);
                // Remark and special-attention config are looked up on each focus, not when the
                // menu is built.
                temp.onfocus = () => {


                    var jiebai = GlobalData.GetInstance.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI);
                    var master = GlobalData.GetInstance.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER);
                    var student = GlobalData.GetInstance.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT);
                    var xianlv = GlobalData.GetInstance.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV);

                    var tempStr = string.Empty;
                    var apDesc = string.Empty;

                    if (jiebai)
                    {
                        tempStr += "，结拜";
                        // An odd profession is read as Brother, an even one as Sister.
                        apDesc += relation.profession % 2 == 1 ? ", Brother" : ",Sister";
                    }
                    if (master)
                    {
                        tempStr += "，师父";
                        apDesc += ", Master";
                    }
                    if (student)
                    {
                        tempStr += "，徒弟";
                        apDesc += ", Apprentice";
                    }
                    if (xianlv)
                    {
                        tempStr += "，仙侣";
                        apDesc += ", Lover";
                    }
                    if (GlobalData.GetRelationConfig(relation.userid).specialAttention)
                    {
                        tempStr += "，特别关注";
                        apDesc += ", Attention";
                    }
                    var card = CTableManagerSys.GetCardBase(relation.profession);
                    var career = card == null ? "" : card.strName;
                    
                    var onlineStr = CUtility.OnLineStr(relation.online, relation.lastOfflineTime);
                    

                    // zhuansheng 1 or 2 prefixes the level, e.g. 2 with level 80 reads 飞升80 or
                    // Wing-soared80; any other value adds nothing.
                    var newName = relation.zhuansheng == 1 ? "转生" : relation.zhuansheng == 2 ? "飞升" : "";
                    var levelStr = newName + relation.userlevel;

                    var EnzhuanSheng = relation.zhuansheng == 1 ? "Reincarnation " : relation.zhuansheng == 2 ? "Wing-soared" : "";
                    var EnLevelStr = EnzhuanSheng + relation.userlevel;
                    var remark = GlobalData.GetRelationRemark(relation.userid);
                    string userName;
                    // A non-blank remark replaces the player's name.
                    if (!string.IsNullOrWhiteSpace(remark))
                        userName = remark;
                    else
                        userName = relation.name;
                    // Slot {5} carries activity only for STUDENT or MASTER ties, STUDENT taking
                    // precedence; string.Format renders the null argument as empty.
                    string str = string.Format("{0}，{1}，等级{2}，{3}，亲密度{4}{5}{6}", userName, onlineStr, levelStr, career, relation.friendValue,
                            student ? "，此徒弟拜师后获得总活跃度" + relation.studenValue : master ? "，拜师后获得总活跃度" + GlobalData.GetInstance.studentValue : null, tempStr);
                    string enStr = string.Format("{0},{1}, level {2}, {3}, intimacy {4}{5}{6}", userName, onlineStr,
                        EnLevelStr, career, relation.friendValue,
                            student ? ", total activity value this apprentice gained: " + relation.studenValue : master ? ", total activity value gained after apprenticeship: " + GlobalData.GetInstance.studentValue : null, apDesc);

                    GlobalBehaviour.GetInstance.PlayTts(str,enStr);
                };
                temp.menuList = new List<Menu>();
                temp.onclick = () =>
                {
                    // An online value of exactly 1 opens details by user ID through
                    // UserDetail.Create; any other value shows the stored relation through
                    // SetInfo.
                    if (relation.online != 1)
                        GlobalBehaviour.GetInstance.LoadUI<UserDetail>().SetInfo(relation);
                    else
                        UserDetail.Create(relation.userid, UserDetail.eUserInfo.eMainUser_friend);
                };
                
            }
            else if (GlobalData.GetInstance.IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            {
                // Blacklisted players are listed in the sorted order but without the friend
                // filters.
                Menu temp = CreateMenu(null, null, badMenu);
                temp.menuList = new List<Menu>();
                temp.onfocus = () => { OnNonFriendFocus(relation); };
                temp.onclick = () =>
                {
                    if (relation.online != 1)
                        GlobalBehaviour.GetInstance.LoadUI<UserDetail>().SetInfo(relation);
                    else
                        UserDetail.Create(relation.userid, UserDetail.eUserInfo.eMainUser_friend);
                };
                
            }
        }

        // Requests come from mQusetRelation with no filtering or sorting.
        foreach (var relation in GlobalData.GetInstance.mQusetRelation.Values)
        {
            Menu temp = CreateMenu(null, null, questMenu);
            temp.menuList = new List<Menu>();
            temp.onfocus = () => { OnNonFriendFocus(relation); };
            // Shared by the three actions; only the request type differs, 2 to accept and 3 to
            // refuse.
            byte opType = 1;
            Menu agree = CreateMenu("同意", "Accept", temp, 0);
            agree.onclick = () =>
            {
                // When IsCrossServer(true) reports true, accepting does nothing and the request
                // stays in the table.
                if (GlobalData.GetInstance.IsCrossServer(true))
                {
                    return;
                }
                byte reqType = 2;
                GlobalData.GetInstance.SendRelationOp(relation.name, relation.userid, opType, reqType);
                GlobalData.GetInstance.mQusetRelation.Remove(relation.userid);
                UpdateCurList();
            };

            Menu refuse = CreateMenu("拒绝", "Reject", temp, 0);
            refuse.onclick = () =>
            {
                byte reqType = 3;
                GlobalData.GetInstance.SendRelationOp(relation.name, relation.userid, opType, reqType);
                GlobalData.GetInstance.mQusetRelation.Remove(relation.userid);
                UpdateCurList();
            };

            Menu badRere = CreateMenu("加入黑名单", "Add to the blacklist", temp, 0);
            badRere.onclick = () =>
            {
                byte reqType = 3;
                GlobalData.GetInstance.SendRelationOp(relation.name, relation.userid, opType, reqType);
                GlobalData.GetInstance.mQusetRelation.Remove(relation.userid);
                UpdateCurList();

                // Refuses just as Reject does, then sends the blacklist command with the player's
                // current relation type from mFriendRelation, or 0 when they have no entry.
                byte oldtype = 0;
                if (GlobalData.GetInstance.mFriendRelation.ContainsKey(relation.userid))
                {
                    oldtype = GlobalData.GetInstance.mFriendRelation[relation.userid].type;
                }
                GlobalData.GetInstance.SendBadCmd(relation.name, relation.userid, oldtype, "him");
            };
        }
    }
    /// <summary>
    /// Rebuilds the lists after a change and, if focus was below the top level, puts it back at the
    /// same index in the current top-level menu.
    /// </summary>
    public void UpdateCurList()
    {
        Menu sel = null;
        Menu cur = CurMenu;
        if (cur == null)
            return;
        if (cur.menuList == null)
            cur.menuList = new List<Menu>();
        // Keeps the selected child before the rebuild replaces it, so the check below can tell
        // whether focus sat inside that child's submenu.
        if (addFriendMenu != null && cur.menuList.Count > 0)
        {
            sel = cur.menuList[cur.curIndex];
        }
        OnFriendUpdate();
        // Focus is only restored when it was somewhere below the top level.
        if (!IsFocusInMenu(baseMenu))
        {
            if (addFriendMenu != null && cur.menuList.Count > 0)
            {
                // Focus was among the old item's actions, so it goes to the first action of the
                // item now at the same index; otherwise to that item, or to the top menu itself
                // when its list is now empty.
                if (sel != null && IsFocusInMenu(sel))
                {
                    JumpMenu(cur.menuList[cur.curIndex].menuList[0]);
                }
                else
                {
                    JumpMenu(cur.menuList[cur.curIndex]);
                }
            }
            else
            {
                JumpMenu(cur);
            }
        }
    }
    /// <summary>
    /// Speaks name, online state, level and faction for request, blacklist and search entries; a
    /// profession with no card leaves the entry silent. Zero is passed as the offline time, unlike
    /// the friend entries.
    /// </summary>
    void OnNonFriendFocus(RelationClientCmd.stRelation relation)
    {
        var card = CTableManagerSys.GetCardBase(relation.profession);
        if (card == null)
            return;
        var onlineStr = CUtility.OnLineStr(relation.online, 0);
        var cn = card.strName;

        var newName = (relation.zhuansheng == 1 ? "转生" : relation.zhuansheng == 2 ? "飞升" : "");
        var lvStr = newName + relation.userlevel;

        var EnzhuanSheng = relation.zhuansheng == 1 ? "Reincarnation " : relation.zhuansheng == 2 ? "Wing-soared" : "";
        var EnLevelStr = EnzhuanSheng + relation.userlevel;

        string str = string.Format("{0}，{1}，等级{2}，{3}", relation.name, onlineStr, lvStr, cn);
        string enStr = string.Format("{0},{1},level {2}, Faction {3}", relation.name, onlineStr, EnLevelStr, cn);

        GlobalBehaviour.GetInstance.PlayTts(str,enStr);
    }

    /// <summary>
    /// Sends an online-player search at most once per 5 seconds of real time; e.g. last sent at
    /// 12.0, a click at 15.5 is refused and one at 17.0 is sent and becomes the new mark.
    /// </summary>
    public void RefreshSearch()
    {
        if (Time.realtimeSinceStartup - mLastRefreshTime >= 5.0f)
        {
            mLastRefreshTime = Time.realtimeSinceStartup;
            RelationClientCmd.stSearchOnlineClientCmd cmd = new RelationClientCmd.stSearchOnlineClientCmd();
            NetClient.ClientSendCommand(cmd);
        }
        else
            GlobalBehaviour.GetInstance.PlayTts("操作太频繁了", "The operation is too frequent.");
    }

    /// <summary>
    /// Replaces the recommended list with one item per returned player, then moves focus to the
    /// item at the menu's current index.
    /// </summary>
    public void OnReserchBack(RelationClientCmd.stRelation[] info)
    {
        if (addFriendMenu != null)
        {
            DelAllMenu(addFriendMenu);
            for (int i = 0; i < info.Length; ++i)
            {
                // Per-iteration copy captured by the focus and click handlers.
                RelationClientCmd.stRelation temp = info[i];
                var item = CreateMenu(null, null, addFriendMenu);
                item.onfocus = () =>
                {
                    OnNonFriendFocus(temp);
                };
                item.onclick = () =>
                {
                    if(temp.online != 1)
                        GlobalBehaviour.GetInstance.LoadUI<UserDetail>().SetInfo(temp);
                    else
                        UserDetail.Create(temp.userid, UserDetail.eUserInfo.eMainUser_friend);
                };
            }
            JumpMenu(addFriendMenu.menuList[addFriendMenu.curIndex]);
        }
    }

    /// <summary>
    /// Gender filter flags, [0] set by the Male toggle and [1] by Female; OnFriendUpdate hides an
    /// entry when the flag at its profession's parity is set.
    /// </summary>
    bool[] sexCheck;

    /// <summary>
    /// Alt with Left or Right moves ank.curIndex by 10 while focus is inside one of the three
    /// lists, plays the edge sound when the new index reaches either end, then refocuses.
    /// </summary>
    protected override void KeyBoardEvent()
    {
        base.KeyBoardEvent();
        // The Alt handling runs only when JoystickInput.anyJoyDown is set.
        if (!JoystickInput.anyJoyDown)
        {
            return;
        }

        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (IsFocusInMenu(friendMenu) || IsFocusInMenu(questMenu) || IsFocusInMenu(badMenu))
                {
                    ank.curIndex -= 10;
                    AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
                    if (ank.curIndex <= 0)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                    }
                    FocusCurMenu();
                }
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (IsFocusInMenu(friendMenu) || IsFocusInMenu(questMenu) || IsFocusInMenu(badMenu))
                {
                    ank.curIndex += 10;
                    AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
                    if (ank.curIndex >= ank.menuList.Count - 1)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                    }
                    FocusCurMenu();
                }
            }
        }
    }
}
