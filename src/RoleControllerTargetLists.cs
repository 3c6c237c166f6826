/*
 * Drives spoken navigation through target lists: team members, monsters, NPCs, nearby players and
 * enemy players. Each list has a left step and a right step. A step moves a stored index, clamps
 * it at the ends, plays a cue sound and has the chosen entry speak itself. Every step writes
 * curListLargeType and curListType[1] so PlayCurListName can later announce the active list. The
 * monster, NPC, player and enemy steps keep the last chosen object and re-find its index with
 * IndexOf, so the position follows that object when the shared list changes between steps.
 * GetTargetPos builds the distance, direction and height text used when a team member is spoken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class RoleController : FightRole
{
    #region 播报
    /// <summary>
    /// 播放当前列表大类名称
    /// </summary>
    private void PlayCurListName()
    {
        // Category 3 speaks a name and returns before curListType is indexed, so no entry of
        // curListType is read for this category.
        if (curListLargeType == 3)
        {
            //当前为选择播报玩家
            GlobalBehaviour.GetInstance.PlayTts(GetNameStr(curName));
            return;
        }

        // The case key packs category and sub-type as category*100 + subType. For example,
        // category 1 with curListType[1] == 2 gives 102, the enemy player list. A key that matches
        // no case speaks nothing.
        switch (curListLargeType * 100 + curListType[(int)curListLargeType])
        {
            case 0:
                GlobalBehaviour.GetInstance.PlayTts("任务列表", "Task list");
                break;
            case 1:
                GlobalBehaviour.GetInstance.PlayTts("自定义导航列表", "Custom navigation list");
                break;
            case 100:
                GlobalBehaviour.GetInstance.PlayTts("队员列表", "Team member list");
                break;
            case 101:
                GlobalBehaviour.GetInstance.PlayTts("怪物列表", "Monster list");
                break;
            case 102:
                GlobalBehaviour.GetInstance.PlayTts("敌对玩家列表", "Enemy Player list");
                break;
            case 103:
                GlobalBehaviour.GetInstance.PlayTts("NPC列表", "NPC list");
                break;
            case 104:
                GlobalBehaviour.GetInstance.PlayTts("玩家列表", "Player list");
                break;
            // Each chat and message list resets curChatIndex to 0 when announced, so reading
            // starts again from the first record of the newly named list.
            case 200:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("附近聊天记录列表", "Region message list");
                break;
            case 201:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("队伍聊天记录列表", "Team message list");
                break;
            case 202:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("帮派聊天记录列表", "Gang message list");
                break;
            case 203:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("世界聊天记录列表", "World message list");
                break;
            case 204:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("广播记录列表", "Broad message list");
                break;
            case 205:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("系统记录列表", "System message list");
                break;
            case 206:
                curChatIndex = 0;
                GlobalBehaviour.GetInstance.PlayTts("快捷发送列表", "Quick send list");
                break;
        }
    }

    /// <summary>
    /// Sets the active category to 4. PlayCurListName names only categories 0 to 3.
    /// </summary>
    public void ResetListLargeType()
    {
        curListLargeType = 4;
    }
    #endregion

    #region 通用
    /// <summary>
    /// 获取目标点距离及方位
    /// </summary>
    /// <param name="target"></param>
    /// <param name="cn"></param>
    /// <param name="en"></param>
    public void GetTargetPos(Vector3 target, ref string cn, ref string en)
    {
        //距离
        int distance = (int)Mathf.Sqrt((target.x - transform.position.x) * (target.x - transform.position.x) + (target.z - transform.position.z) * (target.z - transform.position.z));

        // Distance uses only the horizontal X/Z plane and is truncated to an int, so height does
        // not count. For example, dx = 3 and dz = 4 gives 5 meters. Text is appended to the
        // caller's ref strings, so anything already in them is kept in front.
        cn += distance + "米";
        en += distance + " meters ";

        //方位
        float angle = Vector3.SignedAngle(Vector3.forward, new Vector3(target.x - transform.position.x, 0, target.z - transform.position.z), Vector3.up);
        // The signed angle runs from world +Z around the up axis, in -180..180, with +X at +90
        // (east) and -X at -90 (west). Each cardinal and diagonal direction covers about ±5
        // degrees around its angle, and the wider bands between them read as "X by Y". For
        // example, 60° falls in 50..85 and reads "east by north". The first test joins both ends
        // of the range for south.
        if (angle <= -175 || angle >= 175)
        {
            cn += "南";
            en += " south";
        }
        else if (angle < -140)
        {
            cn += "南偏西";
            en += " south by west";
        }
        else if (angle <= -130)
        {
            cn += "西南";
            en += " west south";
        }
        else if (angle < -95)
        {
            cn += "西偏南";
            en += " west by south";
        }
        else if (angle <= -85)
        {
            cn += "西";
            en += " west";
        }
        else if (angle < -50)
        {
            cn += "西偏北";
            en += " west by north";
        }
        else if (angle <= -40)
        {
            cn += "西北";
            en += " west north";
        }
        else if (angle < -5)
        {
            cn += "北偏西";
            en += " north by west";
        }
        else if (angle <= 5)
        {
            cn += "北";
            en += " north";
        }
        else if (angle < 40)
        {
            cn += "北偏东";
            en += " north by east";
        }
        else if (angle <= 50)
        {
            cn += "东北";
            en += " east north";
        }
        else if (angle < 85)
        {
            cn += "东偏北";
            en += " east by north";
        }
        else if (angle <= 95)
        {
            cn += "东";
            en += " east";
        }
        else if (angle < 130)
        {
            cn += "东偏南";
            en += " east by south";
        }
        else if (angle <= 140)
        {
            cn += "东南";
            en += " east south";
        }
        else if (angle < 175)
        {
            cn += "南偏东";
            en += " south by east";
        }

        //高度
        int distanceY = (int)(target.y - transform.position.y);
        // The height difference is truncated toward zero. A target 0.7 up gives 0 and adds no
        // height phrase; one 1.5 below gives -1 and reads "1 meters down".
        if (distanceY > 0)
        {
            cn += "上" + distanceY + "米";
            en += ", " + distanceY + " meters up";
        }
        else if (distanceY < 0)
        {
            cn += "下" + (-distanceY) + "米";
            en += ", " + (-distanceY) + " meters down";
        }
        // Plays a cue sound at the target's world position, so it is heard from the direction of
        // the target as well as described.
        AudioManager.GetInstance.PlayAudio("Sound/Tips/target", AudioManager.AudioType.twonormal, target);
    }
    #endregion

    #region 队员列表
    /// <summary>
    /// 队员列表 左 （向上切换，越来越小
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void LeftInTeamMemberList(bool isMost = false)
    {
        // Index 0 in the team list is the player's own character. Indices 1..Count map to
        // teamMemberList[index - 1], so the last valid index equals teamMemberList.Count.
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
        // Marks the team member list (category 1, sub-type 0) as active, so a later
        // PlayCurListName call announces "Team member list".
        curListLargeType = 1;
        curListType[1] = 0;
        if (isMost)
        {
            // Jumping to the top lands on index 0, the player's own entry.
            curTeamMemberListIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            // Stepping above the top stays at 0. It speaks the player's own info and returns
            // early, so SpeakTeamMemberInfo and its selection logic are not run here.
            curTeamMemberListIndex--;
            if (curTeamMemberListIndex < 0)
            {
                curTeamMemberListIndex = 0;
                SpeakInfo(0, false);
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            // Pulls a stale index back into range when the team has shrunk since the last step.
            // For example, index 5 with 3 members becomes 4 and is then clamped to 3.
            if (curTeamMemberListIndex > GlobalData.GetInstance.teamMemberList.Count)
            {
                curTeamMemberListIndex = GlobalData.GetInstance.teamMemberList.Count;
            }
        }
        // Called with select false, so browsing with left and right only speaks the entry and
        // never changes the current target.
        SpeakTeamMemberInfo(curTeamMemberListIndex, false);
    }

    /// <summary>
    /// 队员列表 右 （向下切换，越来越大
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void RightInTeamMemberList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
        if (isMost)
        {
            // With 3 members the indices are 0..3, so jumping to the end sets 3, the last member.
            curTeamMemberListIndex = GlobalData.GetInstance.teamMemberList.Count;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            curTeamMemberListIndex++;
            // Stepping past the last member holds the index at Count and plays the edge sound. The
            // last member is spoken again.
            if (curTeamMemberListIndex > GlobalData.GetInstance.teamMemberList.Count)
            {
                curTeamMemberListIndex = GlobalData.GetInstance.teamMemberList.Count;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
        }
        SpeakTeamMemberInfo(curTeamMemberListIndex, false);
    }

    private void SpeakTeamMemberInfo(int index, bool select = true)
    {
        // The team list is marked active before the range check, so an out-of-range index still
        // switches the category.
        curListLargeType = 1;
        curListType[1] = 0;
        // An index above Count returns without speaking and leaves curTeamMemberListIndex
        // unchanged.
        if (index > GlobalData.GetInstance.teamMemberList.Count) return;
        curTeamMemberListIndex = index;
        // Index 0 speaks the player's own info. With select true and the team selection preference
        // on, it also targets the player's own character.
        if (curTeamMemberListIndex == 0)
        {
            SpeakInfo(0, false);
            if (select && GamePrefs.IsTeamMemSel)
            {
                SelectSelf();
            }
        }
        else
        {
            // Entry N of the spoken list reads teamMemberList[N - 1] because index 0 is reserved
            // for self.
            GlobalData.TeamMember tempData = GlobalData.GetInstance.teamMemberList[curTeamMemberListIndex - 1];

            string cn = string.Empty;
            string en = string.Empty;

            string name = string.Empty;
            string hp = string.Empty;
            string level = string.Empty;
            string card = string.Empty;
            string map = string.Empty;
            string state = string.Empty;
            string distancePos = string.Empty;
            string pos = string.Empty;

            name = tempData.name;
            card = CTableManagerSys.GetCardName(tempData.cardId);

            // GetTargetPos is called with map as its Chinese string and distancePos as its English
            // string. Each therefore receives the location text in one language.
            if (tempData.IsVecLegal)
                GetTargetPos(tempData.transform.position, ref map, ref distancePos);
            else
            {
                // When the stored position cannot be used, the location comes from a player found
                // by this member's name. If no such player is found, a fixed "not in the current
                // scene" text is used in both languages.
                PlayerController pc;
                if (PlayerController.FindPlayerByName(tempData.name, out pc))
                    GetTargetPos(pc.transform.position, ref map, ref distancePos);
                else
                {
                    map = "不在当前地图";
                    distancePos = "Not at the current scene";
                }
            }

            string cookLevel = string.Empty;
            string cookLevelEn = string.Empty;
            // The cooking state is added only when the copy ID equals 11020 and extra is positive.
            if (GlobalData.GetInstance.GetCopyID == 11020 && tempData.extra > 0)
            {
                // extra packs two fields: the bits above the low four give t, and the low four
                // bits give i. The mask parses as 1 << 4, then - 1, giving 15, because & binds
                // looser than -. For example, extra 35 (0x23) gives t = 2 and i = 3, which reads
                // "Cleaned " followed by GetCookName(3).
                byte t = (byte)(tempData.extra >> 4);
                byte i = (byte)(tempData.extra & (1 << 4) - 1);
                // Only t values 2 and 3 add a prefix. Any other t leaves just the name from
                // GetCookName.
                if (t == 2)
                {
                    cookLevel = "清洗过的";
                    cookLevelEn = "Cleaned ";
                }
                else if (t == 3)
                {
                    cookLevel = "切过的";
                    cookLevelEn = "Shredded ";
                }

                string temp = GlobalData.GetInstance.GetCookName(i);
                cookLevel += temp;
                cookLevelEn += temp;
            }

            // The parts are built in only one language, chosen by UseEnglish. The same strings are
            // later appended to both cn and en.
            if (GlobalBehaviour.GetInstance.UseEnglish)      //英文播报处理
            {
                hp = string.Format("HP {0}, Max HP {1}", tempData.hp, tempData.maxhp);
                // The rebirth prefix is left out when the map ID equals 70. Elsewhere, zhuansheng
                // 1 or 2 selects the prefix and other values add none.
                if (GlobalData.GetInstance.GetMapID != 70)
                {
                    if (tempData.zhuansheng == 1)    //转生
                        level = "Reincarnation ";
                    else if (tempData.zhuansheng == 2)    //飞升
                        level = "Wing-soared ";
                }
                level += "Level " + tempData.level;

                pos = distancePos;
                state = cookLevelEn;
                // Buffs are read from the last entry to the first. Buffs with no table entry, and
                // buffs whose special type is Bst_CenterOff, are left out of the spoken state.
                for (int i = tempData.buffList.Count - 1; i >= 0; i--)
                {
                    BuffBase bb = CTableManagerSys.GetBuffBase(tempData.buffList[i]);
                    if (bb != null && bb.bySpecial != (int)Buff.BuffSpType.Bst_CenterOff)
                    {
                        // In English, state parts are separated by spaces, and a space is added
                        // only when some text is already present.
                        if (state.Length > 0) state += " ";
                        state += bb.strName;
                    }
                }

                // The member is called the leader when the stored team ID equals this member's ID.
                if (GlobalData.GetInstance.teamId == tempData.id)
                {
                    if (state.Length > 0) state += " ";
                    state += "Leader";
                }
            }
            else
            {
                hp = string.Format("生命{0}，上限{1}", tempData.hp, tempData.maxhp);
                if (GlobalData.GetInstance.GetMapID != 70)
                {
                    if (tempData.zhuansheng == 1)    //转生
                        level = "转生";
                    else if (tempData.zhuansheng == 2)    //飞升
                        level = "飞升";
                }
                level += tempData.level + "级";

                pos = map;
                state = cookLevel;
                // In Chinese, buff names and the leader marker are joined with no separator,
                // following the cooking prefix.
                for (int i = tempData.buffList.Count - 1; i >= 0; i--)
                {
                    BuffBase bb = CTableManagerSys.GetBuffBase(tempData.buffList[i]);
                    if (bb != null && bb.bySpecial != (int)Buff.BuffSpType.Bst_CenterOff)
                    {
                        state += bb.strName;
                    }
                }

                if (GlobalData.GetInstance.teamId == tempData.id)
                {
                    state += "队长";
                }
            }

            // Slots 1 to 6 hold name, HP, level, card, position and state; slots 0 and 7 are
            // empty. The user's SpeakTargetSetting lists slot numbers in the order they should be
            // spoken.
            string[] temps = new string[] { string.Empty, name, hp, level, card, pos, state, string.Empty };
            List<byte> list = GamePrefs.SpeakTargetSetting;
            for (int i = 0; i < list.Count; i++)
            {
                // A separator is written only between two non-empty parts. For example, settings
                // [1, 0, 2] speak the name, then one comma, then HP, because empty slot 0 adds
                // neither text nor a separator.
                if (cn.Length > 0 && temps[list[i]].Length > 0)
                {
                    cn += "，";
                    en += ", ";
                }
                cn += temps[list[i]];
                en += temps[list[i]];
            }

            // PlayTts receives both strings, which here hold the same text.
            GlobalBehaviour.GetInstance.PlayTts(cn, en);

            if (select && GamePrefs.IsTeamMemSel)
            {
                // Selection looks the member up by name among the visible players. A member who is
                // not visible is spoken but not targeted.
                PlayerController pc = PlayerController.showPlayerList.Find(x => x.name.Equals(GlobalData.GetInstance.teamMemberList[curTeamMemberListIndex - 1].name));
                if (pc != null)
                {
                    SelectTarget(pc);
                }
            }
        }
    }
    #endregion

    #region 怪物列表
    /// <summary>
    /// 怪物列表 左 （向上切换，越来越小
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void LeftInMonsterList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
        // Marks the monster list (sub-type 1) as active.
        curListLargeType = 1;
        curListType[1] = 1;

        // With no monsters, the index resets to 0 and the edge sound plays. The "list is empty"
        // speech is skipped when the step comes from the keyboard.
        if (NpcController.showMonsterList.Count == 0)
        {
            curMonsterListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("怪物列表为空", "Monster list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            curMonsterListIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            // Re-syncs with the monster last spoken, so the step is relative to that monster even
            // if the list was reordered. If that monster has left the list, the stored index is
            // used instead. For example, if the last monster now sits at index 4, a left step
            // lands on 3.
            if (NpcController.showMonsterList.Contains(curMonster))
            {
                curMonsterListIndex = NpcController.showMonsterList.IndexOf(curMonster);
            }
            // The upper clamp handles a stored index left too large after the list shrank.
            curMonsterListIndex--;
            if (curMonsterListIndex < 0)
            {
                curMonsterListIndex = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            else if (curMonsterListIndex >= NpcController.showMonsterList.Count)
            {
                curMonsterListIndex = NpcController.showMonsterList.Count - 1;
            }
        }
        // The chosen monster is kept in curMonster so the next step can find it again by IndexOf.
        curMonster = NpcController.showMonsterList[curMonsterListIndex];
        curMonster.SpeakInfo(curMonsterListIndex);
    }

    /// <summary>
    /// 怪物列表 右 （向下切换，越来越大
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void RightInMonsterList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
        // The right step mirrors the left step, with the end of the list at Count - 1.
        curListLargeType = 1;
        curListType[1] = 1;

        if (NpcController.showMonsterList.Count == 0)
        {
            curMonsterListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("怪物列表为空", "Monster list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            // Jumping to the end selects the last monster and still plays the edge sound.
            curMonsterListIndex = NpcController.showMonsterList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            if (NpcController.showMonsterList.Contains(curMonster))
            {
                curMonsterListIndex = NpcController.showMonsterList.IndexOf(curMonster);
            }
            // Stepping past the last monster keeps the index at Count - 1, so the last monster is
            // spoken again.
            curMonsterListIndex++;
            if (curMonsterListIndex >= NpcController.showMonsterList.Count)
            {
                curMonsterListIndex = NpcController.showMonsterList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
        }
        curMonster = NpcController.showMonsterList[curMonsterListIndex];
        curMonster.SpeakInfo(curMonsterListIndex);
    }
    #endregion

    #region Npc列表
    /// <summary>
    /// NPC列表 左 （向上切换，越来越小
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void LeftInNpcList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
        curListLargeType = 1;
        // Marks the NPC list (sub-type 3) as active.
        curListType[1] = 3;

        if (NpcController.showNpcList.Count == 0)
        {
            curNpcListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("Npc列表为空", "NPC list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            curNpcListIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            if (NpcController.showNpcList.Contains(curNpc))
            {
                curNpcListIndex = NpcController.showNpcList.IndexOf(curNpc);
            }
            curNpcListIndex--;
            if (curNpcListIndex < 0)
            {
                curNpcListIndex = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            else if (curNpcListIndex >= NpcController.showNpcList.Count)
            {
                curNpcListIndex = NpcController.showNpcList.Count - 1;
            }
        }
        curNpc = NpcController.showNpcList[curNpcListIndex];
        // curNpcId is stored together with curNpc.
        curNpcId = curNpc.id;

        // An NPC whose GameObject is inactive is removed from the shared list, and the same step
        // is retried. Each retry removes one entry, so the empty-list check ends the recursion at
        // the latest once the list is empty.
        if (!curNpc.gameObject.activeInHierarchy)
        {
            // After the removal, curNpc is no longer in the list, so the retry steps from the
            // stored index. That lands on the entry before the removed one. For example, removing
            // B from [A, B, C] at index 1 then lands on A.
            NpcController.showNpcList.RemoveAt(curNpcListIndex);
            LeftInNpcList(isMost, isKeyBoard);
            return;
        }

        curNpc.SpeakInfo(curNpcListIndex);
    }

    /// <summary>
    /// NPC列表 右 （向下切换，越来越大
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void RightInNpcList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
        curListLargeType = 1;
        // Marks the NPC list (sub-type 3) as active, as the left step does.
        curListType[1] = 3;

        if (NpcController.showNpcList.Count == 0)
        {
            curNpcListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("Npc列表为空", "NPC list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            curNpcListIndex = NpcController.showNpcList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            if (NpcController.showNpcList.Contains(curNpc))
            {
                curNpcListIndex = NpcController.showNpcList.IndexOf(curNpc);
            }
            curNpcListIndex++;
            if (curNpcListIndex >= NpcController.showNpcList.Count)
            {
                curNpcListIndex = NpcController.showNpcList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
        }
        curNpc = NpcController.showNpcList[curNpcListIndex];
        curNpcId = curNpc.id;

        // The same removal and retry as the left step applies to an inactive NPC.
        if (!curNpc.gameObject.activeInHierarchy)
        {
            NpcController.showNpcList.RemoveAt(curNpcListIndex);
            // The entries after the removed one shift down by one. Decrementing first means the
            // retry's increment lands on the entry that took the removed one's slot. For example,
            // removing B from [A, B, C] at index 1 lands on C.
            curNpcListIndex--;
            RightInNpcList(isMost, isKeyBoard);
            return;
        }

        curNpc.SpeakInfo(curNpcListIndex);
    }
    #endregion

    #region 玩家列表
    /// <summary>
    /// Holds the last spoken player or pet, so the next step can re-find its position by IndexOf.
    /// </summary>
    private CharacterBase curPlayer { get; set; }

    /// <summary>
    /// 玩家列表 左 （向上切换，越来越小
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void LeftInPlayerList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
        curListLargeType = 1;
        // Marks the player list (sub-type 4) as active. It reads showPlayerAndPetList, which holds
        // both players and pets.
        curListType[1] = 4;

        if (PlayerController.showPlayerAndPetList.Count == 0)
        {
            curPlayerListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("玩家列表为空", "Player list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        if (isMost)
        {
            curPlayerListIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            // Re-syncs with the entry last spoken, as the monster list does. If that entry is
            // gone, the stored index is used.
            if (PlayerController.showPlayerAndPetList.Contains(curPlayer))
            {
                curPlayerListIndex = PlayerController.showPlayerAndPetList.IndexOf(curPlayer);
            }
            curPlayerListIndex--;
            if (curPlayerListIndex < 0)
            {
                curPlayerListIndex = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            else if (curPlayerListIndex >= PlayerController.showPlayerAndPetList.Count)
            {
                curPlayerListIndex = PlayerController.showPlayerAndPetList.Count - 1;
            }
        }
        curPlayer = PlayerController.showPlayerAndPetList[curPlayerListIndex];
        // The entry is spoken only when it is not null.
        if (curPlayer != null)
        {
            curPlayer.SpeakInfo(curPlayerListIndex);
        }
    }

    /// <summary>
    /// 玩家列表 右 （向下切换，越来越大
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void RightInPlayerList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
        curListLargeType = 1;
        curListType[1] = 4;

        if (PlayerController.showPlayerAndPetList.Count == 0)
        {
            curPlayerListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("玩家列表为空", "Player list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            curPlayerListIndex = PlayerController.showPlayerAndPetList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            if (PlayerController.showPlayerAndPetList.Contains(curPlayer))
            {
                curPlayerListIndex = PlayerController.showPlayerAndPetList.IndexOf(curPlayer);
            }
            curPlayerListIndex++;
            if (curPlayerListIndex >= PlayerController.showPlayerAndPetList.Count)
            {
                curPlayerListIndex = PlayerController.showPlayerAndPetList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
        }
        // The right step speaks the chosen entry without a null check.
        curPlayer = PlayerController.showPlayerAndPetList[curPlayerListIndex];
        curPlayer.SpeakInfo(curPlayerListIndex);
    }
    #endregion

    #region 敌对玩家列表
    /// <summary>
    /// 敌对玩家列表 左 （向上切换，越来越小
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void LeftInEnemyPlayerList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
        curListLargeType = 1;
        // Marks the enemy list (sub-type 2) as active. It navigates enemyPlayerAndPetList, which
        // holds both enemy players and pets.
        curListType[1] = 2;

        if (PlayerController.enemyPlayerAndPetList.Count == 0)
        {
            curEnemyPlayerListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("敌对玩家列表为空", "Enemy player list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            curEnemyPlayerListIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            if (PlayerController.enemyPlayerAndPetList.Contains(curEnemyPlayer))
            {
                curEnemyPlayerListIndex = PlayerController.enemyPlayerAndPetList.IndexOf(curEnemyPlayer);
            }
            curEnemyPlayerListIndex--;
            if (curEnemyPlayerListIndex < 0)
            {
                curEnemyPlayerListIndex = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            else if (curEnemyPlayerListIndex >= PlayerController.enemyPlayerAndPetList.Count)
            {
                curEnemyPlayerListIndex = PlayerController.enemyPlayerAndPetList.Count - 1;
            }
        }
        curEnemyPlayer = PlayerController.enemyPlayerAndPetList[curEnemyPlayerListIndex];
        // Enemy entries are spoken with a second argument of true, unlike the other lists.
        curEnemyPlayer.SpeakInfo(curEnemyPlayerListIndex, true);
    }

    /// <summary>
    /// 敌对玩家列表 右 （向下切换，越来越大
    /// </summary>
    /// <param name="isMost">是否到头</param>
    private void RightInEnemyPlayerList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
        curListLargeType = 1;
        curListType[1] = 2;

        if (PlayerController.enemyPlayerAndPetList.Count == 0)
        {
            curEnemyPlayerListIndex = 0;
            if (!isKeyBoard)
            {
                GlobalBehaviour.GetInstance.PlayTts("敌对玩家列表为空", "Enemy player list is empty");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }

        if (isMost)
        {
            // Jumping to the end selects the last enemy entry and plays the edge sound.
            curEnemyPlayerListIndex = PlayerController.enemyPlayerAndPetList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
        {
            if (PlayerController.enemyPlayerAndPetList.Contains(curEnemyPlayer))
            {
                curEnemyPlayerListIndex = PlayerController.enemyPlayerAndPetList.IndexOf(curEnemyPlayer);
            }
            curEnemyPlayerListIndex++;
            if (curEnemyPlayerListIndex >= PlayerController.enemyPlayerAndPetList.Count)
            {
                curEnemyPlayerListIndex = PlayerController.enemyPlayerAndPetList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
        }
        curEnemyPlayer = PlayerController.enemyPlayerAndPetList[curEnemyPlayerListIndex];
        curEnemyPlayer.SpeakInfo(curEnemyPlayerListIndex, true);
    }
    #endregion
}
