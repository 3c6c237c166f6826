/*
 * Walks the player through the bag as a spoken tutorial: open the bag, enter the usable list, pick
 * and use item 721, then fill quick-use slot 1. Start ends any guide already registered in
 * guidLayer and launches one coroutine. That coroutine registers this guide, then alternates
 * PlayTts narration with per-frame polling of BagLayer and GlobalData until the player has done
 * each step. IsGuiding is true while a prompt is spoken and false while the game waits for the
 * player, and the guide tears itself down at the end.
 */
using System.Collections;
using UnityEngine;

public class GuidBag : GuidBase
{
    void Start()
    {
        RoleController.GetInstance.StopAutomove(false);
        // Destroy only takes effect at the end of the frame, so the old guide can still run this
        // frame; the coroutine then overwrites guidLayer with this instance.
        if (GlobalBehaviour.GetInstance.guidLayer != null) { Destroy(GlobalBehaviour.GetInstance.guidLayer.gameObject); }
        StartCoroutine(GuidBagIEnumerator());
    }

    IEnumerator GuidBagIEnumerator()
    {
        GlobalBehaviour.GetInstance.guidLayer = this;
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("在游戏中会出现很多游戏物品，您拥有的游戏道具都将存放在背包中", "There will be many props in the game. The props you own will be stored in your bag."));
        yield return StartCoroutine(PlayTts("请在主菜单中按下左右方向键切到背包按钮，然后上方向键打开", "Please press the left or right arrow key in the main menu to select the bag button and press up arrow key to open."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        BagLayer layer = null;
        while (true)
        {
            // The layer is looked up again every frame rather than cached, so a bag that is closed
            // or reopened while waiting is handled.
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("背包道具分为装备、可使用道具、药品、材料、魂石、战灵，左右方向键可选择分类，上方向键进入对应分类的道具列表", "Props are divided into equipment, usable props, drugs, materials, soul stone and warring spirit. They can be classified by pressing left or right arrow. Press up arrow on the list of props corresponding to the classification."));
        yield return StartCoroutine(PlayTts("请选择进入可使用道具列表", "Please select to enter the list of usable props."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null && layer.IsFocusInMenu(layer.usableMenu)) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        string name = CTableManagerSys.GetObjectBase(721).strName;
        yield return StartCoroutine(PlayTts("请选择" + name, "Please select " + name));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            // curItem is null-checked before dwID is read; all three conditions must hold on the
            // same frame to move on.
            if (layer != null && layer.IsFocusInMenu(layer.toolOption) && layer.curItem != null && layer.curItem.dwID == 721) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        // The count is taken before the prompt so the loop below can see the item used: with 3 in
        // the bag, using one leaves 2, and 2 < 3 ends the wait. Because the count is a uint, a
        // starting count of 0 can never drop lower.
        uint num = GlobalData.GetInstance.GetItemNum(721, false);
        yield return StartCoroutine(PlayTts("请点击使用按钮", "Please click the use button."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            if (GlobalData.GetInstance.GetItemNum(721, false) < num) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("有些道具是需要紧急使用的，如在战斗中使用药品，你可以在快捷使用栏中设置这些需要紧急使用的道具，然后不用打开背包界面就可以通过快捷操作快速使用", "Some props need to be used urgently. For example, when using drugs in battle, you can set these props in the Quick Use Bar. Then you can use them quickly without opening the bag interface."));
        yield return StartCoroutine(PlayTts("请返回到背包界面第一层菜单，然后将焦点向右切到设置快捷使用栏后点击进入设置", "Please go back to the first menu of the bag interface, then right-move the focus to the Settings Quick Use Bar and click to set."));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (layer != null && layer.IsFocusInMenu(layer.setQuickUseMenu)) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        string name1 = CTableManagerSys.GetObjectBase(801).strName;
        yield return StartCoroutine(PlayTts("快捷使用栏共有4个，现在请点击快捷栏一并选择" + name1, "There are 4 Quick Use Bars. Now click on the quick use bar 1 and select " + name1));
        GlobalBehaviour.GetInstance.IsGuiding = false;
        while (true)
        {
            uint niurouganbingId = 0;
            // TryGetValue leaves the id at 0 when slot 1 has no entry, so the loop ends once slot
            // 1 holds any non-zero id; which item it holds is not compared with 801.
            GlobalData.GetInstance.quickUsePropDict.TryGetValue((byte)1, out niurouganbingId);
            if(niurouganbingId > 0) break;
            yield return null;
        }
        GlobalBehaviour.GetInstance.IsGuiding = true;
        yield return StartCoroutine(PlayTts("设置成功，之后你就可以不打开背包界面，直接使用快捷栏1的快捷操作来快速使用药品了，直到药品用完。在设置界面中的战斗设置菜单中，你也可以设置自动使用药品，当你的生命值低于一定百分比时会自动使用药品。背包功能引导结束，接下来请自行操作查看或使用道具", "After the setup is successful, you can quickly use the drug without opening the bag interface and using the Quick Use Bar 1 until the drug is used up. In the fight setting menu in the setting interface, you can also set up the Auto use Drug, when your HP value is less than a certain percentage,  drugs will be used automatical. The bag function guiding is over. Next, please check or use props by yourself."));
        GlobalBehaviour.GetInstance.IsGuiding = false;

        // Stops the 20-second reminder of the last prompt and sets the stop flag before the object
        // is destroyed.
        StopPlayTtsPeriod();
        GlobalBehaviour.GetInstance.guidLayer = null;
        Destroy(this.gameObject);
    }
}
