/*
 * Drives the role's automatic movement toward a stored destination. AutoMove records the
 * destination, its stop distance and a completion callback, and marks the role as not yet moving.
 * Each DoMoveEndAction call then either starts the move or checks for arrival and adjusts the
 * agent. A move starts either as a direct coroutine move or as a NavMesh path, with callbacks
 * wrapped so the move continues through a teleport point or is re-planned. pathDesti,
 * moveCallBack, isAutoMoving, finalDest and agent.stoppingDistance are shared by all of these, and
 * pathDesti.x == 0 is read as "no destination". AccessTarget, the region checks, the
 * nearest-teleport lookup and the water sounds build on that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class RoleController : FightRole
{
    /// <summary>
    /// Coroutine that chases a possibly moving Transform until the rectangular distance is within
    /// stopDistance, guidance starts, or movement is taken over.
    /// </summary>
    private IEnumerator AccessTarget(Transform target, float stopDistance)
    {
        if (accessTargetTask != null) {
            StopCoroutine(accessTargetTask);
        }

        if (hangUpTask != null) {
            // While hangUpTask runs, the role stops 10% closer, e.g. 2.0 becomes 1.8.
            stopDistance *= 0.9f;
        }

        // Type 3 marks target-following. The byte AutoMove overload then keeps accessTargetTask
        // and hang-up alive, and OutMovePos offers no teleport shortcut.
        pathFindType = 3;
        bool isAchieved = false;
        // Clearing finalDest[0] forces the first loop pass to issue AutoMove.
        finalDest[0] = 0;

        while (transform != null && !isAchieved && target != null
                                        && !GlobalBehaviour.GetInstance.IsGuiding
                                        && GetRectDistance(transform.position, target.position) > stopDistance )
        {
            // Re-issues AutoMove only when the target has drifted more than 2 units from the last
            // destination. That call sets isAutoMoving false, so DoMoveEndAction re-plans the
            // path.
            if (finalDest[0] == 0 || GetRectDistance(new Vector3(finalDest[0], finalDest[1], finalDest[2]), target.position) > 2) {
                AutoMove(target.position, () => { isAchieved = true;}, stopDistance);
            }

            // Leaves the chase when no destination is pending, the player moves by hand, a forced
            // move runs, or the role is dead.
            if (pathDesti.x == 0 || isUnautoMoving || forceMoveTask != null || IsDead) {
                break;
            }

            yield return null;
        }

        // Every exit path clears both the move and the task handle.
        StopAutomove();
        accessTargetTask = null;
    }

    private IEnumerator PlayWaterSound()
    {
        while (transform != null)
        {
            // Random.Range with floats gives a pause of 3 to 8 seconds. The integer Range calls
            // below give offsets of 10 to 19, because their upper bound is exclusive.
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 8f));
            AudioManager.GetInstance.PlayAudio("Sound/Footsteps/Dive/qipao", AudioManager.AudioType.threeenvironment, transform.position + new Vector3(UnityEngine.Random.Range(10, 20), transform.position.y, UnityEngine.Random.Range(10, 20)));
        }
    }

    private void UpdateDeepWaterSound()
    {
        if (swimType == SwimType.Dive && transform.position.y < 0)
        {
            if (deepwaterAudio != null) {
                // Volume grows with depth, e.g. y = -17.5 gives 0.5. AudioSource clamps anything
                // below -35 to 1.
                deepwaterAudio.volume = -transform.position.y / 35.0f;
            }
        }
        else {
            if (deepwaterAudio != null) {
                deepwaterAudio.volume = 0;
            }
        }

        // Audio id 98 keeps this sound from stacking. It starts only when no sound with that id is
        // playing.
        if (GlobalData.GetInstance.GetMapID == 56 && GlobalData.GetInstance.unionFightMode == 2 && transform.position.y < 1 && !AudioManager.GetInstance.HasPlayingAudio(98))
        {
            AudioManager.GetInstance.PlayAudio("Sound/Skill/Hit/150", AudioManager.AudioType.threeenvironment, transform, 98);
        }
    }

    /// <summary>
    /// Starts a pending move when none is running, or checks arrival and tidies the agent when one
    /// is.
    /// </summary>
    private void DoMoveEndAction()
    {
        // Nothing happens without a destination, or while running off the agent and not grounded.
        if (pathDesti.x == 0 || (!AgentEnable && moveState == MoveStateEnum.Running && !cc.isGrounded) ) {
            return;
        }

        float rectdis = GetRectDistance(transform.position, pathDesti);
        if (!isAutoMoving && teleportCmd == null)
        {
            movingEnd = false;

            if (IsDead) {
                StopAutomove();
                GlobalBehaviour.GetInstance.PlayTts("你已死亡，不可移动", "You're dead. You can't move. ");
                return;
            }

            if (IsSpeaking) {
                StopAutomove();
                GlobalBehaviour.GetInstance.PlayTts("你正在与Npc对话，不可移动", "You are talking with a Npc, move failed.");
                return;
            }

            if (!moveEnableFromBuff) {
                TipMoveForBid(false);
                return;
            }

            if (isUnautoMoving) {
                return;
            }

            if (pathFindType != 2 && followPlayerTask != null) {
                StopCoroutine(followPlayerTask);
            }

            // realdesti and realact keep the requested target and callback, because OutMovePos may
            // overwrite pathDesti with a teleport point or region exit.
            Vector3 realdesti = pathDesti;
            Action realact = moveCallBack;
            float curStopDis = agent.stoppingDistance > 0.5f ? agent.stoppingDistance : 0.5f;
            if (OutMovePos(ref pathDesti, realdesti, pathFindType, rectdis)) {
                // After reaching the redirected point, the move continues by TeleportMove when
                // still farther than curStopDis (at least 0.5) from the real destination.
                // Otherwise the original callback runs.
                moveCallBack = () =>
                {
                    if (Vector3.Distance(transform.position, realdesti) > curStopDis) {
                        TeleportMove(realdesti, realact, curStopDis);
                    }
                    else {
                        realact();
                    }
                };
            }

            // Without forced navigation and when not running, the role moves directly by the
            // AutoMoveTask coroutine with the agent off. Any earlier coroutine is stopped so only
            // one drives the role.
            if (!isForceNav && moveState != MoveStateEnum.Running)
            {
                agent.enabled = false;
                cc.center = new Vector3(0, 0.7f, 0);
                isAutoMoving = true;
                if(GamePrefs.IsAutoLook.IsOn)
                    transform.LookAt(new Vector3(realdesti.x, transform.position.y, realdesti.z));

                if (autoMoveByWaterOrFly != null)
                {
                    StopCoroutine(autoMoveByWaterOrFly);
                }
                autoMoveByWaterOrFly = StartCoroutine(AutoMoveTask(moveState));
            }
            else
            {
                // Snaps the destination to NavMesh within 40 units in all areas, falling back to
                // the raw point.
                if (!NavMesh.SamplePosition(pathDesti, out var hit, 40, -1)) {
                    hit.position = pathDesti;
                }

                NavMeshPath path = new NavMeshPath();
                if (NavMesh.CalculatePath(transform.position, hit.position, agent.areaMask , path)
                    && path.status != NavMeshPathStatus.PathInvalid)
                {
                    AgentEnable = true;
                    if (!agent.isOnNavMesh)
                    {
                        StopAutomove(true);
                        return;
                    }

                    var lastCorner = path.corners[path.corners.Length - 1];
                    bool notReachCorner = Vector3.Distance(lastCorner, transform.position) > curStopDis;
                    // Gives up when a short path of two or fewer corners ends where the role
                    // already stands, but still more than curStopDis short of the destination.
                    // This check is skipped in water.
                    if (curWater == null && path.corners.Length <= 2 && !notReachCorner && Vector3.Distance(lastCorner, pathDesti) > curStopDis && Vector3.Distance(path.corners[0], lastCorner) < curStopDis) {
                        StopAutomove(true);
                        return;
                    }
                    agent.isStopped = true;
                    agent.ResetPath();

                    Vector3 curdest = pathDesti;
                    // A partial path whose end is not yet reached targets its last corner. Outside
                    // copies, the target is the sampled point with y raised to at least 0.
                    if (path.status == NavMeshPathStatus.PathPartial && notReachCorner) {
                        pathDesti = lastCorner;
                    }
                    else if (!GlobalData.GetInstance.IsInCopy) {
                        pathDesti = new Vector3(hit.position.x, Mathf.Max(hit.position.y, 0f), hit.position.z);
                    }

                    Action curact = moveCallBack;
                    // Runs at the path end and recomputes isForceNav. It finishes when the
                    // distance to realdesti is within 0.3 of curStopDis, or pathDesti is within
                    // sendInterval. Otherwise it calls AutoMove again toward curdest. Example:
                    // dis2 5, dis 4, curStopDis 1 gives a stopping distance of 2.
                    moveCallBack = () =>
                    {
                        moveCallBack = null;
                        isForceNav = GetRectDistance(pathDesti, lastCorner) > curStopDis;
                        float dis = GetRectDistance(transform.position, realdesti);
                        float dis2 = Vector3.Distance(transform.position, pathDesti);
                        if (Mathf.Abs(dis - curStopDis) <= 0.3f || dis2 <= sendInterval) {
                            StopAutomove();
                            if (curact != null) {
                                curact();
                            }
                        }
                        else {
                            if (!isForceNav) {
                                float neeStopDis = dis2 - dis + curStopDis;
                                if (neeStopDis > 0) {
                                    agent.stoppingDistance = neeStopDis;
                                }
                                else if (agent.stoppingDistance > dis2) {
                                    agent.stoppingDistance = dis2;
                                }
                                else if (agent.stoppingDistance >= 1.6f) {
                                    agent.stoppingDistance = 1.6f;
                                }
                            }
                            AutoMove(curdest, curact, agent.stoppingDistance);
                        }
                    };

                    // Places the role on the path's first corner before handing the path to the
                    // agent. Setting isForceNav keeps later plans on the NavMesh branch.
                    transform.position = path.corners[0];
                    agent.SetPath(path);
                    agent.isStopped = false;
                    isForceNav = true;
                    isAutoMoving = true;
                }
                else {
                    StopAutomove(true);
                }
            }
        }
        else
        {
            // Arrival uses agent.stoppingDistance. The callback then finishes the move or re-plans
            // it.
            if (rectdis <= agent.stoppingDistance) {
                if (moveCallBack != null) {
                    moveCallBack();
                }
                return;
            }

            // Direction is spoken only while the yaw equals the value stored on the previous call,
            // and only if GetDirectionTts changes roleAngle.
            if (hangUpTask == null && GamePrefs.IsNavTipDir.IsOn)
            {
                if (lastRoleAngle == transform.eulerAngles.y)
                {
                    var dir = roleAngle;
                    string tmpstr = GetDirectionTts(GlobalBehaviour.GetInstance.UseEnglish);
                    if (dir != roleAngle) {
                        GlobalBehaviour.GetInstance.PlayTts(tmpstr);
                    }
                }
                lastRoleAngle = transform.eulerAngles.y;
            }

            if (AgentEnable)
            {
                // If the agent has lost its path, both flags are cleared so the next call plans
                // again.
                if (!agent.hasPath)
                {
                    AgentEnable = false;
                    isAutoMoving = false;
                }
                else if (agent.remainingDistance < agent.stoppingDistance)
                {
                    // Keeps the stopping distance above the remaining distance, e.g. 0.8 remaining
                    // gives 1.8.
                    agent.stoppingDistance = agent.remainingDistance + 1;
                }
            }
        }
    }

    /// <summary>
    /// With forceTips, speaks only for first-hand moves. Otherwise tips are limited to one per 2
    /// seconds: a short sound while hanging up, or speech when there is manual input or a pending
    /// non-line move.
    /// </summary>
    private void TipMoveForBid(bool forceTips = true)
    {
        if (forceTips)
        {
            if (isFirstHandMove) {
                GlobalBehaviour.GetInstance.PlayTts("定身、眩晕、冰冻或死亡状态无法移动", "Unmovable in a standing, dizzy, frozen or dead state");
            }
        }
        else if (Time.time - lastSpeakFobidMoveTime > 2.0f)
        {
            if (hangUpTask != null)
            {
                AudioManager.GetInstance.PlayAudio("Sound/System/cantuse", AudioManager.AudioType.twonormal);
                lastSpeakFobidMoveTime = Time.time;
                return;
            }

            if (vMove != 0 || (pathDesti.x != 0 && !isLineMoving))
            {
                GlobalBehaviour.GetInstance.PlayTts("定身、眩晕、冰冻或死亡状态无法移动", "Unmovable in a standing, dizzy, frozen or dead state");
                lastSpeakFobidMoveTime = Time.time;
            }
        }
    }
	
    /// <summary>
    /// Public entry point: stores the path type, and for types other than 3 cancels following and
    /// hang-up. It stops the current move and, unless moving by hand, announces at most once a
    /// second. The caller's action is wrapped so it also clears finalDest[0] and stops the move.
    /// </summary>
    public void AutoMove(Vector3 dest, Action action = null, byte type = 0, float stopDistance = 1.6f)
    {
        pathFindType = type;
        if (pathFindType != 3)
        {
            if (accessTargetTask != null) {
                StopCoroutine(accessTargetTask);
                accessTargetTask = null;
            }

            StopHangUp(true);
        }

        StopAutomove();
        if (!isUnautoMoving)
        {
            if (Time.time - speakAutoMoveTime > 1.0f)
            {
                speakAutoMoveTime = Time.time;
                GlobalBehaviour.GetInstance.PlayTts("开始寻路", "Starting auto move");
            }

            AutoMove(dest, () => {
                if (action != null) {
                    action();
                }
                finalDest[0] = 0;
                StopAutomove();
            }, stopDistance);
        }
    }

    /// <summary>
    /// Stores the destination in finalDest. NPCs 2291 to 2294 override the stop distance (2294 gets
    /// 3, the rest 2). A destination already within reach completes at once; otherwise the state is
    /// left pending for DoMoveEndAction.
    /// </summary>
    public void AutoMove(Vector3 dest, Action action, float stopDistance)
    {
        finalDest[0] = dest.x;
        finalDest[1] = dest.y;
        finalDest[2] = dest.z;

        if (curNpc != null && curNpc.dataId >= 2291 && curNpc.dataId <= 2294)
        {
            if (curNpc.dataId == 2294) {
                stopDistance = 3;
            }
            else {
                stopDistance = 2;
            }
        }

        if (GetRectDistance(transform.position, dest) <= stopDistance)
        {
            StopAutomove();
            moveCallBack = null;
            teleAction = null;
            if (action != null) {
                action();
            }
        }
        else
        {
            agent.stoppingDistance = stopDistance;
            moveCallBack = action;
            pathDesti = dest;
            isAutoMoving = false;
        }
    }

    public uint GetMoveData()
    {
        if (!IsInFight && isAutoMoving) {
            // Packs the destination into a single number: (60 - y) * 12000000 + x * 3000 + z.
            // Example: x 100, y 40, z 200 gives 240300200.
            return (uint)((60 - (int)finalDest[1]) * 12000000) + (uint)finalDest[0] * 3000u + (uint)finalDest[2];
        }

        return 0;
    }

    /// <summary>
    /// Redirects samplePos when crossing the boxed region. For a target above the region, it goes
    /// to the teleport nearest the role. For a role inside the region with a target outside, it
    /// goes to NPC 1636 on map 10. Otherwise it may use a main-city teleport shortcut.
    /// </summary>
    private bool OutMovePos(ref Vector3 samplePos, Vector3 dest, byte type, float totaldis)
    {
        bool beforeInTianGong = IsInTianGong(samplePos, true);
        bool selfInTianGong = IsInTianGong(transform.position, moveState == MoveStateEnum.Fly);
        if (beforeInTianGong && !selfInTianGong)
        {
            samplePos = GetTeleportPos(transform.position);
            return true;
        }
        if (!beforeInTianGong && selfInTianGong)
        {
            CTableManagerSys.GetMapNpcPos(10, 1636u, 0, ref samplePos);
            return samplePos != Vector3.negativeInfinity;
        }

        Vector3 teleportpos;
        if (type != 2 && type != 3 && GlobalData.GetInstance.IsInMainCity && IsUseTeleport(dest, totaldis, out teleportpos))
        {
            samplePos = teleportpos;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The shortcut is taken when the direct distance exceeds the walk to the nearest teleport plus
    /// the walk from the destination's teleport. Example: 500 &gt; 80 + 100. The same teleport at
    /// both ends means no shortcut.
    /// </summary>
    private bool IsUseTeleport(Vector3 dest, float totaldis, out Vector3 v3)
    {
        var destTele = GetTeleportPos(dest);
        v3 = GetTeleportPos(transform.position);
        if (destTele == v3) {
            return false;
        }

        float destdis = Vector3.Distance(dest, destTele);
        float bestdis = Vector3.Distance(transform.position, v3);
        return totaldis > destdis + bestdis;
    }

    /// <summary>
    /// Travels to the destination's teleport point first when it is farther than stopDistance.
    /// teleAction resumes AutoMove after QuestTeleport.
    /// </summary>
    private void TeleportMove(Vector3 dest, Action action = null, float stopDistance = 1)
    {
        Vector3 teleport = Vector3.zero;
        if (IsInTianGong(dest, true))
        {
            CTableManagerSys.GetMapNpcPos(10, 1636u, 0, ref teleport);
            if (teleport.x == Vector3.negativeInfinity.x) {
                return;
            }
        }
        else {
            teleport = GetTeleportPos(dest);
        }

        if (Vector3.Distance(transform.position, teleport) > stopDistance)
        {
            teleAction = () =>
            {
                isForceNav = false;
                AutoMove(dest, action, stopDistance);
            };

            QuestTeleport(teleport);
        }
        else {
            AutoMove(dest, action, stopDistance);
        }
    }

    /// <summary>
    /// Main city only, inside x 1450 to 1750 and z 1425 to 2175. With isAbove, y must be over 39;
    /// otherwise y must be 39.5 to 42.5, e.g. (1700, 41, 2000) is inside.
    /// </summary>
    private bool IsInTianGong(Vector3 pos, bool isAbove=false)
    {
        if (!GlobalData.GetInstance.IsInMainCity) {
            return false;
        }

        if (Mathf.Abs(pos.x - 1600) > 150) {
            return false;
        }

        if (Mathf.Abs(pos.z - 1800) > 375) {
            return false;
        }

        if (isAbove) {
            return pos.y - 39 > 0;
        }
        else {
            return Mathf.Abs(pos.y - 41) <= 1.5f;
        }
    }

    /// <summary>
    /// Same box as IsInTianGong, but true only when y is over 42.
    /// </summary>
    private bool IsAboveTianGong(Vector3 pos)
    {
        if (!GlobalData.GetInstance.IsInMainCity) {
            return false;
        }

        if (Mathf.Abs(pos.x - 1600) > 150) {
            return false;
        }

        if (Mathf.Abs(pos.z - 1800) > 375) {
            return false;
        }

        return pos.y - 42 > 0;
    }

    /// <summary>
    /// Same box as IsInTianGong, but true only when y is below 40.
    /// </summary>
    private bool IsBenethTianGong(Vector3 pos)
    {
        if (!GlobalData.GetInstance.IsInMainCity) {
            return false;
        }

        if (Mathf.Abs(pos.x - 1600) > 150) {
            return false;
        }

        if (Mathf.Abs(pos.z - 1800) > 375) {
            return false;
        }

        return pos.y - 40 < 0;
    }

    /// <summary>
    /// Returns the teleportNpc position on map 10 nearest to target by GetRectDistance. Unresolved
    /// entries are skipped, and negativeInfinity is returned if none resolve.
    /// </summary>
    public Vector3 GetTeleportPos(Vector3 target)
    {
        float curDis = float.MaxValue;
        Vector3 res = Vector3.negativeInfinity;

        for (int i = 0; i < teleportNpc.Length; i++)
        {
            Vector3 npc_pos = Vector3.zero;
            CTableManagerSys.GetMapNpcPos(10, teleportNpc[i], 0, ref npc_pos);
            if (npc_pos.x != Vector3.negativeInfinity.x)
            {
                float dis = GetRectDistance(target, npc_pos);
                if (dis < curDis)
                {
                    res = npc_pos;
                    curDis = dis;
                }
            }
        }

        return res;
    }
}
