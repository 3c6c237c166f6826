/*
 * Validates and runs one player skill cast as a Unity coroutine. It first checks scene, mount,
 * state, cooldown and buff rules, then picks or validates a target. If needed it walks and turns
 * toward the target, then fills an attack command with a destination point and sends it through
 * NetClient. CheckTarget applies the skill's target bits to the chosen role and may redirect the
 * cast to the caster or to a dead ally; IsInAngle is the horizontal facing test used before and
 * after turning. The coroutine shares isUseSkill, nextUseSkillIndex, bySeq, normalAtkState and the
 * task handles with the rest of the class, so a skill requested mid-cast is queued by slot and
 * replayed once the running cast has waited out its fLastTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class RoleController : FightRole
{
    /// <summary>
    /// Each failed check ends the coroutine with yield break, and the spoken or audio tip is played
    /// only when showTips is true. autoSelTarget or a non-zero continueMonster lets a targeted NPC
    /// skill pick the nearest target when nothing is selected; continueMonster is also handed on to
    /// AutoUseSkill when an auto-cast chain is started at the end.
    /// </summary>
    private IEnumerator UseSkillIEnumerator(GlobalData.ActiveSkill skill, bool autoSelTarget, uint continueMonster = 0u, bool showTips = true)
    {
        // Skill id 1220 is refused only inside a battlefield; other skills pass this test.
        if (skill.id == 1220 && GlobalData.GetInstance.IsInBattlefield())
        {
            if (showTips)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前场景不能使用此技能", "You cannot use this skill in current scene.");
            }
            yield break;
        }
        // Mount ids 91 and 92 block every skill, with the tip that speaks of carrying a flag.
        if (horseId == 91 || horseId == 92)
        {
            if (showTips)
            {
                GlobalBehaviour.GetInstance.PlayTts("背负旗帜时禁止攻击", "You cannot attack when carrying a flag.");
            }
            yield break;
        }
        if (IsSpeaking)
        {
            if (showTips)
            {
                GlobalBehaviour.GetInstance.PlayTts("与NPC对话时禁止攻击", "You cannot attack when talk with NPC.");
            }
            yield break;
        }
        if (IsDead)
        {
            if (showTips)
            {
                GlobalBehaviour.GetInstance.PlayTts("你已经死亡，请先复活", "You have been killed, please respawn yourself.");
            }
            yield break;
        }
        if (forbidAtkForHorse)
        {
            if (showTips)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前状态不能使用技能", "You can not use skill in current state.");
            }
            yield break;
        }
        // && binds tighter than ||, so the coordinate test applies only when IsInGang is true and
        // transform exists: the blocked area there is x < 120 and z < 120 together. Map 9 and the
        // three named special maps block skills outright.
        if (GlobalData.GetInstance.GetMapID == 9 || GlobalData.GetInstance.IsInGang && transform != null && transform.position.x < 120.0 && transform.position.z < 120.0 || MengHuaiJian.IsInMengHuaiJian() || IceSkating.IsInMapIceSkatingRink() || TongXinLu.IsInMapTongXinLu())
        {
            if (showTips)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前区域不能使用技能", "You can not use skill in current region.");
            }
            yield break;
        }
        // Only one cast runs at a time. A request made during a cast is not executed; its slot pos
        // is remembered and replayed after the running cast finishes (see the end of this method).
        // A second request overwrites the first, so only the latest slot is kept.
        if (isUseSkill)
        {
            Debug.LogWarning("isUseSkill=" + isUseSkill);
            nextUseSkillIndex = skill.pos;
        }
        else
        {
            // The level-specific row drives every later decision; for the auto-cast chain it may
            // be swapped for a neighbouring id further down.
            SkillBase skillBase = CTableManagerSys.GetSkillBase(skill.id, skill.level);
            // On map 96 only skills with wdAutoCast == 1 may be used; all others stop here.
            if (GlobalData.GetInstance.GetMapID == 96 && skillBase.wdAutoCast != 1)
            {
                if (showTips)
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前区域不能使用技能", "You can not use skill in current region.");
                }
            }
            else
            {
                // canUseTime is an absolute Time.time value set when the skill last went on
                // cooldown. Auto-cast skills fail quietly here so repeated presses make no noise.
                if (!(skill.canUseTime <= Time.time))
                {
                    if (skillBase.wdAutoCast != 1 && showTips)
                    {
                        if (GamePrefs.IsSpeakSkillPropTime.IsOn)
                        {
                            // The remaining seconds are truncated to uint before formatting, e.g.
                            // canUseTime 12.7 at time 10.0 gives 2.
                            string timeRemain = CGameTime.Instance.GetTimeRemain((uint)(skill.canUseTime - Time.time));
                            GlobalBehaviour.GetInstance.PlayTts(timeRemain + "后才可以使用", "It can be used in " + timeRemain);
                        }
                        else
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/System/cantuse", AudioManager.AudioType.twonormal);
                        }
                    }
                    yield break;
                }
                // byUseCondition is a bit set: bit 0 allows use while silenced, bit 1 while dizzy,
                // bit 2 while frozen, and bit 3 forbids use in fight. For example, a value of 5
                // allows use while silenced or frozen, blocks it while dizzy, and allows it in
                // fight. Bit 6 of wType blocks use under the water-dungeon state, and also under
                // the unmovable state unless byTargetPosType is 4.
                bool useWhenChenmo = (skillBase.byUseCondition & 1) == 1;
                bool useWhenXuanyun = (skillBase.byUseCondition >> 1 & 1) == 1;
                bool useWhenBingdong = (skillBase.byUseCondition >> 2 & 1) == 1;
                bool notUseWhenFighting = (skillBase.byUseCondition >> 3 & 1) == 1;
                bool notUseWhenDingshen = (skillBase.wType >> 6 & 1) == 1 && skillBase.byTargetPosType != 4;
                bool notUseWhenShuilao = (skillBase.wType >> 6 & 1) == 1;
                // This test and the buff loop run again after moving and turning, because the
                // player's state can change while those coroutines are awaited.
                if (notUseWhenFighting && isInFight)
                {
                    if (showTips)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("只能在非战斗状态使用", "The skill can not be used at the fighting time");
                    }
                }
                else
                {
                    // The first blocking buff aborts the cast. A buff whose special value is 1 to
                    // 4 and is permitted hits continue, so the state 431 test is only reached for
                    // buffs with other special values.
                    foreach (ItemClientCmd.State buff in buffList)
                    {
                        if (buff.special == 1)
                        {
                            if (!notUseWhenDingshen)
                            {
                                continue;
                            }
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("定身状态无法使用此技能", "The skill can not be used at unmovable state");
                            }
                            yield break;
                        }
                        if (buff.special == 2)
                        {
                            if (useWhenChenmo)
                            {
                                continue;
                            }
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("沉默状态无法使用技能", "The skill can not be used at silent state");
                            }
                            yield break;
                        }
                        if (buff.special == 3)
                        {
                            if (useWhenXuanyun)
                            {
                                continue;
                            }
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("眩晕状态无法使用技能", "The skill can not be used at dizziness state");
                            }
                            yield break;
                        }
                        if (buff.special == 4)
                        {
                            if (useWhenBingdong)
                            {
                                continue;
                            }
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("冰冻状态无法使用技能", "The skill can not be used at frozen state");
                            }
                            yield break;
                        }
                        if (buff.state == 431 && notUseWhenShuilao)
                        {
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("水牢状态无法使用技能", "The skill can not be used at water dungeon state");
                            }
                            yield break;
                        }
                    }
                    // dwDis 0 marks a skill that needs no target and is aimed from the caster's
                    // own position. The dwTarget bits are 1 self, 8 NPC, 16 friend, 32 enemy, 64
                    // pet and 128 dead. selNpc and selPet reach CheckTarget as its selEnemyNpc and
                    // selFriendPet parameters.
                    bool needTarget = skillBase.dwDis != 0;
                    bool selSelf = (skillBase.dwTarget & 1) != 0;
                    bool selNpc = (skillBase.dwTarget & 8) != 0;
                    bool selFriend = (skillBase.dwTarget & 16) != 0;
                    bool selEnemy = (skillBase.dwTarget & 32) != 0;
                    bool selPet = (skillBase.dwTarget & 64) != 0;
                    bool selDeath = (skillBase.dwTarget & 0x80) != 0;
                    // The current selection is copied into locals, and the rest of the coroutine
                    // works on these copies. They are refreshed only where this code re-reads the
                    // fields or where CheckTarget rewrites them through ref.
                    FightRole skillTargetTemp = thisSkillTarget;
                    uint targetIdTemp = thisTargetId;
                    byte targetTypeTemp = thisTargetType;
                    if (needTarget)
                    {
                        if (skillTargetTemp == null)
                        {
                            if (selNpc)
                            {
                                // With no selection, no auto-select and no continueMonster, an NPC
                                // skill ends silently.
                                if (!autoSelTarget && continueMonster == 0)
                                {
                                    yield break;
                                }
                                // On success the new selection is read back from thisSkillTarget,
                                // thisTargetId and thisTargetType.
                                if (GetNearTarget(0u))
                                {
                                    skillTargetTemp = thisSkillTarget;
                                    targetIdTemp = thisTargetId;
                                    targetTypeTemp = thisTargetType;
                                }
                                else
                                {
                                    if (skillBase.wdAutoCast != 1)
                                    {
                                        if (showTips)
                                        {
                                            GlobalBehaviour.GetInstance.PlayTts("请先选择一个目标", "No target");
                                        }
                                        yield break;
                                    }
                                    // An auto-cast skill with nothing nearby targets the caster
                                    // and keeps the previous id and type. Further down, self plus
                                    // wdAutoCast == 1 turns it into an untargeted cast in front of
                                    // the caster.
                                    skillTargetTemp = this;
                                }
                            }
                            else if (selSelf)
                            {
                                skillTargetTemp = this;
                                targetIdTemp = id;
                                targetTypeTemp = 0;
                            }
                            else
                            {
                                if (!selDeath)
                                {
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("请先选择一个目标", "No target");
                                    }
                                    yield break;
                                }
                                // Candidates are dead shown players that carry neither state 40
                                // nor 45 and are either in the caster's non-zero union or on the
                                // team, matched by name. Sorting descending on team membership
                                // puts team members first; OrderBy is stable, so the list order is
                                // kept within each group.
                                List<PlayerController> deathTargetList = (from x in PlayerController.showPlayerList.FindAll((PlayerController x) => x.IsDead && !x.BuffList.Contains(40) && !x.BuffList.Contains(45) && ((x.unionID != 0 && x.unionID == GlobalData.GetInstance.myUnion.unionID) || GlobalData.GetInstance.teamMemberList.Exists((GlobalData.TeamMember t) => t.name == x.name)))
                                                                          orderby GlobalData.GetInstance.teamMemberList.Exists((GlobalData.TeamMember t) => t.name == x.name) descending
                                                                          select x).ToList();
                                if (deathTargetList.Count > 0)
                                {
                                    skillTargetTemp = deathTargetList[0];
                                    targetIdTemp = skillTargetTemp.id;
                                    targetTypeTemp = 0;
                                }
                                else
                                {
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("周围没有合适的死亡目标", "There are no suitable death targets around");
                                    }
                                    yield break;
                                }
                            }
                        }
                        else if (!CheckTarget(selDeath, ref skillTargetTemp, showTips, selSelf, selNpc, selPet, selFriend, selEnemy, ref targetTypeTemp, ref targetIdTemp))
                        {
                            yield break;
                        }
                        // Range and facing are checked only when the target is someone other than
                        // the caster.
                        if (null != transform && !(skillTargetTemp == this))
                        {
                            if (GetRectDistance(transform.position, skillTargetTemp.transform.position) > (float)skillBase.dwDis)
                            {
                                // If auto-move is off, or for skill wdID 1415, an out-of-range
                                // target fails with the distance sound instead of being
                                // approached.
                                if (!GamePrefs.IsAutoMoveWhenAtk.IsOn || skillBase.wdID == 1415)
                                {
                                    if (showTips)
                                    {
                                        AudioManager.GetInstance.PlayAudio("Sound/Tips/DisNotEnough", AudioManager.AudioType.twonormal);
                                    }
                                    yield break;
                                }
                                float accessDistance = skill.useDistance;
                                // When standing and the target is more than 1 unit higher or
                                // lower, a long approach distance is cut by 5. For example,
                                // useDistance 10 with a 2-unit height gap approaches to 5.
                                if (accessDistance > 6f && moveState == MoveStateEnum.MOVE_STATE_STAND && Math.Abs(transform.position.y - skillTargetTemp.transform.position.y) > 1f)
                                {
                                    accessDistance -= 5f;
                                }
                                // The handle is kept in accessTargetTask, and the cast waits for
                                // the approach coroutine to end.
                                accessTargetTask = StartCoroutine(AccessTarget(skillTargetTemp.transform, accessDistance));
                                yield return accessTargetTask;
                                // Unity's overloaded == makes a destroyed target compare equal to
                                // null. Guiding mode also cancels the cast after the wait.
                                if (skillTargetTemp == null || GlobalBehaviour.GetInstance.IsGuiding)
                                {
                                    yield break;
                                }
                                float distance = GetRectDistance(transform.position, skillTargetTemp.transform.position);
                                // After an approach a slack of 3 units is allowed unless
                                // isUnautoMoving is set. For example, with dwDis 5 a distance of
                                // 7.9 passes and 8 fails.
                                int targetGap = isUnautoMoving ? 0 : 3;
                                if (distance >= skillBase.dwDis + targetGap)
                                {
                                    StopAutomove(false);
                                    // On failure a non-player target (type not 0) makes an active
                                    // hang-up task pick the nearest target again, so the hang-up
                                    // loop can move on.
                                    if (skillTargetTemp == null || targetTypeTemp != 0)
                                    {
                                        if (hangUpTask != null)
                                        {
                                            GetNearTarget(0u);
                                        }
                                    }
                                    yield break;
                                }
                            }
                            // Without hang-up and with auto-look off, the target must already be
                            // within 91 degrees of facing; the caster is not turned for it.
                            if (hangUpTask == null && !GamePrefs.IsAutoLook.IsOn && !IsInAngle(skillTargetTemp.transform.position, 91))
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/Tips/DisNotEnough", AudioManager.AudioType.twonormal);
                                yield break;
                            }
                            // The turn runs as its own coroutine; its handle is kept in
                            // turnToTargetTask and awaited.
                            turnToTargetTask = StartCoroutine(TurnToTarget(skillTargetTemp.transform));
                            yield return turnToTargetTask;
                            if (skillTargetTemp == null || GlobalBehaviour.GetInstance.IsGuiding)
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/Tips/DisNotEnough", AudioManager.AudioType.twonormal);
                                yield break;
                            }
                            // A turn that did not bring the target within 91 degrees ends the cast
                            // silently.
                            if (!IsInAngle(skillTargetTemp.transform.position, 91))
                            {
                                yield break;
                            }
                            if (notUseWhenFighting && isInFight)
                            {
                                if (showTips)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts("只能在非战斗状态使用", "The skill can not be used at the fighting time");
                                }
                                yield break;
                            }
                            foreach (ItemClientCmd.State buff2 in buffList)
                            {
                                if (buff2.special == 1)
                                {
                                    if (!notUseWhenDingshen)
                                    {
                                        continue;
                                    }
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("定身状态无法使用此技能", "The skill can not be used at unmovable state");
                                    }
                                    yield break;
                                }
                                if (buff2.special == 2)
                                {
                                    if (useWhenChenmo)
                                    {
                                        continue;
                                    }
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("沉默状态无法使用技能", "The skill can not be used at silent state");
                                    }
                                    yield break;
                                }
                                if (buff2.special == 3)
                                {
                                    if (useWhenXuanyun)
                                    {
                                        continue;
                                    }
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("眩晕状态无法使用技能", "The skill can not be used at dizziness state");
                                    }
                                    yield break;
                                }
                                if (buff2.special == 4)
                                {
                                    if (useWhenBingdong)
                                    {
                                        continue;
                                    }
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("冰冻状态无法使用技能", "The skill can not be used at frozen state");
                                    }
                                    yield break;
                                }
                                if (buff2.state == 431 && notUseWhenShuilao)
                                {
                                    if (showTips)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("水牢状态无法使用技能", "The skill can not be used at water dungeon state");
                                    }
                                    yield break;
                                }
                            }
                            // The target is revalidated because it may have died, changed side or
                            // required a redirect during the waits.
                            if (!CheckTarget(selDeath, ref skillTargetTemp, showTips, selSelf, selNpc, selPet, selFriend, selEnemy, ref targetTypeTemp, ref targetIdTemp))
                            {
                                yield break;
                            }
                        }
                    }
                    // From here the cast counts as in progress, so new requests are queued through
                    // nextUseSkillIndex until isUseSkill is cleared.
                    isUseSkill = true;
                    if (skillBase.wdAutoCast == 1)
                    {
                        // Auto-cast presses within 1.5 s step through a three-part chain. Starting
                        // at state 0, the next quick press makes state 1 and uses skill id+1, the
                        // one after uses id+2, and a fourth wraps to 0 and uses the base id. A
                        // slower press keeps the state and uses the base id.
                        if (Time.time - useNormalAtkTime < 1.5f)
                        {
                            normalAtkState++;
                            if (normalAtkState == 3)
                            {
                                normalAtkState = 0;
                            }
                            else
                            {
                                skillBase = CTableManagerSys.GetSkillBase((uint)skill.id + normalAtkState, skill.level);
                            }
                        }
                        // The timestamp is refreshed on every auto-cast use, so continuous
                        // pressing keeps the chain window open.
                        useNormalAtkTime = Time.time;
                    }
                    if (skillBase.useSound != 0)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Skill/Use/" + skillBase.useSound, AudioManager.AudioType.twoenvironment);
                    }
                    if (skillBase.useVoice != 0 && GamePrefs.IsPlaySkillSound.IsOn)
                    {
                        AudioManager.GetInstance.PlayAudio($"Voice/Skill/Player/{GlobalData.GetInstance.RoleInfo.dwBodyID}/{skillBase.useVoice}", AudioManager.AudioType.twoenvironment);
                    }
                    // The arrival sound is scheduled only for targeted skills outside the
                    // auto-cast chain that define flySound.
                    if (needTarget && skillTargetTemp != null && skillBase.wdAutoCast != 1 && skillBase.flySound != 0)
                    {
                        StartCoroutine(WaitForPlaySkillDestSound(skillTargetTemp.transform, skillBase.flySound));
                    }
                    // Attack type 4 is the default. Targeted casts later replace it with the
                    // target type unless the skill has an attack circle.
                    UserMagicClientCmd.stAttackMagicClientCmd cmd = new UserMagicClientCmd.stAttackMagicClientCmd();
                    cmd.dwUserTempID = GlobalData.GetInstance.RoleInfo.dwUserTempID;
                    cmd.byAttackType = 4;
                    if (null == transform)
                    {
                        yield break;
                    }
                    // This first destination is the one sent by the early command for skills with
                    // a cast time; a second, refined destination is computed further down.
                    if (needTarget && skillTargetTemp != null)
                    {
                        // The self fallback of an auto-cast skill is sent as an untargeted cast.
                        // Clearing needTarget routes it to the self-centred branch further down.
                        if (skillTargetTemp == this && skillBase.wdAutoCast == 1)
                        {
                            cmd.xDes = transform.position.x;
                            cmd.yDes = transform.position.y;
                            cmd.zDes = transform.position.z;
                            needTarget = false;
                        }
                        else
                        {
                            cmd.xDes = skillTargetTemp.transform.position.x;
                            cmd.yDes = skillTargetTemp.transform.position.y;
                            cmd.zDes = skillTargetTemp.transform.position.z;
                        }
                    }
                    else
                    {
                        cmd.xDes = transform.position.x;
                        cmd.yDes = transform.position.y;
                        cmd.zDes = transform.position.z;
                    }
                    cmd.wdMagicType = skillBase.wdID;
                    // bySeq stays in 1..127: from 127 it becomes 128 and then 1. The same sequence
                    // number is passed to the trace and line-damage coroutines.
                    bySeq++;
                    if (bySeq > 127)
                    {
                        bySeq -= 127;
                    }
                    cmd.bySeq = bySeq;
                    float skillCastTime = skillBase.fCostTime;
                    // A skill with a cast time is announced to the server before its wind-up. Its
                    // cooldown starts now, then WaitForUseBeforeTime runs with the same silence,
                    // dizzy and frozen permissions, and isStopSkillUsing reports an interruption.
                    if (skillCastTime > 0)
                    {
                        NetClient.ClientSendCommand(cmd);
                        skill.canUseTime = Time.time + skill.coolDownTime;
                        skill.canUseTimeTip = true;
                        yield return StartCoroutine(WaitForUseBeforeTime(skillCastTime, useWhenChenmo, useWhenXuanyun, useWhenBingdong));
                        if (isStopSkillUsing)
                        {
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("技能被打断", "The skill using has been interruped.");
                            }
                            isUseSkill = false;
                            yield break;
                        }
                    }
                    if (null == transform)
                    {
                        yield break;
                    }
                    Debug.Log("needTarget=" + needTarget);
                    // The final destination is computed after any wind-up, so it follows where the
                    // target is now.
                    if (needTarget)
                    {
                        if (skillTargetTemp == null)
                        {
                            isUseSkill = false;
                            yield break;
                        }
                        // Skills with an attack circle keep attack type 4; others send the
                        // target's type.
                        if (skillBase.strSkillAttackCircle > 0)
                        {
                            cmd.byAttackType = 4;
                        }
                        else
                        {
                            cmd.byAttackType = targetTypeTemp;
                        }
                        cmd.dwDefenceTempID = skillTargetTemp.id;
                        Debug.Log("skillTarget.id=" + skillTargetTemp.id);
                        float castDistance = 0f;
                        Vector3 direction = Vector3.zero;
                        Vector3 castPos = skillTargetTemp.transform.position;
                        Vector3 castStartPos = skillTargetTemp.transform.position;
                        // byTargetPosType picks the aim point: 1 is 1 unit in front of the target,
                        // 2 is 1 unit behind it, 3 is 1 unit in front of the caster, and 5 is up
                        // to 8 units along the caster-to-target line. Any other value uses the
                        // target's position.
                        if (skillBase.byTargetPosType == 1)
                        {
                            direction = skillTargetTemp.transform.forward;
                            castDistance = 1f;
                        }
                        else if (skillBase.byTargetPosType == 2)
                        {
                            direction = -skillTargetTemp.transform.forward;
                            castDistance = 1f;
                        }
                        else if (skillBase.byTargetPosType == 3)
                        {
                            direction = transform.forward;
                            castStartPos = transform.position;
                            castDistance = 1f;
                        }
                        else if (skillBase.byTargetPosType == 5)
                        {
                            direction = skillTargetTemp.transform.position - transform.position;
                            // While standing, a slight downward slope (y between -0.38 and 0) is
                            // flattened so the ray runs level.
                            if (moveState == MoveStateEnum.MOVE_STATE_STAND && direction.y > -0.38f && direction.y < 0f)
                            {
                                direction.y = 0f;
                            }
                            // A near-zero direction would give no usable ray, so the caster's
                            // forward is used instead.
                            if (Math.Abs(direction.x) < 0.1f && Math.Abs(direction.y) < 0.1f && Math.Abs(direction.z) < 0.1f)
                            {
                                direction = transform.forward;
                            }
                            castDistance = 8f;
                        }
                        if (castDistance > 0)
                        {
                            // The ray starts 0.1 behind and 0.1 above the start point and tests
                            // layer mask 1 only. A hit stops the aim point at the obstacle;
                            // otherwise the point lies the full castDistance along the direction.
                            if (Physics.Raycast(castStartPos - direction.normalized * 0.1f + new Vector3(0f, 0.1f, 0f), direction, out RaycastHit hitInfo, castDistance, 1))
                            {
                                castPos = hitInfo.point;
                            }
                            else
                            {
                                castPos = castStartPos + direction.normalized * castDistance;
                            }
                            if (skillBase.byTargetPosType == 5)
                            {
                                // Type 5 keeps the aim point within 4 units of the target's
                                // height. For example, a target at y 10 with a hit at y 15.5 gives
                                // y 14.
                                if (castPos.y - skillTargetTemp.transform.position.y > 4f)
                                {
                                    castPos.y = skillTargetTemp.transform.position.y + 4f;
                                }
                                else if (castPos.y - skillTargetTemp.transform.position.y < -4f)
                                {
                                    castPos.y = skillTargetTemp.transform.position.y - 4f;
                                }
                            }
                        }
                        cmd.xDes = castPos.x;
                        cmd.yDes = castPos.y;
                        cmd.zDes = castPos.z;
                    }
                    else
                    {
                        // Untargeted casts name the caster as the defender.
                        cmd.dwDefenceTempID = cmd.dwUserTempID;
                        float castDistance2 = 0f;
                        Vector3 direction2 = Vector3.zero;
                        Vector3 castPos2 = transform.position;
                        // The auto-cast point is placed dwDis units straight ahead, with no
                        // raycast.
                        if (skillBase.wdAutoCast == 1)
                        {
                            castPos2 += transform.forward * (float)skillBase.dwDis;
                        }
                        else if (skillBase.byTargetPosType == 3)
                        {
                            direction2 = transform.forward;
                            castDistance2 = 1f;
                        }
                        else if (skillBase.byTargetPosType == 4)
                        {
                            direction2 = -transform.forward;
                            castDistance2 = 9f;
                        }
                        else if (skillBase.byTargetPosType == 6)
                        {
                            direction2 = transform.forward;
                            castDistance2 = 9f;
                        }
                        if (castDistance2 > 0)
                        {
                            // The ray is cast from 1 unit above the caster, and the hit point is
                            // lowered by the same unit. A miss puts the point the full distance
                            // from the caster's position.
                            if (Physics.Raycast(transform.position + Vector3.up, direction2, out RaycastHit hitInfo2, castDistance2, 1))
                            {
                                castPos2 = hitInfo2.point + Vector3.down;
                            }
                            else
                            {
                                castPos2 = transform.position + direction2.normalized * castDistance2;
                            }
                        }
                        cmd.xDes = castPos2.x;
                        cmd.yDes = castPos2.y;
                        cmd.zDes = castPos2.z;
                    }
                    if (null == transform)
                    {
                        yield break;
                    }
                    // For a self-targeted auto-cast, only byEffectType 1 starts a trace and sends
                    // the command; other effect types send nothing in this branch.
                    if (skillBase.wdAutoCast == 1 && skillTargetTemp == this)
                    {
                        if (skillBase.byEffectType == 1)
                        {
                            // A null transform makes the trace fly to the fixed command
                            // destination rather than follow a role.
                            StartCoroutine(SkillTraceTarget(null, FLY_SPEED, skillBase, skillBase.wdID, bySeq, skillTargetTemp.id, targetTypeTemp, new Vector3(cmd.xDes, cmd.yDes, cmd.zDes), Vector3.zero));
                            if (skillBase.fCostTime > 0)
                            {
                                // isDam 2 is set for these flying casts when the skill has a cast
                                // time.
                                cmd.isDam = 2;
                            }
                            NetClient.ClientSendCommand(cmd);
                        }
                    }
                    else
                    {
                        // Effect type 1 goes through the flying path at FLY_SPEED. Single-target
                        // skills trace the target; others go through SendLineDamageSkill.
                        if (skillBase.byEffectType == 1)
                        {
                            if (skillBase.wdAtkCount == 1)
                            {
                                StartCoroutine(SkillTraceTarget(skillTargetTemp.transform, FLY_SPEED, skillBase, skillBase.wdID, bySeq, skillTargetTemp.id, targetTypeTemp, Vector3.zero, new Vector3(cmd.xDes, cmd.yDes, cmd.zDes)));
                            }
                            else
                            {
                                // The drop point lies dwDis units from the caster toward the
                                // target. For example, a caster at the origin, a target at (3,0,4)
                                // and dwDis 10 give (6,0,8).
                                Vector3 dropPos = (skillTargetTemp.transform.position - transform.position).normalized * skillBase.dwDis + transform.position;
                                // The line-damage coroutine is awaited before the command below is
                                // sent.
                                yield return SendLineDamageSkill(dropPos, FLY_SPEED, skillBase, skillBase.wdID, bySeq, targetTypeTemp);
                            }
                            if (skillBase.fCostTime > 0)
                            {
                                cmd.isDam = 2;
                            }
                        }
                        else
                        {
                            // Non-flying effects send isDam 1. A single-target skill also lists
                            // the target as the only entry of dwTempIDList.
                            cmd.isDam = 1;
                            if (needTarget)
                            {
                                cmd.dwDefenceTempID = skillTargetTemp.id;
                                if (skillBase.wdAtkCount == 1)
                                {
                                    cmd.num = 1;
                                    cmd.dwTempIDList = new uint[1]
                                    {
                                        skillTargetTemp.id
                                    };
                                }
                            }
                        }
                        NetClient.ClientSendCommand(cmd);
                    }
                    // Instant skills start their cooldown here; skills with a cast time already
                    // did so before the wind-up. For example, coolDownTime 8 at time 100 makes the
                    // skill usable again at 108.
                    if (skillBase.fCostTime == 0f)
                    {
                        skill.canUseTime = Time.time + skill.coolDownTime;
                        skill.canUseTimeTip = true;
                    }
                    // isUseSkill stays set for fLastTime, which is how long later requests keep
                    // being queued.
                    yield return new WaitForSeconds(skillBase.fLastTime);
                    isUseSkill = false;
                    if (showTips)
                    {
                        // A value below 99 marks a queued slot, and 100 clears it before the
                        // replay. The replay uses showTips false, so it neither replays again nor
                        // starts or stops the auto-cast loop in this block.
                        if (nextUseSkillIndex < 99 && hangUpTask == null)
                        {
                            byte index = nextUseSkillIndex;
                            nextUseSkillIndex = 100;
                            UseSkill(index, true, 0u, false);
                        }
                        // An auto-cast skill starts the AutoUseSkill loop if none is running,
                        // passing continueMonster on to it.
                        if (skillBase.wdAutoCast == 1 && autoUseSkillTask == null)
                        {
                            autoUseSkillTask = StartCoroutine(AutoUseSkill(continueMonster));
                        }
                        // byCastFlag 1 stops a running auto-cast loop and clears its handle so a
                        // later auto-cast can start a new one.
                        if (skillBase.byCastFlag == 1 && autoUseSkillTask != null)
                        {
                            StopCoroutine(autoUseSkillTask);
                            autoUseSkillTask = null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the skill may be used on the target and false to abort the cast. Through
    /// the refs it may replace the target, its id and its type, either with a dead ally (for
    /// dead-target skills) or with the caster (for skills that have the self bit).
    /// </summary>
    private bool CheckTarget(bool selDeath, ref FightRole skillTargetTemp, bool showTips, bool selSelf, bool selEnemyNpc, bool selFriendPet, bool selFriend, bool selEnemy, ref byte targetTypeTemp, ref uint targetIdTemp)
    {
        Debug.Assert(null != skillTargetTemp);
        if (null == skillTargetTemp)
        {
            return false;
        }
        if (selDeath)
        {
            // A dead-target skill keeps the current selection only if it has hp 0, is a player
            // (type 0) and is friendly; otherwise the ally search below picks the first candidate,
            // team members first.
            if (skillTargetTemp.hp != 0 || targetTypeTemp != 0 || !skillTargetTemp.isFriend)
            {
                List<PlayerController> deathTargetList = (from x in PlayerController.showPlayerList.FindAll((PlayerController x) => x.IsDead && !x.BuffList.Contains(40) && !x.BuffList.Contains(45) && ((x.unionID != 0 && x.unionID == GlobalData.GetInstance.myUnion.unionID) || GlobalData.GetInstance.teamMemberList.Exists((GlobalData.TeamMember t) => t.name == x.name)))
                                                          orderby GlobalData.GetInstance.teamMemberList.Exists((GlobalData.TeamMember t) => t.name == x.name) descending
                                                          select x).ToList();
                if (deathTargetList.Count > 0)
                {
                    skillTargetTemp = deathTargetList[0];
                    targetIdTemp = skillTargetTemp.id;
                    targetTypeTemp = 0;
                }
                else
                {
                    if (showTips)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("周围没有合适的死亡目标", "There are no suitable death targets around");
                    }
                    return false;
                }
            }
        }
        else
        {
            // For any other skill a dead target is refused, and the selection is cleared through
            // CancelSelectTarget.
            if (skillTargetTemp.IsDead)
            {
                if (showTips)
                {
                    GlobalBehaviour.GetInstance.PlayTts("目标已经死亡", "Target has been died");
                }
                CancelSelectTarget(false);
                return false;
            }
            if (skillTargetTemp == this && !selSelf)
            {
                if (showTips)
                {
                    GlobalBehaviour.GetInstance.PlayTts("不能对自己使用", "Can't use to yourself");
                }
                return false;
            }
            // Type 1 targets are split into friendly pets, enemy pets, and other non-players,
            // which the tip calls monsters.
            if (targetTypeTemp == 1)
            {
                if (skillTargetTemp.isPet())
                {
                    if (skillTargetTemp.isFriend)
                    {
                        if (!selFriendPet)
                        {
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("不能对友方宠物使用", "Can't use to a friend pet");
                            }
                            return false;
                        }
                    }
                    else
                    {
                        // Enemy pets need the NPC bit; without it a self-bit skill is pointed at
                        // the caster and checking continues.
                        if (!selEnemyNpc)
                        {
                            if (selSelf)
                            {
                                Debug.Log("! selEnemyNpc  && selPet");
                                skillTargetTemp = this;
                                targetIdTemp = id;
                                targetTypeTemp = 0;
                            }
                            else
                            {
                                if (showTips)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts("不能对敌方宠物使用", "Can't use to a enemy pet");
                                }
                                return false;
                            }
                        }
                        // In a safety zone every enemy-pet case is refused, including one just
                        // redirected to the caster.
                        if (GlobalData.GetInstance.IsSafety)
                        {
                            if (showTips)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("在安全区不能攻击", "Can not attack at the security zone");
                            }
                            return false;
                        }
                    }
                }
                else if (!selEnemyNpc)
                {
                    if (selSelf)
                    {
                        Debug.Log("selSelf && selPet");
                        skillTargetTemp = this;
                        targetIdTemp = id;
                        targetTypeTemp = 0;
                    }
                    else
                    {
                        if (showTips)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("不能对怪物使用", "Can't use to a monster");
                        }
                        return false;
                    }
                }
            }
            // A friendly target without the friend bit points the refs at the caster when the self
            // bit is set, but false is returned in both cases, so the caller stops.
            if (skillTargetTemp.isFriend && !selFriend)
            {
                if (selSelf)
                {
                    skillTargetTemp = this;
                    targetIdTemp = id;
                    targetTypeTemp = 0;
                }
                else if (showTips)
                {
                    GlobalBehaviour.GetInstance.PlayTts("不能对友方使用", "Can't use to a friend");
                }
                return false;
            }
            // Enemy players (type 0) need the enemy bit; a self-bit skill is redirected to the
            // caster instead, and checking continues.
            if (!skillTargetTemp.isFriend && !selEnemy && targetTypeTemp == 0)
            {
                if (selSelf)
                {
                    skillTargetTemp = this;
                    targetIdTemp = id;
                    targetTypeTemp = 0;
                }
                else
                {
                    if (showTips)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("不能对敌方人物角色使用", "Can't use to a enemy");
                    }
                    return false;
                }
            }
            // These rules hold only for enemy players: in a safety zone only the duel target may
            // be attacked, and in the main city states 217 and 218 protect both the target and the
            // caster.
            if (!skillTargetTemp.isFriend && targetTypeTemp == 0)
            {
                if (GlobalData.GetInstance.IsSafety && skillTargetTemp.id != GlobalData.GetInstance.DuelTarget)
                {
                    if (showTips)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("在安全区不能攻击玩家", "Can not attack a player at the security zone");
                    }
                    return false;
                }
                if (GlobalData.GetInstance.IsInMainCity)
                {
                    // Find returns 0, the default ushort, when nothing matches, so a non-zero
                    // result means the target carries 217 or 218.
                    if (skillTargetTemp.BuffList.Find((ushort x) => x == 218 || x == 217) != 0)
                    {
                        if (showTips)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("对方处于受保护状态，不可被攻击", "The other party is protected from attack");
                        }
                        return false;
                    }
                    if (GlobalData.GetInstance.GetNormalState(218u) != null || GlobalData.GetInstance.GetNormalState(217u) != null)
                    {
                        if (showTips)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你处于受保护状态，不可攻击玩家", "You are protected, not attack the game player");
                        }
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Measures on the horizontal plane only, since y is dropped. Vector3.Angle is unsigned, so 91
    /// accepts anything up to 91 degrees to either side of forward. A point directly above or below
    /// the caster counts as inside.
    /// </summary>
    private bool IsInAngle(Vector3 to, float angle)
    {
        Vector3 vLoc = new Vector3(to.x - base.transform.position.x, 0f, to.z - base.transform.position.z);
        if (!vLoc.Equals(Vector3.zero))
        {
            return Vector3.Angle(base.transform.forward, vLoc) <= angle;
        }
        return true;
    }
}
