/*
 * Keeps the client's copy of the player's items in step with server messages and answers local
 * questions about them. Each server item record is turned into a client object by
 * CreateClientObject and filed under its instance id (qwThisID) in one of three shared
 * dictionaries: the bag (propertyInfoDic), worn equipment (dressedEquipDict) or the home locker
 * (HomePackDict). Consumables with a nonzero upgrade byte are also entered in quickUsePropDict
 * under that byte. The SetPropInfo overloads, RemoveProp and SwapItem write these dictionaries,
 * pass count changes or put-in/take-out messages to AddClientLog, and then ask whichever UI layers
 * are open to redraw. Use and box-open requests go out through NetClient, and UseItemResult turns
 * a use reply into prompts, sounds and a task hook, while GetItemNum, IsBagFull, GetOwnItem and
 * CanInLay only read the shared state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using dreamland;


public partial class GlobalData
{
    #region 道具相关

    /// <summary>
    /// 前端使用物品
    /// </summary>
    /// <param name="objectID"></param>
    public void UseItem(uint objectID)
    {
    	// Scans the bag for the first stack whose template id (dwObjectID) equals objectID, then
    	// hands that stack's instance key and its table entry to the two-argument UseItem. With
    	// several stacks of one item, the stack used is whichever the dictionary enumerates first.
    	// If no stack matches, nothing happens.
    	foreach(KeyValuePair<uint,ItemClientCmd.stClientObject> obj in propertyInfoDic)
    	{
    		if(obj.Value.dwObjectID==objectID)
    		{
    			UseItem(obj.Key,CTableManagerSys.GetObjectBase(obj.Value.dwObjectID));
    			return;
    		}
    	}
    }

    /// <summary>
    /// 发送使用请求
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="thisid"></param>
    /// <param name="itemid"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public static bool SendUseCmd(uint userid,uint thisid,ushort itemid,byte num = 1)
    {
        // The request carries both the bag instance id and the template id, and num defaults to 1.
        ItemClientCmd.stUseObjectPropertyClientCmd change = new ItemClientCmd.stUseObjectPropertyClientCmd();
        change.dwUserID = userid;
        change.qwThisID = thisid;
        change.dwNumber = num;
        change.itemID = itemid;
        
        NetClient.ClientSendCommand(change);
        // The result is true whenever the command has been handed to NetClient, so it does not
        // report whether the server accepted the use.
        return true;
    }

   
    /// <summary>
    /// 背包打开宝箱请求
    /// </summary>
    /// <param name="thisid"></param>
    /// <param name="item"></param>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void ReqOpenBoxItem(uint thisid, ushort item, byte type, byte num = 1)
    {
        // Packs the instance id, template id, box type and count into one command. No bag-space or
        // count check is made here, so a caller that needs one, such as IsBagFull, must run it
        // first.
        ItemClientCmd.stBoxListTradeClientCmd stoplistcmd = new ItemClientCmd.stBoxListTradeClientCmd();
        stoplistcmd.id = thisid;
        stoplistcmd.item = item;
        stoplistcmd.boxType = type;
        stoplistcmd.num = num;
        NetClient.ClientSendCommand(stoplistcmd);
    }

    /// <summary>
    /// 使用道具成功处理
    /// </summary>
    /// <param name="cmd"></param>
    public void UseItemResult(ItemClientCmd.stUseObjectPropertyClientCmd cmd)
    {
        // Only a success ret plays effects. Any other result is silent except for item 6848, which
        // alone gets a spoken failure prompt.
        if (cmd.ret == (byte)ItemClientCmd.eUseObjectRet.USEOBJECT_RET_SUCCESS)
        {
            // The table entry supplies the type, maxhp and sound id. An unknown item id is logged
            // and skipped, so no sound or body change follows.
            ObjectBase info = CTableManagerSys.GetObjectBase(cmd.itemID);
            if (info == null)
            {
                Debug.LogWarning("道具id不存在"+cmd.itemID);
                return;
            }
            // Comparing with the local role's temporary id separates the player's own uses
            // (prompt, body change, sound without a position, task hook) from other players' uses,
            // which only get a sound placed on that player.
            if (cmd.dwUserID == RoleInfo.dwUserTempID)//自己使用
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("使用成功","Use success");
                //玩家化妆
                if (info.dwType == (uint)OBJECTTYPE.eItemType_SuitNo && info.maxhp==0)
                {
                    // A suit-number item whose table maxhp is 0 moves the local body id one step
                    // according to gender. For example, body id 10 becomes 11 for a male role and
                    // 9 otherwise.
                    if (IsMale())
                    {
                        RoleInfo.dwBodyID ++;
                    }
                    else
                    {
                        RoleInfo.dwBodyID -- ;
                    }
                }
                // dwAtkSound is used as a clip number under Sound/UseProp/, and 0 means no sound.
                // For example, a value of 12 plays Sound/UseProp/12.
                if (info.dwAtkSound > 0)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/UseProp/" + info.dwAtkSound,AudioManager.AudioType.twoenvironment);
                }
                //使用金色劫持符
                if (cmd.itemID == 800)
                {
                    // Item 800 also feeds task 9100: ParsePro runs only if FindTask finds that
                    // task in the player's task data. Otherwise nothing further happens.
                    GlobalData.stTaskData taskData = FindTask(9100);
                    if (taskData!=null)
                    {
                        ParsePro(taskData);
                    }
                }
            }
            else//别人使用
            {
                PlayerController player;
                // Another player's use is heard only if that player's controller is in playerDict,
                // and the sound is attached to that player's transform. Unknown user ids are
                // ignored.
                if (PlayerController.playerDict.TryGetValue(cmd.dwUserID,out player))
                {
                    if (info.dwAtkSound > 0)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/UseProp/" + info.dwAtkSound,AudioManager.AudioType.threeenvironment,player.transform);
                    }
                }
            }
        }
        else if (6848 == cmd.itemID)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("使用失败","Use failed");
        }
    }
    
    /// <summary>
    /// 背包格数
    /// </summary>
    /// <value>The bag limit.</value>
    private ushort bagLimit = 0;
    /// <summary>
    /// Each set raises OnBagLimitChanged with the new value when a handler is attached, even if the
    /// value did not change.
    /// </summary>
    public ushort BagLimit{set{bagLimit = value;if(OnBagLimitChanged!=null){OnBagLimitChanged(value);}}get{return bagLimit;}}
    /// <summary>
    /// 背包是否满了
    /// </summary>
    /// <returns><c>true</c>, if bag full was ised, <c>false</c> otherwise.</returns>
    public bool IsBagFull(byte count = 1)
    {
		// Free space is the limit minus the number of bag entries, which counts stacks rather than
		// item amounts, and the subtraction is done in int. For example, a limit of 50 with 48
		// stacks and count 3 gives 2 < 3, so the bag is reported full and the prompt is spoken.
		if (BagLimit - propertyInfoDic.Count < count)
        {
            GlobalBehaviour.GetInstance.PlayTts("背包不足，请使用包袱扩容或清理背包", "Backpack is full, please clear out enough space or use baggage to expand.");
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 设置普通背包道具
    /// </summary>
    /// <param name="itemInfo"></param>
    public void SetPropInfo(ItemClientCmd.stAddObjectMPropertyClientCmd itemInfo)
    {
        // Every action starts from a fresh client object built from the server record; the action
        // type then decides which dictionary receives it.
        ItemClientCmd.stClientObject pMObject = CreateClientObject(itemInfo.m_object);

        // The dress action passes the worn entry's old count (0 if the entry is new) and the new
        // count to AddClientLog, then replaces the entry and redraws the equipment view. It
        // returns early, so the bag and trade views are not refreshed for this action.
        if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_DRESS)//穿戴装备
        {
            uint oldnum = 0;
            if (dressedEquipDict.ContainsKey(pMObject.qwThisID))
            {
                oldnum = dressedEquipDict[pMObject.qwThisID].dwNum;
            }
            AddClientLog(pMObject.dwObjectID, oldnum, pMObject.dwNum);
            dressedEquipDict[pMObject.qwThisID] = pMObject;
            EquipLayer el = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
            if (el != null)
            {
                el.UpdateEquips();
            }
            return;
        }
        else if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_ADD)//添加
        {
            // Adding stores the stack without calling AddClientLog. A consumable (bag type 1 or 2)
            // with a nonzero upgrade byte also takes that quick-use slot, overwriting whichever
            // instance held it before.
            propertyInfoDic[pMObject.qwThisID] = pMObject;
            byte bagType = CTableManagerSys.GetObjectBase(pMObject.dwObjectID).bBagType;
            if (bagType == 1 || bagType == 2)//消耗品
            {
                if (pMObject.upgrade > 0)//快捷键道具
                {
                    quickUsePropDict[pMObject.upgrade] = pMObject.qwThisID;
                }
            }
        }
        else if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_PACK)//放入家园储物柜
        {
            HomePackDict[pMObject.qwThisID] = pMObject;
            // The locker message reports the whole stack count as put in; for example, a stack of
            // 5 reads "You put in 5 " followed by the item name in English mode.
            string s = GlobalBehaviour.GetInstance.UseEnglish ? "You put in " + pMObject.dwNum.ToString() + " " : "你放入了" + pMObject.dwNum.ToString() + "个";
            s += CTableManagerSys.GetObjectBase(pMObject.dwObjectID).strName;
            AddClientLog(s, true);
            PackLayer pl = GlobalBehaviour.GetInstance.GetUILayer<PackLayer>();
            if (pl != null)
            {
                pl.FreshItem();
            }
        }
        else if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_UPDATE)//属性类
        {
            //先查原数量
            uint oldnum = 0;
            // For an instance not yet in the bag, AddClientLog receives 0 as the old count. An
            // existing stack going from 3 to 7 is passed as 3 and 7.
            if (propertyInfoDic.ContainsKey(pMObject.qwThisID))
            {
                oldnum = propertyInfoDic[pMObject.qwThisID].dwNum;
            }
            AddClientLog(pMObject.dwObjectID, oldnum, pMObject.dwNum);
            propertyInfoDic[pMObject.qwThisID] = pMObject;
            byte bagType = CTableManagerSys.GetObjectBase(pMObject.dwObjectID).bBagType;
            if (bagType == 1 || bagType == 2)//消耗品
            {
                if (pMObject.upgrade > 0)//快捷键道具
                {
                    quickUsePropDict[pMObject.upgrade] = pMObject.qwThisID;
                }
            }
        }
        else if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_SPIRIT)//法宝相关
        {
            // A spirit update only touches an instance already held in the bag or among worn
            // equipment. A record found in neither is dropped without being stored.
            if (propertyInfoDic.ContainsKey(pMObject.qwThisID))//玩家背包里有spirit
            {
                //先查原数量
                uint oldnum = propertyInfoDic[pMObject.qwThisID].dwNum;
                AddClientLog(pMObject.dwObjectID, oldnum, pMObject.dwNum);
                propertyInfoDic[pMObject.qwThisID] = pMObject;
                byte bagType = CTableManagerSys.GetObjectBase(pMObject.dwObjectID).bBagType;
                if (bagType == 1 || bagType == 2)//消耗品
                {
                    if (pMObject.upgrade > 0)//快捷键道具
                    {
                        quickUsePropDict[pMObject.upgrade] = pMObject.qwThisID;
                    }
                }
            }
            else if (dressedEquipDict.ContainsKey(pMObject.qwThisID))//玩家装戴里有spirit
            {
                // A worn spirit redraws both the equipment view and the spirit view after its
                // entry is replaced.
                uint oldnum = dressedEquipDict[pMObject.qwThisID].dwNum;
                AddClientLog(pMObject.dwObjectID, oldnum, pMObject.dwNum);
                dressedEquipDict[pMObject.qwThisID] = pMObject;
                EquipLayer el = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
                if (el != null)
                {
                    el.UpdateEquips();
                }
                SpiritLayer sl = GlobalBehaviour.GetInstance.GetUILayer<SpiritLayer>();
                if (sl != null)//左边栏风灵激活
                {
                    sl.UpdateSpirits();
                }
            }
        }

        // Every action except dress ends here, so the bag view and, if it is open, the trade sell
        // list are redrawn, even when the spirit branch stored nothing.
        BagLayer bl = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
        if (bl != null) { bl.UpdateItems(); }

        TradeLayer tl = GlobalBehaviour.GetInstance.GetUILayer<TradeLayer>();
        if (tl != null) { tl.OpenBagSold(); }
    }

    /// <summary>
    /// 创建道具实例
    /// </summary>
    /// <returns>The client object.</returns>
    /// <param name="pObj">P object.</param>
    private ItemClientCmd.stClientObject CreateClientObject(ClientObject pObj)
    {
        // Copies a network record field by field into a new client object. Where a cast narrows a
        // wider source value to byte or ushort, only the low bits are kept in an unchecked
        // context; for example, an upgrade of 300 cast to byte becomes 44.
        ItemClientCmd.stClientObject pMObject = new ItemClientCmd.stClientObject();
        pMObject.qwThisID = pObj.qwThisID;
        pMObject.dwObjectID = pObj.dwObjectID;
        pMObject.dwNum = pObj.dwNum;
        pMObject.bind = (byte)pObj.bind;
        pMObject.upgrade = (byte)pObj.upgrade;
        pMObject.dur = (ushort)pObj.dur;
        pMObject.maxdur = (ushort)pObj.maxdur;
        pMObject.holeCount = (byte)pObj.hole.Count;
        // The hole array always has four slots. Slots beyond holeCount stay 0, and holeCount is
        // the source list's length cast to byte.
        pMObject.hole = new uint[4];
        for (int n = 0; n < pMObject.holeCount; n++)
        {
            pMObject.hole[n] = pObj.hole[n];
        }
        pMObject.maker = pObj.maker;
        pMObject.maxhp = pObj.maxhp;
        pMObject.atk = pObj.atk;
        pMObject.pdef = pObj.pdef;
        pMObject.mdef = pObj.mdef;
        pMObject.star_maxhp = pObj.star_maxhp;
        pMObject.star_atk = pObj.star_atk;
        pMObject.star_pdef = pObj.star_pdef;
        pMObject.star_mdef = pObj.star_mdef;
        pMObject.star_qipo = pObj.star_qipo;
        pMObject.mvspeed = (ushort)pObj.mvspeed;
        pMObject.atrating = (ushort)pObj.atrating;
        pMObject.akdodge = (ushort)pObj.akdodge;
        pMObject.hpr = (ushort)pObj.hpr;
        pMObject.totalmaxhprate = (ushort)pObj.totalmaxhprate;
        pMObject.totalpdamrate = (ushort)pObj.totalpdamrate;
        pMObject.totalpdefrate = (ushort)pObj.totalpdefrate;
        pMObject.totalmdefrate = (ushort)pObj.totalmdefrate;
        pMObject.bang = (ushort)pObj.bang;
        pMObject.hitRecovery = (ushort)pObj.hitRecovery;
        pMObject.xiXue = (ushort)pObj.xiXue;
        pMObject.alldef = (ushort)pObj.alldef;
        pMObject.eqadd = (ushort)pObj.eqadd;
        pMObject.ignorepdef = (ushort)pObj.ignorepdef;
        pMObject.ignoremdef = (ushort)pObj.ignoremdef;
        pMObject.bangdef = (ushort)pObj.bangdef;
        pMObject.npcdamage = (ushort)pObj.npcdamage;
        pMObject.npcdefence = (ushort)pObj.npcdefence;
        pMObject.hpaddupa = (ushort)pObj.hpaddupa;
        pMObject.hpaddupd = (ushort)pObj.hpaddupd;
        pMObject.incgold = (ushort)pObj.incgold;
        pMObject.dtid = (ushort)pObj.dtid;
        pMObject.mf = (ushort)pObj.mf;
        pMObject.dpddam = (ushort)pObj.dpddam;
        pMObject.dmddam = (ushort)pObj.dmddam;
        pMObject.flySpeed = (ushort)pObj.flySpeed;
        pMObject.swimSpeed = (ushort)pObj.swimSpeed;
        pMObject.qipo = (ushort)pObj.qipo;
        pMObject.dpdefvalue = (ushort)pObj.dpdefvalue;
        pMObject.dmdefvalue = (ushort)pObj.dmdefvalue;
        return pMObject;
    }

    /// <summary>
    /// 设置道具列表
    /// </summary>
    /// <param name="itemInfo"></param>
    public void SetPropInfo(ItemClientCmd.stAddObjectListPropertyClientCmd itemInfo)
    {
        // List messages with the dress or locker action replace that whole collection: it is
        // cleared, refilled with Add, and only its own view is redrawn before the method returns.
        // An instance id repeated within one list makes Add throw ArgumentException.
        if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_DRESS)//穿装备列表
        {
            dressedEquipDict.Clear();
            for (int i = 0; i < itemInfo.data.objects.Count; i++)
            {
                ClientObject pShopObj = itemInfo.data.objects[i];
                ItemClientCmd.stClientObject pMObject = CreateClientObject(pShopObj);
                dressedEquipDict.Add(pMObject.qwThisID, pMObject);
            }
            EquipLayer pl = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
            if (pl != null)
            {
                pl.UpdateEquips();
            }
            return;
        }
        else  if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_PACK)//放入家园储物柜  pack for请求系统更新用
        {
            // The locker is rebuilt in the same way, and the bag view is not redrawn for this
            // action either.
            HomePackDict.Clear();
            for (int i = 0; i < itemInfo.data.objects.Count; i++)
            {
                ClientObject pShopObj = itemInfo.data.objects[i];
                ItemClientCmd.stClientObject pMObject = CreateClientObject(pShopObj);
                HomePackDict.Add(pMObject.qwThisID, pMObject);
            }
            PackLayer pl = GlobalBehaviour.GetInstance.GetUILayer<PackLayer>();
            if (pl != null)
            {
                pl.FreshItem();
            }
            return;
        }
        // The add action fully resyncs the bag: the dictionary is cleared and rebuilt.
        // quickUsePropDict is not cleared here; its slots are only overwritten by consumable
        // stacks that appear in the new list.
        if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_ADD)//添加物品列表
        {
            propertyInfoDic.Clear();
            for (int i = 0; i < itemInfo.data.objects.Count; i++)
            {
                ClientObject pShopObj = itemInfo.data.objects[i];
                ItemClientCmd.stClientObject pMObject = CreateClientObject(pShopObj);
                propertyInfoDic.Add(pMObject.qwThisID, pMObject);
                byte bagType = CTableManagerSys.GetObjectBase(pMObject.dwObjectID).bBagType;
                if (bagType == 1 || bagType == 2)//消耗品
                {
                    if (pMObject.upgrade > 0)//快捷键道具
                    {
                        quickUsePropDict[pMObject.upgrade] = pMObject.qwThisID;
                    }
                }
            }
        }
        else if(itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_SPIRIT)//法宝风灵
        {
            // Unlike the single-record overload, a spirit list makes no AddClientLog calls. Each
            // record replaces the bag or worn entry with the same instance id, and records that
            // match neither are skipped.
            for (int i = 0; i < itemInfo.data.objects.Count; i++)
            {
                ItemClientCmd.stClientObject pMObject = CreateClientObject(itemInfo.data.objects[i]);
                if (propertyInfoDic.ContainsKey(pMObject.qwThisID))//玩家背包里有spirit
                {
                    propertyInfoDic[pMObject.qwThisID] = pMObject;
                    byte bagType = CTableManagerSys.GetObjectBase(pMObject.dwObjectID).bBagType;
                    if (bagType == 1 || bagType == 2)//消耗品
                    {
                        if (pMObject.upgrade > 0)//快捷键道具
                        {
                            quickUsePropDict[pMObject.upgrade] = pMObject.qwThisID;
                        }
                    }
                }
                else if (dressedEquipDict.ContainsKey(pMObject.qwThisID))//玩家装戴里有spirit
                {
                    dressedEquipDict[pMObject.qwThisID] = pMObject;
                }
            }
            EquipLayer el = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
            if (el != null)
            {
                el.UpdateEquips();
            }
            SpiritLayer sl = GlobalBehaviour.GetInstance.GetUILayer<SpiritLayer>();
            if (sl != null)//左边栏风灵激活
            {
                sl.UpdateSpirits();
            }
        }
        else if (itemInfo.byActionType == (byte)ItemClientCmd.eAddObjectMPropertyAction.ADDOBJECTM_PROPERTY_UPDATE)
        {
            // A bulk update inserts or overwrites bag entries directly, with no AddClientLog call
            // and no quick-use registration.
            for (int i = 0; i < itemInfo.data.objects.Count; i++)
            {
                ItemClientCmd.stClientObject pMObject = CreateClientObject(itemInfo.data.objects[i]);
                propertyInfoDic[pMObject.qwThisID] = pMObject;
            }
        }
        // Only the add, spirit and update actions reach this point, because the dress and locker
        // branches returned earlier.
        BagLayer bl = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
        if (bl != null) { bl.UpdateItems(); }
    }
    /// <summary>
    /// 设置道具数量
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void SetPropInfo(uint id, uint num)
    {
        // Searches the bag first, then the locker, and changes the stored object's count in place,
        // so its other fields stay as they were. Worn equipment is not searched, and an id found
        // in neither place only logs a warning.
        if (propertyInfoDic.ContainsKey(id))
        {
            uint oldnum = propertyInfoDic[id].dwNum;
            propertyInfoDic[id].dwNum = num;
            // The bag view is redrawn only when AddClientLog returns true for this old and new
            // count.
            if (AddClientLog(propertyInfoDic[id].dwObjectID, oldnum, num))
            {
                BagLayer pl = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
                if (pl != null)
                {
                    pl.UpdateItems();
                }
            }
            Debug.Log("刷新普通背包道具id=" + id + "数量已改为" + num);
        }
        else if (HomePackDict.ContainsKey(id))
        {
            uint oldnum = HomePackDict[id].dwNum;
            HomePackDict[id].dwNum = num;
            Debug.Log("刷新家园储物柜道具id=" + id + "数量已改为" + num);
            PackLayer pl = GlobalBehaviour.GetInstance.GetUILayer<PackLayer>();
            if (pl != null)
            {
                pl.FreshItem();
            }
            ObjectBase pInfo = CTableManagerSys.GetObjectBase(HomePackDict[id].dwObjectID);
            if (pInfo != null)//合成消耗道具提示
            {
                string s = null ;
                // The locker message reports the difference. For example, 5 to 8 reads "put in 3",
                // 8 to 5 reads "take out 3", and an unchanged count produces no message.
                if (oldnum < num)
                {
                    s = GlobalBehaviour.GetInstance.UseEnglish ? "You put in " + (num-oldnum).ToString() + " " + pInfo.strName : "你放入了" + (num-oldnum).ToString() + "个" + pInfo.strName;
                }
                else if (oldnum > num)
                {
                    s = GlobalBehaviour.GetInstance.UseEnglish ? "You take out " + (oldnum - num).ToString() + " " + pInfo.strName : "你取出了" + (oldnum - num).ToString() + "个" + pInfo.strName;
                }
                if (s != null)
                {
                    AddClientLog(s, true);
                }
            }
        }
        else
        {
            Debug.LogWarning("刷新道具失败id=" + id + ":" + num);
        }
    }

    /// <summary>
    /// 移除道具
    /// </summary>
    /// <param name="id"></param>
    public void RemoveProp(uint id)
    {
        // Lookup order is bag, then worn equipment, then locker, and the first dictionary holding
        // the id loses it.
        if (propertyInfoDic.ContainsKey(id))
        {
            byte bagType = CTableManagerSys.GetObjectBase(propertyInfoDic[id].dwObjectID).bBagType;
            if (bagType == 1 || bagType == 2)//消耗品
            {
                // A removed consumable frees its quick-use slot, found by its upgrade byte, before
                // the entry itself disappears.
                if (propertyInfoDic[id].upgrade > 0)//快捷键道具
                {
                    if (quickUsePropDict.ContainsKey(propertyInfoDic[id].upgrade))
                    {
                        quickUsePropDict.Remove(propertyInfoDic[id].upgrade);
                    }
                }
            }
            // The whole stack is passed to AddClientLog as the old count with 0 as the new count.
            // This read has to happen before Remove.
            AddClientLog(propertyInfoDic[id].dwObjectID, propertyInfoDic[id].dwNum, 0);
            propertyInfoDic.Remove(id);
            Debug.Log("propertyInfoDic.Remove " + id);
            BagLayer pl = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
            if (pl != null)
            {
                pl.UpdateItems();
            }
        }
        else if (dressedEquipDict.ContainsKey(id))
        {
            AddClientLog(dressedEquipDict[id].dwObjectID, dressedEquipDict[id].dwNum, 0);
            dressedEquipDict.Remove(id);
            Debug.Log("dressedEquipDict.Remove " + id);
            EquipLayer pl = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
            if (pl != null)
            {
                pl.UpdateEquips();
            }
        }
        else if (HomePackDict.ContainsKey(id))
        {
            // The message is built before Remove because it reads the stack count and template id
            // from the entry being deleted.
            string s = GlobalBehaviour.GetInstance.UseEnglish ? "You take out " + HomePackDict[id].dwNum.ToString() + " " : "你取出了" + HomePackDict[id].dwNum.ToString() + "个";
            s +=  CTableManagerSys.GetObjectBase(HomePackDict[id].dwObjectID).strName;
            HomePackDict.Remove(id);
            Debug.Log("HomePackDict.Remove " + id);
            AddClientLog(s, true);
            PackLayer pl = GlobalBehaviour.GetInstance.GetUILayer<PackLayer>();
            if (pl != null)
            {
                pl.FreshItem();
            }
            // Locker removals return here, so only bag and worn removals reach the trade refresh.
            // An id that is in no dictionary still refreshes the trade list.
            return;
        }
        TradeLayer tl = GlobalBehaviour.GetInstance.GetUILayer<TradeLayer>();
        if (tl != null) { tl.OpenBagSold(); }
    }

    /// <summary>
    /// 获取道具数量
    /// </summary>
    /// <param name="id"></param>
    public uint GetItemNum(uint id , bool unbound = false)
    {
        uint result = 0;
        // Currency and point ids are answered from their own counters rather than from the bag.
        switch (id)
        {
            case (uint)ITEMTYPE.ITEM_COIN_FINE://仙币
                result = XianBi;
                break;
            case (uint)ITEMTYPE.ITEM_COIN_MY://铜宝
                result = TongBao;
                break;
            case (uint)ITEMTYPE.SHOP_MONEY_XIANSHI://仙石
                result = XianShi;
                break;
            case (uint)ITEMTYPE.SHOP_MONEY_SPIRIT://灵石
                result = LingShi;
                break;
            case (uint)ITEMTYPE.XIAYI_DOT://侠义值/点憾意
                result = XiaYi;
                break;
            case (uint)ITEMTYPE.DAOGUO_DOT://道果
                result = DaoGuo;
                break;
            case (uint)ITEMTYPE.Points_BGREWARD://战场荣誉值
                result = BattleHornor;
                break;
            case (uint)ITEMTYPE.TILI_DOT://活力 和灵魂
                result = HuoLi;
                break;
            case (uint)ITEMTYPE.SOUL_DOT://灵魂
                result = GenGu;
                break;
            default:
                // Any other id sums dwNum over every bag stack with that template id; worn and
                // locker items are not counted. With unbound set, only stacks whose bind is
                // eBindType_no or eBindType_goodNo count. For example, a bound stack of 5 and an
                // unbound stack of 3 give 8, or 3 with unbound set.
                foreach (KeyValuePair<uint, ItemClientCmd.stClientObject> pair in propertyInfoDic)
                {
                    //查询全部拥有或不绑定数量
                    if (!unbound || pair.Value.bind == (byte)ItemClientCmd.eBindType.eBindType_no || pair.Value.bind == (byte)ItemClientCmd.eBindType.eBindType_goodNo)
                    {
                        if (pair.Value.dwObjectID == id)
                        {
                            result += pair.Value.dwNum;
                        }
                    }
                }
      
                break;
        }
        return result;
    }
    
    /// <summary>
    /// 获取战灵道具
    /// </summary>
    /// <param name="level"></param>
    /// <param name="sign"></param>
    public List<ZhanLingItem> GetOwnItem(byte level, byte sign)
    {
        // 临时取个表
        Dictionary<uint, ItemClientCmd.stClientObject> bags = propertyInfoDic;
        // Collects bag stacks whose table type is 217 and whose count is above zero. Each
        // ZhanLingItem copies the template id, instance id, count cast to ushort, the table maxhp
        // as hp, and the name.
        List<ZhanLingItem> zhanlinglist = new List<ZhanLingItem>();
        foreach (KeyValuePair<uint, ItemClientCmd.stClientObject> on in bags)
        {
            ObjectBase pInfo = CTableManagerSys.GetObjectBase(on.Value.dwObjectID);
            // 是战灵道具类型
            if (pInfo.dwType == 217 && on.Value.dwNum > 0)
            {
                {
                    ZhanLingItem zhanling = new ZhanLingItem();
                    zhanling.item = on.Value.dwObjectID;
                    zhanling.thisId = on.Value.qwThisID;
                    zhanling.num = (ushort)on.Value.dwNum;
                    zhanling.hp = pInfo.maxhp;
                    zhanling.namestr = pInfo.strName;
                    zhanlinglist.Add(zhanling);
                }
            }
        }
        // 将列表进行排序 按道具都战灵值进行排序即可
        zhanlinglist.Sort((x, y) => x.hp.CompareTo(y.hp));
        // The list comes back sorted by hp in ascending order. List.Sort is not stable, so entries
        // with equal hp may appear in any order.
        return zhanlinglist;
    }

    /// <summary>
    /// 是否可以镶嵌
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="stoneID"></param>
    /// <returns></returns>
    public bool CanInLay(byte itemType, uint stoneID)
    {
        // Bounds are exclusive on both sides, so the stone ranges are 3801–3810, 3811–3820,
        // 3821–3830, 3831–3840 and 3841–3870, each accepting its own item types. For example,
        // stone 3805 fits item types 0xCB to 0xD0, stone 3812 fits only 0xC9 or 0xCA, and stones
        // 3800 and 3871 fit nothing.
        if (stoneID > 3800 && stoneID < 3811)
        {
            return itemType > 0xCA && itemType < 0xD1;
        }
        else if (stoneID > 3810 && stoneID < 3821)
        {
            return itemType == 0xC9 || itemType == 0xCA;
        }
        else if (stoneID > 3820 && stoneID < 3831)
        {
            return itemType == 0xCB || itemType == 0xCC || itemType == 0xCD;
        }
        else if (stoneID > 3830 && stoneID < 3841)
        {
            return itemType == 0xCE || itemType == 0xCF || itemType == 0xD0;
        }
        else if (stoneID > 3840 && stoneID < 3871)
        {
            return itemType == 0xDE || itemType == 0xDF || itemType == 0xE0;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 获取绑定类型
    /// </summary>
    /// <param name="bindType">Bind type.</param>
    public string GetBindType(byte bindType)
    {
        // Returns a localized suffix, starting with a comma, for display after an item name. An
        // unrecognized bind value returns null, and concatenating null to a string adds nothing.
        switch (bindType)
        {
            case (byte)ItemClientCmd.eBindType.eBindType_no:
                return GlobalBehaviour.GetInstance.UseEnglish ? ", unbinding " : "，凡品无绑定";
            case (byte)ItemClientCmd.eBindType.eBindType_bind:
                return GlobalBehaviour.GetInstance.UseEnglish ? ", binding " : "，凡品绑定";
            case (byte)ItemClientCmd.eBindType.eBindType_goodNo:
                return GlobalBehaviour.GetInstance.UseEnglish ? ", boutique unbinding  " : "，精品无绑定";
            case (byte)ItemClientCmd.eBindType.eBindType_goodBind:
                return GlobalBehaviour.GetInstance.UseEnglish ? ", boutique binding " : "，精品绑定";
            case (byte)ItemClientCmd.eBindType.eBindType_soulBind:
                return GlobalBehaviour.GetInstance.UseEnglish ? ", soul binding " : "，灵魂绑定";
            case (byte)ItemClientCmd.eBindType.eBindType_goodSoulBind:
                return GlobalBehaviour.GetInstance.UseEnglish ? ",soul unbinding " : "，精品灵魂绑定";
            default:
            	return null;
        }
    }
    
	/// <summary>
	/// Mirrors a server swap by moving one instance between the bag and either worn equipment or
	/// the locker. The destination location decides the direction, each case builds its own
	/// message, and the table name is appended afterwards.
	/// </summary>
	public void SwapItem(ItemClientCmd.stSwapObjectPropertyClientCmd pCmd)
    {
        string s = null;
        ItemClientCmd.stClientObject pMObject = null;
        bool isFetch = false;//是否取下
        // When the destination is the main bag, the item is taken from worn equipment first, then
        // from the locker. Only the worn case sets isFetch, which the dismount check needs later.
        // An id found in neither place ends the swap with nothing changed.
        if (pCmd.dst.dwLocation == (uint)ItemClientCmd.eObjectLocation.OBJECTLOCATION_MAIN)//取出装备
        {
            if (dressedEquipDict.ContainsKey(pCmd.qwThisID))
            {
                pMObject = dressedEquipDict[pCmd.qwThisID];
                dressedEquipDict.Remove(pCmd.qwThisID);
                s = GlobalBehaviour.GetInstance.UseEnglish ? "You take off the " : "你脱掉了";
                isFetch = true;
            }
            else if (HomePackDict.ContainsKey(pCmd.qwThisID))
            {
                pMObject = HomePackDict[pCmd.qwThisID];
                HomePackDict.Remove(pCmd.qwThisID);
                s = GlobalBehaviour.GetInstance.UseEnglish ? "You take out " + pMObject.dwNum.ToString() + " " : "你取出了" + pMObject.dwNum.ToString() + "个";
            }
            else
            {
                return;
            }
            // Moving into the bag overwrites any bag entry that has the same instance id.
            propertyInfoDic[pCmd.qwThisID] = pMObject;
        }
        else//放入装备 
        {
            // Any other destination requires the item to be in the bag. The bag entry is removed
            // before the destination is checked, so an unrecognized destination returns without
            // storing the item elsewhere or redrawing any view.
            if (!propertyInfoDic.ContainsKey(pCmd.qwThisID))
            {
                return;
            }
            pMObject = propertyInfoDic[pCmd.qwThisID];
            propertyInfoDic.Remove(pCmd.qwThisID);
            if (pCmd.dst.dwLocation == (uint)ItemClientCmd.eObjectLocation.OBJECTLOCATION_EQUIP)
            {
                dressedEquipDict[pCmd.qwThisID] = pMObject;
                s = GlobalBehaviour.GetInstance.UseEnglish ? "You put on the " : "你穿上了";
                // Putting on equipment also plays the put-on sound; the other moves play none.
                AudioManager.GetInstance.PlayAudio("Sound/Tips/PutOn", AudioManager.AudioType.twonormal);
            }
            else if (pCmd.dst.dwLocation == (uint)ItemClientCmd.eObjectLocation.OBJECTLOCATION_HOMEPACK)
            {
                HomePackDict[pCmd.qwThisID] = pMObject;
                s = GlobalBehaviour.GetInstance.UseEnglish ? "You put in " + pMObject.dwNum.ToString() + " " : "你放入了" + pMObject.dwNum.ToString() + "个";
            }
            else
            {
                return;
            }
        }
        
        // If the table has no entry for the item, no message is logged and the dismount check is
        // skipped, but the views below are still redrawn.
        ObjectBase itemdata = CTableManagerSys.GetObjectBase(pMObject.dwObjectID);
        if (itemdata != null)
        {
            s += itemdata.strName;
            AddClientLog(s, true);
            //取下坐骑
            if (itemdata.dwEquipType == (uint)OBJECTEQUIPTYPE.EQUIPTYPE_HORSE && isFetch)
            {
            	// Only a mount taken off worn equipment sends the change to the land move state.
            	// Moving a mount out of the locker leaves isFetch false and skips this call.
            	RoleController.GetInstance.ReqChangeHorse(RoleController.MoveStateEnum.Land, 0,0,true ,false); //上下马状态不播放音乐
            }
        }
        // All four views are redrawn, because one swap can change the bag, equipment, spirit and
        // locker displays at the same time.
        BagLayer bl = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
        if (bl != null)
        {
            bl.UpdateItems();
        }
        EquipLayer el = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
        if (el != null)
        {
            el.UpdateEquips();
        }
        SpiritLayer sl = GlobalBehaviour.GetInstance.GetUILayer<SpiritLayer>();
        if (sl != null)
        {
            sl.UpdateSpirits();
        }
        PackLayer pl = GlobalBehaviour.GetInstance.GetUILayer<PackLayer>();
        if (pl != null)
        {
            pl.FreshItem();
        }
    }
    #endregion
}
