/*
 * Moves the player role, both under automatic guidance and from the keyboard. AutoMoveTask is a
 * coroutine that steers the character controller toward pathDesti while swimming or flying. It
 * first moves in a straight line, then follows waypoints built from NavMesh paths, raycast probes
 * and fixed heights around the TianGong regions. StopAutomove clears the auto-move state and stops
 * the coroutine through the autoMoveByWaterOrFly handle. RoleControl reads WASD, G, H, Q and E and
 * calls the directional helpers, which record a moveDir code. When a movement key is pressed,
 * RoleControl sets isUnautoMoving, and the coroutine checks that flag after each frame yield so it
 * can give up.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public partial class RoleController : FightRole
{
    /// <summary>
    /// Drives the role toward pathDesti in two phases. The first loop moves straight at moveSpeed
    /// and breaks out once it stalls. The second loop builds a waypoint list and follows it, and
    /// builds it again after a stall or after leaving a room. Reaching the end of the list does not
    /// end the coroutine: the outer loop plans again. The coroutine ends through the stall check
    /// once the role is within agent.stoppingDistance of the goal, on a fifth stall away from it,
    /// on a failed plan, or when manual input or a move-state change is seen.
    /// </summary>
    IEnumerator AutoMoveTask(MoveStateEnum moveType)
    {
        // lastPos and time form a stall detector: each 1.5 s window compares the current position
        // with the one saved at the start of the window.
        Vector3 lastPos = transform.position;
        float time = 1.5f;
        while (null != transform)
        {
            // Unit direction to the goal times moveSpeed times frame time, so moveSpeed is in
            // units per second. For example, a moveSpeed of 6 at 60 fps gives a step of 0.1 units
            // per frame.
            Vector3 autoMove = (pathDesti - transform.position).normalized * moveSpeed * Time.deltaTime;

            // In water the vertical part of the step is capped by up when climbing and by down
            // when sinking. For example, a step y of 0.3 with up 0.1 becomes 0.1. Because of the
            // else-if, the sinking cap is only tested when the climb was not capped.
            if (curWater != null)
            {
                if (up < autoMove.y)
                {
                    autoMove.y = up;
                }
                else if (down < -autoMove.y)
                {
                    autoMove.y = -down;
                }
            }
            // CharacterController.Move applies collisions but no gravity, which is why the
            // vertical part has to be controlled by hand here.
            cc.Move(autoMove);

            yield return null;

            // This is checked after the yield, so manual keys from RoleControl or a change of move
            // state cancel the move before another step is taken. This exit goes through
            // StopAutomove without a spoken tip.
            if (isUnautoMoving || moveState != moveType)
            {
                StopAutomove();
                yield break;
            }
            time -= Time.deltaTime;
            if (time < 0)
            {
                Vector3 curPos = transform.position;
                // The role counts as stalled when its horizontal progress over the window is below
                // moveSpeed, while an unblocked move would cover moveSpeed × 1.5. With moveSpeed
                // 4, less than 4 units out of an expected 6 counts as a stall.
                if (GetRectDistance(curPos, lastPos) < moveSpeed)
                {
                    // A swimming role whose goal lies above y = 1 asks to switch to flying before
                    // the waypoint phase starts. Both branches then fall through to that phase
                    // with moveType unchanged.
                    if (swimtype == SwimType.Swim && pathDesti.y > 1)
                    {
                        ReqChangeHorse(RoleController.MoveStateEnum.Fly, 0, 0, false, false);
                        break;
                    }

                    break;
                }
                else
                {
                    // Progress was made, so a new 1.5 s window starts from here.
                    time = 1.5f;
                    lastPos = curPos;
                }
            }
        }

        // The waypoint list is reused for each new plan. errorTimes counts stalls across all plans
        // and is never reset inside this loop.
        List<Vector3> flyPoint = new List<Vector3>();
        byte errorTimes = 0;
        while (true)
        {
            flyPoint.Clear();
            // The room flag is sampled at planning time, so the follow loop can notice when the
            // role leaves the room and build a new plan.
            bool inRoom = AudioManager.GetInstance.InRoom;

            if (moveType == MoveStateEnum.Swim)
            {
                RaycastHit hit;
                // Swim plan: finds ground with a ray cast down up to 120 units, on layer 0, from
                // raySourceUp above the role. With no ground hit, the move stops with a spoken
                // tip.
                if (!Physics.Raycast(transform.position + raySourceUp, Vector3.down, out hit, 120f, 1 << 0))
                {
                    StopAutomove(true);
                    yield break;
                }
                else
                {
                    // The NavMesh is sampled at the higher of the ground hit and the role's
                    // height. In the main city, a ground hit below 0 is lifted to 0. The sample
                    // looks within 40 units.
                    float navh = Math.Max(hit.point.y, transform.position.y);
                    if (GlobalData.GetInstance.IsInMainCity && hit.point.y < 0)
                        navh = 0;
                    NavMeshHit curNav;
                    if (!NavMesh.SamplePosition(new Vector3(hit.point.x, navh, hit.point.z), out curNav, 40, -1))
                    {
                        StopAutomove(true);
                        yield break;
                    }

                    isForceNav = true;
                    // Moves horizontally at height navh onto the sampled NavMesh point until it is
                    // within 0.1 units. This inner loop cancels only on manual input or moveState
                    // None, not on a change to another state.
                    Vector3 helpPos = new Vector3(curNav.position.x, navh, curNav.position.z);
                    while (GetRectDistance(helpPos, transform.position) > 0.1f)
                    {
                        Vector3 autoMove = (helpPos - transform.position).normalized * moveSpeed * Time.deltaTime;
                        cc.Move(autoMove);

                        yield return null;

                        if (isUnautoMoving || moveState == MoveStateEnum.None)
                        {
                            StopAutomove();
                            yield break;
                        }
                    }
                    // The result of this sample is not tested directly. Instead, a position equal
                    // to Vector3.negativeInfinity is treated as a failed sample, and the move also
                    // stops when no path under agent.areaMask joins the two points.
                    NavMeshHit nmh;
                    NavMesh.SamplePosition(pathDesti, out nmh, 40, -1);
                    NavMeshPath np = new NavMeshPath();
                    if (curNav.position.Equals(Vector3.negativeInfinity) || nmh.position.Equals(Vector3.negativeInfinity)
                        || !NavMesh.CalculatePath(curNav.position, nmh.position, agent.areaMask, np))
                    {
                        StopAutomove(true);
                        yield break;
                    }
                    Vector3[] ph = np.corners;
                    for (int i = 0; i < ph.Length; i++)
                    {
                        // A corner within 0.5 units of a NavMesh edge is pushed out along the edge
                        // normal to 0.5 units away. For example, a corner 0.2 from the edge ends
                        // up 0.5 from it. Every corner is then set to the role's current height,
                        // so the swim keeps its level.
                        if (NavMesh.FindClosestEdge(ph[i], out nmh, -1) && nmh.distance <= 0.5f)
                        {
                            ph[i] = nmh.position + nmh.normal * 0.5f;
                        }
                        ph[i].y = transform.position.y;
                        flyPoint.Add(ph[i]);
                    }
                }

            }
            else
            {
                // Flying plans start here and set isForceNav before any checks.
                isForceNav = true;
                // Inside a room the plan is a NavMesh path from the role's nearest NavMesh point
                // (within 20 units) to the goal.
                if (inRoom)
                {
                    bool find = false;
                    NavMeshHit curNav;
                    if (NavMesh.SamplePosition(transform.position, out curNav, 20, -1))
                    {
                        NavMeshPath pn = new NavMeshPath();
                        // With no direct path, clear ground is searched for 1 to 40 units out
                        // along the world axes, trying left, right, forward and back at each
                        // distance. A spot is clear when nothing on layer 0 is within 4 units
                        // above it and a 10-unit ray down from 10 above hits nothing (mask 1 is
                        // the same bit as 1 << 0). For example, a clear spot at 3 units to the
                        // left gives target = position + (-3, 0, 0).
                        if (!NavMesh.CalculatePath(curNav.position, pathDesti, agent.areaMask, pn))
                        {
                            RaycastHit hit;
                            Vector3 target = Vector3.zero;
                            Vector3 ray = Vector3.zero;
                            for (int i = 1; i <= 40; ++i)
                            {
                                ray = transform.position + Vector3.left * i;
                                if (!Physics.Raycast(ray, Vector3.up, out hit, 4, 1 << 0)
                                    && !Physics.Raycast(ray + Vector3.up * 10, Vector3.down, out hit, 10, 1))
                                {
                                    target = ray;
                                    break;
                                }
                                ray = transform.position + Vector3.right * i;
                                if (!Physics.Raycast(ray, Vector3.up, out hit, 4, 1 << 0)
                                    && !Physics.Raycast(ray + Vector3.up * 10, Vector3.down, out hit, 10, 1))
                                {
                                    target = ray;
                                    break;
                                }
                                ray = transform.position + Vector3.forward * i;
                                if (!Physics.Raycast(ray, Vector3.up, out hit, 4, 1 << 0)
                                    && !Physics.Raycast(ray + Vector3.up * 10, Vector3.down, out hit, 10, 1))
                                {
                                    target = ray;
                                    break;
                                }
                                ray = transform.position + Vector3.back * i;
                                if (!Physics.Raycast(ray, Vector3.up, out hit, 4, 1 << 0)
                                    && !Physics.Raycast(ray + Vector3.up * 10, Vector3.down, out hit, 10, 1))
                                {
                                    target = ray;
                                    break;
                                }
                            }
                            // Vector3.zero marks that no clear spot was found. Otherwise the path
                            // leads to the NavMesh point near that spot, and the goal itself is
                            // added at the end of the list later.
                            if (target != Vector3.zero)
                            {
                                Vector3 cur = curNav.position;
                                if (NavMesh.SamplePosition(target, out curNav, 20, -1))
                                {
                                    if (NavMesh.CalculatePath(cur, curNav.position, agent.areaMask, pn))
                                    {
                                        flyPoint.AddRange(pn.corners);
                                        find = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            flyPoint.AddRange(pn.corners);
                            find = true;
                        }

                    }
                    // If no path was found in the room, the move stops with a spoken tip.
                    if (!find)
                    {
                        StopAutomove(true);
                        yield break;
                    }
                }
                else
                {
                    bool find = false;
                    RaycastHit hit;
                    // Outside a room, this case applies when the role is above the goal, within 2
                    // units of it on x and z, and standing on layer-0 ground within 2 units below.
                    // In that case the role first steps off a nearby edge.
                    if (transform.position.y > pathDesti.y && Math.Abs(transform.position.x - pathDesti.x) < 2
                            && Math.Abs(transform.position.z - pathDesti.z) < 2
                            && Physics.Raycast(transform.position + raySourceUp, Vector3.down, out hit, 2, 1 << 0)
                        )
                    {

                        Vector3 target = Vector3.zero;
                        Vector3 ray = Vector3.zero;
                        // At each offset, a 3-unit ray cast down from 2 above looks for ground.
                        // The first offset with no ground becomes the target, placed half a unit
                        // further out and 1 unit up. For example, open ground at 5 units left
                        // gives position + (-5.5, 1, 0).
                        int i;for (i = 1; i <= 40; ++i)
                        {
                            ray = transform.position + Vector3.left * i;
                            if (!Physics.Raycast(ray + Vector3.up * 2, Vector3.down, out hit, 3, 1 << 0))
                            {
                                target = ray + Vector3.left * 0.5f + Vector3.up;
                                break;
                            }
                            ray = transform.position + Vector3.right * i;
                            if (!Physics.Raycast(ray + Vector3.up * 2, Vector3.down, out hit, 3, 1 << 0))
                            {
                                target = ray + Vector3.right * 0.5f + Vector3.up;
                                break;
                            }
                            ray = transform.position + Vector3.forward * i;
                            if (!Physics.Raycast(ray + Vector3.up * 2, Vector3.down, out hit, 3, 1 << 0))
                            {
                                target = ray + Vector3.forward * 0.5f + Vector3.up;
                                break;
                            }
                            ray = transform.position + Vector3.back * i;
                            if (!Physics.Raycast(ray + Vector3.up * 2, Vector3.down, out hit, 3, 1 << 0))
                            {
                                target = ray + Vector3.back * 0.5f + Vector3.up;
                                break;
                            }
                        }
                        NavMeshHit curNav;
                        // The plan is the edge point followed by a NavMesh path from near it to
                        // the goal. A failed path stops the move with a tip. If no edge point was
                        // found or the sample failed, the region rules below are used.
                        if (target != Vector3.zero && NavMesh.SamplePosition(target, out curNav, 20, -1))
                        {
                            NavMeshPath pn = new NavMeshPath();
                            if (!NavMesh.CalculatePath(curNav.position, pathDesti, agent.areaMask, pn))
                            {
                                StopAutomove(true);
                                yield break;
                            }
                            else
                            {
                                flyPoint.Add(target);
                                flyPoint.AddRange(pn.corners);
                                find = true;
                            }
                        }
                    }

                    // Region rules compare where the role is and where the goal is, using the
                    // TianGong tests. The fixed points share x 1752 and z 2075 and differ only in
                    // height, so at that column the role moves straight up or down. Levels 35, 42
                    // and 47 are the heights used for those climbs and for level flight.
                    if (!find)
                    {
                        // Starting beneath: the first waypoint rises 10 units above the role.
                        if (IsBenethTianGong(transform.position))
                        {
                            flyPoint.Add(new Vector3(transform.position.x, transform.position.y + 10, transform.position.z));
                            // To reach a goal inside, the role climbs at the column to 35 and then
                            // 42. It then follows a NavMesh path from the fixed point (1740, 40,
                            // 2075) to the goal, which is sampled within 3 units.
                            if (IsInTianGong(pathDesti))
                            {
                                flyPoint.Add(new Vector3(1752, 35, 2075));
                                flyPoint.Add(new Vector3(1752, 42, 2075));
                                NavMeshPath to = new NavMeshPath();
                                NavMeshHit nmh;
                                if (!NavMesh.SamplePosition(pathDesti, out nmh, 3, -1))
                                {
                                    StopAutomove(true);
                                    yield break;
                                }
                                if (!NavMesh.CalculatePath(new Vector3(1740, 40, 2075), nmh.position, agent.areaMask, to))
                                {
                                    StopAutomove(true);
                                    yield break;
                                }
                                flyPoint.AddRange(to.corners);
                            }
                            else if (IsAboveTianGong(pathDesti))
                            {
                                // To reach a goal above, the role climbs the column to 47 and
                                // flies level at 47 over the goal. The final descent comes from
                                // the goal being appended last.
                                flyPoint.Add(new Vector3(1752, 35, 2075));
                                flyPoint.Add(new Vector3(1752, 47, 2075));
                                flyPoint.Add(new Vector3(pathDesti.x, 47, pathDesti.z));
                            }
                            else
                            {
                                // For any other goal, the role flies to a point 10 units above the
                                // goal.
                                flyPoint.Add(new Vector3(pathDesti.x, pathDesti.y + 10, pathDesti.z));
                            }
                        }
                        else if (IsAboveTianGong(transform.position) || IsInTianGong(transform.position))
                        {
                            // From above or inside to a goal inside, a NavMesh path is used. Both
                            // failures here stop the move without a spoken tip, unlike most other
                            // branches.
                            if (IsInTianGong(pathDesti))
                            {
                                NavMeshHit nmh;
                                if (NavMesh.SamplePosition(transform.position, out nmh, 20, -1))
                                {
                                    NavMeshPath nmp = new NavMeshPath();
                                    if (!NavMesh.CalculatePath(nmh.position, pathDesti, agent.areaMask, nmp))
                                    {
                                        StopAutomove();
                                        yield break;
                                    }
                                    flyPoint.AddRange(nmp.corners);
                                }
                                else
                                {
                                    StopAutomove();
                                    yield break;
                                }
                            }
                            else if (IsAboveTianGong(pathDesti))
                            {
                                // A goal above is reached by first moving to height 47 at the
                                // current x and z, then flying level.
                                flyPoint.Add(new Vector3(transform.position.x, 47, transform.position.z));
                                flyPoint.Add(new Vector3(pathDesti.x, 47, pathDesti.z));
                            }
                            else if (IsBenethTianGong(pathDesti))
                            {
                                NavMeshHit nmh;
                                // This sample uses agent.areaMask instead of all areas. The list
                                // goes to height 47 above the sampled point first, then follows a
                                // NavMesh path from that point to the fixed point (1740, 40,
                                // 2075). After that it descends the column from 40 to 35 and flies
                                // level at 35 to above the goal.
                                if (NavMesh.SamplePosition(transform.position, out nmh, 20, agent.areaMask))
                                {
                                    flyPoint.Add(new Vector3(nmh.position.x, 47, nmh.position.z));
                                    NavMeshPath np = new NavMeshPath();
                                    if (!NavMesh.CalculatePath(nmh.position, new Vector3(1740, 40, 2075), agent.areaMask, np))
                                    {
                                        StopAutomove();
                                        yield break;
                                    }
                                    flyPoint.AddRange(np.corners);
                                }
                                else
                                {
                                    StopAutomove();
                                    yield break;
                                }

                                flyPoint.Add(new Vector3(1752, 40, 2075));
                                flyPoint.Add(new Vector3(1752, 35, 2075));
                                flyPoint.Add(new Vector3(pathDesti.x, 35, pathDesti.z));
                            }
                            else
                            {
                                // For a goal in no region, the role flies level at height 47.
                                flyPoint.Add(new Vector3(transform.position.x, 47, transform.position.z));
                                flyPoint.Add(new Vector3(pathDesti.x, 47, pathDesti.z));
                            }
                        }
                        else if (IsInTianGong(pathDesti))
                        {
                            // From outside all regions to a goal inside: up to 47, over to the
                            // column, down to 42, then a NavMesh path from (1740, 42, 2075) to the
                            // goal, which must lie within 1 unit of the NavMesh.
                            flyPoint.Add(new Vector3(transform.position.x, 47, transform.position.z));
                            flyPoint.Add(new Vector3(1752, 47, 2075));
                            flyPoint.Add(new Vector3(1752, 42, 2075));
                            NavMeshPath to = new NavMeshPath();
                            NavMeshHit nmh;
                            if (!NavMesh.SamplePosition(pathDesti, out nmh, 1, -1))
                            {
                                StopAutomove(true);
                                yield break;
                            }
                            if (!NavMesh.CalculatePath(new Vector3(1740, 42, 2075), nmh.position, agent.areaMask, to))
                            {
                                StopAutomove(true);
                                yield break;
                            }
                            flyPoint.AddRange(to.corners);
                        }
                        else if (IsAboveTianGong(pathDesti))
                        {
                            flyPoint.Add(new Vector3(transform.position.x, 47, transform.position.z));
                            flyPoint.Add(new Vector3(pathDesti.x, 47, pathDesti.z));
                        }
                        else if (IsBenethTianGong(pathDesti))
                        {
                            // A goal beneath is reached at 47, then by going down the column to 35
                            // and flying level at 35.
                            flyPoint.Add(new Vector3(transform.position.x, 47, transform.position.z));
                            flyPoint.Add(new Vector3(1752, 47, 2075));
                            flyPoint.Add(new Vector3(1752, 35, 2075));
                            flyPoint.Add(new Vector3(pathDesti.x, 35, pathDesti.z));
                        }
                        else
                        {
                            // General case: rise 10, then fly to 10 above the higher of the goal
                            // and the role. For example, with the role at y 20 and the goal at y
                            // 5, both points are at y 30, so the role flies level and then drops.
                            flyPoint.Add(new Vector3(transform.position.x, transform.position.y + 10, transform.position.z));
                            flyPoint.Add(new Vector3(pathDesti.x, Math.Max(pathDesti.y + 10, transform.position.y + 10), pathDesti.z));
                        }
                    }
                }
            }

            // The goal is always the last waypoint, so every plan ends at pathDesti. The stall
            // window is 2 s in this phase.
            flyPoint.Add(pathDesti);
            Vector3 Target = flyPoint[0];
            time = 2;
            lastPos = transform.position;
            int index = 0;

            // Each pass yields first. A waypoint within 0.5 units counts as reached, and the index
            // advances in that pass without any movement.
            while (index < flyPoint.Count)
            {
                yield return null;
                Target = flyPoint[index];
                if (Vector3.Distance(transform.position, Target) > 0.5f)
                {
                    // With auto-look on, the role turns toward the waypoint on the horizontal
                    // plane only, by at most turnSpeed degrees per second (RotateTowards takes a
                    // maximum angle).
                    if (GamePrefs.IsAutoLook.IsOn)
                    {
                        Vector3 targ = new Vector3(Target.x - transform.position.x, 0f, Target.z - transform.position.z);
                        if (targ != Vector3.zero)
                        {
                            Quaternion q = Quaternion.LookRotation(targ);
                            if (transform.rotation.eulerAngles != q.eulerAngles)
                                transform.rotation = Quaternion.RotateTowards(transform.rotation, q, turnSpeed * Time.deltaTime);
                        }
                    }
                    cc.Move((Target - transform.position).normalized * moveSpeed * Time.deltaTime);
                    // If the role leaves the room it was in when the plan was made, the loop
                    // breaks and a new plan is built with the outside rules.
                    if (inRoom && !AudioManager.GetInstance.InRoom)
                        break;
                }
                else
                {
                    ++index;
                }

                time -= Time.deltaTime;
                if (time < 0)
                {
                    // A stall near the goal (within agent.stoppingDistance) ends the coroutine
                    // without calling StopAutomove, so the auto-move fields keep their values.
                    // Stalls 1 to 4 away from the goal trigger a new plan. The fifth stall stops
                    // the move with a spoken tip.
                    if (GetRectDistance(lastPos, transform.position) < moveSpeed)
                    {
                        if (Vector3.Distance(pathDesti, transform.position) > agent.stoppingDistance)
                        {
                            if (++errorTimes <= 4)
                            {
                                break;
                            }
                            StopAutomove(true);
                            yield break;
                        }
                        else
                            yield break;
                    }
                    else
                    {
                        time = 2;
                        lastPos = transform.position;
                    }
                }

                // Manual input or a state change ends this phase directly, without StopAutomove,
                // unlike the first phase.
                if (isUnautoMoving || moveState != moveType)
                {
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Treats a destination with x equal to 0 as no destination. Because this method sets pathDesti
    /// to zero, repeated calls do nothing. With isSpeak set, it first asks to switch to flying. If
    /// that request returns true, nothing is cleared and no tip is spoken.
    /// </summary>
    public void StopAutomove(bool isSpeak = false)
    {
        if (pathDesti.x != 0)
        {
            if (isSpeak)
            {
                if (ReqChangeHorse(RoleController.MoveStateEnum.Fly, 0, 0, false, false))
                {
                    return;
                }
            }
            pathDesti = Vector3.zero;
            pathFindType = 0;
            teleAction = null;
            teleportCmd = null;

            // Stops the running coroutine through its saved handle, so the auto-move cannot
            // continue after the fields are cleared.
            if (null != autoMoveByWaterOrFly)
            {
                StopCoroutine(autoMoveByWaterOrFly);
                autoMoveByWaterOrFly = null;
            }
            if (isForceNav)
                isForceNav = false;
            // ResetPath is only called when the agent is on the NavMesh. The stopping distance is
            // then set back to 1.6 whatever it was before.
            if (agent.isOnNavMesh)
            {
                agent.ResetPath();
                agent.isStopped = true;
            }
            agent.stoppingDistance = 1.6f;
            if (isAutoMoving)
                isAutoMoving = false;
            if (AgentEnable)
            {
                AgentEnable = false;
            }
            if (isSpeak)
            {
                // The failure tip is spoken when there is no hang-up task, or when at least 5 s
                // have passed since the last tip.
                if (hangUpTask == null || Time.time - unNavableTipsTime > 5)
                {
                    unNavableTipsTime = Time.time;
                    GlobalBehaviour.GetInstance.PlayTts("此处无法自动导航至目标位置，请手动移动或在其它位置再尝试导航", "You can't navigate to the target automatically here. Please move manually or try again at other locations.", null);
                }
            }
        }
    }

    /// <summary>
    /// Direction code written by the move helpers: 0 forward, 1 right-forward, 2 right, 3
    /// right-back, 4 back, 5 left-back, 6 left, 7 left-forward. The codes go clockwise in 45°
    /// steps.
    /// </summary>
    internal byte moveDir
    {
        get
        {
            return _moveDir;
        }
        set
        {
            _moveDir = value;
        }
    }
    /// <summary>
    /// A buff that blocks movement shows a tip and nothing moves. On the ground (moveState None),
    /// SimpleMove takes a speed per second and adds gravity. In other states, Move takes a
    /// per-frame offset, so deltaTime is applied by hand. Each move records its direction and ends
    /// any hang-up.
    /// </summary>
    void MoveForward(bool isKeyBoard = false)
    {
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove(transform.forward * moveSpeed);
        }
        else
        {
            cc.Move(transform.forward * moveSpeed * Time.deltaTime);
        }

        moveDir = 0;
        StopHangUp(true);
    }

    /// <summary>
    /// Same pattern as MoveForward, along the negative forward axis, with code 4.
    /// </summary>
    void MoveBack(bool isKeyBoard = false)
    {
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove(-transform.forward * moveSpeed);
        }
        else
        {
            cc.Move(-transform.forward * moveSpeed * Time.deltaTime);
        }

        moveDir = 4;
        StopHangUp(true);
    }

    /// <summary>
    /// While ice-skating this returns before the buff check, so no tip is shown. MoveLeft does the
    /// same.
    /// </summary>
    void MoveRight(bool isKeyBoard = false)
    {
        if (IceSkating.Skating)
        {
            return;
        }

        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove(transform.right * moveSpeed);
        }
        else
        {
            cc.Move(transform.right * moveSpeed * Time.deltaTime);
        }

        moveDir = 2;
        StopHangUp(true);
    }

    void MoveLeft(bool isKeyBoard = false)
    {
        if (IceSkating.Skating)
        {
            return;
        }
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove(-transform.right * moveSpeed);
        }
        else
        {
            cc.Move(-transform.right * moveSpeed * Time.deltaTime);
        }

        moveDir = 6;
        StopHangUp(true);
    }
    /// <summary>
    /// The diagonal sum is normalized so diagonal speed matches straight speed: forward plus right
    /// has length √2 ≈ 1.414 before normalizing. The diagonals have no skating check, but
    /// RoleControl sends W and S to IceSkating while skating.
    /// </summary>
    void MoveRightForward()
    {
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove((transform.forward + transform.right).normalized * moveSpeed);
        }
        else
        {
            cc.Move((transform.forward + transform.right).normalized * moveSpeed * Time.deltaTime);
        }
        moveDir = 1;
        StopHangUp(true);
    }

    void MoveLeftForward()
    {
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove((transform.forward - transform.right).normalized * moveSpeed);
        }
        else
        {
            cc.Move((transform.forward - transform.right).normalized * moveSpeed * Time.deltaTime);
        }
        moveDir = 7;
        StopHangUp(true);
    }

    void MoveRightBack()
    {
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove((-transform.forward + transform.right).normalized * moveSpeed);
        }
        else
        {
            cc.Move((-transform.forward + transform.right).normalized * moveSpeed * Time.deltaTime);
        }
        moveDir = 3;
        StopHangUp(true);
    }

    void MoveLeftBack()
    {
        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }
        if (moveState == MoveStateEnum.None)
        {
            cc.SimpleMove((-transform.forward - transform.right).normalized * moveSpeed);
        }
        else
        {
            cc.Move((-transform.forward - transform.right).normalized * moveSpeed * Time.deltaTime);
        }
        moveDir = 5;
        StopHangUp(true);
    }

    /// <summary>
    /// vMove is set before any check. The spoken cue plays only for non-keyboard calls and only
    /// when flyMove changes, so holding the control speaks once. There is no rise on the ground, or
    /// when swimming with up below 0.5. Otherwise the role rises 3 units per second.
    /// </summary>
    void MoveUp(bool isKeyboard = false)
    {
        vMove = 1;

        if (!isKeyboard)
        {
            if (flyMove != 1)
            {
                GlobalBehaviour.GetInstance.PlayTts("上", "Move Up");
                flyMove = 1;
            }
        }

        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }

        if (moveState == MoveStateEnum.None
            || (swimType == SwimType.Swim && up < 0.5f))
        {
            return;
        }


        cc.Move(Vector3.up * Time.deltaTime * 3);
        StopHangUp(true);
    }
    /// <summary>
    /// Mirrors MoveUp with vMove 2 and flyMove 2, but has no limit for swimming.
    /// </summary>
    void MoveDown(bool isKeyBoard = false)
    {
        vMove = 2;

        if (!isKeyBoard)
        {
            if (flyMove != 2)
            {
                GlobalBehaviour.GetInstance.PlayTts("下", "Move Down");
                flyMove = 2;
            }
        }

        if (!moveEnableFromBuff)
        {
            TipMoveForBid(true);
            return;
        }

        if (moveState == MoveStateEnum.None)
            return;
        cc.Move(Vector3.down * Time.deltaTime * 3);
        StopHangUp(true);
    }

    /// <summary>
    /// Returns at once while the inputInstance GameObject is active in the hierarchy, so typing
    /// there does not move the role.
    /// </summary>
    void RoleControl()
    {
        if (GlobalBehaviour.GetInstance.inputInstance.gameObject.activeInHierarchy) return;

        // Movement keys are ignored while Ctrl or Alt is held and for 0.3 s after release, so
        // shortcut combinations don't move the role. For example, after Alt is released at t =
        // 10.0, W at 10.2 is ignored and W at 10.35 is accepted.
        bool ctrlAlt = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        if (ctrlAlt)
        {
            lastCtrlAltTime = Time.time;
        }
        if (!ctrlAlt && (Time.time - lastCtrlAltTime) > 0.3f
            && (KeyInput.GetKey(KeyCode.W) || KeyInput.GetKey(KeyCode.A) || KeyInput.GetKey(KeyCode.S)
      || KeyInput.GetKey(KeyCode.D) || KeyInput.GetKey(KeyCode.G) || KeyInput.GetKey(KeyCode.H)))
        {
            // Manual control starts here unless it is already on, or the player is in MOBA with G
            // or H held. isFirstHandMove is therefore true only on the first frame of manual
            // movement. Setting isUnautoMoving is what makes the coroutine stop. StopAutomove is
            // called without a spoken tip.
            if (!isUnautoMoving && !(GlobalData.GetInstance.IsInMoba()
                && (KeyInput.GetKey(KeyCode.G) || KeyInput.GetKey(KeyCode.H))))
            {
                isFirstHandMove = true;
                moveCallBack = null;

                isUnautoMoving = true;

                StopAutomove();
                StopHangUp(true);

                if (null != autoUseSkillTask)
                {
                    StopCoroutine(autoUseSkillTask);
                    autoUseSkillTask = null;
                }
            }
            else
            {
                isFirstHandMove = false;
            }
            // W takes priority over S, and A over D. Pressing A or D together with W or S gives a
            // diagonal. While skating, W and S go to IceSkating instead.
            if (KeyInput.GetKey(KeyCode.W))
            {
                if (IceSkating.Skating)
                {
                    IceSkating.GetInstance.MoveForward();
                }
                else
                {
                    if (KeyInput.GetKey(KeyCode.A))
                    {
                        MoveLeftForward();
                    }
                    else
                    {
                        if (KeyInput.GetKey(KeyCode.D))
                        {
                            MoveRightForward();
                        }
                        else
                        {
                            MoveForward(true);
                        }
                    }
                }
            }
            else
            {
                if (KeyInput.GetKey(KeyCode.S))
                {
                    if (IceSkating.Skating)
                    {
                        IceSkating.GetInstance.MoveBack(-5f);
                    }
                    else
                    {
                        if (KeyInput.GetKey(KeyCode.A))
                        {
                            MoveLeftBack();
                        }
                        else
                        {
                            if (KeyInput.GetKey(KeyCode.D))
                            {
                                MoveRightBack();
                            }
                            else
                            {
                                MoveBack(true);
                            }
                        }
                    }
                }
                else
                {
                    if (KeyInput.GetKey(KeyCode.A))
                    {
                        MoveLeft(true);
                    }
                    else
                    {
                        if (KeyInput.GetKey(KeyCode.D))
                        {
                            MoveRight(true);
                        }
                        else
                        {
                            // This is reached only with G or H held, since one of the six keys is
                            // required above. In flight isUnautoMoving therefore keeps its value;
                            // on the ground it is cleared, because vertical moves do nothing
                            // there.
                            if (moveState != MoveStateEnum.None)
                            {
                                if (!KeyInput.GetKey(KeyCode.H) && !KeyInput.GetKey(KeyCode.G))
                                    isUnautoMoving = false;
                            }
                            else
                                isUnautoMoving = false;
                        }
                    }
                }
            }

            // H takes priority over G, and both are skipped in MOBA. A vertical move can be
            // combined with a horizontal one in the same call.
            if (KeyInput.GetKey(KeyCode.H))
            {
                if (!GlobalData.GetInstance.IsInMoba())
                    MoveUp(true);
            }
            else
            {
                if (KeyInput.GetKey(KeyCode.G))
                {
                    if (!GlobalData.GetInstance.IsInMoba())
                        MoveDown(true);
                }
            }
        }
        else
        {
            if (isUnautoMoving)
            {
                // When manual control ends, the flag is cleared. flyMove is reset so the next up
                // or down cue is spoken again. The position is read out if that option is on.
                isUnautoMoving = false;
                flyMove = 0;

                if (GamePrefs.IsAutoSpeakPos.IsOn)
                {
                    SpeakPosition(false);
                }
            }
        }

        // Turns happen only on key-down, and are skipped while Alt is held (Ctrl does not block
        // them). Q takes priority over E.
        if (!Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.RightAlt))
        {
            if (KeyInput.GetKeyDown(KeyCode.Q))
            {
                TurnLeft();
            }
            else
            {
                if (KeyInput.GetKeyDown(KeyCode.E))
                {
                    TurnRight();
                }
            }
        }
    }

}
