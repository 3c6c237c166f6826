/*
 * Keeps the role's water state in step with its depth on each physics step, and moves a selection
 * cursor through the visible targets. FixedUpdate measures the ground below and the water surface
 * above, switches between land and swim by sending a horse change command, and picks shallow, swim
 * or dive. The four navigation methods treat the monster, enemy player and pet, NPC, and player
 * and pet lists as one sequence in that order, using a 1-based index passed by reference. Each
 * method moves or clamps that index and stores the chosen entity in the matching cur field. It
 * sets curListType[1] to that list's code from 1 to 4 and calls SpeakInfo with the position inside
 * that list. An edge sound plays when no target is visible or the cursor reaches an end.
 */
using UnityEngine;

public partial class RoleController : FightRole
{
    /// <summary>
    /// Does nothing while curWater is null; down and up are fields recomputed on every step, and
    /// their sum is the water depth at the role's spot.
    /// </summary>
    private void FixedUpdate()
    {
        
        if (curWater != null)
        {
            // This default is kept when the ray hits nothing, so the water counts as deep unless
            // the role is far above the surface.
            down = 60;
            RaycastHit wallHit;
            // Casts 60 units down from the raised origin against layer mask 1, which matches only
            // layer 0; the hit distance is measured from that raised origin.
            if (Physics.Raycast(this.transform.position + raySourceUp, Vector3.down, out wallHit, 60, 1))
            {
                down = wallHit.distance;
            }
            // Takes half of the water object's local y scale above its position as the surface;
            // e.g. water at y 10 with scale y 3 has its top at 11.5, so a role at y 11 gets up
            // 0.5.
            up = curWater.transform.position.y + curWater.transform.localScale.y * 0.5f - this.transform.position.y;
            // Example: up 0.5 with ground 0.3 below sums to 0.8, which is under 1, so the water is
            // shallow.
            if (up + down < 1f)
            {
                // Leaving swim is skipped while a teleport is pending; the command restores the
                // mount stored on entry, or the default horse when none was stored.
                if (moveState == RoleController.MoveStateEnum.Swim && teleportCmd == null)
                {
                    PetClientCmd.stHorseChangeClientCmd cmd = new PetClientCmd.stHorseChangeClientCmd();
                    cmd.areaType = 0;
                    cmd.user = GlobalData.GetInstance.RoleInfo.dwUserTempID;
                    cmd.horseID = (ushort)(horseIdBeforeInWater > 0 ? horseIdBeforeInWater : GlobalData.GetInstance.DefaultHorseId);
                    NetClient.ClientSendCommand(cmd, false);
                    MoveState = RoleController.MoveStateEnum.Land;
                }
                // Set on every step while the sum stays under 1, whether or not the move state
                // changed.
                swimType = SwimType.Shallow;
            }
            else
            {
                // Runs once per entry, because MoveState becomes Swim right after, so the command
                // is not resent each step.
                if (moveState != RoleController.MoveStateEnum.Swim)
                {
                    // Only mount ids under 90 are remembered, so 90 or above never replaces the id
                    // restored on leaving.
                    if (horseId < 90)
                    {
                        horseIdBeforeInWater = horseId;
                    }
                    PetClientCmd.stHorseChangeClientCmd cmd = new PetClientCmd.stHorseChangeClientCmd();
                    // Area type 2 is sent without a horse id, unlike the leaving command.
                    cmd.areaType = 2;
                    cmd.user = GlobalData.GetInstance.RoleInfo.dwUserTempID;
                    NetClient.ClientSendCommand(cmd, false);
                    MoveState = RoleController.MoveStateEnum.Swim;
                }
                // Less than 1 unit of water above means swimming at the surface, otherwise diving;
                // e.g. up 0.4 gives Swim, up 2 gives Dive.
                if (up < 1f)
                {
                    if (swimtype != SwimType.Swim)
                    {
                        swimType = SwimType.Swim;
                    }
                }
                else
                {
                    if (swimtype != SwimType.Dive)
                    {
                        swimType = SwimType.Dive;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Jumps to the very first visible target: the first monster, else enemy, else NPC, else
    /// player, and sets index to 1; an index outside 0 to the total only plays the edge sound and
    /// keeps the selection.
    /// </summary>
    private void LeftMostIndex(ref int index)
    {
        // Length of the combined sequence; every navigation method sums the same four lists in the
        // same order, and the index ranges come from these counts.
        int i0 = NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count + NpcController.showNpcList.Count + PlayerController.showPlayerAndPetList.Count;
        if (i0 == 0)
        {
            //没有显示的怪物、敌人角色、npc和玩家角色
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        if (index <= i0 && index >= 0)
        {
            //搜索对象已在列表中
            if (NpcController.showMonsterList.Count > 0)
            {
                curListLargeType = 1;
                curListType[1] = 1;
                curMonster = NpcController.showMonsterList[0];
                NpcController.showMonsterList[0].SpeakInfo(0);
            }
            else if (PlayerController.enemyPlayerAndPetList.Count > 0)
            {
                curListLargeType = 1;
                curListType[1] = 2;
                curEnemyPlayer = PlayerController.enemyPlayerAndPetList[0];
                PlayerController.enemyPlayerAndPetList[0].SpeakInfo(0, true);
            }
            else if (NpcController.showNpcList.Count > 0)
            {
                curListLargeType = 1;
                curListType[1] = 3;
                curNpc = NpcController.showNpcList[0];
                curNpcId = curNpc.id;
                NpcController.showNpcList[0].SpeakInfo(0);
            }
            else
            {
                // Reached only when the other three lists are empty, so the player list holds all
                // i0 entries here.
                curListLargeType = 1;
                curListType[1] = 4;
                curPlayer = PlayerController.showPlayerAndPetList[0];
                PlayerController.showPlayerAndPetList[0].SpeakInfo(0);
            }
            index = 1;
        }
        else
        {
            //不在列表中
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }
    /// <summary>
    /// Mirror of LeftMostIndex: selects the last entry of the last non-empty list, checked from
    /// players back to monsters, and sets index to the total count.
    /// </summary>
    private void RightMostIndex(ref int index)
    {
        int i0 = NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count + NpcController.showNpcList.Count + PlayerController.showPlayerAndPetList.Count;
        if (i0 == 0)
        {
            //没有显示的怪物、敌人角色、npc和玩家角色
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        if (index <= i0 && index >= 0)
        {
            //搜索对象已在列表中
            if (PlayerController.showPlayerAndPetList.Count > 0)
            {
                curListLargeType = 1;
                curListType[1] = 4;
                curPlayer = PlayerController.showPlayerAndPetList[PlayerController.showPlayerAndPetList.Count - 1];
                // SpeakInfo gets the position inside the player list, not the combined index; e.g.
                // 2 players gives 1 here, while index becomes i0.
                PlayerController.showPlayerAndPetList[PlayerController.showPlayerAndPetList.Count - 1].SpeakInfo(PlayerController.showPlayerAndPetList.Count - 1);
            }
            else if (NpcController.showNpcList.Count > 0)
            {
                curListLargeType = 1;
                curListType[1] = 3;
                curNpc = NpcController.showNpcList[NpcController.showNpcList.Count - 1];
                curNpcId = curNpc.id;
                NpcController.showNpcList[NpcController.showNpcList.Count - 1].SpeakInfo(NpcController.showNpcList.Count - 1);
            }
            else if (PlayerController.enemyPlayerAndPetList.Count > 0)
            {
                curListLargeType = 1;
                curListType[1] = 2;
                curEnemyPlayer = PlayerController.enemyPlayerAndPetList[PlayerController.enemyPlayerAndPetList.Count - 1];
                PlayerController.enemyPlayerAndPetList[PlayerController.enemyPlayerAndPetList.Count - 1].SpeakInfo(PlayerController.enemyPlayerAndPetList.Count - 1, true);
            }
            else
            {
                curListLargeType = 1;
                curListType[1] = 1;
                curMonster = NpcController.showMonsterList[NpcController.showMonsterList.Count - 1];
                NpcController.showMonsterList[NpcController.showMonsterList.Count - 1].SpeakInfo(NpcController.showMonsterList.Count - 1);
            }
            index = i0;
        }
        else
        {
            //不在列表中
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }
    /// <summary>
    /// Steps the cursor one place left and selects the target whose cumulative range holds the new
    /// index.
    /// </summary>
    private void LeftCaculateIndex(ref int index)
    {
        int i0 = NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count + NpcController.showNpcList.Count + PlayerController.showPlayerAndPetList.Count;
        if (i0 > 0)
        {
            // At the first entry, or with nothing selected, the index is raised to 2 so the
            // decrement lands on 1: the first target is reselected and the edge sound marks the
            // boundary.
            if (index == 1 || index == 0)
            {
                index = 2;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
            //往左
            index--;
            // Each branch compares against the running total of the lists before it and subtracts
            // those counts; e.g. with 2 monsters, 1 enemy, 3 NPCs and 2 players (i0 8), index 5
            // drops to 4, fails 4 <= 2 and 4 <= 3, passes 4 <= 6, and selects NPC 4 - 2 - 1 = 1.
            if (index <= NpcController.showMonsterList.Count)
            {
                curListLargeType = 1;
                curListType[1] = 1;
                curMonster = NpcController.showMonsterList[index - 1];
                NpcController.showMonsterList[index - 1].SpeakInfo(index - 1);
            }
            else if (index <= NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count)
            {
                curListLargeType = 1;
                curListType[1] = 2;
                curEnemyPlayer = PlayerController.enemyPlayerAndPetList[index - NpcController.showMonsterList.Count - 1];
                PlayerController.enemyPlayerAndPetList[index - NpcController.showMonsterList.Count - 1].SpeakInfo(index - NpcController.showMonsterList.Count - 1, true);
            }
            else if (index <= NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count + NpcController.showNpcList.Count)
            {
                curListLargeType = 1;
                curListType[1] = 3;
                curNpc = NpcController.showNpcList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - 1];
                curNpcId = curNpc.id;
                NpcController.showNpcList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - 1].SpeakInfo(index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - 1);
            }
            else if (index <= i0)
            {
                curListLargeType = 1;
                curListType[1] = 4;
                curPlayer = PlayerController.showPlayerAndPetList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - NpcController.showNpcList.Count - 1];
                PlayerController.showPlayerAndPetList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - NpcController.showNpcList.Count - 1].SpeakInfo(index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - NpcController.showNpcList.Count - 1);
            }
            else
            {
                // An index still above the total after the decrement, e.g. 10 with i0 8 giving 9,
                // is only clamped to the last position; nothing is selected on this call.
                index = i0;
            }
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }
    /// <summary>
    /// Steps one place right; the branches test the old index with strict less-than and increment
    /// inside each branch, so the list position is the new index minus the preceding counts minus
    /// 1.
    /// </summary>
    private void RightCaculateIndex(ref int index)
    {
        int i0 = NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count + NpcController.showNpcList.Count + PlayerController.showPlayerAndPetList.Count;
        if (i0 > 0)
        {
            // At or past the end the index is pulled back to i0 - 1, so the increment reselects
            // the last target.
            if (index >= i0)
            {
                index = i0 - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
            // Example with 2 monsters, 1 enemy, 3 NPCs and 2 players: index 2 fails 2 < 2, passes
            // 2 < 3, becomes 3, and selects enemy 3 - 2 - 1 = 0.
            if (index < NpcController.showMonsterList.Count)
            {
                //往怪物方向搜寻
                curListLargeType = 1;
                curListType[1] = 1;
                index++;
                curMonster = NpcController.showMonsterList[index - 1];
                NpcController.showMonsterList[index - 1].SpeakInfo(index - 1);
            }
            else if (index < NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count)
            {
                curListLargeType = 1;
                curListType[1] = 2;
                index++;
                curEnemyPlayer = PlayerController.enemyPlayerAndPetList[index - NpcController.showMonsterList.Count - 1];
                PlayerController.enemyPlayerAndPetList[index - NpcController.showMonsterList.Count - 1].SpeakInfo(index - NpcController.showMonsterList.Count - 1, true);
            }
            else if (index < NpcController.showMonsterList.Count + PlayerController.enemyPlayerAndPetList.Count + NpcController.showNpcList.Count)
            {
                curListLargeType = 1;
                curListType[1] = 3;
                index++;
                curNpc = NpcController.showNpcList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - 1];
                curNpcId = curNpc.id;
                NpcController.showNpcList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - 1].SpeakInfo(index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - 1);
            }
            else if (index < i0)
            {
                curListLargeType = 1;
                curListType[1] = 4;
                index++;
                curPlayer = PlayerController.showPlayerAndPetList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - NpcController.showNpcList.Count - 1];
                PlayerController.showPlayerAndPetList[index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - NpcController.showNpcList.Count - 1].SpeakInfo(index - NpcController.showMonsterList.Count - PlayerController.enemyPlayerAndPetList.Count - NpcController.showNpcList.Count - 1);
            }
        }
        else
        {
            // Nothing is visible, so the index is left unchanged.
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }
}
