/*
 * Spoken tutorial for mounts: the player opens the bag, enters the usable list and uses item
 * eggId. The player then either opens HorseLayer and rides, or is found already mounted. Start
 * replaces any running guide, and one coroutine alternates PlayTts narration with per-frame
 * polling, keeping IsGuiding true only while speaking, before stopping the reminder and destroying
 * itself.
 */
using System.Collections;
using UnityEngine;

public class GuidHorse : GuidBase
{
    void Start()
    {
        RoleController.GetInstance.StopAutomove(false);
        if (GlobalBehaviour.GetInstance.guidLayer != null) { Destroy(GlobalBehaviour.GetInstance.guidLayer.gameObject); }
        StartCoroutine(GuidHorseIEnumerator());
    }

    IEnumerator GuidHorseIEnumerator()
    {
        GlobalBehaviour.GetInstance.guidLayer = this;
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("你获得一个坐骑蛋，使用后可以获得坐骑", "You get a mount egg and you get a mount when you use it."));
        yield return StartCoroutine(PlayTts("请在主菜单中按下左右方向键切到背包按钮，然后上方向键打开", "Please press the left or right arrow key in the main menu to select the bag button and press up arrow key to open."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        BagLayer layer = null;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null) break;
            yield return null;
        }

        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("请选择进入可使用道具列表", "Please select to enter the list of usable props."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null && layer.IsFocusInMenu(layer.usableMenu)) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        uint eggId = 5301;
        string name = CTableManagerSys.GetObjectBase(eggId).strName;
        yield return StartCoroutine(PlayTts("请选择" + name, "Please select " + name));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null && layer.IsFocusInMenu(layer.toolOption) && layer.curItem != null && layer.curItem.dwID == eggId) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        // Snapshot of the egg count; the loop below ends once using one lowers it, for example
        // from 1 to 0.
        uint num = GlobalData.GetInstance.GetItemNum(eggId, false);
        yield return StartCoroutine(PlayTts("请点击使用按钮", "Please click the use button."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            if (GlobalData.GetInstance.GetItemNum(eggId, false) < num) break;
            yield return null;
        }

        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("你获得了新的坐骑，现在请返回到资产中并选择点击坐骑按钮进入坐骑界面", "You've got a new mount. Now please go back to the \"Assets\" and select the mounts button to enter the mounts interface."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        // Set when the player is already riding, which skips the ride-button prompt.
        bool skip = false;
        while (true)
        {
            // A horseId from 1 to 89 counts as riding here; 0 and values of 90 or more do not.
            // This is tested before the layer, so a player who mounts without opening HorseLayer
            // still moves on.
            if (RoleController.GetInstance.horseId > 0 && RoleController.GetInstance.horseId < 90)
            {
                skip = true;
                break;
            }
            else if (GlobalBehaviour.GetInstance.GetUILayer<HorseLayer>() != null)
            {
                break;
            }
            yield return null;
        }
        // Reached with HorseLayer open but not yet riding; the guide asks for the ride button and
        // waits for the same horseId range.
        if (!skip)
        {
            GlobalBehaviour.GetInstance.IsGuiding = true;
            yield return StartCoroutine(PlayTts("请选择一个坐骑并点击骑乘按钮", "Please select a mount and click the ride button"));
            GlobalBehaviour.GetInstance.IsGuiding = false;
            while (true)
            {
                if (RoleController.GetInstance.horseId > 0 && RoleController.GetInstance.horseId < 90)
                {
                    break;
                }
                yield return null;
            }
        }
        yield return StartCoroutine(PlayTts("你骑乘上了坐骑，通常坐骑只能在陆地上骑乘，且只能在非战斗状态骑乘，在坐骑界面设置好默认坐骑后，你可以按下Z键来快速上下坐骑，坐骑功能引导结束，接下来请自行操作学习快速骑乘坐骑", "You ride on a mount. Usually the mount can only ride on land and only in non-fighting state. After setting the default mount on the mount interface, you can press the Z key to get up or down quickly. The mounts function guidance is over. Next, please learn to ride fast by yourself."));

        // Stops the repeating reminder of the last line before the object is destroyed.
        StopPlayTtsPeriod();
        GlobalBehaviour.GetInstance.guidLayer = null;
        Destroy(this.gameObject);
    }
}
