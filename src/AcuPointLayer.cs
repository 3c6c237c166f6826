/*
 * Builds a spoken acupoint panel. It has a header item that reads the GenGu value under the name
 * of table object 681, then one item per acupoint, a share item and an acquisition hint. Each
 * acupoint's focus text is built when the item gains focus, from GlobalData.acuPoints and the role
 * level, so it follows level changes without a rebuild. Clicking an acupoint opens a confirmation
 * that shows the cost. Confirming sends a level-up command if enough of item 681 is owned.
 * Acupoint 4 cannot be clicked up; its text explains that it grows with the others.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 穴位面板
/// </summary>
public class AcuPointLayer : UIBase
{
    /// <summary>
    /// Holds one acupoint's display name, the attribute it raises and its gain per level. The
    /// language is picked once in the constructor from UseEnglish. Instances are rebuilt on every
    /// Init.
    /// </summary>
    class AcuBase
    {
        public string name;
        public string ret;
        /// <summary>
        /// Gain per level. The focus text multiplies it by the current level, so eff 6 at level 10
        /// is read as "add 60".
        /// </summary>
        public byte eff;
        public AcuBase(string cn, string en, string ret1, string ret2, byte val)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
            {
                name = en;
                ret = ret2;
            }
            else
            {
                name = cn;
                ret = ret1;
            }
            eff = val;
        }
    }

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Xuewei");
        base.Init();

        // Keys 0 to 4 also index GlobalData.acuPoints and are sent to the server as the acupoint
        // id in reqLevelUp.
        Dictionary<byte, AcuBase> dicAcuBase = new Dictionary<byte, AcuBase>();
        dicAcuBase.Add(0, new AcuBase("膻中穴", "Shanzhong point", "生命", "HP", 108));
        dicAcuBase.Add(1, new AcuBase("肩井穴", "Jianjing point", "攻击", "Attack", 6));
        dicAcuBase.Add(2, new AcuBase("天枢穴", "Tianshu point", "物防", "Physical defence", 3));
        dicAcuBase.Add(3, new AcuBase("曲骨穴", "Qugu point", "法防", "Magical defence", 3));
        dicAcuBase.Add(4, new AcuBase("百汇穴", "Baihui point", "气魄", "Boldness", 20));

        // The name is read once here, and the header text uses it when the header gains focus.
        var itemName = CTableManagerSys.GetObjectBase(681).strName;
        Menu menu = CreateMenu(null, null);
        menu.onfocus = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0} : {1}", itemName, GlobalData.GetInstance.GenGu));
        };

        foreach (KeyValuePair<byte, AcuBase> kvp in dicAcuBase)
        {
            var acu = kvp.Value;
            Menu tmenu = CreateMenu(null, null);
            // The level is read inside the handler rather than when the menu is built, so a level
            // raised by the server is spoken correctly on the next focus. Each loop pass captures
            // its own kvp and acu.
            tmenu.onfocus = delegate
            {
                var lv = GlobalData.GetInstance.acuPoints[kvp.Key];
                string str = null;
                if(GlobalBehaviour.GetInstance.UseEnglish)
                {
                    str = string.Format("{0}, level{1}, add {2} {3},", acu.name, lv, acu.eff * lv, acu.ret);
                }
                else {
                    str = string.Format("{0}，等级{1}，当前等级增加{2}点{3}，", acu.name, lv, acu.eff * lv, acu.ret);
                }
                // For acupoints 0 to 3: level 150 or higher gets the top-level text. Otherwise a
                // level that has reached the role level gets the cannot-upgrade text, using the
                // same test that makes reqLevelUp return. Any other level gets the upgrade prompt.
                if (kvp.Key != 4)
                {
                    if (lv >= 150)
                        str += CUtility.TopLevelStr();
                    else
                    {
                        if(lv >= RoleController.GetInstance.level)
                        {
                            str += CUtility.UnGradeStr();
                        }
                        else
                        {
                            str += CUtility.UpGradeStr();
                        }
                    }
                }
                else
                {
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        str += "Every 5 levels of each other acupoints are increased, this acupoint will automatically increase by 1 level";
                    }
                    else
                    {
                        str += "其他所有穴位每提升5级，该穴位自动提升一级";
                    }
                }
                GlobalBehaviour.GetInstance.PlayTts(str);
            };
            tmenu.onclick = delegate
            {
                // Acupoint 4 is never sent for upgrade; only its focus text applies.
                if (kvp.Key == 4)
                    return;
                reqLevelUp(kvp.Key, acu);
            };
        }

        string tstr = "分享穴位";
        CreateMenu(tstr, "Share Acupoint").onclick = delegate ()
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Acupoint]" : "[穴位]", ChatClientCmd.eChatLinkType.ACUPOINT);
        };
        CreateMenu("根骨获取途径：鬼境冰潭、仙石商店、灵石商店", "The ways to acquire GenGu: Ghost Land, Diamonds shop, Ingots shop");
        FocusCurMenu();
    }

    void reqLevelUp(byte key, AcuBase acu)
    {
        // An acupoint may not exceed the role level. In that case the method returns without
        // speaking anything.
        var lv = GlobalData.GetInstance.acuPoints[key];
        if (lv >= RoleController.GetInstance.level)
            return;

        // Cost grows linearly with the current level: level 0 costs 100 and level 10 costs 10 * 50
        // + 100 = 600.
        int costNum = lv * 50 + 100;
        var itemName = CTableManagerSys.GetObjectBase(681).strName;
        // ownNum is read here, when the dialog is built, and is not read again when the player
        // confirms.
        uint ownNum = GlobalData.GetInstance.GetItemNum(681, false);
        CreateMakeSure(
            string.Format("升级{0}穴位至{1}级需要{2}{3}，你当前拥有{4}{5}，你确定继续吗", acu.name, lv + 1, costNum, itemName, ownNum, itemName),
            string.Format("Upgrade {0} acupoint to level {1} requires {2} {3},now you have {4} {5}, are you sure to continue",
                acu.name, lv + 1, costNum, itemName, ownNum, itemName),
            delegate ()
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                // With enough items, a single-entry command is sent: data is 1 and info[0] holds
                // the acupoint key. Otherwise the shortage message is spoken.
                if (costNum <= ownNum)
                {
                    ItemClientCmd.stAcuPointClientCmd cmdSend = new ItemClientCmd.stAcuPointClientCmd { data = 1 };
                    cmdSend.info[0] = key;
                    NetClient.ClientSendCommand(cmdSend);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(itemName));
                }
            });
    }
}
