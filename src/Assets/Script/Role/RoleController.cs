/*
 * Keeps the player's own character in step with the server for buffs, health, position and mount
 * changes, and voices its status in Chinese or English. Server clear-state commands go through
 * RemoveBuff, which drops the state from whichever list holds it (the own buffList, another
 * player, a team member, a monster, npc or pet) and destroys the child effect object named "buff"
 * plus the state id. UpdateBuff counts buff timers down with Time.deltaTime, so it expects to run
 * once per frame, and it derives the move and turn permissions from buff specials. CheckHp uses
 * potions automatically and plays a heartbeat at low health, while SendMove sends throttled
 * positions that are queued in SendPos and may teleport the role to its team leader.
 * ReqChangeHorse checks ride, fly and swim rules before it sends a horse change command, and the
 * speech methods build text-to-speech strings from settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class RoleController : FightRole
{
    /// <summary>
    /// 移除buff
    /// </summary>
    /// <param name="cmd"></param>
    public void RemoveBuff(MapDataClientCmd.stClearStateMapScreenClientCmd cmd)
    {
        // The effect object is searched under this transform below. For the own role it is set
        // whenever the clear goes ahead, even if no buff matched; for other targets it is set only
        // when the state was really in their list.
        Transform _parent = null;
        // Commands aimed at this role's own id take this branch whatever cmd.type is. The branches
        // below show that type 1 is another player and type 0 is a monster, npc or pet.
        if (cmd.dwTempID == id) {
            //清除主角状态
            if (cmd.wdState != 0) {
                //检查主角状态
                BuffBase bufbase = CTableManagerSys.GetBuffBase(cmd.wdState);
                // A table buff with bySpecial 6 is removed from GlobalData's normal buff list, and
                // the method then returns early. As a result buffList, the effect object and
                // targetBuffList are not touched for it.
                if (bufbase != null && bufbase.bySpecial == 6) {
                    //隐身状态
                    GlobalData.GetInstance.RemoveNormalBuff(cmd.wdState);
                    return;
                }
                else if (cmd.wdState == 380) {
                    //变身怪物
                    AudioManager.GetInstance.PlayBgMusic(lastMusic, true);
                }
            }

            // A wdState of 0 on a dead role skips the list and effect cleanup. Any nonzero state,
            // and any state while the role is alive, goes ahead.
            if (cmd.wdState != 0 || !IsDead) {
                //0状态未清空并且未死亡
                _parent = transform;//buff挂载目标

                // Find returns only the first entry with this state, so any duplicate entries stay
                // in buffList.
                ItemClientCmd.State _buff = buffList.Find(x => x.state == cmd.wdState);
                if (_buff != null) {
                    // Special 5 is also what HandleDeath reads through CheckBufSpc to get the
                    // respawn option code.
                    if (_buff.special == 5) {
                        GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().SetReliveForbid(0);//开启复活可以
                    }

                    buffList.Remove(_buff);
                }

            }
        }
        else if (cmd.type == 1) {
            //清除玩家buff
            PlayerController controller = null;
            // TryGetValue leaves controller null for an unknown id. In that case _parent stays
            // null and only the target-buff step below can still run.
            PlayerController.playerDict.TryGetValue(cmd.dwTempID, out controller);
            if (controller != null) {
                if (controller.BuffList.Contains(cmd.wdState)) {
                    controller.BuffList.Remove(cmd.wdState);
                    _parent = controller.transform;
                }

                //清除队员buff
                GlobalData.TeamMember _member = GlobalData.GetInstance.GetTeamMember(controller.userid);
                if (_member != null && _member.buffList.Contains(cmd.wdState)) {
                    _member.buffList.Remove(cmd.wdState);
                }
            }

        }
        else if (cmd.type == 0) {
            //清除怪物npc buff
            MonsterController mController = null;
            NpcController npcController = null;
            PetController petController = null;

            // Lookup order is monster, then npc, then pet. An id with a non-null monster entry is
            // never checked against the other two dictionaries.
            NpcController.monsterDict.TryGetValue(cmd.dwTempID, out mController);
            if (mController != null) {
                if (mController.BuffList.Contains(cmd.wdState)) {
                    mController.BuffList.Remove(cmd.wdState);
                    _parent = mController.transform;
                }
            }
            else if (NpcController.npcDict.TryGetValue(cmd.dwTempID, out npcController)) {
                // The null check covers a dictionary entry that is present but holds null.
                if (npcController != null && npcController.BuffList.Contains(cmd.wdState)) {
                    npcController.BuffList.Remove(cmd.wdState);
                    _parent = npcController.transform;
                }

            }
            else if (PetController.petDict.TryGetValue(cmd.dwTempID, out petController)) {
                if (petController != null && petController.BuffList.Contains(cmd.wdState)) {
                    petController.BuffList.Remove(cmd.wdState);
                    _parent = petController.transform;
                }

            }
        }

        if (_parent != null) {
            // 寻找状态特效名称的GameObject并删除 
            string _effName = "buff" + cmd.wdState;
            for (int i = 0; i < _parent.childCount; i++) {
                if (_parent.GetChild(i).name.Equals(_effName)) {
                    Destroy(_parent.GetChild(i).gameObject);
                    break;
                }
            }
        }

        // Leaves early unless there is a skill target with the same id, cmd.type is 0 or 1, and
        // cmd.type differs from thisTargetType.
        if (thisSkillTarget == null || thisSkillTarget.id != cmd.dwTempID || thisTargetType == cmd.type || cmd.type > 1) {
            return;
        }

        // Only the first mirrored entry with this state is removed.
        ItemClientCmd.State _tarbuff = targetBuffList.Find(x => x.state == cmd.wdState);
        if (_tarbuff != null) {
            targetBuffList.Remove(_tarbuff);
        }
    }

    /// <summary>
    /// 检查buf类型
    /// </summary>
    /// <param name="special"></param>
    /// <param name="act"></param>
    /// <returns></returns>
    public bool CheckBufSpc(byte special, Action<ItemClientCmd.State> act)
    {
        // Returns on the first buff in list order whose special matches, so act runs at most once.
        // If act is null the call is only an existence test.
        foreach (ItemClientCmd.State _state in buffList) {
            if (_state.special == special) {
                act?.Invoke(_state);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    private void UpdateBuff()
    {
        // Both permissions start from whether a line move is running. Within this call they can
        // only be cleared by the loop and the death check below, never set back to true.
        moveEnableFromBuff = !isLineMoving;
        turnEnableFromBuff = !isLineMoving;

        // The loop runs backwards so that RemoveAt(i) does not shift entries that have not been
        // visited yet.
        for (int i = buffList.Count - 1; i > -1; i--) {
            // A buff whose time is already 0 or less has no countdown and is not expired here.
            if (buffList[i].time > 0) {
                buffList[i].time -= Time.deltaTime;
                // Clamping keeps time at exactly 0. For example, 0.01 left with a deltaTime of
                // 0.016 gives -0.006, which becomes 0.
                if (buffList[i].time < 0) {
                    buffList[i].time = 0;
                }

                if (buffList[i].time <= 0) {
                    string _effName = "buff" + buffList[i].state;
                    // Destroy is deferred until the end of the frame, so childCount and the
                    // indices stay stable while every child with the matching name is destroyed.
                    for (int j = 0; j < transform.childCount; j++) {
                        if (transform.GetChild(j).name.Equals(_effName)) {
                            Destroy(transform.GetChild(j).gameObject);
                        }
                    }
                    buffList.RemoveAt(i);
                    // The removed entry's special no longer blocks movement, and the continue
                    // skips the check for it.
                    continue;
                }
            }
            // Specials 1, 3 and 4 block movement. Specials 3 and 4 also block turning, while
            // special 1 still lets the role turn.
            if (buffList[i].special == 1 || buffList[i].special == 3 || buffList[i].special == 4) {
                moveEnableFromBuff = false;

                if (buffList[i].special != 1)
                    turnEnableFromBuff = false;
            }
        }

        if (IsDead) {
            moveEnableFromBuff = false;
            turnEnableFromBuff = false;
        }

        // Without a skill target the mirrored target buffs are dropped at once. With a target they
        // count down like the own buffs, and effect children are removed from the target's
        // transform.
        if (thisSkillTarget == null) {
            targetBuffList.Clear();
        }
        else {
            for (int i = targetBuffList.Count - 1; i > -1; i--) {
                if (targetBuffList[i].time > 0) {
                    targetBuffList[i].time -= Time.deltaTime;
                    if (targetBuffList[i].time < 0) {
                        targetBuffList[i].time = 0;
                    }

                    if (targetBuffList[i].time <= 0) {
                        string _effName = "buff" + targetBuffList[i].state;
                        for (int j = 0; j < thisSkillTarget.transform.childCount; j++) {
                            if (thisSkillTarget.transform.GetChild(j).name.Equals(_effName)) {
                                Destroy(thisSkillTarget.transform.GetChild(j).gameObject);
                            }
                        }
                        targetBuffList.RemoveAt(i);
                    }
                }
            }
        }

        //真武御身
        ItemClientCmd.State _buf218 = GlobalData.GetInstance.GetNormalState(216);
        if (_buf218 != null) {
            // Remaining seconds are time minus realtimeSinceStartup plus the value stored for this
            // state in normalBuffList. For example, time 300, stored 1000 and realtime 1240 give
            // 60, which triggers the one-minute warning.
            int _a = (int)(_buf218.time - Time.realtimeSinceStartup + GlobalData.GetInstance.normalBuffList[_buf218]);
            // zhenwuStateRemain remembers the last whole second handled, so each second from 60
            // down to 0 is handled once across repeated calls. The range check also keeps the byte
            // cast within 0 to 60.
            if (_a <= 60 && _a >= 0 && _a != zhenwuStateRemain) {
                if (_a == 60) {
                    GlobalBehaviour.GetInstance.PlayMsgTts("避魔状态将在1分钟后结束", "Evades evil state will end in one minute");
                }
                zhenwuStateRemain = (byte)_a;
            }
        }
        // On map 59, state 222 uses the same countdown with a 20-second window, and a tick sound
        // plays for each new second. It shares zhenwuStateRemain with the block above.
        if(GlobalData.GetInstance.GetMapID == 59) {
            _buf218 = GlobalData.GetInstance.GetNormalState(222);
            if (_buf218 != null) {
                int _a = (int)(_buf218.time - Time.realtimeSinceStartup + GlobalData.GetInstance.normalBuffList[_buf218]);
                if (_a <= 20 && _a >= 0 && _a != zhenwuStateRemain) {
                    if (_a == 20) {
                        GlobalBehaviour.GetInstance.PlayMsgTts("本次寻宝将在20秒后结束","This treasure finding will end in 20 seconds");
                    }
                    zhenwuStateRemain = (byte)_a;
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/boxslider");
                }
            }
        }
        //技能计时提示
        if (hangUpTask == null && GamePrefs.SkillCooldownTip.Value != 3) {
            // Reads key skill slots 1 to 5. Setting value 3, or an active hangUpTask, turns these
            // cooldown announcements off.
            for (int i = 1; i < 6; i++) {
                GlobalData.ActiveSkill _active = GlobalData.GetInstance.keySkill[i];
                if (_active != null && _active.canUseTimeTip && _active.canUseTime <= Time.time) {
                    // The flag is cleared before speaking, so each cooldown end is announced once
                    // until the flag is set again.
                    _active.canUseTimeTip = false;
                    string str = CTableManagerSys.GetSkillBase(_active.id, _active.level).pstrName;
                    // Value 1 speaks through PlayTts and value 2 through PlayMsgTts. Any other
                    // value clears the flag without speaking.
                    if (GamePrefs.SkillCooldownTip.Value == 1) {
                        GlobalBehaviour.GetInstance.PlayTts(str + "可使用", str + " can be used");
                    }
                    else if (GamePrefs.SkillCooldownTip.Value == 2) {
                        GlobalBehaviour.GetInstance.PlayMsgTts(str + "可使用", str + " can be used");
                    }

                }
            }
        }
    }

    /// <summary>
    /// 检查hp
    /// </summary>
    private void CheckHp()
    {
        // A dead role neither uses potions nor hears the heartbeat.
        if (IsDead) { return; }

        // This is the health fraction, computed in float to avoid integer division. For example,
        // 350 of 1000 gives 0.35, which is below the 0.5 and 0.7 thresholds but not below 0.3.
        float _a = hp * 1.0f / maxhp;
        bool _isLess = false;
        // Modes 2, 3 and 4 use 70, 50 and 30 percent thresholds. Any other mode leaves _isLess
        // false, so no potion is used.
        switch (GamePrefs.AutoUseDrugMode.Value) {
            case 2:
                _isLess = _a < 0.7f; break;
            case 3:
                _isLess = _a < 0.5f; break;
            case 4:
                _isLess = _a < 0.3f; break;
        }

        // Map 70 turns auto potions off, and at least 2 seconds must pass since the last
        // successful use.
        if (GlobalData.GetInstance.GetMapID != 70 && _isLess && Time.time - lastUseDrugTime > 2) {
            Dictionary<uint, ItemClientCmd.stClientObject> _dict = GlobalData.GetInstance.propertyInfoDic;
            // Both lists are rebuilt from the inventory on every attempt. Object ids 801 to 810 go
            // to danList and ids 841 to 849 go to wanList.
            danList.Clear();
            wanList.Clear();
            foreach (KeyValuePair<uint, ItemClientCmd.stClientObject> _d in _dict) {
                if (_d.Value.dwObjectID > 800 && _d.Value.dwObjectID < 811) { danList.Add(_d.Value); }
                if (_d.Value.dwObjectID > 840 && _d.Value.dwObjectID < 850) { wanList.Add(_d.Value); }
            }
            // Sorting is ascending by object id, so index 0 holds the lowest id and the last index
            // holds the highest.
            danList = danList.OrderBy(x => x.dwObjectID).ToList();
            wanList = wanList.OrderBy(x => x.dwObjectID).ToList();
            ItemClientCmd.stClientObject _drug = null;
            // Types 1 and 2 prefer wanList and take its lowest or highest id. Types 3 and 4 prefer
            // danList in the same way, and each falls back to the other list when its own is
            // empty. For example, type 2 with wan ids 842 and 845 picks 845.
            if (GamePrefs.AutoUseDrugType.Value == 1) {
                if (wanList.Count > 0) {
                    _drug = wanList[0];
                }
                else if (danList.Count > 0) {
                    _drug = danList[0];
                }
            }
            else if (GamePrefs.AutoUseDrugType.Value == 2) {
                if (wanList.Count > 0) {
                    _drug = wanList[wanList.Count - 1];
                }
                else if (danList.Count > 0) {
                    _drug = danList[danList.Count - 1];
                }
            }
            else if (GamePrefs.AutoUseDrugType.Value == 3) {
                if (danList.Count > 0) {
                    _drug = danList[0];
                }
                else if (wanList.Count > 0) {
                    _drug = wanList[0];
                }
            }
            else if (GamePrefs.AutoUseDrugType.Value == 4) {
                if (danList.Count > 0) {
                    _drug = danList[danList.Count - 1];
                }
                else if (wanList.Count > 0) {
                    _drug = wanList[wanList.Count - 1];
                }
            }

            // lastUseDrugTime only moves on a successful UseItem, so a failed use is tried again
            // on the next check without waiting 2 seconds.
            if (_drug != null && GlobalData.GetInstance.UseItem(_drug.qwThisID, CTableManagerSys.GetObjectBase(_drug.dwObjectID))) {
                lastUseDrugTime = Time.time;
            }
        }

        // The heartbeat cue is skipped while guiding is active.
        if (GlobalBehaviour.GetInstance.IsGuiding) {
            return;
        }
        // The heartbeat plays only when the active UI has order 0 or 2 and health is below half.
        if (UIBase.activeUI != null && (UIBase.activeUI.order == 0 || UIBase.activeUI.order == 2)) {
            if (_a < 0.5) {
                // _a is reused as the interval factor, so the heartbeat repeats every 4 times the
                // larger of the health fraction and sendInterval. For example, health 0.25 repeats
                // about once a second when sendInterval is below 0.25.
                if (_a < sendInterval) {
                    _a = sendInterval;
                }

                if (Time.time - lastPlayHeartbeatTime > _a * 4) {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/heartbeat");
                    lastPlayHeartbeatTime = Time.time;
                }
            }
        }
    }

    #region 说话部分

    /// <summary>
    /// 说位置
    /// </summary>
    private void SpeakPosition(bool isCopy = false)
    {
        // Coordinates are truncated toward zero by the int cast and spoken in x, z, y order,
        // followed by curRegion.
        string str = "" + (int)(transform.position.x) + "， " + (int)(transform.position.z) + "， " + (int)(transform.position.y) + "，" + curRegion;
        if (isCopy) {
            // The link data packs the position as (60 - y) × 12000000 + x × 3000 + z. For example,
            // x 100, y 10 and z 200 give 600000000 + 300000 + 200 = 600300200.
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + str + "]", ChatClientCmd.eChatLinkType.POSITION, (uint)((60 - (int)transform.position.y) * 12000000 + (int)transform.position.x * 3000 + (int)transform.position.z));
        }

        GlobalBehaviour.GetInstance.PlayTts(str);
    }

    /// <summary>
    /// 说角色相关文字
    /// </summary>
    public override void SpeakInfo(int index = 0 , bool isEnemyPlayer=false, string ttarget= null, string buffs = null)
    {
        // _master supplies the level outside map 70 and the user id used in the leader check.
        MapDataClientCmd.stMainUserMobileData _master = GlobalData.GetInstance.RoleInfo;
        string _ttsStr = string.Empty;
        string _ttsStrEn = string.Empty;

        string _role = string.Empty;
        string _name = base.name;
        string _hp;
        string _level = string.Empty;
        string _profession = string.Empty;
        string _sex = string.Empty;
        string _buff = string.Empty;
        string _ttarget = string.Empty;
        // Both branches build the same pieces in the same order. Only the wording and some spacing
        // differ.
        if (GlobalBehaviour.GetInstance.UseEnglish) {
            _hp = "HP " + hp + ", Max HP " + maxhp;
            // On map 70 the level comes from mobaRole instead, with no reincarnation prefix.
            if (GlobalData.GetInstance.GetMapID != 70) {
                if (zhuansheng == 1) {
                    _level = "Reincarnation ";
                }
                else if (zhuansheng == 2) {
                    _level = "Wing-soared ";
                }

                _level = _level + "Level " + _master.level;
            }
            else {
                _level = _level + "Level " + GlobalData.GetInstance.mobaRole.lv;
            }
            // Horse ids 91 and 92 also block mount changes, auto riding and follow teleports in
            // this class. The ReqChangeHorse message ties them to carrying flags.
            if (horseId == 91 || horseId == 92) {
                _buff += "Flagman";
            }
            // Buffs are read in reverse list order. A space separator is added before each entry
            // once anything is already in the text.
            for (int i = buffList.Count - 1; i >= 0; i--) {
                if (_buff.Length > 0) { _buff += " "; }
                // For state 320 the result packs two fields. The high nibble chooses the prefix (2
                // or 3) and the low nibble goes to GetCookName, so result 0x25 gives prefix 2 and
                // cook index 5.
                if (buffList[i].state == 320) {
                    if (buffList[i].result > 0) {
                        byte _a = (byte)((buffList[i].result) >> 4);
                        byte _b = (byte)((buffList[i].result) & 0xf);
                        if (_a == 2) {
                            _buff += " Cleaned ";
                        }
                        else if (_a == 3) {
                            _buff += " Shredded ";
                        }
                        _buff += GlobalData.GetInstance.GetCookName(_b);
                    }
                }
                else {
                    _buff += CTableManagerSys.GetBuffBase(buffList[i].state).strName;
                    if (380 == buffList[i].state) {
                        NpcBase npc = CTableManagerSys.GetNpcBase((uint)(buffList[i].result));
                        if (npc != null) {
                            _buff += " " + npc.strName;
                        }
                    }
                    // Timed buffs get their remaining whole seconds appended, except state 226.
                    if (buffList[i].time > 0 && buffList[i].state != 226) {
                        _buff = _buff + " " + (int)buffList[i].time;
                    }
                }
            }
            // The leader suffix is added when the team id equals the own user id.
            if (GlobalData.GetInstance.teamId == _master.dwUserID) {
                if (_buff.Length > 0) { _buff += " "; }
                _buff += "Leader";
            }
        }
        else {
            _hp = "生命" + hp + "，上限" + maxhp;
            if (GlobalData.GetInstance.GetMapID != 70) {
                if (zhuansheng == 1) {
                    _level = "转生";
                }
                else if (zhuansheng == 2) {
                    _level = "飞升";
                }

                _level = _level + _master.level + "级";
            }
            else {
                _level = _level + GlobalData.GetInstance.mobaRole.lv + "级";
            }
            if (horseId == 91 || horseId == 92) {
                _buff += "夺旗者";
            }
            for (int i = buffList.Count - 1; i >= 0; i--) {
                if (_buff.Length > 0) { _buff += " "; }
                if (buffList[i].state == 320) {
                    if (buffList[i].result > 0) {
                        byte _a = (byte)((buffList[i].result) >> 4);
                        byte _b = (byte)((buffList[i].result) & 0xf);
                        if (_a == 2) {
                            _buff += " 清洗过的 ";
                        }
                        else if (_a == 3) {
                            _buff += " 切过的 ";
                        }
                        _buff = _buff + GlobalData.GetInstance.GetCookName(_b);
                    }
                }
                else {
                    _buff += CTableManagerSys.GetBuffBase(buffList[i].state).strName;
                    if (380 == buffList[i].state) {
                        NpcBase npc = CTableManagerSys.GetNpcBase((uint)(buffList[i].result));
                        if (npc != null) {
                            _buff += npc.strName;
                        }
                    }
                    if (buffList[i].time > 0 && buffList[i].state != 226) {
                        _buff = _buff + " " + (int)buffList[i].time;
                    }
                }
            }
            if (GlobalData.GetInstance.teamId == _master.dwUserID) {
                if (_buff.Length > 0) { _buff += " "; }
                _buff += "队长";
            }
        }

        // The speak settings hold indices into this array, from 0 for role to 7 for target, so
        // changing its order changes what each setting selects.
        string[] _titles = new string[] { _role, _name, _hp, _level, _profession, _sex, _buff, _ttarget};
        List<byte> _list = GamePrefs.SpeakTargetSetting;
        // A separator goes only between non-empty parts after something has been written. Both
        // strings receive the same part text, so the English string differs only in its separator.
        for (int j = 0; j < _list.Count; j++) {
            if (_ttsStr.Length > 0 && _titles[_list[j]].Length > 0) {
                _ttsStr += "，";
                _ttsStrEn += ", ";
            }
            _ttsStr += _titles[_list[j]];
            _ttsStrEn += _titles[_list[j]];
        }
        GlobalBehaviour.GetInstance.PlayTts(_ttsStr, _ttsStrEn);

    }

    /// <summary>
    /// 附近怪物的数量
    /// </summary>
    private void CountEnermyNum()
    {
        int i = 0;
        // Half a meter is added to the configured range, so a setting of 10 counts everything
        // within 10.5 by GetRectDistance.
        float _v = GamePrefs.EnermyRange.Value + 0.5f;
        foreach (MonsterController _m in NpcController.showMonsterList) {
            if (GetRectDistance(transform.position, _m.transform.position) <= _v) {
                i++;
            }
        }
        // Shown players count only when they are not friends. enemyPlayerList entries are counted
        // without that check.
        foreach (PlayerController _p in PlayerController.showPlayerList) {
            if (!_p.isFriend && GetRectDistance(transform.position, _p.transform.position) <= _v) {
                i++;
            }
        }
        foreach (CharacterBase _p in PlayerController.enemyPlayerList) {
            if (GetRectDistance(transform.position, _p.transform.position) <= _v) {
                i++;
            }
        }
        // The English text chooses "enemy" or "enemies" from the count.
        GlobalBehaviour.GetInstance.PlayTts($"{i}名敌人在你的{GamePrefs.EnermyRange.Value}米内", string.Format("{0} {2} within {1} meters of you", i, GamePrefs.EnermyRange.Value, i == 1 ? "enemy" : "enemies"));
    }
    #endregion

    /// <summary>
    /// 发送坐标
    /// </summary>
    /// <param name="changeDir">仅改变方向</param>
    private void SendMove(bool changeDir = false)
    {
        // While more than 50 positions are queued in SendPos, or during a line move, the whole
        // method is skipped, including the fall and follow checks.
        if (SendPos.Count > 50 || isLineMoving) { return; }
        float _sendInterval;
        if (GlobalData.GetInstance.IsInMoba()) {
            _sendInterval = sendIntervalInMoba;
        }
        else {
            _sendInterval = sendInterval;
        }

        // A send needs a changed position and either the elapsed interval or changeDir. For
        // example, with an interval of 0.2, a move 0.1 s after the last send is held back unless
        // changeDir is true.
        if (transform.position != lastSendPos && (Time.time - lastSendTime > _sendInterval || changeDir)) {
            // Yaw is truncated to whole degrees, and speed is sent in tenths, so a MoveSpeed of
            // 5.5 becomes 55.
            movecmd.byDirect = (ushort)(transform.eulerAngles.y);
            movecmd.bySpeed = (byte)(MoveSpeed * 10);
            movecmd.x = transform.position.x;
            movecmd.y = transform.position.y;
            movecmd.z = transform.position.z;
            NetClient.ClientSendCommand(movecmd, false);
            // Each sent x,z pair is queued in SendPos, and the queue's length gates the method
            // above.
            SendPos.Enqueue(new Vector2(movecmd.x, movecmd.z));
            lastSendTime = Time.time;
            lastSendPos = transform.position;
        }

        // Falling below y -50 requests a teleport to the current position and skips the follow
        // logic.
        if (transform.position.y < -50) {
            QuestTeleport(transform.position);
            return;
        }

        // A follow teleport is tried at most once a second. It is blocked by a pending teleport,
        // death, a flag mount, speech, guiding, moba, or state 363 on map 85.
        if (Time.time - lastTeleport < 1 || teleportCmd != null || IsDead || horseId == 91 || horseId == 92 || IsSpeaking || GlobalBehaviour.GetInstance.IsGuiding || GlobalData.GetInstance.IsInMoba()
            || (GlobalData.GetInstance.GetMapID == 85 && buffList.Find(x => x.state == 363) != null)) {
            return;
        }

        // Several maps, ice skating, and server 20 below level 150 also block following.
        // lastTeleport is stamped only after all these checks pass, even if no teleport happens.
        if (GlobalData.GetInstance.GetMapID == 86 || GlobalData.GetInstance.GetMapID == 93 || GlobalData.GetInstance.GetMapID == 94 || IceSkating.Skating || GlobalData.GetInstance.GetMapID == 79 || GlobalData.GetInstance.GetMapID == 96 || GlobalData.GetInstance.GetMapID == 99 || (GlobalBehaviour.GetInstance.serverId == 20 && level < 150)) { return; }
        lastTeleport = Time.time;
        if (IsFollow && GlobalData.GetInstance.IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_MEMBER)) {
            GlobalData.TeamMember _tl = GlobalData.GetInstance.GetTeamMember(GlobalData.GetInstance.teamId);
            if (_tl != null && _tl.IsVecLegal) {
                // The role teleports when its distance is at least the FollowLeader setting and at
                // most 150, or 1500 on map 55. For example, a setting of 20 and a distance of 40
                // teleports, while a distance of 200 off map 55 does not.
                float _distance = GetRectDistance(_tl.transform.position, transform.position);
                int _far = 150;
                if (GlobalData.GetInstance.GetMapID == 55) {
                    _far = 1500;
                }
                if (_distance >= GamePrefs.FollowLeader.Value && _distance <= _far) {
                    // An active path destination is stored in teleAction as an AutoMove call with
                    // the same destination, callback and stopping distance. A pathDesti.x of 0
                    // counts as no destination.
                    if (pathDesti.x != 0 && (isAutoMoving || AgentEnable)) {
                        teleAction = () => { AutoMove(pathDesti, moveCallBack, agent.stoppingDistance); };
                    }
                    _tl.CopyNearToFar();
                    QuestTeleport(_tl.transform.position);
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/GotoLeader");
                }
            }
        }
    }

    /// <summary>
    /// 请求换坐骑coro
    /// </summary>
    /// <param name="isFight"></param>
    /// <returns></returns>
    private IEnumerator WaitForAutoHorse(bool isFight)
    {
        // The one-second delay lets CheckAutoHorse cancel and restart the wait, so only the last
        // request within a second takes effect.
        yield return new WaitForSeconds(1);
        // Mounts the default horse only out of combat and when it is not already ridden. Default
        // horse 10 is allowed even where non-combat riding is forbidden.
        if (!isFight && !isInFight && horseId != GlobalData.GetInstance.DefaultHorseId) {
            if(GlobalData.GetInstance.DefaultHorseId == 10 || !GlobalData.GetInstance.ForbidNotFightRide) {
                ReqChangeHorse(MoveStateEnum.Land, (ushort)GlobalData.GetInstance.DefaultHorseId, 0, false);
            }
        }
        // Clearing the handle marks that no wait is pending.
        autoHorseCoroutine = null;
    }
    /// <summary>
    /// 检查自动骑乘
    /// </summary>
    /// <param name="isFight"></param>
    public void CheckAutoHorse(bool isFight)
    {
        // Auto riding applies only on land, with the setting on, riding allowed and no flag mount.
        if (!GamePrefs.IsAutoHorse.IsOn || moveState != MoveStateEnum.Land || 
            GlobalData.GetInstance.ForbidRide || horseId == 91 || horseId == 92) { return; }
        if (autoHorseCoroutine != null) {
            // A pending wait is cancelled before a new one starts, so repeated calls are
            // debounced.
            StopCoroutine(autoHorseCoroutine);
        }
        autoHorseCoroutine = StartCoroutine(WaitForAutoHorse(isFight));
    }

    /// <summary>
    /// 切换飞行
    /// </summary>
    private void SwitchFly()
    {
        // Throttled to one request per half second through lastSwitchFlyTime, which ReqChangeHorse
        // also updates.
        if (Time.time - lastSwitchFlyTime > 0.5f) {
            ReqChangeHorse(MoveStateEnum.Fly);
            lastSwitchFlyTime = Time.time;
        }
    }

    /// <summary>
    /// 请求骑乘
    /// </summary>
    /// <param name="toAType">移动类型</param>
    /// <param name="toHorse">坐骑</param>
    /// <param name="toSpeed">速度等级</param>
    /// <param name="tips">播放提示</param>
    /// <param name="calcInterval">计算间隔</param>
    public bool ReqChangeHorse(MoveStateEnum toAType, ushort toHorse = 0, ushort toSpeed = 0,bool tips = true, bool calcInterval = false)
    {
        // The half-second throttle applies only when calcInterval is set. Every call that gets
        // past it stamps the time, including calls rejected further down.
        if (calcInterval && Time.time - lastSwitchFlyTime < 0.5f) {
            return false;
        }
        lastSwitchFlyTime = Time.time;
        if (toAType == MoveStateEnum.Land) {            
            if (GlobalData.GetInstance.ForbidRide) {
                if (tips) {
                    GlobalBehaviour.GetInstance.PlayMsgTts("当前地图禁止骑乘","You can not ride at current map.", tips:false);
                }
                return false;
            }
            if (moveState == MoveStateEnum.Fly) {
                if (tips) {
                    GlobalBehaviour.GetInstance.PlayTts("飞行状态不可切换坐骑","Flight status non-switchable mount");
                }
                return false;
            }
            if (moveState == MoveStateEnum.Swim) {
                if (tips) {
                    GlobalBehaviour.GetInstance.PlayTts("游泳状态不可切换坐骑","Swimming status non-switchable mount");
                }
                return false;
            }

            if (toHorse > 0) {
                if (horseId == 91 || horseId == 92) {
                    if (tips) {
                        GlobalBehaviour.GetInstance.PlayTts("背负旗帜时不能换坐骑","You can't change horses when carrying flags.");
                    }
                    return false;
                }
                // Asking for the horse already ridden turns into a request with horseID 0.
                if (horseId == toHorse) {
                    toHorse = 0;
                } else if (IsInFight || (GlobalData.GetInstance.ForbidNotFightRide && toSpeed == 0)) {
                    HorseTable _horseTable = CTableManagerSys.GetHorse(toHorse);
                    if (_horseTable != null && _horseTable.function != 3) {
                        if (tips) {
                            GlobalBehaviour.GetInstance.PlayTts("战斗状态或当前地图不能骑乘代步坐骑","you can't ride in combat or in this place");
                        }
                        return false;
                    }
                }
            }
        }
        else if (toAType == MoveStateEnum.Fly) {
            if (GlobalData.GetInstance.ForbidFly) {
                if (tips) {
                    GlobalBehaviour.GetInstance.PlayMsgTts("当前地图禁止飞行","You can not fly at current scene", tips: false);
                }
                return false;
            } 
            else if (swimType == SwimType.Dive && curWater != null) {
                if (tips) {
                    GlobalBehaviour.GetInstance.PlayTts("在水中不能飞行","You can not fly while swimming");
                }
                return false;
            }
            // A fly request while flying becomes a land request. Otherwise it becomes Fly only if
            // an equipped item with equip type 9 is found.
            if (moveState == MoveStateEnum.Fly) {
                toAType = MoveStateEnum.Land;
            }
            else {
                toAType = moveState;
                foreach (var _item in GlobalData.GetInstance.dressedEquipDict.Values) {
                    ObjectBase _objBase = CTableManagerSys.GetObjectBase(_item.dwObjectID);
                    if (_objBase.dwEquipType == 9) {//装备飞行器
                        // For object 3581 the expiry timestamp is built with maxdur as the high 16
                        // bits and dur as the low 16 bits, then compared with the game time. For
                        // example, maxdur 1 and dur 2 give 65538.
                        if (_objBase.dwID == 3581 && ((_item.maxdur << 16) | _item.dur) <= CGameTime.Instance.GetTimestamp()) {
                            if (tips) {
                                GlobalBehaviour.GetInstance.PlayTts("你装备的飞行器已过期","The aircraft you equipped has beean expired");
                            }
                            return false;
                        }
                        toAType = MoveStateEnum.Fly;
                        // The first equipped item of type 9 decides the result, and any later ones
                        // are not checked.
                        break;
                    }
                }
                if (toAType != MoveStateEnum.Fly) {
                    if (tips) {
                        GlobalBehaviour.GetInstance.PlayTts("你未装备飞行器","You are not equipped with aircraft");
                    }
                    return false;
                }
            }
        }
        // toAType here can differ from the argument, because a fly toggle may have turned it into
        // Land.
        NetClient.ClientSendCommand(new PetClientCmd.stHorseChangeClientCmd() { horseID = toHorse, areaType = (byte)toAType, movespeed = toSpeed , user = id },false);
        return true;
    }
    /// <summary>
    /// 处理死亡
    /// </summary>
    private void HandleDeath()
    {
        // isHandDeath makes this run once per death. SetHp clears it when health rises from zero
        // again.
        if (isHandDeath) { return; }
        moveCallBack = null;
        StopAutomove(false);
        StopHangUp(true);
        IsInFight = false;
        atkSelfPlayerList.Clear();
        string _deathPath;
        // Body ids below 100, and id 255, use a role death voice keyed by the id. Other ids look
        // up a hero death sound.
        byte _body = GlobalData.GetInstance.RoleInfo.dwBodyID;
        if (_body < 100 || _body == 255) {
            _deathPath = "Voice/Role/Dead/" + _body;
        } else {
            _deathPath = "Voice/Monster/Death/" + CTableManagerSys.GetCardHero(_body).death;
        }
        // The callback checks IsDead again, so the death audio modes are not set if the role is
        // alive again when the clip ends.
        AudioManager.GetInstance.PlayAudio(_deathPath, AudioManager.AudioType.twoenvironment, transform, overAction: (isstop) => {
            if (IsDead) {
                AudioManager.GetInstance.InDead = true;
                AudioManager.GetInstance.AutoAtkMode = true;
            }
        });

        ushort _pCode = 0;
        // The respawn option code comes from the first buff with special 5 and stays 0 if there is
        // none. The ushort cast keeps only the low 16 bits, so result 0x10005 becomes 5.
        CheckBufSpc(5, buff => _pCode = (ushort)(buff.result & 0xffffffff));

        GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().ShowRespawnOption(_pCode);
        GlobalData.GetInstance.DelNpcLayer(0);
        isHandDeath = true;
    }
    /// <summary>
    /// 设置活力值
    /// </summary>
    /// <param name="sethp"></param>
    /// <param name="delhp"></param>
    public override void SetHp(uint sethp, int delhp = 0)
    {
        // Equal values return at once, so repeated updates neither speak nor trigger death
        // handling again.
        if (hp == sethp) { return; }

        // With SpeakFightingData set to 2, a drop in health speaks the damage: the size of delhp
        // when it is given, otherwise the difference. For example, hp going from 500 to 420 with
        // delhp 0 speaks 80.
        if (sethp < hp && GamePrefs.SpeakFightingData.Value == 2) {
            if (delhp == 0) {
                GlobalBehaviour.GetInstance.PlayMsgTts((hp - sethp).ToString(), stopPrev: true);
            }
            else {
                GlobalBehaviour.GetInstance.PlayMsgTts((System.Math.Abs(delhp)).ToString(), stopPrev: true);
            }
        }

        // Both transition checks compare against the old hp, so hp must be assigned only after
        // them.
        if (sethp == 0 && hp > 0) {//刚死亡
            Debug.Log("SetHp 0");
            HandleDeath();
        }
        else if (hp <= 0 && sethp > 0) {
            GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().HideRespawnOption();
            AudioManager.GetInstance.InDead = false;
            AudioManager.GetInstance.AutoAtkMode = false;
            AudioManager.GetInstance.PlayAudio("Sound/Tips/Respawn");
            isHandDeath = false;
        }

        hp = sethp;
    }

    #region 复制聊天内容

    /// <summary>
    /// 链接类型
    /// </summary>
    public byte ChatLinkType { get; set; }

    /// <summary>
    /// 链接数据
    /// </summary>
    public uint ChatLinkData { get; set; }

    /// <summary>
    /// 链接内容
    /// </summary>
    public string ChatLinkStr { get; set; }
    #endregion

    /// <summary>
    /// Builds the spoken description of a private chat target. A null target gives an empty-list
    /// message, and a target with no chat lines gets a not-yet-chatted message in place of its
    /// time.
    /// </summary>
    public string GetNameStr(GlobalData.NameInfo _curName) {
        bool _isCh = !GlobalBehaviour.GetInstance.UseEnglish;
        if (_curName == null)
            return _isCh ? "私聊会话列表空" : "Private chat session list is empty";

        var _times = _curName.chatStrList.Count > 0 ? _curName.times : "您未和当前玩家聊天";
        var _enTimes = _curName.chatStrList.Count > 0 ? $"{_curName.times}" : "You haven't talked to the current player";

        // Both languages use the same GetCharacterName result; only the surrounding text is
        // language specific.
        string _name = CUtility.GetCharacterName(_curName.names);
        string _enName = CUtility.GetCharacterName(_curName.names);
        return _isCh ? $"聊天对象{_name}，时间 {_times}" : $"Chat object {_enName}，time {_enTimes}";
    }
}
