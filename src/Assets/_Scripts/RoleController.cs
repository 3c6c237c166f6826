/*
 * Picks the role's automatic attack target, flies client-side skill projectiles, turns the role
 * toward a target, and reacts to the server's results for skill attacks. GetNearTarget picks
 * monsters or enemy players by map mode and hands the winner to SelectTarget, with type 1 for
 * monsters and 0 for players. SkillTraceTarget and SendLineDamageSkill move a temporary trigger
 * object each frame, then send an attack command built from what it reached. OnAttackBack takes
 * each result packet, plays sounds and speech, updates HP and passes hits on the role or its pets
 * to OnAttacked. OnAttacked records the last attacker and may retarget during hang-up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 代表自己的类
/// </summary>
public partial class RoleController : FightRole
{
    /// <summary>
    /// Chooses the candidate pool by map mode: PVP looks only at enemy players, Moba tries monsters
    /// first and falls back to enemy players when none qualifies, and every other map looks only at
    /// monsters. Returns true when a target was selected.
    /// </summary>
    private bool GetNearTarget(uint monsterid = 0)
    {
        if(GlobalData.GetInstance.IsInPVP()) {
            return GetNearEnemyPlayer();
        } else if(GlobalData.GetInstance.IsInMoba()) {
            bool b = GetNearMonster(monsterid);
            if(b == false) {
                return GetNearEnemyPlayer();
            } else {
                return true;
            }
        } else {
            return GetNearMonster(monsterid);
        }
    }
    /// <summary>
    /// Scans all monsters for the closest one that CanBeAttack accepts and selects it with target
    /// type 1. Without hang-up the search radius is 25 units around the role. During hang-up a
    /// monster must also lie within HangUpRange of hangUpDest, while closeness is still measured
    /// from the role.
    /// </summary>
    public bool GetNearMonster(uint monsterid)
    {
        MonsterController target = null;
        // Id of the current skill target, or 0 when there is none; it is passed to CanBeAttack
        // together with the requested monster id.
        uint curId = thisSkillTarget == null ? 0 : thisSkillTarget.id;
        // The move state is shifted by one before it is handed to CanBeAttack as a byte.
        byte moveType = (byte)((byte)MoveState + 1);
        if(hangUpTask == null) {
            // The range shrinks to each accepted distance, so later monsters must be strictly
            // closer. Monsters at 10, 7 and 12 units leave the one at 7.
            float range = 25f;
            NpcController.ExecAllMonster((controller) =>
            {
                if(!controller.CanBeAttack(curId, monsterid, moveType)) {
                    return true;
                }
                float dis = Vector3.Distance(transform.position, controller.transform.position);
                if(dis < range) {
                    target = controller;
                    range = dis;
                }
                return true;
            });
        } else {
            // The starting radius reuses the hang-up range, here measured from the role and not
            // from hangUpDest.
            float range = GamePrefs.HangUpRange.Value;
            NpcController.ExecAllMonster((controller) =>
            {
                if(!controller.CanBeAttack(curId, monsterid, moveType)) {
                    return true;
                }
                // Keeps the hang-up search inside the area around hangUpDest, even when a monster
                // is nearer to the role.
                if(Vector3.Distance(hangUpDest, controller.transform.position) > GamePrefs.HangUpRange.Value) {
                    return true;
                }
                float dis = Vector3.Distance(transform.position, controller.transform.position);
                if(dis < range) {
                    target = controller;
                    range = dis;
                }
                // The callback result goes back to ExecAllMonster. It is true for skipped or
                // distant monsters and false as soon as an accepted monster lies within 2 units of
                // the role.
                return dis > 2;
            });
        }
        
        // Type 1 tells SelectTarget this is a monster. Player targets use 0.
        if (target != null) {
            SelectTarget(target, 1);
        }
        return target != null;
    }
    /// <summary>
    /// Selects an enemy player according to AutoSelectTargetMode, or by plain distance when
    /// forceByDistance is set. Mode 1 takes the nearest within 50 units. Mode 2 takes the lowest
    /// absolute HP and mode 3 the lowest HP fraction, both among living players within 15 units,
    /// falling back to the nearest. Any other mode selects nothing and returns false.
    /// </summary>
    private bool GetNearEnemyPlayer(bool forceByDistance = false)
    {
        CharacterBase tmpTarget = null;
        if (forceByDistance || GamePrefs.AutoSelectTargetMode.Value == 1)
        {
            tmpTarget = GetNearEnemyPlayeByDistance();
        }
        else if (GamePrefs.AutoSelectTargetMode.Value == 2)
        {
            // Mode 2 compares raw HP. A player at 300 of 1000 loses to one at 200 of 400, because
            // 200 is less than 300.
            float tmpHp = float.MaxValue;
            foreach(var item in PlayerController.enemyPlayerList) {
                if(item.IsDead) {
                    continue;
                }
                if(Vector3.Distance(transform.position, item.transform.position) > 15) {
                    continue;
                }
                if(item.hp < tmpHp) {
                    tmpTarget = item;
                    tmpHp = item.hp;
                }
            }
            if(tmpTarget == null) {
                tmpTarget = GetNearEnemyPlayeByDistance();
            }
        }
        else if (GamePrefs.AutoSelectTargetMode.Value == 3)
        {
            // Mode 3 compares HP fractions. The same two players give 0.3 against 0.5, so the 300
            // of 1000 player is chosen.
            float tmpHpPercent = float.MaxValue;
            foreach (var item in PlayerController.enemyPlayerList)
            {
                if (item.IsDead)
                {
                    continue;
                }
                if (Vector3.Distance(transform.position, item.transform.position) > 15)
                {
                    continue;
                }
                float curHpPercent = item.hp / (float)item.maxhp;
                if (curHpPercent < tmpHpPercent)
                {
                    tmpTarget = item;
                    tmpHpPercent = curHpPercent;
                }
            }
            // No living enemy within 15 units, so widen to the nearest one within 50.
            if (tmpTarget == null)
            {
                tmpTarget = GetNearEnemyPlayeByDistance();
            }
        }

        if (tmpTarget != null) {
            SelectTarget(tmpTarget, 0);
        }
        return tmpTarget != null;
    }
    /// <summary>
    /// Returns the nearest living enemy player strictly within 50 units, or null. It only finds the
    /// player and leaves the selection to the caller.
    /// </summary>
    private CharacterBase GetNearEnemyPlayeByDistance()
    {
        CharacterBase target = null;
        float range = 50.0f;
        foreach (var item in PlayerController.enemyPlayerList)
        {
            if (item.IsDead)
            {
                continue;
            }
            float dis = Vector3.Distance(transform.position, item.transform.position);
            if (dis < range)
            {
                target = item;
                range = dis;
            }
        }
        return target;
    }
    /// <summary>
    /// Returns the nearest living player from playerDict strictly within 15 units, or null. Unlike
    /// the enemy search it looks at the whole player dictionary.
    /// </summary>
    private PlayerController GetNearPlayer()
    {
        PlayerController target = null;
        float range = 15.0f;
        foreach (var item in PlayerController.playerDict)
        {
            if (item.Value.IsDead)
            {
                continue;
            }
            float dis = Vector3.Distance(transform.position, item.Value.transform.position);
            if (dis < range)
            {
                target = item.Value;
                range = dis;
            }
        }
        return target;
    }
    /// <summary>
    /// Waits out a skill's pre-cast time frame by frame and cancels it when a blocking buff
    /// appears. Buffs with special 2, 3 or 4 stop the cast unless the matching flag allows casting
    /// under that buff. A cancel sets isStopSkillUsing to true. Finishing the countdown sets it to
    /// false. A time of 0 or less skips the loop and clears the flag at once.
    /// </summary>
    private IEnumerator WaitForUseBeforeTime(float time, bool useWhenChenmo, bool useWhenXuanyun, bool useWhenBingdong) {
        float t = time;
        while(t > 0) {
            // The frame is yielded before the countdown drops, so a 0.5 second wait at 60 frames
            // per second takes about 30 frames, with buffs checked on each one.
            yield return null;
            t -= Time.deltaTime;
            foreach(var item in buffList) {
                if(item.special == 2) {
                    if(!useWhenChenmo) {
                        isStopSkillUsing = true;
                        yield break;
                    }
                } else if(item.special == 3) {
                    if(!useWhenXuanyun) {
                        isStopSkillUsing = true;
                        yield break;
                    }
                } else if(item.special == 4) {
                    if(!useWhenBingdong) {
                        isStopSkillUsing = true;
                        yield break;
                    }
                }
            }
        }
        isStopSkillUsing = false;
    }
    /// <summary>
    /// Plays a skill's sound at the target after 0.2 seconds. It is skipped if the target is gone
    /// or if isStopSkillUsing, set by WaitForUseBeforeTime, shows that the cast was cancelled.
    /// </summary>
    private IEnumerator WaitForPlaySkillDestSound(Transform target, ushort sound) {
        yield return new WaitForSeconds(0.2f);
        if(target != null && !isStopSkillUsing) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + sound.ToString(), AudioManager.AudioType.threeenvironment, target);
        } 
    }
    /// <summary>
    /// Keeps a projectile that has child objects alive until its flight sound's completion callback
    /// renames it to playover. It then destroys the projectile unless something else already has.
    /// </summary>
    private IEnumerator WaitForDestroyFlyGameObject(GameObject go) {
        while(go != null && !go.name.Equals("playover")) {
            yield return null;
        }
        if(go != null) {
            DestroyImmediate(go);
        }
    }
    /// <summary>
    /// Flies a small homing sphere from the role's chest height toward a target and reports the hit
    /// to the server on arrival. With no target it flies to dest, sends nothing and only serves as
    /// a visual. Arriving after the trigger collider reports a collision also ends the flight
    /// without sending.
    /// </summary>
    private IEnumerator SkillTraceTarget(Transform target, float speed, SkillBase skillBase, ushort skillId, byte seq, uint targetId, byte targetType, Vector3 dest, Vector3 moveDest) {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        // Trigger events in Unity need a Rigidbody on one side, so a kinematic body is added. It
        // keeps physics from moving the sphere while SingleColliderObject can still detect
        // overlaps.
        go.layer = 15;
        go.GetComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<Rigidbody>().isKinematic = true;
        SingleColliderObject colliderObject = go.AddComponent<SingleColliderObject>();
        go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        // Unity's overloaded null check is true once the role's object is destroyed, so the flight
        // is abandoned.
        if(null == transform) {
            yield break;
        }
        go.transform.position = transform.position + Vector3.up;
        if(skillBase.flySound != 0) {
            // The completion callback marks the sphere as playover, which lets
            // WaitForDestroyFlyGameObject destroy it once the sound ends.
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, (value) =>
            {
                go.name = "playover";
            });
        }
        Vector3 targetPos;
        if (target == null) {
            targetPos = dest + Vector3.up;
        } else {
            targetPos = target.position + Vector3.up;
        }
        bool hasCollided = false;
        // Advances speed times deltaTime units per frame. When a live target moves, the goal is
        // refreshed each frame, so the loop ends only when the sphere sits exactly on the target's
        // current position, is destroyed, or collides.
        while(go != null && go.transform.position != targetPos) {
            if (target != null) {
                targetPos = target.position + Vector3.up;
            }
            go.transform.position = Vector3.MoveTowards(go.transform.position, targetPos, Time.deltaTime * speed);
            if(colliderObject.HasCollided) {
                hasCollided = true;
                break;
            }
            yield return null;
        }
        if(go == null) {
            yield break;
        }
        
        // Child objects, such as attached effects or audio, delay destruction until the sound
        // finishes. A bare sphere is removed at once.
        if (go.transform.childCount > 0) {
            StartCoroutine(WaitForDestroyFlyGameObject(go));
        } else {
            DestroyImmediate(go);
        }
        if(target == null || hasCollided) {
            yield break;
        }
        UserMagicClientCmd.stAttackMagicClientCmd attackMagicClientCmd = new UserMagicClientCmd.stAttackMagicClientCmd();
        Debug.Log("targetType=" + targetType + ",targetId=" + targetId);
        attackMagicClientCmd.byAttackType = targetType;
        attackMagicClientCmd.dwUserTempID = GlobalData.GetInstance.RoleInfo.dwUserTempID;
        attackMagicClientCmd.wdMagicType = skillId;
        attackMagicClientCmd.dwDefenceTempID = targetId;
        // An x of 0 in moveDest counts as unset, and the target's final position plus one unit up
        // is reported instead.
        if (moveDest.x == 0) {
            attackMagicClientCmd.xDes = targetPos.x;
            attackMagicClientCmd.yDes = targetPos.y;
            attackMagicClientCmd.zDes = targetPos.z;
        } else {
            attackMagicClientCmd.xDes = moveDest.x;
            attackMagicClientCmd.yDes = moveDest.y;
            attackMagicClientCmd.zDes = moveDest.z;
        }
        attackMagicClientCmd.bySeq = seq;
        attackMagicClientCmd.isDam = 1;
        attackMagicClientCmd.num = 1;
        // A homing shot reports exactly one hit id, the one passed in.
        attackMagicClientCmd.dwTempIDList = new uint[] { targetId };
        NetClient.ClientSendCommand(attackMagicClientCmd);
    }
    /// <summary>
    /// Sends a cube straight to dest, collecting targets along the way through LineColliderObject,
    /// which is capped at the skill's wdAtkCount. After arrival it sends one attack command listing
    /// every collected id, with the first id as the main defender. If nothing was collected,
    /// nothing is sent.
    /// </summary>
    private IEnumerator SendLineDamageSkill(Vector3 dest, float speed, SkillBase skillBase, ushort skillId, byte seq, byte targetType) {
        if(null == transform) {
            yield break;
        }
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.layer = 15;
        go.transform.position = transform.position + Vector3.up;
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<Rigidbody>().isKinematic = true;
        LineColliderObject lineObject = go.AddComponent<LineColliderObject>();
        lineObject.TargetType = targetType;
        lineObject.MaxCount = skillBase.wdAtkCount;
        if(skillBase.flySound != 0) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, (value) =>
            {
                // Besides marking the cube for removal, the callback moves it to layer 16, off the
                // layer 15 it flies on.
                go.name = "playover";
                go.layer = 16;
            });
        }
        // Unlike the homing shot, the goal is fixed, so the cube always ends at dest unless it is
        // destroyed on the way.
        while(go != null && null != go.transform && go.transform.position != dest) {
            go.transform.position = Vector3.MoveTowards(go.transform.position, dest, Time.deltaTime * speed);
            yield return null;
        }
        if(go != null && null != go.transform) {
            if(go.transform.childCount > 0) {
                StartCoroutine(WaitForDestroyFlyGameObject(go));
            } else {
                DestroyImmediate(go);
            }
        }
        // Reading targetList after destruction works because the list is plain managed data on the
        // component.
        if(lineObject.targetList.Count == 0) {
            yield break;
        }
        // num is a byte cast of the list count, so it would wrap past 255 while dwTempIDList still
        // carries every id.
        NetClient.ClientSendCommand(new UserMagicClientCmd.stAttackMagicClientCmd()
        {
            byAttackType = targetType,
            dwUserTempID = GlobalData.GetInstance.RoleInfo.dwUserTempID,
            wdMagicType = skillId,
            dwDefenceTempID = lineObject.targetList[0],
            xDes = lineObject.x,
            yDes = lineObject.y,
            zDes = lineObject.z,
            bySeq = seq,
            isDam = 1,
            num = (byte)lineObject.targetList.Count,
            dwTempIDList = lineObject.targetList.ToArray()
        });
    }
    /// <summary>
    /// Rotates the role to face a target, first stopping any running turn task and any earlier
    /// TurnToTarget. With IsAlignDir on, it turns to the nearer of the two multiples of 90 degrees
    /// around the target's bearing. Otherwise it turns freely until IsInAngle reports the target
    /// within 91 degrees. Each frame it aborts if the target is gone, isUnautoMoving is set or a
    /// new turn task is queued. turnToTargetTask is always cleared when it ends.
    /// </summary>
    private IEnumerator TurnToTarget(Transform target) {
        if(turnTask.Count > 0) {
            StopCoroutine(turnTask[0]);
            turnTask.Clear();
        }
        if(turnToTargetTask != null) {
            StopCoroutine(turnToTargetTask);
        }
        if(target == null) {
            turnToTargetTask = null;
            yield break;
        }

        if (GamePrefs.IsAlignDir.IsOn) {
            int curAngle = 0;
            while (null != transform)
            {
                int myAngle = Mathf.RoundToInt(transform.eulerAngles.y + 360) % 360;
                // The bearing from world forward is normalised to 0 to 359 and rounded down to a
                // multiple of 90. A bearing of 200 gives 180, with the other candidate 270.
                int dirAngle1 = (Mathf.RoundToInt(Vector3.SignedAngle(Vector3.forward, target.position - transform.position, Vector3.up) + 360) % 360) / 90 * 90;
                int dirAngle2 = dirAngle1 + 90;
                // A bearing of 270 or more would give 360 as the second candidate, which is folded
                // back to 0 so it can be compared with eulerAngles.
                if (dirAngle2 == 360)
                {
                    dirAngle2 = 0;
                }
                // Distances are measured around the circle. Facing 100 against 180 and 270 gives
                // 80 and 170, so 180 wins. Facing 350 against 270 and 0 gives 80 and 10, so 0
                // wins. A tie picks the second candidate.
                int dis1 = Math.Abs(myAngle - dirAngle1);
                if(dis1 > 180) {
                    dis1 = 360 - dis1;
                }
                int dis2 = Math.Abs(myAngle - dirAngle2);
                if (dis2 > 180)
                {
                    dis2 = 360 - dis2;
                }
                if (dis1 < dis2)
                {
                    curAngle = dirAngle1;
                }
                else
                {
                    curAngle = dirAngle2;
                }
                Vector3 eularAngle = new Vector3(0, curAngle);
                // RotateTowards eventually lands exactly on the goal, which ends the loop. The
                // exact comparison works because the chosen angles are whole multiples of 90.
                if(transform.eulerAngles == eularAngle) {
                    break;
                }
                Quaternion quaternion = Quaternion.Euler(eularAngle);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, quaternion, Time.deltaTime * turnSpeed);
                yield return null;
                // Checked after the yield, so an abort waits until the next frame.
                if (target == null || isUnautoMoving || turnTask.Count > 0)
                {
                    turnToTargetTask = null;
                    yield break;
                }
            }
        } else {
            while (null != transform && !IsInAngle(target.position, 91f))
            {
                // Only the horizontal offset is used, so height differences never tilt the role.
                Vector3 angle = new Vector3(target.position.x - transform.position.x, 0, target.position.z - transform.position.z);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, Vector3.SignedAngle(Vector3.forward, angle, Vector3.up), 0), turnSpeed * Time.deltaTime);
                yield return null;
                if(target == null || isUnautoMoving || turnTask.Count > 0) {
                    turnToTargetTask = null;
                    yield break;
                }
            }
        }
        turnToTargetTask = null;
    }
    /// <summary>
    /// Handles the server's result for one skill hit. It speaks damage dealt by the role or its
    /// summons, finds the hit object by target kind, plays feedback sounds, and applies the new HP.
    /// Dodged and reflected hits play their sound and return before the HP update.
    /// </summary>
    public void OnAttackBack(UserMagicClientCmd.stRTMagicClientCmd p) {
        UserMagicClientCmd.RTMAGICENUM code = (UserMagicClientCmd.RTMAGICENUM)p.byRetcode;
        // Failed casts during hang-up are counted, and the 21st in a row triggers a fresh target
        // search. The search is skipped when the current target is a player, type 0, so player
        // targets are not dropped. Any result other than these two failure codes resets the count.
        if (code == UserMagicClientCmd.RTMAGICENUM.RTMAGIC_FAILURE || code == UserMagicClientCmd.RTMAGICENUM.RTMAGIC_DIRECT_FAIL) {
            if(hangUpTask != null) {
                calAckCnt ++;
                if(calAckCnt > 20) {
                    calAckCnt = 0;
                    bool isNeedGetTarget = true;
                    if (thisSkillTarget != null && thisTargetType == 0) {
                        isNeedGetTarget =false;
                    }
                    if (isNeedGetTarget) {
                        GetNearTarget();
                    }
                }
            }
            return;
        } else {
            calAckCnt = 0;
        }
        // The table lookup for the skill decides, through byType, wdAutoCast and hitSound, which
        // reactions below apply.
        SkillBase skillBase = CTableManagerSys.GetSkillBase(p.wdMagicType, 1);
        if (p.sdwFinalDam > 0) {
            bool needSpeak = false;
            // bySrc 1 is a player source, and only the role's own hits count. bySrc 0 counts when
            // the source is a tuteng or pet owned by the role. Tutengs are checked first, and
            // nothing is spoken in story mode.
            if (p.bySrc == 1) {
                if (p.dwSrcTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID) {
                    needSpeak = GamePrefs.SpeakFightingData.Value == 1;
                }
            } else if (p.bySrc == 0) {
                if (!AudioManager.GetInstance.StoryMode)
                {
                    if (NpcController.tutengDict.ContainsKey(p.dwSrcTempID))
                    {
                        NpcController.TutengObject tutengObject = NpcController.tutengDict[p.dwSrcTempID];
                        if (tutengObject.masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID)
                        {
                            if(tutengObject.speakDataAsPet) {
                                needSpeak = GamePrefs.IsSpeakSummonData.IsOn;
                            } else {
                                needSpeak = GamePrefs.SpeakFightingData.Value == 1;
                            }
                            
                        }
                    }
                    else if (PetController.petDict.ContainsKey(p.dwSrcTempID))
                    {
                        PetController pet = PetController.petDict[p.dwSrcTempID];
                        if (pet.masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID)
                        {
                            needSpeak = GamePrefs.IsSpeakSummonData.IsOn;
                        }
                    }
                }
            }
            if (needSpeak) {
                GlobalBehaviour.GetInstance.PlayMsgTts(p.sdwFinalDam.ToString());
            }
        }
        // isAttack marks results where the role is the attacker. It is also set when the role is
        // the one hit, and it picks the last byte passed to the feedback sounds.
        bool isAttack = p.bySrc == 1 && p.dwSrcTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID;
        FightRole target = null;
        // byTarget 0 looks the id up in the monster, NPC and pet dictionaries in that order. An
        // unknown id logs a warning and the result is dropped.
        if (p.byTarget == 0) {
            if(NpcController.monsterDict.ContainsKey(p.dwUserTempID)) {
                target = NpcController.monsterDict[p.dwUserTempID];
                if (skillBase.byType == 1 || skillBase.byType == 4) {
                    if(p.sdwFinalDam != 0) {
                        (target as MonsterController).PlayInjure();
                    }
                }
            } else if(NpcController.npcDict.ContainsKey(p.dwUserTempID)) {
                target = NpcController.npcDict[p.dwUserTempID];
            } else if(PetController.petDict.ContainsKey(p.dwUserTempID)) {
                target = PetController.petDict[p.dwUserTempID];
                if (skillBase.byType == 1 || skillBase.byType == 4)
                {
                    if (p.sdwFinalDam != 0)
                    {
                        (target as PetController).PlayInjure();
                    }
                    PetController petController = (target as PetController);
                    // Only pets whose masterType is 0 and whose owner is the role pass their
                    // attacker on to OnAttacked, flagged as a pet hit.
                    if (petController.masterType == 0 && petController.masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID)
                    {
                        OnAttacked(p.dwSrcTempID, p.bySrc, true);
                    }
                }
            } else {
                Debug.LogWarning("找不到NPC," + p.dwUserTempID);
                return;
            }
        } else if (p.byTarget == 1) {
            // byTarget 1 is a player. A hit on the role plays a pain voice at most once every 3
            // seconds and records the attacker for skill types 1 and 4, even when the damage is
            // zero.
            if (p.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID) {
                isAttack = true;
                target = instance;
                if (skillBase.byType == 1 || skillBase.byType == 4) {
                    if (p.sdwFinalDam != 0 && Time.time - lastPlayMyPainTime > 3) {
                        string audioClip;
                        byte bodyId = GlobalData.GetInstance.RoleInfo.dwBodyID;
                        // Body ids below 100 or equal to 255 use the role voices, picking a random
                        // clip from 1 to 3 because the upper bound of Random.Range is exclusive
                        // for ints. Other bodies use the injure sound of their card hero entry.
                        if (bodyId < 100 || bodyId == 255) {
                            audioClip = "Voice/Role/Pain/" + (GlobalData.GetInstance.IsMale() ? "Male/" : "Female/") + UnityEngine.Random.Range(1, 4).ToString();
                        } else {
                            audioClip = "Voice/Monster/Injure/" + CTableManagerSys.GetCardHero(bodyId).injure.ToString();
                        }
                        AudioManager.GetInstance.PlayAudio(audioClip, AudioManager.AudioType.twoenvironment);
                        lastPlayMyPainTime = Time.time;
                    }
                    OnAttacked(p.dwSrcTempID, p.bySrc);
                }
            } else if(PlayerController.playerDict.ContainsKey(p.dwUserTempID)) {
                target = PlayerController.playerDict[p.dwUserTempID];
            } 
        }
        // A player id not found in playerDict leaves the target null, so nothing more is done.
        if(target == null) {
            return;
        }
        Vector3 pos = target.transform.position;
        if (p.IsYiZhi()) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/will", AudioManager.AudioType.threeenvironment, pos, 0, null, null, 0, isAttack ? (byte)0 : (byte)2);
        }
        if (code == UserMagicClientCmd.RTMAGICENUM.RTMAGIC_DUCK) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/duck", AudioManager.AudioType.threeenvironment, target.transform, 0, null, null, 0, isAttack ? (byte)0 : (byte)2);
            return;
        } else if (code == UserMagicClientCmd.RTMAGICENUM.RTMAGIC_REFLECT) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/rebound", AudioManager.AudioType.threeenvironment, target.transform, 0, null, null, 0, isAttack ? (byte)0 : (byte)2);
            return;
        }
        if(skillBase.hitSound != 0) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Hit/" + skillBase.hitSound.ToString(), AudioManager.AudioType.threeenvironment, pos, 0, null, null, 0, skillBase.wdAutoCast == 1 ? (byte)2 : (byte)10);
        }
        if (p.IsCri()) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/crit", AudioManager.AudioType.threeenvironment, pos, 0, null, null, 0, isAttack ? (byte)0 : (byte)2);
        }
        if(p.IsGeDang()) {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/block", AudioManager.AudioType.threeenvironment, pos, 0, null, null, 0, isAttack ? (byte)0 : (byte)2);
        }
        // wdAutoCast 3 flags the target so its next movement is linear.
        if(skillBase.wdAutoCast == 3) {
            target.NextIsLinearMove = true;
        }
        if (p.byTarget == 0) {
            // The server's final damage is negated into an HP delta, so 120 damage becomes minus
            // 120 alongside the new HP.
            target.SetHp(p.dwHP, - p.sdwFinalDam);
        } else if (p.byTarget == 1) {
            if(p.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID) {
                int dam = -p.sdwFinalDam;
                // For the role itself, a final damage of -1 is applied as a zero delta, where a
                // plain negation would give plus 1.
                if(p.sdwFinalDam == -1) {
                    dam = 0;
                }
                instance.SetHp(p.dwHP, dam);
            } else if (PlayerController.playerDict.ContainsKey(p.dwUserTempID)) {
                if(target as PlayerController != null) {
                    (target as PlayerController).SetHp(p.dwHP, -p.sdwFinalDam);
                }
            }
        }
    }

    /// <summary>
    /// Records who last attacked the role, resolving tutengs and summoned pets to their masters. A
    /// player attacker is announced once per id by speech, a client log line and a hurt sound, and
    /// during hang-up with IsHangUpCs on they may become the new target. Hits on a pet are ignored
    /// unless IsRecordPetAttacked is on.
    /// </summary>
    public void OnAttacked(uint id, byte type, bool isPet = false) {
        if (!isPet || GamePrefs.IsRecordPetAttacked.IsOn) {
            uint atkId = id;
            byte atkType = type;
            // Source types 0 and 4 come from a tuteng or pet. A tuteng, or a pet whose type is not
            // PET_TYPE_PET, is replaced by its master's id and type. Any other source keeps its id
            // with stored type 1.
            if (type == 0 || type == 4)
            {
                NpcController.TutengObject tutengObject;
                if (NpcController.tutengDict.TryGetValue(id, out tutengObject))
                {
                    atkId = tutengObject.masterId;
                    atkType = tutengObject.masterType;
                }
                else
                {
                    PetController pet;
                    if (PetController.petDict.TryGetValue(id, out pet))
                    {
                        if (pet.petType != MapDataClientCmd.petType.PET_TYPE_PET)
                        {
                            atkId = pet.masterId;
                            atkType = pet.masterType;
                        }
                        else
                        {
                            atkType = 1;
                        }
                    }
                    else
                    {
                        atkType = 1;
                    }
                }
            }
            else if (type == 1)
            {
                // Source type 1, a player in the result packet, is stored as type 0, the code used
                // here and in SelectTarget for players.
                atkType = 0;
            }
            if (atkType == 1)
            {
                lastAtkSelfType = 1;
                lastAtkSelfId = atkId;
            }
            else if (atkType == 0)
            {
                lastAtkSelfType = 0;
                lastAtkSelfId = atkId;
                if (!IsDead)
                {
                    // atkSelfPlayerList holds ids already announced, so repeated hits from the
                    // same player are announced once. Nothing here ever clears it.
                    if (!atkSelfPlayerList.Contains(atkId))
                    {
                        PlayerController atkPlayer;
                        PlayerController.playerDict.TryGetValue(atkId, out atkPlayer);
                        if (atkPlayer != null)
                        {
                            string msg = atkPlayer.name + "攻击了你";
                            string msgEn = atkPlayer.name + " attacked you";
                            if (isPet)
                            {
                                msg += "的宠物";
                                // Appended to attacked you, this gives attacked your pet for the
                                // English message.
                                msgEn += "r pet";
                            }
                            GlobalBehaviour.GetInstance.PlayMsgTts(msg, msgEn);
                            if (GlobalBehaviour.GetInstance.UseEnglish)
                            {
                                GlobalData.GetInstance.AddClientLog(msgEn, false);
                            }
                            else
                            {
                                GlobalData.GetInstance.AddClientLog(msg, false);
                            }
                            atkSelfPlayerList.Add(atkId);
                            AudioManager.GetInstance.PlayAudio("Sound/Surround/h/Hurt", AudioManager.AudioType.threeenvironment);
                        }
                    }
                    if (hangUpTask != null && GamePrefs.IsHangUpCs.IsOn)
                    {
                        // Switches to the attacking player only when there is no living player
                        // target. A dead target, a monster target or no target at all counts.
                        if (thisSkillTarget == null || thisSkillTarget.IsDead || thisTargetType != 0)
                        {
                            PlayerController atkPlayer;
                            PlayerController.playerDict.TryGetValue(atkId, out atkPlayer);
                            if (atkPlayer != null)
                            {
                                SelectTarget(atkPlayer, 0);
                            }
                        }
                    }
                }
            }
        }
    }
}
