/*
 * Drives the player role's combat-side behaviour: the in-fight flag with its background music
 * switch, target selection and its sync to the server, spoken target and skill information, and
 * skill use and upgrades in moba mode. The target is tracked in thisSkillTarget, with thisTargetId
 * and thisTargetType alongside it. CancelSelectTarget leaves those last two in place, so
 * ReselectTarget can restore the same target within two seconds of ClearSkillTarget stamping
 * lostTimer. Skill keys 1 to 5 pass through RectMobaSkillIndex before keySkill is read.
 * AutoUseSkill calls UseSkill repeatedly until its loop conditions fail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoTable;
using System.Text;

/// <summary>
/// 用户输入
/// </summary>
public partial class RoleController : FightRole
{
    #region 战斗
    /// <summary>
    /// True while the role counts as fighting. Leaving the fight is held back until at least 3
    /// seconds have passed since the fight began.
    /// </summary>
    public bool IsInFight
    {
        get { return isInFight; }
        set
        {
            // 这个用来确保IsInFight='~'持续3秒后才告诉外部
            if (!value)
            {
                // The delay is measured from the moment the fight was entered, not from the last
                // true write. Example: entered at t=10 and set false at t=11.5 gives 1.5, so the
                // change is deferred; set false at t=14 gives 4, so it applies at once.
                float deltaTime = Time.time - lastSetInFightTime;
                if (deltaTime < 3f)
                {
                    // 在3秒内不一样
                    if (delaySetNotInFight != null)
                    {
                        StopCoroutine(delaySetNotInFight);
                    }
                    // Only one deferred exit can be pending, because any earlier coroutine is
                    // stopped first. The setter returns here without touching isInFight, and
                    // WaitForSetNotInFight receives the elapsed seconds.
                    delaySetNotInFight = StartCoroutine(WaitForSetNotInFight(deltaTime));
                    return;
                }
            }
            else
            {
                //进入战斗
                if (!isInFight)
                {
                    // Stamped only on the out-to-in transition, so repeated true writes during a
                    // fight do not extend the 3-second window.
                    lastSetInFightTime = Time.time;
                }
                //处理取消倒数变为进入战斗
                if (delaySetNotInFight != null)
                {
                    // A true write cancels a pending deferred exit, so the role stays in the
                    // fight.
                    StopCoroutine(delaySetNotInFight);
                    delaySetNotInFight = null;
                }
            }

            // These branches compare the old flag with the new value, so isInFight must be
            // assigned only after them.
            if (isInFight && !value)
            {
                if (GlobalData.GetInstance.GetMapID != 55 && GamePrefs.IsPlayFightingMusic.IsOn)
                {
                    PlayLastMusic();
                }
                // On leaving a fight the attacker list is emptied. When GetNormalState(214)
                // returns non-null, a sound and a spoken warning are also played.
                atkSelfPlayerList.Clear();
                if (GlobalData.GetInstance.GetNormalState(214) != null)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/NoDurability", AudioManager.AudioType.twonormal);
                    GlobalBehaviour.GetInstance.PlayMsgTts("你有装备耐久不足20，装备耐久降低到0后装备属性将失效，请及时前往装备界面进行修理",
                        "You have the equipment witch less than 20 durability. The equipment property will be invalid when the equipment durability is reduced to 0. Please go to the equipment interface in time for repair.");
                }
            }
            else if (!isInFight && value)
            {
                if (GlobalData.GetInstance.GetMapID != 55 && GamePrefs.IsPlayFightingMusic.IsOn)
                {
                    // The integer overload of Random.Range excludes its upper bound, so this picks
                    // fight1, fight2 or fight3.
                    AudioManager.GetInstance.PlayBgMusic("fight" + Random.Range(1, 4).ToString());
                }
            }
            isInFight = value;
            // CheckAutoHorse receives the flag that has just been stored.
            CheckAutoHorse(isInFight);
        }
    }
    #endregion
    
    #region 婚姻
    /// <summary>
    /// 设置林安婚庆的背景音乐
    /// </summary>
    /// <param name="cmd">节日活动状态命令</param>
    public void SetLinanMusic(RelationClientCmd.stRichMarryStateClientCmd cmd)
    {
        // Outside the main city, marryState is left unchanged as well.
        if (!GlobalData.GetInstance.IsInMainCity)
        {//非主城地图不切换
            return;
        }
        marryState = cmd.state;
        // The track is swapped only when the current one is the counterpart. If lastMusic is any
        // other track, nothing changes besides marryState. During a fight, only lastMusic is
        // updated and no track is started here.
        if (cmd.state == 0)
        {//非婚姻中
            if (lastMusic != null && lastMusic.Equals("marry1"))
            {//当前是婚庆播放
                lastMusic = "linan";
                if (!isInFight)
                {//非战斗中，直接播放
                    AudioManager.GetInstance.PlayBgMusic(lastMusic);
                }
            }
        }
        else if(lastMusic != null && lastMusic.Equals("linan"))
        {//当前是林安成婚中
            lastMusic = "marry1";
            if (!isInFight)
            {//非战斗中，直接播放
                AudioManager.GetInstance.PlayBgMusic(lastMusic);
            }
        }
    }
    #endregion

    #region 选中
    /// <summary>
    /// 更具目标类型类选中目标
    /// </summary>
    /// <param name="newtype">更新的目标类型</param>
    /// <param name="cb">角色信息</param>
    public void ReselectTarget(byte newtype, CharacterBase cb)
    {
        // Restores a target that was lost less than 2 seconds ago. It applies only when nothing is
        // selected and both cb's id and newtype match the remembered id and type.
        if (Time.time - lostTimer < 2f)
        {//2秒内
            if (null == thisSkillTarget)
            {
                if (thisTargetId == cb.id)
                {
                    if (thisTargetType == newtype)
                    {
                        // SelectTarget recomputes the type from cb itself, so newtype only acts as
                        // a filter here.
                        SelectTarget(cb, newtype);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 清除技能目标
    /// </summary>
    /// <param name="newid"></param>
    /// <param name="playSound">是否播放取消选中目标声音，默认播放一次</param>
    public void ClearSkillTarget(uint newid, bool playSound = true)
    {
        if (thisSkillTarget != null)
        {
            // Only the currently selected target is cleared. The time of the loss is stamped so
            // that ReselectTarget can open its 2-second window.
            if (thisSkillTarget.id == newid)
            {
                CancelSelectTarget(playSound);
                lostTimer = Time.time;
            }
        }
    }

    /// <summary>
    /// 获取选择的目标
    /// </summary>
    /// <param name="isOther">排除自己</param>
    /// <returns></returns>
    public FightRole GetTarget(bool isOther = true)
    {
        // Yields null when the role has itself selected and isOther is set. Otherwise it returns
        // the target, which may be null.
        if (isOther && thisSkillTarget != null)
        {
            if (thisSkillTarget.id == id)
            {
                return null;
            }
        }
        return thisSkillTarget;
    }

    /// <summary>
    /// 选中目标逻辑
    /// </summary>
    /// <param name="cb">角色信息</param>
    /// <param name="type">选中目标类型</param>
    public void SelectTarget(CharacterBase cb, byte type = 0)
    {
        // The passed type is always overwritten: 0 for players and 1 for everything else.
        type = cb.IsPlayer() ? (byte)0 : (byte)1;

        Debug.Log("SelectTarget,type=" + type);

        //已经选中
        if (thisSkillTarget as CharacterBase == cb)
        {
            return;
        }

        if (!cb.IsInField && GlobalData.GetInstance.GetMapID != 55)
        {//没有在地图中显示(除打坐地图外)

            return;
        }

        //设置选中目标
        thisSkillTarget = cb;

        AudioManager.GetInstance.PlayAudio("Sound/Tips/selectTarget", AudioManager.AudioType.twoenvironment);

        // Buff entries belong to the previous target, so they are dropped when the target changes.
        targetBuffList.Clear();

        ItemClientCmd.stSelectPropertyClientCmd data = new ItemClientCmd.stSelectPropertyClientCmd();
        // The server receives the inverse of the local type, so players go out as 1 and others as
        // 0. Example: switching from monster id 7 (type 1) to player id 9 sends byOldType 0,
        // dwOldTempID 7, byType 1 and dwTempID 9.
        data.byOldType = (byte)(1 - thisTargetType);
        data.dwOldTempID = thisTargetId;

        thisTargetType = type;
        thisTargetId = cb.id;
        data.byType = (byte)(1 - thisTargetType);
        data.dwTempID = thisTargetId;
        
        NetClient.ClientSendCommand(data, false);
    }

    /// <summary>
    /// 取消选择目标
    /// </summary>
    public void CancelSelectTarget(bool playSound = true)
    {
        if (thisSkillTarget == null)
        {
            return;
        }
        thisSkillTarget = null;
        ttargetName = null;
        if (playSound)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/cancelSelectTarget", AudioManager.AudioType.twonormal);
        }
        // uint.MaxValue as dwTempID tells the server that no target is selected. thisTargetId and
        // thisTargetType are deliberately kept.
        NetClient.ClientSendCommand(new ItemClientCmd.stSelectPropertyClientCmd
        {
            dwTempID = uint.MaxValue,
        }, false);
    }

    /// <summary>
    /// 选中自己
    /// </summary>
    void SelectSelf()
    {
        // Changes local state only: no sound plays and no command is sent to the server.
        thisSkillTarget = this;
        thisTargetType = 0;
        thisTargetId = id;
    }

    /// <summary>
    /// 播报血量或者Buff
    /// </summary>
    void SpeakSkillTarget()
    {
        if (thisSkillTarget == null)
        {
            GlobalBehaviour.GetInstance.PlayTts("你没有选择目标", "No target");

            return;
        }

        lastIsSelectTarget = true;

        //只读生命
        if (GamePrefs.OnlyReadLife.IsOn)
        {
            GlobalBehaviour.GetInstance.PlayTts(thisSkillTarget.hp.ToString());
            return;
        }

        string str = string.Empty;
        // Walks the list from its end, so later entries are spoken first. Example: entries A with
        // time 12.7 and then B with time -1 read as "B A 12", because a negative time adds no
        // number.
        for (int i = targetBuffList.Count - 1; i >= 0; i--)
        {
            BuffBase bBase = CTableManagerSys.GetBuffBase(targetBuffList[i].state);
            string temp = bBase.strName;
            if (str.Length > 0)
            {
                str += " ";
            }
            str += temp;
            if (380 == targetBuffList[i].state)
            {//阵营显示NPC名字
                NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)targetBuffList[i].result);
                if (npcBase != null)
                {
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        // A space is inserted before the NPC name only in English mode.
                        str += " ";
                    }
                    str += npcBase.strName;
                }
            }

            if (targetBuffList[i].state != 226 &&     //第一次进入地图冥想结束。有云游蓝 因为找不到npc
                targetBuffList[i].time >= 0)
            {
                // The remaining time is cut to whole seconds.
                str += " " + ((int)targetBuffList[i].time).ToString();
            }
        }

        thisSkillTarget.SpeakInfo(-1, false, string.IsNullOrEmpty(ttargetName) ? string.Empty : ttargetName, str);
    }

    #endregion

    #region 技能
    /// <summary>
    /// 技能升级
    /// </summary>
    /// <param name="index"></param>
    void UpgradeSkill(byte index)
    {
        // Only keys 1 to 5 inside moba are accepted. After remapping, the slot must exist in
        // aSkillInfo.
        if (index < 1 || index > 5 || !GlobalData.GetInstance.IsInMoba())
            return;
        RectMobaSkillIndex(ref index);
        if (index >= GlobalData.GetInstance.mobaRole.aSkillInfo.Count)
            return;

        ItemClientCmd.stSkillInfo info = GlobalData.GetInstance.mobaRole.aSkillInfo[index];
        if (info != null)
        {
            // Level 4 is the cap, so the next-level row is looked up only below it.
            if (info.wdLevel >= 4)
            {
                GlobalBehaviour.GetInstance.PlayTts("技能已满级", "Skill is at max level");
                return;
            }

            SkillBase skillBase = CTableManagerSys.GetSkillBase(info.dwSkillID, (byte)(info.wdLevel + 1));
            // Both branches apply the same level check. Only the spoken wording differs, learning
            // versus upgrading.
            if (info.inUse == 10)//技能可以学习
            {
                if (GlobalData.GetInstance.mobaRole.lv < skillBase.byUpLevel)
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("学习{0}需要主角等级{1}", skillBase.pstrName, skillBase.byUpLevel),
                        string.Format("Learning {0} requires role level {1}", skillBase.pstrName, skillBase.byUpLevel));
                    return;
                }
            }
            else if (GlobalData.GetInstance.mobaRole.lv < skillBase.byUpLevel)
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("升级{0}需要主角等级{1}", skillBase.pstrName, skillBase.byUpLevel),
                    string.Format("Upgrading {0} requires role level {1}", skillBase.pstrName, skillBase.byUpLevel));
                return;
            }

            if (GlobalData.GetInstance.mobaRole == null)
            {
                return;
            }
            if (0 == GlobalData.GetInstance.mobaRole.spoint)
            {
                GlobalBehaviour.GetInstance.PlayTts("技能点不足", "skill point is not enough");
                return;
            }
            // Type 1 with the skill id requests the upgrade. The server is asked only when at
            // least one skill point is left.
            MapDataClientCmd.stMobaSkillUpClientCmd cmd = new MapDataClientCmd.stMobaSkillUpClientCmd();
            cmd.type = 1;
            cmd.skill = info.dwSkillID;
            NetClient.ClientSendCommand(cmd, false);
        }
    }


    /// <summary>
    /// 读技能描述
    /// </summary>
    /// <param name="index"></param>
    void SpeakSkillInfo(byte index)
    {
        RectMobaSkillIndex(ref index);
        SpeakSkillInfo(GlobalData.GetInstance.keySkill[index]);
    }

    static void SpeakSkillInfo(GlobalData.ActiveSkill skill)
    {
        if (skill != null)
        {
            // The remaining cooldown is cut to whole seconds. Example: canUseTime 12.6 at
            // Time.time 10 gives "2秒后可用". A null branch adds nothing to the string.
            float time = skill.canUseTime - Time.time;
            string txt = skill.name + (time > 0 ? ((int)time).ToString() + "秒后可用" : null) + "，" + skill.des;
            string enText = skill.name + (time > 0 ? " is usable in " + ((int)time).ToString() + " seconds" : null) + "." + skill.des;
            SkillBase sb = CTableManagerSys.GetSkillBase(skill.id, skill.level);
            uint userdis = sb.dwDis;
            string userrangetxt = null;
            string userrangeentxt = null;

            // The range clause is added only when the skill has a nonzero distance.
            if (userdis > 0)
            {
                userrangetxt = "，使用距离" + userdis.ToString() + "米";
                userrangeentxt = ", use distance : " + userdis.ToString() + " meters";
            }

            GlobalBehaviour.GetInstance.PlayTts(txt + userrangetxt, enText + userrangeentxt);
        }
    }

    /// <summary>
    /// 自动释放技能
    /// 当目标死亡时停止释放
    /// </summary>
    /// <param name="continueMonster"></param>
    /// <returns></returns>
    IEnumerator AutoUseSkill(uint continueMonster = 0)
    {
        // Counts down by frame time, so a skill fires about every 0.95 seconds. The first cast
        // comes only after one full interval.
        float time = 0.95f;
        // The loop ends as soon as a turn task, unassisted movement, a path destination or guiding
        // appears.
        while (turnTask.Count == 0 && !isUnautoMoving && pathDesti.x==0 && !GlobalBehaviour.GetInstance.IsGuiding)
        {
            if (IsDead)
            {//自己以死亡
                GlobalBehaviour.GetInstance.PlayTts("你已经死亡，请先复活", "You have been killed, please respawn yourself.");
                break;
            }

            if (isAutoMoving)
            {//自动移动中
                // While auto-moving, one extra frame passes before the rest of this iteration
                // runs.
                yield return null;
            }

            if (thisSkillTarget == null || thisSkillTarget.IsDead)
            {//目标丢失或者已死亡
                if (continueMonster <= 0)
                {//不继续打怪
                    break;
                }
                // With a monster id given, a lost or dead target is replaced by a nearby one
                // instead of ending the loop.
                GetNearTarget(continueMonster);
            }

            if (time <= 0 && thisSkillTarget != null)
            {//时间到
                time = 0.95f;
                // Target auto-selection is requested only when monsters are being chained.
                UseSkill(0, continueMonster != 0, continueMonster);
            }

            yield return null;
            time -= Time.deltaTime;
        }

        // Clearing the handle marks that no auto-use loop is running any more.
        autoUseSkillTask = null;
    }

    /// <summary>
    /// 重置moba技能序号与逻辑序号的关系
    /// </summary>
    /// <param name="index"></param>
    void RectMobaSkillIndex(ref byte index)
    {
        if (index == 0 || index > 5 || !GlobalData.GetInstance.IsInMoba())
            return;

        int bodyid = GlobalData.GetInstance.RoleInfo.dwBodyID;
        // Body ids below 100 are halved and rounded up, so 3 and 4 both map to 2.
        if (bodyid < 100)
        {
            bodyid = (bodyid + 1) / 2;
        }
        string keyStr = PlayerPrefs.GetString("hs" + bodyid.ToString(), "01234");
        // The stored string holds one digit per key, and digit plus one is the logical slot. The
        // default "01234" leaves keys unchanged, while "21034" sends key 1 to slot 3. A non-digit
        // character makes byte.Parse throw.
        index = (byte)(byte.Parse(keyStr.Substring(index - 1, 1)) + 1);
    }


    /// <summary>
    /// 使用技能
    /// </summary>
    /// <param name="index">技能编号1～5,普通:1</param>
    /// <param name="autoSelTarget">选中目标</param>
    /// <param name="continueMonster">连续攻击指定怪物的ID,0：不连续打怪</param>
    public void UseSkill(byte index, bool autoSelTarget = true, uint continueMonster = 0, bool rectIndex = true)
    {
        if (rectIndex)
        {
            RectMobaSkillIndex(ref index);
        }
        GlobalData.ActiveSkill skill = null;
        if (9 == index)
        {//瞬发技能目前用到的是赛车瞬间移动
            Debug.Assert(MobaLayer.skillIndex3 != null);
            skill = MobaLayer.skillIndex3;
        }
        else
        {
            // Index 0 and indices above 5 skip remapping and read keySkill directly.
            skill = GlobalData.GetInstance.keySkill[index];
        }
        if (skill == null)
        {
            return;
        }
        if (hangUpTask == null)
        {
            StartCoroutine(UseSkillIEnumerator(skill, autoSelTarget, continueMonster, true));
        }
        else
        {
            // While a hang-up task exists, the skill is only queued. The stored index has already
            // been remapped.
            nextUseSkillIndex = index;
        }
    }
    #endregion
}
