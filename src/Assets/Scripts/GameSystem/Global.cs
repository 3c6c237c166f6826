/*
 * Keeps the client's copy of player state that the server pushes: timed buffs, the two skill
 * schemes and the six-slot skill bar, the pet dictionaries, the team roster and its pending
 * requests, and award lists. Each handler updates shared fields such as normalBuffList, keySkill,
 * selectSkillArray, SkillMode, teamMemberList and teamId, then refreshes the matching UI layer
 * only if it is open. teamId holds the leader's user id, or 0 when the player has no team.
 * UpdateCarrySkill rebuilds the skill bar from activeSkillList, so it relies on UpdateSkillList
 * having filled that list first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using dreamland;
using ProtoBuf;
using Map = dreamland.Map;

public partial class GlobalData
{
    /// <summary>
    /// Searches normalBuffList linearly by state id. When nothing matches, FirstOrDefault gives a
    /// default pair whose Key is null, so callers get null.
    /// </summary>
    public ItemClientCmd.State GetNormalState(uint state)
    {
        return normalBuffList.FirstOrDefault(x => x.Key.state == state).Key;
    }

    public void AddNormalBuff(ItemClientCmd.State buff)
    {
        // A buff is identified by its state id, not by the object. A repeat state updates the
        // stored entry's time and result, refreshes its timestamp, and returns before the UI
        // refresh and the sound cues, so the cues play only the first time.
        var prev= GetNormalState(buff.state);
        if (prev != null)
        {
            prev.time = buff.time;
            prev.result = buff.result;
            normalBuffList[prev] = Time.realtimeSinceStartup;
            return;
        }

        // The value stored with each buff is Time.realtimeSinceStartup at insertion, which keeps
        // running even when the game time scale is changed.
        normalBuffList.Add(buff, Time.realtimeSinceStartup);
        var layer = GlobalBehaviour.GetInstance.GetUILayer<RoleAttrLayer>();
        if (layer != null)
        {
            layer.UpdateStateList();
        }

        if (buff.state == 214)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/NoDurability", AudioManager.AudioType.twonormal);
            GlobalBehaviour.GetInstance.PlayMsgTts("你有装备耐久不足20，装备耐久降低到0后装备属性将失效，请及时前往装备界面进行修理", "You have the equipment witch less than 20 durability. The equipment property will be invalid when the equipment durability is reduced to 0. Please go to the equipment interface in time for repair.");
        }
        else if (buff.state == 221)
        {
            // A zero result starts the slider sound on the role's transform, and only while the
            // role exists and has hp above 0. The state id is passed along, and RemoveNormalBuff
            // calls StopAudio with the same id 221.
            if (buff.result == 0)
            {
                if (RoleController.GetInstance != null)
                {
                    if (RoleController.GetInstance.hp > 0)
                    {
                        AudioManager.GetInstance.PlaySlider("Sound/Tips/boxslider", AudioManager.AudioType.twonormal, RoleController.GetInstance.transform, buff.state, buff.time);
                    }
                }
            }
            else
            {
                // Only the upper 32 bits of result pick the sound. For example, (11028 << 32) | 5
                // shifts down to 11028 and plays the cutup clip. Values other than the three
                // listed play nothing.
                uint result = (uint) (buff.result >> 32);
                if (result == 11024)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/clean", AudioManager.AudioType.twoenvironment, RoleController.GetInstance.transform, (uint) buff.state);
                }
                else if (result == 11028)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/cutup", AudioManager.AudioType.twoenvironment, RoleController.GetInstance.transform, (uint) buff.state);
                }
                else if (result == 11052)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/cook", AudioManager.AudioType.twoenvironment, RoleController.GetInstance.transform, (uint) buff.state);
                }
            }
        }
    }

    /// <summary>
    /// The UI refresh happens only when a buff was actually removed. The stop call for id 221 runs
    /// either way, so the sound also stops when the buff was never stored.
    /// </summary>
    public void RemoveNormalBuff(ushort buffid)
    {
        var state = GetNormalState(buffid);
        if (state != null)
        {
            normalBuffList.Remove(state);
            RoleAttrLayer layer = GlobalBehaviour.GetInstance.GetUILayer<RoleAttrLayer>();
            if (layer != null)
            {
                layer.UpdateStateList();
            }
        }

        if (buffid == 221)
        {
            AudioManager.GetInstance.StopAudio(buffid);
        }
    }
    public void SwitchSkillMode()
    {
        // Returns silently while the skill function is not open. The cooldown below applies only
        // after this check passes.
        if (false == IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_jineng))
            return;

        // Switching has a 5 second cooldown measured with Time.time. If the last switch was at
        // 100.0 and now is 102.3, the remaining 2.7 is cast to uint, so 2 is passed to
        // GetTimeRemain and spoken, or a plain cue plays if that preference is off.
        if (Time.time - switchSkillTime < 5f)
        {
            if (GamePrefs.IsSpeakSkillPropTime.IsOn)
            {
                string s = CGameTime.Instance.GetTimeRemain((uint) (switchSkillTime + 5f - Time.time));
                GlobalBehaviour.GetInstance.PlayTts(s + "后才可以切换", "It can be switched in " + s);
            }
            else
            {
                AudioManager.GetInstance.PlayAudio("Sound/System/cantuse", AudioManager.AudioType.twonormal);
            }

            return;
        }

        // On map 70 the switch is refused before anything is sent, so the cooldown timestamp stays
        // as it was.
        if (GetMapID == 70)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不能切换技能方案", "Skills Program cannot be switched in the current scene");
            return;
        }
        ItemClientCmd.stEquipSkillClientCmd cmd = new ItemClientCmd.stEquipSkillClientCmd();
        // Asks for the other scheme. SkillMode 0 sends action 3 with selectSkillArray[1], and any
        // other mode sends action 2 with selectSkillArray[0]. In UpdateCarrySkill, action & 1
        // turns 3 back into mode 1 and 2 into mode 0.
        cmd.action = (byte)(SkillMode == 0 ? 3 : 2);
        cmd.skillList = selectSkillArray[cmd.action - 2];
        NetClient.ClientSendCommand(cmd);
        // The cooldown starts only after a command has actually been sent, so refused attempts do
        // not extend it.
        switchSkillTime = Time.time;
    }

    public void UpdateSkillList(ItemClientCmd.stSkillInfo[] info)
    {
        // All totals and lists are rebuilt from scratch on each call. The previous keySkill is
        // kept so UpdateKeySkill can carry each skill's canUseTime over to the new bar.
        MaxLearnLv = 0;
        MaxActiveLv = 0;
        MaxMentalLv = 0;
        activeSkillList.Clear();
        passiveSkillList.Clear();
        var oldKeySkill = keySkill;
        keySkill = new ActiveSkill[6];
        int length = info.Length;
        StringBuilder sb = new StringBuilder();
        sb.Append("UpdateSkillList,");
        for (int i = 0; i < length; i++)
        {
            var skillInfo = info[i];
            sb.AppendLine(i + "skillInfo,dwSkillID=" + skillInfo.dwSkillID);
            // Ids below 20 are passive and are kept only when bit 0 of inUse is set. Ids 11 to 19
            // also add their level to MaxMentalLv.
            if (skillInfo.dwSkillID < 20)
            {
                if ((skillInfo.inUse & 1) > 0)
                {
                    if (skillInfo.dwSkillID > 10)
                    {
                        MaxMentalLv += skillInfo.wdLevel;
                    }
                    passiveSkillList.Add(skillInfo);
                }
            }
            else
            {
                // The returned code decides the order: 2 (wdAutoCast 2) inserts the skill at the
                // front, while 1 (not in use) and 0 append it. On map 70 set is false, so the bar
                // slots stay empty but the list is still filled.
                var autoCastr = UpdateKeySkill(skillInfo, oldKeySkill, MAPID != 70);
                if (autoCastr > 1)
                    activeSkillList.Insert(0, skillInfo);
                else
                    activeSkillList.Add(skillInfo);
                
                // Only skills that returned 0 and whose id modulo 100 is not 1 count toward the
                // totals. Each one adds min(role level / 10 + 1, 15) to MaxLearnLv using integer
                // division, so level 57 adds 6 and level 150 is capped at 15.
                if (autoCastr == 0 && skillInfo.dwSkillID % 100 != 1)
                {
                    MaxActiveLv += skillInfo.wdLevel;
                    MaxLearnLv += (ushort)Mathf.Min(RoleController.GetInstance.level / 10 + 1, 15);
                }
            }
        }

        SkillLayer layer = GlobalBehaviour.GetInstance.GetUILayer<SkillLayer>();
        if (layer != null)
        {
            layer.UpdateSkillList();
        }
    }

    /// <summary>
    /// Returns 1 for a skill not in use and 2 for wdAutoCast 2, both before any slotting. Otherwise
    /// it returns 0, and it places the skill in keySkill only when SkillMode is not 255 and set is
    /// true.
    /// </summary>
    public int UpdateKeySkill(ItemClientCmd.stSkillInfo skillInfo, ActiveSkill[] oldKeySkill, bool set)
    {
        if ((skillInfo.inUse & 1) == 0)
            return 1;

        SkillBase skillBase = CTableManagerSys.GetSkillBase(skillInfo.dwSkillID, skillInfo.wdLevel);
        if (skillBase.wdAutoCast == 2)
            return 2;

        if (SkillMode == 255 || !set)
            return 0;

        //技能栏主动技能处理
        //搭载场景技能槽位
        if (skillInfo.hangType == 0)
            skillInfo.hangType = skillBase.byCastFlag;

        // A skill with wdAutoCast 1 keeps pos 0, the first slot. Any other skill goes to its index
        // in the current scheme plus one. With scheme [201, 305, 410] and id 410, the loop stops
        // at 2 and pos becomes 3. An id not in the scheme ends at Length + 1 and is skipped below.
        byte pos = 0;
        var selectSkill = selectSkillArray[SkillMode];
        if (skillBase.wdAutoCast != 1)
        {
            for (; pos < selectSkill.Length; pos++)
            {
                if (selectSkill[pos] == skillInfo.dwSkillID)
                {
                    break;
                }
            }

            pos++;
        }

        ActiveSkill skill = null;
        // A skill already on the previous bar reuses that ActiveSkill object, and its canUseTime
        // is copied back into skillInfo, so a rebuild does not reset cooldowns. This copy happens
        // even when the skill does not get a slot.
        if (oldKeySkill != null)
        {
            for (int i = 0; i < oldKeySkill.Length; i++)
            {
                if (oldKeySkill[i] == null)
                    continue;
                if (oldKeySkill[i].id == skillInfo.dwSkillID)
                {
                    skill = oldKeySkill[i];
                    skillInfo.canUseTime = skill.canUseTime;
                    break;
                }
            }
        }

        // keySkill has six entries: slot 0 plus one slot for each scheme entry.
        if (pos <= selectSkill.Length)
        {
            if (skill == null)
            {
                skill = new ActiveSkill();
                skill.id = skillInfo.dwSkillID;
                skill.canUseTime = skillInfo.canUseTime;
            }

            skill.level = skillInfo.wdLevel;
            skill.name = skillBase.pstrName;
            skill.des = skillBase.strDesc;
            skill.useDistance = skillBase.dwDis;
            // The table interval is scaled by 0.001, so 1500 becomes a cooldown of 1.5.
            skill.coolDownTime = skillBase.dwIntervalTime * 0.001f;
            skill.pos = pos;
            skill.hangType = skillInfo.hangType;
            keySkill[pos] = skill;
        }

        return 0;
    }

    /// <summary>
    /// Action 0 or 1 only stores the scheme, and it returns early unless that scheme is the active
    /// one. Action 2 or 3 announces the activation. Any action from 4 up skips both branches and
    /// rebuilds silently with mode action &amp; 1.
    /// </summary>
    public void UpdateCarrySkill(byte action, ushort[] skillList)
    {
        byte mode = (byte) (action & 1);
        if (action < 2)
        {
            //0、1为技能方案的设置
            selectSkillArray[action] = skillList;
            if (SkillMode != action)
                return;
        }
        else if (action < 4)
        {
            //2、3为设置后的方案替换
            GlobalBehaviour.GetInstance.PlayTts(string.Format("技能方案{0}已激活", mode == 1 ? "二" : "一"), string.Format("Skills Program {0} has been activated", mode == 1 ? "Two" : "One"));
            AudioManager.GetInstance.PlayAudio("Sound/ui/Skill", AudioManager.AudioType.twonormal);
        }
        
        // The bar is rebuilt from activeSkillList against the new mode. Old slots are passed in so
        // cooldowns survive, and on map 70 the bar is left empty.
        SkillMode = mode;
        var oldKeySkill = keySkill;
        keySkill = new ActiveSkill[6];
        int num = activeSkillList.Count;
        for (int i = 0; i < num; i++)
        {
            UpdateKeySkill(activeSkillList[i], oldKeySkill, MAPID != 70);
        }
        SkillLayer layer = GlobalBehaviour.GetInstance.GetUILayer<SkillLayer>();
        if (layer != null)
        {
            layer.UpdateSkillList();
        }
    }

    /// <summary>
    /// Stores or replaces the pet under its item_temp_id. shortcut_key packs seven 4-bit fields,
    /// with field j-1 going to quick key j. For 0x0302, key 1 gets 2, key 2 is skipped, and key 3
    /// gets 3. A zero field adds nothing, and entries from earlier calls are not removed here.
    /// </summary>
    void addPet(Dictionary<uint, dreamland.Pet> dictPet, dreamland.Pet pet)
    {
        dictPet[(uint)pet.item_temp_id] = pet;
        if (0 < pet.shortcut_key)
        {
            for (byte j = 1;j<=7; j++)
            {
                var v = (pet.shortcut_key >> (4 * (j - 1))) & 0xF;
                if (0 < v)
                {
                    if (!dictQuickCallPet.ContainsKey(j))
                    {
                        dictQuickCallPet[j]=new Dictionary<uint, byte>();
                    }
                    dictQuickCallPet[j][(uint)pet.item_temp_id] = (byte)v;
                }
            }
        }
    }


    /// <summary>
    /// /宠物2021
    /// </summary>
    internal void SetPetList2021(PetClientCmd.stRefreshData2021PetClientCmd cmd)
    {
        // The assert only logs in development builds. The null check that follows is what actually
        // guards release builds.
        Debug.Assert(null!=cmd.pets);
        if (null == cmd.pets)
        {
            return;
        }
        // Merges into the existing dictionaries without clearing them, so pets missing from this
        // command stay stored. Field pets fills dictPet2021 and home_pets fills dictPetHome.
        foreach (var pet in cmd.pets.pets)
        {
            addPet(dictPet2021, pet);
        }
        foreach (var pet in cmd.pets.home_pets)
        {
            addPet(dictPetHome, pet);
        }
        
        PetLayer layer = GlobalBehaviour.GetInstance.GetUILayer<PetLayer>();
        if (layer != null)
        {
            layer.UpdatePets2021();
        }
    }

    /// <summary>
    /// Logs the pet's talent and skill ids, then replaces only the dictPet2021 entry. No UI layer
    /// is refreshed here.
    /// </summary>
    internal void SetOnePet(dreamland.Pet pet)
    {
        var sb = new StringBuilder();
        sb.Append(pet.item_temp_id + "=item_temp_id,SetOnePet,temp_talent_hp=" + pet.temp_talent_hp);
        foreach (var id in pet.temp_2_skill_yushou)
        {
            sb.Append("temp_2_skill_yushou," + id);
        }
        Debug.Log(sb.ToString());
        dictPet2021[(uint)pet.item_temp_id] = pet;
    }

    /// <summary>
    /// An unknown egg template id logs an error and changes nothing. Otherwise ai is overwritten,
    /// and every mode except PETAI_ATK_PUTUP is announced as going into battle.
    /// </summary>
    internal void SetPetAi(uint idPetEggItemTemp, PetClientCmd.petAIMode ai)
    {
        dreamland.Pet pet=null;
        if (!dictPet2021.TryGetValue(idPetEggItemTemp,out pet))
        {
            Debug.LogError("dictPet2021.TryGetValue," + idPetEggItemTemp);
            return;
        }
        Debug.Log(idPetEggItemTemp + "宠物AI已改变:" + pet.ai + "=>" + ai);
        pet.ai = (int)ai;
        var name = PetLayer.GetPetName(pet);
        if (ai != PetClientCmd.petAIMode.PETAI_ATK_PUTUP)
            GlobalBehaviour.GetInstance.PlayTts(name + "出战成功", name + " is Fighting");
        else
            GlobalBehaviour.GetInstance.PlayTts(name + "已休息", name + " is Resting");
    }

    /// <summary>
    /// Returns maxmp of the first dressed equipment whose object type is 225, or 0 if none is worn.
    /// Dictionary order decides which item is found first if several match.
    /// </summary>
    internal uint GetDressedYushouPetLimit()
    {
        var it = dressedEquipDict.GetEnumerator();
        while (it.MoveNext())
        {
            var baseobj = CTableManagerSys.GetObjectBase(it.Current.Value.dwObjectID);
            if (225 == baseobj.dwType)
            {
                return baseobj.maxmp;
            }
        }
        return 0;
    }

    public void AddTeamMember(ChatClientCmd.stAddTeamMemberClientCmd cmd)
    {
        // The team and voice ids are taken from every add command, including the one that reports
        // the player's own entry.
        teamId = cmd.dwTeamID;
        teamvoiceId = cmd.dwYuYinID;
        // The player is never stored in teamMemberList. A new member goes to the front when byHead
        // is 1, otherwise to the end. It gets the transform of a visible player with the same user
        // id, or a far transform if none is visible.
        if (cmd.data.userid != RoleInfo.dwUserID)
        {
            TeamMember member = GetTeamMember(cmd.data.userid);
            if (member == null)
            {
                member = new TeamMember();
                if (cmd.data.byHead == 1)
                {
                    teamMemberList.Insert(0, member);
                }
                else
                {
                    teamMemberList.Add(member);
                }

                bool findIsInRange = false;
                foreach (var playerPair in PlayerController.playerDict)
                {
                    if (playerPair.Value != null && playerPair.Value.userid == cmd.data.userid)
                    {
                        member.SetNearTransform(playerPair.Value.transform);
                        findIsInRange = true;
                        break;
                    }
                }

                if (!findIsInRange)
                {
                    member.SetFarTransform();
                }
            }

            // These fields are overwritten for both new and existing members. The hp update is
            // told the member is offline when online is 0.
            member.id = cmd.data.userid;
            member.cardId = cmd.data.bodyId;
            member.name = cmd.data.pstrName;
            member.SetHp(cmd.data.dwHealth, cmd.data.dwMaxHealth, cmd.data.online == 0);
            member.zhuansheng = cmd.data.zhuansheng;
            member.level = cmd.data.level;
            member.isOnLine = cmd.data.online;
            if (cmd.action == 1)
            {
                string desc = GlobalBehaviour.GetInstance.UseEnglish ? member.name + " has join the team" : member.name + "加入了队伍";
                AddChatToList((byte)3, new ChatDataBuff(desc), false);
            }

            // A visible enemy player with the same name has its camp recomputed, since joining the
            // team changes how that player is treated.
            var enemy=PlayerController.enemyPlayerList.Find(x => x.CharacterType == CType.PLAYER && x.name.Equals(cmd.data.pstrName));
            if (enemy != null)
                PlayerController.UpdatePlayerCamp(enemy as PlayerController);
        }

        //这个list是会有组队变化的
        var sortIds = teamMemberList.OrderBy(x => x.id == teamId).ToList();
        teamMemberList.Clear();
        teamMemberList.AddRange(sortIds);

        TeamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<TeamLayer>();
        if (layer != null)
        {
            layer.UpdateUI();
            // A matching pending application is removed only while TeamLayer is open, and the loop
            // returns after the first match.
            for (int i = 0; i < teamAapplyList.Count; i++)
            {
                var info = teamAapplyList[i];
                if (cmd.data.userid == info.userID)
                {
                    teamAapplyList.Remove(info);
                    layer.TeamApplyInfo();
                    return;
                }
            }
        }
    }

    public void FreshTeamMember(ChatClientCmd.stFreshTeamMemberClientCmd cmd)
    {
        // Members are matched against the first cmd.num entries of cmd.info. A match updates hp,
        // level and position, creating a far transform first if the member has none.
        for (int i = 0; i < teamMemberList.Count; i++)
        {
            var member = teamMemberList[i];
            bool findIsInRange = false;
            for (int j = 0; j < cmd.num; j++)
            {
                var memberInfo = cmd.info[j];
                if (memberInfo.userid == member.id)
                {
                    member.SetHp(memberInfo.dwHp, memberInfo.dwMaxHp, false);
                    member.level = memberInfo.level;
                    if (member.transform == null)
                    {
                        member.SetFarTransform();
                    }

                    member.transform.position = new Vector3(memberInfo.x, memberInfo.y, memberInfo.z);
                    findIsInRange = true;

                    member.buffList.Clear();
                    // The state array ends at its first zero. [5, 12, 0, 7] leaves buffs [5, 12].
                    for (int k = 0; k < memberInfo.state.Length; k++)
                    {
                        if (memberInfo.state[k] == 0)
                        {
                            break;
                        }

                        member.buffList.Add(memberInfo.state[k]);
                    }
                    
                    member.extra = memberInfo.extra;
                }
            }

            // A member missing from this refresh loses its far transform. Its buffs are cleared
            // only when a visible player with its name is found.
            if (!findIsInRange)
            {
                if (member.buffList.Count > 0)
                {
                    PlayerController playerInRange;
                    if (PlayerController.FindPlayerByName(member.name, out playerInRange))
                    {
                        member.buffList.Clear();
                    }
                }

                member.ReomveFarTransform();
            }
        }
    }

    public void UpdateTeamOnLine(uint userid, byte isOn)
    {
        // Unknown user ids are ignored. Going offline drops both the near and far transform, and
        // the notice goes to chat channel 3 in the chosen language.
        var member = GetTeamMember(userid);
        if (member != null)
        {
            member.isOnLine = isOn;
            string desc;
            string desc2;
            if (isOn != 0)
            {
                desc = "你的队员" + member.name + "上线了";
                desc2 = "Your teammate " + member.name + " is online. ";
            }
            else
            {
                desc = "你的队员" + member.name + "已离线";
                desc2 = "Your teammate " + member.name + " is offline. ";
                member.RemoveNearTransform();
                member.ReomveFarTransform();
            }

            var channel = (byte) 3;
            if (GlobalBehaviour.GetInstance.UseEnglish)
                AddChatToList(channel, new ChatDataBuff(desc2), false);
            else
                AddChatToList(channel, new ChatDataBuff(desc), false);
        }
    }

    public void RemoveTeamMember(ChatClientCmd.stRemoveTeamMemberClientCmd cmd)
    {
        // When the player is the one removed, the whole roster, team id and voice id are reset and
        // every player's camp is recomputed. The leave notice is shown only if a team id was set
        // before.
        if (cmd.userid == RoleInfo.dwUserID)
        {
            if (teamId != 0)
            {
                var event1 = GlobalBehaviour.GetInstance.UseEnglish ? "You have left the team" : "你离开了队伍";
                AddChatToList((byte)3, new ChatDataBuff(event1), false);
            }
            RoleController.GetInstance.QuitTeamVoice();
            teamId = 0;
            teamvoiceId = 0;
            teamMemberList.Clear();
            PlayerController.UpdateAllPlayerCamp();
        }
        else
        {
            // For another member, only that entry is removed, and only a visible player with the
            // same name has its camp recomputed. The UI refresh below runs in both cases.
            var member = GetTeamMember(cmd.userid);
            if (member != null)
            {
                teamMemberList.Remove(member);
                string event1 = GlobalBehaviour.GetInstance.UseEnglish ? member.name + " has left the team" : member.name + "离开了队伍";
                AddChatToList((byte)3, new ChatDataBuff(event1), false);
                
                var inRange = PlayerController.showPlayerList.Find(x => x.CharacterType == CType.PLAYER && x.name.Equals(member.name));
                if (inRange != null)
                {
                    PlayerController.UpdatePlayerCamp(inRange);
                }
            }
        }

        TeamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<TeamLayer>();
        if (layer != null)
        {
            layer.UpdateUI();
        }
    }

    public void ChangeTeamLeader(ChatClientCmd.stRequestChangeTeamLeaderClientCmd cmd)
    {
        // The lookup happens once before the switch. It is null when the new leader is the player,
        // since the player is not in the list.
        var member = GetTeamMember(cmd.newLeaderUserID);
        switch (cmd.op)
        {
            case (byte)ChatClientCmd.eLeaderOper.eLeader_give:
            {
                // teamId now holds the new leader's id, which changes what IsTeamFlag reports. The
                // member is moved to the front, but the sort below then moves the leader to the
                // end, as in AddTeamMember.
                teamId = cmd.newLeaderUserID;
                if (member != null)
                {
                    teamMemberList.Remove(member);
                    teamMemberList.Insert(0, member);
                    string desc = GlobalBehaviour.GetInstance.UseEnglish ? member.name + " is now the team leader" : member.name + "成为了队长";
                    AddChatToList((byte)3, new ChatDataBuff(desc), false);
                }
                else if (teamId == RoleInfo.dwUserID)
                {
                    string desc = GlobalBehaviour.GetInstance.UseEnglish ? "You are now the team leader" : "你成为了队长";
                    AddChatToList((byte)3, new ChatDataBuff(desc), false);
                }

                var sortIds = teamMemberList.OrderBy(x => x.id == teamId).ToList();
                teamMemberList.Clear();
                teamMemberList.AddRange(sortIds);

                TeamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<TeamLayer>();
                if (layer != null)
                {
                    layer.UpdateUI();
                }
                break;
            }
            case (byte)ChatClientCmd.eLeaderOper.eLeader_req:
            {
                // Prompts only when the requester is a listed member other than the player. Both
                // options reuse the received command, set op to give or back, and send it back.
                if (member != null && member.id != RoleInfo.dwUserID)
                {
                    var select = UIBase.CreateMakeSelect(member.name + "申请成为队长，是否同意？", member.name + "want to be the leader,will you support him?");
                    select.AddOption("同意", "Yes,I will", () =>
                    {
                        cmd.op = (byte)ChatClientCmd.eLeaderOper.eLeader_give;
                        NetClient.ClientSendCommand(cmd);
                    });
                    select.AddOption("拒绝", "No,I won't", () =>
                    {
                        cmd.op = (byte)ChatClientCmd.eLeaderOper.eLeader_back;
                        NetClient.ClientSendCommand(cmd);
                    });
                }

                break;
            }
        }
    }

    public void DisbandTeam()
    {
        // Clears the team id, voice id and roster, and posts the notice to channel 3. Unlike the
        // self-removal path, it does not recompute player camps.
        teamId = 0;
        AddChatToList((byte)3, new ChatDataBuff(GlobalBehaviour.GetInstance.UseEnglish ? "The team has been disbanded":"队伍解散了"), false);
        RoleController.GetInstance.QuitTeamVoice();
        teamvoiceId = 0;
        teamMemberList.Clear();
        TeamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<TeamLayer>();
        if (layer != null)
        {
            layer.UpdateUI();
        }
    }

    public void AddTeamMemberBuff(string name, ushort state)
    {
        // Matches the member by exact name and adds the state only if it is not already in the
        // list.
        var member = GetTeamMember(name);
        if (member == null)
            return;

        if (!member.buffList.Contains(state))
        {
            member.buffList.Add(state);
        }
    }

    public void HandleTeamReq(ChatClientCmd.stRequestTeamClientCmd cmd)
    {
        // The checks run in this order. Requests from a bad relation get an automatic reply with
        // code 2 and nothing else happens.
        if (IsRelation(cmd.dwAnswerUserID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
        {
            AnswerTeamApp(cmd.dwAnswerUserID, 2, cmd.applyOrInvite);
            return;
        }
        
        // With the MaskTeam preference on, requests from anyone who is not a friend are dropped
        // without a reply.
        if (GamePrefs.GetToggleValue("MaskTeam", false) == true && false == IsRelation(cmd.name, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            return;
        
        // Invites are dropped for 300 seconds after the player picks the five-minute refusal
        // option. A refuseInviteTime of 0 means that option has never been chosen.
        if (1 == cmd.applyOrInvite && refuseInviteTime > 0 && Time.time - refuseInviteTime < 300)
            return;

        // An invite during combat is queued once in teamInviteList and only announced. Contains
        // compares with the list's equality, so whether a repeat counts as a duplicate depends on
        // how the command type defines Equals.
        if (1 == cmd.applyOrInvite && RoleController.GetInstance.IsInFight && teamInviteList.Contains(cmd) == false)
        {
            teamInviteList.Add(cmd);
            GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("{0}邀请你加入队伍，点击队伍按钮进行选择", cmd.name), string.Format("{0} invite you to join the team. You can click the Team button in main interface to select", cmd.name));
            return;
        }

        string desc;
        string desc2;

        if (1 == cmd.applyOrInvite)
        {
            desc = "{0}邀请你加入队伍，是否同意";
            desc2 = "{0} invite you to join the team, Do you agree to the request it";
        }
        else
        {
            desc = "{0}申请加入你的队伍，是否同意";
            desc2 = "{0} want to join your team, Do you agree to the request it";
        }

        // On map 63, or for an application during combat, the request is only spoken and no dialog
        // is shown, so it gets no answer from here.
        if (GetMapID == 63 || (cmd.applyOrInvite != 1 && RoleController.GetInstance.IsInFight))
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(string.Format(desc, cmd.name),string.Format(desc2, cmd.name));
            return;
        }

        var select = UIBase.CreateMakeSelect(string.Format(desc, cmd.name), string.Format(desc2, cmd.name));
        // Agree sends 1 and refuse sends 0. Invites also get a third option that records
        // refuseInviteTime before refusing, which starts the 300 second block checked above.
        select.AddOption("同意", "Yes,I do", () => AnswerTeamApp(cmd.dwAnswerUserID, 1, cmd.applyOrInvite));
        select.AddOption("拒绝", "No,I don't", () => AnswerTeamApp(cmd.dwAnswerUserID, 0, cmd.applyOrInvite));
        if (1 == cmd.applyOrInvite)
        {
            select.AddOption("拒绝（5分钟内不再接受任何组队邀请）", "No,I don't (No more team invitations accepted within 5 minutes)",
                () =>
                {
                    refuseInviteTime = Time.time;
                    AnswerTeamApp(cmd.dwAnswerUserID, 0, cmd.applyOrInvite);
                });
        }
    }

    /// <summary>
    /// The requester's id goes out as dwRequestUserID and the player's own id as dwAnswerUserID,
    /// together with the agree code and the original apply-or-invite flag.
    /// </summary>
    void AnswerTeamApp(uint _dwRequestUserID, byte _byAgree, byte _applyOrInvite)
    {
        NetClient.ClientSendCommand(new ChatClientCmd.stAnswerTeamClientCmd
        {
            dwRequestUserID = _dwRequestUserID,
            dwAnswerUserID = RoleInfo.dwUserID,
            byAgree = _byAgree,
            applyOrInvite = _applyOrInvite
        });
    }

    public void RenewApplyList(ChatClientCmd.stTeamApplyInfo[] info)
    {
        bool applyTts = false;
        for (int i = 0; i < info.Length; i++)
        {
            // Existing members and bad relations are skipped. Everyone else is recorded, but the
            // spoken alert is triggered only when MaskTeam is off or the applicant is a friend.
            if (GetTeamMember(info[i].userID) != null || IsRelation(info[i].userID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                continue;

            if (GamePrefs.GetToggleValue("MaskTeam", false) == false || IsRelation(info[i].userID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                applyTts = true;

            // The timestamp is written to the incoming entry. If an entry with that user id is
            // already listed, the stored entry is left unchanged and keeps its earlier timer.
            info[i].timer = CGameTime.Instance.GetTimestamp();
            var find = false;
            for (int j = 0; j < teamAapplyList.Count; j++)
            {
                if (teamAapplyList[j].userID == info[i].userID)
                {
                    find = true;
                    break;
                }
            }

            if (!find)
            {
                teamAapplyList.Add(info[i]);
            }
        }

        if (applyTts)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("有人申请入队", "Someone applied to join the team.");
            AudioManager.GetInstance.PlayAudio("Sound/Tips/TeamApply", AudioManager.AudioType.twonormal);
        }
    }

    /// <summary>
    /// Refused when the player is already in a team or ForbidTeam is set. Otherwise an application
    /// (applyOrInvite 0) is sent by name.
    /// </summary>
    public void ApplyJionTeam(string userName)
    {
        if (teamId != 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("你已经在队伍中了", "You have been in a team");
        }
        else if (ForbidTeam)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前地图禁止组队", "You can not join a team at current map.");
        }
        else
        {
            NetClient.ClientSendCommand(new ChatClientCmd.stRequestTeamClientCmd
            {
                name = userName,
                applyOrInvite = 0
            });
            GlobalBehaviour.GetInstance.PlayTts("已向对方发起入队申请", "You have asked to join the team");
        }
    }

    /// <summary>
    /// No team id means no team. A team id equal to the player's own id means leader. Any other
    /// non-zero id means ordinary member.
    /// </summary>
    public bool IsTeamFlag(MapDataClientCmd.TeamFlag flag)
    {
        if (teamId == 0)
        {
            return (flag == MapDataClientCmd.TeamFlag.TEAM_STATE_NONE);
        }

        if (teamId == RoleInfo.dwUserID)
        {
            return (flag == MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER);
        }

        return (flag == MapDataClientCmd.TeamFlag.TEAM_STATE_MEMBER);
    }

    /// <summary>
    /// Linear search that returns the first member with this id, or null.
    /// </summary>
    public TeamMember GetTeamMember(uint userid)
    {
        if (teamMemberList.Count > 0)
        {
            for (int i = 0; i < teamMemberList.Count; i++)
            {
                if (teamMemberList[i].id == userid)
                {
                    return teamMemberList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Exact, case-sensitive name match that returns the first member found, or null.
    /// </summary>
    public TeamMember GetTeamMember(string name)
    {
        if (teamMemberList.Count > 0)
        {
            for (int i = 0; i < teamMemberList.Count; i++)
            {
                if (teamMemberList[i].name == name)
                {
                    return teamMemberList[i];
                }
            }
        }

        return null;
    }
    
    
    #region 签到活动相关
    public byte SignNum { get; set; } //累计签到天数

    public bool SignedToday { get; set; } // 今日是否已经签到过
    
    public byte ResignNum { get; set; } // 累计补签次数

    public uint DailyRechargeNum { get; set; } //今日累计充值

    public uint TotalRechargeNum { get; set; } //总累计充值

    public uint ActivityRechargeNum { get; set; } //活动期间内充值

    #endregion

    /// <summary>
    /// Every entry is appended with no duplicate check. For each one, at most one matching entry
    /// (same id and userID) is removed from AwardNewList.
    /// </summary>
    public void AddAwardGotList(ItemClientCmd.AwardListInfo[] info)
    {
        foreach (var data in info)
        {
            AwardGotList.Add(data);
            ItemClientCmd.AwardListInfo awardNew = AwardNewList.Find(award => award.id == data.id && award.userID == data.userID);
            if (awardNew != null)
            {
                AwardNewList.Remove(awardNew);
            }
        }
    }

    /// <summary>
    /// Matches on both id and userID. Omitting the user id searches for entries whose userID is 0.
    /// </summary>
    public bool IsAwardGot(ushort _id, uint _userID = 0)
    {
        var found = AwardGotList.Find(award => award.id == _id && award.userID == _userID);
        return found != null;
    }

    /// <summary>
    /// Uses the same id and userID match as IsAwardGot, but against AwardNewList.
    /// </summary>
    public bool IsAwardNew(ushort _id, uint _userID = 0)
    {
        var found = AwardNewList.Find(award => award.id == _id && award.userID == _userID);
        return found != null;
    }

}
