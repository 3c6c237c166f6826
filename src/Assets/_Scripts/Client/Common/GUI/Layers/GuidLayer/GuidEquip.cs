/*
 * Spoken tutorial for equipment: the player opens the bag, enters the equipment list, selects item
 * 2901 and wears it, then opens EquipLayer and hears about durability and repair. Start removes
 * any running guide, and one coroutine registers this instance as guidLayer. The coroutine
 * alternates narration with per-frame polling, and finishes by stopping the reminder, clearing the
 * registration and destroying the object. IsGuiding is true while a prompt is spoken and false
 * while waiting for the player.
 */
using System.Collections;
using UnityEngine;

public class GuidEquip : GuidBase
{
    void Start()
    {
        RoleController.GetInstance.StopAutomove(false);
        if (GlobalBehaviour.GetInstance.guidLayer != null) { Destroy(GlobalBehaviour.GetInstance.guidLayer.gameObject); }
        StartCoroutine(GuidEquipIEnumerator());
    }

    IEnumerator GuidEquipIEnumerator()
    {
        GlobalBehaviour.GetInstance.guidLayer = this;
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("装备是游戏中提升自己实力的重要途径，穿戴装备可以增加自身战斗属性，现在我们学习如何穿戴装备", "Equipment is an important way to improve the power in the game. Wearing equipment can increase the fighting attributes. Now we learn how to wear a equipment."));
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
        yield return StartCoroutine(PlayTts("请选择进入装备列表", "Please select to enter the list of equipments."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null && layer.IsFocusInMenu(layer.equipmentMenu)) break;
            yield return null;
        }

        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("背包装备列表中的装备都是未穿戴在身上的，我们现在将装备穿戴在身上", "The equipment in the bag  is not worn on the body. We are now wearing the equipment on the body."));
        // The earlier line's reminder is stopped by this PlayTts call, so only the latest line
        // repeats.
        string name = CTableManagerSys.GetObjectBase(2901).strName;
        yield return StartCoroutine(PlayTts("请选择" + name, "Please select " + name));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null && layer.IsFocusInMenu(layer.toolOption) && layer.curItem != null && layer.curItem.dwID == 2901) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        // A bag count below this snapshot is taken as the dress step done, for example 1 before
        // and 0 after; a count of 0 here can never drop lower.
        uint num = GlobalData.GetInstance.GetItemNum(2901, false);
        yield return StartCoroutine(PlayTts("请点击穿戴按钮", "Please click the dress button."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            if (GlobalData.GetInstance.GetItemNum(2901, false) < num) break;
            yield return null;
        }

        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("现在请返回到资产中并选择点击装备按钮进入装备界面", "Now please go back to the \"Assets\" and select the equipment button to enter the equipment interface."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            // Only the presence of EquipLayer is checked, not how the player got there.
            EquipLayer eqlay = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
            if (eqlay != null) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("装备界面的装备都是已经穿戴在身上的装备，点击一项已穿戴的装备，可打开装备详情，进行脱下、强化等操作", "Equipments in equipment interface are already worn on the body equipment, click on a worn equipment, can open the details of equipment, take off, strengthen and other operations."));
        yield return StartCoroutine(PlayTts("每件装备都有一定的耐久值，当使用一段时间后，耐久值就会降低，当装备耐久值掉为0的时候，此装备的属性就会失效", "Every equipment has a certain durability value. When used for a period of time, the durability value will be reduced. When the durability value of equipment drops to zero, the attributes of the equipment will be invalid."));
        // The sound is played right before the line that describes it, with 1.5 seconds for it to
        // be heard before that line starts.
        AudioManager.GetInstance.PlayAudio("Sound/Tips/NoDurability", AudioManager.AudioType.story);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(PlayTts("如果在战斗后听到此声音，表示你有装备的耐久值已经不足20，你可以点进耐久不足的装备进行修理，或者直接在装备界面找到最后一个一键修理按钮进行快速修理", "If you hear this sound after a battle, indicating that your equipment has a durability value of less than 20, you can click on the equipment with insufficient durability for repairs, or you can find the last button in the equipment interface for quick repairs."));
        // The closing line is started without waiting, so the cleanup below runs in the same
        // frame.
        StartCoroutine(PlayTts("装备功能引导结束，接下来请自行操作穿戴其他装备", "Equipment function guidance is over, then please operate and wear other equipment by yourself."));
        StopPlayTtsPeriod();
        GlobalBehaviour.GetInstance.IsGuiding = false;
        GlobalBehaviour.GetInstance.guidLayer = null;
        Destroy(this.gameObject);
    }
}
