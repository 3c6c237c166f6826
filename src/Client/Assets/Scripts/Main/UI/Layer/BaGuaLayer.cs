/*
 * Builds the eight-trigram menu screen. A top menu either starts a divination or opens the current
 * result; beneath it sit three line menus and a fusion menu, followed by eight per-trigram level
 * menus and static help, share and source entries. Handlers read shared state from GlobalData
 * (baguaxiang, bagua levels, item counts) when they fire, and send a stBaGuaUpgradeClientCmd whose
 * type selects the action: 0 to divine, 1 to flip a line, 2 to fuse. baguaxiang holds one bit per
 * line, and 255 means no result yet; getBaguaIdx and yinyang convert between that bit pattern and
 * the index into the name arrays. UpdateData moves focus according to an action type value.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaGuaLayer : UIBase
{
    /// <summary>
    /// Cap for each of the eight entries in GlobalData bagua: divination is refused once all eight
    /// reach it, and fusion once the current entry does.
    /// </summary>
    private const byte MAX_LEVEL = 60;
    /// <summary>
    /// Indexed by line number 0..2, the same number used as the bit position in baguaxiang.
    /// </summary>
    string yaoNames = "上中下";
    /// <summary>
    /// Maps a trigram index to its three-bit line pattern and is the inverse of getBaguaIdx:
    /// yinyang[0] is 2 and getBaguaIdx(2) is 0, yinyang[5] is 0 and getBaguaIdx(0) is 5.
    /// </summary>
    byte[] yinyang = new byte[]{ 2,1,4,3,5,0,6,7};

    //阴为0阳为1
    public static string baguaNames = "坎艮震巽离坤兑乾";//0 1 2 3 4 5 6 7
    /// <summary>
    /// The four name arrays share one index order, so a single idx picks a trigram's name and its
    /// direction in both languages.
    /// </summary>
    public static string[] baguaEnNames = new string[] { "Water", "Mountain", "Thunder", "Wind", "Fire", "Land", "Lake", "Sky" }; //0 1 2 3 4 5 6 7
    public static string[] directionNames = new string[] { "正北", "东北", "正东", "东南", "正南", "西南", "正西", "西北" };
    public static string[] directionEnNames = new string[] { "North", "NorthEast", "East", "SouthEast", "South", "SouthWest", "West", "NorthWest" };
    Menu bugua;

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Bagua");

        // Its first three children are the line menus, created before the fusion menu, which is
        // why menuList[0] is the first line.
        bugua = CreateMenu(null, null, null);
        bugua.onfocus = delegate ()
        {
            byte xiang = GlobalData.GetInstance.baguaxiang;
            if (xiang == 255)
                GlobalBehaviour.GetInstance.PlayTts("当前尚未卜卦，点击卜卦", "Currently no divination has been performed. Click on divination");
            else
            {
                byte idx = getBaguaIdx(xiang);
                GlobalBehaviour.GetInstance.PlayTts(string.Format("当前卦象{0}，点击查看", baguaNames[idx]), string.Format("Current divination element {0}, click to view", baguaEnNames[idx]));
            }
        };
        bugua.onclick = delegate ()
        {
            if (GlobalData.GetInstance.baguaxiang == 255)
            {
                // Set when any entry is still below MAX_LEVEL; it stays false only when all eight
                // are at the cap, and then the click stops.
                bool attainedMax = false;
                int totalLevel = 0;
                for (int i = 0; i < 8; i++)
                {
                    if (GlobalData.GetInstance.bagua[i] < MAX_LEVEL)
                    {
                        attainedMax = true;
                    }
                    totalLevel += GlobalData.GetInstance.bagua[i];
                }
                if (!attainedMax)
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前卦位等级已满，无法继续提升", "All divination elements have reached hightest level and cannot be upgraded");
                    return;
                }
                uint itemId = 0x1A30;
                var costName = CTableManagerSys.GetObjectBase(itemId).strName;
                // Price grows with the sum of all eight levels: a total of 200 gives 200 / 80 + 1
                // = 3 items, and a total of 0 costs 1.
                var costNum = totalLevel / 80 + 1;
                // Read when the menu is clicked, so the check inside the confirmation compares
                // against this count rather than re-reading it.
                var ownNum = GlobalData.GetInstance.GetItemNum(itemId);
                UIBase.CreateMakeSure(string.Format("卜卦需要{0}个{1}，你拥有{2}个，你确定要继续吗", costNum, costName, ownNum), string.Format("Divination requires {0} {1}, and you have {2}. Are you sure you want to continue", costNum, costName, ownNum), delegate ()
                {
                    // Returns without sending anything when SetCancelSafe reports true.
                    if (GlobalData.GetInstance.SetCancelSafe())
                        return;
                    if (ownNum < costNum)
                        GlobalBehaviour.GetInstance.PlayTts("需要的" + costName + "不足", "Insufficient " + costName);//物品不足
                    else
                    {
                        var cmd = new ItemClientCmd.stBaGuaUpgradeClientCmd();
                        cmd.type = 0;
                        NetClient.ClientSendCommand(cmd);
                    }
                });
            }
            else
                JumpMenu(bugua.menuList[0]);
        };

        for (byte i = 0; i < 3; i++)
        {
            // Copies the loop counter so that each delegate keeps its own line index instead of
            // sharing the loop variable.
            var idx = i;
            var yaoMenu = CreateMenu(null, null, bugua);
            yaoMenu.onfocus = delegate ()
            {
                // Bit idx of baguaxiang is this line: a set bit reads as yang and a clear bit as
                // yin.
                bool isYang = (GlobalData.GetInstance.baguaxiang & (1 << idx)) != 0;
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}爻{1}，点击逆转", yaoNames[idx], isYang ? "阳" : "阴"), string.Format("Line {0}: {1}，click to reverse", idx + 1, isYang ? "Yang" : "Yin"));
            };
            yaoMenu.onclick = delegate ()
            {
                uint itemId = 0x1A30;
                var costName = CTableManagerSys.GetObjectBase(itemId).strName;
                // Flipping a line has a fixed price of two items, independent of any level.
                var costNum = 2U;
                var ownNum = GlobalData.GetInstance.GetItemNum(itemId);
                bool isYang = (GlobalData.GetInstance.baguaxiang & (1 << idx)) != 0;
                UIBase.CreateMakeSure(string.Format("将{0}爻逆转为{1}需要{2}个{3}，你拥有{4}个，你确定要继续吗", yaoNames[idx], isYang ? "阴" : "阳", costNum, costName, ownNum), string.Format("Reversing the line {0} to {1} requires {2} {3}, and you have {4}. Are you sure you want to continue", idx + 1, isYang ? "Yin" : "Yang", costNum, costName, ownNum), delegate ()
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                        return;
                    if (ownNum < costNum)
                        GlobalBehaviour.GetInstance.PlayTts("需要的" + costName + "不足", "Insufficient " + costName);//物品不足
                    else
                    {
                        var cmd = new ItemClientCmd.stBaGuaUpgradeClientCmd();
                        cmd.type = 1;
                        // data carries the line index 0..2, matching the bit that the focus text
                        // reads.
                        cmd.data = idx;
                        NetClient.ClientSendCommand(cmd);
                    }
                });
            };
        }
        var rongMenu = CreateMenu(null, null, bugua);
        rongMenu.onfocus = delegate ()
        {
            byte idx = getBaguaIdx(GlobalData.GetInstance.baguaxiang);
            GlobalBehaviour.GetInstance.PlayTts(string.Format("当前卦象{0}，影响方位{1}，点击融合", baguaNames[idx], directionNames[idx]), string.Format("Current divination element {0}, affected direction {1}, click to upgrade", baguaEnNames[idx], directionEnNames[idx]));
        };
        rongMenu.onclick = delegate ()
        {
            byte idx = getBaguaIdx(GlobalData.GetInstance.baguaxiang);
            if (GlobalData.GetInstance.bagua[idx] >= MAX_LEVEL)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前卦位等级已满，无法继续提升", "Current divination element has reached hightest level and cannot be upgraded");
                return;
            }
            uint itemId = 0x1A30;
            var costName = CTableManagerSys.GetObjectBase(itemId).strName;
            // Price per portion rises every ten levels: level 25 gives 25 / 10 + 1 = 3 items per
            // portion.
            int costNumUnit = GlobalData.GetInstance.bagua[idx] / 10 + 1;
            var ownNum = GlobalData.GetInstance.GetItemNum(itemId);
            string[] tip = {
                string.Format("请输入要添加的{0}份数，每份{1}个，范围1到10，对应融合成功率为10%到100%，你拥有{2}个{0}", costName, costNumUnit, ownNum), "取消",
                string.Format("Please enter the number of {0} copies to be added, {1} {0} per copy, ranging from 1 to 10, corresponding to a upgrading success rate of 10% to 100%. You have {2} {0}", costName, costNumUnit, ownNum), "Cancel"
            };
            GlobalBehaviour.GetInstance.ShowInput(tip, delegate (string text)
            {
                // A failed parse leaves add at 0, so non-numeric input or input outside the byte
                // range falls into the range message below.
                byte.TryParse(text, out byte add);
                if (add < 1 || add > 10)
                    GlobalBehaviour.GetInstance.PlayTts("请输入1到10之间的数", "Please enter a number between 1 and 10");
                else
                {
                    // With level 25 and add = 4, the prompt asks for 4 * 3 = 12 items at a 40%
                    // success rate.
                    UIBase.CreateMakeSure(string.Format("添加{0}个{1}融合{2}卦，成功率{3}%，成功后{2}位等级+1，{4}方位气魄+10，你确定要继续吗", add * costNumUnit, costName, baguaNames[idx], add * 10, directionNames[idx]), string.Format("Add {0} {1} to upgrade {2} element with a success rate of {3}%. After success, the {2} element level will increase by 1, and the Boldness from {4} will increase by 10. Are you sure you want to continue", add * costNumUnit, costName, baguaEnNames[idx], add * 10, directionEnNames[idx]), delegate ()
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                            return;
                        if (ownNum < add * costNumUnit)
                            GlobalBehaviour.GetInstance.PlayTts("需要的" + costName + "不足", "Insufficient " + costName);//物品不足
                        else
                        {
                            var cmd = new ItemClientCmd.stBaGuaUpgradeClientCmd();
                            cmd.type = 2;
                            // data carries the portion count 1..10 chosen in the input box.
                            cmd.data = add;
                            NetClient.ClientSendCommand(cmd);
                        }
                    });
                }
            }, 2, string.Empty, InputField.ContentType.IntegerNumber);
        };

        for (byte i = 0; i < 8; i++)
        {
            var idx = i;
            var levelMenu = CreateMenu(null, null, null);
            levelMenu.onfocus = delegate ()
            {
                byte level = GlobalData.GetInstance.bagua[idx];
                // The bonus shown is ten per level, so level 6 reads as +60 for that direction.
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}位{1}级，{2}方位气魄+{3}，点击查看{0}卦阴阳组合", baguaNames[idx], level, directionNames[idx], level * 10), string.Format("{0} element level: {1}. Boldness from {2} + {3}. Click to view the combination of Yin and Yang of the {0} element", baguaEnNames[idx], level, directionEnNames[idx], level * 10));
            };
            levelMenu.onclick = delegate ()
            {
                // Fetches the bit pattern of trigram idx; bits 0, 1 and 2 are read as the first,
                // second and third line.
                byte yin = yinyang[idx];
                bool isYang1 = (yin & 1) != 0;
                bool isYang2 = (yin & 2) != 0;
                bool isYang3 = (yin & 4) != 0;
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}卦卦象：{1}，{2}，{3}", baguaNames[idx], isYang1 ? "阳" : "阴", isYang2 ? "阳" : "阴", isYang3 ? "阳" : "阴"), string.Format("{0} element combination: {1}, {2}, {3}", baguaEnNames[idx], isYang1 ? "Yang" : "Yin", isYang2 ? "Yang" : "Yin", isYang3 ? "Yang" : "Yin"));
            };
        }
        var infoMenu = CreateMenu("卦象说明", "Introduction to Eight Divination");
        CreateMenu("卜卦后将随机生成卦象，卦象由上中下三爻组成，每爻为阴或阳，不同的阴阳组合形成不同的卦象，点击卦位等级可查看卦位的阴阳组合", "After divination, 3 random line will be generated. Each line is Yin or Yang, and different combinations of Yin and Yang form different divination elements.", infoMenu);
        CreateMenu("生成卦象后可对每个爻逆转阴阳，以成为新的卦象", "After divination, each line can be reversed in Yin and Yang to become a new divination element.", infoMenu);
        CreateMenu("生成卦象后可选择融合卦象，融合卦象后将永久提升当前卦象对应卦位的等级", "After divination, you can choose to upgrade it, which will permanently increase the level of the corresponding divination element.", infoMenu);
        CreateMenu("不同卦位的等级影响来自不同方位的气魄加成，每级气魄+10", "The level of different divination elements will affect the bonus of Boldness from different directions, with each level of Boldness + 10.", infoMenu);
        CreateMenu("如乾位10级，那么对西北方位的玩家造成伤害或受到来自西北方位的玩家造成的伤害时，自身气魄临时增加100", "For example, at level 10 of Sky element, when dealing damage to players in the northwest direction or receiving damage from players in the northwest direction, your Boldness temporarily increases by 100.", infoMenu);

        var share = CreateMenu("分享卦象", "Share Eight Divination");
        share.onclick = delegate ()
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Eight Divination]" : "[卦象]", ChatClientCmd.eChatLinkType.GUAXIANG, 0, true);
        };

        CreateMenu("卦气获取途径：卦镜迷渊、仙石商店、灵石商店", "The ways to acquire Divinatory Gas: Divination Mirror, Diamonds shop, Ingots shop");

        FocusCurMenu();
    }

    /// <summary>
    /// Converts a three-bit line pattern 0..7 into the trigram index used by the name arrays. Any
    /// other value, including 255 for no result, returns 255.
    /// </summary>
    private byte getBaguaIdx(byte baguaxiang)
    {
        switch (baguaxiang)
        {
            case 2: return 0;
            case 1: return 1;
            case 4: return 2;
            case 3: return 3;
            case 5: return 4;
            case 0: return 5;
            case 6: return 6;
            case 7: return 7;
            default: return 255;
        }
    }

    /// <summary>
    /// Type 0 moves focus to the first line menu and type 2 back to the top menu, matching the
    /// cmd.type values sent for divination and fusion. Any other type leaves focus unchanged.
    /// </summary>
    public void UpdateData(byte type)
    {
        if (type == 0)
            JumpMenu(bugua.menuList[0], false);
        else if (type == 2)
            JumpMenu(bugua, false);
    }
}
