/*
 * Builds a nested help menu from help table entries, starting with entry 0. Each entry's content
 * decides what clicking its menu does. A "sub:" list creates child menus for the listed entries
 * the first time it is clicked. An "http:" link opens in the browser. Any other text becomes one
 * child menu per line. Children are built lazily and reused on later clicks.
 */
using UnityEngine;
public class HelpLayer : UIBase
{
    protected override void Init()
    {
        var help = CTableManagerSys.GetHelp(0);
        PhaseHelpContent(baseMenu, help.content);
        // Triggers the root handler at once, so the top level is built and entered without a
        // click.
        baseMenu.onclick();
    }

    void PhaseHelpContent(Menu menu, string content)
    {
        if (content.StartsWith("sub:"))
        {
            menu.onclick = () =>
            {
                if (menu.IsEmpty)
                {
                    // Strips the "sub:" prefix and splits the rest on "-". For example, "sub:3-7"
                    // yields entries 3 and 7. Each id must parse as a ushort.
                    string[] cs = content.Remove(0, 4).Split('-');
                    foreach (var c in cs)
                    {
                        var helpContent = CTableManagerSys.GetHelp(ushort.Parse(c));
                        if (ShowByPlat(helpContent.plat))
                        {
                            var tempMenu = CreateMenu(helpContent.title, helpContent.title, menu);
                            PhaseHelpContent(tempMenu, helpContent.content);
                        }
                    }
                }
                JumpMenu(menu.menuList[0], true);
            };
        }
        else if (content.StartsWith("http:"))
        {
            menu.onclick = () =>
            {
                Application.OpenURL(content);
            };
        }
        else
        {
            menu.onclick = () =>
            {
                if (menu.menuList == null)
                {
                    var panels = content.Split('\n');
                    for (int k = 0; k < panels.Length; k++)
                    {
                        CreateMenu(panels[k], panels[k], menu);
                    }
                }
                JumpMenu(menu.menuList[0], true);
            };
        }
    }

    /// <summary>
    /// True when bit 0 of plat is set. For example, 3 passes and 2 is hidden.
    /// </summary>
    private bool ShowByPlat(byte plat)
    {
        return (plat & 0x01) > 0;
    }
}
