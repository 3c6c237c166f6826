/*
 * A death and resurrection guide. Start reports the task with SendTaskQL state 1, stops
 * auto-movement and destroys any guide that is already running. The coroutine then waits for the
 * guidLayer slot to empty, takes it and narrates while the clinic respawn button is locked and the
 * skill respawn button is open. It polls until the role's hp is above zero, unlocks the clinic
 * button, frees the slot, reports state 2 and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuidRespawn : GuidBase
{
    // Start is called before the first frame update
    void Start()
    {
        GlobalData.GetInstance.SendTaskQL(1011, 10111, 1);
        RoleController.GetInstance.StopAutomove();
        // 已经在引导中
        if (GlobalBehaviour.GetInstance.guidLayer != null)
        {
            // Unity carries out Destroy at the end of the frame, after which the destroyed object
            // compares equal to null, so the wait loop below ends.
            Destroy(GlobalBehaviour.GetInstance.guidLayer.gameObject);
        }
        StartCoroutine(GuidRespawnIEnumerator());
    }
    IEnumerator GuidRespawnIEnumerator()
    {
        MainLayer main = GlobalBehaviour.GetInstance.GetUILayer<MainLayer>();
        // Locks the clinic respawn button so the player can only take the skill respawn the
        // narration asks for.
        main.respawnSecurity.forbidClick = true;
        main.respawnSkill.forbidClick = false;
        // Claims the shared slot only after the previous guide is gone, so two guides never hold
        // it together.
        while (GlobalBehaviour.GetInstance.guidLayer != null)
        {
            yield return null;
        }
        GlobalBehaviour.GetInstance.guidLayer = this;
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("你被强大的怪物杀死了，死亡后你可以选择回到附近医馆复活，或接受其他玩家对你使用的复活技能原地复活，在30级以后复活将会损失一定的经验和装备耐久，接受技能复活会减少一定的经验损失，现在有人对你使用了复活技能，快接受原地复活吧", "You are killed by a powerful monster. After you die, you can choose to go back to the nearby clinic to resurrect, or accept the resurrection skills used by other players to resurrect in situ. After level 30, resurrection will lose a certain amount of experience and equipment durability. Acceptance of skill resurrection will reduce a certain amount of experience loss. Now someone has used resurrection skills for you, so accept the resurrection in situ quickly."));
        yield return StartCoroutine(PlayTts("在主菜单的最左边多出了两个复活按钮，请选择点击接受原地复活按钮", "There are two more Resurrection buttons on the left side of the main menu. Please select Accept respawn by the skill at current point."));
        main.respawnSecurity.forbidClick = true;
        main.respawnSkill.forbidClick = false;
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            // The null check covers frames in which no RoleController instance is available;
            // respawn is detected only by hp rising above zero.
            if (RoleController.GetInstance != null && RoleController.GetInstance.hp > 0)
            {
                break;
            }
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        StopPlayTtsPeriod();
        GlobalBehaviour.GetInstance.PlayMsgTts("你复活了，可继续完成任务", "You are respawned, then you can continue to finish the task.");
        GlobalBehaviour.GetInstance.IsGuiding = false;
        main.respawnSecurity.forbidClick = false;
        GlobalBehaviour.GetInstance.guidLayer = null;
        // Same task ids as in Start, with state 2 reported only after the role is alive again.
        GlobalData.GetInstance.SendTaskQL(1011, 10111, 2);
        Destroy(gameObject);
    }
}
