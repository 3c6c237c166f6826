/*
 * Shows one of two gang screens, chosen by mPanType. One is a browsable, page-loaded list of gangs
 * with a join-all action. The other is a form to create a gang for a fixed 888 XianShi. In list
 * mode, clicking the list item first builds entries from GlobalData.mUnionList and requests a page
 * from the server if none exist. Focusing the last entry requests the next page, and
 * UpdateUnionList rebuilds the entries from the cached list. In create mode, SendFoundCommand runs
 * a series of checks before sending the create command.
 */
using System.Collections.Generic;

public class UnionListLayer : UIBase
{
    /// <summary>
    /// Zero selects the list screen and any other value the create screen; SetType must be called
    /// before Init for the choice to apply.
    /// </summary>
    private byte mPanType;
    private UIBase.Menu unionList;
    private UIBase.MenuInputField nameInput;
    private UIBase.Menu applyAllUnion;
    /// <summary>
    /// Page size for list requests, also used to derive the next page number from the current entry
    /// count.
    /// </summary>
    const uint REQ_LIST_NUM = 20;
    protected override void Init()
    {
        if (mPanType == 0)
        {
            unionList = CreateMenu("帮派列表", "All Gangs");
            unionList.menuList = new List<Menu>();
            unionList.onclick = OnGangListClick;
            applyAllUnion = CreateMenu("一键申请", "Send an application to all the gangs");
            applyAllUnion.onclick = delegate
            {
                // Passes 0 for the join-all request, whereas single entries pass their own union
                // ID.
                GlobalData.GetInstance.SendUnionJoinApply(0);
            };
        }
        else
        {
            // The 888 cost shown here must match the balance check in SendFoundCommand.
            string content = "创建帮派需要消耗" + 888u + "仙石，您确定创建吗？";
            string contentEn = "Create a gang will cost you " + 888u + " XianShi. Are you sure to found it?";
            CreateMenu(content, contentEn);
            nameInput = CreateMenuInputField("帮派名称", "Gang Name", null, 21, UnityEngine.UI.InputField.ContentType.Standard, "");
            CreateMenu("确定创建", "Create gang").onclick = SendFoundCommand;
        }
        FocusCurMenu();
    }

    private void OnGangListClick()
    {
        // With an empty list, tries the cached data first and asks the server only if that is
        // empty too.
        if (unionList.menuList.Count == 0)
        {
            UpdateUnionList();
            if (unionList.menuList.Count == 0)
            {
                SendUnionListCommand();
            }
        }
        else
        {
            UIBase.Menu listMenu = unionList.menuList[unionList.curIndex];
            JumpMenu(listMenu);
        }
    }

    public void UpdateUnionList()
    {
		// Captured before DelAllMenu clears the entries, since afterwards Count is always 0.
		bool isInit = (unionList.menuList.Count == 0);
        DelAllMenu(unionList);
        List<UnionClientCmd.stUnionInfoApply> list = GlobalData.GetInstance.mUnionList;
        for (int i = 0; i < list.Count; i++)
        {
            UnionClientCmd.stUnionInfoApply info = list[i];
            UIBase.Menu listMenu = CreateMenu(null, null, unionList);
            listMenu.onfocus = () =>
            {
                string content = string.Format("{0}，{1}级，{2}帮主{3}，人数{4}，人数上限{5}，帮派宣言{6}",
                                                info.unionName, info.level, info.applied == 1 ? "已申请，" : "未申请，", info.masterName, info.memberNum, info.dwMaxMember, info.dwNote);
                string contentEn = string.Format("Gang's name is {0}, Gang's Level is {1}, {2} The master is {3}, member count is {4},  max member count is {5},Gang declaration is {6}",
                    info.unionName, info.level, info.applied == 1 ? "applied," : "not applied,", info.masterName, info.memberNum, info.dwMaxMember, info.dwNote);
                GlobalBehaviour.GetInstance.PlayTts(content, contentEn);
                // Focusing the last entry, unless it is also the first, requests the next page, so
                // the list loads further as the user scrolls.
                if (unionList.curIndex != 0 && unionList.curIndex == unionList.menuList.Count - 1)
                {
                    SendUnionListCommand();
                }
            };
            listMenu.onclick = () => { GlobalData.GetInstance.SendUnionJoinApply(info.dwUnionID); };
        }
		// Moves focus into the rebuilt list on the first fill or when the user was already inside
		// it, so a refresh does not pull focus from elsewhere.
		if (isInit || IsFocusInMenu(unionList)) {
			if (unionList.menuList.Count > 0) {
				JumpMenu(unionList.menuList[unionList.curIndex]);
			}
		}

    }

    private void SendUnionListCommand()
    {
        // Integer division: 20 entries give page 1, so page 2 is requested; 45 entries give 2, so
        // page 3 is requested.
        uint curPage = (uint)(unionList.menuList.Count / REQ_LIST_NUM);
        var cmd = new UnionClientCmd.stReqUnionInfoListClientCmd();
        cmd.dwPage = curPage + 1;
        cmd.dwPageSize = REQ_LIST_NUM;
        NetClient.ClientSendCommand(cmd);
    }
    private void SendFoundCommand()
    {
        // Each guard returns early without sending, in this order: SetCancelSafe, cross-server,
        // balance, empty name, then name length.
        if (GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        if (GlobalData.GetInstance.IsCrossServer(true))
        {
            return;
        }
        if (GlobalData.GetInstance.XianShi < 888u)
        {
            UIBase.CreateMakeSure("仙石不足，是否前往充值", "Your XianShi is not enough，do you want to buy some", () =>
            {
                GlobalBehaviour.GetInstance.LoadUI<RechargeLayer>();
            });
            return;
        }
        if (string.IsNullOrEmpty(nameInput.text))
        {
            GlobalBehaviour.GetInstance.PlayTts("帮派名称不能为空", "Gang name is Empty");
            return;
        }
        // The limit is 21 UTF-8 bytes, not characters: seven three-byte Chinese characters pass
        // and eight are rejected.
        if (System.Text.Encoding.UTF8.GetBytes(nameInput.text).Length > 21)
        {
            GlobalBehaviour.GetInstance.PlayTts("帮派名称过长", "The Gang name is too long");
            return;
        }
        var cmd = new UnionClientCmd.stCreateUnionClientCmd();
        cmd.UnionName = nameInput.text;
        cmd.picID = 0;
        NetClient.ClientSendCommand(cmd);
        // Announces only that the request was sent; no result is awaited here.
        GlobalBehaviour.GetInstance.PlayTts("创建请求已发送", "The creation request has been sent ");
    }

    public void SetType(byte type)
    {
        mPanType = type;
    }
}
