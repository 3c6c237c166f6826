/*
 * Lists sacred-weapon records from a save message and drives exchange and evolution through
 * confirm dialogs. InitLayer builds one menu per record: owned records only announce the owner,
 * and unowned ones compute a two-hour wait from their take-off time, attaching an exchange handler
 * only once that wait has passed. The static onClickEvolution is handed an equip layer entry and
 * offers the next quality tier. Both flows send the same MapDataClientCmd.stSetTiliDataClientCmd,
 * told apart by a type code (79 for exchange by item id, 80 for evolution by instance id). Each
 * confirm callback sends nothing when SetCancelSafe returns true.
 */
using dreamland;
using System;
using System.Text;
using UnityEngine;

public class ShengBingLayer : UIBase
{
    /// <summary>
    /// Item id of the crystal used as the cost item for both exchange and evolution prompts.
    /// </summary>
    private const uint ITEM_ID_SHENG_QI_JIE_JING = 7909u;  //圣器结晶

    public ShengBingLayer()
    {
        order = 1;
    }

    //将秒级时间戳转换为本地时间
    public static DateTime GetTime(long timeStamp)
    {
        // The epoch is first turned into local time, then the seconds are scaled to ticks
        // (10,000,000 per second) and added, e.g. 3600 gives one hour after the local epoch.
        DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 当地时区
        long lTime = timeStamp * 10000000L;
        TimeSpan toNow = new TimeSpan(lTime);
        return dt.Add(toNow);
    }

    internal void InitLayer(dreamland.ShengBingSave shengBingSave)
    {
        var stringBuilder = new StringBuilder("InitLayer");
        foreach (dreamland.ShengBing record in shengBingSave.sheng_bing)
        {
            var item_id = record.item_id;
            stringBuilder.AppendLine(item_id + "," + record.user_name + "," + record.user_id);

            ObjectBase ob = CTableManagerSys.GetObjectBase((uint)item_id);
            // The assert flags a missing table entry in development builds; the null check below
            // still skips that record otherwise.
            Debug.Assert(ob != null);
            if (null != ob)
            {
                // A positive user_id marks the weapon as held by someone; zero or less treats it
                // as available.
                if (0 < record.user_id)
                {
                    // An empty handler, so clicking an owned entry does nothing.
                    Action onclick = () => { };
                    CreateMenu(ob.strName + "," + ob.strDesc + " 属于 " + record.user_name,
                                ob.strName + "," + ob.strDesc + " belongs to " + record.user_name,
                                null, 0).onclick = onclick;
                }
                else
                {
                    DateTime time = GetTime(record.take_off_time);
                    DateTime now = DateTime.Now;
                    // An available weapon becomes exchangeable two hours after its take-off time.
                    DateTime timeExchange = time.AddHours(2);

                    string formmatTime = "";
                    string msTime = "";
                    if (timeExchange > now)
                    {
                        TimeSpan timeSpan = timeExchange - now;
                        // The cast truncates, e.g. take-off 10:00 and now 11:15 gives 12:00 minus
                        // 11:15, so 45 minutes; under one minute left announces 0.
                        int cooldownTimeMin = (int)timeSpan.TotalMinutes;
                        formmatTime = "在" + cooldownTimeMin + "分钟后";
                        msTime = cooldownTimeMin + " minutes later ";
                    }

                    Menu menu = CreateMenu(ob.strName + "，" + ob.strDesc + "，" + formmatTime + "可兑换",
                            ob.strName + "," + ob.strDesc + " , exchangable " + msTime,
                            null, 0);
                    // msTime stays empty only when the two-hour wait is over, so only then is a
                    // click handler assigned.
                    if (msTime == "")
                    {
                        var obShengQiJieJing = GetObShengQiJieJing();

                        menu.onclick = () =>
                        {
                            // ob.maxmp is used as the number of crystals the prompt asks for.
                            string confirmTip = "是否用" + ob.maxmp + "个" + obShengQiJieJing.strName + "兑换" + ob.strName;
                            string confirmTipMs = "Would you like to exchange " + ob.maxmp + " " + obShengQiJieJing.strName + " for " + ob.strName;
                            UIBase.CreateMakeSure(confirmTip, confirmTipMs, delegate ()
                            {
                                if (GlobalData.GetInstance.SetCancelSafe())
                                {
                                    return;
                                }
                                // Type 79 marks an exchange, with the table item id carried in
                                // dwTili.
                                var evolution = new MapDataClientCmd.stSetTiliDataClientCmd
                                {
                                    type = 79,
                                    dwTili = (uint)item_id
                                };
                                NetClient.ClientSendCommand(evolution, false);
                            },
                                false, null, false, 1);
                        };
                    }
                }
            }
        }
        FocusCurMenu();

    }

    private static ObjectBase GetObShengQiJieJing()
    {
        return CTableManagerSys.GetObjectBase(ITEM_ID_SHENG_QI_JIE_JING);
    }

    internal static void onClickEvolution(EquipLayer layer, UIBase.Menu menuJinHua, ItemClientCmd.stClientObject obj)
    {
        ObjectBase ob = CTableManagerSys.GetObjectBase(obj.dwObjectID);
        // A rarity of 5 or more counts as full level; otherwise the object id plus one is read as
        // the next tier.
        if (5 <= ob.dwRareSign)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("已满级", "full level", null, false);
        }
        else
        {
            ObjectBase obNext = CTableManagerSys.GetObjectBase(obj.dwObjectID + 1);

            var obShengQiJieJing = GetObShengQiJieJing();

            // The owned crystal count is only shown in the prompt; the required 2 is fixed text.
            uint cnt = GlobalData.GetInstance.GetItemNum(ShengBingLayer.ITEM_ID_SHENG_QI_JIE_JING, false);
            string qualityName = GlobalData.GetInstance.GetStateStr(obNext.dwRareSign);

            UIBase.CreateMakeSure(
                "进化到" + qualityName +"品需要2个" + obShengQiJieJing.strName + "，您当前拥有" + cnt + "个，进化后属性：" + obNext.strDesc + "，你确定要进化吗",
                "Evolution to quality " + qualityName + " requires 2 " + obShengQiJieJing.strName +   ", you currently have " + cnt + ", after evolution, " + obNext.strDesc + ". Are you sure to evolve",
                delegate()
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    // Type 80 marks an evolution, with the instance id qwThisID carried in dwTili
                    // instead of an item id.
                    var evolution = new MapDataClientCmd.stSetTiliDataClientCmd
                    {
                        type = 80,
                        dwTili = obj.qwThisID
                    };
                    NetClient.ClientSendCommand(evolution, false); 
                },
                false, null, false, 1);
        }
    }
}
