/*
 * Builds the hero selection menu for the battlefield: a status item, one item per selectable hero
 * and a confirm item. Clicking a hero only sends a selection command; the server's reply sets
 * myHero through UpdateMyHero, and confirm sends that value. All spoken text is built on focus, so
 * it always reflects the current myHero and the teammates' picks in GlobalData.userHeroList.
 */
using System.Collections.Generic;

/// <summary>
/// 落日谷（战场）选择英雄：进入战场后选择并确认自己使用的英雄，队友的选择由服务器通知
/// </summary>
public class MobaSelectHeroLayer : UIBase
{
    int myHero; // 当前选择的英雄（card_hero，0为未选择）

    public MobaSelectHeroLayer()
    {
        order = 1;
    }

    /// <summary>
    /// 英雄编号转为英雄形象（CardHero表ID）：初始英雄为(n-1)*2+1，招募的英雄(101起)不变
    /// </summary>
    public static int CardToBody(int cardHero)
    {
        if (cardHero < 100)
        {
            // Example: hero 1 maps to 1, hero 2 to 3, hero 3 to 5; 100 and above are returned
            // unchanged.
            return (cardHero - 1) * 2 + 1;
        }
        return cardHero;
    }

    /// <summary>
    /// 队伍中玩家的名字
    /// </summary>
    public static string FindTeamMemberName(int id)
    {
        if (id == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            // The local player's own name comes from RoleController, not from the team list.
            return RoleController.GetInstance.name;
        }
        GlobalData.TeamMember mem = GlobalData.GetInstance.teamMemberList.Find(x => (long)x.id == id);
        // A teammate missing from the team list is shown by id.
        return mem == null ? id.ToString() : mem.name;
    }

    /// <summary>
    /// 可选的英雄：初始英雄和已解锁的英雄
    /// </summary>
    static List<int> GetSelectableHeroes()
    {
        List<int> heroes = new List<int>();
        foreach (CardHero item in CTableManagerSys.GetInstance.GetTable<CardHero>().mItemList)
        {
            if (item.dwID < 100)
            {
                // Only odd IDs below 100 count, and they map back to hero numbers as the inverse
                // of CardToBody: 1 to 1, 3 to 2, 5 to 3; even IDs are skipped.
                if ((item.dwID & 1) == 1)
                {
                    heroes.Add((item.dwID + 1) / 2);
                }
            }
            else if (item.dwID > 100 && (GlobalData.GetInstance.mobaHeroLockInfo & (1 << (item.dwID - 101))) != 0)
            {
                heroes.Add(item.dwID);
            }
        }
        return heroes;
    }

    /// <summary>
    /// 选择了该英雄的队友
    /// </summary>
    static string GetSelectedBy(int cardHero)
    {
        // Returns null when no teammate chose the hero; several names are joined with "，".
        string names = null;
        if (GlobalData.GetInstance.userHeroList == null)
        {
            return null;
        }
        foreach (dreamland.UserHero user in GlobalData.GetInstance.userHeroList)
        {
            // The player's own entry is skipped, since their own pick is reported through myHero.
            if (user.card_hero == cardHero && user.id != GlobalData.GetInstance.RoleInfo.dwUserID)
            {
                names = names == null ? FindTeamMemberName(user.id) : names + "，" + FindTeamMemberName(user.id);
            }
        }
        return names;
    }

    protected override void Init()
    {
        // The first item has no text of its own; focusing it speaks the current choice.
        CreateMenu(null, null).onfocus = () =>
        {
            if (myHero == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("请选择英雄", "Please select a hero");
            }
            else
            {
                // myHero is a hero number, so it goes through CardToBody before the table lookup.
                string name = CTableManagerSys.GetCardHero(CardToBody(myHero)).strName;
                GlobalBehaviour.GetInstance.PlayTts("当前选择" + name, "Selected " + name);
            }
        };
        foreach (int cardHero in GetSelectableHeroes())
        {
            int hero = cardHero;
            string name = CTableManagerSys.GetCardHero(CardToBody(hero)).strName;
            Menu menu = CreateMenu(null, null);
            menu.onfocus = () =>
            {
                string cn = name, en = name;
                if (hero == myHero)
                {
                    cn += "，已选择";
                    en += ", selected";
                }
                string selectedBy = GetSelectedBy(hero);
                if (selectedBy != null)
                {
                    cn += "，" + selectedBy + "已选择";
                    en += ", selected by " + selectedBy;
                }
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            menu.onclick = () =>
            {
                // The selection is only sent; myHero stays unchanged until the server calls
                // UpdateMyHero.
                NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd
                {
                    type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_mobaSelectHero,
                    dwTili = (uint)hero
                });
            };
        }
        CreateMenu("确认选择", "Confirm the selection").onclick = () =>
        {
            // Confirm is refused while no hero has been set by the server.
            if (myHero == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("请先选择英雄", "Please select a hero first");
                return;
            }
            NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd
            {
                type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_mobaConfirmHero,
                dwTili = (uint)myHero
            });
        };
        FocusCurMenu();
    }

    /// <summary>
    /// 服务器通知自己当前选择的英雄
    /// </summary>
    public void UpdateMyHero(int cardHero)
    {
        // The menu is not rebuilt here; the focus handlers read the new value the next time they
        // run.
        myHero = cardHero;
    }
}
