/*
 * Shows a two-button prompt answering a lover's summons: Yes sends stXianLvGoToClientCmd with op 2
 * and No sends it with op 3, and each then closes the layer; the constructor sets order to 1
 * before Init builds the menu.
 */
using UnityEngine;

public class LoverCall : UIBase
{
    public LoverCall()
    {
        order = 1;
    }
    protected override void Init()
    {
        CreateMenu("你的仙侣正在召唤你，是否前往？", "Your lover is calling you? Will you answer the call?");
        CreateMenuButton("同意", "Yes,I will", null, () =>
        {
            NetClient.ClientSendCommand(new MapDataClientCmd.stXianLvGoToClientCmd()
            {
                op = 2
            });
            DestroySelf(false);
        }
        );

        CreateMenuButton("拒绝", "No,I won't", null, () =>
        {
            NetClient.ClientSendCommand(new MapDataClientCmd.stXianLvGoToClientCmd()
            {
                op = 3
            });
            DestroySelf(false);
        }
        );

        FocusCurMenu();
    }
}
