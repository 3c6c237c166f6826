/// <summary>
/// 威势：仙道、佛道、武道、神道四种威势的等级与提升，每重无视对应两个门派玩家的部分气魄
/// </summary>
public class WeiShiLayer : UIBase
{
    /// <summary>
    /// These arrays are parallel: index 0–3 also selects GlobalData weishi, itemIds and the
    /// WeiShiType mapping.
    /// </summary>
    static readonly string[] names = { "仙道威势", "佛道威势", "武道威势", "神道威势" };
    static readonly string[] enNames = { "Sendoh power", "Buddhism power", "Wu power", "God power" };
    static readonly string[] factions = { "神霄和鹤鸣", "普陀和镇魔", "偃师和血辰", "风扬和蛇蟠" };
    static readonly string[] enFactions = { "Shenxiao and Heming", "Putuo and Zhenmo", "Yanshi and Xuechen", "Fengyang and Shepan" };
    static readonly uint[] itemIds = { 7701, 7702, 7703, 7704 };    // 各威势的威势石

    public WeiShiLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        for (int i = 0; i < names.Length; i++)
        {
            // The closures need their own copy of the index. The loop variable is shared, and
            // after the loop it would be names.Length, past the end of every array.
            int idx = i;
            Menu menu = CreateMenu(null, null);
            menu.onfocus = () =>
            {
                // The level is read when the menu gains focus, so the spoken text reflects the
                // latest server value.
                byte level = GlobalData.GetInstance.weishi[idx];
                string value = RoleAttrLayer.GetWeishiValue(level);
                GlobalBehaviour.GetInstance.PlayTts($"{names[idx]}{level}重，无视{factions[idx]}门派玩家{value}%的气魄，{(level < RoleAttrLayer.MAX_WEISHI_LEVEL ? "点击提升" : "已达上限")}",
                    $"{enNames[idx]}: {level}, ignore {value}% Boldness of players from {enFactions[idx]} faction{(level < RoleAttrLayer.MAX_WEISHI_LEVEL ? ", click to upgrade" : ", the upper limit has been reached")}");
            };
            menu.onclick = () => Upgrade(idx);
        }
        FocusCurMenu();
    }

    /// <summary>
    /// Any index other than 0–2 maps to SD.
    /// </summary>
    static byte WeiShiType(int idx)
    {
        switch (idx)
        {
            case 0: return (byte)MapDataClientCmd.eWeiShiType.XD;
            case 1: return (byte)MapDataClientCmd.eWeiShiType.FD;
            case 2: return (byte)MapDataClientCmd.eWeiShiType.WD;
            default: return (byte)MapDataClientCmd.eWeiShiType.SD;
        }
    }

    /// <summary>
    /// 当前为X重，则升级到X+1重需要花费X*(15X+25)+10个威势石
    /// </summary>
    void Upgrade(int idx)
    {
        byte curLevel = GlobalData.GetInstance.weishi[idx];
        if (curLevel >= RoleAttrLayer.MAX_WEISHI_LEVEL)
        {
            return;
        }
        string value = RoleAttrLayer.GetWeishiValue((byte)(curLevel + 1));
        uint itemId = itemIds[idx];
        string costName = CTableManagerSys.GetObjectBase(itemId).strName;
        // For example, level 0 costs 0*(25)+10 = 10, and level 2 costs 2*(30+25)+10 = 120.
        int costNum = curLevel * (curLevel * 15 + 25) + 10;
        // ownNum is taken before the dialog opens, and the confirm callback compares against this
        // snapshot.
        uint ownNum = GlobalData.GetInstance.GetItemNum(itemId);
        UIBase.CreateMakeSure(
            $"{names[idx]}提升至{curLevel + 1}重需要{costNum}个{costName}，你拥有{ownNum}个，提升后无视{factions[idx]}门派玩家{value}%的气魄，你确定要继续吗",
            $"Upgrading {enNames[idx]} to {curLevel + 1} requires {costNum} {costName}, you have {ownNum}. After upgrading, you will ignore {value}% Boldness of players from {enFactions[idx]} faction. Are you sure to continue",
            () =>
            {
                // When SetCancelSafe returns true, the confirmation ends without sending anything.
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                if (ownNum < costNum)
                {
                    GlobalBehaviour.GetInstance.PlayTts($"需要的{costName}不足", $"Insufficient {costName}");
                    return;
                }
                // Only the request is sent; the level shown is not changed here, and the next
                // focus rereads GlobalData.
                NetClient.ClientSendCommand(new ItemClientCmd.stWeiShiUpgradeClientCmd { idx = WeiShiType(idx) });
            });
    }
}
