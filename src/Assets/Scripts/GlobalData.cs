/*
 * Turns server replies into client state, spoken messages and sound cues for a partial GlobalData
 * class. It covers item rebuild results, mounts, auction and stall lists, trade invitations, mail,
 * a card-search flag array and guild position text. Most handlers follow the same order: update a
 * cached dictionary, list or array first, then look up the matching UI layer and refresh it only
 * if that layer is open. Spoken feedback always passes a Chinese and an English string together.
 * The active language is picked from GlobalBehaviour.UseEnglish.
 */
using static ItemClientCmd;
using static MailAuctionClientCmd;
using static PetClientCmd;
using System;
using System.Collections.Generic;
using dreamland;
using static UnionClientCmd;
using UnityEngine;

public partial class GlobalData
{
    #region 属性相关

    //角色属性响应
    public void OnResponsePropty(ItemClientCmd.stResponsePropertyClientCmd cmd)
    {
        // The Chinese and English texts start as null. Only some branches set them, so for some
        // kinds, or for some kinds on failure, both can still be null when they reach PlayMsgTts
        // at the end.
        string tips = null;
        var english = null as string;
        // The raw kind byte is cast straight to ReuildType. A kind value with no case leaves both
        // texts null, and only the status suffix switch below can add text.
        var type = (ReuildType)cmd.kind;
        switch (type)
        {
            case ReuildType.COMPOSE:
                // The composed item's base row is looked up by up_id. The checks below run in
                // order and the first match wins, so the ID ranges tested first take priority over
                // the dwType tests. If no branch matches, no text is set.
                var propertyBase = CTableManagerSys.GetObjectBase(cmd.up_id);
                // IDs 876 to 878 and 6851 or 6852 are handled before any type check. An item in
                // this set always gets the exchange wording, whatever its dwType is.
                if ((propertyBase.dwID >= 876 && propertyBase.dwID <= 878)
                    || propertyBase.dwID == 6851 || propertyBase.dwID == 6852)//脚印兑换
                {
                    if (cmd.status == 0)
                    {
                        tips = "兑换成功";
                        english = "Exchanging success";
                    }
                    else
                    {
                        tips = "兑换失败";
                        english = "Exchanging failure";
                    }
                }
                else if (propertyBase.dwType == 201 || propertyBase.dwType == 202)
                {
                    if (cmd.status == 0)
                    {
                        tips = "锻造成功";
                        english = "Forging success";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Forg", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        tips = "锻造失败";
                        english = "Forging failure";
                    }
                }
                else if (propertyBase.dwType == 203 || propertyBase.dwType == 204 || propertyBase.dwType == 205)
                {
                    if (cmd.status == 0)
                    {
                        tips = "裁炼成功";
                        english = "Cutting success";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Cut", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        tips = "裁炼失败";
                        english = "Cutting failure";
                    }
                }
                else if (propertyBase.dwType == 206 || propertyBase.dwType == 207 || propertyBase.dwType == 208)
                {
                    if (cmd.status == 0)
                    {
                        tips = "铸金成功";
                        english = "Casting success";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Cast", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        tips = "铸金失败";
                        english = "Casting failure";
                    }
                }
                else if (propertyBase.dwType == 211 || propertyBase.dwID == 3984 || propertyBase.dwID == 3985)
                {
                    if (cmd.status == 0)
                    {
                        tips = "合成成功";


                        english = "Combining success";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/StoneMix", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        tips = "合成失败";
                        english = "Combining failure";
                    }
                }
                else if (propertyBase.dwType == 152 || (propertyBase.dwID >= 7511 && propertyBase.dwID <= 7527))
                {
                    if (cmd.status == 0)
                    {
                        tips = "炼丹成功";
                        english = "Making drug success";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Alchemy", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        tips = "炼丹失败";
                        english = "Making drug failure";
                    }
                }
                break;
            case ReuildType.STARUP:
                if (cmd.status == 0)
                {
                    tips = "精炼成功";
                    english = "Refining success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/RefineSucess", AudioManager.AudioType.twonormal);
                }
                else
                {
                    // Status 8 still counts as a failure. Before the failure text is set, the item
                    // is looked up first among dressed equipment and then in the bag dictionary,
                    // and its dtid is raised by one on whichever copy is found.
                    if (cmd.status == 8)
                    {
                        stClientObject item = null;
                        if (dressedEquipDict.TryGetValue(cmd.up_id, out item) || propertyInfoDic.TryGetValue(cmd.up_id, out item))
                        {
                            // This changes the cached object in place, so the equipment and bag
                            // dictionaries keep the new value without a fresh server sync.
                            item.dtid += 1;
                        }
                    }
                    tips = "精炼失败";
                    english = "Refining failure";
                }
                break;
            case ReuildType.REMAKE:
                if (cmd.status == 0)
                {
                    tips = "重铸成功";
                    english = "Remake success";
                    // On success the remade item's dwType picks the sound. The dwType sets here
                    // also include 222, 223 and 224, which the COMPOSE branch does not test.
                    var item = CTableManagerSys.GetObjectBase(cmd.up_id);
                    if (item.dwType == 201 || item.dwType == 202)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Forg", AudioManager.AudioType.twonormal);
                    }
                    else if (item.dwType == 203 || item.dwType == 204 || item.dwType == 205 || item.dwType == 222)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Cut", AudioManager.AudioType.twonormal);
                    }
                    else if (item.dwType == 206 || item.dwType == 207 || item.dwType == 208 || item.dwType == 223 || item.dwType == 224)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Cast", AudioManager.AudioType.twonormal);
                    }
                }
                else
                {
                    tips = "重铸失败";
                    english = "Remake failure";
                }
                break;
            case ReuildType.ENCHANCE:
                if (cmd.status == 0)
                {
                    tips = "镶嵌成功";
                    english = "Inlaying success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Inlay", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "镶嵌失败";
                    english = "Inlaying failure";
                }
                break;
            case ReuildType.DE_ENCHANCE:
                if (cmd.status == 0)
                {
                    tips = "拆卸成功";
                    english = "Taking out success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/TakeOutStone", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "拆卸失败";
                    english = "Taking out failure";
                }
                break;
            case ReuildType.DE_COMPOSE:
                if (cmd.status == 0)
                {
                    tips = "分解成功";
                    english = "Decomposing success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Decompose", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "分解失败";
                    english = "Decomposing failure";
                }
                break;
            case ReuildType.BIND:
                if (cmd.status == 0)
                {
                    tips = "绑定成功";
                    english = "Binding success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Bind", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "绑定失败";
                    english = "Binding failure";
                }
                break;
            case ReuildType.SOUL_BIND:
                if (cmd.status == 0)
                {
                    tips = "灵魂绑定成功";
                    english = "Soul binding success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/SoulBind", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "灵魂绑定失败";
                    english = "Soul binding failure";
                }
                break;
            case ReuildType.MAKE_HOLE:
                if (cmd.status == 0)
                {
                    tips = "开孔成功";
                    english = "Unlocking hole success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/OpenHole", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "开孔失败";
                    english = "Unlocking hole failure";
                }
                break;
            case ReuildType.STAR_MOVE:
                if (cmd.status == 0)
                {
                    tips = "精炼转移成功";
                    english = "Transferring refining success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/RefineTransfer", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "精炼转移失败";
                    english = "Transferring refining  failure";
                }
                break;
            case ReuildType.EQUIP_FIX:
                if (cmd.status == 0)
                {
                    tips = "修理成功";
                    english = "Repairing success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Repair", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "修理失败";
                    english = "Repairing failure";
                }
                break;
            case ReuildType.HORSE_UP://马匹骨骼进化
                if (cmd.status == 0)
                {
                    // On success the first HorseDic entry whose horse ID equals up_id has its
                    // maxSpeed raised by one locally. The loop stops at the first match. HorseDic
                    // must already hold the array set by SetHorseList.
                    for (int i = 0; i < HorseDic.Length; i++)
                    {
                        if (HorseDic[i].horse == cmd.up_id)
                        {
                            HorseDic[i].maxSpeed++;
                            break;
                        }
                    }
                    tips = "进化成功";
                    english = "Evolutionary success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/HorseUpgrade", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "进化失败";
                    english = "Evolutionary failure";
                }
                break;
            case ReuildType.FLY_UP://飞行法宝进化
                if (cmd.status == 0)
                {
                    tips = "进化成功";
                    english = "Evolutionary success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/AerocraftUpgrade", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "进化失败";
                    english = "Evolutionary failure";
                }
                break;
            case ReuildType.WATER_UP://水貔貅进化
                if (cmd.status == 0)
                {
                    tips = "进化成功";
                    english = "Evolutionary success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/WaterbeadUpgrade", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "进化失败";
                    english = "Evolutionary failure";
                }
                break;
            case ReuildType.YUSHOU_UP://玉兽进化
                if (cmd.status == 0)
                {
                    tips = "进化成功";
                    english = "Evolutionary success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/AerocraftUpgrade", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "进化失败";
                    english = "Evolutionary failure";
                }
                break;
            case ReuildType.SMELT_SOUL://萃魂
                if (cmd.status == 0)
                {
                    tips = "萃魂成功";
                    english = "Smelt soul success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/AerocraftUpgrade", AudioManager.AudioType.twonormal);
                }
                else
                {
                    tips = "萃魂失败";
                    english = "Smelt soul failure";
                }
                break;
            // Only success is handled here. On failure the texts stay null unless the status
            // switch below appends a suffix.
            case ReuildType.LIVE_MAKE://生活技能：制作
                {
                    if (cmd.status == 0)
                    {
                        tips = "制作成功";
                        english = "Make success";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/MakeProp", AudioManager.AudioType.twonormal);
                    }
                }

                break;
            // Equipping and unequipping only play a sound and set no text. On a nonzero status,
            // only the status switch can add text.
            case ReuildType.EQUIP_UP://穿戴装备
                if (cmd.status == 0)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/DressEquip", AudioManager.AudioType.twonormal);
                }
                break;
            case ReuildType.EQUIP_DOWN:
                if (cmd.status == 0)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/TakeOffEquip", AudioManager.AudioType.twonormal);
                }
                break;
            case ReuildType.ZHAN_LING_LEVEL:
                if (cmd.status == 0)
                {
                    tips = "战灵升级成功";
                    english = "War Spirit level up success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritLevelUp", AudioManager.AudioType.twonormal);
                }
                break;
            case ReuildType.ZHAN_LING_STAR:
                if (cmd.status == 0)
                {
                    tips = "战灵升星成功";
                    english = "War Spirit star up success";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritStarUp", AudioManager.AudioType.twonormal);
                }
                break;
            case ReuildType.PICK_UP_ITEM:
                if (cmd.status == 0)
                {
                    // Pickup ID 491 plays the box-opening sound. Every other picked-up ID plays
                    // the collect sound.
                    if (cmd.up_id == 491)//藏宝盒id
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/OpenBox", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Collect", AudioManager.AudioType.twonormal);
                    }
                }
                break;
            case ReuildType.UNBIND:
                {
                    if (cmd.status == 0)
                    {
                        tips = "解绑成功";
                        english = "Unbind successfully";
                    }
                }
                break;
            case ReuildType.BUYGOOD:
                {
                    // Purchase does not check status. The name is read from the item table for
                    // up_id, and the success text and sound are produced even when status is
                    // nonzero.
                    ObjectBase ob = CTableManagerSys.GetObjectBase(cmd.up_id);
                    tips = $"购买{ob.strName}成功";
                    english = $"Successfully purchase {ob.strName}";
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/BuyGoods", AudioManager.AudioType.twonormal);
                }
                break;
            case ReuildType.LEARNSKILL:
                {
                    // The skill name comes from level 1 of the skill row for up_id. This case
                    // speaks its own message directly and leaves tips and english null.
                    string skillName = CTableManagerSys.GetSkillBase(cmd.up_id, 1).pstrName;
                    GlobalBehaviour.GetInstance.PlayMsgTts($"恭喜你掌握了新的技能：{skillName}", $"Congratulations on your new skills: {skillName}");
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/GetNewSkill", AudioManager.AudioType.twonormal);
                }
                break;
            case ReuildType.HORSE_RTN:
                {
                    if (cmd.status == 0)
                    {
                        // The horse table row for up_id supplies the name used in the message. On
                        // failure nothing is set.
                        var horse = CTableManagerSys.GetHorse(cmd.up_id);
                        tips = $"坐骑{horse.name}还童成功";
                        english = $"Mount {horse.name} Initialization Successful";
                    }
                }
                break;
            case ReuildType.ZHU_HUN:
                //铸魂
                {
                    if (cmd.status == 0)
                    {
                        tips = "铸魂成功";
                        english = "Successfully Instilling Soul";
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/ZhuHun", AudioManager.AudioType.twonormal);
                    }
                }
                break;
            case ReuildType.ZHUAN_HUN:
                //转魂
                {
                    if (cmd.status == 0)
                    {
                        tips = "转魂成功";
                        english = "Successfully Replacing attribute";
                    }
                    else
                    {
                        tips = "转魂失败";
                        english = "failed to Replacing attribute";
                    }
                }
                break;
            case ReuildType.PET_FREE:
                {
                    //放生宠物
                    if (dictPet2021.ContainsKey(cmd.up_id))
                    {
                        //更新快捷菜单和宠物数据
                        foreach (var pos in dictQuickCallPet)
                            if (pos.Value.ContainsKey(cmd.up_id))
                                pos.Value.Remove(cmd.up_id);
                        dictPet2021.Remove(cmd.up_id);
                        GlobalBehaviour.GetInstance.PlayMsgTts($"放生宠物成功", $"Release the pet successfully");
                        // The pet panel is refreshed only if it is currently open. A closed panel
                        // reads the updated dictionary when it is next shown.
                        var petLayer = GlobalBehaviour.GetInstance.GetUILayer<PetLayer>();
                        if (petLayer != null)
                            petLayer.UpdatePets2021();
                    }
                }
                break;
        }

        // This runs for every kind, so a failure reason is appended to whatever text the first
        // switch chose. If that text was null, C# treats null as empty here, and the result is
        // just the suffix, for example ", your bag is full".
        switch ((eRebuildRet)cmd.status)
            {
                case eRebuildRet.eRebuildRet_no_space:
                    tips += "，背包已满";
                    english += ", your bag is full";
                    break;
                case eRebuildRet.eRebuildRet_no_money:
                    tips += "，仙币不足";
                    english += ", gold is not enough";
                    break;
                case eRebuildRet.eRebuildRet_no_item:
                case eRebuildRet.eRebuildRet_no_item_num:
                    tips += "，需要的道具不足";
                    english += ", props needed are not enough";
                    break;
                case eRebuildRet.eRebuildRet_rate:
                    // A rate failure adds no text but plays the refine-failure sound on top of any
                    // sound the first switch played.
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/RefineFailure", AudioManager.AudioType.twonormal);
                    break;
                case eRebuildRet.eRebuildRet_no_lingshi:
                    tips += "，灵石不足";
                    english += ", Ingot is not enough";
                    break;
                default:
                    break;
            }

        // The combined message is spoken once per response, after both switches have finished.
        GlobalBehaviour.GetInstance.PlayMsgTts(tips, english);
    }

    /// <summary>
    /// Maps a state byte from 1 to 5 to a label. English mode gives the digit itself and Chinese
    /// mode gives one character. Any other value, including 0, falls through to null.
    /// </summary>
    public string GetStateStr(byte state)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (state)
            {
                case 1:
                    return "1";
                case 2:
                    return "2";
                case 3:
                    return "3";
                case 4:
                    return "4";
                case 5:
                    return "5";
            }
        }
        else
        {
            switch (state)
            {
                case 1:
                    return "凡";
                case 2:
                    return "黄";
                case 3:
                    return "玄";
                case 4:
                    return "地";
                case 5:
                    return "天";
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the dressed equipment for the first item whose table row has a matching dwEquipType.
    /// Items with no table row are skipped.
    /// </summary>
    public stClientObject GetEquipByPos(byte dwEquipType)
    {
        foreach (var item in dressedEquipDict)
        {
            var obj = CTableManagerSys.GetObjectBase(item.Value.dwObjectID);
            if (obj != null && obj.dwEquipType == dwEquipType)
            {
                return item.Value;
            }
        }
        // When nothing matches, a new default stClientObject is returned instead of null. Callers
        // get an object either way and must check its fields to tell an empty slot apart.
        return new stClientObject();
    }
    #endregion

    #region 坐骑相关

    public void SetCurHorse(stHorseChangeClientCmd sd)
    {
        // A change for the local player goes to RoleController together with a speed value. That
        // value is the server's movespeed divided by 10, so 55 becomes 5.5.
        if (sd.user == RoleInfo.dwUserTempID)
        {
            RoleController.GetInstance.SetHorse(sd.horseID, sd.areaType, sd.movespeed / 10f);
        }
        else
        {
            PlayerController target = null;
            // Other players are found by their temp ID in playerDict. If the player is not loaded,
            // the change is ignored, and no speed is passed on for them.
            if (PlayerController.playerDict.TryGetValue(sd.user, out target))
            {
                target.SetHorse(sd.horseID, sd.areaType);
            }
        }
    }

    public void SetHorseList(stHorseListClientCmd sd)
    {
        // The server's array replaces HorseDic as a whole. Later HORSE_UP results edit entries of
        // this array.
        HorseDic = sd.info;
        var horseLayer = GlobalBehaviour.GetInstance.GetUILayer<HorseLayer>();
        if (horseLayer != null)
        {
            horseLayer.UpdateHorseList();
        }
    }

    public byte HorseLimit { get; set; }

    public void SetDefultHorse(uint horseId)
    {
        DefaultHorseId = horseId;
    }

    public void RideOrRestHorse(bool isRide)
    {

    }
    #endregion

    #region 拍卖、摆摊

    /// <summary>
    /// Returns the live dictionary, so a caller that changes it changes the cached trade list
    /// itself.
    /// </summary>
    public Dictionary<uint, stAuctionInfo> TradeProperty
    {
        get { return tradeProperty; }
    }

    public Dictionary<uint, stAuctionInfo> StallProperty
    {
        get { return stallProperty; }
    }

    public void SetTradeProperty(stAddListAuctionClientCmd cmd)
    {
        // List 1 is the paged trade list. Any other value is treated as the player's own stall
        // list.
        if (cmd.list == 1)
        {
            // An empty result is spoken and returns before any paging or cache change, so the
            // current page and its items stay as they were.
            if (cmd.max == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("列表为空", "The list is empty");
                return;
            }
            var layer = GlobalBehaviour.GetInstance.GetUILayer<TradeLayer>();
            // The trade cache is updated only while the trade layer is open. If it is closed, the
            // received entries are dropped.
            if (layer != null)
            {
                if (layer.applyType == TradeLayer.ApplyType.Next)
                {
                    // When paging forward returns no entries, the page counter is not advanced and
                    // the current items are kept.
                    if (cmd.info.Length == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("已经是最后一页");
                        return;
                    }
                    layer.AddPage();
                }
                else if (layer.applyType == TradeLayer.ApplyType.Pre)
                {
                    layer.ReducePage();
                }

                // The trade cache is cleared and refilled with just this page. The dictionary is
                // keyed by auctionID, so if an ID appears twice, the later entry wins.
                ClearTradeProperty();
                foreach (var item in cmd.info)
                {
                    tradeProperty[item.auctionID] = item;
                }
                layer.UpdateItems();
            }
        }
        else
        {
            if (cmd.max == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("列表为空", "The list is empty");
                return;
            }
            // Stall entries are merged into the existing dictionary, not cleared first. Entries
            // already cached stay until a removal command arrives.
            foreach (var item in cmd.info)
            {
                stallProperty[item.auctionID] = item;
            }
            var layer = GlobalBehaviour.GetInstance.GetUILayer<TradeLayer>();
            if (layer != null)
            {
                layer.ReclaimItem();
            }
        }
    }


    public void UpdateProperty(stRemoveListAuctionClientCmd cmd)
    {
        // For the trade list, no cache entry is removed here. The open layer is told to reset its
        // trade type instead.
        if (cmd.list == 1)
        {
            var layer = GlobalBehaviour.GetInstance.GetUILayer<TradeLayer>();
            if (layer != null)
            {
                layer.SetTradeType();
            }
        }
        else
        {
            // For the stall list, the auction entry is removed from the cache first, and then the
            // open layer drops its row.
            if (stallProperty.ContainsKey(cmd.auctionID))
                stallProperty.Remove(cmd.auctionID);
            var layer = GlobalBehaviour.GetInstance.GetUILayer<TradeLayer>();
            if (layer != null)
            {
                layer.DeleteItem(cmd.auctionID);
            }
        }
    }

    public void ClearTradeProperty()
    {
        tradeProperty.Clear();
    }

    public void RequestTrade(stRequestTradeClientCmd cmd)
    {
        // Only invitations addressed to this player are handled. The asker must be present in
        // playerDict, so that their name can be shown.
        if (cmd.dwAnswerTempID == RoleInfo.dwUserTempID)
        {
            PlayerController target;
            if (PlayerController.playerDict.TryGetValue(cmd.dwAskerTempID, out target))
            {
                // An invitation from someone in the BAD relation list returns without a dialog and
                // without sending any answer.
                if (IsRelation(target.name, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                {
                    return;
                }
                var selectLayer = UIBase.CreateMakeSelect(string.Format("{0}邀请你进行交易，是否同意", target.name), string.Format("{0} invite you to make a deal. Do you agree or disagree?", target.name));
                selectLayer.AddOption("开始交易", "Yes,Go ahead", () =>
               {
                   // When SetCancelSafe returns true, the dialog stays open and no acceptance is
                   // sent. Only a false result closes the dialog and sends byAgree 1.
                   if (SetCancelSafe())
                   {
                       selectLayer.isStay = true;
                       return;
                   }
                   else
                   {
                       selectLayer.isStay = false;
                   }

                   NetClient.ClientSendCommand(new stAnswerTradeClientCmd
                   {
                       byAgree = 1,
                       dwAskerTempID = cmd.dwAskerTempID,
                       dwAnswerTempID = cmd.dwAnswerTempID
                   });
               });
                // Declining sends byAgree 0 with both temp IDs from the request, and then destroys
                // the dialog.
                selectLayer.AddOption("拒绝交易", "No, ignore him", () =>
               {
                   selectLayer.isStay = false;
                   NetClient.ClientSendCommand(new stAnswerTradeClientCmd
                   {
                       byAgree = 0,
                       dwAskerTempID = cmd.dwAskerTempID,
                       dwAnswerTempID = cmd.dwAnswerTempID
                   });

                   selectLayer.DestroySelf(true);
               });

            }

        }
    }
    #endregion

    #region 邮件
    /// <summary>
    /// 解析邮件列表
    /// </summary>
    /// <param name="cmd"></param>
    public void ParseMailTitle(stAddListMailClientCmd cmd)
    {
        // The list is rebuilt from scratch on every call. Only the first cmd.num entries of info
        // are read, null entries are skipped, and num must not exceed the length of info.
        mMailList.Clear();
        for (int i = 0; i < cmd.num; i++)
        {
            if (cmd.info[i] != null)
            {
                mMailList.Add(cmd.info[i]);
            }
        }
        // The list is sorted only when it has at least two mails.
        if (mMailList.Count > 1)
        {
            mMailList.Sort(SortMailListByEndTime);
        }
        var layer = GlobalBehaviour.GetInstance.GetUILayer<MailLayer>();
        if (layer != null)
        {
            layer.UpdateMailList();
        }
    }

    /// <summary>
    /// 解析邮件内容
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    public bool ParseMailContent(stContentMailClientCmd cmd)
    {
        // Details are cached only for mails already in the list. An unknown mailID returns false
        // and leaves the cache untouched.
        var mailInfo = mMailList.Find(a => a.id == cmd.mailID);
        if (mailInfo == null)
        {
            return false;
        }

        // A later detail for the same mailID overwrites the cached one. The layer receives the
        // cached instance.
        mDicMailDetail[cmd.mailID] = cmd;
        var layer = GlobalBehaviour.GetInstance.GetUILayer<MailLayer>();
        if (layer != null)
        {
            layer.OnRcvMailDetail(mDicMailDetail[cmd.mailID]);
        }
        return true;
    }

    /// <summary>
    /// 收到新邮件
    /// </summary>
    public void SetHasNewMail()
    {
        // Notifications are throttled to one per 2 seconds of game time. A call at 10.0 sets the
        // next allowed time to 12.0, and any call before 12.0 returns silently.
        if (Time.time < mHintMailSoundTime)
        {
            return;
        }
        mHintMailSoundTime = Time.time + 2.0f;
        string msg = GlobalBehaviour.GetInstance.UseEnglish ? $"You have a new email" : $"您有新的邮件";
        // The notice goes into chat channel 6 in the current language, and then the mail sound
        // plays.
        AddChatToList(6, new ChatDataBuff(msg), true);
        AudioManager.GetInstance.PlayAudio("Sound/Tips/NewMail", AudioManager.AudioType.twonormal);
    }

    /// <summary>
    /// 删除邮件
    /// </summary>
    /// <param name="id"></param>
    public void DeleteMail(uint id)
    {
        // isMailTip makes the confirmation speak once. The flag is cleared as soon as it is used.
        if (isMailTip)
        {
            isMailTip = false;
            GlobalBehaviour.GetInstance.PlayTts("删除邮件成功", "Delete successfully");
        }
        for (int i = 0; i < mMailList.Count; i++)
        {
            // Only the first mail with a matching ID is removed. The layer refreshes only when a
            // removal happened.
            if (id == mMailList[i].id)
            {
                mMailList.RemoveAt(i);
                var layer = GlobalBehaviour.GetInstance.GetUILayer<MailLayer>();
                if (layer != null)
                {
                    layer.UpdateMailList();
                }
                break;
            }
        }
    }

    /// <summary>
    /// 删除邮件附件
    /// </summary>
    /// <param name="id"></param>
    public void DeleteMailAccessory(uint id)
    {
        if (isMailTip)
        {
            GlobalBehaviour.GetInstance.PlayTts("邮件附件提取成功", "Get mail attachment successfully");
            isMailTip = false;
        }
        // 清除邮件缓存
        var foundMail = mMailList.Find(a => a.id == id);
        if (foundMail != null)
            foundMail.accessory = false;

        stContentMailClientCmd detailCmd;
        if (mDicMailDetail.TryGetValue(id, out detailCmd))
        {
            detailCmd.sendMoney = 0;
            detailCmd.recvMoney = 0;
            detailCmd.accessory = false;
        }

        // The mail list refreshes even when the ID matched nothing.
        var layer = GlobalBehaviour.GetInstance.GetUILayer<MailLayer>();
        if (layer != null)
        {
            layer.UpdateMailList();
        }
    }

    /// <summary>
    /// 邮件排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortMailListByEndTime(stMailListInfo a, stMailListInfo b)
    {
        // Newer createTime values sort first. When the times are equal, the higher id sorts first.
        if (a.createTime != b.createTime)
        {
            return (a.createTime < b.createTime) ? 1 : -1;
        }

        return a.id < b.id ? 1 : -1;
    }
    #endregion

    #region 寻牌-获取本地缓存的表格

    public bool[] GetCardSearch
    {
        get
        {
            // The array is built lazily on first read. Its length is half the CardBase table count
            // plus one. For a table of 10 rows, count is 5 and the array has 6 slots, with slot 0
            // true and slots 1 to 5 false.
            if (cardSearch == null)
            {
                int count = CTableManagerSys.GetInstance.GetTable<CardBase>().Count / 2;
                cardSearch = new bool[count + 1];
                cardSearch[0] = true;
                for (int i = 1; i < cardSearch.Length; i++)
                    cardSearch[i] = false;
            }
            return cardSearch;
        }
        set
        {
            // The setter replaces the array outright. A null value makes the next read rebuild the
            // default array.
            cardSearch = value;
        }
    }
    #endregion

    #region 帮派

    /// <summary>
    /// Returns the English or Chinese title for the four known positions. Any other value gives
    /// "Unknown" or its Chinese equivalent.
    /// </summary>
    public string GetGangPosName(enumPosType pos)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (pos)
            {
                case enumPosType.ePosTypeMaster:
                    return "President";
                case enumPosType.ePosTypePremier:
                    return "Vice President";
                case enumPosType.ePosTypeOfficer:
                    return "Senior member";
                case enumPosType.ePosTypeGeneral:
                    return "Ordinary member";
                default:
                    return "Unknown";
            }
        }
        switch (pos)
        {
            case enumPosType.ePosTypeMaster:
                return "帮主";
            case enumPosType.ePosTypePremier:
                return "副帮主";
            case enumPosType.ePosTypeOfficer:
                return "长老";
            case enumPosType.ePosTypeGeneral:
                return "普通帮众";
            default:
                return "未知";
        }
    }

    // 帮派禁言时间：3600秒之前
    public bool ForbidUnionChat()
    {
        // When IsGovernPower reports true for the general position, chat is never blocked.
        if (IsGovernPower(enumPosType.ePosTypeGeneral))
            return false;

        // Chat stays blocked for 3600 seconds after forbidden_time. With forbidden_time 1000, a
        // timestamp of 4000 gives 4600 > 4000, so chat is blocked, and from 4600 on it is allowed.
        if (myUnion.forbidden_time + 3600 > CGameTime.Instance.GetTimestamp())
            return true;

        return false;
    }

    public enumPosType GetMyUnionPos {
        get {
            // An empty member list, or no member found for this player's user ID, yields
            // ePosTypeNone instead of a real position.
            if (memberSortList.Count <= 0)
            {
                return enumPosType.ePosTypeNone;
            }
            var member = FindMember(RoleInfo.dwUserID);
            if (member == null) {
                return enumPosType.ePosTypeNone;
            }
            return member.memberPosType;
        }
    }
    #endregion

}
