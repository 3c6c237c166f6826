/*
 * Shows a ten-slot list of souls held in a container and acts on it. Focusing a slot speaks its
 * number and the soul's name. Clicking a slot, if release was allowed when Init ran, sends a
 * command with the slot index. The soul data lives in a static field that OnMsg fills. useJuHunSuo
 * asks the server for that data when it is missing, then offers to capture a soul or to open this
 * layer.
 */
using System.Text;
using UnityEngine;

public class JuHunSuoLayer : UIBase
{
    internal static dreamland.JuHunSuoSave juHunSuoSave;
    const byte MAX_COOUNT = 10;
    /// <summary>
    /// Read only in Init when the menus are built, so CanRelease affects click handlers only if it
    /// is called before Init.
    /// </summary>
    bool canRelease = true;

    public JuHunSuoLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        base.Init();

        for (int i = 0; i < MAX_COOUNT; i++)
        {
            // Copies the loop variable so that each closure keeps its own slot index.
            int idx = i;
            var menu = CreateMenu();
            menu.onfocus = () => OnFocusSoul(idx);
            if (canRelease)
            {
                menu.onclick = () => OnClickSoul(idx);
            }
        }
    }

    public void CanRelease(bool can)
    {
        canRelease = can;
    }

    void OnClickSoul(int idx)
    {
        if (juHunSuoSave == null)
        {
            return;
        }
        var soul = FindSoul(idx);
        if (soul == null)
        {
            return;
        }
        // Sends type 87 with the slot index. It is sent only when save data exists and a soul
        // occupies that slot.
        NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd()
        {
            type = 87,
            dwTili = (uint)idx
        });
    }

    void OnFocusSoul(int idx)
    {
        if (juHunSuoSave == null)
        {
            return;
        }
        var soul = FindSoul(idx);
        int i = idx + 1;
        if (soul == null)
        {
            GlobalBehaviour.GetInstance.PlayTts(i + ",空", i + ",empty");
            return;
        }
        string name = soul.name;
        // A soul copied from an NPC is announced by that NPC's table name instead of its own name.
        if (soul.npc_id_copy_from > 0)
        {
            name = CTableManagerSys.GetNpcBase((uint)soul.npc_id_copy_from).strName;
        }
        GlobalBehaviour.GetInstance.PlayTts(i + "," + name);
    }

    static dreamland.Soul FindSoul(int idx)
    {
        if (juHunSuoSave == null)
        {
            return null;
        }
        // Finds the slot by matching pos against the index, so souls in the save may be stored in
        // any order. Returns null for an empty slot.
        foreach (var soul in juHunSuoSave.soul)
        {
            if (soul.pos == idx)
            {
                return soul;
            }
        }
        return null;
    }

    internal static void OnMsg(dreamland.JuHunSuoSave jhss)
    {
        juHunSuoSave = jhss;
        var sb = new StringBuilder();
        foreach (var soul in juHunSuoSave.soul)
        {
            sb.AppendLine(soul.pos + "=pos,level=" + soul.level + ",name=" + soul.name + ",maxhp:" + soul.max_hp);

        }
        Debug.Log(sb.ToString());
    }

    internal static void useJuHunSuo(uint idObj, ObjectBase item)
    {
        if (juHunSuoSave == null)
        {
            // Requests the save data (type 86) but does not wait for it. The selection menu opens
            // either way.
            NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd()
            {
                type = 86,
            });
        }
        var makesure = CreateMakeSelect("请选择用途", "Please select", 1, false);
        makesure.AddOption("拘魂", "Capsure soul", ()=> {
            GlobalData.SendUseCmd(GlobalData.GetInstance.RoleInfo.dwUserTempID, idObj, (ushort)item.dwID, 1);
            makesure.DestroySelf(true);
        });
        makesure.AddOption("释魂", "Release soul", () =>
        {
            GlobalBehaviour.GetInstance.LoadUI<JuHunSuoLayer>();
            makesure.DestroySelf(true);
        });
    }
}
