/*
 * Spoken tutorial for flight: after two prompts it waits until RoleController reports a horseId
 * above 100, then speaks a closing line and tears itself down like the other guides.
 */
using System.Collections;
using UnityEngine;

public class GuidFly : GuidBase
{
    void Start()
    {
        RoleController.GetInstance.StopAutomove(false);
        if (GlobalBehaviour.GetInstance.guidLayer != null) { Destroy(GlobalBehaviour.GetInstance.guidLayer.gameObject); }
        StartCoroutine(GuidFlyIEnumerator());
    }

    IEnumerator GuidFlyIEnumerator()
    {
        GlobalBehaviour.GetInstance.guidLayer = this;
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("你获得一个飞行器", "You've got an aerocraft."));
        // Started without yield, so the wait loop below begins while this line is still playing.
        StartCoroutine(PlayTts("你获得的飞行器已自动装备在身上，现在可以开始飞行了，请按下X键切换至飞行模式", "The aircraft you acquire is automatically equipped. Now you can start flying. Please press X to switch to flight mode."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            // If the role controller is gone, the guide destroys itself and exits here, leaving
            // guidLayer and IsGuiding as they were.
            if (RoleController.GetInstance == null)
            {
                Destroy(this.gameObject);
                yield break;
            }
            if (RoleController.GetInstance.horseId > 100) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        StartCoroutine(PlayTts("你进入了飞行模式，再次按下X键可取消飞行，在飞行模式下，你可以像在水中一样按下G或H键来调整高度，飞行功能引导结束，接下来请自行操作学习飞行", "You enter flight mode and press X again to cancel flight. In flight mode, you can adjust altitude by pressing G or H like in water. The flight function guidance is over. Next, please operate and learn to fly by yourself."));
        GlobalBehaviour.GetInstance.IsGuiding = false;

        StopPlayTtsPeriod();
        GlobalBehaviour.GetInstance.guidLayer = null;
        Destroy(this.gameObject);
    }
}
