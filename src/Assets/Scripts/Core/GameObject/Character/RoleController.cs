/*
 * Handles skill casts and buff changes for the role controller. PlaySkill takes an attack-magic
 * command, finds the caster among monsters, pets and players, plays use sounds and voices, and
 * starts a projectile coroutine: a homing sphere, a sphere flying to a fixed point, or a line
 * cube. HelpNpcUseSkill finds an NPC caster and its target, then a coroutine builds an attack
 * command, sends it through NetClient and waits out any cast time. That coroutine then either
 * flies a projectile whose coroutine sends the damage and start commands on arrival, or sends them
 * at once. The buff methods keep buffList for this role, the BuffList of other units and
 * targetBuffList for the current skill target, locking movement and playing add and stay sounds as
 * the buff table requires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class RoleController : FightRole
{
    #region 技能
    /// <summary>
    /// Returns early when the caster cannot be found. When the caster is this role itself, it only
    /// plays a use sound or sets NextIsLinearMove and returns, so no projectile is launched here
    /// for the role's own casts.
    /// </summary>
    public void PlaySkill(UserMagicClientCmd.stAttackMagicClientCmd p)
    {
        string info = p.dwUserTempID.ToString() + "PlaySkill" + p.wdMagicType.ToString() + "攻击" + p.dwDefenceTempID.ToString() + ",byAttackType=" + p.byAttackType.ToString();
        foreach (var seq in p.dwTempIDList)
        {
            info += seq.ToString() + ",";
        }

        Vector3 source;
        FightRole fightSource = null;
        // The skill row is read with level 1 and used without a null check, so wdMagicType must
        // exist in the skill table.
        SkillBase skillBase = CTableManagerSys.GetSkillBase(p.wdMagicType, 1);
        // Attack types 2, 5 and 6 mark the caster as a monster or pet. The flag also picks 10
        // instead of 2 as the last PlayAudio argument for sounds below.
        bool bNpc = p.byAttackType == 2 || p.byAttackType == 5 || p.byAttackType == 6;
        if (bNpc)
        {
            //找怪
            MonsterController monster;
            // TryGetValue leaves monster null on a miss, so the null check falls through to the
            // pet dictionary.
            NpcController.monsterDict.TryGetValue(p.dwUserTempID, out monster);
            if (monster != null)
            {
                fightSource = monster;
                source = monster.transform.position;
                // PlayFight is called on the caster only when wdAutoCast equals 1.
                if (skillBase.wdAutoCast == 1)
                {
                    monster.PlayFight();
                }
            }
            //找宠物
            else if (PetController.petDict.ContainsKey(p.dwUserTempID))
            {
                fightSource = PetController.petDict[p.dwUserTempID];
                source = fightSource.transform.position;
                if (skillBase.wdAutoCast == 1)
                {
                    PetController.petDict[p.dwUserTempID].PlayFight();
                }
            }
            else
            {
                // With neither a monster nor a pet found, the command is logged and dropped.
                Debug.Log("找不到" + p.dwUserTempID.ToString());
                return;
            }
        }
        else
        {
            // The caster's ID is compared with the local role's ID from GlobalData to detect this
            // role's own casts.
            if (p.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID)//自己
            {
                // The bounds are exclusive. For example, magic type 600 or 9801 plays the use
                // sound, while 500, 800 and 9800 fall to the else branch.
                if ((p.wdMagicType > 500 && p.wdMagicType < 800) ||
                    (p.wdMagicType > 2000 && p.wdMagicType < 9000) ||
                    p.wdMagicType > 9800)
                {
                    if (skillBase.useSound != 0)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Skill/Use/" + skillBase.useSound.ToString(), AudioManager.AudioType.threeenvironment, transform, 0, null, null, 0, 0);
                    }
                }
                else
                {
                    if (skillBase.wdAutoCast == 4)
                    {
                        NextIsLinearMove = true;
                    }
                }
                // Own casts always stop here, whichever branch ran above.
                return;
            }
            //找人
            PlayerController player;
            PlayerController.playerDict.TryGetValue(p.dwUserTempID, out player);
            if (player != null)
            {
                fightSource = player;
                source = fightSource.transform.position;
            }
            else
            {
                // An unknown player caster is dropped without logging.
                return;
            }
        }

        // Sounds and the linear-move flag apply only for isDam 0 or 1. An isDam 2 command skips
        // them but can still launch a projectile below.
        if (p.isDam == 0 || p.isDam == 1)
        {
            if (skillBase.useSound != 0)
            {
                // This is the complement of the 501–799 range, so magic types 501 to 799 never
                // play a use sound here.
                if (p.wdMagicType <= 500 || p.wdMagicType >= 800)
                {
                    // With byCastFlag 1 and a caster other than this role, the sound is placed at
                    // the caster's current position. Otherwise it is given the caster's transform.
                    if (skillBase.byCastFlag == 1 && fightSource != this)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Skill/Use/" + skillBase.useSound.ToString(), AudioManager.AudioType.threeenvironment, fightSource.transform.position, 0, null, null, 0, (byte)(bNpc ? 10 : 2));
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Skill/Use/" + skillBase.useSound.ToString(), AudioManager.AudioType.threeenvironment, fightSource.transform, 0, null, null, 0, (byte)(bNpc ? 10 : 2));
                    }
                }
            }
            // Voices play only for player casters with the preference on. The playerDict indexer
            // is safe here, because a non-NPC caster reaches this point only after TryGetValue
            // found it.
            if (!bNpc && skillBase.useVoice != 0 && GamePrefs.IsPlaySkillSound.IsOn)
            {
                if (skillBase.byCastFlag == 1 && fightSource != this)
                {
                    AudioManager.GetInstance.PlayAudio(string.Format("Voice/Skill/Player/{0}/{1}", PlayerController.playerDict[p.dwUserTempID].dataId, skillBase.useVoice), AudioManager.AudioType.threeenvironment, fightSource.transform.position, 0, null, null, 0, 2);
                }
                else
                {
                    AudioManager.GetInstance.PlayAudio(string.Format("Voice/Skill/Player/{0}/{1}", PlayerController.playerDict[p.dwUserTempID].dataId, skillBase.useVoice), AudioManager.AudioType.threeenvironment, fightSource.transform, 0, null, null, 0, 2);
                }
            }

            // For skills whose wdAutoCast is not 1, the missile sound plays at the command's
            // destination 0.2 seconds later.
            if (skillBase.wdAutoCast != 1 && skillBase.flySound != 0)
            {
                StartCoroutine(WaitForPlaySkillDestSoundOther(skillBase.flySound, p.xDes, p.yDes, p.zDes));
            }

            // wdAutoCast 4 sets NextIsLinearMove on the caster rather than on this role.
            if (skillBase.wdAutoCast == 4)
            {
                fightSource.NextIsLinearMove = true;
            }
        }

        // Only effect type 1 launches a projectile. An instant skill (fCostTime 0) launches on
        // isDam 0, and a skill with cast time launches on isDam 2. For example, fCostTime 1.5 with
        // isDam 0 launches nothing, and the later isDam 2 command does.
        if (skillBase.byEffectType == 1 && ((p.isDam == 0 && skillBase.fCostTime == 0) || (p.isDam == 2 && skillBase.fCostTime > 0)))
        {
            // An attack count of 1 uses a homing sphere. Any other count flies a cube toward the
            // destination point.
            if (skillBase.wdAtkCount == 1)
            {
                Transform trans = null;
                // Attack types 1 and 5 look up the defender among monsters, then pets. Types 2 and
                // 0 check this role, then players. Any other type leaves trans null.
                if (p.byAttackType == 1 || p.byAttackType == 5)
                {
                    if (NpcController.monsterDict.ContainsKey(p.dwDefenceTempID))
                    {
                        trans = NpcController.monsterDict[p.dwDefenceTempID].transform;
                    }
                    else if (PetController.petDict.ContainsKey(p.dwDefenceTempID))
                    {
                        trans = PetController.petDict[p.dwDefenceTempID].transform;
                    }
                }
                else if (p.byAttackType == 2 || p.byAttackType == 0)
                {
                    if (p.dwDefenceTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID)
                    {
                        trans = transform;
                    }
                    else if (PlayerController.playerDict.ContainsKey(p.dwDefenceTempID))
                    {
                        trans = PlayerController.playerDict[p.dwDefenceTempID].transform;
                    }
                }

                if (trans != null)
                {
                    StartCoroutine(SkillTraceTarget(source, trans, FLY_SPEED, p.wdMagicType, skillBase, bNpc));
                }
                else
                {
                    // When the defender cannot be resolved, the sphere flies to the fixed
                    // xDes/yDes/zDes point instead.
                    StartCoroutine(SkillTraceTarget(source, new Vector3(p.xDes, p.yDes, p.zDes), FLY_SPEED, p.wdMagicType, skillBase));
                }
            }
            else
            {
                StartCoroutine(SendLineDamageSkill(source, new Vector3(p.xDes, p.yDes, p.zDes), FLY_SPEED, p.wdMagicType, skillBase));
            }
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, then plays the missile sound at a fixed world point.
    /// </summary>
    IEnumerator WaitForPlaySkillDestSoundOther(ushort sound, float x, float y, float z)
    {
        yield return new WaitForSeconds(0.2f);
        AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + sound.ToString(), AudioManager.AudioType.threeenvironment, new Vector3(x, y, z), 0, null, null, 0, 2);
    }

    /// <summary>
    /// Creates a 0.2-scale sphere on layer 15 with a trigger collider, a kinematic Rigidbody and a
    /// SingleColliderObject. It moves each frame toward one unit above the target, re-reading the
    /// target's position. The flight ends on arrival, when the sphere is destroyed, or for player
    /// casters when the SingleColliderObject reports HasCollided.
    /// </summary>
    IEnumerator SkillTraceTarget(Vector3 source, Transform target, float speed, ushort skillId, SkillBase skillBase, bool bNpc)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.layer = 15;
        var collider = go.GetComponent<SphereCollider>();
        collider.isTrigger = true;
        var rigidbody = go.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        var sco = go.AddComponent<SingleColliderObject>();
        go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        go.transform.position = source + Vector3.up;
        if (skillBase.flySound != 0)
        {
            // The callback given to PlayAudio renames the sphere to "playover", but only if the
            // sphere still exists.
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, value =>
            {
                if (go != null)
                {
                    go.name = "playover";
                }
            }, null, 0, (byte)(bNpc ? 10 : 2));
        }

        // target is read without a null check here, so it must be alive when the coroutine starts.
        Vector3 targetPos = target.position + Vector3.up;
        while (go != null && go.transform.position != targetPos)
        {
            // If the target is destroyed mid-flight, Unity's null check fails and the sphere keeps
            // flying to the last known point.
            if (target != null)
            {
                targetPos = target.position + Vector3.up;
            }
            // MoveTowards never overshoots, so the exact equality test in the loop eventually
            // holds. For example, at speed 20 and deltaTime 0.02 the sphere moves 0.4 units per
            // frame.
            go.transform.position = Vector3.MoveTowards(go.transform.position, targetPos, Time.deltaTime * speed);
            if (!bNpc && sco.HasCollided)
            {
                break;
            }
            yield return null;
        }
        if (go != null)
        {
            // With a fly sound, destruction is left to WaitForDestroyFlyGameObject. Without one,
            // the sphere is destroyed at once.
            if (skillBase.flySound != 0)
            {
                StartCoroutine(WaitForDestroyFlyGameObject(go));
            }
            else
            {
                DestroyImmediate(go);
            }
        }
    }

    /// <summary>
    /// Flies a collider-less sphere to a fixed point one unit above target. Only arrival or the
    /// sphere's destruction ends the loop.
    /// </summary>
    IEnumerator SkillTraceTarget(Vector3 source, Vector3 target, float speed, ushort skillId, SkillBase skillBase)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        DestroyImmediate(go.GetComponent<SphereCollider>());
        go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        go.transform.position = source + Vector3.up;
        if (skillBase.flySound != 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, value =>
            {
                if (go != null)
                {
                    go.name = "playover";
                }
            }, null, 0, 2);
        }

        Vector3 targetPos = target + Vector3.up;
        while (go != null && go.transform.position != targetPos)
        {
            go.transform.position = Vector3.MoveTowards(go.transform.position, targetPos, Time.deltaTime * speed);
            yield return null;
        }
        if (go != null)
        {
            if (skillBase.flySound != 0)
            {
                StartCoroutine(WaitForDestroyFlyGameObject(go));
            }
            else
            {
                DestroyImmediate(go);
            }
        }
    }

    /// <summary>
    /// Flies a collider-less cube from the source to one unit above target. The sound callback also
    /// moves the cube to the PLAYER_SKILL layer.
    /// </summary>
    IEnumerator SendLineDamageSkill(Vector3 source, Vector3 target, float speed, ushort skillId, SkillBase skillBase)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        DestroyImmediate(go.GetComponent<BoxCollider>());
        go.transform.position = source + Vector3.up;
        Vector3 dest = target + Vector3.up;
        if (skillBase.flySound != 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, value =>
            {
                if (go != null)
                {
                    go.name = "playover";
                    go.layer = (int)UnitLayer.PLAYER_SKILL;
                }
            }, null, 0, (byte)(2));
        }

        while (go != null && go.transform != null && go.transform.position != dest)
        {
            go.transform.position = Vector3.MoveTowards(go.transform.position, dest, Time.deltaTime * speed);
            yield return null;
        }
        if (go != null)
        {
            // Unlike the sphere versions, delayed destruction here depends on the cube having
            // children, not on flySound.
            if (go.transform.childCount > 0)
            {
                StartCoroutine(WaitForDestroyFlyGameObject(go));
            }
            else
            {
                DestroyImmediate(go);
            }
        }
    }

    /// <summary>
    /// Returns false when the caster ID is neither a monster nor a pet, or when the target cannot
    /// be resolved. Otherwise it starts the coroutine and returns true.
    /// </summary>
    public bool HelpNpcUseSkill(UserMagicClientCmd.stMagicStartClientCmd cmd)
    {
        Transform npcTrans = null;
        if (NpcController.monsterDict.ContainsKey(cmd.dwTempID))
        {
            npcTrans = NpcController.monsterDict[cmd.dwTempID].transform;
        }
        else if (PetController.petDict.ContainsKey(cmd.dwTempID))
        {
            npcTrans = PetController.petDict[cmd.dwTempID].transform;
        }
        else
        {
            return false;
        }
        Transform trans = null;
        // Here bNpc describes the target, not the caster: it is true when attType is
        // ACTOR_MONSTER, and then attUser is looked up among monsters and pets.
        bool bNpc = cmd.attType == (uint)ActorType.ACTOR_MONSTER;
        if (bNpc)
        {
            if (NpcController.monsterDict.ContainsKey(cmd.attUser))
            {
                trans = NpcController.monsterDict[cmd.attUser].transform;
            }
            else if (PetController.petDict.ContainsKey(cmd.attUser))
            {
                trans = PetController.petDict[cmd.attUser].transform;
            }
            else
            {
                // After this warning trans stays null, so the method returns false below.
                Debug.LogWarning(string.Format("怪和宠物列表找不到{0}", cmd.attUser));
            }
        }
        else
        {
            if (cmd.attUser == GlobalData.GetInstance.RoleInfo.dwUserTempID)
            {
                trans = transform;
            }
            else if (PlayerController.playerDict.ContainsKey(cmd.attUser))
            {
                trans = PlayerController.playerDict[cmd.attUser].transform;
            }
        }

        if (trans == null)
        {
            return false;
        }
        StartCoroutine(HelpNpcUseSkillIEnumerator(cmd, trans, npcTrans, bNpc));
        return true;
    }


    /// <summary>
    /// Builds an attack command with type 6, which PlaySkill treats as an NPC caster. It takes the
    /// next bySeqNpc value, works out the destination from byTargetPosType, and then sends the
    /// commands in the order each branch below requires.
    /// </summary>
    IEnumerator HelpNpcUseSkillIEnumerator(UserMagicClientCmd.stMagicStartClientCmd cmd, Transform targetTrans, Transform npcTrans, bool bNpc)
    {
        SkillBase skillBase = CTableManagerSys.GetSkillBase(cmd.skill, 1);
        UserMagicClientCmd.stAttackMagicClientCmd ncmd = new UserMagicClientCmd.stAttackMagicClientCmd();
        ncmd.byAttackType = 6;
        ncmd.dwUserTempID = cmd.dwTempID;
        ncmd.wdMagicType = cmd.skill;
        // bySeqNpc is a field shared by all calls, so each command gets the next sequence value.
        bySeqNpc++;
        ncmd.bySeq = bySeqNpc;
        // A nonzero dwDis makes the skill targeted, with attUser as the defender. Otherwise the
        // NPC itself is the defender.
        bool needTarget = skillBase.dwDis != 0;
        if (needTarget)
        {
            ncmd.dwDefenceTempID = cmd.attUser;
            float dis = 0;
            Vector3 dir = Vector3.zero;
            Vector3 pos = targetTrans.position;
            Vector3 raycastStart = targetTrans.position;
            // Type 1 aims 1 unit in front of the target and type 2 aims 1 unit behind it. Type 3
            // aims 1 unit ahead of the NPC, starting from the NPC. Type 5 aims 8 units from the
            // target along the NPC-to-target direction. Other types keep the target's position.
            // For example, a target at the origin facing +z with type 2 and no hit gives (0,0,-1).
            if (skillBase.byTargetPosType == 1)
            {
                dir = targetTrans.forward;
                dis = 1f;
            }
            else if (skillBase.byTargetPosType == 2)
            {
                dir = -targetTrans.forward;
                dis = 1f;
            }
            else if (skillBase.byTargetPosType == 3)
            {
                dir = npcTrans.forward;
                raycastStart = npcTrans.position;
                dis = 1f;
            }
            else if (skillBase.byTargetPosType == 5)
            {
                dir = targetTrans.position - npcTrans.position;
                dis = 8;
            }
            if (dis > 0)
            {
                RaycastHit hitInfo;
                // Layer mask 1 tests only layer 0. A hit clamps the destination to the hit point.
                // Otherwise the full distance along the normalized direction is used.
                if (Physics.Raycast(raycastStart, dir, out hitInfo, dis, 1))
                {
                    pos = hitInfo.point;
                }
                else
                {
                    pos = raycastStart + dir.normalized * dis;
                }
            }
            ncmd.xDes = pos.x;
            ncmd.yDes = pos.y;
            ncmd.zDes = pos.z;
        }
        else
        {
            ncmd.dwDefenceTempID = cmd.dwTempID;
            float dis = 0;
            Vector3 dir = Vector3.zero;
            Vector3 pos = npcTrans.position;
            // Type 3 aims 1 unit ahead of the NPC and type 4 aims 6 units behind it. Any other
            // type keeps the NPC's own position.
            if (skillBase.byTargetPosType == 3)
            {
                dir = npcTrans.forward;
                dis = 1f;
            }
            else if (skillBase.byTargetPosType == 4)
            {
                dir = -npcTrans.forward;
                dis = 6f;
            }
            if (dis > 0)
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(npcTrans.position, dir, out hitInfo, dis, 1))
                {
                    pos = hitInfo.point;
                }
                else
                {
                    pos = npcTrans.position + dir.normalized * dis;
                }
            }
            ncmd.xDes = pos.x;
            ncmd.yDes = pos.y;
            ncmd.zDes = pos.z;
        }

        // Skills with cast time send the command first, before isDam or the final attack type is
        // set, and then wait fCostTime seconds.
        if (skillBase.fCostTime > 0)
        {
            NetClient.ClientSendCommand(ncmd, false);
            yield return new WaitForSeconds(skillBase.fCostTime);
        }
        // The attack type is rewritten after any first send. It becomes an area type when
        // strSkillAttackCircle > 0, otherwise a monster or user type depending on the target kind.
        if (skillBase.strSkillAttackCircle > 0)
        {
            ncmd.byAttackType = (byte)SkillDamageType.EDamageType_MAPMONSTERS_IN_RECT;
        }
        else if (bNpc)
        {
            ncmd.byAttackType = (byte)SkillDamageType.EDamageType_MONSTER;
        }
        else
        {
            ncmd.byAttackType = (byte)SkillDamageType.EDamageType_USER;
        }

        // For projectile skills, the projectile coroutine sends the damage and start commands when
        // it arrives. The command sent here only announces the cast.
        if (skillBase.byEffectType == 1)
        {
            if (skillBase.wdAtkCount == 1)
            {
                StartCoroutine(SkillTraceTarget(cmd, ncmd, npcTrans, targetTrans, FLY_SPEED, bNpc, skillBase));
            }
            else
            {
                StartCoroutine(SendLineDamageSkill(cmd, ncmd, npcTrans, targetTrans, FLY_SPEED, bNpc, skillBase));
            }
            if (skillBase.fCostTime > 0)
            {
                // isDam 2 matches the PlaySkill condition that launches a projectile for isDam 2
                // when fCostTime > 0.
                ncmd.isDam = 2;
            }
            NetClient.ClientSendCommand(ncmd, false);
        }
        else
        {
            // Non-projectile skills report damage at once. A targeted single-hit skill lists
            // attUser as its only target, and the attack command is sent before the original start
            // command.
            ncmd.isDam = 1;
            if (needTarget && skillBase.wdAtkCount == 1)
            {
                ncmd.num = 1;
                ncmd.dwTempIDList = new uint[] { cmd.attUser };
            }
            NetClient.ClientSendCommand(ncmd, false);
            NetClient.ClientSendCommand(cmd, false);
        }
    }

    /// <summary>
    /// Creates a collider-less sphere marked DontDestroyOnLoad and homes it from the NPC onto the
    /// target. On arrival it sends the attack command with isDam 1 and the defender as the only
    /// target, then the start command p. If either transform is null at start, nothing is sent.
    /// </summary>
    IEnumerator SkillTraceTarget(UserMagicClientCmd.stMagicStartClientCmd p, UserMagicClientCmd.stAttackMagicClientCmd cmd, Transform npc, Transform target, float speed, bool bNpc, SkillBase skillBase)
    {
        if (npc == null || target == null)
        {
            yield break;
        }

        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        DontDestroyOnLoad(go);
        DestroyImmediate(go.GetComponent<SphereCollider>());
        go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        go.transform.position = npc.position + Vector3.up;
        Vector3 targetPos = target.position + Vector3.up;
        if (skillBase.flySound != 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, value =>
            {
                if (go != null)
                {
                    go.name = "playover";
                }
            }, null, 0, (byte)(10));
        }
        // Only arrival or the sphere's destruction ends the loop, and the commands below are sent
        // in both cases.
        while (go != null && go.transform.position != targetPos)
        {
            if (target != null)
            {
                targetPos = target.position + Vector3.up;
            }
            go.transform.position = Vector3.MoveTowards(go.transform.position, targetPos, Time.deltaTime * speed);
            yield return null;
        }
        if (go != null)
        {
            if (go.transform.childCount > 0)
            {
                StartCoroutine(WaitForDestroyFlyGameObject(go));
            }
            else
            {
                DestroyImmediate(go);
            }
        }

        cmd.isDam = 1;
        cmd.num = 1;
        cmd.dwTempIDList = new uint[] { cmd.dwDefenceTempID };
        NetClient.ClientSendCommand(cmd, false);
        NetClient.ClientSendCommand(p, false);
    }

    /// <summary>
    /// Flies an invisible cube, with its renderer removed, carrying a trigger BoxCollider, a
    /// kinematic Rigidbody and a LineColliderObject. It goes from the NPC to the target's position
    /// at launch; dest is not updated. The collected targetList is then sent as the damage list,
    /// followed by p.
    /// </summary>
    IEnumerator SendLineDamageSkill(UserMagicClientCmd.stMagicStartClientCmd p, UserMagicClientCmd.stAttackMagicClientCmd cmd, Transform npc, Transform target, float speed, bool bNpc, SkillBase skillBase)
    {
        if (npc == null || target == null)
        {
            yield break;
        }

        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        DontDestroyOnLoad(go);
        DestroyImmediate(go.GetComponent<MeshRenderer>());
        Vector3 source = npc.position + Vector3.up;
        go.transform.position = source;
        var collider = go.GetComponent<BoxCollider>();
        collider.isTrigger = true;
        var rigidbody = go.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        var lineObject = go.AddComponent<LineColliderObject>();
        // TargetType is 1 for monster targets and 0 otherwise. MaxCount takes the skill's attack
        // count.
        lineObject.TargetType = bNpc ? (byte)1 : (byte)0;
        lineObject.MaxCount = skillBase.wdAtkCount;
        Vector3 dest = target.position + Vector3.up;
        if (skillBase.flySound != 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Missile/" + skillBase.flySound.ToString(), AudioManager.AudioType.threeenvironment, go.transform, 0, value =>
            {
                if (go == null)
                {
                    return;
                }
                go.name = "playover";
                go.layer = (int)UnitLayer.PLAYER_SKILL;
            }, null, 0, 0);
        }

        while (go != null && go.transform.position != dest)
        {
            go.transform.position = Vector3.MoveTowards(go.transform.position, dest, Time.deltaTime * speed);
            yield return null;
        }
        if (go != null)
        {
            if (go.transform.childCount > 0)
            {
                StartCoroutine(WaitForDestroyFlyGameObject(go));
            }
            else
            {
                DestroyImmediate(go);
            }
        }
        if (lineObject.targetList.Count >= 0)
        {
            cmd.isDam = 1;
            // num is the byte-cast list count, so it matches the length of dwTempIDList for up to
            // 255 entries.
            cmd.num = (byte)lineObject.targetList.Count;
            cmd.dwTempIDList = lineObject.targetList.ToArray();
            NetClient.ClientSendCommand(cmd, false);

        }
        //发送一个结束包
        NetClient.ClientSendCommand(p, false);
    }
    #endregion

    #region 状态
    /// <summary>
    /// Returns the first buff in buffList with this state ID, or null when there is none.
    /// </summary>
    public ItemClientCmd.State GetStateB(uint id)
    {
        return buffList.Find(x => x.state == id);
    }
    /// <summary>
    /// Untimed buffs get time -1. Special 6 is handed to GlobalData and never stored here. An
    /// existing state only has its time and result refreshed, and the movement lock, speech and
    /// music below are skipped.
    /// </summary>
    public void AddBuff(ItemClientCmd.State buff)
    {
        // The buff row is used without a null check, so the state must exist in the buff table.
        BuffBase baseBuffInfo = CTableManagerSys.GetBuffBase(buff.state);
        if (!baseBuffInfo.bCalcTime)
        {
            buff.time = -1;
        }
        if (baseBuffInfo.bySpecial == 6)
        {
            GlobalData.GetInstance.AddNormalBuff(buff);
            return;
        }
        ItemClientCmd.State haveBuff = buffList.Find(x => x.state == buff.state);
        if (haveBuff != null)
        {
            haveBuff.time = buff.time;
            haveBuff.result = buff.result;
            return;
        }
        buff.special = baseBuffInfo.bySpecial;
        // Specials 1, 3 and 4 stop every kind of movement: the water or fly coroutine, forced
        // navigation, the agent path, auto-move and the agent itself. Specials 3 and 4 also
        // disable turning, while 1 leaves turning enabled.
        if (buff.special == 1 || buff.special == 3 || buff.special == 4)
        {
            if (autoMoveByWaterOrFly != null)
            {
                StopCoroutine(autoMoveByWaterOrFly);
                autoMoveByWaterOrFly = null;
            }
            if (isForceNav)
            {
                isForceNav = false;
            }
            // The path calls are guarded because NavMeshAgent path methods need the agent to be on
            // a NavMesh.
            if (agent.isOnNavMesh)
            {
                agent.ResetPath();
                agent.isStopped = true;
            }
            if (isAutoMoving)
            {
                isAutoMoving = false;
            }
            if (AgentEnable)
            {
                AgentEnable = false;
            }
            moveEnableFromBuff = false;
            if (buff.special != 1)
            {
                turnEnableFromBuff = false;
            }
        }
        else if (buff.special == 5)
        {
            if (IsDead)
            {
                // The result is masked to its low 32 bits and then cast to ushort, which keeps the
                // low 16 bits. For example, 0x0000000100000078 gives 120.
                ushort time = (ushort)(buff.result & 0x00000000ffffffff);
                GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().ShowRespawnOption(time);
            }
        }
        buffList.Add(buff);

        // States 325 to 336 whose time is a multiple of 60 announce the duration in minutes. For
        // example, time 1800 speaks 30. An untimed buff with time -1 gives -1 % 60 = -1, so it
        // takes the else branch.
        if (325 <= buff.state && buff.state <= 336 && buff.time % 60 == 0)
        {
            float min = buff.time / 60;
            GlobalBehaviour.GetInstance.PlayMsgTts("你获得了 " + baseBuffInfo.strName + min.ToString() + "分钟", "You got " + baseBuffInfo.strName + "for " + min.ToString() + " minute");
        }
        else
        {
            // Preference 3 speaks every new buff name, preference 2 speaks only specials 7 and 1
            // to 4, and any other value stays silent.
            if (GamePrefs.SpeakBuffData.Value == 3)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(baseBuffInfo.strName);
            }
            else if (GamePrefs.SpeakBuffData.Value == 2)
            {
                if (baseBuffInfo.bySpecial == 7 || (baseBuffInfo.bySpecial >= 1 && baseBuffInfo.bySpecial <= 4))
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts(baseBuffInfo.strName);
                }
            }
        }

        // Gaining state 380 switches the background music.
        if (buff.state == 380/*找宝藏*/)
        {
            AudioManager.GetInstance.PlayBgMusic("m81_caiji");
        }
    }

    /// <summary>
    /// State 0 is ignored. Type 0 searches monsters, then NPCs, then pets, and type 1 searches this
    /// role, then players. For other units, trans is set only when the state is newly added, so a
    /// repeated state plays no sound. For this role, trans is always set and tBuffList stays null.
    /// </summary>
    public void AddBuff(MapDataClientCmd.stSetStateMapScreenClientCmd cmd)
    {
        if(cmd.wdState == 0)
        {
            return;
        }
        Transform trans = null;
        List<ushort> tBuffList = null;
        if (cmd.type == 0)
        {
            MonsterController monster = null;
            NpcController npc = null;
            PetController pet = null;
            NpcController.monsterDict.TryGetValue(cmd.dwTempID, out monster);
            if(monster != null)
            {
                if (!monster.BuffList.Contains(cmd.wdState))
                {
                    monster.BuffList.Add(cmd.wdState);
                    trans = monster.transform;
                    tBuffList = monster.BuffList;
                }
            }
            else
            {
                if(NpcController.npcDict.TryGetValue(cmd.dwTempID, out npc))
                {
                    if (null != npc)
                    {
                        if (!npc.BuffList.Contains(cmd.wdState))
                        {
                            npc.BuffList.Add(cmd.wdState);
                            trans = npc.transform;
                            tBuffList = npc.BuffList;
                        }
                    }
                }
                else if(PetController.petDict.TryGetValue(cmd.dwTempID,out pet))
                {
                    if(null != pet)
                    {
                        if (!pet.BuffList.Contains(cmd.wdState))
                        {
                            pet.BuffList.Add(cmd.wdState);
                            trans = pet.transform;
                            tBuffList = pet.BuffList;
                        }
                    }
                }
            }
        }
        else if (cmd.type == 1)
        {
            if (cmd.dwTempID == id)
            {
                trans = this.transform;
            }
            else
            {
                PlayerController player = null;
                PlayerController.playerDict.TryGetValue(cmd.dwTempID, out player);
                if (player != null)
                {
                    if (!player.BuffList.Contains(cmd.wdState))
                    {
                        player.BuffList.Add(cmd.wdState);
                        trans = player.transform;
                        tBuffList = player.BuffList;
                    }
                    // The team member buff is recorded even when the player already had the state.
                    GlobalData.GetInstance.AddTeamMemberBuff(player.name, cmd.wdState);
                }
            }
        }

        if (trans == null)
        {
            return;
        }
        var buff = CTableManagerSys.GetBuffBase(cmd.wdState);
        if (buff == null)
        {
            Debug.LogWarning("buff == null");
            return;
        }
        if (buff.dwAddSound != 0)
        {
            // This role's own sounds use the two-environment type without a position. Other units
            // get a positional three-environment sound.
            if (trans.Equals(transform))
            {
                AudioManager.GetInstance.PlayAudio("Sound/Skill/Buff/Add/" + buff.dwAddSound.ToString(), AudioManager.AudioType.twoenvironment, null, 0, null, null, 0, 0);
            }
            else
            {
                AudioManager.GetInstance.PlayAudio("Sound/Skill/Buff/Add/" + buff.dwAddSound.ToString(), AudioManager.AudioType.threeenvironment, trans.position, 0, null, null, 0, 0);
            }
        }
        if (buff.dwStaySound != 0)
        {
            string buffname = "buff" + buff.dwID.ToString();
            // The stay sound is skipped while trans already has a child named "buff" plus the buff
            // ID.
            if (trans.Find(buffname) == null)
            {
                if (trans.Equals(transform))
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Skill/Buff/Stay/" + buff.dwStaySound.ToString(), AudioManager.AudioType.twoenvironment, null, 0, null, audioSource =>
                    {
                        if (cmd != null)
                        {
                            // DestroyByBuffEnd receives the unit's buff list and the state ID. For
                            // this role, tBuffList is null.
                            var p = audioSource.gameObject.AddComponent<DestroyByBuffEnd>();
                            p.tBuffList = tBuffList;
                            p.StateId = cmd.wdState;
                        }
                    }, 0, 0);
                }
                else
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Skill/Buff/Stay/" + buff.dwStaySound.ToString(), AudioManager.AudioType.threeenvironment, trans, 0, null, audioSource =>
                    {
                        if (cmd != null)
                        {
                            var p = audioSource.gameObject.AddComponent<DestroyByBuffEnd>();
                            p.tBuffList = tBuffList;
                            p.StateId = cmd.wdState;
                        }
                    }, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Records buffs only for the current skill target. An existing entry always takes the new
    /// result, but it takes the new time only when its own time is not negative, so an untimed -1
    /// entry stays untimed. Unlike AddBuff, special 6 is not rerouted and no sounds or locks apply.
    /// </summary>
    public void AddTargetBuff(uint id, ItemClientCmd.State buff)
    {
        if (thisSkillTarget == null || thisSkillTarget.id != id)
        {
            return;
        }
        ItemClientCmd.State haveBuff = targetBuffList.Find(x => x.state == buff.state);
        if (haveBuff != null)
        {
            if (haveBuff.time >= 0)
            {
                haveBuff.time = buff.time;
            }
            haveBuff.result = buff.result;
            return;
        }

        BuffBase baseBuffInfo = CTableManagerSys.GetBuffBase(buff.state);
        buff.special = baseBuffInfo.bySpecial;
        if (!baseBuffInfo.bCalcTime)
        {
            buff.time = -1;
        }
        targetBuffList.Add(buff);
    }
    #endregion
}
